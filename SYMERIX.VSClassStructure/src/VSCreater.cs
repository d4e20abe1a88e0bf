/*
 * Builds class-structure nodes (namespaces, classes, attributes and operations) from the Visual
 * Studio code model of a solution item. VSNameSpaceCreater walks a namespace's members and hands
 * each project-located type to VSClassCreater. It gathers the namespace's free variables and
 * functions into one extra class named after the namespace, then recurses into child namespaces.
 * VSClassCreater builds one Class node, fills it by running VSAttributeCreater and
 * VSOperationCreater on the same element, and then recurses into nested classes. Each creater
 * collects results in a flat OutputList that callers merge with AddNodeList or AddList; the
 * namespace and class creaters poll one shared static BackgroundWorker between steps and return
 * false once cancellation is pending.
 */
using System;
using EnvDTE;
using EnvDTE80;
using SYMERIX.ClassStructure;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security.Permissions;
using Microsoft.Win32;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.VCCodeModel;

namespace SYMERIX.VSClassStructure
{
    /// <summary>
    /// Visual Studio Solutioin Exploler のアイテムからクラス構造管理に登録するデータを作成します。
    /// </summary>
    public abstract class VSCreater
    {
        static VSCreater()
        {
        }

        /// <summary>キャンセルも可能にするもの </summary>
        public static BackgroundWorker _backgroundWorker = null; // staticで1つの、クラスを呼び出す前に呼び出し側でセットする

        /// <summary>処理のインプット</summary>
        protected CodeElement _input = null; // byVS

        /// <summary>
        /// 作成情報
        /// </summary>
        protected List<INode> _outputList = new List<INode>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="element"></param>
        public VSCreater(CodeElement element)
        {
            // Only stores the element; nothing is read from it until CreateNodeList or
            // CodeElements runs. A null element is accepted here, and every CreateNodeList
            // override then returns false before touching it.
            this._input = element;
        }

        /// <summary>
        /// 作成したもの
        /// </summary>
        public List<INode> OutputList
        {
            // Returns the live list, so the caller sees later additions and can change its
            // contents. It holds this creater's own nodes, followed by any lists merged in with
            // AddNodeList.
            get { return this._outputList; }
        }

        /// <summary>
        /// 作成メソッド
        /// </summary>
        /// <returns></returns>
        public abstract bool CreateNodeList();

        /// <summary>
        /// _inputのCodeElementsプロパティ
        /// </summary>
        public CodeElements CodeElements
        {
            get
            {
                // Picks the child collection by what the input actually is: a namespace gives its
                // Members, a code model its top-level CodeElements, and anything else (class,
                // struct, enum and so on) its Children. The first match wins, so a namespace never
                // falls through to Children.
                CodeNamespace namespaceCE = _input as CodeNamespace;
                CodeModel modelCE = _input as CodeModel;
                if (namespaceCE != null)
                {
                    return namespaceCE.Members;
                }
                else if (modelCE != null)
                {
                    return modelCE.CodeElements;
                }
                else if (_input != null && _input.Children != null) // ForMultiAggregation指定で呼ばれた時はこっち
                {
                    return _input.Children;
                }
                else
                {
                    // Reached for a null input or one without Children; the CreateNodeList
                    // overrides enumerate this property directly after their own null check on the
                    // input.
                    return null;
                }
            }
        }

        /// <summary>
        /// 別のが作ったリストを共有する
        /// </summary>
        /// <param name="nodeList"></param>
        public void AddNodeList(List<INode> nodeList)
        {
            // Appends each node in order without checking for duplicates. This is how nested class
            // and namespace results are flattened into the parent creater's OutputList.
            foreach (INode node in nodeList)
            {
                this._outputList.Add(node);
            }
        }

        /// <summary>
        /// キャンセルかどうか
        /// </summary>
        /// <returns></returns>
        public static bool IsCancel()
        {
            // With no worker set, the run cannot be cancelled and this returns false. Otherwise it
            // mirrors CancellationPending, which the class and namespace creaters check after each
            // sub-step and answer by returning false.
            return (_backgroundWorker != null && _backgroundWorker.CancellationPending);
        }

    }

