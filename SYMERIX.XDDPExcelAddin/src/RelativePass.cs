/*
 * Turns a relative path into a full path under the base file's folder; null, empty or rooted
 * paths, or an empty base file name, come back unchanged.
 */
using System.IO;

namespace SYMERIX.XDDPExcelAddin
{
    /// <summary>
    /// 相対パスの解決
    /// </summary>
    public static class RelativePass
    {
        /// <summary>
        /// 相対パスを基準ファイルのフォルダーからの絶対パスにする（絶対パスはそのまま）
        /// </summary>
        public static string GetAbsolutePass(string path, string baseFilename)
        {
            if (string.IsNullOrEmpty(path) || Path.IsPathRooted(path) || string.IsNullOrEmpty(baseFilename))
            {
                return path;
            }
            // Example: path ..\a.txt with base C:\w\x\b.xlsx gives C:\w\a.txt.
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(baseFilename)), path));
        }
    }
}
