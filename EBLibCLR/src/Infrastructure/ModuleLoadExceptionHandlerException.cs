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
        /// <summary>
        /// Kept apart from InnerException so both the primary failure and the failure inside its
        /// handler are reported.
        /// </summary>
        private Exception nestedExceptionValue;

        // Methods
        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // This key must match the name GetObjectData writes; otherwise deserialization throws
            // because the value is missing.
            string name = "NestedException";
            this.NestedException = (Exception) info.GetValue(name, typeof(Exception));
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
            // Base data is written first so Message and InnerException round-trip along with the
            // nested exception.
            base.GetObjectData(info, context);
            Exception nestedException = this.NestedException;
            Type type = typeof(Exception);
            string name = "NestedException";
            info.AddValue(name, nestedException, type);
            GC.KeepAlive(this);
        }

        public override string ToString()
        {
            // A missing nested or inner exception shows as empty text instead of throwing inside
            // ToString.
            string str2 = !(this.NestedException == null) ? this.NestedException.ToString() : string.Empty;
            string str = !(this.InnerException != null)
                ? string.Empty
                : this.InnerException.ToString();
            // The order must match formatString: type, message, primary (inner) exception, then
            // nested exception. For example, {2} receives the inner exception text.
            object[] args = new object[4] {
                this.GetType(),
                (this.Message != null
                    ? this.Message
                    : string.Empty),
                (str != null
                    ? str
                    : string.Empty),
                (str2 != null
                    ? str2
                    : string.Empty)
            };

            string str3 = string.Format(ModuleLoadExceptionHandlerException.formatString, args);
            GC.KeepAlive(this);
            return str3;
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