    /// <summary>
    /// CodeElemntから、コードのAttribtueの情報を作成します。
    /// </summary>
    public class VSAttributeCreater : VSCreater
    {
        /// <summary>指定Attribiute</summary>
        public static readonly string CONST_NAME = "const ";
        /// <summary>指定Attribiuteの表示フォーマット</summary>
        public static readonly string ATTRIBUTE_NAME_FORMAT = "{0}:{1}{2}";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ce"></param>
        public VSAttributeCreater(CodeElement ce)
            : base(ce)
        {
            // 何もしない
        }

        /// <summary>
        /// 作成
        /// </summary>
        /// <returns></returns>
        public override bool CreateNodeList()
        {
            if (this._input == null) { return false; }
            // Enum members are variables too. For an enum input the const and type parts are left
            // out, so each member shows as just its name, e.g. "Red:".
            bool bNonTypeName = false;
            if (this._input.Kind == vsCMElement.vsCMElementEnum)
            {
                bNonTypeName = true;
            }
            // InputのChildを元にリスト生成
            foreach (CodeElement ce in this.CodeElements)
            {
                // Only variables become attributes. Functions and properties are left to
                // VSOperationCreater, which runs on the same input, and nested types are ignored
                // here.
                switch (ce.Kind)
                {
                    case vsCMElement.vsCMElementVariable:
                        AddAttribute(ce as CodeVariable, bNonTypeName);
                        break;

                    default: // マスト
                        break;
                }
            }
            // True only when at least one variable was found, so VSClassCreater skips merging and
            // sorting an empty list.
            return (this._outputList.Count == 0) ? false : true;
        }

        /// <summary>
        /// 作成する
        /// </summary>
        /// <param name="cv"></param>
        /// <param name="bNonTypeName"></param>
        private void AddAttribute(CodeVariable cv, bool bNonTypeName)
        {
            // IsStatic follows IsShared, and the VS variable itself is kept in Tagobject so the
            // node can be traced back to its code element.
            SYMERIX.ClassStructure.Attribute attribute = new SYMERIX.ClassStructure.Attribute();
            attribute.IsStatic = cv.IsShared;
            attribute.Name = GetAttributeName(cv, bNonTypeName);
            attribute.Tagobject = cv;
            this._outputList.Add(attribute);
        }

        /// <summary>
        /// 作成
        /// </summary>
        /// <param name="cv"></param>
        /// <param name="bNonTypeName"></param>
        /// <returns></returns>
        public static string GetAttributeName(CodeVariable cv, bool bNonTypeName)
        {
            // Fills ATTRIBUTE_NAME_FORMAT as name, const prefix, type. A constant MAX whose type
            // full name is int gives "MAX:const int", and a plain field count of the same type
            // gives "count:int".
            string constName = string.Empty;
            if (cv.IsConstant)
            {
                constName = VSAttributeCreater.CONST_NAME;
            }
            string typeName;
            if (bNonTypeName)
            {
                // Clearing constName here overrides the IsConstant check above, so enum members
                // never carry the const prefix even if the code model reports them as constants.
                constName = string.Empty;
                typeName = string.Empty;
            }
            else
            {
                typeName = cv.Type.AsFullName;
            }
            return String.Format(VSAttributeCreater.ATTRIBUTE_NAME_FORMAT, cv.Name, constName, typeName);
        }
    }

    /// <summary>
    /// VS CodeElementからクラス構造のClass情報を作成する
    /// </summary>
    public class VSClassCreater : VSCreater
    {
        /// <summary>
        /// Enclosing classes, outermost first, whose names prefix this class's name. It is null for
        /// a type created directly under a namespace, which makes GetClassName use the raw name or
        /// a typedef name instead.
        /// </summary>
        private List<CodeElement> _parentList = null;

