/*
 * Links a selected worksheet cell to an item in an external modeling project by sending a
 * GUIDLinkData record over IPC to every known link server. The constructor connects the IPC client
 * and subscribes to the shared helper's server-open, server-close and file-open events, and
 * Dispose undoes this. CheckAndSetLinkEnable must run first: it resets and then fills the shared
 * fields _selRange, _srcCellValue and _srcSubCellValue. LinkDone then builds the record from those
 * fields and asks the servers to link it. If no server settles the link, LinkDone may launch the
 * project file and park the record in _openEAData, which OnServerProjectFileOpen hands back once
 * when that file is reported open.
 */
using System;
using System.Linq;
using System.Reflection;
using Excel = Microsoft.Office.Interop.Excel;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using Diagnostics = System.Diagnostics;

using SYMERIX.EAGUIDLinkInterProcess;
using SYMERIX.UMLProc;
using SYMERIX.VSSRCLinkInterProcess;
using SYMERIX.XDDPExcelLinkInterProcess;
using SYMERIX.XDDPExcelAddin.Properties;

namespace SYMERIX.XDDPExcelAddin.TM
{
	public class MIEAGUIDLink : EAGUIDLinkHandler, ILinkHandler, IDisposable
	{
		/// <summary>
		/// The doubled braces are escapes, so string.Format wraps the value in literal braces; for
		/// example, "abc" becomes "{abc}".
		/// </summary>
		const string				_GUID_FORMAT = "{{{0}}}";

		private EAGUIDLinkIPCClient	_clientIPC;
		private GUIDLinkData		_openEAData;

		protected string			_srcCellValue;
		protected string			_srcSubCellValue;


		public MIEAGUIDLink() : base()
		{
			// Adding "f" lets source-file-name links pass the GUID type checks alongside the base
			// types.
			_GUIDEnableTypeList.Add("f");

			EAGUIDLinkClientHelperClass.GetInstance();

			_clientIPC = new EAGUIDLinkIPCClient();
			_clientIPC.Connect("MIXDDPExcel", true);

			EAGUIDLinkClientHelperClass.GetInstance().ServerOpenEvent +=new MelleMex.ChannelOpenCloseDelegate(OnServerOpen);
			EAGUIDLinkClientHelperClass.GetInstance().ServerCloseEvent +=new MelleMex.ChannelOpenCloseDelegate(OnServerClose);
			EAGUIDLinkClientHelperClass.GetInstance().FileOpenEvent +=new SYMERIX.EAGUIDLinkInterProcess.FileOpenDelegate(OnServerProjectFileOpen);

			// Announces this client's port to the servers already listed, so they can reach it
			// before any open event arrives.
			foreach (EAGUIDLinkServerObject serverObj in _clientIPC.ServerObjectList)
				serverObj.ClientOpen( _clientIPC.PortName );
		}

		public override void Dispose()
		{
			base.Dispose();

			foreach (EAGUIDLinkServerObject serverObj in _clientIPC.ServerObjectList)
			{
				// Each close call is guarded on its own, so one unreachable server neither stops
				// the others from being notified nor skips the unsubscribing and disconnect that
				// follow.
				try
				{
					serverObj.ClientClose( _clientIPC.PortName );
				}
				catch(Exception e){
				}
			}

			EAGUIDLinkClientHelperClass.GetInstance().ServerOpenEvent -=new MelleMex.ChannelOpenCloseDelegate(OnServerOpen);
			EAGUIDLinkClientHelperClass.GetInstance().ServerCloseEvent -=new MelleMex.ChannelOpenCloseDelegate(OnServerClose);
			EAGUIDLinkClientHelperClass.GetInstance().FileOpenEvent -=new SYMERIX.EAGUIDLinkInterProcess.FileOpenDelegate(OnServerProjectFileOpen);

			_clientIPC.Disconnect();
		}

