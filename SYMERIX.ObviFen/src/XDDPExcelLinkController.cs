/*
 * Sends trace-link requests from the editor to link servers reached over an IPC client. The client
 * connects under the port name "MIVS" when the controller is built and disconnects in Dispose.
 * DocumentLinkDone builds link data from the active document and tries it under each candidate
 * file name. DocumentRefLinkDone sends a reference-search result instead. Both ask each connected
 * server object in turn and show a warning box when no server is connected or none returns a
 * stopping result.
 */
using EnvDTE80;
using SYMERIX.Common;
using System;
using System.Windows.Forms;

namespace SYMERIX.ObviFen
{
    public class XDDPExcelLinkController : IDisposable
    {
        public const char _CLASS_CHILD_SEPARATOR = '.';
        public const string APPPORT_NAME = "MIVS";

        private XDDPExcelLinkInterProcess.XDDPExcelLinkIPCClient _clientIPC;

        public XDDPExcelLinkController()
        {
            // Called only for its effect before the client is created; the returned instance is
            // not kept.
            XDDPExcelLinkInterProcess.XDDPExcelLinkClientHelperClass.GetInstance();

            // One client is shared by both link methods for the controller's whole lifetime.
            _clientIPC = new XDDPExcelLinkInterProcess.XDDPExcelLinkIPCClient();
            _clientIPC.Connect(APPPORT_NAME, false);
        }

        public void Dispose()
        {
            // Closes the connection that the constructor opened.
            _clientIPC.Disconnect();
        }

        public void DocumentLinkDone(DTE2 dte)
        {
            // The process main window becomes the owner of every warning box that this method
            // shows.
            var hWnd = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;

            var linkData = GetDocumentTMLinkData(dte);

            if (linkData == null)
            {
                return;
            }

            // The same linkData object is reused, and its key is overwritten for each candidate.
            // After the loop it holds the last candidate, which the final warning shows.
            foreach (string cppFindFileName in FilePathProc.GetCppFindFileNameList(linkData._linkKeyName))
            {
                linkData._linkKeyName = cppFindFileName;

                // This check runs inside the candidate loop. With an empty candidate list, no
                // servers are checked, and control goes straight to the final warning.
                if (_clientIPC.ServerObjectList.Count == 0)
                {
                    MSGBox.Show(hWnd, Resources.ERROR_NO_XDDPEXCEL, Resources.TITLE_WARNING, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                foreach (var item in _clientIPC.ServerObjectList)
                {
                    XDDPExcelLinkInterProcess.XDDPExcelLinkServerObject serverObj = (XDDPExcelLinkInterProcess.XDDPExcelLinkServerObject)item;
                    XDDPExcelLinkInterProcess.TMLinkResult res = serverObj.LinkTM(linkData);

                    // These three results end the whole search, including ERROR_OTHER. Any other
                    // result moves on to the next server, then to the next candidate name.
                    if (res == XDDPExcelLinkInterProcess.TMLinkResult.SUCCESS
                        || res == XDDPExcelLinkInterProcess.TMLinkResult.WARNING_NOATTRIBUTEMETHOD
                        || res == XDDPExcelLinkInterProcess.TMLinkResult.ERROR_OTHER)
                    {
                        return;
                    }
                }
            }

            // Reached when no candidate got a stopping result from any server, or when there were
            // no candidates.
            MSGBox.Show(hWnd, string.Format(Resources.ERROR_NO_KEYWORD_FORMAT, linkData._linkKeyName), Resources.TITLE_WARNING, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public void DocumentRefLinkDone(LinkInterProcess.VSSRCFindRefResult data)
        {
            var hWnd = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;

            if (_clientIPC.ServerObjectList.Count == 0)
            {
                MSGBox.Show(hWnd, Resources.ERROR_NO_XDDPEXCEL, Resources.TITLE_WARNING, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            foreach (var item in _clientIPC.ServerObjectList)
            {
                XDDPExcelLinkInterProcess.XDDPExcelLinkServerObject serverObj = (XDDPExcelLinkInterProcess.XDDPExcelLinkServerObject)item;
                XDDPExcelLinkInterProcess.TMLinkResult res = serverObj.RefLinkTM(data);

                if (res == XDDPExcelLinkInterProcess.TMLinkResult.SUCCESS
                    || res == XDDPExcelLinkInterProcess.TMLinkResult.WARNING_NOATTRIBUTEMETHOD
                    || res == XDDPExcelLinkInterProcess.TMLinkResult.ERROR_OTHER)
                {
                    return;
                }
            }

            // Each reference entry adds one line as "file,class\n". For example, file "a.cpp" and
            // class "A" give "a.cpp,A\n", a missing file name gives "A\n", and both empty give
            // "\n".
            string refFileList = string.Empty;

            if (data._refDataList != null)
            {
                foreach (LinkInterProcess.VSSRCFindRefData item in data._refDataList)
                {
                    if (!string.IsNullOrEmpty(item._srcFileName))
                    {
                        refFileList += item._srcFileName;
                        refFileList += ",";
                    }
                    if (!string.IsNullOrEmpty(item._className))
                    {
                        refFileList += item._className;
                    }
                    refFileList += "\n";
                }
            }

            MSGBox.Show(hWnd, string.Format(Resources.ERROR_NO_KEYWORD_REFLINK_FORMAT, refFileList), Resources.TITLE_WARNING, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// The key is the active document's full path. The class name is the qualified name of the
        /// found class, or null. The attribute fields are set only when a function or method
        /// element was found, and otherwise keep their defaults.
        /// </summary>
        private XDDPExcelLinkInterProcess.TMLinkData GetDocumentTMLinkData(DTE2 dte)
        {
            var vsLinkData = VSLinkDataProc.VSLinkDataProcess.GetDocumentTMLinkData(dte);

            XDDPExcelLinkInterProcess.TMLinkData data = new XDDPExcelLinkInterProcess.TMLinkData();
            data._linkKeyName = dte.ActiveDocument.FullName;
            if (vsLinkData._classElm != null)
            {
                data._linkClassName = VSLinkDataProc.VSLinkDataProcess.GetFullClassName(vsLinkData._classElm);
            }
            else
            {
                data._linkClassName = null;
            }
            if (vsLinkData._functionmethodElm != null)
            {
                data._linkAttributeMethod = VSLinkDataProc.VSLinkDataProcess.GetNameAttributeMethod(vsLinkData._functionmethodElm);
                data._linkAttribulteMethodData = VSLinkDataProc.VSLinkDataProcess.GetAttributeMethod(vsLinkData._functionmethodElm);
            }

            return data;
        }
    }
}