        /// <summary>名称の区切り文字</summary>
        public const string _parentDelimiter = ".";
        /// <summary>クラスの名前がなかった場合に使用する文字</summary>
        public const string _nameEmptyName = "-"; // あまり使わないで
        /// <summary>ステレオタイプの区切り文字</summary>
        public const string STEREOTYPE_DELIMITER = ",";

        /// <summary>
        /// When false, nested classes are not visited. Only CreateNodeListNotSearchChild clears it,
        /// and that method sets it back to true after its call.
        /// </summary>
        private bool _searchChild = true;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data"></param>
        /// <param name="parentList"></param>
        public VSClassCreater(CodeElement data, List<CodeElement> parentList)
            : base(data)
        {
            this._parentList = parentList;
        }

        /// <summary>
        /// CreateNodeList 子なしで
        /// </summary>
        /// <returns></returns>
        public bool CreateNodeListNotSearchChild()
        {
            // Used for a namespace's own free variables and functions. The nested types were
            // already handled by the caller's loop, so searching children again would emit them
            // twice.
            this._searchChild = false;
            bool ret = this.CreateNodeList();
            this._searchChild = true;
            return ret;
        }

        /// <summary>
        /// 作成メソッド
        /// </summary>
        /// <returns></returns>
        public override bool CreateNodeList()
        {
            if (this._input == null) { return false; }
            string stereoType = string.Empty;

            // Class及び親
            Class classData = new Class();
            // 名前がない場合もあるので
            if (!string.IsNullOrEmpty(_input.Name))
            {
                // The stereotype decides whether this element becomes a class at all: class and
                // namespace give an empty stereotype, while interface, struct, enum and union give
                // their labels.
                stereoType = GetStereoType(_input);
                // GetStereoType returns null for kinds other than class, interface, struct, enum,
                // union or namespace, and such elements produce no node at all.
                if (stereoType == null) { return false; }
                classData.Name = this.GetClassName(this._input.Name);
                classData.Sterotype = stereoType;
                classData.IsAbstract = IsAbstract(_input);
            }
            else
            {
                // An unnamed element gets "-" and keeps the default stereotype and abstract flag.
                // Its kind is never checked, so an unnamed element of any kind still produces a
                // class.
                classData.Name = VSClassCreater._nameEmptyName;
            }
            // Keeps the VS element on the node so it can be traced back to its source.
            classData.Tagobject = _input;

            // Attribute
            VSAttributeCreater attributeCreater = new VSAttributeCreater(_input);
            // Fields of the element become the Attrbute list and are sorted right after merging,
            // so the order does not depend on source order.
            if (attributeCreater.CreateNodeList())
            {
                classData.AddList(attributeCreater.OutputList, classData.Attrbute, true);
                Node.SortAllNodeList(classData.Attrbute, true); // マスト
            }
            attributeCreater = null;

            // キャンセル処理を挟む
            if (VSCreater.IsCancel()) { return false; }

            // Operation
            VSOperationCreater operationCreater = new VSOperationCreater(_input);
            // Functions and properties of the same element fill the Operation list in the same
            // way.
            if (operationCreater.CreateNodeList())
            {
                classData.AddList(operationCreater.OutputList, classData.Operation, true);
                Node.SortAllNodeList(classData.Operation, true); // マスト
            }
            operationCreater = null;

            // ３つのリストの数を見て
            bool isAdd = true;
            // A file-level code model or a namespace with no fields or functions is dropped, so
            // its nested classes can still be emitted without an empty wrapper class.
            if ((_input is CodeModel || _input.Kind == vsCMElement.vsCMElementNamespace) && classData.Attrbute.Count == 0 && classData.Operation.Count == 0)
            {
                isAdd = false;
            }
            if (isAdd)
            {
                // The class node goes first in OutputList, ahead of the nested classes appended
                // below, so callers see an outer class before its nested ones.
                _outputList.Add(classData);
            }
            else
            {
                classData = null;
            }

            // キャンセル処理を挟む
            if (VSCreater.IsCancel()) { return false; }

            // 子供
            if (this._searchChild)
            {
                // Built from the parents plus the current element, and passed to the nested
                // creaters below.
                List<CodeElement> list = new List<CodeElement>();

                // A new list is built per creater by copying the parents and adding this element.
                // Siblings in the loop below all receive this same list, and each child builds its
                // own copy before going one level deeper.
                if (_parentList != null)
                {
                    list.AddRange(_parentList);
                }
                list.Add(_input);
                
                foreach (CodeElement ce in this.CodeElements)
                {
                    // Only nested classes are followed; nested structs, interfaces, enums and
                    // unions inside a class produce no nodes here.
                    switch (ce.Kind)
                    {
                        case vsCMElement.vsCMElementClass:
                            // Nested classes receive the list built above with the current
                            // element added, so their names are prefixed by every enclosing class.
                            VSClassCreater classCreater = new VSClassCreater(ce, list);
                            // The nested creater's whole OutputList, which already holds its own
                            // nested classes, is appended so the result stays flat.
                            if (classCreater.CreateNodeList())
                            {
                                AddNodeList(classCreater.OutputList);
                            }

                            // キャンセル処理を挟む
                            if (VSCreater.IsCancel()) { return false; }

                            break;
                        default: // マスト
                            break;
                    }
                }
            }
            // 作成数が問題
            if (this._outputList.Count == 0)
            {
                // False when nothing was produced, e.g. a namespace with no free members and no
                // nested classes. A cancellation above also returns false even if nodes were
                // already gathered.
                return false;
            }
            return true;
        }

