/*
 * Turns the user's current EA selection, taken from the project tree or from a diagram, into an
 * EALinkData record holding a link key, names and the target object. SelectObject must run first:
 * it stores the chosen object and its type on the singleton, or warns and returns false.
 * GetEALinkData then dispatches on that stored object to the GetTMLinkData overloads. These build
 * keys from a one-letter type code plus a GUID or a source file path. The attribute and method
 * overloads reuse the class overload and record the member in _attmethodObject, which
 * GetSelectObjectName reads afterwards.
 */
using System;
using System.Linq;
using EA;

namespace SYMERIX.EACommon
{
    // EA連携情報データクラス
    public class EALinkData
    {
        //　リンク名
        public string   _linkKeyName;

        // リンクEAクラスオブジェクト名
        public string _linkClassName = string.Empty;
    
        // リンクアトリビュート／オペレーション名
        public string   _linkAttributeMethod    = string.Empty;

        // リンクEAオブジェクト
        public object _linkTargetEAObject       = null;
    }

    // EA情報作成クラス
    public class EALinkController
    {
        //ツールのメインメニュー
        public const string MENULOCATION_MAIN = "MainMenu";
        //ツリー上ののメニュー
        public const string MENULOCATION_TREEVIEW = "TreeView";
        //図のメニュー
        public const string MENULOCATION_DIAGRAM = "Diagram";

        // 受け入れられるコネクターのタイプ配列
        public static string[] _TARGET_CONNECTOR_TYPE_ARY = {
            "Sequence",
            "Collaboration"
            };

        // ステレオタイプの先頭に付加する文字列
        public const string STEROTYPE_DELIMITER = ",";

        /// <summary>
        /// Name of the connector tagged value whose value is resolved as a method GUID. A connector
        /// carrying a valid one links to that operation instead of to its supplier class.
        /// </summary>
        public const string _OPERATION_GUID = "operation_guid";     // Connectorの操作（Method） GUID

        // singleton.
        #region シングルトン
        public static EALinkController Instance { get { return _instance; } }
        /// <summary>
        /// Created once, when the class is first used. SelectObject stores its results on this
        /// shared instance, so later GetEALinkData, GetSelectObjectGUID and GetSelectObjectName
        /// calls see the last selection made through it.
        /// </summary>
        private static readonly EALinkController _instance = new EALinkController();
        #endregion

        // 選択オブジェクト
        private object _selectObject = null;

        // 選択オブジェクトタイプ
        private EA.ObjectType _selectObjectType = EA.ObjectType.otNone;

        // アトリビュート,メソッドフラグ
        private object _attmethodObject = null;

        //　GUID定義に使用する文字
        private const string _GUID_DIAGRAM_TYPE = "d";
        /// <summary>
        /// GetTMLinkData puts these codes in front of link keys, and GetSelectObjectGUID passes
        /// them as the second format argument.
        /// </summary>
        private const string _GUID_CLASS_TYPE   = "e";
        private const string _GUID_PACKAGE_TYPE = "p";
        private const string _GUID_ATTRIBUTE_TYPE = "a";
        private const string _GUID_OPPERATION_TYPE = "m";

        /// <summary>
        /// Used in place of the class code when a class's link key is built from its generated
        /// source file path rather than its GUID.
        /// </summary>
        private const string _SRCFILENAME_TYPE  = "f";

        //　データを作成するのに使用するフォーマット
        private const string    _DATA_FORMAT                  = "{{{0}}}";

        // ステレオタイプ文字列使用時のフォーマット
        private const string _NAME_STEREOTYPE_FORMAT = "<{0}>";

        /// <summary>
        /// クラスとアトリビュートを区切るのに使用する区切り文字
        /// </summary>
        public const char   _CLASS_CHILD_SEPARATOR        = '.';

        /// <summary>
        /// 選択しているオブジェクトから依存関係を調べる
        /// </summary>
        /// <param name="repository">選択オブジェクトの所属するリポジトリを設定</param>
        /// <param name="activeTreeView">ツリービューから選択している場合はtrue</param>
        public bool SelectObject(EA.Repository repository, bool activeTreeView)
        {
            //モジュールメニューかコネクターメニューかで情報取得パスが違う
            if (activeTreeView)
            {
                //モジュールメニュー
                return SelectObjectFromTreeView(repository);
            }
            else
            {
                //コネクタメニュー
                return SelectObjectFromDiagram(repository);
            }
        }

