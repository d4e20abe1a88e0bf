using System.ComponentModel;

namespace SYMERIX.ClassStructure
{
    /// <summary> NodeListのソートキー </summary>
    public enum NodeListSortKeyType
    {
        /// <summary>
        /// Sort key choices for node lists; none keeps the order as it stands.
        /// </summary>
        none,
        stereotype,
        access,
    }

    /// <summary>
    /// 各種要素(Class,NameSpace,Structure)が持つプロパティをセットする機能を持つインタフェース
    /// </summary>
    public interface INode
    {
        #region 名称
        /// <summary> 名称 </summary>
        [DescriptionAttribute("各要素の名称")]
        string Name { set; get; }
        #endregion

        #region ステレオタイプ
        /// <summary> ステレオタイプ </summary>
        [DescriptionAttribute("Structure型を返す")]
        string Sterotype { set; get; }
        #endregion

        #region アクセス
        /// <summary> Access情報を取得するプロパティ </summary>
        [DescriptionAttribute("Access情報を取得する")]
        string Access { set; get; }
        #endregion

        #region データ
        /// <summary> データを設定するプロパティ </summary>
        [DescriptionAttribute("データを設定する")]
        string Data { set; get; }
        #endregion

        #region タグ
        /// <summary> タグ </summary>
        [DescriptionAttribute("タグオブジェクト")]
        object Tagobject { set; get; }
        #endregion

        #region 親
        /// <summary> 親 </summary>
        [DescriptionAttribute("親のプロパティ")]
        INode Parent { set; get; }
        #endregion

        #region ノード数カウント
        /// <summary>
        /// 指定したタイプのノード数をカウントする
        /// </summary>
        /// <param name="bNewNodeCount">ノード数リセットlフラグ(true:リセット)</param>
        /// <param name="eachCountNum">各要素数計算用リスト</param>
        /// <returns>ノード数</returns>
        long CountNode(bool bNewNodeCount, long[] eachCountNum);
        #endregion

        #region プロパティセット処理
        /// <summary>
        /// プロパティをセットする
        /// </summary>
        /// <param name="node">プロパティセットする INode</param>
        /// <param name="sp">StructureKey 情報</param>
        /// <returns></returns>
        bool SetNodeProperty(INode node, SetProperty sp);

        #endregion

        #region プロパティ取得
        /// <summary> スレッドセーフ用ロックオブジェクト </summary>
        [ReadOnly(true)]
        [Browsable(false)]
        [DescriptionAttribute("アクセスの保障用子要素")]
        object ThreadSync { get; }
        #endregion
        
    }
}