        /// <summary>
        /// クラス名 C++のタイプを名前にするための処理があります。
        /// </summary>
        /// <param name="cName"></param>
        /// <returns></returns>
        public string GetClassName(string cName)
        {
            // Without enclosing classes the raw name is used, with two exceptions: an empty name
            // becomes "-", and a C++ struct, enum or union name may be replaced by a typedef name.
            if (this._parentList == null)
            {
                if (string.IsNullOrEmpty(cName))
                {
                    return _nameEmptyName;
                }
                // 上の階層の情報なしだったら
                if (_input.Kind == vsCMElement.vsCMElementStruct || _input.Kind == vsCMElement.vsCMElementEnum || _input.Kind == vsCMElement.vsCMElementUnion)
                {
                    // Only C++ elements expose the code model's typedefs; elements of other
                    // languages keep cName.
                    VCCodeElement ceVC = _input as VCCodeElement;
                    if (ceVC != null)
                    {
                        // Scans the typedefs in order and returns the first one whose TypeString
                        // is a suffix of cName. With cName "Point" and a typedef whose TypeString
                        // is "Point" and Name is "POINT_T", the result is "POINT_T". Because this
                        // is a suffix test, that typedef would also match "MyPoint".
                        foreach (VCCodeTypedef typedefData in ceVC.CodeModel.Typedefs)
                        {
                            if (cName.EndsWith(typedefData.TypeString))
                            {
                                return typedefData.Name;
                            }
                        }
                    }
                }
                return cName;
            }
            else
            {
                // よくわからないが、条件があいまい
                string ret = string.Empty;
                // Joins every parent name with "." and then appends the name: parents Outer and
                // Mid with cName Inner give "Outer.Mid.Inner". No typedef lookup happens on this
                // path.
                foreach (CodeElement parent in this._parentList)
                {
                    ret += parent.Name;
                    ret += _parentDelimiter;
                }
                ret += cName;
                return ret;
            }
        }

        /// <summary>
        /// クラス、インターフェース、構造体等の種類からステレオタイプを取得する
        /// </summary>
        /// <param name="ce"></param>
        /// <returns></returns>
        public static string GetStereoType(CodeElement ce)
        {
            // Class and namespace share the empty stereotype, so the class built from a
            // namespace's free members looks like an ordinary class.
            switch (ce.Kind)
            {
                case vsCMElement.vsCMElementClass:
                case vsCMElement.vsCMElementNamespace: // 名前空間直下の変数・関数をまとめるクラス
                    return string.Empty;
                case vsCMElement.vsCMElementInterface:
                    return "Interface";
                case vsCMElement.vsCMElementStruct:
                    return "Struct";
                case vsCMElement.vsCMElementEnum:
                    return "Enumeration";
                case vsCMElement.vsCMElementUnion:
                    return "Union";
                default: // マスト
                    return null;
            }
        }

