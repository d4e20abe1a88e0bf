/*
 * Parses an outline pickup string such as "O1,O2{1,3}[0],GS4" into a dictionary keyed by outline
 * level, each entry carrying optional target and show offset lists. The input is split on commas.
 * Because offset lists contain commas themselves, GetSearchOutline rejoins fragments while a '{'
 * or '[' is still open, using CheckOutlineData to detect that state. Each complete token is then
 * parsed by GetOutlineData, first as an 'O' entry stored under its level, then as a 'GS' entry
 * stored under the negated level. Dispose releases every condition together with the dictionary.
 */
using System;
using System.Collections.Generic;

namespace SYMERIX.XDDPExcelAddin.TM
{
    /// <summary>
    /// Offset lists for one level. Either list may be null when the token had no braces or brackets
    /// for it, and a token with neither gets no condition object at all.
    /// </summary>
    public class TMPickupSerarchOutineCondition:IDisposable
    {
        public List<int> _targetOffsetList;
        public List<int> _showOffsetList;
        public void Dispose()
        {
            if (_targetOffsetList != null)
            {
                _targetOffsetList.Clear();
                _targetOffsetList = null;
            }
            if (_showOffsetList != null)
            {
                _showOffsetList.Clear();
                _showOffsetList = null;
            }
        }

    }
    public class TMPickupSearchOutline : IDisposable
    {
        /// <summary>
        /// Separates tokens and also separates the offsets inside braces and brackets, which is why
        /// fragments must be rejoined.
        /// </summary>
        private const char SEPARATOR = ',';

        private const string OUTLIE_PREFIX = "O";
        private const string OUTLINE_BOUNDARY_PREFIX = "GS";

        private const string OUTLINE_OFFSET_START = "{";
        private const string OUTLINE_OFFSET_END = "}";

        private const string OUTLINE_SHOW_START = "[";
        private const string OUTLINE_SHOW_END = "]";

        /// <summary>
        /// Keys are 1 to 9 for 'O' tokens and -1 to -9 for 'GS' tokens. A value may be null for a
        /// bare token such as "O3".
        /// </summary>
        private Dictionary<int, TMPickupSerarchOutineCondition> _outlineDic;
        public Dictionary<int, TMPickupSerarchOutineCondition> OutlineDic
        {
            get { return _outlineDic; }
        }

        /// <summary>
        /// Returns null for any non-string object and for a string with no valid token. Tokens that
        /// fail to parse are skipped. A level repeated in one string makes Dictionary.Add throw
        /// ArgumentException, which reaches the caller.
        /// </summary>
        public static TMPickupSearchOutline GetSearchOutline(object obj)
        {
            if (obj is string)
            {
                string[] lineAry = ((string)obj).Split(SEPARATOR);
                Dictionary<int, TMPickupSerarchOutineCondition> dic = new Dictionary<int, TMPickupSerarchOutineCondition>();
                string lineData = string.Empty;
                bool checkOutline = false;
                bool checkShowOffset = false;
                foreach (string line in lineAry)
                {
                    // Trace for "O2{1,2}[3,4]": the split gives "O2{1", "2}[3" and "4]". The first
                    // fragment opens a brace and is held. The second closes it, but its own '[' is
                    // unclosed, so accumulation switches to the show state. "4]" then completes
                    // the token, which is parsed whole.
                    if (checkOutline)
                    {
                        lineData += SEPARATOR;
                        lineData += line;
                        if (line.IndexOf(OUTLINE_OFFSET_END) < 0)
                            continue;
                        checkOutline = false;
                        // The check runs on the last fragment only, so a '[' opened after the
                        // closing '}' keeps the token open.
                        if (CheckOutlineData(line, ref checkOutline, ref checkShowOffset))
                            continue;
                    }
                    else if (checkShowOffset)
                    {
                        lineData += SEPARATOR;
                        lineData += line;
                        if (line.IndexOf(OUTLINE_SHOW_END) < 0)
                            continue;
                        checkShowOffset = false;
                        // Likewise, a '{' opened after the closing ']' keeps accumulating.
                        if (CheckOutlineData(line, ref checkOutline, ref checkShowOffset))
                            continue;
                    }
                    else
                    {
                        // A new token replaces lineData. If it opens a list without closing it, it
                        // is held until the closing fragment arrives.
                        lineData = line;
                        if (CheckOutlineData(lineData, ref checkOutline, ref checkShowOffset))
                            continue;
                    }

                    int level;
                    TMPickupSerarchOutineCondition condition = null;

                    // 'O' is tried first, and a token that fails it falls through to 'GS'. GS
                    // levels are stored negated so both kinds share one dictionary without
                    // clashing.
                    if (GetOutlineData(lineData, OUTLIE_PREFIX, out level, out condition))
                    {
                        dic.Add(level, condition);
                    }
                    else if (GetOutlineData(lineData, OUTLINE_BOUNDARY_PREFIX, out level, out condition))
                    {
                        dic.Add(level * -1, condition);
                    }
                }
                if (dic.Count > 0)
                    return new TMPickupSearchOutline(dic);
            }
            return null;
        }
        public TMPickupSearchOutline(Dictionary<int, TMPickupSerarchOutineCondition> outlineDic)
        {
            _outlineDic = outlineDic;
        }

