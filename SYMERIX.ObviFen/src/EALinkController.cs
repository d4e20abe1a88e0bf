/*
 * Sends the active document's file path, with its enclosing class and member names, to each EA
 * GUID link server reachable over IPC, and warns the user when no server is connected or none
 * succeeds. The constructor connects a client on the MIVS port and Dispose disconnects it. The
 * package base creates one instance per command inside a using block, so each instance serves a
 * single DocumentLinkDone call.
 */
using System;
using System.Diagnostics;
using Process = System.Diagnostics.Process;
using EnvDTE;
using EnvDTE80;
using SYMERIX.Common;
using SYMERIX.VSLinkDataProc;
using MelleMex;
using SYMERIX.EAGUIDLinkInterProcess;

namespace SYMERIX.ObviFen
{
	public class EALinkController : IDisposable
	{
	//----------------------------------Field------------------------------------
		public const string	APPPORT_NAME = "MIVS";

	#region EAGUIDLinkIPC連携
	//--------------------------EAGUIDLinkIPC member-------------------------------
		private EAGUIDLinkIPCClient	_clientIPC;
	#endregion

	//--------------------------------Method---------------------------------------
		public EALinkController()
		{
			EAGUIDLinkClientHelperClass.GetInstance();

	#region EAGUIDLinkIPC連携
		// EAGUIDLinkIPCClientの生成とEAGUIDLinkIPCServerへのConnect
			_clientIPC = new EAGUIDLinkIPCClient();
			// Uses the same port name as InterProcessName, on which SRCLinkController starts its
			// server.
			_clientIPC.Connect(APPPORT_NAME, false);
	#endregion
		}

		public void Dispose()
		{
	#region EAGUIDLinkIPC連携
		//EAGUIDLinkIPCServerへのDisconnect---------
			_clientIPC.Disconnect();
	#endregion
		}

		public void DocumentLinkDone(DTE2 dte)
		{
			// Owner window for both warning dialogs below.
			IntPtr hWndParent = Process.GetCurrentProcess().MainWindowHandle;

			GUIDLinkData dtLink = GetDocumentTMLinkData(dte);
			if (dtLink != null) {
	#region EAGUIDLinkIPC連携
				// With no server connected nothing is sent; only the no-EA warning appears.
				if (_clientIPC.ServerObjectList.Count == 0) {
					MSGBox.Show(hWndParent,
						Resources.ERROR_NO_EA,
						Resources.TITLE_WARNING,
						System.Windows.Forms.MessageBoxButtons.OK,
						System.Windows.Forms.MessageBoxIcon.Warning);
					return;
				}

				// どれか1つでも完了していれば完了とする
				foreach (ServerObject serverObject in _clientIPC.ServerObjectList) {
					// Servers are tried in list order and the first SUCCESS ends the call, so
					// later servers never receive the data.
					EAGUIDLinkResult result = ((EAGUIDLinkServerObject)serverObject).LinkEAGUID(dtLink);
					if (result == EAGUIDLinkResult.SUCCESS) {
						return;
					}
				}
	#endregion
				// 指定されたキーワードが見つからなかった
				MSGBox.Show(hWndParent,
					string.Format(Resources.ERROR_NO_KEYWORD_FORMAT, dtLink._guid),
					Resources.TITLE_WARNING,
					System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Warning);
				return;
			}
		}

		/// <summary>
		/// The current file's full path is sent as the GUID, which the not-found message names; the
		/// connection stays null.
		/// </summary>
		private GUIDLinkData GetDocumentTMLinkData(DTE2 dte)
		{
			VSLinkData vslinkEA = VSLinkDataProcess.GetDocumentTMLinkData(dte);

			GUIDLinkData data = new GUIDLinkData();
			data._type = LinkType.SRCFILENAME;
			data._connection = null;
			data._guid = dte.ActiveDocument.FullName;

			// The class name stays null when no class element was found for the document.
			data._linkClassName =	(vslinkEA._classElm != null)
				? VSLinkDataProcess.GetFullClassName(vslinkEA._classElm)
				: null;
			if (vslinkEA._functionmethodElm != null) {
				data._linkAttributeMethod =
					VSLinkDataProcess.GetNameAttributeMethod(vslinkEA._functionmethodElm);
			}

			return data;
		}
	}
}
