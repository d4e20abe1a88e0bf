using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using MelleMex;
using SYMERIX.EAGUIDLinkInterProcess;
using SYMERIX.LinkInterProcess;
using SYMERIX.VSSRCLinkInterProcess;
using SYMERIX.XDDPExcelLinkInterProcess;
using Xunit;
using static SYMERIX.Tests.ExcelRun;

namespace SYMERIX.Tests
{
    /// <summary>
    /// A peer of the Excel add-in in an AppDomain of its own (one app port name each): the modelling
    /// tool's EAGUIDLink server (as 001), or Visual Studio's VSSRCLink server and XDDPExcelLink client (as 003).
    /// </summary>
    public class ExcelPeers : MarshalByRefObject
    {
        EAGUIDLinkIPCServer _model;
        VSSRCLinkIPCServer _vs;
        List<string> _log = new List<string>();

        public void Start(bool model)
        {
            EAGUIDLinkServerHelperClass.GetInstance().ClientOpenEvent += name => _model.AddClientObject(name);
            _model = new EAGUIDLinkIPCServer();
            _vs = new VSSRCLinkIPCServer();
            EAGUIDLinkServerHelperClass.GetInstance().LinkEAGUIDEvent += data =>
            {
                lock (_log) _log.Add("model " + data._type + " " + data._guid + " " + data._linkClassName + " " + data._linkAttributeMethod);
                return data._guid == "{KNOWN}" ? EAGUIDLinkResult.SUCCESS : EAGUIDLinkResult.ERROR_NOEXISTGUID;
            };
            VSSRCLinkServerHelperClass.GetInstance().LinkVSSRCEvent += data =>
            {
                lock (_log) _log.Add("source " + Path.GetFileName(data._srcFileName) + " " + data._linkClassName + " " + data._linkAttributeMethod
                    + (data._linkLinePoint == null ? "" : " line " + data._linkLinePoint.GetPointString()));
                return VSSRCLinkResult.SUCCESS;
            };
            VSSRCLinkServerHelperClass.GetInstance().FindRefVSSRCEvent += (data, before) =>
            {
                lock (_log) _log.Add("find " + Path.GetFileName(data._srcFileName) + " " + data._linkClassName);
                return References();
            };
            if (model) _model = Started(_model, "MIEA"); else _vs = Started(_vs, "MIVS");
            if (model) foreach (ClientObject client in _model.ClientObjectList) client.ServerOpen(_model.PortName);
        }

        static T Started<T>(T server, string appPortName) where T : IPCServerBase
        {
            server.Start(appPortName);
            return server;
        }

        public string[] Log() { lock (_log) return _log.ToArray(); }

        /// <summary>As 003's send-to-Excel: LinkTM to each Excel.</summary>
        public string SendToExcel(string key, string className)
        {
            XDDPExcelLinkIPCClient client = new XDDPExcelLinkIPCClient();
            client.Connect("MIVS", false);
            try
            {
                return string.Join(",", client.ServerObjectList.Cast<ServerObject>()
                    .Select(s => ((XDDPExcelLinkServerObject)s).LinkTM(new TMLinkData { _linkKeyName = key, _linkClassName = className }).ToString()));
            }
            finally { client.Disconnect(); }
        }

        /// <summary>Two references to class Point in point.cs, as VS's Find All References gives them.</summary>
        static VSSRCFindRefResult References()
        {
            VSSRCFindRefData point = new VSSRCFindRefData { _srcFileName = "point.cs", _className = "Point" };
            VSSRCFindRefPointData lines = new VSSRCFindRefPointData("", null, new RefPoint(12, 4));
            lines._lineList.Add(new RefPoint(30, 8));
            point._lineDataDic.Add("", lines);
            return new VSSRCFindRefResult { _result = VSSRCLinkResult.SUCCESS, _refDataList = new List<VSSRCFindRefData> { point } };
        }

        /// <summary>As 003's paste-references: RefLinkTM to each Excel.</summary>
        public string PasteReferences()
        {
            XDDPExcelLinkIPCClient client = new XDDPExcelLinkIPCClient();
            client.Connect("MIVS", false);
            try
            {
                return string.Join(",", client.ServerObjectList.Cast<ServerObject>()
                    .Select(s => ((XDDPExcelLinkServerObject)s).RefLinkTM(References()).ToString()));
            }
            finally { client.Disconnect(); }
        }

