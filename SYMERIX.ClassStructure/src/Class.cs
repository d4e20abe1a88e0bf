/*
 * Represents a class element in the structure tree and keeps its members in two SortedLists of
 * node buckets, one for attributes and one for operations. Node.Add fills these buckets, and
 * SortAll orders the nodes inside each bucket. CountNode totals how many CSV rows the class
 * produces, honouring static switches on Class, Attribute and Operation that can turn counting off
 * or collapse a member list to a single row. SetNodeProperty copies the shared node fields through
 * the base class and then copies the abstract flag.
 */
using System;
using System.Collections.Generic;

namespace SYMERIX.ClassStructure
{
    /// <summary>
    /// クラスクラスのノード
    /// </summary>
    public class Class : Node
    {
        #region 定数
        /// <summary>
        /// シリアライズ時のクラスリストのindex（必須）
        /// </summary>
        public const short _INDEX = 2;
        /// <summary>
        /// ステレオタイプのインターフェース文字列
        /// </summary>
        public const string INTERFACE_STEREOTYPE = "Interface";
        /// <summary>
        /// ステレオタイプの構造体文字列
        /// </summary>
        public const string STRUCT_STEREOTYPE = "Struct";
        /// <summary>
        /// ステレオタイプの列挙型文字列
        /// </summary>
        public const string ENUM_STEREOTYPE = "Enumeration";
        /// <summary>
        /// ステレオタイプのUnion型文字列
        /// </summary>
        public const string UNION_STEREOTYPE = "Union";
        /// <summary>
        /// GUID作成時のクラス情報の種別
        /// </summary>
        public const string _GUID_CLASS_TYPE = "e";
        /// <summary>
        /// GUID作成時のダイアグラム情報の種別
        /// </summary>
        public const string _GUID_DIAGRAM_TYPE = "d";
        /// <summary>
        /// GUIDの出力する際の文字列の形式
        /// </summary>
        public const string _DATA_FORMAT = "{{{0}}}";
        /// <summary>
        /// GUID作成時のソースファイル上のパスの種別
        /// </summary>
        public const string _SRCFILENAME_TYPE = "f";
        #endregion

        #region public static member
        /// <summary>
        /// クラス情報をカウントするか
        /// </summary>
        public static bool _Countable = true;
        /// <summary>
        /// 構造体情報を除くクラス情報をカウントするか
        /// </summary>
        public static bool _CountableStructNewOperation = true;
        /// <summary>
        /// カウント対象外でも存在する場合に1件としてカウントするか
        /// </summary>
        public static bool _CountableExist = true;
        #endregion

        #region メンバー宣言

        /// <summary>
        /// 抽象クラスかどうか
        /// </summary>
        private bool _isAbstract = false;
        /// <summary>
        /// 属性リスト
        /// </summary>
        private SortedList<string, List<INode>> _attrbute = new SortedList<string, List<INode>>(new SterotypeComparer());
        /// <summary>
        /// 操作リスト
        /// </summary>
        private SortedList<string, List<INode>> _operation = new SortedList<string, List<INode>>(new SterotypeComparer());

        #endregion

        #region プロパティメソッド
        /// <summary>
        /// 属性リスト
        /// </summary>
        public SortedList<string, List<INode>> Attrbute
        {
            // Keys are the strings Node.Add chose for each member, which is the stereotype by
            // default, ordered by SterotypeComparer; each value is the list of attribute nodes
            // that share that key.
            get { return _attrbute; }
        }
        /// <summary>
        /// 操作リスト
        /// </summary>
        public SortedList<string, List<INode>> Operation
        {
            get { return _operation; }
        }

