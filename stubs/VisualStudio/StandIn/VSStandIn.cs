// Stand-in: Visual Studio 本体（DTE2）の代役。実ファイルのフォルダーを一つのプロジェクトのソリューションとして開き、
// 文書とウィンドウ、ソリューション エクスプローラーの選択、パッケージが実行するコマンド
// （Edit.FindAllReferences と結果ウィンドウ、Edit.GoToNextLocation、Edit.GoToDefinition/GoToReference、Edit.Copy とクリップボード）を受け持つ。
// 画面に出るもの（開いた文書、選んだ行、検索結果）は Log に書く。
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EnvDTE;
using EnvDTE80;

namespace VisualStudioStandIn
{
    public class VSStandIn : StandInObject
    {
        public override Type[] Faces { get { return new[] { typeof(DTE2), typeof(DTE) }; } }

        /// <summary>VS が画面に出すものの書き出し先</summary>
        public TextWriter Log = TextWriter.Null;

        readonly List<DocumentStandIn> _documents = new List<DocumentStandIn>();
        readonly ResultsWindowStandIn _results;
        readonly ProjectStandIn _misc;
        SourceSet _sources;

        public SolutionStandIn Solution { get; private set; }
        public WindowStandIn ActiveWindow { get; private set; }
        public DocumentStandIn ActiveDocument { get; private set; }
        /// <summary>ソリューション エクスプローラーで選ばれている項目</summary>
        public List<HierarchyItemStandIn> SelectedItems { get; private set; }

        public VSStandIn()
        {
            Solution = new SolutionStandIn(this, null);
            _misc = new ProjectStandIn(this, "Miscellaneous Files", null);
            _results = new ResultsWindowStandIn(this);
            SelectedItems = new List<HierarchyItemStandIn>();
        }

        /// <summary>
        /// Gives the fixed string "17.0" here, whereas Visual Studio reports the version of the
        /// instance that is running.
        /// </summary>
        public string Version { get { return "17.0"; } }
        public IEnumerable<DocumentStandIn> OpenDocuments { get { return _documents; } }
        public ResultsWindowStandIn FindSymbolResults { get { return _results; } }

        internal void Show(string format, params object[] args)
        {
            lock (Log) Log.WriteLine(format, args);
        }

        /// <summary>フォルダーをソリューションとして開く（その下のファイルがすべて一つのプロジェクトの項目になる）</summary>
        public void OpenSolution(string folder)
        {
            foreach (DocumentStandIn doc in _documents.ToList()) CloseDocument(doc);
            Solution = new SolutionStandIn(this, Path.GetFullPath(folder));
            SelectedItems.Clear();
            _sources = null;
            Show("[solution] {0}: {1}", Solution.FullName, string.Join(", ", Solution._project._items.Select(i => i.Name)));
        }

        internal SourceSet Sources
        {
            get { return _sources ?? (_sources = new SourceSet(Solution._project._items)); }
        }

        internal FileCodeModelStandIn CodeModel(ProjectItemStandIn item)
        {
            return item._project == _misc ? new SourceSet(new[] { item }).CodeModel(item) : Sources.CodeModel(item);
        }

        /// <summary>ソリューションの項目、なければ「その他のファイル」の項目</summary>
        internal ProjectItemStandIn Item(string path)
        {
            string full = Path.GetFullPath(path);
            return Solution.FindProjectItem(full) ?? _misc._items.FirstOrDefault(i => i.Path == full) ?? _misc.Add(full);
        }

        public WindowStandIn OpenFile(string path)
        {
            return Item(path).Open(Constants.vsViewKindCode);
        }

        internal DocumentStandIn OpenDocument(ProjectItemStandIn item)
        {
            DocumentStandIn doc = _documents.FirstOrDefault(d => d._item == item);
            if (doc == null)
            {
                doc = new DocumentStandIn(this, item);
                _documents.Add(doc);
                Show("[open] {0}", item.Path);
            }
            return doc;
        }

        internal void CloseDocument(DocumentStandIn doc)
        {
            _documents.Remove(doc);
            Show("[close] {0}", doc.FullName);
            if (ActiveDocument == doc) ActiveDocument = _documents.LastOrDefault();
            if (ActiveWindow == doc.Window) ActiveWindow = ActiveDocument == null ? null : ActiveDocument.Window;
        }

        internal void ActivateWindow(WindowStandIn window)
        {
            ActiveWindow = window;
            if (window.Document != null) ActiveDocument = window.Document;
        }

        public DocumentsStandIn Documents { get { return new DocumentsStandIn(_documents); } }
        public WindowsStandIn Windows { get { return new WindowsStandIn(this); } }
        public CommandsStandIn Commands { get { return new CommandsStandIn(this); } }
        public ToolWindowsStandIn ToolWindows { get { return new ToolWindowsStandIn(this); } }
        public ItemOperationsStandIn ItemOperations { get { return new ItemOperationsStandIn(this); } }

