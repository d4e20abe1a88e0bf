/*
 * Tests the Excel add-in's matrix commands on text workbooks. Each workbook line is a sheet cell
 * and its value, an outline level for columns or rows, or a workbook name with the cell it refers
 * to. Most tests run the add-in in process with ExcelRun.Run and pick one action's output with Of.
 * The import test instead runs EAHost and ExcelHost as processes, so a CSV that EAHost wrote is
 * imported into a matrix. Matrix and Empty are written once, when the class is first used, and
 * tests that need more cells copy Matrix's lines into a new file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static SYMERIX.Tests.ExcelRun;

namespace SYMERIX.Tests
{
    /// <summary>The matrix commands of the Excel add-in (014), clicked on its ribbon as ExcelHost does.</summary>
    [Collection("Excel")]
    public class ExcelTMTests
    {
        // A matrix: name row 3 (module, classes on level 3, members on 4), calc row 4 (blank = unchanged),
        // per-row calc column B, requirements in rows 5-7 (6-7 grouped).
        static readonly string Matrix = File("matrix.txt",
            "Sheet1!", "Sheet1!B3\tTM", "Sheet1!C3\tCore", "Sheet1!D3\tShape", "Sheet1!E3\tarea()", "Sheet1!F3\tPoint", "Sheet1!G3\tx",
            "Sheet1!C4\t1", "Sheet1!D4\t1", "Sheet1!E4\t1",
            "Sheet1!A5\treq1", "Sheet1!B5\t1", "Sheet1!E5\to", "Sheet1!A6\treq2", "Sheet1!B6\t0", "Sheet1!G6\to",
            "Sheet1!A7\treq3", "Sheet1!B7\t2", "Sheet1!D7\to",
            "Sheet1!D:D\toutline=3", "Sheet1!E:E\toutline=4", "Sheet1!F:F\toutline=3", "Sheet1!G:G\toutline=4", "Sheet1!6:7\toutline=2",
            "TM\t=Sheet1!$B$3", "Sheet2!", "Sheet2!A1\tplain");

        // An empty matrix with a GUID row, for the imports.
        static readonly string Empty = File("empty.txt", "Sheet1!", "Sheet1!A2\tGUID", "Sheet1!A3\tTM", "Sheet1!B3\tend", "TM\t=Sheet1!$A$3", "GUID\t=Sheet1!$A$2");

        static string Of(string[] output, string action)
        {
            // Run splits the output at each prompt, so every piece starts with its action line.
            // Last takes the latest piece when an action repeats, and throws if the action printed
            // nothing.
            return output.Last(o => o.StartsWith(action + "\n"));
        }

        [Fact]
        public void CsvThatEAHostWroteIsImportedIntoTheMatrix()
        {
            using (HostRun ea = new HostRun("EAHost.exe"))
            using (HostRun excel = new HostRun("ExcelHost.exe"))
            {
                ea.Start(ea.File("model.txt", "package name=Model\n  package name=Core; stereotype=module; guid={P-CORE}\n" +
                    "    element name=Shape; type=Interface; guid={E-SHAPE}\n      attribute name=count; type=int; static=1; const=1; guid={A-COUNT}\n" +
                    "      method name=area; return=double; guid={M-AREA}\n"));
                string csv = ea.PathOf("model.csv");
                // The tree selection, the output file name and the menu item are sent in that
                // order, so the class output writes Core to model.csv.
                ea.Send("tree Core", "file " + csv, "menu TreeView -構造出力(&O)/クラス出力(&2)");
                // Empty's text is copied into the ExcelHost run's own directory, since that
                // process is started on a file of its run.
                excel.Start(excel.File("empty.txt", System.IO.File.ReadAllText(Empty)));
                List<string> shown = excel.Send("file " + csv, "click tmImportButton");
                Assert.Contains("[message] 情報: TMに挿入しました。 モジュール:1 ネームスペース:1 クラス:1 属性:2 操作:2 [OK] -> OK", shown);
                // Row 2 holds the imported GUIDs, and both the module and the namespace columns
                // carry the package's p{P-CORE}.
                Assert.Contains(shown, l => l.StartsWith("    2|p{P-CORE}   |p{P-CORE}|e{E-SHAPE}f{}   |a{A-COUNT}     |GUID|m{M-AREA}    |"));
                // Row 3 lists each member after its class, followed by placeholder columns for a
                // new attribute, operation, class and namespace, and then end.
                Assert.Contains("    3|<module>Core|<module>-|<Interface>Shape|count:const int|新規属性|area():double|新規操作|新規クラス|新規ネームスペース|end|", shown);
                Assert.Contains("outline columns: B=2 C=3 D=4 E=4 F=4 G=4 H=3 I=2", shown);
                Assert.Contains(shown, l => l.StartsWith("format D3: color=#FF0000 underline=2"));
            }
        }

        [Fact]
        public void FolderImportAndOutput()
        {
            // Both files are created empty; only the folder structure matters.
            File("tree/app/main.cs");
            File("tree/app/sub/util.cs");
            string tree = Path.Combine(Dir, "tree"), csv = Path.Combine(Dir, "tree.csv");
            // The folder output command takes two file names in order, the folder and then the CSV
            // path, so tree is given a second time.
            string[] o = Run(Empty, "file " + tree, "click フォルダーからTM作成", "file " + tree, "file " + csv, "click フォルダーの構造を出力");
            string shown = Of(o, "click フォルダーからTM作成");
            // The subfolder sub shows up as app.sub, with its file in the column after it.
            Assert.Contains("|tree|app|main.cs|新規属性|新規操作|新規クラス|app.sub|util.cs|", shown);
            Assert.Contains("outline columns: B=2 C=3 D=4 E=4 F=3 G=2 H=3", shown);
            Assert.Contains("[message] 情報: フォルダーの構造を出力しました。", Of(o, "click フォルダーの構造を出力"));
            Assert.Contains(",,,tree,app.sub,util.cs,,,", System.IO.File.ReadAllText(csv));
        }

        [Fact]
        public void PickupColumnsShowsOnlyChangedColumns()
        {
            string[] o = Run(Matrix, "pick tmSelectItemDropDown TM全体", "click 変更列のみ表示", "click 全列表示");
            // Calc row 4 is blank in F and G and 1 in C to E, so only F and G are hidden as
            // unchanged.
            Assert.Contains("hidden columns: F G\n", Of(o, "click 変更列のみ表示"));
            Assert.DoesNotContain("hidden columns", Of(o, "click 全列表示"));
        }

        [Fact]
        public void PickupRowsShowsOnlyChangedRows()
        {
            string[] o = Run(Matrix, "pick tmSelectItemDropDown TM全体", "click 変更仕様のみ表示");
            // Calc column B is 1 for row 5, 0 for row 6 and 2 for row 7, so only row 6, with 0, is
            // hidden.
            Assert.Contains("hidden rows: 6 ", Of(o, "click 変更仕様のみ表示"));
        }

        [Fact]
        public void GroupAndAllGroupPickups()
        {
            string[] o = Run(Matrix, "select F5", "click 選択列グループ変更列のみ表示", "click 選択列グループ全表示", "click グループ3の変更列のみ表示");
            Assert.Contains("hidden columns: F\n", Of(o, "click 選択列グループ変更列のみ表示"));
            Assert.DoesNotContain("hidden columns", Of(o, "click 選択列グループ全表示"));
            Assert.Contains("hidden columns: F\n", Of(o, "click グループ3の変更列のみ表示"));
        }

        [Fact]
        public void ExpandShowsTheChangedChildren()
        {
            string[] o = Run(Matrix, "select D5", "click グループ3の列まで表示", "click 変更列のみの展開(1階層のみ)");
            // Showing down to group 3 from D5 hides the level-4 member columns E and G.
            Assert.Contains("hidden columns: E G\n", Of(o, "click グループ3の列まで表示"));
            // Expanding changed columns one level shows E again, whose calc is 1, and leaves G
            // hidden because its calc is blank.
            Assert.Contains("hidden columns: G\n", Of(o, "click 変更列のみの展開(1階層のみ)"));
        }

        [Fact]
        public void OutlineLevelsAndParents()
        {
            string[] o = Run(Matrix, "select D5", "click グループ1の行表示", "click グループ2の行まで表示", "select C7", "click 行親表示・移動");
            // Rows 6 and 7 have outline level 2, so showing group 1 hides them and showing group 2
            // shows them again.
            Assert.Contains("hidden rows: 6 7\n", Of(o, "click グループ1の行表示"));
            Assert.DoesNotContain("hidden rows", Of(o, "click グループ2の行まで表示"));
            // Row 7 is grouped under row 5, so moving to the row's parent from C7 selects C5.
            Assert.Contains("selection: C5 ", Of(o, "click 行親表示・移動"));
        }

        [Fact]
        public void CommandsAreDisabledOffTheMatrix()
        {
            string[] o = Run(Matrix, "sheet Sheet2", "click 変更列のみ表示", "click tmImportButton", "sheet Sheet1", "pick tmSelectItemDropDown TM全体", "click 変更列のみ表示");
            // o[0] is the sheet switch's output, so o[1] is the first click, made on Sheet2 where
            // the command is disabled.
            Assert.Contains("[disabled] 変更列のみ表示", o[1]);
            Assert.Contains("[disabled] tmImportButton", Of(o, "click tmImportButton"));
            // Back on Sheet1 the same command works and hides F and G as before.
            Assert.Contains("hidden columns: F G\n", o.Last());
        }

        [Fact]
        public void SelectionFromTheSheetTableBoundsThePickup()
        {
            string table = File("selection.txt", System.IO.File.ReadAllLines(Matrix).Concat(new[] {
                "Sheet1!A8\treq4", "Sheet1!B8\t0", "Sheet1!I13\tSELECTTABLE", "Sheet1!I14\tno", "Sheet1!J14\trange", "Sheet1!K14\tlabel",
                "Sheet1!I15\t1", "Sheet1!J15\t=$A$7:$B$8", "Sheet1!K15\treq3-4",
                "Sheet1!I16\t2", "Sheet1!J16\t=$A$5:$B$6", "Sheet1!K16\t2020", "SELECTTABLE\t=Sheet1!$I$13" }).ToArray());
            // An item labelled with a number (2020) is read as text, so the table loads.
            string[] o = Run(table, "pick tmSelectItemDropDown req3-4", "click 変更仕様のみ表示");
            // Only rows 7-8 of the table's range are looked at: unchanged row 6 stays, and the pick is kept in the name cell.
            Assert.Contains("hidden rows: 8\n", Of(o, "click 変更仕様のみ表示"));
            // Matched against row 13 of the sheet as printed after the pickup.
            Assert.Contains("   13|    |   |    |     |      |     |   |   |2  ", Of(o, "click 変更仕様のみ表示"));
        }

        [Fact]
        public void SearchConditionFromTheSheetTableDecidesThePickup()
        {
            // The table's condition ^1$ is labelled ones, the label the dropdown picks.
            string table = File("condition.txt", System.IO.File.ReadAllLines(Matrix).Concat(new[] {
                "Sheet1!I9\tSEARCHCONDITIONTABLE", "Sheet1!I10\tno", "Sheet1!I11\t1", "Sheet1!J11\t^1$", "Sheet1!K11\tones",
                "Sheet1!L11\tFALSE", "Sheet1!M11\tOR", "SEARCHCONDITIONTABLE\t=Sheet1!$I$9" }).ToArray());
            string[] o = Run(table, "pick tmSelectItemDropDown TM全体", "pick tmSearchConditoinItemDropDown ones", "click 変更仕様のみ表示");
            // Only row 5 has calc 1, so rows 6 (0) and 7 (2) fail the condition and are hidden.
            Assert.Contains("hidden rows: 6 7 ", Of(o, "click 変更仕様のみ表示"));
        }
    }
}
