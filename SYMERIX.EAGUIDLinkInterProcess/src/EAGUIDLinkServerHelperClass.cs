/*
 * Keeps one server helper per process and passes each LinkEAGUID request to the handlers
 * subscribed to LinkEAGUIDEvent. Subscriptions change through lock-free compare-and-swap loops, so
 * concurrent add and remove calls are not lost. With no subscriber, LinkEAGUID returns
 * EAGUIDLinkResult.ERROR_OTHER instead of a handler's answer.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace SYMERIX.EAGUIDLinkInterProcess
{
    public class EAGUIDLinkServerHelperClass : MelleMex.ServerHelperClass
    {
        /// <summary>
        /// Created on the first GetInstance call and then shared by every later caller.
        /// </summary>
        private static EAGUIDLinkServerHelperClass _instance;

        protected EAGUIDLinkServerHelperClass() { }

        public static EAGUIDLinkServerHelperClass GetInstance() 
        {
            if (_instance == null)
            {
                // Concurrent first calls keep only the first instance made.
                Interlocked.CompareExchange(ref _instance, new EAGUIDLinkServerHelperClass(), null);
            }

            return _instance;
        }

        private GUIDLinkDelegate _linkEAGUIDEvent;
        public event GUIDLinkDelegate LinkEAGUIDEvent
        {
            add
            {
                bool isSuccess = false;
                do
                {
                    // The snapshot is swapped in only if the field still holds it; if another
                    // thread changed it first, the loop rebuilds from the fresh value.
                    GUIDLinkDelegate preHandler = _linkEAGUIDEvent;
                    GUIDLinkDelegate newHandler = (GUIDLinkDelegate)System.Delegate.Combine(preHandler, value);
                    GUIDLinkDelegate handler = System.Threading.Interlocked.CompareExchange<GUIDLinkDelegate>(ref _linkEAGUIDEvent, newHandler, preHandler);
                    isSuccess = handler == preHandler;
                } while (!isSuccess);
            }

            remove
            {
                bool isSuccess = false;
                do
                {
                    GUIDLinkDelegate preHandler = _linkEAGUIDEvent;
                    // Removing a handler not in the chain leaves the chain unchanged, and removing
                    // the last one leaves null.
                    GUIDLinkDelegate newHandler = (GUIDLinkDelegate)System.Delegate.Remove(preHandler, value);
                    GUIDLinkDelegate handler = System.Threading.Interlocked.CompareExchange<GUIDLinkDelegate>(ref _linkEAGUIDEvent, newHandler, preHandler);
                    isSuccess = handler == preHandler;
                } while (!isSuccess);
            }
        }

        public EAGUIDLinkResult LinkEAGUID(GUIDLinkData data) 
        {
            if (_linkEAGUIDEvent != null) 
            {
                // With several handlers each runs in order, but only the last one's result is
                // returned.
                return _linkEAGUIDEvent(data);
            }

            return EAGUIDLinkResult.ERROR_OTHER;
        }
    }
}
