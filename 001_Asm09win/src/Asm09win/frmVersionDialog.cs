using System;
using System.Windows.Forms;

namespace Asm09win
{
	public partial class frmVersionDialog : Form
	{
		public frmVersionDialog()
		{
      InitializeComponent();
		}

		private void frmVersionDialog_Load(object sender, EventArgs e)
		{
      // Appends to the text set by the resources, so that text is kept.
      this.lblAuthor.Text += " sample-author";
      // The dialog is shared by both programs; it names the one whose window opened it.
      this.lblTitle.Text = this.lblTitle.Text.Replace("Asm09win", this.Owner.ProductName);
		}

		private void btnVersionOK_Click(object sender, EventArgs e)
		{
      this.Close();
      // Closing and then disposing releases the dialog at once.
      this.Dispose();
		}
	}
}
