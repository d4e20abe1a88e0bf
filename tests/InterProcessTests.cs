/*
 * Tests the inter-process link helpers at three levels. In the first test, a client lives in the
 * test's domain and a server object is created in a second AppDomain; the test checks how they
 * open to each other, how link requests are answered and how pending file-open data is fetched.
 * The other two tests check the static port-index and port-name registry and the channel-name
 * helpers. The assembly attribute runs tests one at a time, so the singleton helper classes and
 * the registry are never used by two tests at once.
 */
using System;
using System.Collections.Generic;
using MelleMex;
using SYMERIX.EAGUIDLinkInterProcess;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SYMERIX.Tests
{
    /// <summary>
    /// The modelling-tool side of the EAGUIDLink pair, run in its own AppDomain as 001 runs it in the tool's process.
    /// </summary>
    public class EAGUIDLinkServerSide : MarshalByRefObject
    {
        /// <summary>
        /// Holds the notices of each ClientOpen the server receives; Notices hands a copied array
        /// of them across the domain boundary.
        /// </summary>
        EAGUIDLinkIPCServer _server = new EAGUIDLinkIPCServer();
        public List<string> _notices = new List<string>();
        public GUIDLinkData _pending;

        public void Start(string appPortName)
        {
            _server.Start(appPortName);
            // Each client that opens is recorded as a notice and added to the server's client
            // list, so a later FileOpen can reach it.
            EAGUIDLinkServerHelperClass.GetInstance().ClientOpenEvent += name => { _notices.Add("ClientOpen " + name); _server.AddClientObject(name); };
            // Whatever this handler returns is the result the client's LinkEAGUID call gets back:
            // SUCCESS for "{KNOWN}", ERROR_NOEXISTGUID for any other GUID.
            EAGUIDLinkServerHelperClass.GetInstance().LinkEAGUIDEvent += data =>
                data._guid == "{KNOWN}" ? EAGUIDLinkResult.SUCCESS : EAGUIDLinkResult.ERROR_NOEXISTGUID;
            // The test connects its client before calling Start and expects exactly one
            // ServerOpen, so the list already holds that client at this point.
            foreach (ClientObject client in _server.ClientObjectList)
            {
                client.ServerOpen(_server.PortName);
            }
        }

        public string PortName { get { return _server.PortName; } }
        public string[] Notices() { return _notices.ToArray(); }

        /// <summary>As 001's EA_FileOpen: each client is asked for link data it left pending.</summary>
        public string FileOpen(string connection)
        {
            foreach (ClientObject client in _server.ClientObjectList)
            {
                // Returns the first client's non-null answer; with "model.txt" the test's handler
                // gives "{PENDING}", and with "other.txt" every client returns null, so the method
                // does too.
                GUIDLinkData data = ((EAGUIDLinkClientObject)client).FileOpen(connection);
                if (data != null) return data._guid;
            }
            return null;
        }

        public void Stop()
        {
            _server.Stop();
            // Called from inside the server's domain, so the channel it drops is that domain's own
            // channel.
            ChannelRegistry.UnRegisterChannel();
        }
    }

    public class InterProcessTests
    {
        [Fact]
        public void ClientLinksThroughServerInAnotherDomain()
        {
            // Eight hex digits of a new GUID make the "TC" and "TS" port names unique to this run.
            string suffix = Guid.NewGuid().ToString("N").Substring(0, 8);
            // Reusing the current setup information lets the new domain load this test assembly to
            // create EAGUIDLinkServerSide.
            AppDomain domain = AppDomain.CreateDomain("tool", null, AppDomain.CurrentDomain.SetupInformation);
            EAGUIDLinkIPCClient client = new EAGUIDLinkIPCClient();
            List<string> serverOpen = new List<string>();
            ChannelOpenCloseDelegate onServerOpen = name => { serverOpen.Add(name); client.AddServerObject(name); };
            FileOpenDelegate onFileOpen = conn => conn == "model.txt" ? new GUIDLinkData { _guid = "{PENDING}" } : null;
            EAGUIDLinkClientHelperClass.GetInstance().ServerOpenEvent += onServerOpen;
            EAGUIDLinkClientHelperClass.GetInstance().FileOpenEvent += onFileOpen;
            try
            {
                // The test expects 0 from the first connect and 1 from the reconnect further down.
                Assert.Equal(0, client.Connect("TC" + suffix, true));
                // The returned object is a proxy, so every call on server runs in the "tool"
                // domain.
                var server = (EAGUIDLinkServerSide)domain.CreateInstanceAndUnwrap(
                    typeof(EAGUIDLinkServerSide).Assembly.FullName, typeof(EAGUIDLinkServerSide).FullName);
                server.Start("TS" + suffix);
                try
                {
                    Assert.Equal(new[] { server.PortName }, serverOpen);
                    foreach (ServerObject serverObject in client.ServerObjectList)
                    {
                        // The client announces its port; the server's ClientOpen handler turns
                        // this into the one notice checked below.
                        serverObject.ClientOpen(client.PortName);
                        var linkServer = (EAGUIDLinkServerObject)serverObject;
                        Assert.Equal(EAGUIDLinkResult.SUCCESS, linkServer.LinkEAGUID(new GUIDLinkData { _guid = "{KNOWN}", _type = LinkType.ELEMENT }));
                        Assert.Equal(EAGUIDLinkResult.ERROR_NOEXISTGUID, linkServer.LinkEAGUID(new GUIDLinkData { _guid = "{OTHER}" }));
                    }
                    Assert.Equal(new[] { "ClientOpen " + client.PortName }, server.Notices());
                    Assert.Equal("{PENDING}", server.FileOpen("model.txt"));
                    Assert.Null(server.FileOpen("other.txt"));
                    // Connecting again in the same process, as the Excel add-in does on each matrix sheet, reuses its client object.
                    client.Disconnect();
                    Assert.Equal(1, client.Connect("TC" + suffix, true));
                }
                finally
                {
                    // The inner finally stops the server while its domain is still loaded; the
                    // outer finally unloads the domain afterwards.
                    server.Stop();
                }
            }
            finally
            {
                // The helper singletons outlive the test, so the handlers are removed here,
                // otherwise they would still fire in later tests.
                EAGUIDLinkClientHelperClass.GetInstance().ServerOpenEvent -= onServerOpen;
                EAGUIDLinkClientHelperClass.GetInstance().FileOpenEvent -= onFileOpen;
                client.Disconnect();
                ChannelRegistry.UnRegisterChannel();
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void PortIndexesFillTheFirstGapAndAreReleased()
        {
            string app = "TI" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Traced: empty gives 1; with 1, 2 and 4 taken the first gap is 3; with 3 also taken
            // it is 5; freeing 2 gives 2; freeing all gives 1 again.
            Assert.Equal(1, ChannelRegistry.GetNewAppPortIndex(app));
            ChannelRegistry.RegisterAppPortIndex(app, 1);
            ChannelRegistry.RegisterAppPortIndex(app, 2);
            ChannelRegistry.RegisterAppPortIndex(app, 4);
            Assert.Equal(3, ChannelRegistry.GetNewAppPortIndex(app));
            ChannelRegistry.RegisterAppPortIndex(app, 3);
            Assert.Equal(5, ChannelRegistry.GetNewAppPortIndex(app));
            ChannelRegistry.UnRegisterAppPortIndex(app, 2);
            Assert.Equal(2, ChannelRegistry.GetNewAppPortIndex(app));
            foreach (byte b in new byte[] { 1, 3, 4 }) ChannelRegistry.UnRegisterAppPortIndex(app, b);
            Assert.Equal(1, ChannelRegistry.GetNewAppPortIndex(app));

            // Index 10 becomes the two-hex-digit name "App0A"; registering it a second time adds
            // no duplicate, and names come back in order of registration.
            ChannelRegistry.RegisterInterProcessPort(app, true, "App", 10);
            ChannelRegistry.RegisterInterProcessPort(app, true, "App", 10);
            ChannelRegistry.RegisterInterProcessPort(app, true, "App", 2);
            Assert.Equal(new[] { "App0A", "App02" }, ChannelRegistry.RegisteredPortNames(app, true));
            // The boolean keeps the true and false registrations apart, so nothing registered
            // under true shows up under false.
            Assert.Empty(ChannelRegistry.RegisteredPortNames(app, false));
            ChannelRegistry.UnRegisterInterProcessPort(app, true, "App0A");
            ChannelRegistry.UnRegisterInterProcessPort(app, true, "App02");
            Assert.Empty(ChannelRegistry.RegisteredPortNames(app, true));
        }

        [Fact]
        public void ChannelNamesTakeTheNextFreeSuffix()
        {
            int suffix = 0;
            // Names with another prefix are ignored. In the second call, "App2" is taken and the
            // empty, null and "Apple" entries are skipped, so "App3" is chosen and suffix is left
            // at 3.
            Assert.Equal("App1", InterProcessProc.GetCreateChannelName("App", new[] { "Other1" }, ref suffix));
            Assert.Equal("App3", InterProcessProc.GetCreateChannelName("App", new[] { "App2", "", null, "Apple" }, ref suffix));
            Assert.Equal(3, suffix);
            // Starting from _maxIndex, the search wraps to the low end and passes over the taken
            // "App1".
            suffix = InterProcessProc._maxIndex;
            Assert.Equal("App2", InterProcessProc.GetCreateChannelName("App", new[] { "App1" }, ref suffix));

            // Only a decimal tail after the exact prefix counts: "App12" gives 12, while the
            // hex-style "App0A" and a foreign prefix give -1.
            Assert.Equal(12, InterProcessProc.GetChannelSuffixIndex("App12", "App"));
            Assert.Equal(-1, InterProcessProc.GetChannelSuffixIndex("App0A", "App"));
            Assert.Equal(-1, InterProcessProc.GetChannelSuffixIndex("Other1", "App"));
            Assert.Equal("ipc://App01/Obj", InterProcessProc.GetIPCChannelURI("App01", "Obj"));
        }
    }
}
