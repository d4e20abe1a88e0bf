/*
 * Pairs a name and a search condition with two operations: turning an input string into a link
 * path, and testing a selected range against a search range in a given order.
 */
using System;
using Microsoft.Office.Interop.Excel;

namespace SYMERIX.XDDPExcelAddin.TM
{
    /// <summary>
    /// ハイパーリンクのパスを必要に応じて変更するインターフェースです．
    /// </summary>
    public interface ILinkPathItem : IDisposable
    {
        /// <summary>
        /// 項目名
        /// </summary>
        string Name
        {
            get;
        }
        /// <summary>
        /// 検索のための条件
        /// </summary>
        string SearchCodition
        {
            get;
        }
        /// <summary>
        /// ハイパーリンク先のパスを戻します．
        /// </summary>
        string GetPath(string input);
        bool CheckIsTarget(Range selRange, Range searchRange, XlSearchOrder searchOrder);

    }
}
