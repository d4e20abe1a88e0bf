/*
 * Builds a display signature for an EA operation: its name, the parameters in parentheses, a
 * colon, "const " when the operation is constant, then the return type. Each parameter is
 * name:type, with "const " before the type when the parameter is constant. The link controller
 * uses this signature as the method label.
 */
using System;
using EA;

namespace SYMERIX.EACommon
{
    /// <summary>
    /// メソッドにデータを作成するユーティリティクラス
    /// </summary>
    public class EAOperationProc
    {
        /// <summary>
        /// constを付ける場合の文字列定義
        /// </summary>
        public const string CONST_NAME = "const ";

        /// <summary>
        /// パラメーターの区切りをする場合に使用する文字
        /// </summary>
        public const string PARAMETER_DELIMITER = ",";

        /// <summary>
        /// メソッドの名前生成に使用するフォーマット
        /// </summary>
        public const string OPERATION_NAME_FORMAT = "{0}({1}):{2}{3}";
        public const string OPERATION_PARAMETER_NAME_FORMAT = "{0}:{1}{2}";

        /// <summary>
        /// メソッドの情報を文字列化したくてアクセスして来たときに使用する
        /// </summary>
        public static string GetOperationFullName(EA.Method eam)
        {
            //	デフォルト名作成
            string front;
            if (eam.IsConst)
            {
                front = CONST_NAME;
            }
            else
            {
                front = string.Empty;
            }

            int index = 0;
            string op_member = string.Empty;
            // A comma goes before every parameter but the first, so an operation without
            // parameters gets empty parentheses.
            foreach (EA.Parameter aEap in eam.Parameters)
            {
                if (0 != index)
                {
                    op_member += PARAMETER_DELIMITER;
                }

                op_member += MakeParameterString(aEap);
                ++index;
            }

            // Example: Add with parameters a:int and constant b:string, IsConst false and
            // ReturnType bool gives Add(a:int,b:const string):bool.
            return string.Format(OPERATION_NAME_FORMAT,
                                eam.Name,
                                op_member,
                                front,
                                eam.ReturnType);
        }

        /// <summary>
        /// Formats one parameter; for example, b with IsConst true and Type string gives b:const
        /// string.
        /// </summary>
        public static string MakeParameterString(EA.Parameter eap)
        {
            //	デフォルト名作成
            string front;
            if (eap.IsConst)
            {
                front = CONST_NAME;
            }
            else
            {
                front = string.Empty;
            }

            return string.Format(OPERATION_PARAMETER_NAME_FORMAT, eap.Name, front, eap.Type);
        }
    }
}
