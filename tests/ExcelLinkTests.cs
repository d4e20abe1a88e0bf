using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace SYMERIX.Tests
{
    /// <summary>The Excel add-in's links, with ExcelHost, EAHost and VSHost each in its own process.</summary>
    [Collection("Excel")]
    public class ExcelLinkTests
    {
        // A matrix: REF row 1, GUID row 2, name row 3 (classes on outline level 3, members on 4), requirements in rows 5-6.
        const string Matrix = "Sheet1!\nSheet1!A1\tREF\nSheet1!A2\tGUID\nSheet1!A3\tTM\nSheet1!A4\tcalc\nSheet1!A5\treq1\nSheet1!A6\treq2\n" +
            "REF\t=Sheet1!$A$1\nGUID\t=Sheet1!$A$2\nTM\t=Sheet1!$A$3\nSheet1!B:B\toutline=3\nSheet1!C:D\toutline=4\nSheet1!E:E\toutline=3\n";

        // Class Shape and its method area() in the model; class Line, whose GUID the model does not hold; end, with no link.
        const string ModelColumns = "Sheet1!B2\te{E-SHAPE}\nSheet1!B3\tShape\nSheet1!C2\tm{M-AREA}\nSheet1!C3\tarea():double\n" +
            "Sheet1!E2\te{E-NONE}\nSheet1!E3\tLine\nSheet1!F3\tend\n";

        const string Model = "package name=Model\n  package name=Core\n    element name=Shape; guid={E-SHAPE}\n" +
            "      method name=area; return=double; guid={M-AREA}\n";

        static HostRun Excel(string workbook)
        {
            HostRun excel = new HostRun("ExcelHost.exe");
            excel.Start(excel.File("book.txt", workbook));
            return excel;
        }

        static bool Message(string line) { return line.StartsWith("[message]"); }

        /// <summary>The REF row as printed, its cells trimmed.</summary>
        static string RefRow(List<string> shown)
        {
            return string.Join("|", shown.Last(l => l.StartsWith("    1|")).Split('|').Select(c => c.Trim()));
        }

        [Fact]
        public void ClosingExcelFreesItsPort()
        {
            using (HostRun excel = Excel(Matrix + ModelColumns)) excel.Send("select C5");
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(MelleMex.ChannelRegistry._CHANNEL_PORT_KEYNAME))
                Assert.Null(key.GetValue("MIXDDPExcel"));
        }

        [Fact]
        public void ModelLinkMakesEAHostShowTheItem()
        {
            using (HostRun ea = new HostRun("EAHost.exe"))
            using (HostRun excel = Excel(Matrix + ModelColumns))
            {
                // No tool runs and no project file is named: the project file is not found.
                Assert.Contains("[message] エラー: が見つかりません。 [OK] -> OK", excel.Send("select C5", "click モデルへリンク"));
                ea.Start(ea.File("model.txt", Model));
                Assert.DoesNotContain(excel.Send("select C5", "click モデルへリンク"), Message);
                Assert.StartsWith("[project view] Method area {M-AREA}", ea.WaitFor("[project view]"));
                // A GUID the model does not hold: 001 answers ERROR_NOEXISTGUID, for which the add-in shows nothing.
                Assert.DoesNotContain(excel.Send("select E5", "click モデルへリンク"), Message);
                Assert.DoesNotContain(ea.Send(""), l => l.StartsWith("[project view]"));
                // A cell with no link: the command is disabled.
                Assert.Contains("[disabled] モデルへリンク", excel.Send("select F5", "click モデルへリンク"));
            }
        }

        [Fact]
        public void ModelLinkWithNoToolStartsTheProjectAndLinksWhenEAHostOpensIt()
        {
            using (HostRun ea = new HostRun("EAHost.exe"))
            {
                // The shell "starts" the project file: the model file runs /bin/true ('#' starts a comment in the model).
                string model = ea.File("model.txt", "#!/bin/true\n" + Model);
                Process.Start("chmod", "+x " + model).WaitForExit();
                using (HostRun excel = Excel(Matrix + ModelColumns + "Sheet1!I2\t" + model + "\nMIXDDPTMLINK\t=Sheet1!$I$2\n"))
                {
                    Assert.Contains("[message] 情報: " + model + "を開きました。 [OK] -> OK", excel.Send("select B5", "click モデルへリンク"));
                    ea.Start(model);
                    ea.WaitFor("[project view] Element Shape {E-SHAPE}");
                }
            }
        }

        /// <summary>An executable shell script of the run.</summary>
        static string Script(HostRun run, string name, string body)
        {
            string path = run.File(name, "#!/bin/sh\n" + body + "\n");
            Process.Start("chmod", "+x '" + path + "'").WaitForExit();
            return path;
        }

        /// <summary>What a started program wrote to the file of the run, once it is there.</summary>
        static string Written(HostRun run, string name)
        {
            for (int i = 0; i < 200 && !File.Exists(run.PathOf(name)); i++) Thread.Sleep(100);
            Thread.Sleep(200);
            return File.ReadAllText(run.PathOf(name));
        }

        [Fact]
        public void SourceLinkWithTheDefaultProgramOpensTheFile()
        {
            // The file, relative to the workbook, is a script: opening it runs it. The link path table has no row below its
            // name cell: no table.
            using (HostRun excel = Excel(Matrix + "Sheet1!B2\tf{open.sh}\nSheet1!B3\tShape\n" +
                "Sheet1!J10\t'1\nSheet1!K10\tg\nSheet1!L10\ts\nSheet1!M10\tst\nSheet1!N10\tf\nMIXDDPSOMELINKTABLE\t=Sheet1!$J$10\n"))
            {
                Script(excel, "open.sh", "echo \"$0\" > opened.txt");
                // No VS runs: find references asks to open the file (the default not-found action), and opens it.
                excel.Send("select B5", "answer Yes", "click 参照を検索");
                Assert.Equal(excel.PathOf("open.sh") + "\n", Written(excel, "opened.txt"));
                File.Delete(excel.PathOf("opened.txt"));
                // A sheet with a GUID and a REF row but no name row: starting and selecting check the links without failing.
                excel.Send("quit");
                excel.Start(excel.File("noname.txt", "Sheet1!\nSheet1!A1\tREF\nSheet1!A2\tGUID\nREF\t=Sheet1!$A$1\nGUID\t=Sheet1!$A$2\nSheet1!B2\tf{open.sh}\n"));
                Assert.DoesNotContain(excel.Send("select B5"), l => l.StartsWith("[error]"));
                excel.Send("click 設定", "set selectSrcToolComboBox 0", "press okBtn", "quit");
                excel.Start(excel.PathOf("book.txt"));
                excel.Send("select B5", "click ソースへリンク");
                Assert.Equal(excel.PathOf("open.sh") + "\n", Written(excel, "opened.txt"));
            }
        }

        [Fact]
        public void SourceLinkWithAnyProgramPassesTheParameterOfTheLinkedKind()
        {
            using (HostRun excel = Excel(Matrix + "Sheet1!B2\tf{%SRC%/Shapes.cs}\nSheet1!B3\tCircle\nSheet1!C3\tArea(scale:double):double\n"))
            {
                string file = excel.File("src/Shapes.cs", "");
                string exe = Script(excel, "args.sh", "printf '%s\\n' \"$@\" > args.txt");
                // The program and the parameter of a method link (find_method); the other kinds keep "%FILENAME%".
                excel.Send("click 設定", "set selectSrcToolComboBox 2", "press srcToolSettingButton", "set exeFileNameTextBox " + exe,
                    "set parameterTypeComboBox 2", "set parameterTextBox \"%FILENAME%\" %CLASSNAME% %METHODNAME% %ARGUMENTNUM% %METHODRETURNTYPE%",
                    "press okBtn", "set localPassIDTextBox SRC", "set localPassTextBox " + excel.Dir, "press localPassSaveButton");
                // The local path %SRC%: a row edited and not saved keeps the window open on OK.
                Assert.Contains("[message] 警告: ローカルパスが保存されていません。 [OK] -> OK",
                    excel.Send("set localPassTextBox " + excel.PathOf("src"), "press okBtn"));
                excel.Send("press localPassSaveButton", "press okBtn", "quit");
                excel.Start(excel.PathOf("book.txt"));
                excel.Send("select C5", "click ソースへリンク");
                Assert.Equal(file + "\nCircle\nArea\n1\ndouble\n", Written(excel, "args.txt"));
                File.Delete(excel.PathOf("args.txt"));
                excel.Send("select B5", "click ソースへリンク");
                Assert.Equal(file + "\n", Written(excel, "args.txt"));
            }
        }

        [Fact]
        public void ModelLinkWithTheProtocolStartsTheURLOfTheGUID()
        {
            using (HostRun excel = Excel(Matrix + ModelColumns))
            {
                // Model tool index 2 is no choice of the settings window but a value of the saved settings.
                excel.Send("click 設定", "press okBtn", "quit");
                string config = Directory.GetFiles(excel.PathOf("data"), "user.config", SearchOption.AllDirectories).Single();
                XDocument xml = XDocument.Load(config);
                foreach (string[] setting in new[] { new[] { "MODELTOOLINDEX", "2" }, new[] { "PROJECT_USECELLNAME", "False" }, new[] { "PROJECT_NAMEURL", "model:open?" } })
                    xml.Descendants("setting").Single(e => (string)e.Attribute("name") == "ENV_SETTING_LINK_" + setting[0]).Element("value").Value = setting[1];
                xml.Save(config);
                excel.Start(excel.PathOf("book.txt"));
                // Mono starts a URL as the program of that name (no URL handlers here): a script named by the URL records the call.
                Script(excel, "model:open?e=ESHAPE", "echo \"$0\" > url.txt");
                excel.Send("select B5", "click モデルへリンク");
                Assert.Equal(excel.PathOf("model:open?e=ESHAPE") + "\n", Written(excel, "url.txt"));
            }
        }

        // Class Circle of Shapes.cs with its two Area methods and a method the source lacks, class Use of Use.cs with its method.
        static string SourceColumns(HostRun vs)
        {
            return "Sheet1!B2\tf{" + vs.PathOf("Shapes.cs") + "}\nSheet1!B3\tCircle\nSheet1!C3\tArea(scale:double):double\nSheet1!D3\tArea():double\n" +
                "Sheet1!E3\tPerimeter():double\nSheet1!F2\tf{" + vs.PathOf("Use.cs") + "}\nSheet1!F3\tUse\nSheet1!G3\tRun(c:Circle):double\n" +
                "Sheet1!H3\tend\nSheet1!E:E\toutline=4\nSheet1!F:F\toutline=3\nSheet1!G:G\toutline=4\n";
        }

        /// <summary>VSHost with its source-link server on, and ExcelHost on the matrix of its sources.</summary>
        internal static void WithVS(System.Action<HostRun, HostRun> test)
        {
            using (HostRun vs = VSSolution.Start())
            {
                vs.Send("command ObviFen 0x100");
                using (HostRun excel = Excel(Matrix + SourceColumns(vs))) test(vs, excel);
            }
        }

        [Fact]
        public void SourceLinkMovesVSHostsCaretToTheMember() => WithVS((vs, excel) =>
        {
            excel.Send("select D5", "click ソースへリンク");
            vs.WaitFor("[line] " + vs.PathOf("Shapes.cs") + ":13: public double Area()");
            Assert.Contains("[caret] " + vs.PathOf("Shapes.cs") + ":14:1", vs.Send("state"));
            excel.Send("select E5", "click ソースへリンク");
            vs.WaitFor("[message] 警告: 指定された要素が見つかりませんでした。 クラス: Circle 属性・メソッド: Perimeter():double");
        });

        [Fact]
        public void VisualStudioSendsTheCodeAtTheCaretToItsCell() => WithVS((vs, excel) =>
        {
            excel.Send("select B6");
            Assert.DoesNotContain(vs.Send("open " + vs.PathOf("Shapes.cs"), "caret 10 20", "command context 0x100"), Message);
            Assert.Contains("selection: C6  active cell: C6", excel.Send("print"));
            // Enum Color has no column: Excel answers TM_NOTFOUND.
            Assert.Contains("[message] 警告: 指定されたキーワードが見つかりませんでした。 " + vs.PathOf("Shapes.cs") + " [OK] -> OK",
                vs.Send("caret 19 20", "command context 0x100"));
        });

        [Fact]
        public void ReferencesThroughVisualStudioFillTheRefRowAndAreJumpedToAndCleared() => WithVS((vs, excel) =>
        {
            const string refs = "1|||1|1|||2||";
            List<string> found = excel.Send("select C5", "click 参照を検索");
            Assert.Equal(refs, RefRow(found));
            Assert.Contains("format C1: bold=1 fill=#FFB6C1", found);
            Assert.Contains("comment G1 (hidden): 26,7,1\\n26,8,1", found);
            excel.Send("select G1", "click 次の参照へ");
            Assert.Contains("[caret] " + vs.PathOf("Use.cs") + ":7:26", vs.Send("state"));
            excel.Send("click 次の参照へ");
            Assert.Contains("[caret] " + vs.PathOf("Use.cs") + ":8:26", vs.Send("state"));
            Assert.Equal("1|||||||||", RefRow(excel.Send("click 参照をクリア")));
            // VS's paste-references of its Find All References results, and of none.
            vs.Send("open " + vs.PathOf("Shapes.cs"), "caret 8 24", "exec Edit.FindAllReferences", "command context 0x102");
            Assert.Equal(refs, RefRow(excel.Send("print")));
            Assert.Contains("[message] 警告: シンボルの検索結果がありません。 [OK] -> OK", vs.Send("caret 7 1", "exec Edit.FindAllReferences", "command context 0x102"));
            // A second VS, asked last, without the file: the references of the first are shown.
            using (HostRun other = new HostRun("VSHost.exe"))
            {
                other.File("Other.cs", "class Other { }\n");
                other.Start(other.Dir);
                other.Send("command ObviFen 0x100");
                excel.Send("click 参照をクリア");
                Assert.Equal(refs, RefRow(excel.Send("select C5", "click 参照を検索")));
                // The name cell names the file itself: VS has the file but nothing to find in it, so the file is not offered to open.
                Assert.DoesNotContain(excel.Send("select B3", "type Shapes.cs", "select B5", "click 参照を検索"), Message);
            }
        });

        [Fact]
        public void SettingsWindowSavesAndTheNextLinkFollows() => WithVS((vs, excel) =>
        {
            excel.Send("click 設定", "set selectSrcToolComboBox 3", "press okBtn", "quit");
            excel.Start(excel.PathOf("book.txt"));
            Assert.Contains("[disabled] ソースへリンク", excel.Send("select D5", "click ソースへリンク"));
            excel.Send("click 設定", "set selectSrcToolComboBox 1", "press okBtn", "quit");
            excel.Start(excel.PathOf("book.txt"));
            excel.Send("select D5", "click ソースへリンク");
            vs.WaitFor("[line] " + vs.PathOf("Shapes.cs") + ":13: public double Area()");
        });
    }
}
