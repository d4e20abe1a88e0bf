/*
 * Dialog for an executable link: one text box for the executable, and a combo box of five link
 * target types sharing one parameter text box. Parameter edits go into a copy of the stored array,
 * swapped as the type changes, and reach Settings.Default only when the dialog closes with OK.
 */
using System;
using System.Windows.Forms;

namespace SYMERIX.XDDPExcelAddin
{
    /// <summary>
    /// 任意実行形式リンクの設定画面（実行ファイルと、リンク先の種別ごとの %FILENAME% 等を含むパラメーター）
    /// </summary>
    public class EnvironmentExeLinkWnd : Form
    {
        public TextBox exeFileNameTextBox = new TextBox();
        public ComboBox parameterTypeComboBox = new ComboBox();
        public TextBox parameterTextBox = new TextBox();
        public Button okBtn = new Button();
        /// <summary>
        /// A copy, so edits leave the stored array untouched until OK assigns this one back; its
        /// entries line up with the combo box items.
        /// </summary>
        private string[] _parameters = (string[])Properties.Settings.Default.ENV_SETTING_LINKAEXE_PARAMETERDATA.Clone();
        /// <summary>
        /// Index of the type whose parameter the text box currently shows.
        /// </summary>
        private int _parameterIndex = 0;

        public EnvironmentExeLinkWnd()
        {
            Text = Properties.Resources.HYPERLINK_SRC_TOOL_APPOINTEXE;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new System.Drawing.Size(320, 130);
            EnviromentWnd.Place(this, exeFileNameTextBox, Properties.Settings.Default.ENV_SETTING_LINKAEXE_EXEFILENAME, 10, 10, 300);
            // EXELINKPARAMETER_TYPE の順
            parameterTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            parameterTypeComboBox.Items.AddRange(new object[] { Properties.Resources.HYPERLINK_SRC_TOOL_APPOINTEXE_ID_FILENAME, Properties.Resources.HYPERLINK_SRC_TOOL_APPOINTEXE_ID_CLASS,
                Properties.Resources.HYPERLINK_SRC_TOOL_APPOINTEXE_ID_METHOD, Properties.Resources.HYPERLINK_SRC_TOOL_APPOINTEXE_ID_PROPERTY, Properties.Resources.HYPERLINK_SRC_TOOL_APPOINTEXE_ID_ATTRIBUTE });
            EnviromentWnd.Place(this, parameterTypeComboBox, null, 10, 40, 150);
            // Set before the handler is attached, so this first selection does not write the not
            // yet filled text box into slot 0.
            parameterTypeComboBox.SelectedIndex = _parameterIndex;
            // Saves the shown text into the old type's slot, then shows the new type's: switching
            // from 0 to 2 stores the box in _parameters[0] and loads _parameters[2].
            parameterTypeComboBox.SelectedIndexChanged += (s, e) =>
            {
                _parameters[_parameterIndex] = parameterTextBox.Text;
                _parameterIndex = parameterTypeComboBox.SelectedIndex;
                parameterTextBox.Text = _parameters[_parameterIndex];
            };
            EnviromentWnd.Place(this, parameterTextBox, _parameters[_parameterIndex], 10, 70, 300);
            EnviromentWnd.Place(this, okBtn, "OK", 235, 100, 75);
            okBtn.DialogResult = DialogResult.OK;
            AcceptButton = okBtn;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                Properties.Settings.Default.ENV_SETTING_LINKAEXE_EXEFILENAME = exeFileNameTextBox.Text;
                // The last shown type's text is still only in the box, because the handler stores
                // it only when the type changes.
                _parameters[_parameterIndex] = parameterTextBox.Text;
                Properties.Settings.Default.ENV_SETTING_LINKAEXE_PARAMETERDATA = _parameters;
            }
            base.OnFormClosed(e);
        }
    }
}
