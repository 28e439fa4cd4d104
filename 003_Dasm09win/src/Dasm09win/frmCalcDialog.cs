using System;
using System.Windows.Forms;

namespace Dasm09win {
	/// <summary>
	/// 計算機ダイアログ
	/// </summary>
	public partial class frmCalcDialog : Form {
		frmMain frm;
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="frm">frmMainのオブジェクト</param>
		public frmCalcDialog(frmMain frm) {
			InitializeComponent();
			this.frm = frm;
		}

		/// <summary>
		/// フォームロード
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void frmCalcDialog_Load(object sender, EventArgs e) {
			ActiveControl = txtExp;
		}

		/// <summary>
		/// 計算ボタン
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnCalc_Click(object sender, EventArgs e) {
			Calc();
		}

		/// <summary>
		/// 計算
		/// </summary>
		private void Calc() {
			try {
				// An empty expression leaves the previous results on screen.
				if(txtExp.Text.Equals("")) {
					return;
				}
				CalcLib cal = new CalcLib();
				double w = cal.Calc(txtExp.Text, ckbLE.Checked, frm.LabelTable);

				// A fractional result ignores width and sign: hex shows the raw 64-bit double,
				// e.g. 0.5 gives 3FE0000000000000, and binary is left blank.
				if(w != (long)w) {
					txtDec.Text = w.ToString("F" + numDecPoint.Value.ToString());
					txtHex.Text = ((ulong)BitConverter.ToInt64(BitConverter.GetBytes(w), 0)).ToString("X16");
					txtBin.Text = "";
					return;
				}
				// Byte order has no effect at 8 bits.
				if(rdb8bit.Checked) {
					txtDec.Text = ckbUnSigned.Checked ? ((byte)w).ToString() : ((sbyte)w).ToString();
					txtHex.Text = ((byte)w).ToString("X2");
					txtBin.Text = Convert.ToString((byte)w, 2).PadLeft(8).Replace(' ', '0');
				}
				if(rdb16bit.Checked) {
					txtDec.Text = ckbUnSigned.Checked ? ((UInt16)w).ToString() : ((Int16)w).ToString();
					// Masking keeps negatives to four digits, e.g. -1 becomes FFFF rather than
					// FFFFFFFF, which GetLE needs.
					txtHex.Text = ckbLE.Checked ? GetLE((Int16)w & 0xFFFF, 16) : ((Int16)w).ToString("X4");
					// Binary stays in value order whatever the byte-order option.
					txtBin.Text = Convert.ToString((Int16)w, 2).PadLeft(16).Replace(' ', '0');
				}
				if(rdb32bit.Checked) {
					txtDec.Text = ckbUnSigned.Checked ? ((UInt32)(long)w).ToString() : ((Int32)(long)w).ToString();
					txtHex.Text = ckbLE.Checked ? GetLE((Int32)(long)w, 32) : ((Int32)(long)w).ToString("X8");
					txtBin.Text = Convert.ToString((Int32)(long)w, 2).PadLeft(32).Replace(' ', '0');
				}
			} catch(Exception ex) {
				// Any failure shows its message in the decimal box and clears the other two.
				txtDec.Text = ex.Message;
				txtHex.Text = "";
				txtBin.Text = "";
			}
		}

		/// <summary>
		/// 8bit 幅変更
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void rdb8bit_CheckedChanged(object sender, EventArgs e) {
			Calc();
		}

		/// <summary>
		/// 16bit 幅変更
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void rdb16bit_CheckedChanged(object sender, EventArgs e) {
			Calc();
		}

		/// <summary>
		/// 32bit 幅変更
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void rdb32bit_CheckedChanged(object sender, EventArgs e) {
			Calc();
		}

		/// <summary>
		/// 符号有無
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ckbUnSigned_CheckedChanged(object sender, EventArgs e) {
			Calc();
		}

		/// <summary>
		/// リトルエンディアン
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ckbLE_CheckedChanged(object sender, EventArgs e) {
			Calc();
		}

		/// <summary>
		/// 小数点以下桁数
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void numDecPoint_ValueChanged(object sender, EventArgs e) {
			Calc();
		}

		/// <summary>
		/// マウスオーバ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void frmCalcDialog_MouseEnter(object sender, EventArgs e) {
			if(frm.AutoFocus) {
				Activate();
			}
		}

		/// <summary>
		/// リトルエンディアンの表記文字取得
		/// </summary>
		/// <param name="n">数値</param>
		/// <param name="bit">bit幅</param>
		/// <returns></returns>
		private string GetLE(int n, int bit) {
			// Exactly two hex digits per byte, so swapping pairs reverses the bytes: 0x1234 gives
			// 3412, 0x12345678 gives 78563412. Other widths come back unchanged.
			string w = n.ToString("X" + (bit / 4).ToString());

			if(bit == 16) {
				return w.Substring(2) + w.Substring(0, 2);
			} else if(bit == 32) {
				return w.Substring(6) + w.Substring(4, 2) + w.Substring(2, 2) + w.Substring(0, 2);
			}
			return w;
		}

		/// <summary>
		/// 計算式にアドレスやラベルを貼り付け
		/// </summary>
		/// <param name="val"></param>
		public void Paste(string val) {
			if(txtExp.Text.Equals("")) {
				txtExp.Text=val;
			} else {
				// Trailing blanks are trimmed so exactly one space separates the pasted text.
				txtExp.Text=txtExp.Text.TrimEnd() + " " + val;
			}
		}
	}
}
