using Excel = Microsoft.Office.Interop.Excel;

namespace SYMERIX.XDDPExcelAddin
{
    /// <summary>
    /// Excelが読み込むアドインの本体：Excelのアプリケーションを受け取り、Globalsに登録する
    /// </summary>
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddInBase
    {
        internal Excel.Application Application;

        public ThisAddIn(Excel.Application application)
        {
            this.Application = application;
            Globals.ThisAddIn = this;
            this.InternalStartup();
        }
    }

    /// <summary>
    /// アドイン全体から参照するアドインとファクトリー
    /// </summary>
    internal sealed partial class Globals
    {
        private static ThisAddIn _ThisAddIn;
        private static Microsoft.Office.Tools.Excel.ApplicationFactory _factory = new Microsoft.Office.Tools.Excel.ApplicationFactory();

        internal static ThisAddIn ThisAddIn
        {
            get { return _ThisAddIn; }
            set { _ThisAddIn = value; }
        }

        internal static Microsoft.Office.Tools.Excel.ApplicationFactory Factory
        {
            get { return _factory; }
        }
    }
}
