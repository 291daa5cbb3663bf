/*
 * Keeps a stack of EventHandler delegates in one static instance that the static constructor
 * creates, and runs them under a shared lock when the app domain unloads or the process exits.
 * Because Stack enumerates from the top, the handler added last runs first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Policy;
using System.Threading;
namespace Infrastructure
{
    internal class ModuleUninitializer : Stack
    {
        // Fields
        private static object _lock;
        internal static ModuleUninitializer _ModuleUninitializer;

        // Methods
        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool lockTaken = false;
            // PrepareConstrainedRegions and PrepareDelegate prepare the handler ahead of time, so
            // it can later run inside the constrained region of the unload code.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(_lock, ref lockTaken);
                RuntimeHelpers.PrepareDelegate(handler);
                this.Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(_lock);
                }
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
            _lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            EventHandler handler = new EventHandler(this.SingletonDomainUnload);
            // The same delegate is attached to both events, and the handlers are not popped when
            // they run.
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }

        [PrePrepareMethod, SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                // Taking _lock here keeps AddHandler from pushing onto the stack while it is being
                // enumerated.
                Monitor.Enter(_lock, ref lockTaken);
                foreach (EventHandler handler in this)
                {
                    handler(source, arguments);
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(_lock);
                }
            }
        }

    }

}
