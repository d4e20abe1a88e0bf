/*
 * Holds the add-in's user-scoped settings in one shared synchronized instance reached through
 * Default. Each typed property reads and writes the base indexer under its own name and casts the
 * stored object to its type. Defaults come from DefaultSettingValue strings; the three settings
 * without one are created by their getter on first read. Windows change values in memory, and
 * Save, which first rewrites every value, writes them to storage.
 */
using System.Collections.Generic;
using System.Configuration;
using SYMERIX.XDDPExcelAddin.TM;

namespace SYMERIX.XDDPExcelAddin.Properties
{
    /// <summary>
    /// アドインのユーザー設定
    /// </summary>
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Created once, on first use of the class; Synchronized returns a wrapper that locks
        /// around indexer access, and every caller of Default shares this object, so a value set in
        /// one window is seen in others before any save.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// 全設定の値を設定し直してから保存する（Monoは既定値のままの設定を空の値で保存するため）
        /// </summary>
        public override void Save()
        {
            // Walks every declared setting, including those never assigned.
            foreach (SettingsProperty property in Properties)
            {
                // Writing each value back through the indexer marks it as changed and no longer
                // the default, so base.Save writes it out too.
                this[property.Name] = this[property.Name];
            }
            base.Save();
        }

        /// <summary>TMセル名</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("TM")]
        public string ENV_SETTING_TMNAME
        {
            // The indexer key must match the property name, because the base class registers each
            // setting under that name and looks it up by it.
            get { return ((string)(this["ENV_SETTING_TMNAME"])); }
            // Assignment changes only the shared in-memory value; storage is written when Save
            // runs.
            set { this["ENV_SETTING_TMNAME"] = value; }
        }

        /// <summary>GUID行セル名</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("GUID")]
        public string ENV_SETTING_LINK_CELLNAME
        {
            // With no stored user value, the indexer returns the DefaultSettingValue converted to
            // the property type, here the string GUID.
            get { return ((string)(this["ENV_SETTING_LINK_CELLNAME"])); }
            set { this["ENV_SETTING_LINK_CELLNAME"] = value; }
        }

        /// <summary>選択範囲表セル名</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("SELECTTABLE")]
        public string ENV_SETTING_TMSELECTTABLENAME
        {
            get { return ((string)(this["ENV_SETTING_TMSELECTTABLENAME"])); }
            set { this["ENV_SETTING_TMSELECTTABLENAME"] = value; }
        }

        /// <summary>参照行セル名</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("REF")]
        public string ENV_SETTING_REF_CELLNAME
        {
            get { return ((string)(this["ENV_SETTING_REF_CELLNAME"])); }
            set { this["ENV_SETTING_REF_CELLNAME"] = value; }
        }

        /// <summary>検索条件表セル名</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("SEARCHCONDITIONTABLE")]
        public string ENV_SETTING_TMSEARCHCONDITONTABLENAME
        {
            get { return ((string)(this["ENV_SETTING_TMSEARCHCONDITONTABLENAME"])); }
            set { this["ENV_SETTING_TMSEARCHCONDITONTABLENAME"] = value; }
        }

        /// <summary>モデルプロジェクト表セル名</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("MIXDDPTMLINK")]
        public string ENV_SETTING_LINK_PROJECTCELLNAME
        {
            get { return ((string)(this["ENV_SETTING_LINK_PROJECTCELLNAME"])); }
            set { this["ENV_SETTING_LINK_PROJECTCELLNAME"] = value; }
        }

        /// <summary>ソースパス表セル名</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("MIXDDPSOMELINKTABLE")]
        public string ENV_SETTING_LINK_SOMEPROJECT_CELLNAME
        {
            get { return ((string)(this["ENV_SETTING_LINK_SOMEPROJECT_CELLNAME"])); }
            set { this["ENV_SETTING_LINK_SOMEPROJECT_CELLNAME"] = value; }
        }

        /// <summary>TM範囲指定セル名</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("MIXDDPTMRANGE")]
        public string ENV_SETTING_TMRANGENAME
        {
            get { return ((string)(this["ENV_SETTING_TMRANGENAME"])); }
            set { this["ENV_SETTING_TMRANGENAME"] = value; }
        }

        /// <summary>CSV読込みの文字コード</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("utf-8")]
        public string ENV_SETTING_LOADENCORDING
        {
            // An encoding name kept as a string, default utf-8, not an Encoding object.
            get { return ((string)(this["ENV_SETTING_LOADENCORDING"])); }
            set { this["ENV_SETTING_LOADENCORDING"] = value; }
        }

