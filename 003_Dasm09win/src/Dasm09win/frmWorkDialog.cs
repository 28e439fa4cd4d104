/*
 * Sets the data area, or work, at one address in a work table that the caller shares. The
 * constructor takes the address, the binary type and the selected byte count, and fills the type
 * list with 6809 or other directive names. Load preselects the type and byte count, and OK writes
 * the type index and byte count back with Auto cleared. WorkTable must be set before the dialog is
 * shown, since Load and OK both read it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DasmLibrary;

namespace Dasm09win {
	/// <summary>
	/// 指定アドレスのワーク(データ領域)を設定するダイアログ(解除は[編集]-[ワーク領域を解除])
	/// </summary>
	public partial class frmWorkDialog : Form {
		private int addr;
		private int bytes;
		private Dictionary<int, DasmLib.Work> workTable;
		/// <summary>
		/// ワークテーブル設定・取得プロパティ
		/// </summary>
		public Dictionary<int, DasmLib.Work> WorkTable {
			get { return workTable; }
			set { workTable = value; }
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="addr">アドレス</param>
		/// <param name="type">バイナリ種別</param>
		/// <param name="bytes">選択バイト数(選択なしは0)</param>
		public frmWorkDialog(int addr, DasmLib.BinType type, int bytes) {
			// The controls must exist before their items and fonts are set below.
			InitializeComponent();
			this.addr = addr;
			this.bytes = bytes;
			// 並び順が Work.Type の値(0:バイト 1:ワード 2:文字列 3:領域確保)
			if(type == DasmLib.BinType.M6809 || type == DasmLib.BinType.OS9) {
				cmbType.Items.AddRange(new object[] { "FCB", "FDB", "FCC", "RMB" });
			} else {
				cmbType.Items.AddRange(new object[] { "DB", "DW", "DB '...'", "DS" });
			}
			cmbType.Font = Properties.Settings.Default.WorkFont;
			numBytes.Font = Properties.Settings.Default.WorkFont;
		}

		/// <summary>
		/// フォームロード
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void frmWorkDialog_Load(object sender, EventArgs e) {
			// The address is always shown as upper-case hex, e.g. 4096 shows as "1000".
			lblAddrValue.Text = addr.ToString("X4");
			cmbType.SelectedIndex = 0;
			// A selection's size is used when there is one; with no selection (0) the count starts
			// at 1, the spinner's minimum.
			numBytes.Value = (bytes > 0) ? bytes : 1;
			if(workTable.ContainsKey(addr)) {
				// The stored Type is a combo index, so the item order above defines what each
				// value means.
				cmbType.SelectedIndex = workTable[addr].Type;
				// 範囲選択がなければ設定済みのバイト数を表示
				if(bytes == 0) {
					// With no selection and 16 bytes stored, 16 is shown; a 4-byte selection shows
					// 4 even when 16 is stored.
					numBytes.Value = workTable[addr].Bytes;
				}
			}
		}

		/// <summary>
		/// OKボタン
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnOK_Click(object sender, EventArgs e) {
			if(workTable.ContainsKey(addr)) {
				workTable[addr].Type = cmbType.SelectedIndex;
				workTable[addr].Bytes = (int)numBytes.Value;
				// Clearing Auto marks the area as user-set, as with a newly added one.
				workTable[addr].Auto = false;
			} else {
				workTable.Add(addr, new DasmLib.Work(cmbType.SelectedIndex, (int)numBytes.Value, false));
			}
			this.DialogResult = DialogResult.OK;
			Close();
		}
	}
}
