/*
 * Keeps one client helper per process and passes each FileOpen call to the handlers subscribed to
 * FileOpenEvent. Handlers are added and removed without locks, using compare-and-swap retry loops,
 * so concurrent subscribers do not overwrite each other. FileOpen returns the handler chain's
 * result, or null when nobody is subscribed.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace SYMERIX.EAGUIDLinkInterProcess
{
    public class EAGUIDLinkClientHelperClass : MelleMex.ClientHelperClass
    {
        /// <summary>
        /// Created on the first GetInstance call and then shared by every later caller.
        /// </summary>
        private static EAGUIDLinkClientHelperClass _instance;

        protected EAGUIDLinkClientHelperClass() { }

        public static EAGUIDLinkClientHelperClass GetInstance()
        {
            if (_instance == null)
            {
                // Concurrent first calls keep only the first instance made.
                Interlocked.CompareExchange(ref _instance, new EAGUIDLinkClientHelperClass(), null);
            }

            return _instance;
        }

        private FileOpenDelegate _fileOpenEvent;
        public event FileOpenDelegate FileOpenEvent
        {
            add
            {
                bool isSuccess = false;
                do
                {
                    // The snapshot is swapped in only if the field still holds it; if another
                    // thread changed it first, the loop rebuilds from the fresh value.
                    FileOpenDelegate preHandler = _fileOpenEvent;
                    FileOpenDelegate newHandler = (FileOpenDelegate)System.Delegate.Combine(preHandler, value);
                    FileOpenDelegate handler = System.Threading.Interlocked.CompareExchange<FileOpenDelegate>(ref _fileOpenEvent, newHandler, preHandler);
                    isSuccess = handler == preHandler;
                } while (!isSuccess);
            }

            remove
            {
                bool isSuccess = false;
                do
                {
                    FileOpenDelegate preHandler = _fileOpenEvent;
                    // Removing a handler not in the chain leaves the chain unchanged, and removing
                    // the last one leaves null.
                    FileOpenDelegate newHandler = (FileOpenDelegate)System.Delegate.Remove(preHandler, value);
                    FileOpenDelegate handler = System.Threading.Interlocked.CompareExchange<FileOpenDelegate>(ref _fileOpenEvent, newHandler, preHandler);
                    isSuccess = handler == preHandler;
                } while (!isSuccess);
            }
        }

        public GUIDLinkData FileOpen(string connection)
        {
            if (_fileOpenEvent != null)
            {
                // With several handlers each runs in order, but only the last one's return value
                // comes back.
                return _fileOpenEvent(connection);
            }

            return null;
        }
    }

}
