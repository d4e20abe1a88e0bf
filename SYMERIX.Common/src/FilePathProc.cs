/*
 * Builds the list of paths that hold a C++ file's header and implementation pair. The
 * implementation path always comes first. Any other extension yields only the input path.
 * Extensions are matched against two public, mutable lists that every caller shares.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SYMERIX.Common
{
    public static class FilePathProc
    {
        /// <summary>
        /// Entries must be lowercase with a leading dot, because they are compared with the
        /// lowercased result of Path.GetExtension.
        /// </summary>
        public static List<String> _cppDeclarationExtention = new List<string> { ".h", };
        public static List<String> _cppDefinitionExtention = new List<string> { ".cpp", };

        public static List<String> GetCppFindFileNameList(String cppFullFilename)
        {
            List<String> result = new List<string>();

            // Lowercasing makes the match case-insensitive, so "A.H" gives ".h".
            String ext = Path.GetExtension(cppFullFilename).ToLower();
            bool isHeadFile = false;
            bool isCppFile = false;

            foreach (String h_ext in _cppDeclarationExtention)
            {
                if (h_ext.Equals(ext))
                {
                    isHeadFile = true;
                    break;
                }
            }

            foreach (String cpp_ext in _cppDefinitionExtention)
            {
                if (cpp_ext.Equals(ext))
                {
                    isCppFile = true;
                    break;
                }
            }

            if (!isHeadFile && !isCppFile)
            {
                result.Add(cppFullFilename);
                return result;
            }

            String find_name_head = Path.GetFileNameWithoutExtension(cppFullFilename);
            // Joins the directory and the base name with a backslash, so C:\src\a.h gives
            // C:\src\a, and each partner extension is appended to that.
            String cppFullFilename_tail = Path.GetDirectoryName(cppFullFilename) + @"\" + find_name_head;
            // For a.h the result is a.cpp then a.h. For a.cpp the result is also a.cpp then a.h,
            // so the order does not depend on which file was passed in.
            if (isHeadFile)
            {
                foreach (String cpp_ext in _cppDefinitionExtention)
                {
                    result.Add(cppFullFilename_tail + cpp_ext);
                }
                result.Add(cppFullFilename);
            }
            else
            {
                result.Add(cppFullFilename);
                foreach (String h_ext in _cppDeclarationExtention)
                {
                    result.Add(cppFullFilename_tail + h_ext);
                }
            }
            return result;
        }
    }
}