        /// <summary>名前でコマンドを実行する</summary>
        public void ExecuteCommand(string commandName, string commandArgs)
        {
            switch (commandName)
            {
                case "Edit.FindAllReferences":
                    SelectionStandIn sel = ActiveDocument == null ? null : ActiveDocument.Selection;
                    _results.Show(sel == null ? new List<SymbolEntry>()
                        : Sources.FindAllReferences(ActiveDocument._item, sel.TopPoint.Line, sel.TopPoint.LineCharOffset));
                    break;
                case "Edit.GoToNextLocation":
                    _results.Next();
                    break;
                case "Edit.GoToDefinition":
                case "Edit.GoToReference":
                    if (ActiveWindow == _results) _results.GoToCurrent();
                    break;
                case "Edit.Copy":
                    string text = ActiveWindow == _results ? _results.CurrentText
                        : ActiveDocument == null ? null
                        : ActiveDocument.Selection.IsEmpty ? ActiveDocument.LineText(ActiveDocument.Selection.CurrentLine) + "\n"
                        : ActiveDocument.Selection.Text;
                    if (!string.IsNullOrEmpty(text)) SetClipboard(text);
                    break;
                default:
                    throw new ArgumentException("代役にないコマンド: " + commandName);
            }
        }

        /// <summary>クリップボードへ写す（VS と同じく STA スレッドで）</summary>
        static void SetClipboard(string text)
        {
            System.Threading.Thread thread = new System.Threading.Thread(() => System.Windows.Forms.Clipboard.SetText(text));
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
            thread.Join();
        }

        /// <summary>ソリューション エクスプローラーで項目を選ぶ: ファイル名（ソリューション相対）、"project"、"solution"</summary>
        public void Select(IEnumerable<string> names)
        {
            SelectedItems.Clear();
            foreach (string name in names)
            {
                object item = name == "solution" ? Solution
                    : name == "project" ? (object)Solution._project
                    : Solution.FindProjectItem(Path.Combine(Solution.FullName ?? "", name));
                if (item == null) throw new ArgumentException("ソリューションにない項目: " + name);
                SelectedItems.Add(new HierarchyItemStandIn(this, item));
            }
        }
    }

    public class SolutionStandIn : StandInObject
    {
        public override Type[] Faces { get { return new[] { typeof(Solution) }; } }

        internal readonly ProjectStandIn _project;
        public string FullName { get; private set; }

        internal SolutionStandIn(VSStandIn vs, string folder)
        {
            FullName = folder;
            _project = new ProjectStandIn(vs, folder == null ? "" : Path.GetFileName(folder), folder);
        }

