/*
 * Edits the label at one address in a label table that the caller shares. The caller sets
 * LabelList, Current and IsLower before showing the dialog. Load fills the name and check boxes
 * from the existing entry, or proposes "L" plus the address when there is none. OK writes the
 * result back into the same dictionary. A trimmed name that is empty removes the entry, and Delete
 * reuses that path by clearing the text before calling the OK handler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DasmLibrary;

namespace Dasm09win {
	/// <summary>
	/// 現在アドレスのラベルを追加・変更・削除するダイアログ
	/// </summary>
	public partial class frmLabelDialog : Form {
		private Dictionary<int, DasmLib.Label> labelList;
		private int current;
		private bool isLower;
		/// <summary>
		/// ラベルテーブル設定・取得プロパティ
		/// </summary>
		public Dictionary<int, DasmLib.Label> LabelList {
			get { return labelList; }
			set { labelList = value; }
		}
		/// <summary>
		/// 現在アドレス設定プロパティ
		/// </summary>
		public int Current {
			set { current = value; }
		}
		/// <summary>
		/// 小文字表示設定プロパティ
		/// </summary>
		public bool IsLower {
			set { isLower = value; }
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public frmLabelDialog() {
			InitializeComponent();
			txtName.Font = Properties.Settings.Default.LabelFont;
		}

		/// <summary>
		/// フォームロード
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void frmLabelDialog_Load(object sender, EventArgs e) {
			// The address is shown as four hex digits whose case follows isLower, e.g. 0x1a2b
			// shows as "1a2b" or "1A2B".
			lblAddrValue.Text = current.ToString(isLower ? "x4" : "X4");
			if(labelList.ContainsKey(current)) {
				txtName.Text = labelList[current].Name;
				ckbEntry.Checked = labelList[current].Entry;
				ckbAuto.Checked = labelList[current].Auto;
			} else {
				// ラベルがなければ自動ラベルと同じ名前(L+アドレス)を初期値にする
				txtName.Text = (isLower ? "l" : "L") + current.ToString(isLower ? "x4" : "X4");
				// A new label starts with Entry checked; Delete is disabled because there is
				// nothing to remove yet.
				ckbEntry.Checked = true;
				btnDelete.Enabled = false;
			}
		}

		/// <summary>
		/// OKボタン
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnOK_Click(object sender, EventArgs e) {
			string name = txtName.Text.Trim();
			// 名前が空ならラベルを削除
			if(name.Equals("")) {
				// Remove on an absent key does nothing, so an empty name for a new address leaves
				// the table unchanged.
				labelList.Remove(current);
			} else if(labelList.ContainsKey(current)) {
				// 変更したラベルは自動生成ではなくなる
				labelList[current].Name = name;
				labelList[current].Entry = ckbEntry.Checked;
				// Clearing Auto marks the entry as user-set.
				labelList[current].Auto = false;
			} else {
				// A label added here is always created with Auto false.
				labelList.Add(current, new DasmLib.Label(name, ckbEntry.Checked, false));
			}
			this.DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// 削除ボタン
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnDelete_Click(object sender, EventArgs e) {
			txtName.Text = "";
			// Delete is OK with an empty name, so it takes the removal branch and still closes
			// with DialogResult.OK.
			btnOK_Click(sender, e);
		}
	}
}
