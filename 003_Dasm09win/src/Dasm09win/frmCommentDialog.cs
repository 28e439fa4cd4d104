/*
 * Edits either the code and line comments for one address or a multi-line title, depending on
 * which constructor built the form. On OK, trailing blank lines are trimmed, and then the result
 * either goes into the caller's comment dictionary in place or replaces the title array. The
 * caller reads the result back through CommentTable or Title.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DasmLibrary;

namespace Dasm09win {
	/// <summary>
	/// コメント(コードコメント・行コメント)とタイトルを編集するダイアログ
	/// </summary>
	public partial class frmCommentDialog : Form {
		private int addr;
		private Dictionary<int, DasmLib.Comment> comment;
		/// <summary>
		/// Non-null only in title mode; btnOK_Click uses this to tell the two modes apart.
		/// </summary>
		private string[] title;
		/// <summary>
		/// コメントテーブル取得プロパティ
		/// </summary>
		public Dictionary<int, DasmLib.Comment> CommentTable { get { return comment; } }
		/// <summary>
		/// タイトル取得プロパティ
		/// </summary>
		public string[] Title { get { return title; } }
		/// <summary>
		/// コンストラクタ(コメント)
		/// </summary>
		/// <param name="addr">アドレス</param>
		/// <param name="comment">コメントテーブル</param>
		public frmCommentDialog(int addr, Dictionary<int, DasmLib.Comment> comment) {
			InitializeComponent();
			this.addr = addr;
			this.comment = comment;
			txtLine.Font = Properties.Settings.Default.CommentFont;
			txtCode.Font = Properties.Settings.Default.CommentFont;
			this.Text = "コメント " + addr.ToString("X4");
			if(comment.ContainsKey(addr)) {
				txtCode.Text = comment[addr].CodeComment;
				txtLine.Lines = comment[addr].LineComment;
			}
		}
		/// <summary>
		/// コンストラクタ(タイトル)
		/// </summary>
		/// <param name="title">タイトル</param>
		public frmCommentDialog(string[] title) {
			InitializeComponent();
			this.title = title;
			txtLine.Font = Properties.Settings.Default.CommentFont;
			this.Text = "タイトル";
			// タイトルは複数行の欄だけを使う
			lblLine.Text = "タイトル";
			lblCode.Visible = false;
			txtCode.Visible = false;
			// Stretches the line box down to where the hidden code box ended.
			txtLine.Height = txtCode.Bottom - txtLine.Top;
			txtLine.Lines = title;
		}

		/// <summary>
		/// OKボタン
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnOK_Click(object sender, EventArgs e) {
			// 末尾の空行は除く
			List<string> lines = new List<string>(txtLine.Lines);
			while(lines.Count > 0 && lines[lines.Count - 1].Trim().Equals("")) {
				lines.RemoveAt(lines.Count - 1);
			}
			if(title != null) {
				title = lines.ToArray();
			} else if(txtCode.Text.Trim().Equals("") && lines.Count == 0) {
				// 空のコメントは削除
				comment.Remove(addr);
			} else {
				// Only trailing whitespace is cut from the code comment, and a new Comment
				// replaces any existing entry.
				comment[addr] = new DasmLib.Comment(txtCode.Text.TrimEnd(), lines.ToArray());
			}
			// OK signals the caller to read CommentTable or Title; Cancel leaves both untouched.
			this.DialogResult = DialogResult.OK;
			Close();
		}
	}
}
