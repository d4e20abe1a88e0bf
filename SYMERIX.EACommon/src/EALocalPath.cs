/*
 * Converts file paths between a %ID% token form and a real folder, using the semicolon-delimited
 * list in paths.txt under the user's roaming application data folder. Each line of that list holds
 * fields such as id=NAME and path=FOLDER. GetLocalPathAddaptFileName expands the first %ID% token
 * into its folder. GetLocalPathFilename does the reverse and returns one tokenized candidate per
 * matching line. Both return the input unchanged when the list file is missing or nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SYMERIX.EACommon
{
    /// <summary>
    /// EAのローミング対応のデータに変換するユーティリティクラス
    /// </summary>
    public class EALocalPath
    {
        /// <summary>
        /// Appended to the roaming application data folder to locate the list. Both methods read
        /// the file as Shift_JIS.
        /// </summary>
        private const string LOCALPATH_DATA_FILENAME = "\\Sparx Systems\\EA\\paths.txt";
    
        private const string LOCALPATH_PATHLIST_ID_FORMAT = "id=";      // ID、文字列比較に使用するので変更時は注意すること
        private const string LOCALPATH_PATHLIST_PATH_FORMAT = "path=";    // path、文字列比較に使用するので変更時は注意すること

        private const char LOCALPATH_DELEMITER = '%';

        public static string GetLocalPathAddaptFileName(string filename)
        {
            // Only the first pair of percent signs is examined; a name with fewer than two percent
            // signs is returned unchanged.
            int firstdeli = filename.IndexOf(LOCALPATH_DELEMITER);
            if (0 <= firstdeli)
            {
                int lastdeli = filename.IndexOf(LOCALPATH_DELEMITER, firstdeli + 1);
                if (0 <= lastdeli)
                {
                    // Takes the text between the two percent signs. Example: %SRC%\a.cs gives SRC,
                    // so the field looked for is id=SRC.
                    string IDChar = filename.Substring(firstdeli + 1, (lastdeli - firstdeli) - 1);

                    // IDの文字列生成
                    string checkIDName = LOCALPATH_PATHLIST_ID_FORMAT + IDChar;
                    string addname = null;

                    // 実際の置き換えに使う名前を取得する
                    string filePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + LOCALPATH_DATA_FILENAME;
                    if (System.IO.File.Exists(filePath))
                    {
                        using (System.IO.StreamReader sr = new System.IO.StreamReader(filePath, System.Text.Encoding.GetEncoding("Shift_JIS")))
                        {
                            Microsoft.VisualBasic.FileIO.TextFieldParser parser = new Microsoft.VisualBasic.FileIO.TextFieldParser(sr);
                            parser.TextFieldType = Microsoft.VisualBasic.FileIO.FieldType.Delimited;
                            parser.SetDelimiters(";");

                            bool finded;
                            string[] aPartStr;

                            while (!parser.EndOfData)
                            {
                                finded = false;
                                // Each line is split on semicolons. On a line whose fields include
                                // the id, the last path= field wins. A line without a path field
                                // lets the scan go on to later lines.
                                aPartStr = parser.ReadFields();
                                foreach (string aStr in aPartStr)
                                {
                                    if (aStr.Equals(checkIDName))
                                    {
                                        finded = true;
                                        break;
                                    }
                                }

                                if (finded)
                                {
                                    // 必要な文字列を取得する
                                    foreach (string aStr in aPartStr)
                                    {
                                        if (0 == aStr.IndexOf(LOCALPATH_PATHLIST_PATH_FORMAT))
                                        {
                                            addname = aStr.Substring(LOCALPATH_PATHLIST_PATH_FORMAT.Length, aStr.Length - LOCALPATH_PATHLIST_PATH_FORMAT.Length);
                                        }
                                    }

                                    if (addname != null)
                                        break;
                                }
                            }
                        }

                        // 置き換える元になるLocalPathToolに依存している部分を探して置き換える
                        if (addname != null)
                        {
                            // Replaces every occurrence of the token. Example: %SRC%\a.cs with the
                            // line id=SRC;path=C:\work gives C:\work\a.cs.
                            string laID = LOCALPATH_DELEMITER + IDChar + LOCALPATH_DELEMITER;
                            filename = filename.Replace(laID, addname);
                        }
                    }
                }
            }

            return filename;
        }

        /// <summary>
        /// Returns every tokenized form of filename the list allows, or a one-item list holding
        /// filename itself when none applies.
        /// </summary>
        public static List<string> GetLocalPathFilename(string filename)
        {
            //　返す値の作成
            List<string> retAry = new List<string>();

            //　pathの文字列を作成する
            string withlocalname = null;
            string IDName = null;
            string laChangeName = null;

            //　実際の置き換えに使う名前を取得する
            string filePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + LOCALPATH_DATA_FILENAME;
            if (System.IO.File.Exists(filePath))
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(filePath, System.Text.Encoding.GetEncoding("Shift_JIS")))
                {
                    Microsoft.VisualBasic.FileIO.TextFieldParser parser = new Microsoft.VisualBasic.FileIO.TextFieldParser(sr);
                    parser.TextFieldType = Microsoft.VisualBasic.FileIO.FieldType.Delimited;
                    parser.SetDelimiters(";");

                    bool finded;
                    string[] aPartStr;

                    while (!parser.EndOfData)
                    {
                        finded = false;
                        aPartStr = parser.ReadFields();
                        // Only the first path= field on each line is checked. If its folder does
                        // not occur in filename, compared without case, the line is skipped.
                        foreach (string aStr in aPartStr)
                        {
                            if (0 == aStr.IndexOf(LOCALPATH_PATHLIST_PATH_FORMAT))
                            {
                                laChangeName = aStr.Substring(LOCALPATH_PATHLIST_PATH_FORMAT.Length, aStr.Length - LOCALPATH_PATHLIST_PATH_FORMAT.Length);
                                int getstartIndex = filename.IndexOf(laChangeName, System.StringComparison.OrdinalIgnoreCase);
                                if (0 > getstartIndex)
                                {
                                    break;
                                }
                                else
                                {
                                    // 入力されている文字列の大文字小文字を考慮して不要な部分を書き換えるようにする
                                    laChangeName = filename.Substring(getstartIndex, laChangeName.Length);

                                    finded = true;
                                    break;
                                }
                            }
                        }

                        if (finded)
                        {
                            // 必要な文字列を取得する
                            foreach (string aStr in aPartStr)
                            {
                                // The first non-empty id= field on the line is used; for example,
                                // id=SRC turns c:\Work\a.cs into %SRC%\a.cs. A line with only
                                // empty ids adds nothing.
                                if (0 == aStr.IndexOf(LOCALPATH_PATHLIST_ID_FORMAT))
                                {
                                    IDName = aStr.Substring(LOCALPATH_PATHLIST_ID_FORMAT.Length, aStr.Length - LOCALPATH_PATHLIST_ID_FORMAT.Length);

                                    if (!string.IsNullOrEmpty(IDName))
                                    {
                                        IDName = LOCALPATH_DELEMITER + IDName + LOCALPATH_DELEMITER;
                                        withlocalname = filename.Replace(laChangeName, IDName);

                                        //　返す値に追加
                                        retAry.Add(withlocalname);

                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (0 == retAry.Count)
            {
                retAry.Add(filename);
            }

            return retAry;
        }
    }
}
