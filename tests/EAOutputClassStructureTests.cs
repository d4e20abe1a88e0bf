/*
 * Drives EAHost as a separate process through HostRun. Each test starts it on the same text model
 * with a SRC path entry, then sends tree or diagram selections, file names and menu commands, and
 * checks the printed message, clipboard, dialog or property-type lines. The output test reads each
 * CSV back with CSVStructureDataSource into a Structure. Load then flattens that into one line per
 * class and member, so whole outputs can be compared as string lists. Tagged values on the model's
 * packages decide which packages and elements the class output leaves out, as the expected lists
 * show.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SYMERIX.ClassStructure;
using SYMERIX.ClassStructure.CSV;
using Xunit;

namespace SYMERIX.Tests
{
    /// <summary>016 in EAHost, driven by the tool user's actions.</summary>
    public class EAOutputClassStructureTests
    {
        /// <summary>
        /// Indented text model, two spaces per nesting level, where each line is a kind followed by
        /// semicolon-separated key=value pairs. Foo's genfile uses %SRC%, which Start maps to /src,
        /// so its class line ends f{/src/Foo.cs}. The Note element, the Component Comp and the
        /// tag-marked packages give the output cases that are left out or rearranged.
        /// </summary>
        const string Model =
            "package name=Model; guid={P-ROOT}\n" +
            "  package name=ModA; guid={P-A}; stereotype=module\n" +
            "    element name=Foo; genfile=%SRC%/Foo.cs; guid={E-FOO}; stereotype=entity\n" +
            "      attribute name=count; type=int; static=1; guid={A-COUNT}\n" +
            "      method name=Run; return=void; guid={M-RUN}\n" +
            "        parameter name=a; type=int; const=1\n" +
            "      element name=Inner; guid={E-INNER}\n" +
            "      diagram name=FooSeq; type=Sequence; guid={D-SEQ}\n" +
            "    element name=Note; type=Note\n" +
            "    element name=Comp; type=Component\n" +
            "      element name=Part; guid={E-PART}\n" +
            "    diagram name=Overview; guid={D-OV}\n" +
            "      object ref=Foo\n" +
            "      object ref=Sub\n" +
            "      connector name=call; type=Sequence; supplier=Foo\n" +
            "    package name=Sub; guid={P-SUB}\n" +
            "      element name=Bar; guid={E-BAR}\n" +
            "      package name=Deep\n" +
            "        element name=Baz; guid={E-BAZ}\n" +
            "    package name=Flat\n" +
            "      tag name=T-NONNAMESUBPKG\n" +
            "      package name=FlatChild\n" +
            "        element name=Qux; guid={E-QUX}\n" +
            "    package name=Skip\n" +
            "      tag name=T-UNLOADPKG\n" +
            "      element name=Hidden; guid={E-HIDDEN}\n" +
            "    package name=NoSub\n" +
            "      tag name=T-UNLOADSUBPACKAGE\n" +
            "      element name=Kept; guid={E-KEPT}\n" +
            "      package name=Gone\n" +
            "        element name=Lost; guid={E-LOST}\n" +
            "    package name=NoElem\n" +
            "      tag name=T-UNLOADPKGELEMENT\n" +
            "      element name=Dropped; guid={E-DROPPED}\n" +
            "      package name=Below\n" +
            "        element name=Shown; guid={E-SHOWN}\n" +
            "  package name=ModB; guid={P-B}\n" +
            "    element name=IFace; type=Interface; guid={E-IF}\n" +
            "      method name=Go; return=int; abstract=1; guid={M-GO}\n";

        /// <summary>
        /// The tree view's output submenu prefix. Each test appends an item label to it, and the
        /// clipboard items add one more submenu level.
        /// </summary>
        const string Menu = "menu TreeView -構造出力(&O)/";

        /// <summary>The CSV loaded back by 004: a line per module, namespace, class and member, with its data.</summary>
        static List<string> Load(string csv)
        {
            var structure = new Structure();
            // The assert fails the test at the load step unless the result is SUCCESS, so an
            // unreadable CSV shows up here and not as a list mismatch.
            Assert.Equal(LOADRESULT_TYPE.SUCCESS, new CSVStructureDataSource().Load(csv, true, structure, false, null));
            var lines = new List<string>();
            // Each level is a keyed collection of lists, so SelectMany flattens it. Line order
            // follows those collections, which is why callers with more than one class sort both
            // sides ordinally before comparing.
            foreach (Module m in structure.Module.Values.SelectMany(l => l))
                foreach (NameSpace n in m.NameSpace.Values.SelectMany(l => l))
                    foreach (Class c in n.Class.Values.SelectMany(l => l))
                    {
                        // The path is module/namespace/class. The expected data shows '-' as the
                        // namespace for a module's own level and Outer.Inner for nested classes,
                        // for example ModA/-/Foo.Inner.
                        string path = m.Name + "/" + n.Name + "/" + c.Name;
                        // An empty stereotype leaves two spaces between name and data, as in
                        // "ModA/-/Foo.Inner  e{E-INNER}f{}".
                        lines.Add(path + " " + c.Sterotype + " " + c.Data);
                        // Each class's attributes are listed before its operations. A member line
                        // is the class path plus /Name and the member's Data, for example
                        // ModA/-/Foo/count:int a{A-COUNT}.
                        lines.AddRange(c.Attrbute.Values.SelectMany(l => l).Concat(c.Operation.Values.SelectMany(l => l)).Select(x => path + "/" + x.Name + " " + x.Data));
                    }
            return lines;
        }

        static HostRun Start()
        {
            var host = new HostRun("EAHost.exe");
            // The path entry is written before the host starts, so %SRC% in the model already
            // resolves when the model is loaded.
            host.File(EAGUIDLinkTests.PathsTxt, "id=SRC;path=/src\n");
            host.Start(host.File("model.txt", Model));
            return host;
        }

        [Fact]
        public void StructureOutputWritesTheCsvThatClassStructureLoads()
        {
            using (HostRun host = Start())
            {
                // Model is above both modules, so the module-wide class output covers ModA and
                // ModB. The same command with ModB selected is refused further down.
                host.Send("tree Model");
                host.Send("file " + Path.Combine(host.Dir, "modules.csv"));
                Assert.Contains("[message] 処理完了: 情報の出力に成功しました。  出力にかかった時間は0秒です。 [OK] -> OK", host.Send(Menu + "モジュール一括クラス出力(&1)"));
                // Flat's subpackage classes join its namespace; Skip, NoSub's subpackages and NoElem's own elements are left out;
                // the class nested in the component Comp is written, though Comp itself is not a class
                Assert.Equal(new[] {
                    "ModA/-/Foo entity e{E-FOO}f{/src/Foo.cs}", "ModA/-/Foo/count:int a{A-COUNT}", "ModA/-/Foo/Run(a:const int):void m{M-RUN}",
                    "ModA/-/Foo.Inner  e{E-INNER}f{}", "ModA/-/Comp.Part  e{E-PART}f{}", "ModA/Flat/Qux  e{E-QUX}f{}", "ModA/NoElem.Below/Shown  e{E-SHOWN}f{}",
                    "ModA/NoSub/Kept  e{E-KEPT}f{}", "ModA/Sub/Bar  e{E-BAR}f{}", "ModA/Sub.Deep/Baz  e{E-BAZ}f{}",
                    "ModB/-/IFace Interface e{E-IF}f{}", "ModB/-/IFace/Go():int m{M-GO}" }.OrderBy(l => l, System.StringComparer.Ordinal),
                    Load(Path.Combine(host.Dir, "modules.csv")).OrderBy(l => l, System.StringComparer.Ordinal));

                // Diagrams use the same CSV layout. FooSeq, owned by Foo, comes back as class
                // Foo.FooSeq, and Overview, which has no type in the model, comes back as Logical.
                host.Send("file " + Path.Combine(host.Dir, "diagrams.csv"));
                host.Send(Menu + "モジュール一括ダイアグラム出力(&3)");
                Assert.Equal(new[] { "ModA/-/Foo.FooSeq Sequence d{D-SEQ}", "ModA/-/Overview Logical d{D-OV}" }, Load(Path.Combine(host.Dir, "diagrams.csv")).OrderBy(l => l, System.StringComparer.Ordinal));

                // With a single module selected, the per-module class output writes only that
                // module. Its one class needs no sorting before the comparison.
                host.Send("tree ModB");
                host.Send("file " + Path.Combine(host.Dir, "module.csv"));
                host.Send(Menu + "クラス出力(&2)");
                Assert.Equal(new[] { "ModB/-/IFace Interface e{E-IF}f{}", "ModB/-/IFace/Go():int m{M-GO}" }, Load(Path.Combine(host.Dir, "module.csv")));
                // ModB is a module, not a package above the modules, so the module-wide command
                // stops with an error.
                Assert.Contains("[message] エラー: モジュール群が設定されていません。操作を中止します。 [OK] -> OK", host.Send(Menu + "モジュール一括クラス出力(&1)"));
                host.Send("tree Foo");
                // Foo is an element, not a package, so the per-module command stops with an error
                // too.
                Assert.Contains("[message] エラー: モジュール以外のパッケージが選択されています。操作を中止します。 [OK] -> OK", host.Send(Menu + "クラス出力(&2)"));
            }
        }

        [Fact]
        public void ClipboardTakesTheSelectedItemsGuidOrName()
        {
            using (HostRun host = Start())
            {
                host.Send("tree Foo");
                // The GUID item copies the same e{...} form the CSV uses. The name item copies an
                // element's stereotype in angle brackets before its name, and a method's full
                // signature.
                Assert.Contains("[clipboard] e{E-FOO}", host.Send(Menu + "-クリップボード(&C)/GUID(&G)"));
                Assert.Contains("[clipboard] <entity>Foo", host.Send(Menu + "-クリップボード(&C)/名前(&N)"));
                host.Send("tree {M-RUN}");
                Assert.Contains("[clipboard] Run(a:const int):void", host.Send(Menu + "-クリップボード(&C)/名前(&N)"));
                // In a diagram, selecting an object copies the GUID of the element it shows.
                host.Send("diagram Overview Foo");
                Assert.Contains("[clipboard] e{E-FOO}", host.Send("menu Diagram -構造出力(&O)/-クリップボード(&C)/GUID(&G)"));
                // A connector as the only selection gives an error message instead of a clipboard
                // line.
                host.Send("diagram Overview call");
                Assert.Contains("[message] エラー: 要素の出力に失敗しました [OK] -> OK", host.Send("menu Diagram -構造出力(&O)/-クリップボード(&C)/GUID(&G)"));
                // With two objects selected, the name item shows a warning and copies nothing.
                host.Send("diagram Overview Foo Sub");
                Assert.Contains("[message] 警告: 何かしら複数が選択された状態です。 どれか一つを選択してください。  [OK] -> OK",
                    host.Send("menu Diagram -構造出力(&O)/-クリップボード(&C)/名前(&N)"));
            }
        }

        [Fact]
        public void SettingsWindowIsSavedAndUsedByTheNextOutput()
        {
            using (HostRun host = Start())
            {
                string csv = Path.Combine(host.Dir, "module.csv");
                // The form line sets the values the settings window returns. The dialog line
                // printed first still shows the stored values, GUID output True and unload tag
                // T-UNLOADPKG.
                host.Send("form ENV_SETTING_OUTPUTGUID_CLASS=False;ENV_SETTING_UNLOADPACKAGE_TAG=T-SKIP");
                List<string> shown = host.Send(Menu + "出力設定(&O)...");
                Assert.Contains(shown, l => l.StartsWith("[dialog] 出力設定: ") && l.Contains(" ENV_SETTING_OUTPUTGUID_CLASS=True ") && l.Contains(" ENV_SETTING_UNLOADPACKAGE_TAG=T-UNLOADPKG "));
                // After OK the property types list T-SKIP in place of T-UNLOADPKG, so the new tag
                // name is applied at once.
                Assert.Contains("[property types] T-SKIP=対象フォルダ配下の出力停止, T-UNLOADSUBPACKAGE=下位フォルダの出力停止, " +
                    "T-NONNAMESUBPKG=パッケージ：空名のときに出力を停止, T-UNLOADPKGELEMENT=非ディレクトリ扱いフォルダ配下要素", shown);
                host.Send("tree ModB");
                host.Send("file " + csv);
                host.Send(Menu + "クラス出力(&2)");
                // With GUID output off, the class line keeps f{} but has no e{...} part.
                Assert.Equal("ModB/-/IFace Interface f{}", Load(csv)[0]);
                host.Send("quit");
                // WaitFor searches from the line count taken before the restart, so the
                // property-type line printed at the first start cannot match.
                int from = host.Lines.Count;
                host.Start(Path.Combine(host.Dir, "model.txt"));
                Assert.StartsWith("[property types] T-SKIP=", host.WaitFor("[property types]", from));
                host.Send("tree ModB");
                host.Send("file " + csv);
                host.Send(Menu + "クラス出力(&2)");
                // After the restart the output still has no GUID, so the settings came from
                // storage and not from the form line.
                Assert.Equal("ModB/-/IFace Interface f{}", Load(csv)[0]);
            }
        }

        [Fact]
        public void TaggedValueTypesComeOnOpenAndNewAndGoOnClose()
        {
            using (HostRun host = Start())
            {
                const string types = "[property types] T-UNLOADPKG=対象フォルダ配下の出力停止, T-UNLOADSUBPACKAGE=下位フォルダの出力停止, " +
                    "T-NONNAMESUBPKG=パッケージ：空名のときに出力を停止, T-UNLOADPKGELEMENT=非ディレクトリ扱いフォルダ配下要素";
                // The type list is printed while the model opens at start, without any command.
                Assert.Equal(types, host.WaitFor("[property types]"));
                Assert.Contains("[property types] ", host.Send("close"));
                // Creating a new model prints the full list again after close printed its own
                // property-types line.
                Assert.Contains(types, host.Send("new " + Path.Combine(host.Dir, "new.txt")));
                // Opening a model while the new one is open prints no further type list and no
                // error.
                Assert.DoesNotContain(host.Send("open " + Path.Combine(host.Dir, "model.txt")), l => l.StartsWith("[property types]") || l.StartsWith("[error]"));
            }
        }
    }
}
