/*
 * Serializable formatting for each kind of inserted TM column: text and background colors, bold, a
 * display-name resource ID and two alignments. Alignment is stored as an int so it serializes, and
 * accessors convert it to and from Excel.Constants.
 */
using System;
using Excel = Microsoft.Office.Interop.Excel;

namespace SYMERIX.XDDPExcelAddin.TM
{
    /// <summary>
    /// TM挿入列の種別ごとの文字飾り設定（ユーザー設定に保存する）
    /// </summary>
    [Serializable]
    public class TMColumnSettingItem
    {
        /// <summary>文字色</summary>
        public ColorSerializable _textColor = new ColorSerializable();
        /// <summary>背景色（Aが0なら塗りつぶしなし）</summary>
        public ColorSerializable _backGroundColor = new ColorSerializable();
        /// <summary>太字</summary>
        public bool _bold = false;
        /// <summary>表示名のリソースID</summary>
        public string _resourceID = string.Empty;
        /// <summary>左右寄せ</summary>
        public TMColumnSettingAlignment _horizontalAlignment = new TMColumnSettingAlignment();
        /// <summary>上下寄せ</summary>
        public TMColumnSettingAlignment _verticalAlignment = new TMColumnSettingAlignment();
    }

    /// <summary>
    /// Excelの文字揃えの値を保存できる形で持つ
    /// </summary>
    [Serializable]
    public class TMColumnSettingAlignment
    {
        /// <summary>Excelの文字揃えの値（xlCenter等）</summary>
        public int _xlData = (int)Excel.Constants.xlCenter;

        /// <summary>
        /// Stores the enum as its int value; the field starts as xlCenter.
        /// </summary>
        public void SetxlData(Excel.Constants data)
        {
            _xlData = (int)data;
        }

        /// <summary>
        /// Casts the stored int back, so a value saved earlier comes back as the same constant.
        /// </summary>
        public Excel.Constants GetxlData()
        {
            return (Excel.Constants)_xlData;
        }
    }
}
