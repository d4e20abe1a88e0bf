using System;
using System.IO;
using System.Linq;
using MelleMex;
using SYMERIX.EAGUIDLinkInterProcess;
using Xunit;

namespace SYMERIX.Tests
{
    /// <summary>A client of 007 in its own AppDomain, as the Excel add-in is one: it leaves link data pending for models other than the one given
    /// (the pending link that EAHost shows on EA_FileOpen is the Excel add-in's in ExcelLinkTests).</summary>
    public class EAGUIDLinkClientSide : MarshalByRefObject
    {
        /// <summary>
        /// Runs the link client in a second AppDomain next to EAHost, which runs as its own process
        /// over a text model. The test checks that each link request makes the host print the
        /// matching item, and that failed requests give the expected result codes. The client
        /// attaches its server open, server close and file-open handlers before connecting, so that
        /// server objects are added and removed as the host comes and goes. The test then opens a
        /// second model to see the pending-link warning, and sends quit to see the close event
        /// reach the client.
        /// </summary>
        EAGUIDLinkIPCClient _client = new EAGUIDLinkIPCClient();
        /// <summary>
        /// Incremented by the ServerCloseEvent handler and read through ServerCloses from the other
        /// AppDomain.
        /// </summary>
        public int _serverCloses;

        public void Connect(string appPortName, string model)
        {
            EAGUIDLinkClientHelperClass.GetInstance().ServerOpenEvent += name => _client.AddServerObject(name);
            EAGUIDLinkClientHelperClass.GetInstance().ServerCloseEvent += name => { _client.DeleteServerObject(name); _serverCloses++; };
            // For the model given to Connect no pending link is returned; for any other connection
            // a METHOD link with "{GONE}" is returned, which that model does not contain, so the
            // host warns on open.
            EAGUIDLinkClientHelperClass.GetInstance().FileOpenEvent += conn =>
                conn == model ? null : new GUIDLinkData { _connection = conn, _guid = "{GONE}", _type = LinkType.METHOD };
            _client.Connect(appPortName, true);
        }

        public EAGUIDLinkResult Link(GUIDLinkData data)
        {
            // Single requires exactly one server object, the host started below; it throws if none
            // or several are registered.
            return ((EAGUIDLinkServerObject)_client.ServerObjectList.Single()).LinkEAGUID(data);
        }

        public int ServerCloses { get { return _serverCloses; } }

        public void Disconnect()
        {
            _client.Disconnect();
            ChannelRegistry.UnRegisterChannel();
        }
    }

    /// <summary>001 in EAHost (its own process) and the client above, as the Excel add-in and the VS package are.</summary>
    public class EAGUIDLinkTests
    {
        /// <summary>The paths.txt that the tool keeps in the user's application data (read by 006 and 016).</summary>
        public const string PathsTxt = "cfg\\Sparx Systems\\EA\\paths.txt";

        /// <summary>
        /// Lines nest by indentation. Foo and Bar share one genfile, so only the class name tells
        /// them apart. The two Run methods differ only by parameter type, so a member signature
        /// selects {M-RUN1} or {M-RUN2}.
        /// </summary>
        const string Model =
            "package name=Model; guid={P-ROOT}\n" +
            "  package name=ModA; guid={P-A}\n" +
            "    element name=Foo; guid={E-FOO}; genfile=%SRC%/Foo.cs\n" +
            "      attribute name=count; type=int; guid={A-COUNT}\n" +
            "      method name=Run; return=void; guid={M-RUN1}\n" +
            "        parameter name=a; type=int\n" +
            "      method name=Run; return=void; guid={M-RUN2}\n" +
            "        parameter name=a; type=string\n" +
            "    element name=Bar; guid={E-BAR}; genfile=%SRC%/Foo.cs\n" +
            "    diagram name=Overview; guid={D-OV}\n";

