using System;
using System.Collections.Generic;
using System.Threading;

namespace SYMERIX.ClassStructure.CSV
{
    /// <summary>
    /// スレッド処理のためのクラス
    /// </summary>
    public abstract class CSVLoadThread
    {
        #region delegate
        /// <summary>
        /// 非同期メソッド宣言
        /// </summary>
        /// <returns></returns>
        public delegate bool CreateNodeListAsyncDelegate();
        #endregion

        #region メンバー宣言
        /// <summary>
        /// スレッド実行時のスレッド終了イベント
        /// </summary>
        public static ManualResetEvent _threadEndEvent = null;
        /// <summary>
        /// スレッドの実行数
        /// </summary>
        public static int _threadNum = 0;
        /// <summary>
        /// 発生したエラー行のリスト
        /// </summary>
        public static List<int> _allErrorLineList = new List<int>();
        /// <summary>
        /// UI上でスレッド処理をした場合のスレッド実行時のスレッド実行数のカウント値反映のための共通オブジェクト
        /// </summary>
        public static object _threadNumSync = new object();
        /// <summary>
        /// 親ノード
        /// </summary>
        protected INode _parentNode = null;
        /// <summary>
        /// 子ノードリスト
        /// </summary>
        protected List<INode> _outputNodeList = new List<INode>();
        /// <summary>
        /// エラー行
        /// </summary>
        protected List<int> _errorLineList = new List<int>();
        /// <summary>
        /// CSV行情報リスト
        /// </summary>
        protected List<CSVLoadLineItem> _inputLineList = new List<CSVLoadLineItem>();
        /// <summary>
        /// スレッド処理実行をするかどうか
        /// </summary>
        protected bool _threadOn = false;
        /// <summary>
        /// Add時にステレオタイプで並べるかどうか
        /// falseならAdd時にステレオタイプでソートしない
        /// </summary>
        public static bool _sortStereotype = true;
        #endregion

        #region プロパティメソッド

        /// <summary>
        /// 出力ノード
        /// </summary>
        public List<INode> OutputNodeList
        {
            get { return _outputNodeList; }
        }

        /// <summary>
        /// 親ノード
        /// </summary>
        public INode ParentNode
        {
            get { return _parentNode; }
        }

        /// <summary>
        /// エラー行リスト
        /// </summary>
        public List<int> ErrorLineList
        {
            get { return _errorLineList; }
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="inputLineList"></param>
        /// <param name="parentNode"></param>
        public CSVLoadThread(List<CSVLoadLineItem> inputLineList, INode parentNode)
        {
            _parentNode = parentNode;
            // Copies the rows into its own list, so the caller can clear its list right after
            // handing it over, as the loaders do.
            _inputLineList.AddRange(inputLineList);    
        }

        #endregion

        #region メソッド
        /// <summary>
        /// 構造物からノードの作成作業を行います
        /// </summary>
        /// <param name="threadOn">Async処理するか</param>
        /// <returns></returns>
        public abstract bool CreateNodeList(bool threadOn);

        /// <summary>
        /// 構造物からノードの作成作業を行います
        /// </summary>
        /// <returns></returns>
        public abstract bool CreateNodeListThread();

        /// <summary>
        /// 非同期スレッドから呼び戻されるメソッド
        /// </summary>
        /// <param name="ar"></param>
        /// <returns></returns>
        public abstract void CallbackMethod(IAsyncResult ar);
        
        #endregion
    }
}
