/*
 * Provides one shared client helper built on ClientHelperClass. It is created lazily on the first
 * request and reused by every later caller.
 */
using MelleMex;
using System.Threading;

namespace SYMERIX.XDDPExcelLinkInterProcess
{
    public class XDDPExcelLinkClientHelperClass : ClientHelperClass
    {
        private static XDDPExcelLinkClientHelperClass _instance;

        /// <summary>
        /// Protected, so callers get the object through GetInstance while subclasses can still
        /// construct it.
        /// </summary>
        protected XDDPExcelLinkClientHelperClass()
        {
        }

        public static XDDPExcelLinkClientHelperClass GetInstance()
        {
            if (_instance == null)
            {
                // Concurrent first calls keep only the first instance made.
                Interlocked.CompareExchange(ref _instance, new XDDPExcelLinkClientHelperClass(), null);
            }
            return _instance;
        }
    }
}
