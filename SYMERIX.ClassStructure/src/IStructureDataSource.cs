using System.Text;

namespace SYMERIX.ClassStructure
{
    /// <summary>
    /// 読み込み結果
    /// </summary>
    public enum LOADRESULT_TYPE
    {
        /// <summary> 読み込み成功 </summary>
        SUCCESS,
        /// <summary> 出力フォーラメット以外出会った </summary>
        ERROR_FORMAT,
        /// <summary> そういうException </summary>
        ERROR,
    }

    /// <summary>
    /// 読込/保存の機能を持つIStructureDataSource。
    /// </summary>
    public interface IStructureDataSource
    {
        #region 読み込みエラー情報
        /// <summary>
        /// 読み込みエラー情報
        /// </summary>
        LoadErrorDataSource LoadError { get; }
        #endregion

        #region 読み込み

        /// <summary>
        /// ファイルから構造体に読み込む処理
        /// </summary>
        /// <param name="strFileName">読み込み元ファイル名</param>
        /// <param name="bOverwrite">trueなら上書き、falseなら追加</param>
        /// <param name="cs">ファイルから新たに作った構造体のNode情報</param>
        /// <param name="bSortStereotype">読み込み後に全スケレオタイプソートを実行するか</param>
        /// <param name="loadEncod">ファイルを読み込む際に指定するエンコード</param>
        /// <returns>読み込み結果</returns>
        LOADRESULT_TYPE Load(
            string strFileName,
            bool bOverwrite,
            Structure cs,
            bool bSortStereotype,
            System.Text.Encoding loadEncod
            );

        #endregion

        #region 構造体保存

        /// <summary>
        /// 構造体をファイルに保存する構造体
        /// </summary>
        /// <param name="strFileName">保存先のファイル名</param>
        /// <param name="cs">保存対象の構造体</param>
        /// <returns>保存成功:true</returns>
        bool Save(string strFileName, Structure cs);

        #endregion
    }
}
