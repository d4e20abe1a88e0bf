/*
 * Singleton that owns the outline ribbon part views and forwards ribbon setup and teardown to each
 * of them in list order. The static instance is built when the type is first used, and its
 * constructor registers both part views. The shared SplitButton_Click keeps the last chosen item
 * in a split button's Tag, so that clicking the face repeats it.
 */
using System.Collections.Generic;
using Microsoft.Office.Tools.Ribbon;
using SYMERIX.Common;

namespace SYMERIX.XDDPExcelAddin.Outline
{
    /// <summary>
    /// [アウトライン機能リボンView/(Singleton)]
    /// </summary>
    public class OLRibbonView
    {
        /// <summary>
        /// [アウトライン機能リボンViewインスタンス(シングルトン)]
        /// </summary>
        private static readonly OLRibbonView _instance = new OLRibbonView();
        /// <summary>
        /// [アウトライン機能リボンViewインスタンス(シングルトン)]
        /// </summary>
        public static OLRibbonView Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// [親表示リボンView]
        /// </summary>
        public OLRibbonShowParentView _showParentView = new OLRibbonShowParentView();
        /// <summary>
        /// [行列アウトライン表示リボンView]
        /// </summary>
        public OLRibbonShowOutlineView _showOutlineView = new OLRibbonShowOutlineView();

        /// <summary>
        /// [リボン部分View格納リスト]
        /// </summary>
        private List<IOLRibbonPartView> _partViewList = new List<IOLRibbonPartView>();


        /// <summary>
        /// [Constructor]
        /// </summary>
        private OLRibbonView()
        {
            // List order sets the call order for InitializeComponent and Dispose: the parent view
            // first, then the outline view.
            this._partViewList.Add(this._showParentView);

            this._partViewList.Add(this._showOutlineView);
        }

        /// <summary>
        /// [初期化処理]
        /// </summary>
        public void Startup()
        {
            // [現状は特別な初期化項目なし]
            
        }

        /// <summary>
        /// [初期化メイン(部分クラス用)]
        /// </summary>
        /// <param name="ribbon">[リボン参照]</param>
        public void InitializeComponent(MIXDDPRibbon ribbon)
        {
            foreach (IOLRibbonPartView partView in this._partViewList)
            {
                partView.InitializeComponent(ribbon);
            }
        }

        /// <summary>
        /// [終了処理]
        /// </summary>
        public void Dispose()
        {
            // Must follow InitializeComponent, since OLRibbonShowParentView.Dispose reads button
            // fields set only there; calling it earlier would throw NullReferenceException.
            foreach (IOLRibbonPartView partView in this._partViewList)
            {
                partView.Dispose();
            }
        }

        /// <summary>
        /// [共通SplitButtonイベントハンドラ]
        /// </summary>
        /// <param name="sender">[イベントオブジェクト]</param>
        /// <returns>[クリックセルボタン]</returns>
        public static RibbonButton SplitButton_Click(RibbonSplitButton rsb, object sender)
        {
            // True when the face itself raised the event; Tag then holds the item set in
            // InitializeComponent or by the last item click, and "as" gives null if Tag is not a
            // RibbonButton.
            if (object.Equals(rsb, sender))
            {
                // [スプリットボタンがイベント発生元なら、前回ボタンイベント記録を呼び出し元に返し終了]
                return rsb.Tag as RibbonButton;
            }
            else
            {
                // [ボタンが発生元なら、ボタン状態をスプリットボタンに反映し、スプリットボタンの前回ボタンイベント記録を更新]
                RibbonButton clickedSender = sender as RibbonButton;

                // If sender is not a RibbonButton, nothing is updated and null is returned.
                // Otherwise Tag, image and enabled state are copied, so the face then shows and
                // repeats this item. For example, choosing "行親表示" sets the face image to
                // "OutlineMoveUp".
                if (clickedSender != null)
                {
                    //ボタンの情報を大本のスプリットボタンにまで伝播

                    // [ボタンイベント記録更新]
                    rsb.Tag = sender;

                    // [ボタン画像反映]
                    rsb.OfficeImageId = clickedSender.OfficeImageId;

                    // [ボタンEnabled反映]
                    rsb.ButtonEnabled = clickedSender.Enabled;
                }

                // [呼び出し元に返す]
                return clickedSender;
            }
        }
    }
}
