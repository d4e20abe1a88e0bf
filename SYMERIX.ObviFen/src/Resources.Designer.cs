namespace SYMERIX.ObviFen {
    /// <summary>
    ///   指定された型の、ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直してください。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MI.ObviFen.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての​​リソース検索の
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
        
        internal static string ERROR_BADSELECTITEM {
            get {
                return ResourceManager.GetString("ERROR_BADSELECTITEM", resourceCulture);
            }
        }
        
        internal static string ERROR_EXCEPTION {
            get {
                return ResourceManager.GetString("ERROR_EXCEPTION", resourceCulture);
            }
        }
        
        internal static string ERROR_MULTISELECT {
            get {
                return ResourceManager.GetString("ERROR_MULTISELECT", resourceCulture);
            }
        }
        
        internal static string ERROR_NO_EA {
            get {
                return ResourceManager.GetString("ERROR_NO_EA", resourceCulture);
            }
        }
        
        internal static string ERROR_NO_KEYWORD_FORMAT {
            get {
                return ResourceManager.GetString("ERROR_NO_KEYWORD_FORMAT", resourceCulture);
            }
        }
        
        internal static string ERROR_NO_KEYWORD_FORMAT1 {
            get {
                return ResourceManager.GetString("ERROR_NO_KEYWORD_FORMAT1", resourceCulture);
            }
        }
        
        internal static string ERROR_NO_KEYWORD_REFLINK_FORMAT {
            get {
                return ResourceManager.GetString("ERROR_NO_KEYWORD_REFLINK_FORMAT", resourceCulture);
            }
        }
        
        internal static string ERROR_NO_XDDPEXCEL {
            get {
                return ResourceManager.GetString("ERROR_NO_XDDPEXCEL", resourceCulture);
            }
        }
        
        internal static string ERROR_NOSELECT_SOLUTIONEXPROLERER {
            get {
                return ResourceManager.GetString("ERROR_NOSELECT_SOLUTIONEXPROLERER", resourceCulture);
            }
        }
        
        internal static string ERROR_NOSELECT_SOLUTIONEXPROLERER1 {
            get {
                return ResourceManager.GetString("ERROR_NOSELECT_SOLUTIONEXPROLERER1", resourceCulture);
            }
        }
        
        internal static string ERROR_NOSYMBOLRESULTS {
            get {
                return ResourceManager.GetString("ERROR_NOSYMBOLRESULTS", resourceCulture);
            }
        }
        
        internal static string MSG_VSLINK_DONTFIND_WARNING_FORMAT {
            get {
                return ResourceManager.GetString("MSG_VSLINK_DONTFIND_WARNING_FORMAT", resourceCulture);
            }
        }
        
        internal static string TITLE_WARNING {
            get {
                return ResourceManager.GetString("TITLE_WARNING", resourceCulture);
            }
        }
    }
}
