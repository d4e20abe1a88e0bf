namespace SYMERIX.XDDPExcelAddin
{
    partial class MIXDDPRibbon
    {
        internal Microsoft.Office.Tools.Ribbon.RibbonButton tmImportButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton folderImportSplitButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown tmSelectItemDropDown;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown tmSearchConditoinItemDropDown;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton pickupColumnTMSplitButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton pickupRowTMSplitButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton pickupGroupColumnTMSplitButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton pickupAllGroupTMSplitButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton expandTMSplitButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton tmLinkSplitButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton modelLinkButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton srcLinkButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton srcFindRefButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton srcFindRefResultSrcButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton srcRefResultClearButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton environmentButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton showRowOLSplitButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton showColumnOLSplitButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton showParentRowOLSplitButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton showParentColumnOLSplitButton;

        private void InitializeComponent()
        {
            this.tmImportButton = this.Factory.CreateRibbonButton();
            this.folderImportSplitButton = this.Factory.CreateRibbonSplitButton();
            this.tmSelectItemDropDown = this.Factory.CreateRibbonDropDown();
            this.tmSearchConditoinItemDropDown = this.Factory.CreateRibbonDropDown();
            this.pickupColumnTMSplitButton = this.Factory.CreateRibbonSplitButton();
            this.pickupRowTMSplitButton = this.Factory.CreateRibbonSplitButton();
            this.pickupGroupColumnTMSplitButton = this.Factory.CreateRibbonSplitButton();
            this.pickupAllGroupTMSplitButton = this.Factory.CreateRibbonSplitButton();
            this.expandTMSplitButton = this.Factory.CreateRibbonSplitButton();
            this.tmLinkSplitButton = this.Factory.CreateRibbonSplitButton();
            this.modelLinkButton = this.Factory.CreateRibbonButton();
            this.srcLinkButton = this.Factory.CreateRibbonButton();
            this.srcFindRefButton = this.Factory.CreateRibbonButton();
            this.srcFindRefResultSrcButton = this.Factory.CreateRibbonButton();
            this.srcRefResultClearButton = this.Factory.CreateRibbonButton();
            this.environmentButton = this.Factory.CreateRibbonButton();
            this.showRowOLSplitButton = this.Factory.CreateRibbonSplitButton();
            this.showColumnOLSplitButton = this.Factory.CreateRibbonSplitButton();
            this.showParentRowOLSplitButton = this.Factory.CreateRibbonSplitButton();
            this.showParentColumnOLSplitButton = this.Factory.CreateRibbonSplitButton();

            this.tmImportButton.Label = "構造読込み";
            this.tmImportButton.OfficeImageId = "ImportTextFile";
            this.folderImportSplitButton.Label = "フォルダー";
            this.tmSelectItemDropDown.Label = "";
            this.tmSearchConditoinItemDropDown.Label = "";
            this.pickupColumnTMSplitButton.Label = "列抽出";
            this.pickupRowTMSplitButton.Label = "行抽出";
            this.pickupGroupColumnTMSplitButton.Label = "列グループ抽出";
            this.pickupAllGroupTMSplitButton.Label = "全グループ抽出";
            this.expandTMSplitButton.Label = "展開";

            this.tmLinkSplitButton.Label = "リンク";
            this.modelLinkButton.Label = "モデルへリンク";
            this.modelLinkButton.OfficeImageId = "HyperlinkInsert";
            this.srcLinkButton.Label = "ソースへリンク";
            this.srcLinkButton.OfficeImageId = "FileOpen";
            this.srcFindRefButton.Label = "参照を検索";
            this.srcFindRefResultSrcButton.Label = "次の参照へ";
            this.srcRefResultClearButton.Label = "参照をクリア";
            this.environmentButton.Label = "設定";
            this.tmLinkSplitButton.Items.Add(this.modelLinkButton);
            this.tmLinkSplitButton.Items.Add(this.srcLinkButton);

            this.showRowOLSplitButton.Label = "行アウトライン";
            this.showColumnOLSplitButton.Label = "列アウトライン";
            this.showParentRowOLSplitButton.Label = "行親表示";
            this.showParentColumnOLSplitButton.Label = "列親表示";

            this.Name = "MIXDDPRibbon";
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.MIXDDPRibbon_Load);
        }
    }
}
