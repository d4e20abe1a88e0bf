using SYMERIX.LinkInterProcess;
using System;

namespace SYMERIX.XDDPExcelLinkInterProcess
{
    #region TMLinkDelegate
    /// <summary>
    /// TM 連結委派
    /// </summary>
    public delegate TMLinkResult TMLinkDelegate(TMLinkData data);

    #endregion


    #region TMRefLinkDelegate
    /// <summary>
    /// TM 連結委派
    /// </summary>
    public delegate TMLinkResult TMRefLinkDelegate(VSSRCFindRefResult data);

    #endregion

    #region TMLinkData
    /// <summary>
    /// TM 連結資料
    /// </summary>
    [Serializable]
    public class TMLinkData
    {
        /// <summary>
        /// No default, so this is null unless set; the other two strings default to empty.
        /// </summary>
        public string _linkKeyName;

        public string _linkClassName = string.Empty;

        public string _linkAttributeMethod = string.Empty;

        /// <summary>
        /// The three-argument constructor never sets this, so it stays null there.
        /// </summary>
        public TMLinkAttribueMethod _linkAttribulteMethodData;
        /// <summary>
        /// Parameterless constructor leaves every string at its default: key null, class and
        /// attribute empty.
        /// </summary>
        public TMLinkData() { }
        /// <summary>
        /// Passing null for class or attribute overrides the empty-string default with null.
        /// </summary>
        public TMLinkData(string linkKeyName, 
                          string linkClassName,
                          string linkAttributeMethod)
        {

            _linkKeyName = linkKeyName;
            _linkClassName = linkClassName;
            _linkAttributeMethod = linkAttributeMethod;
        }
    }
    #endregion

    #region TMLinkResult
    /// <summary>
    /// TM 連結結果
    /// </summary>
    public enum TMLinkResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        SUCCESS,
        /// <summary>
        /// 不存在的 Key 值
        /// </summary>
        ERROR_NOEXISTKEY,
        /// <summary>
        /// 沒有的 Class 值
        /// </summary>
        WARNING_NOCLASS,
        /// <summary>
        /// 沒有的 Attribute 值
        /// </summary>
        WARNING_NOATTRIBUTEMETHOD,
        /// <summary>
        /// 設定錯誤
        /// </summary>
        ERROR_SETTING,
        /// <summary>
        /// 連結其他原因發生錯誤
        /// </summary>
        ERROR_OTHER
    }
    #endregion
}
