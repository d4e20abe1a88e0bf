/*
 * Converts a batch of attribute rows from a loaded CSV into Attribute nodes and attaches them to
 * the parent class. CreateNodeList registers the batch in the shared running counter. It then
 * either runs CallbackMethod inline or starts CreateNodeListThread on a delegate whose completion
 * calls CallbackMethod. The callback merges the new nodes into the class under the class's
 * ThreadSync lock, records errors, and decrements the counter. When the counter reaches zero it
 * signals the shared end event. The class loader also uses CheckLineFormat to tell attribute rows
 * apart from other rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace SYMERIX.ClassStructure.CSV
{
    /// <summary>
    /// 属性情報をスレッドで処理するクラス
    /// </summary>
    public class CSVLoadAttributeThread : CSVLoadThread
    {
        #region メンバー宣言
        #endregion

        #region プロパティメソッド
        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="inputLineList"></param>
        /// <param name="parentNode"></param>
        public CSVLoadAttributeThread(List<CSVLoadLineItem> inputLineList, INode parentNode)
            : base(inputLineList, parentNode)
        {

        }

        #endregion

        #region メソッド

        /// <summary>
        /// 構造物からノードの作成作業を行います
        /// </summary>
        /// <param name="threadOn">Async処理するか</param>
        /// <returns></returns>
        public override bool CreateNodeList(bool threadOn)
        {
            // Stored first because CallbackMethod reads it to decide whether to run the work
            // itself or collect the delegate's result.
            _threadOn = threadOn;

            // Incremented before the work starts, so the counter cannot reach zero and fire the
            // end event while this batch is pending. CallbackMethod performs the matching
            // decrement.
            Interlocked.Increment(ref CSVLoadThread._threadNum);

            if (!_threadOn)
            {
                CallbackMethod(null);
                return true;
            }

            CSVLoadThread.CreateNodeListAsyncDelegate deli = new CSVLoadThread.CreateNodeListAsyncDelegate(CreateNodeListThread);
            deli.BeginInvoke(new System.AsyncCallback(CallbackMethod), deli);

            return true;
        }

        /// <summary>
        /// 構造物からノードの作成作業を行います
        /// </summary>
        /// <returns></returns>
        public override bool CreateNodeListThread()
        {
            foreach (CSVLoadLineItem eachLoadLine in _inputLineList)
            {
                // Rows with a non-empty NON_INDEX cell are skipped, and no node is created for
                // them.
                if (string.IsNullOrEmpty(eachLoadLine.Datas[CSVFormat.NON_INDEX]))
                {
                    Attribute attr = new Attribute();
                    attr.Name = eachLoadLine.Datas[CSVFormat.ATTRIBUTE_INDEX];
                    attr.Sterotype = eachLoadLine.Datas[CSVFormat.STEREOTYPE_INDEX];
                    string opStr = eachLoadLine.Datas[CSVFormat.TYPE_INDEX];
                    if (opStr.Contains(CSVFormat.STATIC_STRING))
                    {
                        attr.IsStatic = true;
                    }
                    // The data cell is read only from full-width rows. Rows one column short,
                    // which CheckLineFormat also accepts, leave Data unset.
                    if(eachLoadLine.Datas.Length == CSVFormat._header_colums.Count)
                    {
                        attr.Data = eachLoadLine.Datas[CSVFormat.DATA_INDEX];
                    }
                    _outputNodeList.Add(attr);
                }
            }
            return true;
        }

        /// <summary>
        /// 非同期スレッドから呼び戻されるメソッド
        /// </summary>
        /// <param name="ar"></param>
        /// <returns></returns>
        public override void CallbackMethod(IAsyncResult ar)
        {
            bool returnValue;

            if (!_threadOn)
            {
                returnValue = CreateNodeListThread();
            }
            else
            {
                CSVLoadThread.CreateNodeListAsyncDelegate deli = (CSVLoadThread.CreateNodeListAsyncDelegate)ar.AsyncState;
                returnValue = deli.EndInvoke(ar);
            }

            // Requires the parent node to be a Class. Its ThreadSync lock serialises merges from
            // concurrent batches into the same Attrbute list, sorting by stereotype only when the
            // load asked for it.
            Class clsNode = this._parentNode as Class;
            lock (clsNode.ThreadSync)
            {
                NodeListSortKeyType keyType = NodeListSortKeyType.stereotype;
                if(!CSVLoadThread._sortStereotype)
                {
                    keyType = NodeListSortKeyType.none;
                }
                clsNode.AddList(_outputNodeList, clsNode.Attrbute, keyType);
            }
            // The error merge and the decrement share _threadNumSync. Whichever batch brings the
            // counter to zero releases the waiter on the end event.
            lock (CSVLoadThread._threadNumSync)
            {
                if (!returnValue)
                {
                    CSVLoadThread._allErrorLineList.AddRange(_errorLineList);
                }
                if (Interlocked.Decrement(ref CSVLoadThread._threadNum) == 0)
                {
                    CSVLoadThread._threadEndEvent.Set();
                }
            }
        }

        /// <summary>
        /// 行情報から属性情報をチェックします
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public static bool CheckLineFormat(string[] datas)
        {
            // Accepts rows with the full header column count or one fewer (no data cell). The
            // module, namespace, class and attribute cells must be filled and the operation cell
            // empty.
            if (datas.Length == CSVFormat._header_colums.Count || datas.Length == CSVFormat._header_colums.Count - 1)
            {
                if (!string.IsNullOrEmpty(datas[CSVFormat.MODULE_INDEX])
                    && !string.IsNullOrEmpty(datas[CSVFormat.NAMESPACE_INDEX])
                    && !string.IsNullOrEmpty(datas[CSVFormat.CLASS_INDEX])
                    && !string.IsNullOrEmpty(datas[CSVFormat.ATTRIBUTE_INDEX])
                    && string.IsNullOrEmpty(datas[CSVFormat.OPERATION_INDEX])
                    )
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        #endregion
    }
}
