using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace Dasm09win {
	/// <summary>
	/// 検索ダイアログ(モードレス)
	/// 逆アセンブルリストの文字列検索とバイナリダンプのバイト列検索で共用します。
	/// </summary>
	public partial class frmFindDialog : Form {
		private Find find;
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="find">検索オブジェクト</param>
		public frmFindDialog(Find find) {
			InitializeComponent();
			this.find = find;
			this.Text = DasmMsg.Find;
			txtFind.Text = find.TargetString;
		}

		/// <summary>
		/// 検索文字列の変更
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtFind_TextChanged(object sender, EventArgs e) {
			find.TargetString = txtFind.Text;
			if(!find.IsTextBox) {
				// バイナリ検索は16進文字列("86 41 ")をバイト列にして検索する
				find.TargetBytes = GetBytes(txtFind.Text);
			}
		}

		/// <summary>
		/// 前を検索ボタン
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnPrev_Click(object sender, EventArgs e) {
			find.Search(false);
			if(find.IsTextBox) {
				find.TextBox.Invalidate();
			}
		}

		/// <summary>
		/// 次を検索ボタン
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnNext_Click(object sender, EventArgs e) {
			find.Search(true);
			if(find.IsTextBox) {
				find.TextBox.Invalidate();
			}
		}

		/// <summary>
		/// 閉じるボタン
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnClose_Click(object sender, EventArgs e) {
			Close();
		}

		/// <summary>
		/// 空白区切りの16進文字列をバイト列に変換
		/// </summary>
		/// <param name="text">16進文字列</param>
		/// <returns>バイト列(16進2桁以外を含む場合は空)</returns>
		private byte[] GetBytes(string text) {
			List<byte> ret = new List<byte>();
			foreach(string s in text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) {
				byte b;
				if(!byte.TryParse(s, NumberStyles.HexNumber, null, out b)) {
					return new byte[0];
				}
				ret.Add(b);
			}
			return ret.ToArray();
		}
	}
}