        /// <summary>フォルダー取込みのファイルフィルター</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string ENV_SETTING_IMPORTFOLDER_FILTERNAME
        {
            // This and the two folder import filters below default to an empty string.
            get { return ((string)(this["ENV_SETTING_IMPORTFOLDER_FILTERNAME"])); }
            set { this["ENV_SETTING_IMPORTFOLDER_FILTERNAME"] = value; }
        }

        /// <summary>フォルダー取込みのファイル除外フィルター</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string ENV_SETTING_IMPORTFOLDER_EXCLUSIVENAME
        {
            get { return ((string)(this["ENV_SETTING_IMPORTFOLDER_EXCLUSIVENAME"])); }
            set { this["ENV_SETTING_IMPORTFOLDER_EXCLUSIVENAME"] = value; }
        }

        /// <summary>フォルダー取込みのフォルダー除外フィルター</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string ENV_SETTING_IMPORTFOLDER_FILTERFOLDERNAME
        {
            get { return ((string)(this["ENV_SETTING_IMPORTFOLDER_FILTERFOLDERNAME"])); }
            set { this["ENV_SETTING_IMPORTFOLDER_FILTERFOLDERNAME"] = value; }
        }

        /// <summary>リンク先プロジェクト（直接指定）</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string ENV_SETTING_LINK_PROJECT_NAMEURL
        {
            get { return ((string)(this["ENV_SETTING_LINK_PROJECT_NAMEURL"])); }
            set { this["ENV_SETTING_LINK_PROJECT_NAMEURL"] = value; }
        }

        /// <summary>任意実行形式の実行ファイル</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string ENV_SETTING_LINKAEXE_EXEFILENAME
        {
            // EnvironmentExeLinkWnd shows this in its first text box and writes the box's text
            // back here on OK.
            get { return ((string)(this["ENV_SETTING_LINKAEXE_EXEFILENAME"])); }
            set { this["ENV_SETTING_LINKAEXE_EXEFILENAME"] = value; }
        }

        /// <summary>任意実行形式のパラメーター（リンク先の種別 EXELINKPARAMETER_TYPE の順）</summary>
        [UserScopedSetting()]
        public string[] ENV_SETTING_LINKAEXE_PARAMETERDATA
        {
            get
            {
                // No DefaultSettingValue is given, so the value starts out null and is created
                // here on the first read.
                if (this["ENV_SETTING_LINKAEXE_PARAMETERDATA"] == null)
                {
                    // Five entries, one per link target type in the order of
                    // EnvironmentExeLinkWnd's combo box, each the placeholder %FILENAME% in double
                    // quotes.
                    this["ENV_SETTING_LINKAEXE_PARAMETERDATA"] = new string[] { "\"%FILENAME%\"", "\"%FILENAME%\"", "\"%FILENAME%\"", "\"%FILENAME%\"", "\"%FILENAME%\"" };
                }
                // The array is stored before it is returned, so later reads get the same object
                // and changes to its entries change the setting.
                return ((string[])(this["ENV_SETTING_LINKAEXE_PARAMETERDATA"]));
            }
            // EnvironmentExeLinkWnd assigns a whole edited copy here on OK instead of changing
            // entries in place.
            set { this["ENV_SETTING_LINKAEXE_PARAMETERDATA"] = value; }
        }

        /// <summary>選択列に挿入</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool ENV_SETTING_SELCOLINS
        {
            // The default strings False and True are converted to bool, and the cast unboxes the
            // stored value.
            get { return ((bool)(this["ENV_SETTING_SELCOLINS"])); }
            set { this["ENV_SETTING_SELCOLINS"] = value; }
        }

        /// <summary>新規列を追加</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool ENV_SETTING_ADDNEWCOL
        {
            // Defaults to True, while ENV_SETTING_SELCOLINS above defaults to False.
            get { return ((bool)(this["ENV_SETTING_ADDNEWCOL"])); }
            set { this["ENV_SETTING_ADDNEWCOL"] = value; }
        }

        /// <summary>構造体に新規操作列を追加</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool ENV_SETTING_ADDNEWCOL_STRUCT_OP
        {
            get { return ((bool)(this["ENV_SETTING_ADDNEWCOL_STRUCT_OP"])); }
            set { this["ENV_SETTING_ADDNEWCOL_STRUCT_OP"] = value; }
        }

        /// <summary>メンバーの存在を示す列を追加</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool ENV_SETTING_CHECKANDINSERTEXISTCOLUMN
        {
            get { return ((bool)(this["ENV_SETTING_CHECKANDINSERTEXISTCOLUMN"])); }
            set { this["ENV_SETTING_CHECKANDINSERTEXISTCOLUMN"] = value; }
        }