        /// <summary>フルパス、またはファイル名で項目を探す</summary>
        public ProjectItemStandIn FindProjectItem(string fileName)
        {
            return _project._items.FirstOrDefault(i => string.Equals(i.Path, fileName, StringComparison.OrdinalIgnoreCase))
                ?? _project._items.FirstOrDefault(i => string.Equals(i.Name, fileName, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class ProjectStandIn : StandInObject
    {
        public override Type[] Faces { get { return new[] { typeof(Project) }; } }

        internal readonly VSStandIn _vs;
        internal readonly List<ProjectItemStandIn> _items = new List<ProjectItemStandIn>();
        public string Name { get; private set; }

        internal ProjectStandIn(VSStandIn vs, string name, string folder)
        {
            _vs = vs;
            Name = name;
            if (folder == null) return;
            foreach (string path in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(p => p, StringComparer.Ordinal))
            {
                string relative = path.Substring(folder.Length + 1);
                if (!relative.Split(Path.DirectorySeparatorChar).Any(part => part == "bin" || part == "obj" || part.StartsWith(".")))
                    Add(path);
            }
        }

        internal ProjectItemStandIn Add(string path)
        {
            ProjectItemStandIn item = new ProjectItemStandIn(this, path);
            _items.Add(item);
            return item;
        }
    }

    public class ProjectItemStandIn : StandInObject
    {
        public override Type[] Faces { get { return new[] { typeof(ProjectItem) }; } }

        internal readonly ProjectStandIn _project;
        internal readonly VSStandIn _vs;
        public string Path { get; private set; }
        FileCodeModelStandIn _model;

        internal ProjectItemStandIn(ProjectStandIn project, string path)
        {
            _project = project;
            _vs = project._vs;
            Path = path;
        }

        public string Name { get { return System.IO.Path.GetFileName(Path); } }
        internal bool IsCSharp { get { return Path.EndsWith(".cs", StringComparison.OrdinalIgnoreCase); } }
        public ProjectStandIn ContainingProject { get { return _project; } }

        /// <summary>
        /// The index is ignored here and the item's one path is returned; in Visual Studio an item
        /// backed by several files gives the file at that index.
        /// </summary>
        public string get_FileNames(short index)
        {
            return Path;
        }

        /// <summary>C# のファイルだけがコードモデルを持つ</summary>
        public FileCodeModelStandIn FileCodeModel { get { return Model; } }

        internal FileCodeModelStandIn Model
        {
            // Only .cs files get a code model here and other files give null, whereas Visual
            // Studio also gives code models for other languages such as C++ and Visual Basic.
            get { return IsCSharp ? _model ?? (_model = _vs.CodeModel(this)) : null; }
        }

        public DocumentStandIn Document { get { return _vs.OpenDocuments.FirstOrDefault(d => d._item == this); } }

        public WindowStandIn Open(string viewKind)
        {
            return _vs.OpenDocument(this).Window;
        }
    }

    /// <summary>ソリューション エクスプローラーの一項目</summary>
    public class HierarchyItemStandIn : StandInObject
    {
        public override Type[] Faces { get { return new[] { typeof(UIHierarchyItem) }; } }

        readonly VSStandIn _vs;
        readonly StandInObject _object;

        internal HierarchyItemStandIn(VSStandIn vs, object item)
        {
            _vs = vs;
            _object = (StandInObject)item;
        }

        public object Object { get { return _object.Face; } }

        public void Select(vsUISelectionType how)
        {
            // Every selection type other than Select only adds the item here, so Toggle never
            // deselects an item that is already selected, as it does in Visual Studio.
            if (how == vsUISelectionType.vsUISelectionTypeSelect) _vs.SelectedItems.Clear();
            if (!_vs.SelectedItems.Contains(this)) _vs.SelectedItems.Add(this);
        }
    }

    /// <summary>UIHierarchy: ソリューション エクスプローラー</summary>
    public class SolutionExplorerStandIn : StandInObject
    {
        public override Type[] Faces { get { return new[] { typeof(UIHierarchy) }; } }

        readonly VSStandIn _vs;

        internal SolutionExplorerStandIn(VSStandIn vs)
        {
            _vs = vs;
        }

        public object SelectedItems { get { return _vs.SelectedItems.Select(i => i.Face).ToArray(); } }

        /// <summary>ダブルクリックと同じ: 選ばれたファイルを開いて前に出す</summary>
        public void DoDefaultAction()
        {
            foreach (HierarchyItemStandIn item in _vs.SelectedItems)
            {
                ProjectItemStandIn projectItem = StandInObject.Of<ProjectItemStandIn>(item.Object);
                if (projectItem != null) projectItem.Open(Constants.vsViewKindPrimary).Activate();
            }
        }
    }

    public class ToolWindowsStandIn : StandInObject
    {
        public override Type[] Faces { get { return new[] { typeof(ToolWindows) }; } }

        readonly VSStandIn _vs;

        internal ToolWindowsStandIn(VSStandIn vs)
        {
            _vs = vs;
        }

        public SolutionExplorerStandIn SolutionExplorer { get { return new SolutionExplorerStandIn(_vs); } }
    }

    public class DocumentsStandIn : StandInObject
    {
        public override Type[] Faces { get { return new[] { typeof(Documents) }; } }

        readonly List<DocumentStandIn> _documents;

        internal DocumentsStandIn(List<DocumentStandIn> documents)
        {
            _documents = documents;
        }

        public int Count { get { return _documents.Count; } }

        public IEnumerator GetEnumerator()
        {
            return _documents.Select(d => d.Face).ToList().GetEnumerator();
        }
    }

    public class WindowsStandIn : StandInObject
    {
        public override Type[] Faces { get { return new[] { typeof(Windows), typeof(Windows2) }; } }

        readonly VSStandIn _vs;

        internal WindowsStandIn(VSStandIn vs)
        {
            _vs = vs;
        }

        /// <summary>種類の GUID かキャプションでウィンドウを返す</summary>
        public WindowStandIn Item(object index)
        {
            string key = index as string;
            // Only the results window and open document windows are found here; Visual Studio also
            // returns other tool windows, such as Solution Explorer, by kind or caption.
            if (string.Equals(key, _vs.FindSymbolResults.ObjectKind, StringComparison.OrdinalIgnoreCase)) return _vs.FindSymbolResults;
            DocumentStandIn doc = _vs.OpenDocuments.FirstOrDefault(d => d.Window.Caption == key);
            if (doc == null) throw new ArgumentException("ウィンドウがない: " + index);
            return doc.Window;
        }
    }

    public class ItemOperationsStandIn : StandInObject
    {
        public override Type[] Faces { get { return new[] { typeof(ItemOperations) }; } }

        readonly VSStandIn _vs;

        internal ItemOperationsStandIn(VSStandIn vs)
        {
            _vs = vs;
        }

        public WindowStandIn OpenFile(string fileName, string viewKind)
        {
            // viewKind is dropped here, whereas Visual Studio opens the file in the view kind it
            // is given.
            return _vs.OpenFile(fileName);
        }
    }

    /// <summary>Commands: 名前か GUID と ID でコマンドを引き、実行する</summary>
    public class CommandsStandIn : StandInObject
    {
        public override Type[] Faces { get { return new[] { typeof(Commands), typeof(Commands2) }; } }

        /// <summary>標準コマンドのセット（VSStd97）</summary>
        public const string StandardSet = "{5EFC7975-14BC-11CF-9B2B-00AA00573819}";
        static readonly string[] Names = { "Edit.Copy", "Edit.FindAllReferences", "Edit.GoToDefinition", "Edit.GoToReference", "Edit.GoToNextLocation" };

        readonly VSStandIn _vs;

        internal CommandsStandIn(VSStandIn vs)
        {
            _vs = vs;
        }

        public CommandStandIn Item(object index, int id)
        {
            // Only names are looked up here and id is ignored, so a GUID index gives null. An
            // unknown name also gives null, where Visual Studio throws. The ID handed out is the
            // name's position in Names counting from one, not Visual Studio's own command ID.
            int found = Array.IndexOf(Names, index as string);
            return found < 0 ? null : new CommandStandIn(_vs, Names[found], found + 1);
        }

        public void Raise(string guid, int id, ref object customIn, ref object customOut)
        {
            // The id is read as the same one-based position that Item hands out, and customIn and
            // customOut are not used here, unlike Visual Studio, which passes them to the command.
            if (!string.Equals(guid, StandardSet, StringComparison.OrdinalIgnoreCase) || id < 1 || id > Names.Length)
                throw new ArgumentException("代役にないコマンド: " + guid + " " + id);
            _vs.ExecuteCommand(Names[id - 1], "");
        }
    }

    public class CommandStandIn : StandInObject
    {
        public override Type[] Faces { get { return new[] { typeof(Command) }; } }

        readonly VSStandIn _vs;
        public string Name { get; private set; }
        public int ID { get; private set; }

        internal CommandStandIn(VSStandIn vs, string name, int id)
        {
            _vs = vs;
            Name = name;
            ID = id;
        }

        public string Guid { get { return CommandsStandIn.StandardSet; } }

        /// <summary>検索結果ウィンドウでは、今の行が定義なら GoToDefinition、参照なら GoToReference が使える</summary>
        public bool IsAvailable
        {
            get
            {
                ResultsWindowStandIn results = _vs.FindSymbolResults;
                if (Name == "Edit.GoToDefinition" || Name == "Edit.GoToReference")
                    return _vs.ActiveWindow == results && results.Current != null
                        && results.Current.IsDefinition == (Name == "Edit.GoToDefinition");
                return true;
            }
        }
    }

    /// <summary>シンボルの検索結果ウィンドウ: キャプションに件数、今の行から次の場所へ移る</summary>
    public class ResultsWindowStandIn : WindowStandIn
    {
        List<SymbolEntry> _entries = new List<SymbolEntry>();
        int _current;

        internal ResultsWindowStandIn(VSStandIn vs)
            : base(vs, "Find Symbol Results", null)
        {
            ObjectKind = "{68487888-204A-11D3-87EB-00C04F7971A5}";
        }

        public IList<SymbolEntry> Entries { get { return _entries; } }
        public SymbolEntry Current { get { return _current < _entries.Count ? _entries[_current] : null; } }
        internal string CurrentText { get { return Current == null ? null : Current.ToString(); } }

        internal void Show(List<SymbolEntry> entries)
        {
            _entries = entries;
            _current = 0;
            Caption = string.Format("Find Symbol Results - {0} matches found", entries.Count);
            _vs.Show("[window] {0}", Caption);
            foreach (SymbolEntry entry in entries) _vs.Show("  {0}{1}", entry.IsDefinition ? "* " : "", entry);
            Activate();
        }

        internal void Next()
        {
            if (_entries.Count == 0) return;
            _current = (_current + 1) % _entries.Count;
            GoToCurrent();
        }

        /// <summary>今の行の場所を開き、キャレットをそこへ置く</summary>
        internal void GoToCurrent()
        {
            if (Current == null) return;
            WindowStandIn window = _vs.OpenFile(Current.Path);
            window.Activate();
            window.Selection.MoveToDisplayColumn(Current.Line, Current.Column, false);
        }
    }
}
