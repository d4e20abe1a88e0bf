/*
 * Ribbon for the add-in: the constructor builds its controls, and the Load handler attaches the
 * import and settings handlers and lets the TM and outline ribbon views bind to the same controls.
 * Import shows the insert dialog only after TMController has a file, and the settings button shows
 * EnviromentWnd modally.
 */
using System;
using Microsoft.Office.Tools.Ribbon;
using SYMERIX.XDDPExcelAddin.Outline;
using SYMERIX.XDDPExcelAddin.TM;

namespace SYMERIX.XDDPExcelAddin
{
    /// <summary>
    /// MIXDDPExcelアドインのリボン：TMとアウトラインの各Viewがここのコントロールに結び付く
    /// </summary>
    public partial class MIXDDPRibbon : RibbonBase
    {
        public MIXDDPRibbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }

        private void MIXDDPRibbon_Load(object sender, RibbonUIEventArgs e)
        {
            this.tmImportButton.Click += new RibbonControlEventHandler(this.tmImportButton_Click);
            this.environmentButton.Click += new RibbonControlEventHandler(this.environmentButton_Click);
            TMRibbonView.Instance.InitializeComponent(this);
            // Startup runs before the outline view binds to the ribbon's controls.
            OLRibbonView.Instance.Startup();
            OLRibbonView.Instance.InitializeComponent(this);
        }

        /// <summary>
        /// CSVのクラス構造をTMに挿入
        /// </summary>
        private void tmImportButton_Click(object sender, RibbonControlEventArgs e)
        {
            TMController controller = TMController.Instance;
            // The insert dialog opens only when a file name was set; otherwise the click ends
            // here.
            if (controller.SetOpenFileName())
            {
                using (TMInsertProcWnd frm = new TMInsertProcWnd(controller, isRequestInlineModel: true))
                {
                    frm.ShowDialog();
                }
            }
        }

        /// <summary>
        /// 設定画面を開く
        /// </summary>
        private void environmentButton_Click(object sender, RibbonControlEventArgs e)
        {
            // The using block disposes the form after the modal dialog returns; saving happens in
            // the form's own close handler.
            using (EnviromentWnd wnd = new EnviromentWnd())
            {
                wnd.ShowDialog();
            }
        }
    }
}
