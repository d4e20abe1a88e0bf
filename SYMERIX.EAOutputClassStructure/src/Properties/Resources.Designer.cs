namespace SYMERIX.EAOutputClassStructure.Properties {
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
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SYMERIX.EAOutputClassStructure.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての資料検索の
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
        ///   {0} に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string ERROR_EXCEPTION {
            get {
                return ResourceManager.GetString("ERROR_EXCEPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   モジュール群が設定されていません。操作を中止します。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string ERROR_NOMODULEPACKAGE {
            get {
                return ResourceManager.GetString("ERROR_NOMODULEPACKAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   要素の出力に失敗しました に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string ERROR_OUTPUT_CLIPBOARD {
            get {
                return ResourceManager.GetString("ERROR_OUTPUT_CLIPBOARD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   出力処理に失敗しました。
        ///
        ///出力ファイルは使用されています(&quot;{0}&quot;) に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string ERROR_OUTPUTFILE {
            get {
                return ResourceManager.GetString("ERROR_OUTPUTFILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   モジュール以外のパッケージが選択されています。操作を中止します。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string ERROR_SELECTOTHERPACKAG {
            get {
                return ResourceManager.GetString("ERROR_SELECTOTHERPACKAG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   モジュール群を選択してください。操作を中止します。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string ERROR_SELECTPACKAGES {
            get {
                return ResourceManager.GetString("ERROR_SELECTPACKAGES", resourceCulture);
            }
        }
        
        /// <summary>
        ///    に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string NONNAMESUBPACKAGE_TAG_DESCRIPTION {
            get {
                return ResourceManager.GetString("NONNAMESUBPACKAGE_TAG_DESCRIPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パッケージ：空名のときに出力を停止 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string NONNAMESUBPACKAGE_TAG_NAME {
            get {
                return ResourceManager.GetString("NONNAMESUBPACKAGE_TAG_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   情報の出力に成功しました。
        ///
        ///出力にかかった時間は{0}秒です。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string SUCCESS {
            get {
                return ResourceManager.GetString("SUCCESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   エラー に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string TITLE_ERROR {
            get {
                return ResourceManager.GetString("TITLE_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   処理完了 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string TITLE_INFORAMTION {
            get {
                return ResourceManager.GetString("TITLE_INFORAMTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///    に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string UNLOADPACKAGE_TAG_DESCRIPTION {
            get {
                return ResourceManager.GetString("UNLOADPACKAGE_TAG_DESCRIPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   対象フォルダ配下の出力停止 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string UNLOADPACKAGE_TAG_NAME {
            get {
                return ResourceManager.GetString("UNLOADPACKAGE_TAG_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///    に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string UNLOADPACKAGEELEMENT_TAG_DESCRIPTION {
            get {
                return ResourceManager.GetString("UNLOADPACKAGEELEMENT_TAG_DESCRIPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   非ディレクトリ扱いフォルダ配下要素 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string UNLOADPACKAGEELEMENT_TAG_NAME {
            get {
                return ResourceManager.GetString("UNLOADPACKAGEELEMENT_TAG_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///    に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string UNLOADSUBPACKAGE_TAG_DESCRIPTION {
            get {
                return ResourceManager.GetString("UNLOADSUBPACKAGE_TAG_DESCRIPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   下位フォルダの出力停止 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string UNLOADSUBPACKAGE_TAG_NAME {
            get {
                return ResourceManager.GetString("UNLOADSUBPACKAGE_TAG_NAME", resourceCulture);
            }
        }
    }
}
