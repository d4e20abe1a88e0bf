/*
 * Returned by the link and reference handlers: an outcome type plus two public string fields.
 */
namespace SYMERIX.XDDPExcelAddin.TM {
	public class XDDPExcelLinkResult
	{
		public XDDPExcelLinkResultType		_type;
		public string						_openFilename;
		public string						_errMsg;
	}
}
