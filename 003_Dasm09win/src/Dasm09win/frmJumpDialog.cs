using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Dasm09win {
	/// <summary>
	/// コメント行("*"で始まるコメント)を選んでジャンプするダイアログ
	/// </summary>
	public partial class frmJumpDialog : Form {
		private List<KeyValuePair<int, string>> jump;
		private int line;
		/// <summary>
		/// 選択した行番号取得プロパティ
		/// </summary>
		public int Line { get { return line; } }
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="jump">行番号と表示文字列のリスト</param>
		public frmJumpDialog(List<KeyValuePair<int, string>> jump) {
			InitializeComponent();
			this.jump = jump;
			foreach(KeyValuePair<int, string> j in jump) {
				// 色指定の制御文字は表示しない
				lstJump.Items.Add(new string(j.Value.Where(c => !char.IsControl(c)).ToArray()));
			}
			if(lstJump.Items.Count > 0) {
				lstJump.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// OKボタン
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnOK_Click(object sender, EventArgs e) {
			if(lstJump.SelectedIndex < 0) {
				return;
			}
			line = jump[lstJump.SelectedIndex].Key;
			this.DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// リストのダブルクリック
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lstJump_DoubleClick(object sender, EventArgs e) {
			btnOK_Click(sender, e);
		}
	}
}
