/*
 * Builds a settings dialog at run time from a table of setting names and labels. Each name is
 * looked up in the user settings and shown as a check box for bool values or a text box otherwise,
 * and the control is given that name. Pressing OK runs Apply, which writes every check box and
 * text box back into the settings by control name; Cancel writes nothing. Apply does not save the
 * settings.
 */
using System;
using System.Windows.Forms;
using SYMERIX.EAOutputClassStructure.Properties;

namespace SYMERIX.EAOutputClassStructure
{
    /// <summary>
    /// 出力設定画面：各コントロールの名前は編集する設定の名前。OKで設定に書き込む（保存はEA_Disconnect）
    /// </summary>
    public class EnvironmentWnd : Form
    {
        /// <summary>
        /// Each row is a setting name followed by its label. The names must match properties of
        /// Settings, because the constructor reads them and Apply writes them by that string.
        /// </summary>
        private static readonly string[,] _items = {
            { "ENV_SETTING_UNLOADPACKAGE_ENABLE", "対象フォルダ配下の出力停止" }, { "ENV_SETTING_UNLOADPACKAGE_TAG", "　タグ" },
            { "ENV_SETTING_UNLOADSUBPACKAGE_ENABLE", "下位フォルダの出力停止" }, { "ENV_SETTING_UNLOADSUBPACKAGE_TAG", "　タグ" },
            { "ENV_SETTING_NONNAMESUBPACKAGE_ENABLE", "下位フォルダを名前なしで出力" }, { "ENV_SETTING_NONNAMESUBPACKAGE_TAG", "　タグ" },
            { "ENV_SETTING_UNLOADPACKAGEELEMENT_ENABLE", "フォルダ配下要素の出力停止" }, { "ENV_SETTING_UNLOADPACKAGEELEMENT_TAG", "　タグ" },
            { "ENV_SETTING_OUTPUTGUID_PACKAGE", "GUID出力：パッケージ" }, { "ENV_SETTING_OUTPUTGUID_CLASS", "GUID出力：クラス" },
            { "ENV_SETTING_OUTPUTGUID_ATTRIBUTE", "GUID出力：属性" }, { "ENV_SETTING_OUTPUTGUID_METHOD", "GUID出力：操作" },
            { "ENV_SETTING_OUTPUTGUID_DIAGRAM", "GUID出力：ダイアグラム" }, { "ENV_SETTING_OUTPUTGUID_DIAGRAMPKG", "GUID出力：ダイアグラムのパッケージ" },
            { "ENV_SETTING_OUTPUTSRCFILENAME", "ソースファイル名を出力" }, { "ENV_SETTING_OUTPUTSRCFILENAME_LOCALPATH", "　ローカルパスのまま出力" },
            { "ENV_SETTING_OUTPUTDIAGRAMTYPE", "ダイアグラムの種類を出力" }, { "ENV_SETTING_DIAGRAMNAMEINCLUDEELEMNT", "ダイアグラム名に要素名を含める" },
            { "ENV_SETTING_DIAGRAM_PKGDELIMITER", "ダイアグラム：パッケージの区切り（{0}：書式）" }, { "ENV_SETTING_DIAGRAM_ELMENTDELIMITER", "ダイアグラム：要素の区切り（{0}：書式）" },
            { "ENV_SETTING_CLIPBOARD_GUID_FORMAT", "クリップボード：GUIDの書式（{0}：GUID、{1}：種類）" },
            { "ENV_SETTING_CLIPBOARD_NAME_STAREOTYPE", "クリップボード：名前にステレオタイプを付ける" }, { "ENV_SETTING_CLIPBOARD_NAME_STAREOTYPE_TAILE", "　ステレオタイプを後ろに付ける" },
        };

        private readonly TableLayoutPanel _table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };

        public EnvironmentWnd()
        {
            Text = "出力設定";
            Width = 560;
            Height = 720;
            for (int i = 0; i < _items.GetLength(0); i++)
            {
                string name = _items[i, 0];
                object value = Settings.Default[name];
                // The control type follows the type of the stored value. Any value that is not a
                // bool is cast to string, so every name in the table has to be a bool or a string
                // setting.
                Control control = value is bool ? (Control)new CheckBox { Checked = (bool)value } : new TextBox { Text = (string)value, Width = 200 };
                // The control name is the key that Apply uses to write the value back.
                control.Name = name;
                _table.Controls.Add(new Label { Text = _items[i, 1], AutoSize = true });
                _table.Controls.Add(control);
            }
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "キャンセル", DialogResult = DialogResult.Cancel };
            // Apply runs when OK is clicked, and the button's DialogResult then closes a form that
            // was shown modally.
            ok.Click += (s, e) => Apply();
            _table.Controls.Add(ok);
            _table.Controls.Add(cancel);
            Controls.Add(_table);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// 画面の値を設定に書き込む
        /// </summary>
        private void Apply()
        {
            // Labels and buttons also sit in the table but match neither control type, so only the
            // setting controls are written back.
            foreach (Control control in _table.Controls)
            {
                if (control is CheckBox)
                    Settings.Default[control.Name] = ((CheckBox)control).Checked;
                else if (control is TextBox)
                    Settings.Default[control.Name] = control.Text;
            }
        }
    }
}
