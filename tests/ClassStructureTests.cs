using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SYMERIX.ClassStructure;
using SYMERIX.ClassStructure.CSV;
using SYMERIX.ClassStructure.WinDirectory;
using SYMERIX.Examples;
using Xunit;

namespace SYMERIX.Tests
{
    /// <summary>
    /// Round-trips class structures through CSV files, and builds a structure from folders picked
    /// through a dialog, writing each input to a file first. The CSV tests load a file into a
    /// Structure and check its node counts. They save it, reload the saved file and save again,
    /// expecting the two saved files to match exactly, and they expect bad rows to be refused by
    /// line number. The folder test queues the dialog's answers before SetFolderList takes them,
    /// then builds the structure with an exclusion pattern.
    /// </summary>
    public class ClassStructureTests
    {
        /// <summary>
        /// Nine columns in the order the loader expects; one case below drops ",Data" to show that
        /// eight columns still load.
        /// </summary>
        const string Header = "Non,Type,Stereotype,Module,Name Space,Class,Attribute,Operation,Data";

        /// <summary>
        /// Writes the text with a UTF-8 byte order mark, because this UTF8Encoding is built to emit
        /// its preamble; the temp files are not deleted.
        /// </summary>
        static string Temp(string text)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text, new UTF8Encoding(true));
            return path;
        }

        [Fact]
        public void CsvSavedStructureLoadsBackTheSame()
        {
            string csv = string.Join("\r\n", Header,
                ",,,Core,,,,,p{M1}",
                ",,,Core,-,,,,p{N1}",
                ",abstract,Interface,Core,-,Shape,,,e{C1}f{src/shape.h}",
                ",static,,Core,-,Shape,count:const int,,a{A1}",
                ",,,Core,-,Shape,,area():double,m{O1}",
                ",,,Core,geo.util,,,,p{N2}",
                ",,,Core,geo.util,Point,,,e{C2}",
                ",,,Core,geo.util,Point,x:int,,a{A2}",
                "") ;
            // second starts as an empty temp file and receives the first save; first is later
            // overwritten by the save of the reloaded structure.
            string first = Temp(csv), second = Path.GetTempFileName();
            var source = new CSVStructureDataSource();
            var structure = new Structure();
            Assert.Equal(LOADRESULT_TYPE.SUCCESS, source.Load(first, true, structure, false, null));
            // The expected counts fit the rows above: one module (Core), two namespaces ("-" and
            // geo.util), two classes (Shape, Point), two attributes (count, x) and one operation
            // (area).
            long[] counts = new long[5];
            structure.CountNode(false, counts);
            Assert.Equal(new long[] { 1, 2, 2, 2, 1 }, counts);

            Assert.True(source.Save(second, structure));
            var reloaded = new Structure();
            Assert.Equal(LOADRESULT_TYPE.SUCCESS, source.Load(second, true, reloaded, false, null));
            // Only the saved outputs are compared, not the hand-written input, so the check is
            // that load then save gives a stable file.
            Assert.True(source.Save(first, reloaded));
            Assert.Equal(File.ReadAllText(second), File.ReadAllText(first));
            // The static stereotype and the "count:const int" attribute must come back with every
            // column intact.
            Assert.Contains(",static,,Core,-,Shape,count:const int,,a{A1}", File.ReadAllText(second));
        }

        [Fact]
        public void CsvLoadReportsFormatAndRowErrors()
        {
            var source = new CSVStructureDataSource();
            // An empty file and a header lacking the expected columns both count as a bad format
            // rather than as row errors.
            Assert.Equal(LOADRESULT_TYPE.ERROR_FORMAT, source.Load(Temp(""), true, new Structure(), false, null));
            Assert.Equal(LOADRESULT_TYPE.ERROR_FORMAT, source.Load(Temp("Non,Type,Module\r\n"), true, new Structure(), false, null));
            // Eight columns, without Data, are still the format.
            Assert.Equal(LOADRESULT_TYPE.SUCCESS, source.Load(Temp(Header.Replace(",Data", "") + "\r\n,,,Core,,,,\r\n"), true, new Structure(), false, null));

            string bad = string.Join("\r\n", Header,
                ",,,,,Orphan,,,",
                ",,,Core,,,,,",
                ",,,Core,-,,,,",
                ",,,Core,-,Shape,,,",
                ",,,Core,-,Shape,,f():void,",
                ",,,Core,-,Shape,x:int,,",
                ",,,Core,none,Lost,,,",
                "");
            // A row before any module, an attribute after the operations and a class of an
            // undeclared namespace are each refused by line.
            Assert.Equal(LOADRESULT_TYPE.ERROR, source.Load(Temp(bad), true, new Structure(), false, null));
            // Rows are counted from one after the header. Orphan is row 1. The attribute x follows
            // the operation f at row 6, and Lost is in the namespace none at row 7.
            Assert.Equal(new[] { 1, 6, 7 }, source.LoadError.occurErrorLine);

            // A refused file keeps the structure an overwrite would have replaced.
            var structure = new Structure();
            Assert.Equal(LOADRESULT_TYPE.SUCCESS, source.Load(Temp(Header + "\r\n,,,Core,,,,,\r\n"), true, structure, false, null));
            Assert.Equal(LOADRESULT_TYPE.ERROR_FORMAT, source.Load(Temp("Non,Type,Module\r\n"), true, structure, false, null));
            // Module maps to lists, so all lists are flattened to compare every module name held.
            Assert.Equal(new[] { "Core" }, structure.Module.Values.SelectMany(l => l).Select(m => m.Name));

            // A row with an open quote stops the load; the next load still ends.
            string open = Temp(Header + "\r\n,,,\"Core,,,,,\r\n");
            Assert.ThrowsAny<Exception>(() => source.Load(open, true, new Structure(), false, null));
            // Running the load on a task and waiting ten seconds makes a load that never ends fail
            // the test instead of hanging the run.
            var next = Task.Run(() => source.Load(Temp(Header + "\r\n,,,Core,,,,,\r\n"), true, new Structure(), false, null));
            Assert.True(next.Wait(10000));
            Assert.Equal(LOADRESULT_TYPE.SUCCESS, next.Result);
        }

        [Fact]
        public void FolderScanTakesTheChosenFolderAndItsExclusions()
        {
            string root = Path.Combine(ExcelRun.Dir, "scan");
            // two/obj/d.cs is the file the "obj" exclusion below must leave out.
            foreach (string file in new[] { "one/a.cs", "two/b.cs", "two/sub/c.cs", "two/obj/d.cs" })
            {
                ExcelRun.File(Path.Combine("scan", file));
            }
            var windir = new WinDirController();
            // Each SetFolderList call below is expected to take one answer in order, first the
            // folder one and then two.
            lock (DialogEcho.Answers)
            {
                DialogEcho.Answers.Enqueue(Path.Combine(root, "one"));
                DialogEcho.Answers.Enqueue(Path.Combine(root, "two"));
            }
            Assert.Equal(SETWINDIRMODULEERROR_TYPE.NO_ERROR, windir.SetFolderList(false));
            // The user chooses again: the second folder replaces the first.
            Assert.Equal(SETWINDIRMODULEERROR_TYPE.NO_ERROR, windir.SetFolderList(false));
            // A trailing delimiter adds no empty pattern that would exclude every folder.
            Assert.True(windir.CreateStructureWinDir("*.cs", "", "obj|", false));
            Assert.Equal(new[] { "two" }, windir.StructureWinDir.Module.Values.SelectMany(l => l).Select(m => m.Name));
            Module two = (Module)windir.StructureWinDir.Module.Values.Single().Single();
            // "sub" comes from two/sub/c.cs and no "obj" namespace may appear; the names are
            // sorted because their order is not asserted.
            Assert.Equal(new[] { "-", "sub" }, two.NameSpace.Values.SelectMany(l => l).Select(n => n.Name).OrderBy(n => n));
        }
    }
}