		// *************************************************************
		// Linkƒ`ƒFƒbƒN
		// *************************************************************
		public override bool CheckAndSetLinkEnable(Excel.Range tmLinkNameRange, Excel.Range target, Excel.Range tmNameRange)
		{
			// Clears the values from the previous selection so that LinkDone never uses values
			// from a cell other than the one just checked.
			_srcCellValue = null;
			_srcSubCellValue = null;
			_selRange = null;

			if ( base.CheckAndSetLinkEnable(tmLinkNameRange, target, tmNameRange) )
			{
				// ’P‘Ì‚Ì“o˜^chk‚Ç‚¤‚Â‚É‚·‚é?

				if ( _GUIDType.Equals("f") && tmNameRange != null )
				{
					Excel.Range		srcFilenameRange;

					// For a file link, the file name is the cell in the target's column on the
					// name row.
					srcFilenameRange = Globals.ThisAddIn.Application.Intersect(target.EntireColumn, tmNameRange.EntireRow);
					if (srcFilenameRange != null)
					{
						_srcCellValue = srcFilenameRange.get_Value(Type.Missing);
					}
				}
				_selRange = target;
				return true;
			}
			else
			{
				Excel.Range		srcColumnNameRange;
				Excel.Range		srcSubColumnNameRange;

				Excel.Range		findRange;
				Excel.Range		findSubRange;

				// When the base check fails, this path needs a link-name row, a single-column
				// target, and a target that is not left of the link-name column.
				if (tmLinkNameRange==null)  return false;
				if (target.Columns.Count>1)  return false;
				if (tmLinkNameRange.Column>target.Column)  return false;

				srcColumnNameRange = null;
				srcSubColumnNameRange = null;
				findRange = null;
				findSubRange = null;

				srcColumnNameRange = Globals.ThisAddIn.Application.Intersect(target.EntireColumn, tmLinkNameRange.EntireRow);
				string filename = Globals.ThisAddIn.Application.Application.ActiveWorkbook.FullName;
				try
				{
					//b‚Å‚ÍŠO‚Ä‚¢‚éŽž‚É’²‚×‚é‚É‚Â‚«‚ï‚¯‚éB
					// ’ˆÓ: ƒNƒ‹[ƒv‚µ‚½Žž‚Ì‚½‚ß‚ÉIndex‚Å”äŠr‚µ‚Ä‚¢‚½‚½‚ßAƒ}[ƒWb‚ÅŠˆ—‚ª³í‚Éo—ˆ‚È‚©‚Á‚½B‚±‚±’ˆÓ(2010/08/03)
					if(srcColumnNameRange!=null && srcColumnNameRange.EntireColumn.OutlineLevel == (int)TMColumnOutlineType.SUBHDNM) //ƒ}[ƒWb‚Å’¼‚Ç‚é‚©‚à‚µ‚ê‚È‚¢
					{
						Excel.Range		parentSR;

						// In a sub-heading column, the GUID is read from the parent column's
						// link-name cell. The parent column's name cell supplies _srcCellValue,
						// and the target column's name cell supplies _srcSubCellValue.
						parentSR = TMPickupProc.GetParentColumnOutlineRange(target);
						if (parentSR != null)
						{
							srcSubColumnNameRange = Globals.ThisAddIn.Application.Intersect(parentSR.EntireColumn, tmLinkNameRange.EntireRow);
							if(srcSubColumnNameRange!=null)
							{
								if (EAGUIDLinkHandler.CheckGUIDData((string)srcSubColumnNameRange.get_Value(Type.Missing), _GUIDEnableTypeList, out _GUIDdata, out _GUIDType))
								{
									findRange = Globals.ThisAddIn.Application.Intersect(parentSR.EntireColumn, tmNameRange.EntireRow);
									if(findRange!=null)
									{
										_srcCellValue = findRange.get_Value(Type.Missing);
									}

									findSubRange = Globals.ThisAddIn.Application.Intersect(target.EntireColumn, tmNameRange.EntireRow);
									if(findSubRange!=null)
									{
										_srcSubCellValue= findSubRange.get_Value(Type.Missing);
									}

									_selRange = target;

									return true;
								}
							}

						}
					}
				}
				catch (Exception e)
				{
				}
				finally
				{
					// The finally block also runs on the return-true path, so these locals are
					// always dropped.
					srcColumnNameRange = null;
					srcSubColumnNameRange = null;
					findRange = null;
					findSubRange = null;
				}
			}

			return false;
		}

