/*
 * Decides which link handlers are active for the current sheet and turns a selected worksheet cell
 * into an external link. EAGUIDLinkHandler reads a tagged value from the cell where the selected
 * column meets the link-name row, keeps the parsed value and tag as shared state, and can build
 * model link paths from the rows under a project-name cell. EAProtocolHandler turns that parsed
 * state into an absolute URI and starts it. LinkController is one shared instance that creates or
 * disposes the handlers from settings and routes sheet changes, cell checks and link actions to
 * them. ChangeSheetLinkActive(true) comes first, then a cell check, then a LinkDone call.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using SYMERIX.Common;
using System.Diagnostics;
using SYMERIX.VSSRCLinkInterProcess;
using SYMERIX.LinkInterProcess;
using SYMERIX.XDDPExcelLinkInterProcess;

namespace SYMERIX.XDDPExcelAddin.TM
{
	/// <summary>
	/// Holds the parse result of the last cell check, which subclasses read in LinkDone; Active is
	/// true only while both the value and its tag are set.
	/// </summary>
	public abstract class EAGUIDLinkHandler
	{
		protected String _GUIDdata;
		protected String _GUIDType;
		/// <summary>
		/// Tags that may precede the opening brace; matching is exact and case-sensitive.
		/// </summary>
		protected List<String> _GUIDEnableTypeList;
		protected List<ILinkPathItem> _LinkPathList;
		protected Range _selRange;
		/// <summary>
		/// Cell whose content names the project for the current link path list, or null when no
		/// list could be built.
		/// </summary>
		protected Range _linkPathTargetRange;

		protected EAGUIDLinkHandler()
		{
			_GUIDEnableTypeList = new List<string>();
			_GUIDEnableTypeList.Add("d");
			_GUIDEnableTypeList.Add("e");
			_GUIDEnableTypeList.Add("p");
			_GUIDEnableTypeList.Add("a");
			_GUIDEnableTypeList.Add("m");
		}

		public virtual void Dispose()
		{
			_GUIDEnableTypeList.Clear();
			_GUIDdata = null;
			_GUIDType = null;
			if (_LinkPathList != null) {
				_LinkPathList.Clear();
				_LinkPathList = null;
			}
			_selRange = null;
			_linkPathTargetRange = null;
		}

		/// <summary>
		/// Rebuilds the link path list only when the cell-name setting is on and the active sheet
		/// has a project-name cell whose value is a Range or an integer string.
		/// </summary>
		public virtual void UpdateChangeSheet()
		{
			bool bRet = false;
			if (Properties.Settings.Default.ENV_SETTING_LINK_PROJECT_USECELLNAME) {
				Range tmProjName;
				if (TMColumnStructure.IsActiveSheetEnable(TMNAME_TYPE.MODEL_PROJECT, out tmProjName)) {
					bool checkRange = false;
					object targetObj = TMPickupSearchConditionItem.GetValueObject(tmProjName);

					if (targetObj is Range) {
						checkRange = true;
					}
					int vInt;
					if ((targetObj is String) && (Int32.TryParse((String)targetObj, out vInt))) {
						checkRange = true;
					}

					if (checkRange) {
						bRet = CreateLinkPathList(tmProjName);
						if (bRet) {
							if (targetObj is Range) {
								_linkPathTargetRange = (Range)targetObj;
							} else {
								_linkPathTargetRange = tmProjName;
							}
						}
					}
				}
			}
			// Any failed path clears the list and target so paths from a previous sheet do not
			// survive.
			if (bRet == false) {
				if (_LinkPathList != null) {
					_LinkPathList.Clear();
					_LinkPathList = null;
				}
				_linkPathTargetRange = null;
			}
		}

		/// <summary>
		/// Clears the parse state first, so any early return leaves Active false.
		/// </summary>
		public virtual bool CheckAndSetLinkEnable(Range tmLinkNameRange, Range target, Range tmNameRange)
		{
			_GUIDdata = null;
			_GUIDType = null;
			_selRange = null;

			if (tmLinkNameRange == null) {
				return false;
			}
			if (target.Columns.Count > 1) {
				return false;
			}
			// The selection must sit at or right of the link-name cell's column.
			if (tmLinkNameRange.Column > target.Column) {
				return false;
			}

			Range intersectRange = null;
			// Picks the cell in the selected column on the link-name row; for a link name on row 3
			// and a selection in column E this is E3.
			intersectRange = Globals.ThisAddIn.Application.Intersect(target.EntireColumn, tmLinkNameRange.EntireRow);
			if (intersectRange != null) {
				_GUIDdata = intersectRange.Value;
				intersectRange = null;

				if (String.IsNullOrEmpty(_GUIDdata)) {
					_GUIDdata = null;
					_GUIDType = null;
					return false;
				}
			}
			_selRange = target;

			// The field's value is copied into the data parameter before the out writes reset the
			// fields, so one field can be input and output.
			return CheckGUIDData(_GUIDdata, _GUIDEnableTypeList, out _GUIDdata, out _GUIDType);
		}

		/// <summary>
		/// Scans for tag{value} pairs from left to right and returns the first pair whose tag is
		/// enabled; for "x{1}d{2}" the tag x is skipped, scanning resumes at index 4, and the
		/// result is tag "d" with value "2".
		/// </summary>
		public static Boolean CheckGUIDData(String data, List<String> enableTypeList, out String guidData, out String guidType)
		{
			guidData = null;
			guidType = null;

			if (String.IsNullOrEmpty(data)) {
				return false;
			}
			// Strings of fewer than three characters cannot hold a tag and both braces.
			if (data.Length < 3) {
				return false;
			}

			int st = 0;
			int pos0 = 0;
			int pos1 = 0;

			do {
				pos0 = data.IndexOf('{', st);
				pos1 = data.IndexOf('}', st);

				// pos0 > 0 rejects a missing '{' and one at index 0 with no tag before it; pos0 +
				// 1 < pos1 requires a non-empty value and a '}' after the '{'.
				if ((pos0 > 0) && (pos0 +1 < pos1)) {
					guidType = data.Substring(st, pos0 - st);
					bool bEnabledType = false;
					foreach(String tag in enableTypeList) {
						if (guidType.Equals(tag)) {
							bEnabledType = true;
							break;
						}
					}
					if (bEnabledType) {
						guidData = data.Substring(pos0+1, pos1 - pos0 - 1);
						return true;
					}
					guidType = null;
					// Resumes just after the closing brace, so the next tag starts there.
					st = (pos1+1);
				} else {
					return false;
				}
			} while (st < data.Length);
			return false;
		}

		public bool Active
		{
			get {
				if ((_GUIDdata != null) && (_GUIDType != null)) {
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Returns false and leaves the list empty when there is no region, when the region has
		/// fewer than four columns, or when no row follows the project name cell.
		/// </summary>
		private bool CreateLinkPathList(Range projRange)
		{
			const int PosOfCell = 2;

			if (_LinkPathList == null) {
				_LinkPathList = new List<ILinkPathItem>();
			} else {
				_LinkPathList.Clear();
			}

			if (projRange == null) {
				return false;
			}
			Range currRange = projRange.CurrentRegion;
			if (currRange == null) {
				return false;
			}
			if (currRange.Columns.Count < 4) {
				return false;
			}
			// Region-relative row just below the project-name cell; a region starting on row 5
			// with the project cell on row 6 gives (6 - 5) + 1 + 1 = 3.
			int st = ((projRange.Row - currRange.Row) + 1) + 1;
			try {
				for (int rIndex = st; rIndex <= currRange.Rows.Count; rIndex++) {
					// Columns 2 to 4 of the region hold modelFileName, searchCondition and name,
					// which is why at least four columns are required.
					String modelFileName = currRange.Cells[rIndex, PosOfCell].Value;
					String searchCondition = currRange.Cells[rIndex, PosOfCell + 1].Value;
					String name = currRange.Cells[rIndex, PosOfCell + 2].Value;
					_LinkPathList.Add(new ModelLinkPathItem(modelFileName, name, searchCondition));
				}
			} catch {
				return false;
			}
			return (_LinkPathList.Count > 0);
		}
	}

	/// <summary>
	/// Opens the parsed value as a URI built from a configured base, the tag and the value.
	/// </summary>
	public class EAProtocolHandler : EAGUIDLinkHandler, ILinkHandler, IDisposable
	{
		public XDDPExcelLinkResult LinkDone(string srcFilename)
		{
			XDDPExcelLinkResult ret = new XDDPExcelLinkResult();
			ret._type = XDDPExcelLinkResultType.ERROR_SETTING;

			if (String.IsNullOrEmpty(_GUIDdata)) {
				return ret;
			}
			// The value is split on '-', and the escaped pieces are joined with nothing between
			// them, so "AB-CD" becomes "ABCD".
			String[] datas = _GUIDdata.Split(new char[] { '-' });

			String targetMark;

			if (Properties.Settings.Default.ENV_SETTING_LINK_PROJECT_USECELLNAME) {
				// The base comes from a named sheet cell or from a settings string, depending on
				// the same setting that UpdateChangeSheet checks.
				targetMark = TMRibbonView.Instance.TmGUIDNameRange.Value;
			} else {
				targetMark = Properties.Settings.Default.ENV_SETTING_LINK_PROJECT_NAMEURL;
			}
			if (String.IsNullOrEmpty(targetMark)) {
				return ret;
			}

			targetMark += _GUIDType;
			targetMark += "=";

			foreach (String data in datas) {
				targetMark += Uri.EscapeDataString(data);
			}

			Uri targetUri;
			// Only an absolute URI that is neither a file path nor a UNC path is started; anything
			// else returns ERROR_SETTING.
			if (!Uri.TryCreate(targetMark, UriKind.Absolute, out targetUri) || targetUri.IsFile || targetUri.IsUnc) {
				return ret;
			}
			// The string is handed to the shell, which opens it with whatever is registered for
			// its scheme.
			Process.Start(targetMark);

			ret._type = XDDPExcelLinkResultType.SUCCESS;
			return ret;
		}
	}

	/// <summary>
	/// Process-wide entry point that owns the handlers and the enable flags read by the rest of the
	/// add-in.
	/// </summary>
	public class LinkController : IDisposable
	{
		private ILinkHandler _modelHandler;
		private ILinkHandler _sourceHandler;
		private IRefLinkHandler _refSourceHandler;
		private XDDPExcelLinkHandler _otherAppHandler;

		private bool _modelLinkEnable = false;
		private bool _sourceLinkEnable = false;
		private bool _refSourceLinkEnable = false;
		private bool _refEnable = false;

		/// <summary>
		/// Created once with the type; the private constructor keeps Instance as the only way to
		/// reach it.
		/// </summary>
		static readonly LinkController _instance = new LinkController();

		public bool ModelLinkEnable
		{
			get { return _modelLinkEnable; }
		}
		public bool SourceLinkEnable
		{
			get { return _sourceLinkEnable; }
		}
		/// <summary>
		/// A reference find needs both a reference handler and a source link that the last cell
		/// check enabled.
		/// </summary>
		public bool RefFindDoneEnable
		{
			get {
				if (_refSourceHandler == null) {
					return false;
				}
				return _sourceLinkEnable;
			}
		}
		public bool RefSourceLinkEnable
		{
			get { return _refSourceLinkEnable; }
		}

		private LinkController()
		{
		}

		public static LinkController Instance
		{
			get {
				return _instance;
			}
		}

		public void Dispose()
		{
			if (_modelHandler != null) {
				_modelHandler.Dispose();
				_modelHandler = null;
			}
			if (_sourceHandler != null) {
				_sourceHandler.Dispose();
				_sourceHandler = null;
			}
			if (_refSourceHandler != null) {
				_refSourceHandler.Dispose();
				_refSourceHandler = null;
			}
			if (_otherAppHandler != null) {
				_otherAppHandler.Dispose();
				_otherAppHandler = null;
			}
		}

		/// <summary>
		/// Setting indexes select the handlers: model 0 none, 1 MIEAGUIDLink, 2 EAProtocolHandler;
		/// source 0 file name, 1 MIVSSRC, 2 appointed exe, 3 none. Other index values leave the
		/// current handler as it is.
		/// </summary>
		public void ChangeSheetLinkActive(Boolean bActive)
		{
			if (bActive) {
				switch (Properties.Settings.Default.ENV_SETTING_LINK_MODELTOOLINDEX) {
				case 0:
					if (_modelHandler != null) {
						_modelHandler.Dispose();
						_modelHandler = null;
					}
					break;
				case 1:
					_modelHandler = new MIEAGUIDLink();
					break;
				case 2:
					_modelHandler = new EAProtocolHandler();
					break;
				}

				switch (Properties.Settings.Default.ENV_SETTING_LINK_SRCTOOLINDEX) {
				case 0:
					_sourceHandler = new SRCDoneFileNameHandler();
					break;
				case 1:
					_sourceHandler = new MIVSSRCLinkHandler();
					break;
				case 2:
					_sourceHandler = new SRCAppointExeHandler();
					break;
				case 3:
					if (_sourceHandler != null) {
						_sourceHandler.Dispose();
						_sourceHandler = null;
					}
					break;
				}

				// The reference handler is the same object as the source handler when that handler
				// is MIVSSRCLinkHandler.
				if (_sourceHandler is MIVSSRCLinkHandler) {
					_refSourceHandler = (_sourceHandler as MIVSSRCLinkHandler);
				} else {
					if (_refSourceHandler != null) {
						_refSourceHandler.Dispose();
						_refSourceHandler = null;
					}
				}

				// The other-application handler is disposed and rebuilt on every activation while
				// accepting is on.
				if (Properties.Settings.Default.ENV_SETTING_LINK_OTHERAPP_ACCEPT) {
					if (_otherAppHandler != null) {
						_otherAppHandler.Dispose();
					}
					_otherAppHandler = new XDDPExcelLinkHandler();
				} else {
					if (_otherAppHandler != null) {
						_otherAppHandler.Dispose();
						_otherAppHandler = null;
					}
				}
			} else {
				if (_modelHandler != null) {
					_modelHandler.Dispose();
					_modelHandler = null;
				}
				if (_sourceHandler != null) {
					_sourceHandler.Dispose();
					_sourceHandler = null;
				}
				if (_refSourceHandler != null) {
					_refSourceHandler.Dispose();
					_refSourceHandler = null;
				}
				if (_otherAppHandler != null) {
					_otherAppHandler.Dispose();
					_otherAppHandler = null;
				}
			}
		}

		/// <summary>
		/// Lets each existing handler refresh per-sheet state, such as the link path list.
		/// </summary>
		public void ChangeSheet()
		{
			if (_modelHandler != null) {
				_modelHandler.UpdateChangeSheet();
			}
			if (_sourceHandler != null) {
				_sourceHandler.UpdateChangeSheet();
			}
		}

		public bool CheckAndSetLinkCell(Range tmLinkNameRange, Range target, Range tmNameRange)
		{
			// The returned result reflects the enable flags left by the handlers that exist; a
			// missing handler leaves its flag false.
			_modelLinkEnable = false;
			_sourceLinkEnable = false;
			if ((_modelHandler == null) && (_sourceHandler == null)) {
				return false;
			}
			if (_modelHandler != null) {
				_modelLinkEnable = _modelHandler.CheckAndSetLinkEnable(tmLinkNameRange, target, tmNameRange);
			}
			if (_sourceHandler != null) {
				_sourceLinkEnable = _sourceHandler.CheckAndSetLinkEnable(tmLinkNameRange, target, tmNameRange);
			}

			if (_modelLinkEnable || _sourceLinkEnable) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Needs both handlers; the enable flag is set only when the source check and the reference
		/// check are both active.
		/// </summary>
		public bool CheckAndSetRefLinkCell(Range tmRefNameRange, Range target, Range tmNameRange)
		{
			if ((_refSourceHandler == null) || (_sourceHandler == null)) {
				return false;
			}
			_refSourceHandler.CheckAndSetRefLinkEnable(tmRefNameRange, target, tmNameRange);
			if ((_sourceHandler.Active) && (_refSourceHandler.RefActive)) {
				_refSourceLinkEnable = true;
			} else {
				_refSourceLinkEnable = false;
			}
			return _refSourceLinkEnable;
		}

		/// <summary>
		/// Returns ERROR_SETTING when no model handler exists or the last cell check left it
		/// inactive.
		/// </summary>
		public XDDPExcelLinkResult ModelLinkDone(string srcFilename)
		{
			if (_modelHandler == null) {
				return new XDDPExcelLinkResult { _type = XDDPExcelLinkResultType.ERROR_SETTING };
			}
			if (_modelHandler.Active) {
				return _modelHandler.LinkDone(srcFilename);
			}
			return new XDDPExcelLinkResult { _type = XDDPExcelLinkResultType.ERROR_SETTING };
		}

		public XDDPExcelLinkResult SourceLinkDone(string srcFilename)
		{
			if (_sourceHandler == null) {
				return new XDDPExcelLinkResult { _type = XDDPExcelLinkResultType.ERROR_SETTING };
			}
			if (_sourceHandler.Active) {
				return _sourceHandler.LinkDone(srcFilename);
			}
			return new XDDPExcelLinkResult { _type = XDDPExcelLinkResultType.ERROR_SETTING };
		}

		/// <summary>
		/// Reference finding is available only through MIVSSRCLinkHandler with an active cell
		/// check.
		/// </summary>
		public XDDPExcelLinkResult SourceFindRefDone(string srcFilename)
		{
			if (_sourceHandler == null) {
				return new XDDPExcelLinkResult { _type = XDDPExcelLinkResultType.ERROR_SETTING };
			}
			if ((_sourceHandler.Active) && (_sourceHandler is MIVSSRCLinkHandler)) {
				return (_sourceHandler as MIVSSRCLinkHandler).FindRefDone(srcFilename);
			}
			return new XDDPExcelLinkResult { _type = XDDPExcelLinkResultType.ERROR_SETTING };
		}

		public XDDPExcelLinkResult SourceRefLinkDone(string srcFilename)
		{
			if (_refSourceHandler == null) {
				return new XDDPExcelLinkResult { _type = XDDPExcelLinkResultType.ERROR_SETTING };
			}
			// Uses the flag from the last CheckAndSetRefLinkCell call, not a fresh check.
			if (_refSourceLinkEnable) {
				return _refSourceHandler.RefLinkDone(srcFilename);
			}
			return new XDDPExcelLinkResult { _type = XDDPExcelLinkResultType.ERROR_SETTING };
		}
	}


}
