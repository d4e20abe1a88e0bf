/*
 * Builds the settings dialog in code. The constructor sets fixed sizes and places each public
 * control at fixed coordinates through Place. It then hands the form to each part view, which
 * fills and wires those controls through the public fields. Closing with OK writes the shared
 * Settings.Default to storage, and closing either way disposes every part view.
 */
using System;
using System.Windows.Forms;

namespace SYMERIX.XDDPExcelAddin
{
    /// <summary>
    /// 設定画面：リンク設定（EnvironmentLinkView）とローカルパス一覧（EnvironmentLocalPassView）。
    /// [OK]で設定を保存する
    /// </summary>
    public class EnviromentWnd : Form
    {
        /// <summary>
        /// Created with the form and placed by the constructor; the part views read and change them
        /// through the form passed to their InitializeComponent.
        /// </summary>
        public RadioButton useCellNameProjectRadioButton = new RadioButton();
        public RadioButton useDirectProjectRadioButton = new RadioButton();
        public TextBox useCellNameProjectTextBox = new TextBox();
        public TextBox useDirectProjectTextBox = new TextBox();
        public ComboBox selectModelToolComboBox = new ComboBox();
        public ComboBox selectSrcToolComboBox = new ComboBox();
        public Button srcToolSettingButton = new Button();
        public ListView localPassListView = new ListView();
        public TextBox localPassIDTextBox = new TextBox();
        public TextBox localPassTextBox = new TextBox();
        public Button localPassRefButton = new Button();
        public Button localPassNewButton = new Button();
        public Button localPassSaveButton = new Button();
        public Button localPassDelButton = new Button();
        public Button okBtn = new Button();
        public Button cancelBtn = new Button();

        /// <summary>
        /// The two part views run in this order for InitializeComponent and again for Dispose in
        /// OnFormClosed.
        /// </summary>
        private IEnvironmentPartView[] _partViews = new IEnvironmentPartView[] { new EnvironmentLinkView(), new EnvironmentLocalPassView() };

        public EnviromentWnd()
        {
            Text = "設定";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new System.Drawing.Size(420, 360);
            selectModelToolComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            selectSrcToolComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            localPassListView.View = View.Details;
            localPassListView.FullRowSelect = true;
            localPassListView.MultiSelect = false;
            // Column 0 holds the ID and column 1 the path; LocalPassList reads rows back as item
            // text and SubItems[1] in this layout.
            localPassListView.Columns.Add("ID", 100);
            localPassListView.Columns.Add("パス", 280);
            Place(selectModelToolComboBox, "モデル", 10, 10, 250);
            Place(useCellNameProjectRadioButton, "セル名", 10, 40, 90);
            Place(useCellNameProjectTextBox, null, 110, 40, 150);
            Place(useDirectProjectRadioButton, "直接指定", 10, 70, 90);
            Place(useDirectProjectTextBox, null, 110, 70, 290);
            Place(selectSrcToolComboBox, "ソース", 10, 100, 250);
            Place(srcToolSettingButton, "設定...", 270, 100, 80);
            Place(localPassListView, null, 10, 135, 400);
            localPassListView.Height = 120;
            Place(localPassIDTextBox, null, 10, 265, 80);
            Place(localPassTextBox, null, 100, 265, 240);
            Place(localPassRefButton, "...", 350, 265, 60);
            Place(localPassNewButton, "新規", 10, 295, 70);
            Place(localPassSaveButton, "保存", 90, 295, 70);
            Place(localPassDelButton, "削除", 170, 295, 70);
            Place(okBtn, "OK", 250, 328, 75);
            Place(cancelBtn, "キャンセル", 335, 328, 75);
            cancelBtn.DialogResult = DialogResult.Cancel;
            AcceptButton = okBtn;
            CancelButton = cancelBtn;

            // Views subscribe their own handlers here, before the closing handler below, and Click
            // handlers run in the order they were added, so theirs run first.
            foreach (IEnvironmentPartView view in _partViews)
            {
                view.InitializeComponent(this);
            }
            // [OK]で閉じるのは各ビューの[OK]処理（保存・未保存の確認）の後
            okBtn.Click += delegate { DialogResult = DialogResult.OK; };
        }

        /// <summary>
        /// コントロールをフィールド名で配置する
        /// </summary>
        internal static void Place(Control parent, Control control, string text, int x, int y, int width)
        {
            // A null text leaves the control's Text unchanged, as used here for the text boxes and
            // the list.
            if (text != null)
            {
                control.Text = text;
            }
            // Height is always 24, so a control that needs another height, like the list view,
            // sets it after this call.
            control.SetBounds(x, y, width, 24);
            parent.Controls.Add(control);
        }

        void Place(Control control, string text, int x, int y, int width)
        {
            Place(this, control, text, x, y, width);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Settings.Default holds changes made in memory, including those EnvironmentExeLinkWnd
            // and EnvironmentVSLinkWnd write on their OK; they reach storage only through a Save
            // like this one.
            if (DialogResult == DialogResult.OK)
            {
                Properties.Settings.Default.Save();
            }
            // Views are disposed whatever the result, after the save.
            foreach (IEnvironmentPartView view in _partViews)
            {
                view.Dispose();
            }
            base.OnFormClosed(e);
        }
    }
}