		public XDDPExcelLinkResult LinkDone(string srcFilename)
		{
			XDDPExcelLinkResult	result = new XDDPExcelLinkResult();

			// The result stays ERROR_SETTING unless the earlier check produced both a GUID and a
			// type.
			result._type = XDDPExcelLinkResultType.ERROR_SETTING;
			if ( string.IsNullOrEmpty(_GUIDdata) || string.IsNullOrEmpty(_GUIDType) )
				return result;

			GUIDLinkData		data = new GUIDLinkData();

			data._type = GetLinkTypeFromGUIDType(_GUIDType);	// ‚æ‚è‹C‚ð‚Â‚¯‚é
			data._guid = GetGUID(data._type);
			data._connection = GetEAProjectFilename(srcFilename);
			// This is empty unless the sub-cell text contains a colon.
			data._linkAttributeMethod = GetLinkAttributeMethod();

			// Ž¯•ÊŽq‚Ì‚â‚Â‚Ì‚«‚ï‚½‚—‚à‚ç‚¤
			if (string.IsNullOrEmpty(_srcCellValue)==false)
				data._linkClassName = ClassProc.RemoveStereoType(_srcCellValue);

			// With this setting on, every server is asked, and one success outranks any not-found
			// answer. With it off, the first SUCCESS or ERROR_NOEXISTGUID returns at once. Any
			// other server answer moves on to the next server.
			bool	isActivateSomeProject = Settings.Default.ENV_SETTING_LINK_ACTIVATESOMEPROJECT;
			bool	changeActivate = false;

			// IPCÒ²ÝÊÞ¼Þ®Ä‚Ì‚â‚Â‚Ìµ½Ä‚â‚é
			bool	existGUIDResult = false;
			try
			{
				// Œ»Ý‚Ì®ÝÊÞ¼Þ®Ä‚É‚Â‚È‚°‚Ä‚Ý‚é
				foreach (SYMERIX.EAGUIDLinkInterProcess.EAGUIDLinkServerObject serverObj in _clientIPC.ServerObjectList)
				{
					EAGUIDLinkResult	serverResult;
					// An exception from any server ends the attempt; it is ERROR_OTHER unless an
					// earlier server already succeeded.
					serverResult = serverObj.LinkEAGUID(data);
					if (isActivateSomeProject)
					{
						switch (serverResult)
						{
							case EAGUIDLinkResult.SUCCESS:					// ƒŠƒ“ƒNo—ˆ‚½o—ˆ‚½
								changeActivate = true;
								break;
							case EAGUIDLinkResult.ERROR_NOEXISTGUID:		// GUID‚ª‘¶Ý‚µ‚È‚¢C‚±‚ê‚ÍÅŒã‚Éˆµ‚¤
								existGUIDResult = true;
								break;
						}
					}
					else
					{
						// singleB
						switch (serverResult)
						{
							case EAGUIDLinkResult.SUCCESS:					// ƒŠƒ“ƒNo—ˆ‚½o—ˆ‚½
								result._type = XDDPExcelLinkResultType.SUCCESS;
								return result;
							case EAGUIDLinkResult.ERROR_NOEXISTGUID:		// GUID‚ª‘¶Ý‚µ‚È‚¢C‚±‚ê‚ÍÅŒã‚Éˆµ‚¤
								result._type = XDDPExcelLinkResultType.ERROR_NOEXISTGUID;
								return result;
						}
					}
				}
			}
			catch (Exception e)
			{
				// An exception raised after some server has already succeeded in multi-project
				// mode still ends in SUCCESS below.
				if (changeActivate == false)
				{
					result._type = XDDPExcelLinkResultType.ERROR_OTHER;
					result._errMsg = e.Message;
					return result;
				}
			}

			if (changeActivate)
			{
				// ª±¸ÄÃÝÄÞ
				result._type = XDDPExcelLinkResultType.SUCCESS;
				return result;
			}
			if ( existGUIDResult )
			{
				result._type = XDDPExcelLinkResultType.ERROR_NOEXISTGUID;
				return result;
			}

			// æŸ²½¼Þ¸Þ‚ð‚Â‚©‚¤H
			if (Settings.Default.ENV_SETTING_LINK_PROJECTOPEN)
			{
				// A missing connection becomes an empty name, and File.Exists is false for an
				// empty name, so that case reports ERROR_NOPROJECTFILE.
				if (string.IsNullOrEmpty(data._connection))
				{
					result._openFilename = string.Empty;
				}
				else
				{
					result._openFilename = data._connection;
				}
				if (File.Exists(result._openFilename))
				{
					// The record is kept so that, when the launched project's server reports the
					// file open, OnServerProjectFileOpen can return it for linking.
					_openEAData = data;
					// Process.Start on a file path opens it with the application associated with
					// that file type.
					Diagnostics.Process.Start(data._connection);
					result._type = XDDPExcelLinkResultType.SUCCESS_OPEN;
				}
				else
				{
					result._type = XDDPExcelLinkResultType.ERROR_NOPROJECTFILE;
				}
				return result;
			}
			else
			{			
				result._type = XDDPExcelLinkResultType.ERROR_NOPROJECTFILE;
				return result;
			}
		}

		// ‚±‚±‚©‚çˆÈ‰ºAƒXƒ^ƒeƒBƒbƒNŠÖ”
		private string GetGUID(LinkType type)
		{
			// A source file name is passed through as it is. Model item types get braces, and any
			// other type yields null.
			switch (type)
			{
				case LinkType.SRCFILENAME:
					return _GUIDdata;

				case LinkType.DIAGRAM:
				case LinkType.PACKAGE:
				case LinkType.ELEMENT:
				case LinkType.ATTRIBUTE:
				case LinkType.METHOD:
					return string.Format(_GUID_FORMAT, _GUIDdata);
			}
			return null;
		}