        /// <summary>
        /// クラスの場合だけアブストラックフラグ判定をする
        /// </summary>
        /// <param name="ce"></param>
        /// <returns></returns>
        public static bool IsAbstract(CodeElement ce)
        {
            // The cast is reached only after the kind check; interfaces, structs and every other
            // kind report false.
            if (ce.Kind == vsCMElement.vsCMElementClass)
            {
                return ((CodeClass)ce).IsAbstract;
            }
            return false;
        }

    }

    /// <summary>
    /// VS CodeElementからクラス構造のNameSpace情報を作成する
    /// </summary>
    public class VSNameSpaceCreater : VSCreater
    {
        /// <summary>
        /// Enclosing namespaces used as a name prefix. It is null only for the outermost creater,
        /// and that creater's children receive a list that does not include the outermost element.
        /// </summary>
        private List<CodeElement> _parentList = null;

        /// <summary>名称の区切り文字</summary>
        public static readonly string _parentDelimiter = ".";
        /// <summary>クラスの名前がなかった場合に使用する文字</summary>
        public static readonly string _rootNameSpaceName = "-"; // あまり使われない

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data"></param>
        /// <param name="parentList"></param>
        public VSNameSpaceCreater(CodeElement data, List<CodeElement> parentList)
            : base(data)
        {
            this._parentList = parentList;
        }

