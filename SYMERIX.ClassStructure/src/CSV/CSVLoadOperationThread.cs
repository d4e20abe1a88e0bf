/*
 * Builds Operation nodes from a class's operation rows and adds them to the parent Class's
 * Operation lists. It follows the loader pattern: CreateNodeList either runs CallbackMethod
 * directly or starts CreateNodeListThread with BeginInvoke. The callback merges the nodes under
 * the class's ThreadSync lock and lowers the shared _threadNum count under _threadNumSync.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace SYMERIX.ClassStructure.CSV
{
    public class CSVLoadOperationThread : CSVLoadThread
    {
        public CSVLoadOperationThread(
            List<CSVLoadLineItem> inputLineList, 
            INode parentNode) : base(inputLineList, parentNode) 
        { 
        }

        #region CSVLoadThread Members

        /// <summary>
        /// The count is raised before work begins and lowered again in CallbackMethod.
        /// </summary>
        public override bool CreateNodeList(bool threadOn)
        {
            Interlocked.Increment(ref _threadNum);

            if (!_threadOn)
            {
                CallbackMethod(null);
                return true;
            }

            CreateNodeListAsyncDelegate createNodeListAsyncDelegate =
                new CreateNodeListAsyncDelegate(this.CreateNodeListThread);
            createNodeListAsyncDelegate.BeginInvoke(
                new AsyncCallback(this.CallbackMethod),
                createNodeListAsyncDelegate
                );

            return true;
        }

        /// <summary>
        /// Each row with an empty Non cell becomes one Operation. Flagged rows are skipped without
        /// being logged, and nothing counts as an error, so this pass always returns true.
        /// </summary>
        public override bool CreateNodeListThread()
        {
            foreach (CSVLoadLineItem lineItem in _inputLineList)
            {
                if (String.IsNullOrEmpty(lineItem.Datas[CSVFormat.NON_INDEX]))
                {
                    Operation node = new Operation();

                    node.Name = lineItem.Datas[CSVFormat.OPERATION_INDEX];
                    node.Sterotype = lineItem.Datas[CSVFormat.STEREOTYPE_INDEX];                    

                    // Flags are found by case-sensitive substring. Type static sets IsStatic,
                    // staticabstract or static abstract sets both flags, and an empty Type sets
                    // neither.
                    string type = lineItem.Datas[CSVFormat.TYPE_INDEX];
                    if (type.Contains(CSVFormat.STATIC_STRING))
                    {
                        node.IsStatic = true;
                    }
                    if (type.Contains(CSVFormat.ABSTRACT_STRING))
                    {
                        node.IsAbstract = true;
                    }
                    // Data is read only when the row has all nine cells.
                    if (lineItem.Datas.Length == CSVFormat._header_colums.Count)
                    {
                        node.Data = lineItem.Datas[CSVFormat.DATA_INDEX];
                    }
                    _outputNodeList.Add(node);
                }
            }

            return true;
        }

        public override void CallbackMethod(System.IAsyncResult ar)
        {
             bool returnValue;
            CreateNodeListAsyncDelegate thread;

            if (!_threadOn)
            {
                returnValue = CreateNodeListThread();
            }
            else
            {
                thread = (CreateNodeListAsyncDelegate)ar.AsyncState;
                returnValue = thread.EndInvoke(ar);
            }

            // The parent is used as a Class; its ThreadSync lock serialises additions to the
            // Operation lists.
            Class parent = _parentNode as Class;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(parent.ThreadSync,
                                          ref lockTaken);

                NodeListSortKeyType sort = NodeListSortKeyType.stereotype;
                if (!_sortStereotype)
                {
                       sort = NodeListSortKeyType.none;
                }
                parent.AddList(_outputNodeList, parent.Operation, sort);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(parent.ThreadSync);
                }
            }

            lockTaken = false;
            try
            {
                 Monitor.Enter(_threadNumSync,
                                          ref lockTaken);
                 // The pass never fails, so no error lines are added, but the decrement still runs
                 // so the count can reach zero.
                 if (!returnValue)
                        _allErrorLineList.AddRange(_errorLineList);
                        if (Interlocked.Decrement(ref _threadNum) == 0)
                            _threadEndEvent.Set();
            }
            finally
            {
               if (lockTaken)
               {
                  Monitor.Exit(_threadNumSync);
               }
            }
        }

        #endregion


        #region CheckLineFormat

        /// <summary>
        /// Matches an operation row: eight or nine cells, Module, Namespace, Class and Operation
        /// filled, and Attribute empty.
        /// </summary>
        public static bool CheckLineFormat(string[] datas)
        {
            if (datas.Length == CSVFormat._header_colums.Count ||
                datas.Length == CSVFormat._header_colums.Count - 1)
            {
                if (!(String.IsNullOrEmpty(datas[CSVFormat.MODULE_INDEX])) &&
                    !(String.IsNullOrEmpty(datas[CSVFormat.NAMESPACE_INDEX])) &&
                    !(String.IsNullOrEmpty(datas[CSVFormat.CLASS_INDEX])) &&
                    String.IsNullOrEmpty(datas[CSVFormat.ATTRIBUTE_INDEX]) &&
                    !(String.IsNullOrEmpty(datas[CSVFormat.OPERATION_INDEX]))
                    )
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

    }//class CSVLoadOperationThread : CSVLoadThread
}