        /// <summary>As 001's EA_FileOpen: each client is asked for the link it left pending.</summary>
        public string FileOpen(string connection)
        {
            foreach (ClientObject client in _model.ClientObjectList)
            {
                GUIDLinkData data = ((EAGUIDLinkClientObject)client).FileOpen(connection);
                if (data != null) return data._guid;
            }
            return null;
        }

        public void Stop()
        {
            if (_model.PortName != null) _model.Stop(); else _vs.Stop();
            ChannelRegistry.UnRegisterChannel();
        }
    }

    /// <summary>The Excel add-in's links, with ExcelHost in a process of its own and the peers in this one.</summary>
    [Collection("Excel")]
    public class ExcelLinkTests
    {
        // Class Shape (model GUID) with member area(), class Point (source file) with member x.
        static readonly string Links = File("links/links.txt", "Sheet1!", "Sheet1!A2\tGUID", "Sheet1!A3\tTM",
            "Sheet1!B2\te{KNOWN}", "Sheet1!B3\tShape", "Sheet1!C3\tarea():double", "Sheet1!D2\tf{src/point.cs}", "Sheet1!D3\tPoint",
            "Sheet1!E3\tx:int", "Sheet1!F2\te{OTHER}", "Sheet1!F3\tLine", "Sheet1!G3\tend", "Sheet1!A4\tcalc", "Sheet1!A5\treq1", "Sheet1!A6\treq2",
            "Sheet1!B:B\toutline=3", "Sheet1!C:C\toutline=4", "Sheet1!D:D\toutline=3", "Sheet1!E:E\toutline=4", "Sheet1!F:F\toutline=3",
            "Sheet1!A1\tREF", "TM\t=Sheet1!$A$3", "GUID\t=Sheet1!$A$2", "REF\t=Sheet1!$A$1");

        /// <summary>ExcelHost as a process; Do returns what it printed for one action.</summary>
        class Host : IDisposable
        {
            Process _process;
            public Host(string workbook)
            {
                string exe = typeof(SYMERIX.Examples.ExcelHost).Assembly.Location;
                _process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" \"" + workbook + "\"")
                {
                    UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true,
                    StandardOutputEncoding = Encoding.UTF8, WorkingDirectory = Path.GetDirectoryName(workbook)
                });
                Do("print");
            }

            public string Do(string action)
            {
                _process.StandardInput.WriteLine(action);
                // An unknown action answers with one error line once the action before it is done.
                _process.StandardInput.WriteLine("sync");
                StringBuilder output = new StringBuilder();
                string line;
                while ((line = _process.StandardOutput.ReadLine()) != null && line != "> sync")
                {
                    output.AppendLine(line);
                }
                _process.StandardOutput.ReadLine();
                return output.ToString();
            }

