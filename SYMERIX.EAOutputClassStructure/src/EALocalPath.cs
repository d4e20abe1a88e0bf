/*
 * Resolves a path placeholder of the form "%ID%" in a file name. It looks the identifier up in a
 * paths file under the user's application data folder and replaces the placeholder with the path
 * given there. Only the first pair of percent signs is examined. If the file, the identifier or a
 * path entry is missing, the name is returned unchanged.
 */
using System;
using System.IO;
using System.Windows;
using Microsoft.VisualBasic.FileIO;

namespace SYMERIX.EAOutputClassStructure
{
    public class EALocalPath
    {
        /// <summary>
        /// Appended to the application data folder path, which is why it starts with a backslash.
        /// </summary>
        private const string LOCALPATH_DATA_FILENAME = @"\Sparx Systems\EA\paths.txt";
        private const string LOCALPATH_PATHLIST_ID_FORMAT = "id=";
        private const string LOCALPATH_PATHLIST_PATH_FORMAT = "path=";
        /// <summary>
        /// Marks both ends of a placeholder identifier.
        /// </summary>
        private const char LOCALPATH_DELEMITER = '%';

        public static string GetLocalPathAddaptFileName(string filename)
        {
            // á‹Ä√UMLÕw≤ə˝DkīĽ™"%_LOCAL_PATH%", ÕÍ,LOCAL_PATHź„Ė_ ÀtķEAFILEśĖ ( = paths.txt)áķĖĢá√ √ŚĕŁ‡≥
            // ē“á“cŚļĪÁüřiĚ "%_DEV_PATH%" é§%_DEV_PATH%é¨äTāřÕĘ Ņ¡é~
            string nonPathFilename = filename;
            int kidx = nonPathFilename.IndexOf(LOCALPATH_DELEMITER);      // °Ś1ŹŕŹĖŹĻ∂ Õ_ ¶
            // The search starts after the first percent sign; both indexes are checked before use
            // below.
            int kidx2 = nonPathFilename.IndexOf(LOCALPATH_DELEMITER, kidx + 1);        // °Ś1ŹŕŹĖŹĻ∂ Õ_ LOCAL

            // For "%SRC%\A.cs", kidx is 0, kidx2 is 4 and the id is "SRC". Two adjacent percent
            // signs give an empty id.
            if ((kidx >= 0)
                 && (kidx2 >= 0))
            {
                // PATHÕĖŖÔ
                string id = nonPathFilename.Substring(kidx + 1, kidx2 - kidx - 1);

                //# äō¬’żķÕķ◊ ∑ę, ÀŚûź®__LOCAL_PATH__É}ÉbÉv
                string searchId = LOCALPATH_PATHLIST_ID_FORMAT + id;

                // ÕÍ&¶g∑¨ÕķźÔŹŌ
                // •Ä¡RéhĘŕÕs/ ∑ę, ź„Ė_ ÕtÉXÉVÉXÉeÉÄÉtÉHÉãÉ_Ead(=ApplicationData¶jÉp."Sparx Systems\EA\paths.txt"
                string idPath = null;
                string pathfilePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + LOCALPATH_DATA_FILENAME;
                if (File.Exists(pathfilePath))
                {

                    // Ö¸
                    TextFieldParser tfp = new TextFieldParser(pathfilePath);
                    using (tfp)
                    {
                        tfp.TextFieldType = FieldType.Delimited;
                        // Each line of the paths file is split at semicolons, e.g.
                        // "id=SRC;path=D:\work".
                        tfp.SetDelimiters(";");

                        while (!tfp.EndOfData)
                        {
                            // -path„‘ Ķ
                            // õŧ∑·ÕĘTextFieldParserāů∑ę≠….
                            bool idFind = false;
                            string[] fields = tfp.ReadFields();
                            foreach(string str in fields)
                            {
                                // The field must equal "id=" plus the id exactly, case included.
                                if (str.Equals(searchId))
                                {
                                    idFind = true;
                                    break;      // ∑ę‹äTh
                                }
                            }

                            if (idFind)
                            {
                                // Only fields that start with "path=" count; if a line has
                                // several, the last one wins.
                                foreach (string str in fields)
                                {
                                    // "path="í«ē¡
                                    if (str.IndexOf(LOCALPATH_PATHLIST_PATH_FORMAT) == 0)
                                    {
                                        // üņBéW"path="č¬
                                        idPath = str.Substring(LOCALPATH_PATHLIST_PATH_FORMAT.Length, str.Length - LOCALPATH_PATHLIST_PATH_FORMAT.Length);
                                    }
                                }
                                // A matching line without a path field does not end the search, so
                                // later lines with the same id are still read.
                                if (idPath != null)
                                {
                                    break;           // ∑ę‹äTh­†BChéh..
                                }
                            }
                        }
                    }

                    // Every occurrence of the placeholder is replaced, e.g. "%SRC%\A.cs" with path
                    // "D:\work" gives "D:\work\A.cs".
                    if (idPath != null)
                    {
                        // __Local_Path__
                        string localPathFilename = "%" + id + "%";

                        // __Local_Path__réhég∟x
                        filename = filename.Replace(localPathFilename, idPath);
                    }
                }
            }

            return filename;
        }
    }
}
