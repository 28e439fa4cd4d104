using System;
using System.Windows.Forms;

namespace Dasm09win {
	/// <summary>
	/// アドレスを選択するダイアログ
	/// </summary>
	public partial class frmAddrDialog : Form {
		private int addr;
		/// <summary>
		/// 選択したアドレス取得プロパティ
		/// </summary>
		public int Addr { get { return addr; } }
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="addr">アドレス</param>
		public frmAddrDialog(int addr) {
			InitializeComponent();
			this.addr = addr;
		}
		
		/// <summary>
		/// フォームロード
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void frmAddrDialog_Load(object sender, EventArgs e) {
			// Value accepts only 0 to 0xFFFF; an address outside that range throws here.
			numAddr.Value = addr;
		}

		/// <summary>
		/// OKボタン
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnOK_Click(object sender, EventArgs e) {
			// Only OK stores the value; after Cancel Addr keeps the constructor's address.
			addr = (int)numAddr.Value;
			this.DialogResult = DialogResult.OK;
			Close();
		}
	}
}
