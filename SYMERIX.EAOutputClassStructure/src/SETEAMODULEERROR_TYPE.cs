namespace SYMERIX.EAOutputClassStructure
{
    /// <summary>
    /// モジュールパッケージ設定結果
    /// </summary>
    public enum SETEAMODULEERROR_TYPE
    {
        /// <summary> 正常 </summary>
        NO_ERROR = 0,
        /// <summary> モジュールパッケージが存在しない </summary>
        ERROR_NOMODULEPACKAGE = 1,
        /// <summary> パッケージ以外が選択されている </summary>
        ERROR_SELECTOTHERPACKAGE = 2,
        /// <summary> モジュール群が選択されていない </summary>
        ERROR_SELECTPACKAGES = 3,
    }
}
