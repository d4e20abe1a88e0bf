/*
 * Manages a list of ID and local path pairs edited in a list view on the settings window. The two
 * text boxes act as an editor for one row: choosing a row loads it, Save writes the text back to
 * the tracked row or appends a new one, and switching rows with unsaved text asks whether to save
 * first. _selectItem tracks which row the text boxes belong to, and null means a new entry. On OK
 * the whole list view is written to settings, unless the selected row has unsaved edits; then a
 * warning is shown and _closeingCancel makes the FormClosing handler cancel the close.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using SYMERIX.Common;

using Microsoft.Office.Interop.Excel;

namespace SYMERIX.XDDPExcelAddin
{		
	/// <summary>
	/// ローカルパス情報のViewクラスです。
	/// </summary>
	public class EnvironmentLocalPassView : IEnvironmentPartView
	{
		/// <summary>
		/// Set by okBtn_Click and consumed by _wnd_FormClosing, which resets it so that one warning
		/// blocks only one close.
		/// </summary>
		private bool _closeingCancel = false;
		private EnviromentWnd _wnd;
		/// <summary>
		/// Row currently shown in the text boxes; it is null after New, after Delete, or when
		/// nothing is selected.
		/// </summary>
		private ListViewItem _selectItem;

		#region 公開メソッドの実装 ---

		/// <summary>
		/// ユーザインタフェースを初期化します。
		/// </summary>
		/// <param name="wnd">設定画面を表すWndクラス</param>
		public void InitializeComponent(EnviromentWnd wnd)
		{
			this._wnd = wnd;

			this._wnd.okBtn.Click
				+= new EventHandler(okBtn_Click);

			this._wnd.localPassRefButton.Click
				+= new EventHandler(localPassRefButto_Click);
			this._wnd.localPassNewButton.Click
				+= new EventHandler(localPassNewButton_Click);
			this._wnd.localPassSaveButton.Click
				+= new EventHandler(localPassSaveButton_Click);
			this._wnd.localPassDelButton.Click
				+= new EventHandler(localPassDelButton_Click);
			this._wnd.localPassListView.SelectedIndexChanged
				+= new EventHandler(localPassListView_SelectedIndexChanged);
			this._wnd.FormClosing
				+= new FormClosingEventHandler(_wnd_FormClosing);

			LocalPassList list = Properties.Settings.Default.ENV_SETTING_LOCALPASS_DATA;
			if (list == null)
			{
				list = new LocalPassList();
			}

			list.SetDataListView(this._wnd.localPassListView);
		}

		/// <summary>
		/// このインスタンスが使用しているリソースを解放します。
		/// </summary>
		public void Dispose()
		{
			this._wnd.okBtn.Click
				-= new EventHandler(okBtn_Click);

			this._wnd.localPassRefButton.Click
				-= new EventHandler(localPassRefButto_Click);
			this._wnd.localPassNewButton.Click
				-= new EventHandler(localPassNewButton_Click);
			this._wnd.localPassSaveButton.Click
				-= new EventHandler(localPassSaveButton_Click);
			this._wnd.localPassDelButton.Click
				-= new EventHandler(localPassDelButton_Click);
			this._wnd.localPassListView.SelectedIndexChanged
				-= new EventHandler(localPassListView_SelectedIndexChanged);
			this._wnd.FormClosing
				-= new FormClosingEventHandler(_wnd_FormClosing);


			this._wnd = null;
		}


		#endregion

		#region OKボタンイベント

		/// <summary>
		/// [OK]ボタン押下イベント
		/// </summary>
		/// <param name="sender">イベントの発生源</param>
		/// <param name="e">イベント引数</param>
		private void okBtn_Click(object sender, EventArgs e)
		{
			// 選択されたアイテムチェック
			this._closeingCancel = false;

			string id = this._wnd.localPassIDTextBox.Text;
			string pass = this._wnd.localPassTextBox.Text;

			// The check runs only when some text is entered; with both boxes empty the list is
			// saved as it is.
			if (!string.IsNullOrEmpty(id) ||
				!string.IsNullOrEmpty(pass))
			{
				if (this._wnd.localPassListView.SelectedItems.Count > 0)
				{
					ListViewItem item = this._wnd.localPassListView.SelectedItems[0];

					// Example: a row with ID "A" and path "C:\x" is selected but the path box
					// reads "C:\y", so the close is held back with a warning.
					if (!item.Text.Equals(id) ||
						!item.SubItems[1].Text.Equals(pass))
					{
						// 保存されていない場合確認メッセージを表示
						MSGBox.Show(
							new IntPtr(Globals.ThisAddIn.Application.Hwnd),
							Properties.Resources.MSG_NOSAVE_LOCALPATH,
							Properties.Resources.TITLE_WARNING,
							MessageBoxButtons.OK, MessageBoxIcon.Warning
						);

						this._closeingCancel = true;
					}
				}
			}

			// Only rows already in the list view are persisted; text still in the boxes without a
			// matching row is not added here.
			if (!this._closeingCancel)
			{
				// ListViewのデータセットを保存
				Properties.Settings.Default.ENV_SETTING_LOCALPASS_DATA
					= new LocalPassList(this._wnd.localPassListView);
			}
			
		}

		#endregion


		#region ローカルパスイベント

		/// <summary>
		/// [参照]ボタン押下イベント
		/// </summary>
		/// <param name="sender">イベントの発生源</param>
		/// <param name="e">イベント引数</param>
		private void localPassRefButto_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog folderDlg = new FolderBrowserDialog();
			folderDlg.Description = "フォルダを指定してください。";
			folderDlg.RootFolder = System.Environment.SpecialFolder.Desktop;
			folderDlg.ShowNewFolderButton = true;

			// The chosen path only fills the text box; the list row changes when Save is pressed.
			if (folderDlg.ShowDialog() == DialogResult.OK)
			{
				this._wnd.localPassTextBox.Text = folderDlg.SelectedPath;
			}

		}

		/// <summary>
		/// 新規ボタン押下イベント
		/// </summary>
		/// <param name="sender">イベントの発生源</param>
		/// <param name="e">イベント引数</param>
		private void localPassNewButton_Click(object sender, EventArgs e)
		{
			this._wnd.localPassIDTextBox.Text = string.Empty;
			this._wnd.localPassTextBox.Text = string.Empty;
			// Clearing the tracked row makes the next Save append a row rather than overwrite one.
			this._selectItem = null;
		}

		/// <summary>
		/// 保存ボタン押下イベント
		/// </summary>
		/// <param name="sender">イベントの発生源</param>
		/// <param name="e">イベント引数</param>
		private void localPassSaveButton_Click(object sender, EventArgs e)
		{
			SaveLocalPass();
		}

		/// <summary>
		/// ローカルパスの保存
		/// </summary>
		private void SaveLocalPass()
		{
			// 新規かのチェックを行う(新規か、選択時新規か)
			string id = this._wnd.localPassIDTextBox.Text;
			string path = this._wnd.localPassTextBox.Text;

			if (this._selectItem == null)
			{
				string[] ss = new string[] { id, path };

				ListViewItem item
					= this._wnd.localPassListView.Items.Add(new ListViewItem(ss));

				// The row is tracked before it is selected, so a SelectedIndexChanged raised by
				// the selection finds the boxes matching the row and does not prompt again.
				this._selectItem = item;
				item.Selected = true;
			}
			else
			{
				this._selectItem.Text = id;
				// SubItems[1] is the path column, matching the two-string rows built above.
				this._selectItem.SubItems[1].Text = path;
			}
		}

		/// <summary>
		/// 削除ボタン押下イベント
		/// </summary>
		/// <param name="sender">イベントの発生源</param>
		/// <param name="e">イベント引数</param>
		private void localPassDelButton_Click(object sender, EventArgs e)
		{
			// リストビューに削除したアイテムを反映
			if (this._wnd.localPassListView.SelectedItems.Count > 0)
			{
				this._wnd.localPassListView.Items.Remove(
					this._wnd.localPassListView.SelectedItems[0]
				);

				// The removed row may have been the tracked one, so tracking is reset and Save
				// cannot write into a row no longer in the list.
				this._selectItem = null;
			}
		}

		/// <summary>
		/// ListViewの選択状態変更イベント
		/// </summary>
		/// <param name="sender">イベントの発生源</param>
		/// <param name="e">イベント引数</param>
		private void localPassListView_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Moving from one row to another raises this event twice, first with nothing selected
			// and then with the new row, so any prompt happens on the first pass.
			bool saveCheck = false;

			string id = this._wnd.localPassIDTextBox.Text;
			string path = this._wnd.localPassTextBox.Text;

			// テキストボックスのアイテムと選択中アイテムをチェック
			if (this._selectItem == null)
			{
				// With no tracked row, any typed text counts as a new unsaved entry; for example,
				// ID "A" with an empty path still prompts.
				if (!string.IsNullOrEmpty(id) ||
					!string.IsNullOrEmpty(path))
				{
					saveCheck = true;
				}
			}
			else if (!this._selectItem.Text.Equals(id) ||
				!this._selectItem.SubItems[1].Text.Equals(path))
			{
				saveCheck = true;
			}

			if (saveCheck)
			{
				// Answering No discards the typed text, since the boxes are reloaded from the
				// selection either way.
				if (MSGBox.Show(new IntPtr(Globals.ThisAddIn.Application.Hwnd),
							Properties.Resources.MSG_NOSAVE_CHANGESELECTINDEX_LOCALPATH,
							Properties.Resources.TITLE_INFORMATION,
							MessageBoxButtons.YesNo, MessageBoxIcon.Information)
					== DialogResult.Yes)
				{
					// 新規、または変更アイテムが存在するため保存
					SaveLocalPass();
				}
			}


			// 選択されているアイテムを取得
			this._wnd.localPassIDTextBox.Text = string.Empty;
			this._wnd.localPassTextBox.Text = string.Empty;


			if (this._wnd.localPassListView.SelectedItems.Count > 0)
			{
				this._selectItem = this._wnd.localPassListView.SelectedItems[0];
				this._wnd.localPassIDTextBox.Text = this._selectItem.Text;
				this._wnd.localPassTextBox.Text = this._selectItem.SubItems[1].Text;
			}
			else
			{
				// With nothing selected the editor is left empty and in new-entry mode.
				this._selectItem = null;
			}

		}

		/// <summary>
		/// closingイベント
		/// </summary>
		/// <param name="sender">イベントの発生源</param>
		/// <param name="e">イベント引数</param>
		private void _wnd_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (this._closeingCancel)
			{
				this._closeingCancel = false;
				// Cancelling keeps the window open so the warned user can save the row.
				e.Cancel = true;

			}
		}


		#endregion
	}
}
