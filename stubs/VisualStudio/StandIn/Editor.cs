// Stand-in: Visual Studio のエディターの代役。開いたファイルの文書・ウィンドウ・キャレットと選択範囲を持つ。
// 列は 1 から数える文字位置（タブも 1 文字）。
using System;
using System.IO;
using System.Linq;
using EnvDTE;

namespace VisualStudioStandIn
{
    /// <summary>TextPoint/VirtualPoint: ファイルの中の一点（行と列）</summary>
    public class PointStandIn : StandInObject
    {
        public override Type[] Faces { get { return new[] { typeof(VirtualPoint), typeof(TextPoint) }; } }

        internal readonly ProjectItemStandIn _item;
        public int Line { get; private set; }
        public int LineCharOffset { get; private set; }

        internal PointStandIn(ProjectItemStandIn item, int line, int column)
        {
            _item = item;
            Line = line;
            LineCharOffset = column;
        }

        internal static PointStandIn At(ProjectItemStandIn item, Microsoft.CodeAnalysis.SyntaxTree tree, int position)
        {
            Microsoft.CodeAnalysis.Text.TextLine line = tree.GetText().Lines.GetLineFromPosition(position);
            return new PointStandIn(item, line.LineNumber + 1, position - line.Start + 1);
        }

        /// <summary>
        /// DisplayColumn and the virtual columns all equal the character offset here; in Visual
        /// Studio, DisplayColumn moves a tab on to the next tab stop.
        /// </summary>
        public int DisplayColumn { get { return LineCharOffset; } }
        public int VirtualDisplayColumn { get { return LineCharOffset; } }
        public int VirtualCharOffset { get { return LineCharOffset; } }

        /// <summary>この点を含む、指定の種類の最も内側のコード要素（なければ null）</summary>
        public CodeElementStandIn get_CodeElement(vsCMElement scope)
        {
            FileCodeModelStandIn model = _item.Model;
            if (model == null) return null;
            Microsoft.CodeAnalysis.Text.TextLineCollection lines = model._tree.GetText().Lines;
            if (Line < 1 || Line > lines.Count) return null;
            return model.ElementAt(Math.Min(lines[Line - 1].Start + LineCharOffset - 1, lines[Line - 1].End), scope);
        }
    }

    /// <summary>Document: 開いているファイル。ウィンドウを一つ持つ</summary>
    public class DocumentStandIn : StandInObject
    {
        public override Type[] Faces { get { return new[] { typeof(Document) }; } }

        readonly VSStandIn _vs;
        internal readonly ProjectItemStandIn _item;
        internal readonly string[] _lines;
        public WindowStandIn Window { get; private set; }
        public SelectionStandIn Selection { get; private set; }

        internal DocumentStandIn(VSStandIn vs, ProjectItemStandIn item)
        {
            _vs = vs;
            _item = item;
            _lines = File.ReadAllText(item.Path).Replace("\r\n", "\n").Split('\n');
            Window = new WindowStandIn(vs, Path.GetFileName(item.Path), this);
            Selection = new SelectionStandIn(this);
        }

        public string FullName { get { return _item.Path; } }
        public string Name { get { return Path.GetFileName(_item.Path); } }
        public ProjectItemStandIn ProjectItem { get { return _item; } }
        public WindowStandIn ActiveWindow { get { return Window; } }

        public void Activate()
        {
            Window.Activate();
        }

        public vsSaveStatus Close(vsSaveChanges save)
        {
            // The save argument is ignored and the result is always vsSaveSucceeded; Visual Studio
            // saves, discards or prompts as the argument asks.
            _vs.CloseDocument(this);
            return vsSaveStatus.vsSaveSucceeded;
        }

        internal string LineText(int line)
        {
            return line >= 1 && line <= _lines.Length ? _lines[line - 1] : string.Empty;
        }
    }

    /// <summary>Window: 文書のウィンドウ、またはツールウィンドウ（シンボルの検索結果）</summary>
    public class WindowStandIn : StandInObject
    {
        public override Type[] Faces { get { return new[] { typeof(Window) }; } }

        protected readonly VSStandIn _vs;
        public DocumentStandIn Document { get; private set; }
        public virtual string Caption { get; protected set; }
        public string ObjectKind { get; protected set; }

        internal WindowStandIn(VSStandIn vs, string caption, DocumentStandIn document)
        {
            _vs = vs;
            Caption = caption;
            Document = document;
        }

        public SelectionStandIn Selection { get { return Document == null ? null : Document.Selection; } }
        /// <summary>
        /// Visible is fixed at true here and cannot be set, unlike Visual Studio's Window.Visible.
        /// </summary>
        public bool Visible { get { return true; } }