        /// <summary>
        /// 抽象クラスかどうか
        /// </summary>
        public bool IsAbstract
        {
            get { return _isAbstract; }
            set { _isAbstract = value; }
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public Class()
        {
        }
        
        #endregion

        #region メソッド

        /// <summary>
        /// リストなかにあるものを全部整列
        /// </summary>
        /// <param name="bAscending"></param>
        public void SortAll(bool bAscending)
        {
            // Sorting happens only inside each key's list; the order of the keys themselves is
            // fixed by the SortedList comparer. When bAscending is false, each list is sorted and
            // then reversed.
            Node.SortAllNodeList(Attrbute, bAscending);
            Node.SortAllNodeList(Operation, bAscending);
        }

        /// <summary>
        /// CSV出力対象となる項目を数えます。
        /// </summary>
        /// <param name="bNewNodeCount">New用ノードを含めるか</param>
        /// <param name="eachCountNum">属性数、操作数を格納する配列</param>
        /// <returns></returns>
        public override long CountNode(bool bNewNodeCount, long[] eachCountNum)
        {
            // When class counting is off, the class contributes nothing, its attributes and
            // operations contribute nothing, and eachCountNum is left untouched.
            if(!_Countable)
            {
                return 0;
            }
            // Starts at 1 for the class's own row; the attribute and operation counters start at 0
            // and are added to it below.
            long returnNodeCount = 1;
            long attrNodeCount = 0;
            long operNodeCount = 0;

            // With attribute counting on, every attribute in every bucket counts. With it off, a
            // class that has at least one attribute still gets one row when _CountableExist is
            // set. Example: buckets of 2 and 3 attributes give 5 with counting on and 1 with
            // counting off.
            if(Attribute._Countable)
            {
                foreach(KeyValuePair<string, List<INode>> attrList in _attrbute)
                {
                    returnNodeCount += attrList.Value.Count;
                    attrNodeCount += attrList.Value.Count;
                }
            }
            else if(_CountableExist && IsExistNode(_attrbute))
            {
                returnNodeCount++;
                attrNodeCount++;
            }

            // ダイアグラム追加情報のためにNew用ノードを追加するかどうか
            if (bNewNodeCount)
            {
                // One extra row is added for the placeholder attribute, whatever the stereotype
                // is.
                returnNodeCount++;
                attrNodeCount++;
            }

            // Applies the same rule as for attributes, this time to the operation buckets and
            // Operation._Countable.
            if(SYMERIX.ClassStructure.Operation._Countable)
            {
                foreach (KeyValuePair<string, List<INode>> operList in _operation)
                {
                    returnNodeCount += operList.Value.Count;
                    operNodeCount += operList.Value.Count;
                }
            }
            else if (_CountableExist && IsExistNode(_operation))
            {
                returnNodeCount++;
                operNodeCount++;
            }

            // ダイアグラム追加情報のためにNew用ノードを追加するかどうか
            if (bNewNodeCount)
            {
                // ステレオタイプメンバーか判定
                bool bStreotypeMamber = true;

                // ステレオタイプが列挙型かチェックする
                if (Sterotype.IndexOf(Class.ENUM_STEREOTYPE, StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    // 列挙型の場合はOperation情報が存在しないので、NEW用ノードの作成をしない
                    bStreotypeMamber = false;
                }
                // ステレオタイプがUnion型かチェックする
                else if (Sterotype.IndexOf(Class.UNION_STEREOTYPE, StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    // Union型の場合はOperation情報が存在しないので、NEW用ノードの作成をしない
                    bStreotypeMamber = false;
                }
                else if (Sterotype.IndexOf(Class.STRUCT_STEREOTYPE, StringComparison.CurrentCultureIgnoreCase) >= 0 && !_CountableStructNewOperation)
                {
                    // 構造体情報で且つ、クラス情報のCSV出力対象から構造体情報が除外されている場合
                    // 構造体のOperation情報が存在しないので、NEW用ノードの作成をしない
                    bStreotypeMamber = false;
                }

                // ステレオタイプメンバーの場合のみNew用ノードのプロパティを設定する
                if (bStreotypeMamber)
                {
                    // The placeholder operation row is added only when the stereotype contains
                    // neither Enumeration nor Union (a case-insensitive substring match) and is
                    // not a Struct excluded by _CountableStructNewOperation. Example: a stereotype
                    // of "struct" with that flag set to false gives no extra row.
                    returnNodeCount++;
                    operNodeCount++;
                }
            }

            // Per-kind totals are added to the array rather than overwriting it, so one array can
            // be passed through many classes. Each index is written only if the array is long
            // enough, and a null array skips this step entirely.
            if (eachCountNum != null)
            {
                if (eachCountNum.Length > Class._INDEX)
                {
                    // Counts this class once per call.
                    eachCountNum[Class._INDEX]++;
                }

                if (eachCountNum.Length > Attribute._INDEX)
                {
                    eachCountNum[Attribute._INDEX] += attrNodeCount;
                }
                if (eachCountNum.Length > SYMERIX.ClassStructure.Operation._INDEX)
                {
                    eachCountNum[SYMERIX.ClassStructure.Operation._INDEX] += operNodeCount;
                }
            }

            // Worked example: with counting on, 2 attributes, 3 operations, bNewNodeCount true and
            // a plain stereotype, the result is 1 + 2 + 1 + 3 + 1 = 8, with attrNodeCount 3 and
            // operNodeCount 4.
            return returnNodeCount;

        }

        /// <summary>
        /// 子ノードから情報を設定します。
        /// </summary>
        /// <param name="node">CSVを出力するノード</param>
        /// <returns>結果</returns>
        public override bool SetNodeProperty(INode node, SetProperty sp)
        {
            // Only another Class can be the source; any other node type returns false and nothing
            // is copied.
            Class clNode = node as Class;
            if (clNode == null)
            {
                return false;
            }
            // The abstract flag is copied only after the base copy succeeds, and it is copied
            // whatever the flags in sp say.
            if (!base.SetNodeProperty(node, sp))
            {
                return false;
            }
            _isAbstract = clNode.IsAbstract;

            return true;
        }
        #endregion
    }
}