        /// <summary>
        /// 作成
        /// </summary>
        /// <returns></returns>
        public override bool CreateNodeList()
        {
            if (this._input == null) { return false; }

            // NameSpace
            NameSpace nameSpaceNode = new NameSpace();
            // The node is kept only if at least one class ends up under it.
            nameSpaceNode.Name = this.GetNameSpaceName(this._input.Name);
            nameSpaceNode.Tagobject = this._input;

            // Class
            VSClassCreater classCreater = null;
            // Each project-located type member goes to a VSClassCreater with no parents.
            // Everything it outputs, nested classes included, is added under this namespace.
            foreach (CodeElement ce in this.CodeElements)
            {
                switch (ce.Kind)
                {
                    case vsCMElement.vsCMElementClass:
                    case vsCMElement.vsCMElementInterface:
                    case vsCMElement.vsCMElementStruct:
                    case vsCMElement.vsCMElementEnum:
                    case vsCMElement.vsCMElementUnion:
                        // Types the code model does not locate in the project are skipped.
                        if (ce.InfoLocation != vsCMInfoLocation.vsCMInfoLocationProject) { continue;}
                        classCreater = new VSClassCreater(ce, null);
                        if (classCreater.CreateNodeList())
                        {
                            nameSpaceNode.AddList(classCreater.OutputList, nameSpaceNode.Class, true);
                        }
                        classCreater = null;

                        // キャンセル処理を挟む
                        if (VSCreater.IsCancel()) { return false; }

                        break;

                    default: // マスト
                        classCreater = null;
                        break;
                }
            }
            // NameSpace下にクラス定義がない場合はVariableAndFunctionな名前空間クラスを入れる
            classCreater = new VSClassCreater(this._input, null); // NullだからNameSpace配下に固めて出てくる
            // Runs the class creater on the namespace itself without child search, so the types
            // handled above are not repeated. It yields at most one class, named after the
            // namespace and holding its free variables and functions, or nothing when there are
            // none.
            if (classCreater.CreateNodeListNotSearchChild()) // 1つしかできないけど
            {
                nameSpaceNode.AddList(classCreater.OutputList, nameSpaceNode.Class, true);
            }
            classCreater = null;

            // A namespace without classes is dropped, but its child namespaces below are still
            // processed and can still produce nodes.
            if (nameSpaceNode.Class.Count == 0)
            {
                nameSpaceNode = null;
            }
            else
            {
                // ここでソートする
                Node.SortAllNodeList(nameSpaceNode.Class, true); // マスト
                // The namespace node enters OutputList ahead of its child namespaces, which are
                // appended after it as flat siblings rather than nested inside it.
                _outputList.Add(nameSpaceNode);
            }
            // Child NamesSpace
            List<CodeElement> parentList = new List<CodeElement>();

            // The outermost creater (null parents) passes an empty list, so its own name is never
            // used as a prefix. With outermost element A, child namespace B is named "B" and B's
            // child C is named "B.C".
            if (this._parentList != null)
            {
                parentList.AddRange(this._parentList);
                parentList.Add(this._input);
            }
            foreach (CodeElement ce in this.CodeElements)
            {
                switch (ce.Kind)
                {
                    case vsCMElement.vsCMElementNamespace:
                        CodeNamespace codeNamespaceData = ce as CodeNamespace;
                        // Empty namespaces are skipped. A namespace is followed only when its
                        // first member (these collections are indexed from 1) is located in the
                        // project; its other members are not checked.
                        if (codeNamespaceData.Members.Count == 0) { continue; }
                        // HelperじゃないNameSpaceのItemがない場合は次のループ
                        if (codeNamespaceData.Members.Item(1).InfoLocation != vsCMInfoLocation.vsCMInfoLocationProject) { continue; }
                        VSNameSpaceCreater nameSpaceCreater = new VSNameSpaceCreater(ce, parentList);
                        // Child namespace results, including all their descendants, are appended
                        // flat to this OutputList.
                        if (nameSpaceCreater.CreateNodeList())
                        {
                            AddNodeList(nameSpaceCreater.OutputList);
                        }
                        nameSpaceCreater = null;

                        // キャンセル処理を挟む
                        if (VSCreater.IsCancel()) { return false; }
                        
                        break;
                    default: // マスト
                        break;
                }
            }
            // 作成数が問題
            if (this._outputList.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// NameSpace名 Convert用に削減
        /// </summary>
        /// <param name="ceName"></param>
        /// <returns></returns>
        public string GetNameSpaceName(string ceName)
        {
            // Only the outermost creater falls back to "-" for an empty name. With a parent list,
            // the result is always the dot-joined parent names plus ceName.
            if (this._parentList == null)
            {
                if (string.IsNullOrEmpty(ceName))
                {
                    return VSNameSpaceCreater._rootNameSpaceName;
                }
                else
                {
                    return ceName;
                }
            }
            string ret = string.Empty;
            foreach (CodeElement parent in this._parentList)
            {
                ret += parent.Name;
                ret += _parentDelimiter;
            }
            ret += ceName;
            return ret;
        }
    }

    /// <summary>
    /// CodeElemntから、コードの操作（関数、プロパティ）の情報を作成します。
    /// </summary>
    public class VSOperationCreater : VSCreater
    {
        /// <summary>Const指定</summary>
        public static readonly string CONST_NAME = "const ";
        /// <summary>プロパティの表示名</summary>
        public static readonly string PROPERTY_NAME = "Property ";
        /// <summary>パラメータの区切り文字</summary>
        public static readonly string PARAMETER_DELIMITER = ",";
        /// <summary>関数の表示フォーマット</summary>
        public static readonly string OPERATION_NAME_FORMAT = "{0}({1}):{2}";
        /// <summary>属性、パラメータの表示フォーマット</summary>
        public static readonly string OPERATION_PARAMETER_NAME_FORMAT = "{0}:{1}";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data"></param>
        public VSOperationCreater(CodeElement data) : base(data)
        {
            // なにもなし
        }

        /// <summary>
        /// 作成
        /// </summary>
        /// <returns></returns>
        public override bool CreateNodeList()
        {
            if (this._input == null) { return false; }
            // InputのChildを元にリスト生成
            foreach (CodeElement ce in this.CodeElements)
            {
                // Functions and properties become operations; variables are left to
                // VSAttributeCreater and all other kinds are ignored.
                switch (ce.Kind)
                {
                    case vsCMElement.vsCMElementFunction:
                        AddOperation(ce as CodeFunction);
                        break;

                    case vsCMElement.vsCMElementProperty:
                        AddProperty(ce as CodeProperty);
                        break;

                    default: // マスト
                        break;
                }
            }
            return (this._outputList.Count == 0) ? false : true;
        }

        /// <summary>
        /// 作成する
        /// </summary>
        /// <param name="cp"></param>
        private void AddProperty(CodeProperty cp)
        {
            // Properties are marked by the "Property " stereotype and named like "Count():int" for
            // a property Count whose type full name is int. Only the stereotype and name are set
            // for them.
            Operation oper = new Operation();
            oper.Sterotype = PROPERTY_NAME;
            oper.Name = GetPropertyName(cp);
            this._outputList.Add(oper);
        }

        /// <summary>
        /// 作成する
        /// </summary>
        /// <param name="cf"></param>
        private void AddOperation(CodeFunction cf)
        {
            Operation oper = new Operation();
            // 抽象（実装が必要な）関数だけをアブストラクトにする
            oper.IsAbstract = cf.MustImplement;
            // IsShared maps to static, and the function is kept in Tagobject so the node leads
            // back to its code element.
            oper.IsStatic = cf.IsShared;
            oper.Name = GetFunctionName(cf);
            oper.Tagobject = cf;
            this._outputList.Add(oper);
        }

        /// <summary>
        /// 操作名 Getter
        /// </summary>
        /// <param name="ce"></param>
        /// <returns></returns>
        public static string GetOperationName(CodeElement ce)
        {
            // Produces the same display text the nodes get for functions and properties, and an
            // empty string for variables and every other kind.
            switch(ce.Kind)
            {
                case vsCMElement.vsCMElementFunction:
                    return GetFunctionName(ce as CodeFunction);
                case vsCMElement.vsCMElementProperty:
                    return GetPropertyName(ce as CodeProperty);
                case vsCMElement.vsCMElementVariable:
                default: // マスト
                    return string.Empty;
            }
        }

        /// <summary>
        /// プロパティ名 これはフォーマットがいる
        /// </summary>
        /// <param name="cp"></param>
        /// <returns></returns>
        public static string GetPropertyName(CodeProperty cp)
        {
            // Appends "()" to the property name before formatting, so it reads like a call
            // followed by its type.
            return String.Format(OPERATION_PARAMETER_NAME_FORMAT, cp.Name + "()", cp.Type.AsFullName);
        }

        /// <summary>
        /// 関数名 これはフォーマットがいる
        /// </summary>
        /// <param name="cf"></param>
        /// <returns></returns>
        public static string GetFunctionName(CodeFunction cf)
        {
            // A function Add with parameters a and b of type int that returns int gives
            // "Add(a:int,b:int):int"; a function without parameters gives "Name():type".
            return String.Format(
                OPERATION_NAME_FORMAT,
                cf.Name,
                // 関数のパラメータ部の表示
                GetUMLFuncionParameter(cf.Parameters),
                cf.Type.AsFullName
            );
        }

        /// <summary>
        /// Function名 パラメータ部作成メソッド
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static string GetUMLFuncionParameter(CodeElements parameters)
        {
            string ret = string.Empty;
            int paramCount = 0;
            // Elements that are not CodeParameter are skipped and not counted, so the delimiter
            // only separates real parameters. The separator is a bare comma with no space, and an
            // empty collection gives an empty string.
            foreach (CodeElement ce in parameters)
            {
                CodeParameter cp = ce as CodeParameter;
                if (cp != null)
                {
                    if (paramCount > 0)
                    {
                        ret += PARAMETER_DELIMITER;
                    }
                    ret += String.Format(OPERATION_PARAMETER_NAME_FORMAT, cp.Name, cp.Type.AsFullName); // 型
                    paramCount++;
                }
            }
            return ret;
        }
    }
}
