/*
 * Keeps an ordered list of ID and folder pairs, copied to and from a two-column ListView.
 * GetApplicableFilename expands each %ID% in a name to its folder, and
 * GetApplicableLocalPathFileName turns a name starting with a listed folder back into %ID% form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SYMERIX.XDDPExcelAddin
{
    /// <summary>
    /// ローカルパス一覧（ID と フォルダーの対応）。パス中の %ID% をフォルダーに置き換える
    /// </summary>
    [Serializable]
    public class LocalPassList
    {
        /// <summary>ローカルパス項目</summary>
        [Serializable]
        public class LocalPassItem
        {
            public string _id = string.Empty;
            public string _path = string.Empty;
        }

        /// <summary>
        /// List order decides which entry wins in GetApplicableLocalPathFileName.
        /// </summary>
        public List<LocalPassItem> _list = new List<LocalPassItem>();

        public LocalPassList()
        {
        }

        /// <summary>
        /// ListViewの行（ID、パス）から作成する
        /// </summary>
        public LocalPassList(ListView listView)
        {
            foreach (ListViewItem item in listView.Items)
            {
                // Each row needs a second column; the row text becomes the ID and SubItems[1] the
                // path.
                _list.Add(new LocalPassItem() { _id = item.Text, _path = item.SubItems[1].Text });
            }
        }

        /// <summary>
        /// ListViewに一覧を表示する
        /// </summary>
        public void SetDataListView(ListView listView)
        {
            // Cleared first, so repeated calls replace the rows instead of adding to them.
            listView.Items.Clear();
            foreach (LocalPassItem item in _list)
            {
                listView.Items.Add(new ListViewItem(new string[] { item._id, item._path }));
            }
        }

        /// <summary>
        /// %ID% をローカルパスに置き換えたファイル名
        /// </summary>
        public string GetApplicableFilename(string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                return filename;
            }
            foreach (LocalPassItem item in _list)
            {
                // Case-sensitive replacement of every match: with ID SRC and path C:\work,
                // %SRC%\a.cs becomes C:\work\a.cs, and unknown IDs stay as written.
                filename = filename.Replace("%" + item._id + "%", item._path);
            }
            return filename;
        }

        /// <summary>
        /// ローカルパスで始まるファイル名を %ID% 形式に戻す
        /// </summary>
        public string GetApplicableLocalPathFileName(string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                return filename;
            }
            foreach (LocalPassItem item in _list)
            {
                // The prefix test ignores case and skips empty paths, and the first match wins:
                // with C:\work listed before C:\work\sub, C:\work\sub\a.cs maps through C:\work.
                if (!string.IsNullOrEmpty(item._path) && filename.StartsWith(item._path, StringComparison.OrdinalIgnoreCase))
                {
                    // With ID SRC and path C:\work, c:\WORK\a.cs becomes %SRC%\a.cs.
                    return "%" + item._id + "%" + filename.Substring(item._path.Length);
                }
            }
            return filename;
        }
    }
}