        /// <summary>属性を読込む</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool ENV_SETTING_LOADATTR
        {
            get { return ((bool)(this["ENV_SETTING_LOADATTR"])); }
            set { this["ENV_SETTING_LOADATTR"] = value; }
        }

        /// <summary>操作を読込む</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool ENV_SETTING_LOADOP
        {
            get { return ((bool)(this["ENV_SETTING_LOADOP"])); }
            set { this["ENV_SETTING_LOADOP"] = value; }
        }

        /// <summary>文字飾りを設定</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool ENV_SETTING_SETTEXTFONT
        {
            get { return ((bool)(this["ENV_SETTING_SETTEXTFONT"])); }
            set { this["ENV_SETTING_SETTEXTFONT"] = value; }
        }

        /// <summary>挿入前にシートを複製</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool ENV_SETTING_SHEETBACKUP
        {
            get { return ((bool)(this["ENV_SETTING_SHEETBACKUP"])); }
            set { this["ENV_SETTING_SHEETBACKUP"] = value; }
        }

        /// <summary>ステレオタイプで並べ替え</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool ENV_SETTING_SORT_STEREOTYPE
        {
            get { return ((bool)(this["ENV_SETTING_SORT_STEREOTYPE"])); }
            set { this["ENV_SETTING_SORT_STEREOTYPE"] = value; }
        }

        /// <summary>ステレオタイプを名前の後ろに付ける</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool ENV_SETTING_STEREOTYPE_TAIL
        {
            get { return ((bool)(this["ENV_SETTING_STEREOTYPE_TAIL"])); }
            set { this["ENV_SETTING_STEREOTYPE_TAIL"] = value; }
        }

        /// <summary>フォルダー取込みでファイル名を出力</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool ENV_SETTING_IMPORTFOLDER_OUTPUTFILENAME
        {
            get { return ((bool)(this["ENV_SETTING_IMPORTFOLDER_OUTPUTFILENAME"])); }
            set { this["ENV_SETTING_IMPORTFOLDER_OUTPUTFILENAME"] = value; }
        }

        /// <summary>選択範囲の選択を保存</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool ENV_SETTING_TMSELECT_SAVEINDEX
        {
            get { return ((bool)(this["ENV_SETTING_TMSELECT_SAVEINDEX"])); }
            set { this["ENV_SETTING_TMSELECT_SAVEINDEX"] = value; }
        }

        /// <summary>検索条件の選択を保存</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool ENV_SETTING_TMSEACHCONDITION_SAVEINDEX
        {
            get { return ((bool)(this["ENV_SETTING_TMSEACHCONDITION_SAVEINDEX"])); }
            set { this["ENV_SETTING_TMSEACHCONDITION_SAVEINDEX"] = value; }
        }

        /// <summary>参照行選択時に親を表示</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool ENV_SETTING_REF_TMPICKUP_SHOWPARENT
        {
            get { return ((bool)(this["ENV_SETTING_REF_TMPICKUP_SHOWPARENT"])); }
            set { this["ENV_SETTING_REF_TMPICKUP_SHOWPARENT"] = value; }
        }

        /// <summary>プロジェクトをセルから取得</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool ENV_SETTING_LINK_PROJECT_USECELLNAME
        {
            get { return ((bool)(this["ENV_SETTING_LINK_PROJECT_USECELLNAME"])); }
            set { this["ENV_SETTING_LINK_PROJECT_USECELLNAME"] = value; }
        }

        /// <summary>プロジェクトを開いてリンク</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool ENV_SETTING_LINK_PROJECTOPEN
        {
            get { return ((bool)(this["ENV_SETTING_LINK_PROJECTOPEN"])); }
            set { this["ENV_SETTING_LINK_PROJECTOPEN"] = value; }
        }

        /// <summary>同じプロジェクトを開いているツールを前面に</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool ENV_SETTING_LINK_ACTIVATESOMEPROJECT
        {
            get { return ((bool)(this["ENV_SETTING_LINK_ACTIVATESOMEPROJECT"])); }
            set { this["ENV_SETTING_LINK_ACTIVATESOMEPROJECT"] = value; }
        }

        /// <summary>他アプリからのリンクを受け付ける</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool ENV_SETTING_LINK_OTHERAPP_ACCEPT
        {
            get { return ((bool)(this["ENV_SETTING_LINK_OTHERAPP_ACCEPT"])); }
            set { this["ENV_SETTING_LINK_OTHERAPP_ACCEPT"] = value; }
        }

