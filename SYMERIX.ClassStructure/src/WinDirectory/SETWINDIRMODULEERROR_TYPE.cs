namespace SYMERIX.ClassStructure.WinDirectory
{
    /// <summary>
    /// フォルダ設定結果
    /// </summary>
    public enum SETWINDIRMODULEERROR_TYPE
    {
        /// <summary> 正常 </summary>
        NO_ERROR = 0,
        /// <summary> モジュールパッケージが存在しない </summary>
        ERROR_NOMODULEPACKAGE = 1,
        /// <summary> キャンセル </summary>
        CANCEL = 2,
    }
}
