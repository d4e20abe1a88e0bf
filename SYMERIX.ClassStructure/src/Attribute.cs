/*
 * Represents an attribute node in the class structure. It records whether the attribute is static,
 * counts itself toward CSV output totals, and copies its own field when properties are taken over
 * from another node. Counting depends on the static _Countable switch, which every Attribute
 * instance shares. The per-kind tally goes into slot _INDEX of the caller's array.
 */
namespace SYMERIX.ClassStructure
{
    /// <summary>
    /// 属性クラスのノード
    /// </summary>
    public class Attribute : Node
    {
        #region 定数
        /// <summary>
        /// シリアライズ時の属性リストのindex（オプション）
        /// </summary>
        public const short _INDEX = 3;
        /// <summary>
        /// GUID作成時の属性情報の種別
        /// </summary>
        public const string _GUID_TYPE = "a";
        #endregion

        #region public static member
        /// <summary>
        /// 属性情報をカウントするか
        /// </summary>
        public static bool _Countable = true;
        #endregion

        #region メンバー宣言

        /// <summary>
        /// static属性かどうか
        /// </summary>
        private bool _isStatic;

        #endregion

        #region プロパティメソッド

        /// <summary>
        /// static属性かどうか
        /// </summary>
        public bool IsStatic
        {
            get { return _isStatic; }
            set { _isStatic = value; }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public Attribute()
        {
        }

        #endregion

        #region メソッド

        /// <summary>
        /// CSV出力対象となる項目を数えます。
        /// </summary>
        /// <param name="bNewNodeCount">New用ノードを含めるか</param>
        /// <param name="eachCountNum">属性数、操作数を格納する配列</param>
        /// <returns></returns>
        public override long CountNode(bool bNewNodeCount, long[] eachCountNum)
        {
            // When _Countable is false, the attribute adds nothing, neither to the return value
            // nor to the array.
            if (_Countable)
            {
                // The slot is bumped only when the array has at least four elements (Length > 3).
                // A null or shorter array still gives a return of 1.
                if (eachCountNum != null && eachCountNum.Length > Attribute._INDEX)
                {
                    eachCountNum[Attribute._INDEX]++;
                }
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// 子ノードから情報を設定します。
        /// </summary>
        /// <param name="node">CSVを出力するノード</param>
        /// <returns>結果</returns>
        public override bool SetNodeProperty(INode node, SetProperty sp)
        {
            Attribute attrNode = node as Attribute;
            if (attrNode == null)
            {
                return false;
            }
            // The type check comes first, then the base copies the shared node fields. If either
            // step fails, _isStatic keeps its old value.
            if (!base.SetNodeProperty(node, sp))
            {
                return false;
            }
            _isStatic = attrNode.IsStatic;
            return true;
        }

        #endregion
    }
}
