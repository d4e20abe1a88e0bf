/*
 * Turns one module's block of CSV lines into a Module node and hands each namespace sub-block to a
 * CSVLoadNameSpaceThread whose parent is that module. CreateNodeList either calls CallbackMethod
 * at once, which runs CreateNodeListThread on the calling thread, or starts CreateNodeListThread
 * through BeginInvoke with CallbackMethod as the completion callback. CallbackMethod adds the
 * built node to the parent Structure under its ThreadSync lock. Under _threadNumSync it then
 * records failed lines and lowers _threadNum. Each CreateNodeList raises that count before any
 * work, so _threadEndEvent is set only when every started loader has finished.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace SYMERIX.ClassStructure.CSV
{
    public class CSVLoadModuleThread : CSVLoadThread
    {
        public CSVLoadModuleThread(
            List<CSVLoadLineItem> inputLineList, 
            INode parentNode) : base(inputLineList, parentNode) 
        { 
        }

        #region CSVLoadThread Members

        /// <summary>
        /// The count is raised before work starts, so a child loader that finishes first cannot
        /// bring it to zero while this block is pending. True is returned on both paths, so
        /// failures show up only through the error lists.
        /// </summary>
        public override bool CreateNodeList(bool threadOn)
        {
            _threadOn = threadOn;

            //ThreadNum +1
            Interlocked.Increment(ref _threadNum);

            if (!_threadOn)
            {
                CallbackMethod(null);
                return true;
            }
            
            CreateNodeListAsyncDelegate createNodeListAsyncDelegate = 
                new CreateNodeListAsyncDelegate(this.CreateNodeListThread);
            // The delegate is passed as the async state so CallbackMethod can call EndInvoke on
            // it.
            createNodeListAsyncDelegate.BeginInvoke(
                new AsyncCallback(this.CallbackMethod),
                createNodeListAsyncDelegate
                );

            return true;
        }

        /// <summary>
        /// Walks the lines in order: the first is the module itself, and later lines are grouped by
        /// namespace, each group opened by a namespace header line. errorHandleUsingNonReserve
        /// drops only the current line, while errorHandleNested keeps dropping the lines of a
        /// namespace whose header has a non-empty Non cell. Returns true when this pass logged no
        /// error lines.
        /// </summary>
        public override bool CreateNodeListThread()
        {
            Module preModule = null;
            bool errorHandleUsingNonReserve = false;
            bool errorHandleNested = false;
            string preNameSpace = null;
            List<CSVLoadLineItem> inputLineList = new List<CSVLoadLineItem>();
            CSVLoadThread csvThread;

            foreach (CSVLoadLineItem lineItem in _inputLineList)
            {
                // The first line is taken as the module header without a format check, and Data is
                // read only from a row with all nine cells.
                if (preModule == null)
                {
                    preModule = new Module();

                    preModule.Name = lineItem.Datas[CSVFormat.MODULE_INDEX];
                    preModule.Sterotype = lineItem.Datas[CSVFormat.STEREOTYPE_INDEX];
                    if (lineItem.Datas.Length == CSVFormat._header_colums.Count)
                    {
                        preModule.Data = lineItem.Datas[CSVFormat.DATA_INDEX];
                    }

                    _outputNodeList.Add(preModule);
                }
                else
                {
                    // The line after the module must open a namespace. A line that does not is
                    // logged and dropped, and the next line is tried again as the opening header.
                    if (preNameSpace == null)
                    {
                        if (!CSVLoadNameSpaceThread.CheckLineFormat(lineItem.Datas))
                        {
                            _errorLineList.Add(lineItem.Line);

                            errorHandleUsingNonReserve = true;
                            errorHandleNested = false;
                        }
                        else
                        {
                            preNameSpace = lineItem.Datas[CSVFormat.NAMESPACE_INDEX];

                            // A namespace header with a non-empty Non cell is dropped, together
                            // with every following line of that namespace.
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
                        if (CSVLoadNameSpaceThread.CheckLineFormat(lineItem.Datas))
                        {
                            preNameSpace = lineItem.Datas[CSVFormat.NAMESPACE_INDEX];

                            if (!String.IsNullOrEmpty(lineItem.Datas[CSVFormat.NON_INDEX]))
                            {
                                errorHandleUsingNonReserve = true;
                            }

                            // If the group being closed was a skipped namespace and the new header
                            // is not flagged, nothing was gathered, so skipping stops and no child
                            // is started.
                            if (errorHandleNested && !errorHandleUsingNonReserve)
                            {
                                errorHandleNested = false;
                            }
                            else
                            {
                                // Otherwise the gathered lines, header first, go to a child loader
                                // with the module as parent, and the list restarts. A flagged new
                                // header begins another skipped run.
                                csvThread = new CSVLoadNameSpaceThread(
                                    inputLineList, 
                                    preModule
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
                            // A non-header line whose Namespace cell differs from the open group
                            // is logged and dropped. A matching line is dropped silently while a
                            // flagged namespace is being skipped.
                            if (!preNameSpace.Equals(lineItem.Datas[CSVFormat.NAMESPACE_INDEX]))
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

                    // The drop flag covers this line only, so it is reset here. Any line not
                    // flagged joins the current group.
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

            // The last group has no later header to close it, so it is sent here. For rows M, N1
            // header, N1 row, N2 header flagged, N2 row, the group [N1 header, N1 row] goes out
            // when N2's header arrives, both N2 rows are dropped, and nothing is left for this
            // step.
            if (inputLineList.Count > 0)
            {
                csvThread = new CSVLoadNameSpaceThread(
                    inputLineList, 
                    preModule
                    );
                csvThread.CreateNodeList(false);
                inputLineList.Clear();
            }


            return _errorLineList.Count==0;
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
                // EndInvoke returns CreateNodeListThread's result and rethrows any exception
                // raised on the worker.
                returnValue = thread.EndInvoke(ar);
            }

            // The parent is used as a Structure; its ThreadSync lock serialises additions to its
            // Module lists made by loaders running at the same time.
            Structure parent = _parentNode as Structure;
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
                parent.AddList(_outputNodeList, parent.Module, sort);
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
               // Error lines are shared only when this pass failed. The decrement happens inside
               // the same lock, so by the time the count reaches zero every loader's errors are
               // already in _allErrorLineList.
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
        /// Matches a module header: eight or nine cells, a Module name, and empty Namespace, Class,
        /// Attribute and Operation cells. Any other row length returns false before a cell is read.
        /// </summary>
        public static bool CheckLineFormat(string[] datas)
        {
            if (datas.Length == CSVFormat._header_colums.Count ||
                datas.Length == CSVFormat._header_colums.Count - 1)
            {
                if (!(String.IsNullOrEmpty(datas[CSVFormat.MODULE_INDEX])) &&
                    String.IsNullOrEmpty(datas[CSVFormat.NAMESPACE_INDEX]) &&
                    String.IsNullOrEmpty(datas[CSVFormat.CLASS_INDEX]) &&
                    String.IsNullOrEmpty(datas[CSVFormat.ATTRIBUTE_INDEX]) &&
                    String.IsNullOrEmpty(datas[CSVFormat.OPERATION_INDEX]))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
