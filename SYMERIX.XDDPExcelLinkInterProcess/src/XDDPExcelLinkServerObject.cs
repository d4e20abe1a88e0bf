/*
 * Server object published for remoting; LinkTM and RefLinkTM forward to the helper set in the
 * constructor and return its result.
 */
using MelleMex;
using SYMERIX.LinkInterProcess;

namespace SYMERIX.XDDPExcelLinkInterProcess
{
    #region XDDPExcelLinkServerObject
    public class XDDPExcelLinkServerObject:ServerObject 
    {
        public XDDPExcelLinkServerObject()
        {
            _helper = XDDPExcelLinkServerHelperClass.GetInstance();
        }
        /// <summary>
        /// The cast needs _helper to still hold an XDDPExcelLinkServerHelperClass, otherwise it
        /// throws InvalidCastException.
        /// </summary>
        public TMLinkResult LinkTM(TMLinkData data)
        {
            return ((XDDPExcelLinkServerHelperClass)_helper).LinkTM(data);
        }

        public TMLinkResult RefLinkTM(VSSRCFindRefResult data)
        {
            return ((XDDPExcelLinkServerHelperClass)_helper).RefLinkTM(data);
        }
    }
    #endregion
}