        public void Activate()
        {
            _vs.ActivateWindow(this);
        }
    }

    /// <summary>TextSelection: キャレット（ActivePoint）とアンカー（AnchorPoint）の間が選択範囲</summary>
    public class SelectionStandIn : StandInObject
    {
        public override Type[] Faces { get { return new[] { typeof(TextSelection) }; } }

        readonly DocumentStandIn _doc;
        int _anchorLine = 1, _anchorColumn = 1, _line = 1, _column = 1;

        internal SelectionStandIn(DocumentStandIn doc)
        {
            _doc = doc;
        }

        public PointStandIn ActivePoint { get { return new PointStandIn(_doc._item, _line, _column); } }
        public PointStandIn AnchorPoint { get { return new PointStandIn(_doc._item, _anchorLine, _anchorColumn); } }
        public PointStandIn TopPoint { get { return Before ? ActivePoint : AnchorPoint; } }
        public PointStandIn BottomPoint { get { return Before ? AnchorPoint : ActivePoint; } }
        public int CurrentLine { get { return _line; } }
        public int CurrentColumn { get { return _column; } }
        public bool IsEmpty { get { return _line == _anchorLine && _column == _anchorColumn; } }

        bool Before { get { return _line < _anchorLine || (_line == _anchorLine && _column < _anchorColumn); } }

        /// <summary>選択されている文字列（行をまたぐときは改行でつなぐ）</summary>
        public string Text
        {
            get
            {
                PointStandIn top = TopPoint, bottom = BottomPoint;
                string text = string.Join("\n", Enumerable.Range(top.Line, bottom.Line - top.Line + 1).Select(l => _doc.LineText(l)));
                int start = top.LineCharOffset - 1;
                int end = text.Length - (_doc.LineText(bottom.Line).Length - (bottom.LineCharOffset - 1));
                return text.Substring(start, Math.Max(0, end - start));
            }
        }

        public void MoveToDisplayColumn(int line, int column, bool extend)
        {
            _line = Math.Max(1, Math.Min(line, _doc._lines.Length));
            _column = Math.Max(1, Math.Min(column, _doc.LineText(_line).Length + 1));
            if (!extend)
            {
                _anchorLine = _line;
                _anchorColumn = _column;
            }
        }

        public void MoveToLineAndOffset(int line, int offset, bool extend)
        {
            MoveToDisplayColumn(line, offset, extend);
        }

        public void MoveToPoint(PointStandIn point, bool extend)
        {
            MoveToDisplayColumn(point.Line, point.LineCharOffset, extend);
        }

        public void GotoLine(int line, bool select)
        {
            MoveToDisplayColumn(line, 1, false);
            if (select) SelectLine();
        }

        /// <summary>キャレットの行全体を選択する（次の行の先頭まで）</summary>
        public void SelectLine()
        {
            int line = _line;
            MoveToDisplayColumn(line, 1, false);
            if (line < _doc._lines.Length) MoveToDisplayColumn(line + 1, 1, true);
            else EndOfLine(true);
            _doc._item._vs.Show("[line] {0}:{1}: {2}", _doc.FullName, line, _doc.LineText(line).Trim());
        }

        public void StartOfLine(vsStartOfLineOptions where, bool extend)
        {
            string text = _doc.LineText(_line);
            int column = where == vsStartOfLineOptions.vsStartOfLineOptionsFirstText
                ? text.Length - text.TrimStart().Length + 1 : 1;
            MoveToDisplayColumn(_line, column, extend);
        }

        public void EndOfLine(bool extend)
        {
            MoveToDisplayColumn(_line, _doc.LineText(_line).Length + 1, extend);
        }

        /// <summary>キャレットから先へ（末尾で先頭へ戻って）文字列を探し、見つかればそれを選択する</summary>
        public bool FindText(string pattern, int options)
        {
            // Only the match-case flag is read here. The other vsFindOptions, such as regular
            // expressions, whole word or searching backwards, are ignored, though Visual Studio
            // honours them.
            StringComparison comparison = (options & (int)vsFindOptions.vsFindOptionsMatchCase) != 0
                ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            int count = _doc._lines.Length;
            for (int i = 0; i <= count; i++)
            {
                int line = (_line - 1 + i) % count + 1;
                int from = i == 0 ? _column - 1 : 0;
                string text = _doc.LineText(line);
                int found = from <= text.Length ? text.IndexOf(pattern, from, comparison) : -1;
                if (found >= 0)
                {
                    MoveToDisplayColumn(line, found + 1, false);
                    MoveToDisplayColumn(line, found + 1 + pattern.Length, true);
                    return true;
                }
            }
            return false;
        }
    }
}
