// VSHost: Visual Studio のシェルの代わり。ObviFenPackage を作り、DTE の代役をサービスに加えて Initialize し、
// 標準入力から一行ずつ利用者の操作を受けて、VS が見せるもの（メッセージ、開いた文書、キャレットの行）を書き出す。
using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Reflection;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using SYMERIX.ObviFen;
using VisualStudioStandIn;

namespace SYMERIX.Examples
{
    /// <summary>
    /// Each command's exception is caught and printed, and the documents and caret are printed
    /// after every line, including failed ones.
    /// </summary>
    public static class VSHost
    {
        /// <summary>
        /// Only the first line is printed at startup; the whole text is printed for an unknown
        /// command.
        /// </summary>
        const string Usage =
            "solution FOLDER | open FILE | caret LINE COL | select [ITEM...] | command SET ID | exec VS.COMMAND | state | quit\n" +
            "  SET: ObviFen, context, toolbar or a GUID; ITEM: a file relative to the solution, project or solution";

        [STAThread]
        public static int Main(string[] args)
        {
            MessageBoxEcho.Start();
            VSStandIn vs = new VSStandIn { Log = Console.Out };
            if (args.Length > 0) vs.OpenSolution(args[0]);

            // シェルの役: パッケージのサービスに DTE を加え、サイトに置かれたときと同じく Initialize を呼ぶ
            ObviFenPackage package = new ObviFenPackage();
            ((IServiceContainer)package).AddService(typeof(DTE), vs.Face);
            // Initialize is non-public on Package, so it is called by reflection, after the DTE
            // service is added so it can be found during Initialize.
            typeof(Package).GetMethod("Initialize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(package, null);
            // Read after Initialize, so it holds whatever commands Initialize registered.
            MenuCommandService commands = (MenuCommandService)((IServiceProvider)package).GetService(typeof(IMenuCommandService));
            Console.WriteLine("[ready] " + Usage.Split('\n')[0]);

            string line;
            // Both "quit" and the end of input leave the loop and reach the package Close below.
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                // Empty entries are dropped, so blank or all-space lines are skipped without
                // printing state.
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                try
                {
                    switch (words[0])
                    {
                        case "solution": vs.OpenSolution(Rest(line)); break;
                        case "open": vs.OpenFile(Rest(line)).Activate(); break;
                        // The first word after "caret" is the line and the second the column;
                        // non-numbers throw and are caught below.
                        case "caret": vs.ActiveDocument.Selection.MoveToDisplayColumn(int.Parse(words[1]), int.Parse(words[2]), false); break;
                        case "select": vs.Select(words.Skip(1)); break;
                        case "exec": vs.ExecuteCommand(words[1], ""); break;
                        case "state": break;
                        case "command":
                            // The ID is hexadecimal: "command ObviFen 100" looks up 0x100, that is
                            // 256.
                            MenuCommand command = commands.FindCommand(new CommandID(CommandSet(words[1]), Convert.ToInt32(words[2], 16)));
                            if (command == null) throw new ArgumentException("no such command: " + words[1] + " " + words[2]);
                            command.Invoke();
                            Console.WriteLine("[menu] {0} {1} checked={2}", words[1], words[2], command.Checked);
                            break;
                        default: Console.WriteLine("[usage] " + Usage); break;
                    }
                }
                catch (Exception ex)
                {
                    // Only the message is printed, unwrapped from TargetInvocationException when a
                    // reflected call failed.
                    Console.WriteLine("[error] " + (ex is TargetInvocationException ? ex.InnerException : ex).Message);
                }
                State(vs);
                Console.WriteLine("[done] " + line);
            }

            // VS の終了: パッケージを破棄する（リンクサーバーを止め、チャネルを解放する）
            ((IVsPackage)package).Close();
            Console.WriteLine("[quit]");
            return 0;
        }

        static string Rest(string line)
        {
            // Everything after the first space, so paths keep their spaces: "open src/a b.cs"
            // gives "src/a b.cs"; with no space IndexOf gives -1 and the whole line is returned.
            return line.Substring(line.IndexOf(' ') + 1).Trim();
        }

        static Guid CommandSet(string name)
        {
            switch (name)
            {
                case "ObviFen": return new Guid("f434e95d-348d-4f1b-b84c-155897c8532d");
                case "context": return new Guid("7286d493-2220-4c2a-85de-3030a6c17882");
                case "toolbar": return new Guid("A1E7AF0C-33CA-4DB6-8140-4F487E652FEE");
                // Any other name is parsed as GUID text; a malformed one throws and is reported by
                // the loop.
                default: return new Guid(name);
            }
        }

        /// <summary>開いている文書と、作業中の文書のキャレット</summary>
        static void State(VSStandIn vs)
        {
            // Printed even when no document is open, as an empty list.
            Console.WriteLine("[documents] " + string.Join(", ", vs.OpenDocuments.Select(d => d.Name)));
            if (vs.ActiveDocument != null)
            {
                SelectionStandIn sel = vs.ActiveDocument.Selection;
                Console.WriteLine("[caret] {0}:{1}:{2}", vs.ActiveDocument.FullName, sel.CurrentLine, sel.CurrentColumn);
            }
        }
    }
}