        /// <summary>
        /// 選択オブジェクトからリンクに関する情報を作成する
        /// </summary>
        public EALinkData GetEALinkData(EA.Repository repository, int tmlinkProcIndex, bool addaptLocalPath)
        {
            // Nothing has been selected yet, or the last SelectObject call rejected the selection
            // and cleared this field.
            if (null == _selectObject)
                return null;

            EALinkData tlink_data = null;

            if ((_selectObject is EA.Diagram) == true)
            {
                tlink_data = GetTMLinkData((EA.Diagram)_selectObject);
            }
            else if ((_selectObject is EA.Package) == true)
            {
                tlink_data = GetTMLinkData((EA.Package)_selectObject);
            }
            else if (_selectObject is EA.Element)
            {
                // A class chosen in the tree can have one of its attributes or operations as EA's
                // context item. That member then becomes the link target; otherwise the class
                // itself is used.
                EA.ObjectType     contextType = repository.GetContextItemType();
                object  contextObject = repository.GetContextObject();

                switch(contextType)
                {
                    // typeの切り替えはEAの仕様によるもの
                    case ObjectType.otAttribute:
                        tlink_data = GetTMLinkData(repository, (EA.Attribute)contextObject, tmlinkProcIndex, addaptLocalPath);
                        break;

                    case ObjectType.otMethod:
                        tlink_data = GetTMLinkData(repository, (EA.Method)contextObject, tmlinkProcIndex, addaptLocalPath);
                        break;

                    default:
                        tlink_data = GetTMLinkData(repository, (EA.Element)_selectObject, tmlinkProcIndex, addaptLocalPath);
                        break;
                }
            }
            else if ((_selectObject is EA.Attribute) == true)
            {
                // コネクタから参照している場合
                tlink_data = GetTMLinkData(repository, (EA.Attribute)_selectObject, tmlinkProcIndex, addaptLocalPath);
            }
            else if ((_selectObject is EA.Method) == true)
            {
                // コネクタから参照している場合
                tlink_data = GetTMLinkData(repository, (EA.Method)_selectObject, tmlinkProcIndex, addaptLocalPath);
            }
            else if ((_selectObject is EA.Connector) == true)
            {
                // Only Sequence or Collaboration connectors can be stored here, because
                // SelectObjectFromDiagram refuses every other connector type.
                tlink_data = GetTMLinkData(repository, (EA.Connector)_selectObject, tmlinkProcIndex, addaptLocalPath);
            }

            if (null == tlink_data)
                return null;

            return tlink_data;
        }

        /// <summary>
        /// 完全なクラス名称を作成する
        /// </summary>
        public string GetClassFullName(EA.Repository repository, EA.Element elm)
        {
            // A null element gives an empty name rather than an exception.
            if (null == elm)
                return string.Empty;

            string  workname = elm.Name;
            EA.Element  laelm;
            // Walks up the chain of parent elements by ID until ParentID is 0, putting each
            // parent's name and a dot in front. Example: Inner, whose parent Outer has ParentID 0,
            // gives Outer.Inner.
            int         parentId = elm.ParentID;
            //  パッケージの名前取得
            while (0 != parentId)
            {
                laelm = repository.GetElementByID(parentId);
                workname = laelm.Name + _CLASS_CHILD_SEPARATOR + workname;
                parentId = laelm.ParentID;
            }

            return workname;
        }

