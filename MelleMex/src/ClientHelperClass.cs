/*
 * Keeps one shared object that announces when a server opens or closes a named channel, passing
 * the name to subscribers of ServerOpenEvent or ServerCloseEvent. Callers get it from GetInstance,
 * subscribe, then call ServerOpen or ServerClose.
 */
using System.Threading;

namespace MelleMex
{
    public class ClientHelperClass
    {
        #region Members

        private static ClientHelperClass _instance;
        public event ChannelOpenCloseDelegate ServerOpenEvent;
        public event ChannelOpenCloseDelegate ServerCloseEvent;
        #endregion

        #region Methods

        protected ClientHelperClass()
        { }

        public static ClientHelperClass GetInstance()
        {
            if (_instance == null)
            {
                // Concurrent first calls keep only the first instance made.
                Interlocked.CompareExchange(ref _instance, new ClientHelperClass(), null);
            }
            // Rereads the field, so a caller whose new object lost the exchange still gets the
            // stored one.
            return _instance;
        }

        public void ServerOpen(string channelName)
        {
            // With no subscribers this does nothing; otherwise the handlers run synchronously on
            // the caller's thread.
            if (this.ServerOpenEvent != null)
            {
                this.ServerOpenEvent(channelName);
            }
        }

        public void ServerClose(string channelName)
        {
            if (this.ServerCloseEvent != null)
            {
                this.ServerCloseEvent(channelName);
            }
        }
        #endregion
    }
}
