/*
 * Turns one namespace's block of CSV lines into a NameSpace node and passes each class sub-block
 * to a CSVLoadClassThread whose parent is that namespace. It works like the module loader one
 * level down. CreateNodeList either calls CallbackMethod directly or runs CreateNodeListThread
 * through BeginInvoke, and CallbackMethod adds the node to the parent Module's NameSpace lists
 * under the module's ThreadSync lock. The shared _threadNum count is raised in each CreateNodeList
 * and lowered in each callback under _threadNumSync, and it sets _threadEndEvent on reaching zero.
 * Failed passes append their lines to _allErrorLineList.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace SYMERIX.ClassStructure.CSV
{
    public class CSVLoadNameSpaceThread : CSVLoadThread
    {
        #region Constructor

        public CSVLoadNameSpaceThread(
            List<CSVLoadLineItem> inputLineList,
            INode parentNode) : base(inputLineList, parentNode) 
        { 
        }

        #endregion


        #region CSVLoadThread Members

        /// <summary>
        /// Raising the count before any work keeps another loader's finishing callback from taking
        /// it to zero early. True is returned on both paths.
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
        /// Processes lines in order. The first becomes the namespace node, and each later class
        /// header opens a group whose lines are sent on when the next header or the end arrives.
        /// errorHandleUsingNonReserve drops the current line, and errorHandleNested drops the rest
        /// of a class whose header has a non-empty Non cell. Returns true when this pass logged no
        /// error lines.
        /// </summary>
        public override bool CreateNodeListThread()
        {
            NameSpace preNameSpace = null;
            bool errorHandleUsingNonReserve = false;
            bool errorHandleNested = false;
            string preClass = null;
            List<CSVLoadLineItem> inputLineList = new List<CSVLoadLineItem>();
            CSVLoadThread csvThread;

            foreach (CSVLoadLineItem lineItem in _inputLineList)
            {
                // The first line is taken as the namespace header without a check, and Data is
                // taken only from nine-cell rows.
                if (preNameSpace == null)
                {
                    preNameSpace = new NameSpace();

                    preNameSpace.Name = lineItem.Datas[CSVFormat.NAMESPACE_INDEX];
                    preNameSpace.Sterotype = lineItem.Datas[CSVFormat.STEREOTYPE_INDEX];
                    if (lineItem.Datas.Length == CSVFormat._header_colums.Count)
                    {
                        preNameSpace.Data = lineItem.Datas[CSVFormat.DATA_INDEX];
                    }

                    _outputNodeList.Add(preNameSpace);
                }
                else
                {
                    // The first line after the namespace header must be a class header. A line
                    // that is not is logged and dropped, and the next line is tried again as the
                    // opening header.
                    if (preClass == null)
                    {
                        if (!CSVLoadClassThread.CheckLineFormat(lineItem.Datas))
                        {
                            _errorLineList.Add(lineItem.Line);

                            errorHandleUsingNonReserve = true;
                            errorHandleNested = false;
                        }
                        else
                        {
                            preClass = lineItem.Datas[CSVFormat.CLASS_INDEX];

                            // A header flagged in Non starts a skipped class: the header and its
                            // member lines are left out.
                            if (!String.IsNullOrEmpty(lineItem.Datas[CSVFormat.NON_INDEX]))
                            {
                                errorHandleUsingNonReserve = true;
                                errorHandleNested = true;
                            }
                            else
                            {
                                errorHandleUsingNonReserve = false;
                                errorHandleNested = false;
                            }
                         }

                        inputLineList.Clear();
                    }
                    else
                    {
                        if (CSVLoadClassThread.CheckLineFormat(lineItem.Datas))
                        {
                            preClass = lineItem.Datas[CSVFormat.CLASS_INDEX];

                            if (!String.IsNullOrEmpty(lineItem.Datas[CSVFormat.NON_INDEX]))
                            {
                                errorHandleUsingNonReserve = true;
                            }

                            // If the class being ended was skipped and the new one is not, its
                            // group is empty, so skipping stops and no child loader is made.
                            if (errorHandleNested && !errorHandleUsingNonReserve)
                            {
                                errorHandleNested = false;
                            }
                            else
                            {

                                // Otherwise the collected lines go to a child loader with this
                                // namespace as parent, and the list restarts. For rows N, C1
                                // header, C1 row, C2 header flagged, C2 row, C3 header, the group
                                // [C1 header, C1 row] is sent when C2 arrives, both C2 rows are
                                // dropped, and [C3 header] is left for the final send.
                                csvThread = new CSVLoadClassThread(
                                    inputLineList, 
                                    preNameSpace
                                    );
                                csvThread.CreateNodeList(false);
                                inputLineList.Clear();

                                if (errorHandleUsingNonReserve)
                                {
                                    errorHandleNested = true;
                                }
                            }
                        }
                        else
                        {
                            // Rows whose Class cell does not match the open class are logged and
                            // dropped. Matching rows are dropped silently while the class is
                            // skipped.
                            if (!preClass.Equals(lineItem.Datas[CSVFormat.CLASS_INDEX]))
                            {
                                _errorLineList.Add(lineItem.Line);

                                errorHandleUsingNonReserve = true;
                            }
                            else
                            {
                                if (errorHandleNested)
                                {
                                    errorHandleUsingNonReserve = true;
                                }
                            }

                        }
                    }

                    // The drop applies to this row only; every row not flagged joins the open
                    // group.
                    if (errorHandleUsingNonReserve)
                    {
                        errorHandleUsingNonReserve = false;
                    }
                    else
                    {
                        inputLineList.Add(lineItem);
                    }

                } 
            }


            // Sends the final group, which no later header closes.
            if (inputLineList.Count > 0)
            {
                csvThread = new CSVLoadClassThread(
                    inputLineList, 
                    preNameSpace
                    );
                csvThread.CreateNodeList(false);
                inputLineList.Clear();
            }


            return _errorLineList.Count == 0;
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

             // The parent is used as a Module; its ThreadSync lock keeps loaders running at the
             // same time from adding to its NameSpace lists at once.
             Module parent = _parentNode as Module;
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
                 parent.AddList(_outputNodeList, parent.NameSpace, sort);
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
                // Errors are shared only for a failed pass, and the count is lowered inside the
                // same lock, so when it reaches zero all loaders' error lines are present.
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
        /// Matches a namespace header: eight or nine cells, Module and Namespace filled, and Class,
        /// Attribute and Operation empty. Any other length returns false.
        /// </summary>
        public static bool CheckLineFormat(string[] datas)
        {
            if (datas.Length == CSVFormat._header_colums.Count ||
                datas.Length == CSVFormat._header_colums.Count - 1)
            {
                if (!(String.IsNullOrEmpty(datas[CSVFormat.MODULE_INDEX])) &&
                    !(String.IsNullOrEmpty(datas[CSVFormat.NAMESPACE_INDEX])) &&
                    String.IsNullOrEmpty(datas[CSVFormat.CLASS_INDEX]) &&
                    String.IsNullOrEmpty(datas[CSVFormat.ATTRIBUTE_INDEX]) &&
                    String.IsNullOrEmpty(datas[CSVFormat.OPERATION_INDEX])
                    )
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
