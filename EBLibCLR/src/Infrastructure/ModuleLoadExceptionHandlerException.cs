/*
 * Extends ModuleLoadException with a second, nested exception alongside the inner one. It keeps
 * that exception through serialization under the key NestedException, and ToString renders type,
 * message, inner and nested exception as one framed text.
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
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        // Fields
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
        private Exception nestedExceptionValue;

        // Methods
        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads the key that GetObjectData writes; the two names must match, or GetValue
            // throws during deserialization.
            this.NestedException = (Exception) info.GetValue("NestedException", typeof(Exception));
            GC.KeepAlive(this);
        }

        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
            : base(message, innerException)
        {
            this.NestedException = nestedException;
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("NestedException", this.NestedException, typeof(Exception));
            GC.KeepAlive(this);
        }

        public override string ToString()
        {
            // Null exceptions and a null message become empty strings, so every placeholder is
            // filled. Example: with no nested exception, {3} is empty and the nested section
            // prints only its start and end markers.
            string nested = this.NestedException != null ? this.NestedException.ToString() : string.Empty;
            string inner = this.InnerException == null
                ? string.Empty
                : this.InnerException.ToString();
            object[] args = new object[4] {
                this.GetType(),
                (this.Message != null
                    ? this.Message
                    : string.Empty),
                (inner != null
                    ? inner
                    : string.Empty),
                (nested != null
                    ? nested
                    : string.Empty)
            };

            // Format places args in order: {0} the type name, {1} the message, {2} the inner
            // exception, {3} the nested exception.
            string text = string.Format(ModuleLoadExceptionHandlerException.formatString, args);
            GC.KeepAlive(this);
            return text;
        }

        // Properties
        public Exception NestedException
        {
            get =>
                this.nestedExceptionValue;
            set =>
                this.nestedExceptionValue = value;
        }
    }

}
