using System;
using SYMERIX.UMLProc;

namespace SYMERIX.XDDPExcelAddin.TM
{
    /// <summary>
    /// 任意実行形式へ渡すパラメーターを、リンクするセルのファイル名・クラス・メンバーから作る
    /// （パラメーター中の %FILENAME% 等を APPOINTEXE_PARAMETER_PARTS_KIND の名前で置き換える）
    /// </summary>
    public class AppointExeController
    {
        private static readonly AppointExeController _instance = new AppointExeController();
        public static AppointExeController Instance { get { return _instance; } }

        /// <summary>ファイル名</summary>
        public string _fileName = string.Empty;
        /// <summary>クラスセルの値</summary>
        public string _classData = string.Empty;
        /// <summary>属性・メソッドセルの値（「名前:型」）</summary>
        public string _linkAttributeMethod = string.Empty;

        public string GetExeParameter(string parameterData)
        {
            if (string.IsNullOrEmpty(parameterData))
            {
                return parameterData;
            }
            string member = _linkAttributeMethod ?? string.Empty;
            string methodName = null, argument = null, attributeName = null, attributeType = null, returnType = null;
            if (member.Length > 0 && AttributeProc.IsAttribute(member))
            {
                attributeName = AttributeProc.GetAttributeName(member);
                attributeType = AttributeProc.GetAttributeReturn(member);
            }
            else if (member.Length > 0 && FunctionProc.GetEachParameter(member, out methodName, out argument))
            {
                int index = member.LastIndexOf(':');
                returnType = (index > member.LastIndexOf(')')) ? member.Substring(index + 1) : string.Empty;
            }
            string classData = _classData ?? string.Empty;
            string[] values = new string[] {
                _fileName,
                ClassProc.RemoveStereoType(classData),
                ClassProc.GetStereotypeData(classData),
                methodName,
                returnType,
                string.IsNullOrEmpty(argument) ? (methodName == null ? null : "0") : argument.Split(',').Length.ToString(),
                attributeName,
                attributeType };
            foreach (APPOINTEXE_PARAMETER_PARTS_KIND kind in Enum.GetValues(typeof(APPOINTEXE_PARAMETER_PARTS_KIND)))
            {
                parameterData = parameterData.Replace("%" + kind + "%", values[(int)kind] ?? string.Empty);
            }
            return parameterData;
        }
    }
}
