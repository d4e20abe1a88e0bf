/*
 * Reads a CSV through a TextFieldParser into a Structure. Consecutive rows are grouped under their
 * module row, and each group goes to a module loader with the structure as parent. The loaders
 * report through statics kept on CSVLoadThread: a running-batch counter, an end event, a sort flag
 * and a shared error line list. LoadThread seeds the counter at 1 and dispatches every group. It
 * then drops its own count and waits on the end event, so it returns only after the counter
 * reaches zero. The result is false when any line was recorded as an error.
 */
using System.Collections.Generic;
using System.Threading;
using Microsoft.VisualBasic.FileIO;

namespace SYMERIX.ClassStructure.CSV
{
    /// <summary>
    /// CSV入出力コントローラクラス
    /// 呼び出しクラスはこのクラスを利用し出力・入力のCSVを実行すること
    /// </summary>
    public class CSVLoadController
    {
        #region 定数
        public const string _CSV_COMMENT_TOKEN = "#";
        #endregion

        #region delegate
        /// <summary>
        /// 非同期メソッド宣言
        /// </summary>
        /// <param name="parser"></param>
        /// <param name="cs"></param>
        /// <returns></returns>
        private delegate bool LoadThreadAsyncDelegate(TextFieldParser parser, Structure cs);
        #endregion

        #region プロパティメソッド
        
        /// <summary>
        /// ロード処理で発生した行情報リスト
        /// </summary>
        public static List<int> ALLErrorLineList
        {

            // Returns the shared list that loader callbacks append to, so every call hands out the
            // same list object.
            get
            {
                lock (CSVLoadThread._threadNumSync)
                {
                    return CSVLoadThread._allErrorLineList;
                }
            }
        }
        #endregion

        #region コンストラクタ
        #endregion

        #region メソッド
        /// <summary>
        /// CSVファイルの読み込みを行います
        /// </summary>
        /// <param name="parser"></param>
        /// <param name="cs"></param>
        /// <param name="bSortStereotype">スレッド処理時にステレオタイプで並び変えるか</param>
        /// <returns></returns>
        public static bool Load(TextFieldParser parser, Structure cs, bool bSortStereotype)
        {
            // Both statics are shared by all loaders, so they are set before any batch starts. The
            // Clear discards line numbers left from a previous load.
            CSVLoadThread._sortStereotype = bSortStereotype;
            ALLErrorLineList.Clear();
            return LoadThread(parser, cs);
        }