        /// <summary>同じファイルを開いているVSを前面に</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool ENV_SETTING_LINKVS_ACTIVATESOMEVS
        {
            // This and the two settings below are loaded into and written back from
            // EnvironmentVSLinkWnd's check boxes.
            get { return ((bool)(this["ENV_SETTING_LINKVS_ACTIVATESOMEVS"])); }
            set { this["ENV_SETTING_LINKVS_ACTIVATESOMEVS"] = value; }
        }

        /// <summary>見つからないときに警告を表示</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool ENV_SETTING_LINKVS_SHOWWARNING_DONTFINDMSG
        {
            get { return ((bool)(this["ENV_SETTING_LINKVS_SHOWWARNING_DONTFINDMSG"])); }
            set { this["ENV_SETTING_LINKVS_SHOWWARNING_DONTFINDMSG"] = value; }
        }

        /// <summary>参照検索後にドキュメントを元に戻す</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool ENV_SETTING_REF_BEFOREDOCUMENTSTATE
        {
            get { return ((bool)(this["ENV_SETTING_REF_BEFOREDOCUMENTSTATE"])); }
            set { this["ENV_SETTING_REF_BEFOREDOCUMENTSTATE"] = value; }
        }

        /// <summary>モデルツール</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("1")]
        public int ENV_SETTING_LINK_MODELTOOLINDEX
        {
            // Stored as int, so the default string 1 is parsed to the number 1;
            // ENV_SETTING_LINK_SRCTOOLINDEX below has the same default.
            get { return ((int)(this["ENV_SETTING_LINK_MODELTOOLINDEX"])); }
            set { this["ENV_SETTING_LINK_MODELTOOLINDEX"] = value; }
        }

        /// <summary>ソースツール</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("1")]
        public int ENV_SETTING_LINK_SRCTOOLINDEX
        {
            get { return ((int)(this["ENV_SETTING_LINK_SRCTOOLINDEX"])); }
            set { this["ENV_SETTING_LINK_SRCTOOLINDEX"] = value; }
        }

        /// <summary>VSで見つからないときの動作</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("0")]
        public int ENV_SETTING_LINKVS_DONTFIND_ACTION_INDEX
        {
            // Index of EnvironmentVSLinkWnd's combo box items, 0 確認する, 1 開く and 2 何もしない, so the
            // default 0 selects the first.
            get { return ((int)(this["ENV_SETTING_LINKVS_DONTFIND_ACTION_INDEX"])); }
            set { this["ENV_SETTING_LINKVS_DONTFIND_ACTION_INDEX"] = value; }
        }

        /// <summary>参照関連の背景色</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("LightPink")]
        public global::System.Drawing.Color ENV_SETTING_REF_RELEATION_BG_COLOR
        {
            // The default string LightPink is turned into the named color by the Color type
            // converter.
            get { return ((global::System.Drawing.Color)(this["ENV_SETTING_REF_RELEATION_BG_COLOR"])); }
            set { this["ENV_SETTING_REF_RELEATION_BG_COLOR"] = value; }
        }

        /// <summary>このプロセスのIPCアプリポート名</summary>
        [UserScopedSetting()]
        [DefaultSettingValue("MIXDDPExcel")]
        public string EAAccsessMutexName
        {
            get { return ((string)(this["EAAccsessMutexName"])); }
            set { this["EAAccsessMutexName"] = value; }
        }

        /// <summary>ローカルパス一覧</summary>
        [UserScopedSetting()]
        public LocalPassList ENV_SETTING_LOCALPASS_DATA
        {
            get
            {
                // Created empty on first read because no default is given; since it is stored,
                // callers can change its _list in place.
                if (this["ENV_SETTING_LOCALPASS_DATA"] == null)
                {
                    this["ENV_SETTING_LOCALPASS_DATA"] = new LocalPassList();
                }
                return ((LocalPassList)(this["ENV_SETTING_LOCALPASS_DATA"]));
            }
            // Stores the given object itself, so later changes to it change this setting.
            set { this["ENV_SETTING_LOCALPASS_DATA"] = value; }
        }

        /// <summary>TM挿入列の種別ごとの文字飾り設定</summary>
        [UserScopedSetting()]
        public List<TMColumnSettingItem> ColumnSettingsList
        {
            get
            {
                // On first read the list comes from LoadSettingsInfo.GetIntialColumnSettingList
                // and is stored, so later reads return that same list.
                if (this["ColumnSettingsList"] == null)
                {
                    this["ColumnSettingsList"] = LoadSettingsInfo.GetIntialColumnSettingList();
                }
                return ((List<TMColumnSettingItem>)(this["ColumnSettingsList"]));
            }
            set { this["ColumnSettingsList"] = value; }
        }
    }
}
