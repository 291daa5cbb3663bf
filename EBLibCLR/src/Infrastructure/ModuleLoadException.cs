/*
 * Defines the exception type for a C++ module that fails to load. It carries a message and an
 * optional inner exception, and has a protected constructor that rebuilds it from serialized data;
 * Nested holds fixed text for a second failure.
 */
using System;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Policy;
namespace Infrastructure
{
    [Serializable]
    internal class ModuleLoadException : Exception
    {
        // Fields
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        // Methods
        protected ModuleLoadException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        public ModuleLoadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        public ModuleLoadException(string message)
            : base(message)
        {
        }
    }
}
