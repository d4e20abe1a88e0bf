/*
 * Dialog for Visual Studio link options: three check boxes and a three-choice combo box are loaded
 * from Settings.Default in the constructor and written back to it only on OK, without saving to
 * storage.
 */
using System;
using System.Windows.Forms;

namespace SYMERIX.XDDPExcelAddin
{
    /// <summary>
    /// Visual Studioリンクの設定画面
    /// </summary>
    public class EnvironmentVSLinkWnd : Form
    {
        public CheckBox activateSomeVSCheckBox = new CheckBox();
        public CheckBox showWarningCheckBox = new CheckBox();
        public CheckBox beforeDocumentStateCheckBox = new CheckBox();
        public ComboBox dontFindActionComboBox = new ComboBox();
        public Button okBtn = new Button();

        public EnvironmentVSLinkWnd()
        {
            Text = Properties.Resources.HYPERLINK_SRC_TOOL_MIVSLINK;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new System.Drawing.Size(320, 160);
            dontFindActionComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            // Item order is the stored index: 0 確認する, 1 開く, 2 何もしない.
            dontFindActionComboBox.Items.AddRange(new object[] { "確認する", "開く", "何もしない" });
            EnviromentWnd.Place(this, activateSomeVSCheckBox, "同じファイルを開いているVSを前面に", 10, 10, 300);
            EnviromentWnd.Place(this, showWarningCheckBox, "見つからないときに警告を表示", 10, 35, 300);
            EnviromentWnd.Place(this, beforeDocumentStateCheckBox, "参照検索後にドキュメントを元に戻す", 10, 60, 300);
            EnviromentWnd.Place(this, dontFindActionComboBox, null, 10, 90, 200);
            EnviromentWnd.Place(this, okBtn, "OK", 235, 128, 75);
            okBtn.DialogResult = DialogResult.OK;
            AcceptButton = okBtn;

            Properties.Settings s = Properties.Settings.Default;
            activateSomeVSCheckBox.Checked = s.ENV_SETTING_LINKVS_ACTIVATESOMEVS;
            showWarningCheckBox.Checked = s.ENV_SETTING_LINKVS_SHOWWARNING_DONTFINDMSG;
            beforeDocumentStateCheckBox.Checked = s.ENV_SETTING_REF_BEFOREDOCUMENTSTATE;
            // The stored index selects the item directly, so the default 0 shows 確認する.
            dontFindActionComboBox.SelectedIndex = s.ENV_SETTING_LINKVS_DONTFIND_ACTION_INDEX;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Cancel or any other close leaves every setting as it was.
            if (DialogResult == DialogResult.OK)
            {
                Properties.Settings s = Properties.Settings.Default;
                s.ENV_SETTING_LINKVS_ACTIVATESOMEVS = activateSomeVSCheckBox.Checked;
                s.ENV_SETTING_LINKVS_SHOWWARNING_DONTFINDMSG = showWarningCheckBox.Checked;
                s.ENV_SETTING_REF_BEFOREDOCUMENTSTATE = beforeDocumentStateCheckBox.Checked;
                // Stores the position of the chosen item, which the constructor selects again next
                // time.
                s.ENV_SETTING_LINKVS_DONTFIND_ACTION_INDEX = dontFindActionComboBox.SelectedIndex;
            }
            base.OnFormClosed(e);
        }
    }
}