            public void Dispose()
            {
                _process.StandardInput.WriteLine("quit");
                if (!_process.WaitForExit(10000)) _process.Kill();
            }
        }

        static ExcelPeers StartPeer(AppDomain domain, bool model)
        {
            ExcelPeers peer = (ExcelPeers)domain.CreateInstanceAndUnwrap(typeof(ExcelPeers).Assembly.FullName, typeof(ExcelPeers).FullName);
            peer.Start(model);
            return peer;
        }

        static void WithPeers(Action<ExcelPeers, ExcelPeers> test)
        {
            AppDomain modelDomain = AppDomain.CreateDomain("model", null, AppDomain.CurrentDomain.SetupInformation);
            AppDomain vsDomain = AppDomain.CreateDomain("vs", null, AppDomain.CurrentDomain.SetupInformation);
            ExcelPeers model = StartPeer(modelDomain, true), vs = StartPeer(vsDomain, false);
            try { test(model, vs); }
            finally { model.Stop(); vs.Stop(); AppDomain.Unload(modelDomain); AppDomain.Unload(vsDomain); }
        }

        [Fact]
        public void LinkCommandsReachTheModelAndTheSource()
        {
            WithPeers((model, vs) =>
            {
                using (Host excel = new Host(Links))
                {
                    excel.Do("select B5");
                    excel.Do("click モデルへリンク");
                    excel.Do("select E5");
                    excel.Do("click ソースへリンク");
                    excel.Do("select F5");
                    excel.Do("click モデルへリンク");
                    Assert.Equal(new[] { "model ELEMENT {KNOWN}  ", "model ELEMENT {OTHER}  " }, model.Log());
                    Assert.Equal(new[] { "source point.cs Point x:int" }, vs.Log());
                    Assert.Contains("[disabled]", excel.Do("select G5\nclick モデルへリンク"));
                }
            });
        }

        [Fact]
        public void VisualStudioSelectsTheCellOfItsKey()
        {
            WithPeers((model, vs) =>
            {
                using (Host excel = new Host(Links))
                {
                    excel.Do("select B6");
                    Assert.Equal("TM_NORMAL", vs.SendToExcel("point.cs", "Point"));
                    Assert.Equal("selection: D6  active cell: D6", excel.Do("print").Split('\n').First(l => l.StartsWith("selection:")));
                    Assert.Equal("TM_NOTFOUND", vs.SendToExcel("none.cs", "None"));
                }
            });
        }

        [Fact]
        public void ModelLinkWithNoToolOpensTheProjectAndLinksWhenTheToolAsks()
        {
            string links = File("links/project.txt", System.IO.File.ReadAllLines(Links).Concat(new[] { "Sheet1!I2\t/bin/true", "MIXDDPTMLINK\t=Sheet1!$I$2" }).ToArray());
            string noProject = File("links/noproject.txt", System.IO.File.ReadAllLines(Links));
            using (Host excel = new Host(noProject))
            {
                Assert.Contains("[message] エラー: が見つかりません。", excel.Do("select B5\nclick モデルへリンク"));
            }
            using (Host excel = new Host(links))
            {
                Assert.Contains("[message] 情報: /bin/trueを開きました。", excel.Do("select B5\nclick モデルへリンク"));
                AppDomain domain = AppDomain.CreateDomain("model", null, AppDomain.CurrentDomain.SetupInformation);
                ExcelPeers model = StartPeer(domain, true);
                try
                {
                    Assert.Null(model.FileOpen("/bin/false"));
                    Assert.Equal("{KNOWN}", model.FileOpen("/bin/true"));
                }
                finally { model.Stop(); AppDomain.Unload(domain); }
            }
        }

        [Fact]
        public void SettingsWindowSavesAndTheNextLinkFollows()
        {
            WithPeers((model, vs) =>
            {
                using (Host excel = new Host(Links))
                {
                    excel.Do("click 設定\nset selectSrcToolComboBox 3\npress okBtn");
                }
                try
                {
                    using (Host excel = new Host(Links))
                    {
                        Assert.Contains("[disabled] ソースへリンク", excel.Do("select E5\nclick ソースへリンク"));
                    }
                }
                finally
                {
                    using (Host excel = new Host(Links))
                    {
                        excel.Do("click 設定\nset selectSrcToolComboBox 1\npress okBtn");
                    }
                }
                using (Host excel = new Host(Links))
                {
                    excel.Do("select E5\nclick ソースへリンク");
                }
                Assert.Equal(new[] { "source point.cs Point x:int" }, vs.Log());
            });
        }

        static string RefRow(string shown)
        {
            return shown.Split('\n').Last(l => l.StartsWith("    1|"));
        }

        [Fact]
        public void ReferencesFromVisualStudioFillTheRefRowAndAreJumpedToAndCleared()
        {
            WithPeers((model, vs) =>
            {
                using (Host excel = new Host(Links))
                {
                    string found = excel.Do("select D5\nclick 参照を検索\nprint");
                    Assert.Equal("    1|    |        |             |2              |     |        |   |", RefRow(found));
                    Assert.Contains("format D1: bold=1", found);
                    Assert.Contains("comment D1 (hidden): 12,4\\n30,8", found);
                    File("links/src/point.cs", "class Point { }");
                    excel.Do("select D1\nclick 次の参照へ\nclick 次の参照へ");
                    Assert.Equal(new[] { "find point.cs Point", "source point.cs   line 12,4", "source point.cs   line 30,8" }, vs.Log());
                    Assert.DoesNotContain("|2", RefRow(excel.Do("click 参照をクリア")));
                    Assert.Equal("TM_NORMAL", vs.PasteReferences());
                    Assert.Contains("|2 ", RefRow(excel.Do("print")));
                }
            });
        }
    }
}