		private string GetLinkAttributeMethod()
		{
			if (_srcSubCellValue == null)
				return string.Empty;

			// Only text with a colon is forwarded. For example, "count : int" is returned, while
			// "count" gives an empty string.
			if ( _srcSubCellValue.IndexOf(':')>=0 )
			{
				// ‘®«E‘€ì‚Ìꇉº‚Ì‚Ý“n‚·
				return _srcSubCellValue;
			}
			return string.Empty;
		}

		public static LinkType GetLinkTypeFromGUIDType(string guidType)
		{
			// A null or unknown code matches no case and falls back to DIAGRAM; for example, "x"
			// gives DIAGRAM.
			switch (guidType)
			{
				case "d":
					return LinkType.DIAGRAM;

				case "p":
					return LinkType.PACKAGE;

				case "e":
					return LinkType.ELEMENT;

				case "a":
					return LinkType.ATTRIBUTE;

				case "m":
					return LinkType.METHOD;

				case "f":
					return LinkType.SRCFILENAME;
			}
			return LinkType.DIAGRAM;
		}

		//
		// mixserver
		//
		private void OnServerOpen(string channelName)
		{
			_clientIPC.AddServerObject(channelName);
		}

		private void OnServerClose(string channelName)
		{
			_clientIPC.DeleteServerObject(channelName);
		}

		private SYMERIX.EAGUIDLinkInterProcess.GUIDLinkData OnServerProjectFileOpen(string connect)
		{
			// This is a one-shot handoff: the stored record goes back only for an exact match on
			// the connection string and is then cleared, so a second notice for the same file gets
			// null.
			if (_openEAData == null)
				return null;

			if ( connect.Equals(_openEAData._connection) )
			{
				SYMERIX.EAGUIDLinkInterProcess.GUIDLinkData	ret = _openEAData;
				_openEAData = null;
				return ret;
			}
			else
			{
				return null;
			}
		}

		// Get EA project filename 
		private string GetEAProjectFilename(string srcFilename)
		{
			// ‚è‚ñ‚­‚Ì¶¬ (•ÒW)
			string	id;
			// The project id comes from the first available source: the link path list, then the
			// project-name cell when that setting is on, then the configured name.
			if (_LinkPathList != null)
			{
				int					idx = 0;
				ILinkPathItem		item = null;
				if (_linkPathTargetRange.Count==1)
				{
					// ‚±‚ê‚ª•úŸ’˜‚âƒŒƒ“ƒWÝ’è‚ÌŒ³
					try
					{
						// The cell holds a 1-based choice, which becomes 0-based here. An
						// out-of-range value falls back to 0; for example, 3 with two items gives
						// idx 2, which resets to 0. If reading or casting the cell throws, idx
						// keeps its initial 0.
						idx = (int)_linkPathTargetRange.get_Value(Type.Missing) - 1;	// Ï°ÌßÊ²Ý 1º°Ù½‚ð 0º°Ù½‚É•ÏX
						if (_LinkPathList.Count <= idx || idx < 0)
							idx = 0;
					}
					catch (Exception e)
					{
						// ±¬°—Ìß°‚Í–³Ž‹
					}
					item = _LinkPathList[idx];
				}
				else
				{
					// ŠÈ’P‚È”Ÿ¯À°À‚Í–Ú‚Ì‘O
					foreach (ILinkPathItem pathItem in _LinkPathList)
					{
						// With a multi-cell target range, the first path item whose check matches
						// the selection, searched by rows, is used. If none matches, the first
						// item is used.
						if (pathItem.CheckIsTarget(_selRange, _linkPathTargetRange, Excel.XlSearchOrder.xlByRows))
						{
							item = pathItem;
							break;
						}
					}
					if (item == null)
					{
						item = _LinkPathList[0];
					}
				}
				id = item.GetPath(string.Empty);
			}
			else if (Settings.Default.ENV_SETTING_LINK_PROJECT_USECELLNAME)
			{
				Excel.Range projectName;
				if (TMColumnStructure.IsActiveSheetEnable(TMNAME_TYPE.MODEL_PROJECT, out projectName))
				{
					id = projectName.get_Value();
				}
				else
				{
					id = null;
				}
			}
			else
			{
				id = Settings.Default.ENV_SETTING_LINK_PROJECT_NAMEURL;
			}

			if (string.IsNullOrEmpty(id))
				return null;

			// A configured local mapping may rewrite the id before it is resolved against the
			// source file's path.
			if (Settings.Default.ENV_SETTING_LOCALPASS_DATA != null)
				id = Settings.Default.ENV_SETTING_LOCALPASS_DATA.GetApplicableFilename(id);

			return RelativePass.GetAbsolutePass(id, srcFilename);
		}
	}
}
