/*
 * Keeps one shared object that announces when a client opens or closes a named channel, forwarding
 * the name to ClientOpenEvent or ClientCloseEvent subscribers. Get it through GetInstance before
 * subscribing or raising.
 */
using System;
using System.Threading;

namespace MelleMex
{
    public class ServerHelperClass
    {
        #region Members

        private static ServerHelperClass _instance;
        public event ChannelOpenCloseDelegate ClientOpenEvent;
        public event ChannelOpenCloseDelegate ClientCloseEvent;

        #endregion

        #region Methods

        /// <summary>
        /// Protected, so outside code reaches the shared object through GetInstance.
        /// </summary>
        protected ServerHelperClass()
        { }

        public static ServerHelperClass GetInstance()
        { 
            if (_instance == null)
            {
                // Concurrent first calls keep only the first instance made.
                Interlocked.CompareExchange(ref _instance, new ServerHelperClass(), null);
            }
            return _instance;
        }

        public void ClientOpen(String channelName)
        {
            // If nothing has subscribed, no call is made; otherwise each handler runs
            // synchronously, and an exception from a handler reaches the caller.
            if (ClientOpenEvent != null)
            {
                this.ClientOpenEvent(channelName);
            }
        }

        public void ClientClose(String channelName)
        {
            if (ClientCloseEvent != null)
            {
                this.ClientCloseEvent(channelName);
            }
        }
        #endregion
    }
}
