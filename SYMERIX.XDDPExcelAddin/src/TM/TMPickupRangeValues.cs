/*
 * Caches the cell values of every area of an Excel range and tests a regular expression against
 * one row or column of each. SetRange must run first, because GetPickupProcCount and
 * CheckPickupHit only read the cached arrays. The search order decides which dimension is the key:
 * with xlByRows the key is a column and rows are scanned, otherwise the key is a row and columns
 * are scanned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using System.Text.RegularExpressions;

namespace SYMERIX.XDDPExcelAddin.TM
{
    public class TMPickupRangeValues : IDisposable
    {
        /// <summary>
        /// One array per area, taken from Range.Value, so both dimensions start at index 1.
        /// </summary>
        private List<object[,]> _RangeValuesAryList = new List<object[,]>();
        
        /// <summary>
        /// Drops values from an earlier call; an area whose Value is not a 2-D array, such as a
        /// single cell, fails the cast and is skipped.
        /// </summary>
        public void SetRange(Range range)
        {
            _RangeValuesAryList.Clear();

            object[,] rangevAry;

            foreach (Object objRangev in range.Areas)
            {
                rangevAry = ((Range)objRangev).Value as object[,];

                if (rangevAry != null)
                {
                    _RangeValuesAryList.Add(rangevAry);
                }
            }
        }

        /// <summary>
        /// Only the first area's size counts. For a 5-row by 3-column area with xlByRows, the upper
        /// bound of dimension 1 is 3, so the result is 4, one past the last 1-based index.
        /// </summary>
        public int GetPickupProcCount(XlSearchOrder searchOrder)
        {
            if (_RangeValuesAryList.Count < 1)
            {
                return 0;
            }

            object[,] rangevAry = _RangeValuesAryList[0];

            if (searchOrder == XlSearchOrder.xlByRows)
            {
                return rangevAry.GetUpperBound(1) + 1;
            }
            else
            {
                return rangevAry.GetUpperBound(0) + 1;
            }
        }

        /// <summary>
        /// With multiRangeOr the result is true if any scanned cell in any area matches; otherwise
        /// it is true only if every scanned cell matches. With no cached areas the initial value is
        /// returned: false for OR, true for AND.
        /// </summary>
        public bool CheckPickupHit(int keyIndex, XlSearchOrder searchOrder, TMPickupSearchConditionItem searchConditionItem, bool multiRangeOr)
        {
            string regcodition = searchConditionItem.SearchCodition;

            bool bNotCheck = false;
            bool bRet = false;

            if (multiRangeOr)
            {
                bRet = false;
            }
            else
            {
                bRet = true;
            }
            
            int rangevLength;

            foreach (object[,] rangevAry in _RangeValuesAryList)
            {
                if (searchOrder == XlSearchOrder.xlByRows)
                {
                    rangevLength = rangevAry.GetUpperBound(0) + 1;
                }
                else
                {
                    rangevLength = rangevAry.GetUpperBound(1) + 1;
                }

                // Starting at 1 with the bound plus one as the limit visits every 1-based cell on
                // the key line.
                for (int nc = 1; nc < rangevLength; nc++)
                {
                    object vStr;

                    if (searchOrder == XlSearchOrder.xlByRows)
                    {
                        vStr = rangevAry[nc, keyIndex];
                    }
                    else
                    {
                        vStr = rangevAry[keyIndex, nc];
                    }

                    // Empty cells are tested as an empty string, so a pattern that matches empty
                    // text counts them as hits.
                    string valueStr = string.Empty;

                    if (vStr != null)
                    {
                        valueStr = vStr.ToString();
                    }

                    if (Regex.IsMatch(valueStr, regcodition))
                    {
                        if (multiRangeOr)
                        {
                            bNotCheck = true;
                            bRet = true;
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (multiRangeOr)
                        {
                            continue;
                        }
                        else
                        {
                            bNotCheck = true;
                            bRet = false;
                            break;
                        }
                    }
                }
                // bNotCheck marks that the result is already decided, so the remaining areas are
                // skipped.
                if (bNotCheck)
                {
                    break;
                }
            }
            return bRet;
        }


        /// <summary>
        /// The list is set to null, so the instance must not be used after Dispose.
        /// </summary>
        public void Dispose()
        {
            _RangeValuesAryList.Clear();
            _RangeValuesAryList = null;
        }
    }
}