        // guidFormat内には選択したオブジェクトのGUIDを当てはめるためのフォーマットを準備しておくこと
        public string GetSelectObjectGUID(string guidFormat)
        {
            // guidFormat receives the GUID as {0} and the type code as {1}. Example: with format
            // {1}{0}, an element whose GUID is {G} gives e{G}.
            string typeCode = string.Empty;
            string id = string.Empty;
            // Switches on the stored type, not on the object. A connector picked on a diagram, or
            // no selection, falls to the default and gives an empty string.
            switch (_selectObjectType)
            {
                case EA.ObjectType.otPackage:
                    typeCode = _GUID_PACKAGE_TYPE;
                    EA.Package pack = (EA.Package)_selectObject;
                    id = pack.PackageGUID;
                    break;

                case EA.ObjectType.otElement:
                    typeCode = _GUID_CLASS_TYPE;
                    EA.Element elm = (EA.Element)_selectObject;
                    id = elm.ElementGUID;
                    break;

                case EA.ObjectType.otDiagram:
                    typeCode = _GUID_DIAGRAM_TYPE;
                    EA.Diagram diag = (EA.Diagram)_selectObject;
                    id = diag.DiagramGUID;
                    break;

                case EA.ObjectType.otAttribute:
                    typeCode = _GUID_ATTRIBUTE_TYPE;
                    EA.Attribute att = (EA.Attribute)_selectObject;
                    id = att.AttributeGUID;
                    break;

                case EA.ObjectType.otMethod:
                    typeCode = _GUID_OPPERATION_TYPE;
                    EA.Method method = (EA.Method)_selectObject;
                    id = method.MethodGUID;
                    break;

                default:
                    return string.Empty;
            }

            return string.Format(guidFormat, id, typeCode);
        }

        // 選択されているオブジェクトの名前を取得する
        public string GetSelectObjectName(EA.Repository repository, bool addStereotype, bool addStereotypeTail)
        {
            string type = string.Empty;
            string name = string.Empty;
            // Rebuilds the link data with index 0 and local-path expansion on. This also sets or
            // clears _attmethodObject, which is read below.
            EALinkData data = GetEALinkData(repository, 0, false);
            if (data != null)
            {
                // The branch depends on the target object GetTMLinkData stored. For a connector
                // that is the supplier element, so an operation linked through a connector is
                // shown by the element branch.
                if (data._linkTargetEAObject is EA.Diagram)
                {
                    EA.Diagram laDiag = (EA.Diagram)data._linkTargetEAObject;
                    // Diagram labels join type and stereotype with a comma; for example, Logical
                    // and x give Logical,x. Without a stereotype, only the type is used.
                    if (string.IsNullOrEmpty(laDiag.Stereotype))
                    {
                        type = laDiag.Type;
                    }
                    else
                    {
                        type = laDiag.Type + STEROTYPE_DELIMITER + laDiag.Stereotype;
                    }
                    name = laDiag.Name;
                }
                else if (data._linkTargetEAObject is EA.Package)
                {
                    EA.Package laPack = (EA.Package)data._linkTargetEAObject;
                    type = laPack.StereotypeEx;
                    name = laPack.Name;
                }
                else if (data._linkTargetEAObject is EA.Element)
                {
                    // _attmethodObject is null when the class itself is the target. _linkClassName
                    // is filled only when the class has a generated file; otherwise it is null.
                    if (_attmethodObject == null)
                    {
                        EA.Element laElement = (EA.Element)data._linkTargetEAObject;
                        type = laElement.Stereotype;
                        name = data._linkClassName;
                    }

                    // When an attribute or method was the target, its stereotype and the member
                    // label built by GetTMLinkData replace the class values.
                    if (_attmethodObject is EA.Attribute)
                    {
                        EA.Attribute laAttribute = (EA.Attribute)_attmethodObject;
                        type = laAttribute.Stereotype;
                        name = data._linkAttributeMethod;
                    }
                    else if (_attmethodObject is EA.Method)
                    {
                        EA.Method laMethod = (EA.Method)_attmethodObject;
                        type = laMethod.Stereotype;
                        name = data._linkAttributeMethod;
                    }
                }


                // Example: type entity and name Foo give <entity>Foo, or Foo<entity> when
                // addStereotypeTail is true. With addStereotype false the result is just Foo. An
                // empty type is left unwrapped.
                if (!addStereotype)
                {
                    type = string.Empty;

                }
                else if(!string.IsNullOrEmpty(type))
                {
                    type = string.Format(_NAME_STEREOTYPE_FORMAT, type);
                }

                if (!addStereotypeTail)
                {
                    name = type + name;
                }
                else
                {
                    name = name + type;
                }
            }

            // Empty when nothing is selected or no link data could be built.
            return name;
        }

