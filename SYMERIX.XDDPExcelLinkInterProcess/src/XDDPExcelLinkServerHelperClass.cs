/*
 * Exposes one lazily created server helper whose LinkTM and RefLinkTM calls pass each request to
 * the handlers subscribed to the matching event and return their result. Handlers must be attached
 * before requests arrive; with no subscriber, each call reports ERROR_OTHER.
 */
using MelleMex;
using SYMERIX.LinkInterProcess;
using System.Threading;

namespace SYMERIX.XDDPExcelLinkInterProcess
{
    public class XDDPExcelLinkServerHelperClass : ServerHelperClass
    {
        private static XDDPExcelLinkServerHelperClass _instance;
        public event TMLinkDelegate LinkTMEvent;
        public event TMRefLinkDelegate RefLinkTMEvent;

        protected XDDPExcelLinkServerHelperClass()
        {
        }

        public static XDDPExcelLinkServerHelperClass GetInstance()
        {
            if (_instance == null)
            {
                // Concurrent first calls keep only the first instance made.
                Interlocked.CompareExchange(ref _instance, new XDDPExcelLinkServerHelperClass(), null);
            }
            return _instance;
        }

        public TMLinkResult LinkTM(TMLinkData data)
        {
            if (LinkTMEvent != null)
            {
                // With several subscribers, every handler runs but only the last one's result is
                // returned.
                return LinkTMEvent(data);
            }
            return TMLinkResult.ERROR_OTHER;
        }

        public TMLinkResult RefLinkTM(VSSRCFindRefResult data)
        {
            if (RefLinkTMEvent != null)
            {
                return RefLinkTMEvent(data);
            }
            return TMLinkResult.ERROR_OTHER;
        }
    }
}
