/*
 * Loads one class block from the CSV. Its first row becomes a Class node. The rows after it form a
 * run of attribute rows, then a run of operation rows, and each run goes to the matching attribute
 * or operation loader with the new class as parent. Those nested loaders are started with threadOn
 * false from inside CreateNodeListThread. CallbackMethod then merges the class into the parent
 * namespace and follows the same counter and end-event protocol as the attribute loader.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace SYMERIX.ClassStructure.CSV
{
    /// <summary>
    /// クラス情報をスレッドで処理するクラス
    /// </summary>
    public class CSVLoadClassThread : CSVLoadThread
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
        public CSVLoadClassThread(List<CSVLoadLineItem> inputLineList, INode parentNode)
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
            // Registers this batch in the shared counter before dispatch. The matching decrement
            // happens in CallbackMethod.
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
            // State for a small state machine. bAttributeMode and bOperationMode hold the kind of
            // run being collected. IsContinueAttrOper becomes true once the first valid member row
            // fixes that kind. inputAttrOperLineList buffers the rows of the current run. Example:
            // for rows C, A1, A2, O1, C becomes the class and A1 and A2 are buffered in attribute
            // mode. O1 fails the attribute check, so A1 and A2 are flushed to an attribute loader
            // and the mode switches to operation with O1 buffered. O1 is loaded after the loop.
            Class cls = null;
            bool IsCreateError = false;
            bool bAttributeMode = false;
            bool bOperationMode = false;
            bool IsContinueAttrOper = false;
            List<CSVLoadLineItem> inputAttrOperLineList = new List<CSVLoadLineItem>();


            foreach (CSVLoadLineItem eachLoadLine in _inputLineList)
            {
                // クラスの行があるかチェック
                if (cls == null)
                {
                    // クラス作成
                    cls = new Class();
                    // Only the first row of the batch becomes the class. The option cell is
                    // searched for the abstract marker.
                    cls.Name = eachLoadLine.Datas[CSVFormat.CLASS_INDEX];
                    cls.Sterotype = eachLoadLine.Datas[CSVFormat.STEREOTYPE_INDEX];
                    string opStr = eachLoadLine.Datas[CSVFormat.TYPE_INDEX];
                    if (opStr.Contains(CSVFormat.ABSTRACT_STRING))
                    {
                        cls.IsAbstract = true;
                    }
                    // As with attributes, Data is taken only from full-width rows.
                    if (eachLoadLine.Datas.Length == CSVFormat._header_colums.Count)
                    {
                        cls.Data = eachLoadLine.Datas[CSVFormat.DATA_INDEX];
                    }

                    this._outputNodeList.Add(cls);
                }
                else
                {
                    // 一度読み込んだ属性か操作の行であるかどうか
                    if (!IsContinueAttrOper)
                    {
                        // The first member row decides the mode: attribute if it passes the
                        // attribute check, otherwise operation if it passes that one. A row
                        // matching neither is recorded as an error, and the next row gets the same
                        // test.
                        bAttributeMode = CSVLoadAttributeThread.CheckLineFormat(eachLoadLine.Datas);
                        // 属性の行チェック
                        if (bAttributeMode)
                        {
                            bOperationMode = false;

                        }
                        else
                        {
                            // 操作の行チェック
                            bOperationMode = CSVLoadOperationThread.CheckLineFormat(eachLoadLine.Datas);
                        }

                        if (!bAttributeMode && !bOperationMode)
                        {
                            this._errorLineList.Add(eachLoadLine.Line);
                            IsCreateError = true;
                        }
                        else
                        {
                            // IDチェック
                            if (!string.IsNullOrEmpty(eachLoadLine.Datas[CSVFormat.NON_INDEX]))
                            {
                                IsCreateError = true;
                            }
                            else
                            {
                                IsCreateError = false;
                            }
                            IsContinueAttrOper = true;
                        }
                        inputAttrOperLineList.Clear();
                    }
                    else
                    {
                        // Later rows with a filled NON_INDEX cell are skipped silently, but the
                        // mode check below still runs for them.
                        if (!string.IsNullOrEmpty(eachLoadLine.Datas[CSVFormat.NON_INDEX]))
                        {
                            IsCreateError = true;
                        }
                        bool bNextRead = false;
                        if(bAttributeMode)
                        {
                            bNextRead =  CSVLoadAttributeThread.CheckLineFormat(eachLoadLine.Datas);
                        }
                        else
                        {
                            bNextRead = CSVLoadOperationThread.CheckLineFormat(eachLoadLine.Datas);
                        }

                        // 属性か操作とかクラス以外の行であるかどうかチェック
                        if (!bNextRead)
                        {
                            //　ダイアグラムに設定する属性情報であるかどうかチェック
                            if (bOperationMode)
                            {
                                // In operation mode, a row that fails the operation check is an
                                // error, so attribute rows placed after operations are rejected.
                                this._errorLineList.Add(eachLoadLine.Line);
                                IsCreateError = true;
                            }
                            else
                            {
                                // In attribute mode, the first non-attribute row closes the
                                // attribute run. The buffered rows are loaded now with threadOn
                                // false, and the loader switches to operation mode so that this
                                // row starts the operation run.
                                bAttributeMode = false;
                                bOperationMode = true;

                                CSVLoadAttributeThread tmpAttr = new CSVLoadAttributeThread(inputAttrOperLineList, cls);
                                tmpAttr.CreateNodeList(false);
                                inputAttrOperLineList.Clear();
                            }
                        }

                    }
                    // Rows flagged in this iteration never enter the buffer. The flag is reset so
                    // it does not carry into the next row.
                    if (IsCreateError)
                    {
                        IsCreateError = false;
                        continue;
                    }
                    // リストに追加
                    inputAttrOperLineList.Add(eachLoadLine);
                }
            }

            // 残りの属性・操作の行を読み込む
            if (inputAttrOperLineList.Count > 0)
            {
                // The run still buffered at the end is loaded according to the current mode. If
                // the block never left attribute mode, every buffered member goes to the attribute
                // loader.
                if (bAttributeMode)
                {
                    CSVLoadAttributeThread tmpAttr = new CSVLoadAttributeThread(inputAttrOperLineList, cls);
                    tmpAttr.CreateNodeList(false);
                }
                else
                {
                    CSVLoadOperationThread tmpOper = new CSVLoadOperationThread(inputAttrOperLineList, cls);
                    tmpOper.CreateNodeList(false);
                }
                inputAttrOperLineList.Clear();
            }

            // Failure means some row of this block was recorded in _errorLineList. Nested loaders
            // report their own errors through their own callbacks.
            if (this._errorLineList.Count > 0)
            {
                return false;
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

            // Requires the parent to be a NameSpace. The class is added to its Class list under
            // the namespace's ThreadSync lock, sorted by stereotype only when the load asked for
            // it.
            NameSpace nsNode = this._parentNode as NameSpace;
            lock (nsNode.ThreadSync)
            {
                NodeListSortKeyType keyType = NodeListSortKeyType.stereotype;
                if (!CSVLoadThread._sortStereotype)
                {
                    keyType = NodeListSortKeyType.none;
                }
                nsNode.AddList(_outputNodeList, nsNode.Class, keyType);
            }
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
        /// 行情報からクラス情報をチェックします
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public static bool CheckLineFormat(string[] datas)
        {
            // Class rows have the module, namespace and class cells filled and both the attribute
            // and operation cells empty. They must have the full column count or one fewer.
            if (datas.Length == CSVFormat._header_colums.Count || datas.Length == CSVFormat._header_colums.Count - 1)
            {
                if (!string.IsNullOrEmpty(datas[CSVFormat.MODULE_INDEX])
                    && !string.IsNullOrEmpty(datas[CSVFormat.NAMESPACE_INDEX])
                    && !string.IsNullOrEmpty(datas[CSVFormat.CLASS_INDEX])
                    && string.IsNullOrEmpty(datas[CSVFormat.ATTRIBUTE_INDEX])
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