        /// <summary>
        /// Formats a short description of a diagram, package or element from the localized resource
        /// templates. Any other object, and null, give an empty string.
        /// </summary>
        public static string GetEAObjectInfo(object obj)
        {
            if (obj == null)
                return string.Empty;

            if(obj is EA.Diagram)
            {
                EA.Diagram laDiag = (EA.Diagram)obj;
                return string.Format(Properties.Resources.EAOBJECTINFO_DIAGRAM_FORMAT, laDiag.Name, laDiag.DiagramGUID);

            }
            else if(obj is EA.Package)
            {
                EA.Package laPack = (EA.Package)obj;
                return string.Format(Properties.Resources.EAOBJECTINFO_PACKAGE_FORMAT, laPack.Name, laPack.PackageGUID);

            }
            else if(obj is EA.Element)
            {
                EA.Element laElement = (EA.Element)obj;
                string laPath;
                // An element with no generated file shows the resource placeholder instead of a
                // blank path.
                if(string.IsNullOrEmpty(laElement.Genfile))
                {
                    laPath = Properties.Resources.EAOBJECTINFO_ELEMENT_CODEPATH_EMPTY;
                }
                else
                {
                    laPath = laElement.Genfile;
                }
                return string.Format(Properties.Resources.EAOBJECTINFO_ELEMENT_FORMAT, laElement.Name, laPath, laElement.ElementGUID);
            }

            return string.Empty;
        }

        #region private