        /// <summary>
        /// CSVファイルの読み込みを行います
        /// スレッド処理時に呼び戻される
        /// </summary>
        /// <param name="parser"></param>
        /// <param name="cs"></param>
        /// <returns></returns>
        private static bool LoadThread(TextFieldParser parser, Structure cs)
        {
            // 読み込む位置の初期設定
            int lineCount = 1;

            // 現在の行がエラーかどうかのフラグ
            bool IsCreateError = false;

            // 現在読み込み中の名前空間名
            string moduleName = null;

            // 名前空間ごとにまとめるCSV行のリスト
            List<CSVLoadLineItem> inputModuleLineList = new List<CSVLoadLineItem>();

            // 名前空間の行がエラーの場合に後続の行を読み飛ばすか
            bool IsContinueModule = false;

            // 複数スレッドで処理するか
            bool threadOn = false;

            // The counter starts at 1 on behalf of this method, so batches finishing during the
            // read cannot drop it to zero and fire the event early. The previous run's event is
            // closed and replaced with an unsignalled one.
            lock (CSVLoadThread._threadNumSync)
            {
                // CSV読み込み開始のためスレッド実行数に初期値として1にする(終了待ちにするため）
                CSVLoadThread._threadNum = 1;

                // 前回の読み込みの終了イベントは待ち終えているので閉じる
                if (CSVLoadThread._threadEndEvent != null)
                {
                    CSVLoadThread._threadEndEvent.Close();
                }
                CSVLoadThread._threadEndEvent = new ManualResetEvent(false);
            }

            while (!(parser.EndOfData))
            {
                // Line numbers start at 1 and advance for each row the parser returns, so error
                // entries follow file order.
                CSVLoadLineItem lineItem = new CSVLoadLineItem(lineCount, parser.ReadFields());
                lineCount++;

                // 名前空間の行があるかチェック
                if (moduleName == null)
                {
                    // 名前空間の有無が正常かどうかをチェックする
                    if (!CSVLoadModuleThread.CheckLineFormat(lineItem.Datas))
                    {
                        // Until a valid module row is found, every row is recorded as an error and
                        // skipped.
                        ALLErrorLineList.Add(lineItem.Line);
                        IsCreateError = true;
                        IsContinueModule = false;
                    }
                    else
                    {
                        moduleName = lineItem.Datas[CSVFormat.MODULE_INDEX];
                        // A module row with a filled NON_INDEX cell still becomes the current
                        // module. That row and the rows after it are skipped until the next module
                        // row, tracked by IsContinueModule.
                        if (!string.IsNullOrEmpty(lineItem.Datas[CSVFormat.NON_INDEX]))
                        {
                            IsCreateError = true;
                            IsContinueModule = true;
                        }
                        else
                        {
                            IsCreateError = false;
                            IsContinueModule = false;
                        }
                    }
                    inputModuleLineList.Clear();
                }
                else
                {
                    // 名前空間の行であるかチェック
                    if (CSVLoadModuleThread.CheckLineFormat(lineItem.Datas))
                    {
                        // A new module row closes the previous group. If the previous module was
                        // being skipped and this row is clean, nothing is flushed and this row
                        // starts a fresh group. Otherwise the buffered group goes to a module
                        // loader, and a flagged row starts a new skip.
                        moduleName = lineItem.Datas[CSVFormat.MODULE_INDEX];

                        // このLoopで名前空間のデータのエラーが存在するかチェック
                        if (!string.IsNullOrEmpty(lineItem.Datas[CSVFormat.NON_INDEX]))
                        {
                            IsCreateError = true;
                        }

                        // 前の名前空間がエラーで、現在の行が正常であれば
                        if (IsContinueModule && !IsCreateError)
                        {
                            // 次の行から現在の名前空間として判定をする
                            IsContinueModule = false;
                        }
                        else
                        {
                            // スレッド上で名前空間を作成する
                            CSVLoadModuleThread tmpModule = new CSVLoadModuleThread(inputModuleLineList, cs);
                            // threadOn is never set to true in this method, so every group is
                            // dispatched with false.
                            tmpModule.CreateNodeList(threadOn);

                            // リストをクリア
                            inputModuleLineList.Clear();

                            // 名前空間判定を失敗した場合次の行で使用するためのフラグ
                            if (IsCreateError)
                            {
                                IsContinueModule = true;
                            }
                        }
                    }
                    else
                    {
                        // 現在の名前空間と行の名前空間が異なるエラー
                        if (!moduleName.Equals(lineItem.Datas[CSVFormat.MODULE_INDEX]))
                        {
                            // Rows naming a module other than the current one are recorded as
                            // errors. Rows of a skipped module are dropped without being recorded.
                            ALLErrorLineList.Add(lineItem.Line);
                            IsCreateError = true;
                        }
                        // 名前空間判定がエラー終了
                        else if (IsContinueModule)
                        {
                            IsCreateError = true;
                        }
                    }
                }
                // Error rows never enter the group buffer.
                if (IsCreateError)
                {
                    IsCreateError = false;

                    continue;
                }
                // リストに追加
                inputModuleLineList.Add(lineItem);
            }

            // 末尾に名前空間CSVが存在したらスレッドで処理
            if (inputModuleLineList.Count > 0)
            {
                // The last group has no following module row to close it, so it is dispatched
                // here.
                CSVLoadModuleThread tmpModule = new CSVLoadModuleThread(inputModuleLineList, cs);
                tmpModule.CreateNodeList(threadOn);

                // リストをクリア
                inputModuleLineList.Clear();
            }

            // Removes the initial count taken above. If every batch has already finished, this
            // signals the event; otherwise a later decrement does.
            lock (CSVLoadThread._threadNumSync)
            {
                // スレッド実行数を減算
                // スレッド実行数が0個であればスレッド終了のmanualResetにシグナル
                if (Interlocked.Decrement(ref CSVLoadThread._threadNum) == 0)
                {
                    CSVLoadThread._threadEndEvent.Set();
                }
            }
            // 全スレッドの終了を待つ
            CSVLoadThread._threadEndEvent.WaitOne();

            // Line numbers here may come from this method or from batch callbacks.
            if (ALLErrorLineList.Count > 0)
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
