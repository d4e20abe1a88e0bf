/*
 * Connects the EA add-in to other processes over IPC and turns incoming link requests into
 * navigation in the open repository. Start creates the IPC server, subscribes to the helper's
 * client open, close and link events, and sends the server port to the clients it knows; Stop
 * undoes these steps. Each link request, whether a client pushes it or FileOpen pulls it, goes
 * through OnGUIDLink to LinkEAGUID. That method resolves the target by GUID, or, for source-file
 * links, by generated-file name plus class and member names through the finder classes, and then
 * opens or selects it. Start must run before Stop or FileOpen, which use the server it creates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SYMERIX.EACommon;
using SYMERIX.Common;
using Microsoft.VisualBasic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml;
using SYMERIX.EAGUIDLink.Properties;
using SYMERIX.EAGUIDLinkInterProcess;

namespace SYMERIX.EAGUIDLink
{
    public class GUIDLinkController 
    {
        #region SQL
        const string _FINDELEMENT_GENFILE_SQL_FORMAT =
            "SELECT ea_guid AS CLASSGUID FROM t_object WHERE t_object.GenFile = \"{0}\"";
        /// <summary>
        /// Returns every element whose GenFile equals filename, resolved by GUID from the query's
        /// XML result; elements that no longer resolve are skipped.
        /// </summary>
        public static List<EA.Element> FindElementGenFile(EA.Repository repository, string filename)
        {
            List<EA.Element> elementList = new List<EA.Element>();
            try
            {
                // Double quotes are doubled, so a name like a"b becomes a""b inside the quoted SQL
                // literal; a null name is queried as an empty one.
                string sql = string.Format(_FINDELEMENT_GENFILE_SQL_FORMAT, (filename ?? string.Empty).Replace("\"", "\"\""));
                string xml = repository.SQLQuery(sql);
                XmlDocument document = new XmlDocument();
                document.Load(new StringReader(xml));
                const string tag = "Dataset_0/Data/Row/CLASSGUID";
                foreach (XmlNode node in document.DocumentElement.SelectNodes(tag))
                {
                    EA.Element element = repository.GetElementByGuid(node.InnerText);
                    if (element != null)
                    {
                        elementList.Add(element);
                    }
                }
            }
            catch
            {
                // Any failure in the query, the parsing or the lookup yields an empty list, never
                // a partial one.
                elementList.Clear();
            }
            return elementList;
        }
        #endregion


        EA.Repository _repositry;
        /// <summary>
        /// Created in Start; Stop, FileOpen and the client handlers all use it.
        /// </summary>
        private EAGUIDLinkIPCServer _serverIPC;

        public GUIDLinkController(EA.Repository repositry)
        {
            EAGUIDLinkServerHelperClass.GetInstance();
            
            _repositry = repositry;
        }

        public void Start(string appPortName)
        {
            _serverIPC = new EAGUIDLinkIPCServer();
            _serverIPC.Start(appPortName); 

            EAGUIDLinkServerHelperClass.GetInstance().ClientOpenEvent += new MelleMex.ChannelOpenCloseDelegate(OnClientOpen);
            EAGUIDLinkServerHelperClass.GetInstance().ClientCloseEvent += new MelleMex.ChannelOpenCloseDelegate(OnClientClose);
            EAGUIDLinkServerHelperClass.GetInstance().LinkEAGUIDEvent += new GUIDLinkDelegate(OnGUIDLink);
               
            // Each client already in the list receives the server's port name.
            foreach (MelleMex.ClientObject clientObject in _serverIPC.ClientObjectList)
            {
                clientObject.ServerOpen(_serverIPC.PortName);
            }
        }

        public void Stop()
        {
            // A failing client is skipped, so the remaining clients are still notified and the
            // server is still stopped.
            foreach (MelleMex.ClientObject clientObject in _serverIPC.ClientObjectList)
            {
                try
                {
                    clientObject.ServerClose(_serverIPC.PortName);
                }
                catch
                {
                }
            }

            // Removing a new delegate works because delegate equality compares target and method,
            // so these lines detach the handlers Start attached.
            EAGUIDLinkServerHelperClass.GetInstance().ClientOpenEvent -= new MelleMex.ChannelOpenCloseDelegate(OnClientOpen);
            EAGUIDLinkServerHelperClass.GetInstance().ClientCloseEvent -= new MelleMex.ChannelOpenCloseDelegate(OnClientClose);
            EAGUIDLinkServerHelperClass.GetInstance().LinkEAGUIDEvent -= new GUIDLinkDelegate(OnGUIDLink);

            try
            {
                _serverIPC.Stop();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }


        #region FileOpen(IPC)
        public void FileOpen(EA.Repository repository)
        {
            IntPtr hWnd = Process.GetCurrentProcess().MainWindowHandle;
            // Clients are asked in list order, and the first that returns data is handled; no
            // later client is asked.
            foreach (MelleMex.ClientObject clientObject in _serverIPC.ClientObjectList)
            {
                GUIDLinkData data = ((EAGUIDLinkClientObject)clientObject).FileOpen(repository.ConnectionString);
                if (data != null)
                {
                    EAGUIDLinkResult result = OnGUIDLink(data);
                    // Only a missing GUID produces a warning; other results, such as a connection
                    // mismatch, show nothing here.
                    if (result == EAGUIDLinkResult.ERROR_NOEXISTGUID)
                    {
                        MSGBox.Show(hWnd, string.Format(Resources.ERROR_NOGUID_FORMAT, data._type + " " + data._guid), Resources.TITLE_WARNING, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    return;
                }
            }
        }
        #endregion

        #region LinkEAGUID
        public EAGUIDLinkResult LinkEAGUID(GUIDLinkData data, EA.Repository repository)
        {
            // A request that names a different connection is rejected, while a null connection
            // skips the check and targets whichever project is open.
            if (data._connection != null && !repository.ConnectionString.Equals(data._connection))
            {
                return EAGUIDLinkResult.ERROR_NOTOPENPROJECT;
            }

            LinkType type = data._type;
            if (type == LinkType.DIAGRAM)
            {
                // DIAGRAM
                try
                {
                    // Lookup errors for diagrams are swallowed and end as ERROR_NOEXISTGUID.
                    // The other lookups are not guarded.
                    EA.Diagram diagram = repository.GetDiagramByGuid(data._guid);
                    if (diagram != null)
                    {
                        repository.OpenDiagram(diagram.DiagramID);
                        return EAGUIDLinkResult.SUCCESS;
                    }
                }
                catch
                {
                }
            }
            else
            {
                object findObject = null;
                // A type outside these cases leaves findObject null and ends as ERROR_NOEXISTGUID.
                switch (data._type)
                {
                    case LinkType.PACKAGE:
                        findObject = repository.GetPackageByGuid(data._guid);
                        break;
                    case LinkType.ELEMENT:
                        findObject = repository.GetElementByGuid(data._guid);
                        break;
                    case LinkType.ATTRIBUTE:
                        findObject = repository.GetAttributeByGuid(data._guid);
                        break;
                    case LinkType.METHOD:
                        findObject = repository.GetMethodByGuid(data._guid);
                        break;
                    case LinkType.SRCFILENAME:
                        findObject = GetSRCFilnameObject(data, repository);
                        break;
                }
                if (findObject != null)
                {
                    repository.ShowInProjectView(findObject);
                    return EAGUIDLinkResult.SUCCESS;
                }
            }
            return EAGUIDLinkResult.ERROR_NOEXISTGUID;
        }

        /// <summary>
        /// For source-file links _guid holds either an element GUID in braces or a path. The result
        /// is the element, or one of its attributes or methods when _linkAttributeMethod is set.
        /// </summary>
        object GetSRCFilnameObject(GUIDLinkData data, EA.Repository repository)
        {
            // SRCFILENAME
            if(string.IsNullOrEmpty(data._guid))
            {
                return null;
            }
            EAFindKeyword eaKeyword = new EAFindKeyword(null, data._linkClassName, data._linkAttributeMethod);
            EA.Element findElement = null;
            int index = 0;
            int guidIndex = 0;
            int endIndex = 0;
            guidIndex = data._guid.IndexOf('{', index);
            endIndex = data._guid.IndexOf('}', index);
            // The text is treated as a GUID only when it starts with '{' and a '}' follows at
            // least one character later. For example, "{X}" has '{' at 0 and '}' at 2, so it
            // qualifies, while "{}" falls through to the path branch.
            if (guidIndex == 0 && guidIndex + 1 < endIndex)
            {
                findElement = repository.GetElementByGuid(data._guid);
            }
            else
            {
                // Each local path candidate is tried in order, and the first one that yields an
                // element stops the loop. Without a class name the first element for that file is
                // taken; otherwise it is the first element whose name equals the last class
                // segment.
                foreach (string linkFileName in EALocalPath.GetLocalPathFilename(data._guid))
                {
                    List<EA.Element> elementList = FindElementGenFile(repository, linkFileName);
                    if (string.IsNullOrEmpty(data._linkClassName))
                    {
                        if (elementList.Count > 0)
                        {
                            findElement = elementList[0];
                        }
                    }
                    else
                    {
                        foreach (EA.Element element in elementList)
                        {
                            if (eaKeyword.TailClassNameEquals(element.Name))
                            {
                                findElement = element;
                                break; 
                            }
                        }
                    }
                    if(findElement != null)
                    {
                        break;
                    }
                }
            }
            if (findElement == null)
            { 
                return null;
            }
            if (string.IsNullOrEmpty(data._linkAttributeMethod))
            {
                return findElement;
            }
            // Attribute or Function
            EAClassFinder find = new EAClassFinder(findElement, null);
            // A null parent list together with FindAttributeFunction limits the member search to
            // this element itself.
            return find.FindAttributeFunction(eaKeyword);
        }
        #endregion

        /// <summary>
        /// Keeps the server's client list in step with the channels that clients open and close.
        /// </summary>
        private void OnClientOpen(string channelName)
        {
            _serverIPC.AddClientObject(channelName);
        }

        private void OnClientClose(string channelName)
        {
            _serverIPC.DeleteClientObject(channelName);
        }
        #region NChannel
        /// <summary>
        /// Handles link requests from the helper event and from FileOpen. On success the add-in's
        /// process window is brought forward, and any failure in doing so is ignored, so the result
        /// is still returned.
        /// </summary>
        private EAGUIDLinkResult OnGUIDLink(GUIDLinkData data)
        {
            EAGUIDLinkResult result = LinkEAGUID(data, _repositry);
            if (result == EAGUIDLinkResult.SUCCESS)
            {
                try
                {
                    Interaction.AppActivate(Process.GetCurrentProcess().Id);
                    CommonProc.ActiveWindowWithSetWindowPos();
                }
                catch
                {
                }
            }
            return result;
        }
        #endregion
    }
}
