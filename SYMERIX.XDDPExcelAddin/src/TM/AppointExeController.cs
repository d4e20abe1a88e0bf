/*
 * Builds the command-line parameter for an external executable from the file name, class and
 * member text that callers put in the singleton's public fields. The member text chooses which of
 * the caller's parameter templates to use: attribute, property or method. Otherwise the class
 * template is used when class text is present, and the file-name template when it is not. Each
 * %KIND% token in the chosen template is then replaced with the matching value, and a missing
 * value becomes empty.
 */
using System;
using SYMERIX.UMLProc;

namespace SYMERIX.XDDPExcelAddin.TM
{
    /// <summary>
    /// 任意実行形式へ渡すパラメーターを、リンクするセルのファイル名・クラス・メンバーから作る
    /// （リンク先の種別 EXELINKPARAMETER_TYPE のパラメーターを選び、その中の %FILENAME% 等を
    /// APPOINTEXE_PARAMETER_PARTS_KIND の名前で置き換える）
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

        /// <param name="parameterDatas">EXELINKPARAMETER_TYPE の順のパラメーター</param>
        public string GetExeParameter(string[] parameterDatas)
        {
            string member = _linkAttributeMethod ?? string.Empty;
            string classData = _classData ?? string.Empty;
            string methodName = null, argument = null, attributeName = null, attributeType = null, returnType = null;
            EXELINKPARAMETER_TYPE type = (classData.Length > 0) ? EXELINKPARAMETER_TYPE.find_class : EXELINKPARAMETER_TYPE.find_filename;
            if (member.Length > 0 && AttributeProc.IsAttribute(member))
            {
                type = EXELINKPARAMETER_TYPE.find_attribute;
                attributeName = AttributeProc.GetAttributeName(member);
                attributeType = AttributeProc.GetAttributeReturn(member);
            }
            else if (member.Length > 0 && FunctionProc.GetEachParameter(member, out methodName, out argument))
            {
                type = FunctionProc.IsProperty(member) ? EXELINKPARAMETER_TYPE.find_property : EXELINKPARAMETER_TYPE.find_method;
                int index = member.LastIndexOf(':');
                // The return type is the text after the last colon, but only when that colon
                // follows the last closing parenthesis: "Run(a,b):int" gives "int", while
                // "Run(a:int)" gives empty.
                returnType = (index > member.LastIndexOf(')')) ? member.Substring(index + 1) : string.Empty;
            }
            // A null array, an index past the end or an empty entry returns that null or empty
            // value with no substitution.
            string parameterData = (parameterDatas != null && parameterDatas.Length > (int)type) ? parameterDatas[(int)type] : null;
            if (string.IsNullOrEmpty(parameterData))
            {
                return parameterData;
            }
            // The entry order must match the numeric values of APPOINTEXE_PARAMETER_PARTS_KIND,
            // because the loop below indexes this array by the enum value. Argument count: "a,b"
            // gives "2", a method with no arguments gives "0", and no method name gives an empty
            // substitution.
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
                // The token is the kind's enum name between percent signs, and every occurrence of
                // it is replaced.
                parameterData = parameterData.Replace("%" + kind + "%", values[(int)kind] ?? string.Empty);
            }
            return parameterData;
        }
    }
}
