using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EnvDTE;
using SYMERIX.ClassStructure;
using SYMERIX.EAGUIDLinkInterProcess;
using SYMERIX.LinkInterProcess;
using SYMERIX.VSClassStructure;
using SYMERIX.XDDPExcelLinkInterProcess;
using VisualStudioStandIn;
using Xunit;

namespace SYMERIX.Tests
{
    /// <summary>The VS package's jobs, driven through examples/VSHost as the user drives VS, against peers in another AppDomain.</summary>
    public class VSPackageTests
    {
        static void WithPeer(Action<HostRun, VSPeer> test)
        {
            AppDomain domain;
            VSPeer peer = VSPeer.Create(out domain);
            try
            {
                using (HostRun vs = VSSolution.Start()) test(vs, peer);
            }
            finally
            {
                peer.Stop();
                AppDomain.Unload(domain);
            }
        }

        const string AreaScale = "Area(scale:System.Double):System.Double";

        [Fact]
        public void ToggleStartsAndStopsTheSourceLinkServer() => WithPeer((vs, peer) =>
        {
            Assert.Contains("[menu] ObviFen 0x100 checked=True", vs.Send("command ObviFen 0x100"));
            Assert.Equal(1, peer.ConnectSource());
            Assert.Contains("[menu] ObviFen 0x100 checked=False", vs.Send("command ObviFen 0x100"));
            Assert.Equal(0, peer.ConnectSource());
            Assert.Contains("[menu] ObviFen 0x100 checked=True", vs.Send("command ObviFen 0x100"));
            Assert.Equal(1, peer.ConnectSource());
            Assert.Equal(VSSRCLinkResult.SUCCESS, peer.LinkVSSRC(vs.PathOf("Use.cs"), null, null));
            vs.WaitFor("[open] " + vs.PathOf("Use.cs"));
        });

        [Fact]
        public void SendsTheFileSelectedInSolutionExplorerToExcel() => WithPeer((vs, peer) =>
        {
            peer.StartExcel(TMLinkResult.OK);
            Assert.Contains("[message] 警告: ソリューション エクスプローラーで項目が選択されていません。 [OK] -> OK",
                vs.Send("select", "command toolbar 0x100"));
            Assert.Contains("[message] 警告: 複数の項目が選択されています。項目を1つだけ選択してください。 [OK] -> OK",
                vs.Send("select Shapes.cs Use.cs", "command toolbar 0x100"));
            Assert.Empty(peer.Received);
            Assert.Contains("[caret] " + vs.PathOf("Use.cs") + ":1:1", vs.Send("select Use.cs", "command toolbar 0x100"));
            Assert.Equal(new[] { vs.PathOf("Use.cs") + "|||" }, peer.Received);
        });

        [Fact]
        public void LinksTheCodeAtTheCaretToTheModelInEAHost()
        {
            using (HostRun vs = VSSolution.Start())
            using (HostRun ea = new HostRun("EAHost.exe"))
            {
                ea.Start(ea.File("model.txt", "package name=Model\n  package name=Demo\n    element name=Circle; type=Class; genfile=" + vs.PathOf("Shapes.cs") +
                    "\n      attribute name=radius; type=double\n"));
                int from = ea.Lines.Count;
                Assert.DoesNotContain(vs.Send("open " + vs.PathOf("Shapes.cs"), "caret 6 20", "command context 0x103"), l => l.StartsWith("[message]"));
                Assert.StartsWith("[project view] Attribute radius", ea.WaitFor("[project view]", from));
                // Code the model does not hold: the tool answers that the GUID is unknown.
                Assert.Contains("[message] 警告: 指定されたキーワードが見つかりませんでした。 " + vs.PathOf("Use.cs") + " [OK] -> OK",
                    vs.Send("open " + vs.PathOf("Use.cs"), "caret 6 20", "command context 0x103"));
            }
        }

        [Fact]
        public void LinksTheFileSelectedInSolutionExplorerToTheModel() => WithPeer((vs, peer) =>
        {
            peer.StartModel(EAGUIDLinkResult.SUCCESS);
            Assert.Contains("[message] 警告: 選択された項目はリンクできません。ソリューション エクスプローラーでコード ファイルを選択してください。 [OK] -> OK",
                vs.Send("select readme.txt", "command toolbar 0x103"));
            List<string> shown = vs.Send("select Shapes.cs", "command toolbar 0x103");
            Assert.Equal(new[] { "code||" + vs.PathOf("Shapes.cs") + "||" }, peer.Received);
            Assert.DoesNotContain(shown, l => l.StartsWith("[message]"));
        });

        [Fact]
        public void ClassStructureIsBuiltFromTheCodeModel()
        {
            string dir = Path.Combine(Path.GetTempPath(), "vsmodel-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                File.WriteAllText(Path.Combine(dir, "Shapes.cs"), VSSolution.Shapes);
                VSStandIn vs = new VSStandIn();
                vs.OpenSolution(dir);
                FileCodeModel model = (FileCodeModel)vs.Solution.FindProjectItem("Shapes.cs").FileCodeModel.Face;
                VSNameSpaceCreater creater = new VSNameSpaceCreater(model.CodeElements.Item(1), null);
                Assert.True(creater.CreateNodeList());
                NameSpace ns = (NameSpace)creater.OutputList.Single();
                Assert.Equal("Demo.Shapes", ns.Name);
                Dictionary<string, Class> classes = ns.Class.Values.SelectMany(l => l).Cast<Class>().ToDictionary(c => c.Name);
                Assert.Equal(new[] { "Circle", "Color" }, classes.Keys.OrderBy(k => k));
                Assert.Equal("Enumeration", classes["Color"].Sterotype);
                Assert.Equal(new[] { "Green:", "Red:" }, classes["Color"].Attrbute.Values.SelectMany(l => l).Select(n => n.Name).OrderBy(n => n));
                Assert.Equal(new[] { "Pi:const System.Double", "radius:System.Double" },
                    classes["Circle"].Attrbute.Values.SelectMany(l => l).Select(n => n.Name).OrderBy(n => n, StringComparer.Ordinal));
                Assert.Equal(new[] { "Area():System.Double", AreaScale },
                    classes["Circle"].Operation.Values.SelectMany(l => l).Select(n => n.Name).OrderBy(n => n, StringComparer.Ordinal));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
