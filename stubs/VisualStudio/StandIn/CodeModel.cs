// Stand-in: Visual Studio のコードモデル（FileCodeModel, CodeElement…）の代役。C# のソースを Roslyn で解析し、
// 名前空間・型・フィールド・メソッド・プロパティ・引数をその位置と型とともに返す。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EnvDTE;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace VisualStudioStandIn
{
    /// <summary>CodeElements: 1 から数える要素の集まり。Parent は持ち主（要素かファイルのコードモデル）</summary>
    public class CodeElementsStandIn : StandInObject
    {
        public override Type[] Faces { get { return new[] { typeof(CodeElements) }; } }

        internal readonly List<CodeElementStandIn> _list = new List<CodeElementStandIn>();
        internal StandInObject _parent;

        public object Parent { get { return _parent == null ? null : _parent.Face; } }
        public int Count { get { return _list.Count; } }

        public IEnumerator GetEnumerator()
        {
            return _list.Select(e => e.Face).ToList().GetEnumerator();
        }

        public CodeElementStandIn Item(object index)
        {
            if (index is string) return _list.FirstOrDefault(e => e.Name == (string)index);
            return _list[Convert.ToInt32(index) - 1];
        }
    }

    /// <summary>FileCodeModel: 一つのファイルの最上位の要素</summary>
    public class FileCodeModelStandIn : StandInObject
    {
        public override Type[] Faces { get { return new[] { typeof(FileCodeModel) }; } }

        internal readonly ProjectItemStandIn _item;
        internal readonly SyntaxTree _tree;
        internal readonly SemanticModel _model;
        public CodeElementsStandIn CodeElements { get; private set; }

        internal FileCodeModelStandIn(ProjectItemStandIn item, SyntaxTree tree, SemanticModel model)
        {
            _item = item;
            _tree = tree;
            _model = model;
            CodeElements = Elements(this, ((CompilationUnitSyntax)tree.GetRoot()).Members);
        }

        public ProjectItemStandIn Parent { get { return _item; } }

        internal CodeElementsStandIn Elements(StandInObject parent, IEnumerable<SyntaxNode> nodes)
        {
            CodeElementsStandIn elements = new CodeElementsStandIn { _parent = parent };
            foreach (SyntaxNode node in nodes)
            {
                if (node is FieldDeclarationSyntax)
                {
                    foreach (VariableDeclaratorSyntax v in ((FieldDeclarationSyntax)node).Declaration.Variables)
                        elements._list.Add(new CodeElementStandIn(this, elements, vsCMElement.vsCMElementVariable, node, v));
                    continue;
                }
                // Events, delegates, using directives and attributes are dropped here. Visual
                // Studio's C# code model lists them as elements of their own kinds, such as
                // vsCMElementEvent, vsCMElementDelegate and vsCMElementImportStmt.
                vsCMElement? kind =
                    node is NamespaceDeclarationSyntax ? vsCMElement.vsCMElementNamespace :
                    node is ClassDeclarationSyntax ? vsCMElement.vsCMElementClass :
                    node is StructDeclarationSyntax ? vsCMElement.vsCMElementStruct :
                    node is InterfaceDeclarationSyntax ? vsCMElement.vsCMElementInterface :
                    node is EnumDeclarationSyntax ? vsCMElement.vsCMElementEnum :
                    node is EnumMemberDeclarationSyntax ? vsCMElement.vsCMElementVariable :
                    node is BaseMethodDeclarationSyntax ? vsCMElement.vsCMElementFunction :
                    node is BasePropertyDeclarationSyntax && !(node is EventDeclarationSyntax) ? vsCMElement.vsCMElementProperty :
                    node is ParameterSyntax ? vsCMElement.vsCMElementParameter : (vsCMElement?)null;
                if (kind != null) elements._list.Add(new CodeElementStandIn(this, elements, kind.Value, node, node));
            }
            return elements;
        }

        /// <summary>すべての要素（入れ子を含む）</summary>
        internal IEnumerable<CodeElementStandIn> All(CodeElementsStandIn elements = null)
        {
            foreach (CodeElementStandIn e in (elements ?? CodeElements)._list)
            {
                yield return e;
                foreach (CodeElementStandIn child in All(e.Children)) yield return child;
            }
        }

        /// <summary>位置を含む、指定の種類の最も内側の要素（なければ null）</summary>
        internal CodeElementStandIn ElementAt(int position, vsCMElement kind)
        {
            return All().Where(e => e.Kind == kind && e._node.Span.Start <= position && position <= e._node.Span.End)
                .OrderBy(e => e._node.Span.Length).FirstOrDefault();
        }
    }

    /// <summary>CodeElement とその種類のインターフェース（CodeClass, CodeFunction, CodeVariable…）</summary>
    public class CodeElementStandIn : StandInObject
    {
        readonly FileCodeModelStandIn _file;
        internal readonly SyntaxNode _node;
        readonly SyntaxNode _nameNode;
        readonly ISymbol _symbol;

        public vsCMElement Kind { get; private set; }
        public CodeElementsStandIn Collection { get; private set; }
        public CodeElementsStandIn Children { get; private set; }

        internal CodeElementStandIn(FileCodeModelStandIn file, CodeElementsStandIn collection, vsCMElement kind, SyntaxNode node, SyntaxNode nameNode)
        {
            _file = file;
            Collection = collection;
            Kind = kind;
            _node = node;
            _nameNode = nameNode;
            _symbol = file._model.GetDeclaredSymbol(nameNode);
            IEnumerable<SyntaxNode> children =
                node is NamespaceDeclarationSyntax ? ((NamespaceDeclarationSyntax)node).Members :
                node is TypeDeclarationSyntax ? ((TypeDeclarationSyntax)node).Members :
                node is EnumDeclarationSyntax ? ((EnumDeclarationSyntax)node).Members :
                node is BaseMethodDeclarationSyntax ? ((BaseMethodDeclarationSyntax)node).ParameterList.Parameters :
                Enumerable.Empty<SyntaxNode>();
            Children = file.Elements(this, children.Cast<SyntaxNode>());
        }

        public override Type[] Faces
        {
            get
            {
                Type face =
                    Kind == vsCMElement.vsCMElementNamespace ? typeof(CodeNamespace) :
                    Kind == vsCMElement.vsCMElementClass ? typeof(CodeClass) :
                    Kind == vsCMElement.vsCMElementStruct ? typeof(CodeStruct) :
                    Kind == vsCMElement.vsCMElementInterface ? typeof(CodeInterface) :
                    Kind == vsCMElement.vsCMElementEnum ? typeof(CodeEnum) :
                    Kind == vsCMElement.vsCMElementFunction ? typeof(CodeFunction) :
                    Kind == vsCMElement.vsCMElementProperty ? typeof(CodeProperty) :
                    Kind == vsCMElement.vsCMElementParameter ? typeof(CodeParameter) : typeof(CodeVariable);
                return new[] { typeof(CodeElement), face };
            }
        }

        public string Name
        {
            get
            {
                if (_node is NamespaceDeclarationSyntax) return ((NamespaceDeclarationSyntax)_node).Name.ToString();
                if (_node is IndexerDeclarationSyntax) return "this";
                return _symbol is IMethodSymbol && ((IMethodSymbol)_symbol).MethodKind == MethodKind.Constructor
                    ? _symbol.ContainingType.Name : _symbol.Name;
            }
        }

        public string FullName { get { return _symbol.ToDisplayString(); } }
        public CodeElementsStandIn Members { get { return Children; } }
        public CodeElementsStandIn Parameters { get { return Children; } }
        public object Parent { get { return Collection.Parent; } }
        public vsCMInfoLocation InfoLocation { get { return vsCMInfoLocation.vsCMInfoLocationProject; } }
        public ProjectItemStandIn ProjectItem { get { return _file._item; } }
        public bool IsShared { get { return _symbol.IsStatic; } }
        public bool IsConstant { get { return _symbol is IFieldSymbol && ((IFieldSymbol)_symbol).IsConst; } }
        public bool IsAbstract { get { return _symbol.IsAbstract; } }
        public bool MustImplement { get { return _symbol.IsAbstract; } }

        public bool IsOverloaded
        {
            get { return _symbol.ContainingType.GetMembers(_symbol.Name).OfType<IMethodSymbol>().Count() > 1; }
        }

        public TypeRefStandIn Type
        {
            get
            {
                ITypeSymbol type =
                    _symbol is IFieldSymbol ? (((IFieldSymbol)_symbol).HasConstantValue && _symbol.ContainingType.TypeKind == TypeKind.Enum
                        ? _symbol.ContainingType : ((IFieldSymbol)_symbol).Type) :
                    _symbol is IMethodSymbol ? ((IMethodSymbol)_symbol).ReturnType :
                    _symbol is IPropertySymbol ? ((IPropertySymbol)_symbol).Type :
                    _symbol is IParameterSymbol ? ((IParameterSymbol)_symbol).Type : null;
                return type == null ? null : new TypeRefStandIn(type);
            }
        }

        public PointStandIn StartPoint { get { return GetStartPoint(vsCMPart.vsCMPartWholeWithAttributes); } }
        public PointStandIn EndPoint { get { return GetEndPoint(vsCMPart.vsCMPartWholeWithAttributes); } }

        /// <summary>要素の始まり。vsCMPartName は名前の位置、ほかは宣言全体（属性を含む）の先頭</summary>
        public PointStandIn GetStartPoint(vsCMPart part)
        {
            // Only vsCMPartName is honoured. Other parts, such as vsCMPartBody or vsCMPartHeader,
            // all fall back to the start of the whole node. In Visual Studio, each part has its
            // own start point.
            int position = part == vsCMPart.vsCMPartName && _symbol != null && _symbol.Locations.Length > 0
                ? _symbol.Locations[0].SourceSpan.Start : _node.SpanStart;
            return PointStandIn.At(_file._item, _file._tree, position);
        }

        public PointStandIn GetEndPoint(vsCMPart part)
        {
            // The part argument is ignored, and the end of the whole declaration is always
            // returned. In Visual Studio, GetEndPoint gives the end of the requested part, so
            // vsCMPartName ends after the identifier.
            return PointStandIn.At(_file._item, _file._tree, _node.Span.End);
        }
    }

    /// <summary>CodeTypeRef: AsString は C# の書き方（int）、AsFullName は完全名（System.Int32）</summary>
    public class TypeRefStandIn : StandInObject
    {
        static readonly SymbolDisplayFormat FullFormat =
            SymbolDisplayFormat.CSharpErrorMessageFormat.WithMiscellaneousOptions(SymbolDisplayMiscellaneousOptions.None);

        public override Type[] Faces { get { return new[] { typeof(CodeTypeRef) }; } }

        readonly ITypeSymbol _type;

        internal TypeRefStandIn(ITypeSymbol type)
        {
            _type = type;
        }

        public string AsString { get { return _type.ToDisplayString(); } }
        public string AsFullName { get { return _type.ToDisplayString(FullFormat); } }
    }

    /// <summary>ソリューションの C# ファイルをまとめた Roslyn のコンパイル（型名の解決と参照の検索に使う）</summary>
    public class SourceSet
    {
        readonly Dictionary<ProjectItemStandIn, SyntaxTree> _trees = new Dictionary<ProjectItemStandIn, SyntaxTree>();
        CSharpCompilation _compilation;

        internal SourceSet(IEnumerable<ProjectItemStandIn> items)
        {
            foreach (ProjectItemStandIn item in items.Where(i => i.IsCSharp))
                _trees[item] = CSharpSyntaxTree.ParseText(System.IO.File.ReadAllText(item.Path), path: item.Path);
            // Only the assemblies holding object, Uri and Enumerable are referenced. Types from
            // any other library stay unresolved in the semantic model. Visual Studio binds against
            // every reference of the project.
            _compilation = CSharpCompilation.Create("StandIn", _trees.Values,
                new[] { typeof(object), typeof(Uri), typeof(Enumerable) }.Select(t => MetadataReference.CreateFromFile(t.Assembly.Location)),
                new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
        }

        internal FileCodeModelStandIn CodeModel(ProjectItemStandIn item)
        {
            SyntaxTree tree;
            return _trees.TryGetValue(item, out tree) ? new FileCodeModelStandIn(item, tree, _compilation.GetSemanticModel(tree)) : null;
        }

        /// <summary>すべての参照の検索: 位置にあるシンボルの定義と参照（定義が先、あとはファイルと位置の順）</summary>
        internal List<SymbolEntry> FindAllReferences(ProjectItemStandIn item, int line, int column)
        {
            List<SymbolEntry> entries = new List<SymbolEntry>();
            SyntaxTree tree;
            if (!_trees.TryGetValue(item, out tree)) return entries;
            SemanticModel model = _compilation.GetSemanticModel(tree);
            Microsoft.CodeAnalysis.Text.TextLineCollection lines = tree.GetText().Lines;
            if (line < 1 || line > lines.Count) return entries;
            SyntaxToken token = tree.GetRoot().FindToken(Math.Min(lines[line - 1].Start + column - 1, lines[line - 1].End));
            if (!token.IsKind(SyntaxKind.IdentifierToken)) return entries;
            ISymbol symbol = model.GetDeclaredSymbol(token.Parent) ?? model.GetSymbolInfo(token.Parent).Symbol;
            if (symbol == null) return entries;
            symbol = symbol.OriginalDefinition;
            foreach (Location location in symbol.Locations.Where(l => l.IsInSource))
                entries.Add(Entry(location.SourceTree, location.SourceSpan.Start, true));
            foreach (KeyValuePair<ProjectItemStandIn, SyntaxTree> pair in _trees.OrderBy(p => p.Key.Path, StringComparer.Ordinal))
            {
                SemanticModel m = _compilation.GetSemanticModel(pair.Value);
                // Only plain identifier names are scanned. A use written as a generic name such as
                // List<int>, or a constructor reached through new, is not reported here. Visual
                // Studio's Find All References lists those uses as well.
                foreach (IdentifierNameSyntax name in pair.Value.GetRoot().DescendantNodes().OfType<IdentifierNameSyntax>())
                {
                    ISymbol s = m.GetSymbolInfo(name).Symbol;
                    if (s != null && SymbolEqualityComparer.Default.Equals(s.OriginalDefinition, symbol))
                        entries.Add(Entry(pair.Value, name.SpanStart, false));
                }
            }
            return entries;
        }

        static SymbolEntry Entry(SyntaxTree tree, int position, bool definition)
        {
            Microsoft.CodeAnalysis.Text.TextLine line = tree.GetText().Lines.GetLineFromPosition(position);
            return new SymbolEntry
            {
                Path = tree.FilePath, Line = line.LineNumber + 1, Column = position - line.Start + 1,
                Text = line.ToString().Trim(), IsDefinition = definition
            };
        }
    }

    /// <summary>シンボルの検索結果の一行</summary>
    public class SymbolEntry
    {
        public string Path;
        public int Line;
        public int Column;
        public string Text;
        public bool IsDefinition;

        /// <summary>結果ウィンドウに表示され、Edit.Copy で写される形: "file - (line,col) : text"</summary>
        public override string ToString()
        {
            return string.Format("{0} - ({1},{2}) : {3}", Path, Line, Column, Text);
        }
    }
}
