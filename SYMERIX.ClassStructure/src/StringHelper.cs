/*
 * Quotes a single CSV cell when it needs quoting, so a value written by the saver reads back as
 * one field.
 */
using System;
using System.Text;

namespace SYMERIX.ClassStructure
{
    static class StringHelper
    {

        #region "CSV Helper"

        private const string CSVITEMFORMAT = "\"{0}\"";
        /// <summary>
        /// Extra capacity for the two enclosing quotes.
        /// </summary>
        private const int CSVITEMFORMATINC = 2;

        private const char CRCODE = '\r';
        private const char LFCODE = '\n';

        private const string DOUBLEQUOTES = "\"";
        private const string CSVDOUBLEQUOTES = "\"\"";

        /// <summary>
        /// Null, empty and plain values are returned as they are. A value holding a double quote
        /// has each quote doubled and is then wrapped in quotes, while one holding the separator,
        /// CR or LF is only wrapped. For example, ab"c becomes "ab""c" and a,b becomes "a,b".
        /// </summary>
        public static string CheckModifyCSVItem(
            string item,
            string fieldSeparator)
        {
            if (String.IsNullOrEmpty(item))
            {
                return item;
            }

            bool bAddCsvSpecificFormat = false;
            bool bContainDoubleQuotes = false;

            // The quote check comes first because it is the one case that also needs escaping. Any
            // later match needs only wrapping, so checking stops at the first hit.
            if (item.IndexOf(DOUBLEQUOTES) != -1)
            {
                bAddCsvSpecificFormat = true;
                bContainDoubleQuotes = true;
            }
            else if (item.IndexOf(fieldSeparator) != -1)
            {
                 bAddCsvSpecificFormat = true;
            }
            else if (item.IndexOf(CRCODE) != -1)
            {
                bAddCsvSpecificFormat = true;
            }
            else if (item.IndexOf(LFCODE) != -1)
            {
                 bAddCsvSpecificFormat = true;
            }

            if (bAddCsvSpecificFormat)
            {
                System.Text.StringBuilder sb = null;

                if (!bContainDoubleQuotes)
                {
                    sb = new System.Text.StringBuilder(
                        item.Length + CSVITEMFORMATINC);
                    sb.AppendFormat(CSVITEMFORMAT, item);
                }
                else
                {
                    string raplacedStr = item.Replace(DOUBLEQUOTES, CSVDOUBLEQUOTES);

                    sb = new System.Text.StringBuilder(
                        raplacedStr.Length + CSVITEMFORMATINC);
                    sb.AppendFormat(CSVITEMFORMAT, raplacedStr);
                }

                return sb.ToString();
            }

            return item;
        }

        #endregion "CSV Helper"
    }
}