        [Fact]
        public void LinksFromAClientShowTheItemInTheTool()
        {
            using (var host = new HostRun("EAHost.exe"))
            {
                string model = host.File("model.txt", Model);
                // Same text as model but a different path; links name the model by its path, so
                // this one counts as a model the host has not opened.
                string other = host.File("other.txt", Model);
                host.File(PathsTxt, "id=SRC;path=" + host.Dir + "/src\n");
                AppDomain domain = AppDomain.CreateDomain("client", null, AppDomain.CurrentDomain.SetupInformation);
                // The client is a MarshalByRefObject, so this gives a proxy, and every call below
                // crosses into the other AppDomain.
                var client = (EAGUIDLinkClientSide)domain.CreateInstanceAndUnwrap(typeof(EAGUIDLinkClientSide).Assembly.FullName, typeof(EAGUIDLinkClientSide).FullName);
                try
                {
                    // A random eight-character port name keeps separate runs from using the same
                    // channel; the client connects before the host starts.
                    client.Connect("TC" + Guid.NewGuid().ToString("N").Substring(0, 8), model);
                    host.Start(model);
                    Func<LinkType, string, string, string, EAGUIDLinkResult> link = (type, guid, cls, member) =>
                        client.Link(new GUIDLinkData { _connection = model, _guid = guid, _type = type, _linkClassName = cls, _linkAttributeMethod = member });

                    Action<LinkType, string, string, string, string> shows = (type, guid, cls, member, shown) =>
                    {
                        // Only host lines printed after this point may match. For example,
                        // "Element Bar {E-BAR}" is printed for the link by GUID and again for the
                        // link by path, and without this the second check would pass on the first
                        // line.
                        int from = host.Lines.Count;
                        Assert.Equal(EAGUIDLinkResult.SUCCESS, link(type, guid, cls, member));
                        host.WaitFor(shown, from);
                    };
                    shows(LinkType.DIAGRAM, "{D-OV}", null, null, "[diagram] Diagram Overview {D-OV}");
                    shows(LinkType.PACKAGE, "{P-A}", null, null, "[project view] Package ModA {P-A}");
                    shows(LinkType.ELEMENT, "{E-FOO}", null, null, "[project view] Element Foo {E-FOO}");
                    shows(LinkType.ATTRIBUTE, "{A-COUNT}", null, null, "[project view] Attribute count {A-COUNT}");
                    shows(LinkType.METHOD, "{M-RUN1}", null, null, "[project view] Method Run {M-RUN1}");
                    shows(LinkType.SRCFILENAME, "{E-BAR}", null, null, "[project view] Element Bar {E-BAR}");
                    // a source path: paths.txt turns it back into the model's %SRC% form; the class picks the element
                    string src = host.Dir + "/src/Foo.cs";
                    // The path is given as host.Dir/src/Foo.cs and is expected to match the
                    // model's genfile %SRC%/Foo.cs through the SRC entry written to paths.txt.
                    shows(LinkType.SRCFILENAME, src, "NS.Bar", null, "[project view] Element Bar {E-BAR}");
                    shows(LinkType.SRCFILENAME, src, "NS.Foo", "count:int", "[project view] Attribute count {A-COUNT}");
                    shows(LinkType.SRCFILENAME, src, "NS.Foo", "Run(a:string):void", "[project view] Method Run {M-RUN2}");

                    // An unknown GUID, a source file that no element names and a Run signature
                    // with two parameters each have no match in the model.
                    Assert.Equal(EAGUIDLinkResult.ERROR_NOEXISTGUID, link(LinkType.ELEMENT, "{NONE}", null, null));
                    Assert.Equal(EAGUIDLinkResult.ERROR_NOEXISTGUID, link(LinkType.SRCFILENAME, host.Dir + "/src/None.cs", "NS.Foo", null));
                    Assert.Equal(EAGUIDLinkResult.ERROR_NOEXISTGUID, link(LinkType.SRCFILENAME, src, "NS.Foo", "Run(a:int,b:int):void"));
                    Assert.Equal(EAGUIDLinkResult.ERROR_NOTOPENPROJECT,
                        client.Link(new GUIDLinkData { _connection = other, _guid = "{E-FOO}", _type = LinkType.ELEMENT }));

                    // on the other model the pending GUID is not there: the warning
                    Assert.Contains(host.Send("open " + other), l => l.StartsWith("[message] 警告: METHOD {GONE} の情報が存在しません。"));
                    // EA_Disconnect tells the client that the server goes
                    host.Send("quit");
                    // Exactly one close is expected for the single host that quit.
                    Assert.Equal(1, client.ServerCloses);
                }
                finally
                {
                    // Runs even when an assertion fails, so the client is disconnected before its
                    // AppDomain is unloaded.
                    client.Disconnect();
                    AppDomain.Unload(domain);
                }
            }
        }
    }
}
