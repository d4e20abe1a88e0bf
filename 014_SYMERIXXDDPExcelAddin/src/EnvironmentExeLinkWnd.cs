using System;
using System.Windows.Forms;

namespace SYMERIX.XDDPExcelAddin
{
    /// <summary>
    /// 任意実行形式リンクの設定画面（実行ファイルと、%FILENAME% 等を含むパラメーター）
    /// </summary>
    public class EnvironmentExeLinkWnd : Form
    {
        public TextBox exeFileNameTextBox = new TextBox();
        public TextBox parameterTextBox = new TextBox();
        public Button okBtn = new Button();

        public EnvironmentExeLinkWnd()
        {
            Text = Properties.Resources.HYPERLINK_SRC_TOOL_APPOINTEXE;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new System.Drawing.Size(320, 100);
            EnviromentWnd.Place(this, exeFileNameTextBox, Properties.Settings.Default.ENV_SETTING_LINKAEXE_EXEFILENAME, 10, 10, 300);
            EnviromentWnd.Place(this, parameterTextBox, Properties.Settings.Default.ENV_SETTING_LINKAEXE_PARAMETERDATA, 10, 40, 300);
            EnviromentWnd.Place(this, okBtn, "OK", 235, 70, 75);
            okBtn.DialogResult = DialogResult.OK;
            AcceptButton = okBtn;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                Properties.Settings.Default.ENV_SETTING_LINKAEXE_EXEFILENAME = exeFileNameTextBox.Text;
                Properties.Settings.Default.ENV_SETTING_LINKAEXE_PARAMETERDATA = parameterTextBox.Text;
            }
            base.OnFormClosed(e);
        }
    }
}
