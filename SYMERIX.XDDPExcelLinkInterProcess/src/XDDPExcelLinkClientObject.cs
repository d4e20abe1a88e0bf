/*
 * Client object registered for remoting; its constructor sets the inherited _helper to
 * XDDPExcelLinkClientHelperClass.GetInstance().
 */
using MelleMex;

namespace SYMERIX.XDDPExcelLinkInterProcess
{
    #region XDDPExcelLinkClientObject
    public class XDDPExcelLinkClientObject:ClientObject
    {
        public XDDPExcelLinkClientObject() 
        {
            _helper = XDDPExcelLinkClientHelperClass.GetInstance();
        }
    }
    #endregion
}
