namespace SYMERIX.EACommon.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SYMERIX.EACommon.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースに対し、
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Diagram ID[{0}] GUID[{1}] に類似した型の、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string EAOBJECTINFO_DIAGRAM_FORMAT {
            get {
                return ResourceManager.GetString("EAOBJECTINFO_DIAGRAM_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた &lt;指定なし&gt; のような文字列を検索します。
        /// </summary>
        internal static string EAOBJECTINFO_ELEMENT_CODEPATH_EMPTY {
            get {
                return ResourceManager.GetString("EAOBJECTINFO_ELEMENT_CODEPATH_EMPTY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Element ID[{0}] SRCFILE[{1}] GUID[{2}] に類似した型の、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string EAOBJECTINFO_ELEMENT_FORMAT {
            get {
                return ResourceManager.GetString("EAOBJECTINFO_ELEMENT_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Package ID[{0}] GUID[{1}] に類似した型の、ローカライズされた文字列を検索します。
        /// </summary>
        internal static string EAOBJECTINFO_PACKAGE_FORMAT {
            get {
                return ResourceManager.GetString("EAOBJECTINFO_PACKAGE_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   選択したコネクターに対象となるコネクターがありません。
        ///シーケンス図かコラボレーション図を選択してください。
        /// に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string ERROR_SELECTCONNECTOR_NOTCONTRAST {
            get {
                return ResourceManager.GetString("ERROR_SELECTCONNECTOR_NOTCONTRAST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   選択したオブジェクトは対象外です。
        ///図、パッケージ、クラス、属性、操作以外を選択していないか確認してください。
        /// に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string ERROR_SELECTOBJECT_NOTCONTRAST {
            get {
                return ResourceManager.GetString("ERROR_SELECTOBJECT_NOTCONTRAST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   何かしら複数が選択された状態です。
        ///どれか一つを選択してください。
        /// に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string ERROR_SOMESELECTION {
            get {
                return ResourceManager.GetString("ERROR_SOMESELECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   警告 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string TITLE_WARNING {
            get {
                return ResourceManager.GetString("TITLE_WARNING", resourceCulture);
            }
        }
    }
}
