/*
 * Binds the link section of the settings window. Two radio buttons choose between a cell-name
 * project and a direct project, and each click enables the text box that matches the choice. Two
 * combo boxes write their selected index straight into application settings. The settings button
 * then reads the stored source-tool index to decide which extra dialog to open.
 * InitializeComponent must run before Dispose or any handler, because every member works through
 * the window held in _wnd.
 */
using System;
using System.Windows.Forms;

using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Excel;

namespace SYMERIX.XDDPExcelAddin
{		
	/// <summary>
	/// リンク機能のViewクラスです。
	/// </summary>
	public class EnvironmentLinkView : IEnvironmentPartView
	{
		/// <summary>
		/// Window whose controls this view wires up; it is null before InitializeComponent and
		/// after Dispose.
		/// </summary>
		private EnviromentWnd _wnd;

		#region 公開メソッドの実装 ---

		/// <summary>
		/// ユーザインタフェースを初期化します。
		/// </summary>
		/// <param name="wnd">設定画面を表すWndクラス</param>
		public void InitializeComponent(EnviromentWnd wnd)
		{
			this._wnd = wnd;

			//─────────────────────────────

			this._wnd.useCellNameProjectRadioButton.Click
				+= new EventHandler(useProjectRadioButton_CheckedChanged);
			this._wnd.useDirectProjectRadioButton.Click
				+= new EventHandler(useProjectRadioButton_CheckedChanged);

			this._wnd.srcToolSettingButton.Click
				+= new EventHandler(srcToolSettingButton_Click);

			//─────────────────────────────

			this._wnd.selectModelToolComboBox.SelectedIndexChanged
				+= new EventHandler(selectModelToolComboBox_SelectedIndexChanged);
			this._wnd.selectModelToolComboBox.Items.Add(Properties.Resources.HYPERLINK_DONTLINK);
			this._wnd.selectModelToolComboBox.Items.Add("SYMERIX.EAGUIDLink");
			this._wnd.selectModelToolComboBox.SelectedIndex
				= Properties.Settings.Default.ENV_SETTING_LINK_MODELTOOLINDEX;

			this._wnd.selectSrcToolComboBox.SelectedIndexChanged
				+= new EventHandler(selectSrcToolComboBox_SelectedIndexChanged);
			this._wnd.selectSrcToolComboBox.Items.Add(Properties.Resources.HYPERLINK_SRC_TOOL_NORMAL);
			this._wnd.selectSrcToolComboBox.Items.Add(Properties.Resources.HYPERLINK_SRC_TOOL_MIVSLINK);
			this._wnd.selectSrcToolComboBox.Items.Add(Properties.Resources.HYPERLINK_SRC_TOOL_APPOINTEXE);
			this._wnd.selectSrcToolComboBox.Items.Add(Properties.Resources.HYPERLINK_DONTLINK);
			this._wnd.selectSrcToolComboBox.SelectedIndex
				= Properties.Settings.Default.ENV_SETTING_LINK_SRCTOOLINDEX;

			if (Properties.Settings.Default.ENV_SETTING_LINK_PROJECT_USECELLNAME)
			{
				this._wnd.useCellNameProjectRadioButton.Checked = true;
				this._wnd.useDirectProjectRadioButton.Checked = false;

				this._wnd.useCellNameProjectTextBox.Enabled = true;
				this._wnd.useDirectProjectTextBox.Enabled = false;
			}
			else
			{
				this._wnd.useCellNameProjectRadioButton.Checked = false;
				this._wnd.useDirectProjectRadioButton.Checked = true;

				this._wnd.useCellNameProjectTextBox.Enabled = false;
				this._wnd.useDirectProjectTextBox.Enabled = true;

			}
		}

		/// <summary>
		/// このインスタンスが使用しているリソースを解放します。
		/// </summary>
		public void Dispose()
		{
			// Removing a freshly created delegate works because delegates for the same method on
			// the same instance compare equal, so each handler attached in InitializeComponent is
			// detached here.
			this._wnd.useCellNameProjectRadioButton.Click
				-= new EventHandler(useProjectRadioButton_CheckedChanged);
			this._wnd.useDirectProjectRadioButton.Click
				-= new EventHandler(useProjectRadioButton_CheckedChanged);

			this._wnd.srcToolSettingButton.Click
				-= new EventHandler(srcToolSettingButton_Click);

			this._wnd.selectModelToolComboBox.SelectedIndexChanged
				-= new EventHandler(selectModelToolComboBox_SelectedIndexChanged);
			this._wnd.selectSrcToolComboBox.SelectedIndexChanged
				-= new EventHandler(selectSrcToolComboBox_SelectedIndexChanged);

			this._wnd = null;
		}

		#endregion

		#region 非公開イベント処理 ---

		/// <summary>
		/// プロジェクトラジオボタンのチェックが変更されたときに発生します。
		/// </summary>
		/// <param name="sender">イベントの発生源</param>
		/// <param name="e">イベント引数</param>
		private void useProjectRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			// Both radio buttons share this handler, so the sender decides which of the two text
			// boxes is enabled.
			if(sender == this._wnd.useCellNameProjectRadioButton)
			{
				this._wnd.useCellNameProjectTextBox.Enabled = true;
				this._wnd.useDirectProjectTextBox.Enabled = false;
			}
			else
			{
				this._wnd.useCellNameProjectTextBox.Enabled = false;
				this._wnd.useDirectProjectTextBox.Enabled = true;
			}
		}

		/// <summary>
		/// モデルツールコンボボックスで選択インデックスが変化した時に発生します。
		/// </summary>
		/// <param name="sender">イベントの発生源</param>
		/// <param name="e">イベント引数</param>
		private void selectModelToolComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Each selection is stored at once, so the settings button sees the current choice
			// while the window is still open.
			Properties.Settings.Default.ENV_SETTING_LINK_MODELTOOLINDEX
				= ((ComboBox)sender).SelectedIndex;
		}

		/// <summary>
		/// ソース管理ツールコンボボックスで選択インデックスが変化した時に発生します。
		/// </summary>
		/// <param name="sender">イベントの発生源</param>
		/// <param name="e">イベント引数</param>
		private void selectSrcToolComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			Properties.Settings.Default.ENV_SETTING_LINK_SRCTOOLINDEX
				= ((ComboBox)sender).SelectedIndex;
		}

		/// <summary>
		/// 設定ボタンがプッシュされた時に発生します。
		/// </summary>
		/// <param name="sender">イベントの発生源</param>
		/// <param name="e">イベント引数</param>
		private void srcToolSettingButton_Click(object sender, EventArgs e)
		{
			// Index values follow the order the items were added in InitializeComponent: 1 and 2
			// have their own settings dialogs, while 0 and 3 fall to default and open nothing.
			switch (Properties.Settings.Default.ENV_SETTING_LINK_SRCTOOLINDEX)
			{
				case 1:	// VSSLink

					EnvironmentVSLinkWnd vssLinkdlg = new EnvironmentVSLinkWnd();

					// Shown modal over the settings window and disposed right after, since
					// ShowDialog does not dispose the form.
					vssLinkdlg.ShowDialog(this._wnd);
					vssLinkdlg.Dispose();
					break;

				case 2:	// 任意実行形式

					EnvironmentExeLinkWnd exeLinkdlg = new EnvironmentExeLinkWnd();

					exeLinkdlg.ShowDialog(this._wnd);
					exeLinkdlg.Dispose();
					break;

				default:
					break;

			}
		}

		#endregion
	}
}
