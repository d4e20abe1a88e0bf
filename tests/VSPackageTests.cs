/*
 * Drives VSHost through HostRun, alongside ExcelHost or EAHost, and checks the lines each host
 * prints for the package's commands and messages. The first four tests send commands and wait for
 * the other host's output. The last two tests run VSStandIn in the test process: one builds the
 * class structure from a file's code model, and the other groups found references by member.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EnvDTE;
using EnvDTE80;
using SYMERIX.ClassStructure;
using SYMERIX.LinkInterProcess;
using SYMERIX.VSClassStructure;
using SYMERIX.VSLinkDataProc;
using VisualStudioStandIn;
using Xunit;

namespace SYMERIX.Tests
{
    /// <summary>The VS package's jobs, driven through examples/VSHost as the user drives VS, against ExcelHost and EAHost.</summary>
    public class VSPackageTests
    {
        /// <summary>
        /// The operation name format the tests expect: parameters as name:type and the return type
        /// after the colon, with full type names.
        /// </summary>
        const string AreaScale = "Area(scale:System.Double):System.Double";

        [Fact]
        public void ToggleStartsAndStopsTheSourceLinkServer() => ExcelLinkTests.WithVS((vs, excel) =>
        {
            // The first toggle reports checked=False, which is the state in which the click from
            // ExcelHost finds no server.
            Assert.Contains("[menu] ObviFen 0x100 checked=False", vs.Send("command ObviFen 0x100"));
            // No VS server: the add-in asks whether to open the file itself (the answer No leaves it).
            Assert.Contains("[message] 情報: Visual Studioで" + vs.PathOf("Shapes.cs") + "が見つかりません。ファイルを開きますか？ [Yes/No] -> No",
                excel.Send("select D5", "answer No", "click ソースへリンク"));
            Assert.Contains("[menu] ObviFen 0x100 checked=True", vs.Send("command ObviFen 0x100"));
            excel.Send("select D5", "click ソースへリンク");
            vs.WaitFor("[line] " + vs.PathOf("Shapes.cs") + ":13: public double Area()");
        });

        [Fact]
        public void SendsTheFileSelectedInSolutionExplorerToExcel() => ExcelLinkTests.WithVS((vs, excel) =>
        {
            // B6 is the selection that must survive both failed sends, as the print on the next
            // check shows.
            excel.Send("select B6");
            Assert.Contains("[message] 警告: ソリューション エクスプローラーで項目が選択されていません。 [OK] -> OK",
                vs.Send("select", "command toolbar 0x100"));
            Assert.Contains("[message] 警告: 複数の項目が選択されています。項目を1つだけ選択してください。 [OK] -> OK",
                vs.Send("select Shapes.cs Use.cs", "command toolbar 0x100"));
            Assert.Contains("selection: B6  active cell: B6", excel.Send("print"));
            // A single code file is sent: the caret goes to its start and ExcelHost's selection
            // moves from B6 to F6.
            Assert.Contains("[caret] " + vs.PathOf("Use.cs") + ":1:1", vs.Send("select Use.cs", "command toolbar 0x100"));
            Assert.Contains("selection: F6  active cell: F6", excel.Send("print"));
        });

        /// <summary>VSHost, and EAHost on a model whose class Circle is generated to Shapes.cs.</summary>
        static void WithModel(Action<HostRun, HostRun> test)
        {
            using (HostRun vs = VSSolution.Start())
            using (HostRun ea = new HostRun("EAHost.exe"))
            {
                // Circle's genfile names Shapes.cs in the VSHost folder, so a link from that file
                // can be resolved to this element.
                ea.Start(ea.File("model.txt", "package name=Model\n  package name=Demo\n    element name=Circle; type=Class; genfile=" + vs.PathOf("Shapes.cs") +
                    "\n      attribute name=radius; type=double\n"));
                test(vs, ea);
            }
        }

        [Fact]
        public void LinksTheCodeAtTheCaretToTheModelInEAHost() => WithModel((vs, ea) =>
        {
            Assert.DoesNotContain(vs.Send("open " + vs.PathOf("Shapes.cs"), "caret 6 20", "command context 0x103"), l => l.StartsWith("[message]"));
            Assert.StartsWith("[project view] Attribute radius", ea.WaitFor("[project view]"));
            // Code the model does not hold: the tool answers that the GUID is unknown.
            Assert.Contains("[message] 警告: 指定されたキーワードが見つかりませんでした。 " + vs.PathOf("Use.cs") + " [OK] -> OK",
                vs.Send("open " + vs.PathOf("Use.cs"), "caret 6 20", "command context 0x103"));
        });

        [Fact]
        public void LinksTheFileSelectedInSolutionExplorerToTheModel() => WithModel((vs, ea) =>
        {
            Assert.Contains("[message] 警告: 選択された項目はリンクできません。ソリューション エクスプローラーでコード ファイルを選択してください。 [OK] -> OK",
                vs.Send("select readme.txt", "command toolbar 0x103"));
            // A selected code file links to the class generated to it, Circle, instead of to a
            // member.
            Assert.DoesNotContain(vs.Send("select Shapes.cs", "command toolbar 0x103"), l => l.StartsWith("[message]"));
            Assert.StartsWith("[project view] Element Circle", ea.WaitFor("[project view]"));
        });

        [Fact]
        public void ClassStructureIsBuiltFromTheCodeModel()
        {
            string dir = Path.Combine(Path.GetTempPath(), "vsmodel-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // Beside the overloaded Area of Circle, an abstract class with an abstract Area.
                File.WriteAllText(Path.Combine(dir, "Shapes.cs"), VSSolution.Shapes.Replace("    public enum Color",
                    "    public abstract class Shape\n    {\n        public abstract double Area();\n    }\n\n    public enum Color"));
                VSStandIn vs = new VSStandIn();
                vs.OpenSolution(dir);
                FileCodeModel model = (FileCodeModel)vs.Solution.FindProjectItem("Shapes.cs").FileCodeModel.Face;
                // Item is 1-based here, so this takes the file's first code element, the
                // namespace.
                VSNameSpaceCreater creater = new VSNameSpaceCreater(model.CodeElements.Item(1), null);
                Assert.True(creater.CreateNodeList());
                NameSpace ns = (NameSpace)creater.OutputList.Single();
                Assert.Equal("Demo.Shapes", ns.Name);
                // Values are lists of nodes, flattened and keyed by name; two types with one name
                // would make ToDictionary throw.
                Dictionary<string, Class> classes = ns.Class.Values.SelectMany(l => l).Cast<Class>().ToDictionary(c => c.Name);
                Assert.Equal(new[] { "Circle", "Color", "Shape" }, classes.Keys.OrderBy(k => k));
                Assert.Equal("Enumeration", classes["Color"].Sterotype);
                // Enum members carry an empty type after the colon, and the const field is marked
                // by a "const " prefix on its type.
                Assert.Equal(new[] { "Green:", "Red:" }, classes["Color"].Attrbute.Values.SelectMany(l => l).Select(n => n.Name).OrderBy(n => n));
                Assert.Equal(new[] { "Pi:const System.Double", "radius:System.Double" },
                    classes["Circle"].Attrbute.Values.SelectMany(l => l).Select(n => n.Name).OrderBy(n => n, StringComparer.Ordinal));
                // Ordinal order puts "Area()" first, because ')' sorts before 's', just as "Pi"
                // sorts before "radius".
                Assert.Equal(new[] { "Area():System.Double", AreaScale },
                    classes["Circle"].Operation.Values.SelectMany(l => l).Select(n => n.Name).OrderBy(n => n, StringComparer.Ordinal));
                // Overloads are not abstract; the abstract method is.
                Assert.All(classes["Circle"].Operation.Values.SelectMany(l => l), n => Assert.False(((Operation)n).IsAbstract));
                // Shape holds exactly one operation, the abstract Area.
                Assert.True(((Operation)classes["Shape"].Operation.Values.Single().Single()).IsAbstract);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void FoundReferencesBeforeVS2015AreGroupedByMember()
        {
            // Hits in Count (its definition), in Twice, then in Count again, as VS before 2015 copies them from its results.
            string dir = Path.Combine(Path.GetTempPath(), "vsrefs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                File.WriteAllText(Path.Combine(dir, "Counter.cs"), "namespace Demo\n{\n    class Counter\n    {\n        int Twice(int n)\n        {\n" +
                    "            return Count(n) * 2;\n        }\n\n        int Count(int n)\n        {\n            return n <= 0 ? 0 : 1 + Count(n - 1);\n        }\n    }\n}\n");
                VSStandIn vs = new VSStandIn();
                vs.OpenSolution(dir);
                DTE2 dte = (DTE2)vs.Face;
                vs.OpenFile(Path.Combine(dir, "Counter.cs")).Activate();
                vs.ActiveDocument.Selection.MoveToDisplayColumn(10, 14, false);
                dte.ExecuteCommand("Edit.FindAllReferences", "");
                VSSRCFindRefResult result = VSSymbolResultDataProc.GetSymbolResultBeforeVS2015(dte, false,
                    new Dictionary<string, SelectDocumentData>(), dte.Windows.Item("{68487888-204A-11D3-87EB-00C04F7971A5}"));
                // All hits lie in the one class Counter, so there is a single entry.
                VSSRCFindRefData counter = result._refDataList.Single();
                Assert.Equal("Counter", counter._className);
                Assert.Equal(new[] { "Count(n:System.Int32):System.Int32: 10 12", "Twice(n:System.Int32):System.Int32: 7" },
                    counter._lineDataDic.Select(p => p.Key + ": " + string.Join(" ", p.Value._lineList.Select(pt => pt._y))));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