        /// <summary>
        /// Returns true and sets the matching flag when outlineData contains an opening '{' or '['
        /// but not its closing one. Braces are checked first, so at most one flag is set per call.
        /// </summary>
        private static bool CheckOutlineData(string outlineData, 
            ref bool checkOutline, 
            ref bool checkShowOffset)
        {
            if ((0 <= outlineData.IndexOf(OUTLINE_OFFSET_START))
                && (0 > outlineData.IndexOf(OUTLINE_OFFSET_END)))
            {
                checkOutline = true;
                return true;
            }
            if((0 <= outlineData.IndexOf(OUTLINE_SHOW_START)) 
                && (0 > outlineData.IndexOf(OUTLINE_SHOW_END)))
            {
                checkShowOffset = true;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Accepts the prefix, a level number, then optionally '{targets}', '[shows]', or both in
        /// either order. The level text runs from the end of the prefix to the first opening
        /// bracket and must parse to 1 through 9. Any other layout, such as unmatched brackets or a
        /// '{' or '[' directly after 'O', leaves indexString null and returns false. Example:
        /// "O2[0,-1]" gives index 2, show list [0, -1] and a null target list.
        /// </summary>
        private static bool GetOutlineData(string data, 
            string checkPrefix, 
            out int index,
            out TMPickupSerarchOutineCondition condition)
        {
            index = 0;
            condition = null;
            int outIndex = data.IndexOf(checkPrefix);
            string indexString = null;
            string targetString = null;
            string showString = null;

            if(outIndex >= 0)
            {
                int sIndex = outIndex + checkPrefix.Length;
                int targetFirstIndex = data.IndexOf(OUTLINE_OFFSET_START);
                int targetLastIndex = data.IndexOf(OUTLINE_OFFSET_END);
                int showFirstIndex = data.IndexOf(OUTLINE_SHOW_START);
                int showLastIndex = data.IndexOf(OUTLINE_SHOW_END);

                // Only braces are present, so the level lies between the prefix and '{'. The test
                // uses outIndex + 1, so for the two-letter GS prefix an empty level text can pass
                // here; TryParse rejects it later.
                if ((targetFirstIndex > outIndex + 1) && (showFirstIndex < 0))
                {
                    if (targetFirstIndex < targetLastIndex)
                    {
                        indexString = data.Substring(sIndex, targetFirstIndex - sIndex);
                        targetString = data.Substring(targetFirstIndex + 1, targetLastIndex - targetFirstIndex - 1);
                    }
                }
                else if ((showFirstIndex > outIndex + 1) && (targetFirstIndex < 0))
                {
                    if (showFirstIndex < showLastIndex)
                    {
                        indexString = data.Substring(sIndex, showFirstIndex - sIndex);
                        showString = data.Substring(showFirstIndex + 1, showLastIndex - showFirstIndex - 1);

                    }
                }
                else if ((-1 == targetFirstIndex) && (-1 == targetLastIndex) && (-1 == showFirstIndex) && (-1 == showLastIndex))
                {
                    indexString = data.Substring(sIndex, data.Length - sIndex);
                }
                else if ((targetFirstIndex < targetLastIndex) && (showFirstIndex < showLastIndex))
                {
                    if (targetFirstIndex < showFirstIndex)
                    {
                        if (targetFirstIndex > outIndex + 1)
                        {
                            indexString = data.Substring(sIndex, targetFirstIndex - sIndex);
                            targetString = data.Substring(targetFirstIndex + 1, targetLastIndex - targetFirstIndex - 1);
                            showString = data.Substring(showFirstIndex + 1, showLastIndex - showFirstIndex - 1);
                        }
                    }
                    else if (showFirstIndex > outIndex + 1)
                    {
                        indexString = data.Substring(sIndex, showFirstIndex - sIndex);
                        targetString = data.Substring(targetFirstIndex + 1, targetLastIndex - targetFirstIndex - 1);
                        showString = data.Substring(showFirstIndex + 1, showLastIndex - showFirstIndex - 1);
                    }
                }
            }

            int dataIndex;
            if (null != indexString)
            {
                // Int32.TryParse with default styles accepts surrounding spaces and a sign, so "
                // 3" is accepted, while 0 and 10 fall outside 1 to 9 and fail.
                if ((true == Int32.TryParse(indexString, out dataIndex)) && ((0 < dataIndex) && (9 >= dataIndex)))
                {
                    index = dataIndex;
                    // A bare level returns true with a null condition.
                    if ((null == targetString) && (null == showString))
                    {
                        return true;
                    }
                    List<int> showList = null;
                    List<int> targetList = null;
                    int num;
                    string[] saryS;
                    if (null != targetString)
                    {
                        targetList = new List<int>();
                        saryS = targetString.Split(SEPARATOR);
                        foreach (string s in saryS)
                        {
                            // One unparsable offset discards the whole token. Empty text between
                            // commas, as in "{1,,2}", also counts as unparsable.
                            if (false == Int32.TryParse(s, out num))
                            {
                                targetList = null;
                                return false;
                            }
                            targetList.Add(num);

                        }
                    }
                    if (null != showString)
                    {
                        showList = new List<int>();
                        saryS = showString.Split(SEPARATOR);
                        foreach (string s in saryS)
                        {
                            if (false == Int32.TryParse(s, out num))
                            {
                                showList = null;
                                return false;
                            }
                            showList.Add(num);

                        }
                    }
                    condition = new TMPickupSerarchOutineCondition();
                    condition._targetOffsetList = targetList;
                    condition._showOffsetList = showList;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Disposes each non-null condition, then clears the dictionary; OutlineDic returns null
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            if (_outlineDic != null)
            {
                foreach (int key in _outlineDic.Keys)
                {
                    TMPickupSerarchOutineCondition condition = _outlineDic[key];
                    if (condition != null)
                        condition.Dispose();
                }
                _outlineDic.Clear();
                _outlineDic = null;
            }
        }

    }
}