        /// <summary>
        /// Clears the stored selection first, so every false return leaves _selectObject null. The
        /// type stays otNone, except for a selected element whose kind is refused.
        /// </summary>
        private bool SelectObjectFromDiagram(EA.Repository repository)
        {
            _selectObject = null;
            _selectObjectType = ObjectType.otNone;

            // The host process's main window is the owner of the warning boxes below.
            IntPtr target_window = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            EA.Diagram diag = repository.GetCurrentDiagram();
            EA.Collection col = diag.SelectedObjects;
            // Zero selected objects means the diagram itself or one connector is chosen, and
            // exactly one means a single element. Any larger count is refused with a warning.
            switch (col.Count)
            {
                case 0: // 図が選択された場合
                    EA.Connector elinkobj = diag.SelectedConnector;
                    if (null == elinkobj)
                    {
                        _selectObject = diag;
                        _selectObjectType = EA.ObjectType.otDiagram;
                    }
                    else
                    {
                        #region コネクターが選択されていた場合

                        // 対象のコネクターが選択されている状態ならリンク情報を作成する
                        bool bFind = false;
                        // Compares the connector type exactly, with case sensitivity, against each
                        // accepted type.
                        foreach (string aTargetConnectorType in _TARGET_CONNECTOR_TYPE_ARY)
                        {
                            if (elinkobj.Type.Equals(aTargetConnectorType))
                            {
                                bFind = true;
                                break;
                            }
                        }
                        if (bFind)
                        {
                            _selectObject = elinkobj;
                            _selectObjectType = ObjectType.otConnector;
                        }
                        else
                        {
                            SYMERIX.Common.MSGBox.Show(target_window, SYMERIX.EACommon.Properties.Resources.ERROR_SELECTCONNECTOR_NOTCONTRAST, SYMERIX.EACommon.Properties.Resources.TITLE_WARNING, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                            return false;
                        }

                        #endregion
                    }
                    break;
                case 1: // オブジェクトが選択された場合
                    // The count is exactly 1 here, so index 0 is the only selected object.
                    EA.DiagramObject diagobj = col.GetAt(0);
                    // A diagram object holds only an element ID, so the repository element is
                    // fetched to check its kind.
                    EA.Element elm = repository.GetElementByID(diagobj.ElementID);
                    switch (elm.ObjectType)
                    {
                        case ObjectType.otElement:  // クラス図はオブジェクトが選択された場合なので、ここのルートには入る
                        case ObjectType.otPackage:
                            _selectObject = elm;
                            _selectObjectType = elm.ObjectType;
                            break;

                        default:
                            SYMERIX.Common.MSGBox.Show(target_window, SYMERIX.EACommon.Properties.Resources.ERROR_SELECTOBJECT_NOTCONTRAST, SYMERIX.EACommon.Properties.Resources.TITLE_WARNING, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                            return false;
                    }
                    break;
                default:
                    SYMERIX.Common.MSGBox.Show(target_window, SYMERIX.EACommon.Properties.Resources.ERROR_SOMESELECTION, SYMERIX.EACommon.Properties.Resources.TITLE_WARNING, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return false;
            }

            return true;

        }

        private bool SelectObjectFromTreeView(EA.Repository repository)
        {
            _selectObject = null;

            IntPtr target_window = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            object selectedItem = null;
            // EA reports the kind of the tree selection and hands the item back through the out
            // parameter. Only elements, packages, diagrams, attributes and methods are kept.
            _selectObjectType = repository.GetTreeSelectedItem(out selectedItem);
            switch (_selectObjectType)
            {
                case EA.ObjectType.otElement:
                case EA.ObjectType.otPackage:
                case EA.ObjectType.otDiagram:
                case EA.ObjectType.otAttribute:
                case EA.ObjectType.otMethod:
                    // The item is kept as returned. An attribute or method chosen in the tree is
                    // therefore handled later by its own GetTMLinkData overload, not through the
                    // context item.
                    _selectObject = selectedItem;
                    break;
                default:
                    _selectObject = null;
                    _selectObjectType = EA.ObjectType.otNone;

                    SYMERIX.Common.MSGBox.Show(target_window, SYMERIX.EACommon.Properties.Resources.ERROR_SELECTOBJECT_NOTCONTRAST, SYMERIX.EACommon.Properties.Resources.TITLE_WARNING, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return false;
            }
            return true;
        }


        // Diagram文字列を作成する
        private EALinkData GetTMLinkData(EA.Diagram diag)
        {
            // Clears any member left by an earlier attribute or method lookup, so
            // GetSelectObjectName treats the diagram as the target.
            _attmethodObject = null;

            EALinkData  ltmlink_data = new EALinkData();

            //　名称データ作成
            ltmlink_data._linkKeyName = _GUID_DIAGRAM_TYPE + diag.DiagramGUID;
            // The key is d followed directly by the diagram GUID, with no added braces, and no
            // class name applies.
            ltmlink_data._linkClassName = null;
            ltmlink_data._linkTargetEAObject = diag;

            return ltmlink_data;
        }

        // Package文字列を作成する
        private EALinkData GetTMLinkData(EA.Package pkg)
        {
            // As with diagrams, the member is cleared, and the key is p followed directly by the
            // package GUID.
            _attmethodObject = null;
            
            EALinkData  ltmlink_data = new EALinkData();

            // 名称データ作成
            ltmlink_data._linkKeyName = _GUID_PACKAGE_TYPE + pkg.PackageGUID;
            ltmlink_data._linkClassName = null;
            ltmlink_data._linkTargetEAObject = pkg;

            return ltmlink_data;
        }

        // Class文字列を作成する
        private EALinkData GetTMLinkData(EA.Repository repository, EA.Element elm, int tmlinkProcIndex, bool addaptLocalPath)
        {
            // The attribute and method overloads call this overload first and set the member
            // afterwards, so this clearing must come before theirs.
            _attmethodObject = null;

            EALinkData  ltmlink_data = new EALinkData();

            // ClassifierIDがある場合は参照のためそれを調べる
            if(0 < elm.ClassifierID)
            {
                // A positive ClassifierID marks an instance; its classifier class is linked
                // instead of the instance.
                elm = repository.GetElementByID(elm.ClassifierID);
            }

            // クラスの情報を返す
            if (false == string.IsNullOrEmpty(elm.Genfile) && (0 == tmlinkProcIndex))
            {
                // Only index 0 with a non-empty generated file gives a file key. Example: Genfile
                // %SRC%\a.cs, with SRC listed as C:\work, gives f{C:\work\a.cs} when
                // addaptLocalPath is false and f{%SRC%\a.cs} when it is true.
                ltmlink_data._linkKeyName = _SRCFILENAME_TYPE;
                string srcFilePath = elm.Genfile;
                if (!addaptLocalPath)
                {
                    srcFilePath = EALocalPath.GetLocalPathAddaptFileName(elm.Genfile);
                }
                ltmlink_data._linkKeyName += string.Format(_DATA_FORMAT, srcFilePath);
                // The full dotted class name is kept only for file keys; GetSelectObjectName uses
                // it as the class label.
                ltmlink_data._linkClassName = GetClassFullName(repository, elm);
                ltmlink_data._linkTargetEAObject = elm;
            }
            else
            {
                // Otherwise the key is e plus the element GUID, wrapped in one more pair of braces
                // by _DATA_FORMAT, and the class name stays null.
                ltmlink_data._linkKeyName = _GUID_CLASS_TYPE + string.Format(_DATA_FORMAT, elm.ElementGUID);
                ltmlink_data._linkClassName = null;
                ltmlink_data._linkTargetEAObject = elm;
            }

            return ltmlink_data;
        }

        // Attribute文字列を作成する
        private EALinkData GetTMLinkData(EA.Repository repository, EA.Attribute att, int tmlinkProcIndex, bool addaptLocalPath)
        {
            // アトリビュート時の名前描画のためにEA属性値を保持する
            EA.Element elm = repository.GetElementByID(att.ParentID);
            // Builds the owning class's link first. That call clears _attmethodObject, so the
            // attribute can only be stored after it.
            EALinkData ltmlink_data = GetTMLinkData(repository, elm, tmlinkProcIndex, addaptLocalPath);
            ltmlink_data._linkAttributeMethod = EAAttributeProc.GetAttributeName(att);
            _attmethodObject = att;
            return ltmlink_data;
        }

        // Operation文字列を作成する
        private EALinkData GetTMLinkData(EA.Repository repository, EA.Method eam, int tmlinkProcIndex, bool addaptLocalPath)
        {
            // オペレーション時の名前描画のためにEA属性値を保持する
            EA.Element elm = repository.GetElementByID(eam.ParentID);
            // Same order as the attribute overload: first the owning class's link, then the
            // signature from EAOperationProc, then the stored method.
            EALinkData ltmlink_data = GetTMLinkData(repository, elm, tmlinkProcIndex, addaptLocalPath);
            ltmlink_data._linkAttributeMethod = EAOperationProc.GetOperationFullName(eam);
            _attmethodObject = eam;

            return ltmlink_data;
        }

        // Connector文字列を作成する
        private EALinkData GetTMLinkData(EA.Repository repository, EA.Connector con, int tmlinkProcIndex, bool addaptLocalPath)
        {
            // Cleared up front; the method overload chosen below sets it again when an operation
            // is linked.
            _attmethodObject = null;
        
            //　接続先のクラス取得
            EA.Element elm = repository.GetElementByID(con.SupplierID);
            // SupplierID is the connector's target end. When no element is found there, an empty
            // EALinkData with a null key and target is returned.
            if (null != elm)
            {
                // 選択されているコネクターが何に対して接続しているかを見て、処理を変更させる
                Method targetMethod = null;
                EA.Collection tvCol = con.TaggedValues;
                // Scans the connector's tagged values for the operation GUID. A matching name
                // whose GUID resolves to no method is passed over, and the scan continues.
                foreach (EA.ConnectorTag tv in tvCol)
                {
                    if (tv.Name.Equals(_OPERATION_GUID))
                    {
                        targetMethod = repository.GetMethodByGuid(tv.Value);
                        if (null != targetMethod)
                        {
                            break;
                        }
                    }
                }
                // Without a resolvable operation the link points at the supplier class; otherwise
                // it goes through the method overload to that operation.
                if (null == targetMethod)
                {
                    return GetTMLinkData(repository, elm, tmlinkProcIndex, addaptLocalPath);

                }
                else
                {
                    return GetTMLinkData(repository, targetMethod, tmlinkProcIndex, addaptLocalPath);
                }
            }
            else
            {
                return new EALinkData();
            }

        }

        #endregion
    }
}
