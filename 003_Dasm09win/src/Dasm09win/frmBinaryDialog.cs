/*
 * Collects the start offset, entry offset and binary type for loading a binary file, and on OK
 * checks that the program fits within the 16-bit address range. The caller passes the initial
 * values and the program's byte count to the constructor, then shows the dialog. After an OK
 * result it reads Start, Entry and Type back. Type turns the checked radio button into a library
 * type, and for the two 80-family buttons it picks the Z80 or 8080 variant from the saved setting.
 */
using System;
using System.Windows.Forms;
using DasmLibrary;
using Dasm09win.Properties;

namespace Dasm09win
{
	/// <summary>
	/// Dialog to set up loading of a binary file.
	/// </summary>
	public class frmBinaryDialog : System.Windows.Forms.Form
	{
		// amount of program bytes to accommodate
		private int bytes;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.NumericUpDown numStart;
		private System.Windows.Forms.Label lblStart;
		private System.Windows.Forms.Label lblEntry;
		private System.Windows.Forms.NumericUpDown numEntry;
		private System.Windows.Forms.GroupBox grpType;
		private System.Windows.Forms.RadioButton rdb6809;
		private System.Windows.Forms.RadioButton rdbRel;
		private System.Windows.Forms.RadioButton rdb80;
		private System.Windows.Forms.RadioButton rdbOs9;
		private System.Windows.Forms.Button btnOK;

		// ---- Accessors ----

		// return start offset
		public int Start {
			// Both offset controls are hexadecimal with a maximum of 65535, so the cast to int
			// cannot overflow.
			get { return (int)numStart.Value; }
		}

		// return program entry offset
		public int Entry {
			get { return (int)numEntry.Value; }
		}

		// return binary type
		public DasmLib.BinType Type {
			get {
				if (this.rdb6809.Checked) return DasmLib.BinType.M6809;
				if (rdbOs9.Checked) return DasmLib.BinType.OS9;
				if (rdb80.Checked) {
					if (Settings.Default.IsZ80) return DasmLib.BinType.Z80A;
					else return DasmLib.BinType.I8080A;
				}
				// The relocatable button is the fallback: when none of the other three is checked,
				// the result is Z80R or I8080R by the Z80 setting.
				if (Settings.Default.IsZ80) return DasmLib.BinType.Z80R;
				else return DasmLib.BinType.I8080R;
			}
		}
		// ---- Constructor ----

		// take initial translate values
		public frmBinaryDialog(int start, int entry, int bytes, DasmLib.BinType type) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// NumericUpDown throws when Value is outside 0 to 65535, so callers must pass offsets
			// in that range.
			this.numStart.Value = start;
			this.numEntry.Value = entry;
			this.bytes = bytes;
			// I8080A and Z80A share one button, so the Z80 setting, not the incoming type,
			// decides which comes back from Type.
			switch (type) {
				case DasmLib.BinType.M6809:
					rdb6809.Checked = true;
					break;
				case DasmLib.BinType.OS9:
					rdbOs9.Checked = true;
					break;
				case DasmLib.BinType.I8080A:
				case DasmLib.BinType.Z80A:
					rdb80.Checked = true;
					break;
				default:
					// Every remaining type, including Z80R and I8080R, selects the relocatable
					// button.
					rdbRel.Checked = true;
					break;
			}
		}
		
		// On OK, check the start offset is valid.
		void BtnOK_Click(object sender, EventArgs e)
		{
			// Numeric maximum is 65535, so a start of 0xFF00 with 0x200 bytes gives 0x100FF, over
			// the limit, and is refused. The dialog then stays open with no result set.
			if (this.numStart.Value + this.bytes - 1 > this.numStart.Maximum) {
				MessageBox.Show(this, DasmMsg.LargeAddr, DasmMsg.BinSetup, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			// Setting DialogResult gives the caller its OK result, and Close ends the modal
			// display.
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// Designer components are released only on explicit disposal, not from the finalizer
			// path.
			if( disposing ) {
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmBinaryDialog));
			this.numStart = new System.Windows.Forms.NumericUpDown();
			this.lblStart = new System.Windows.Forms.Label();
			this.lblEntry = new System.Windows.Forms.Label();
			this.numEntry = new System.Windows.Forms.NumericUpDown();
			this.grpType = new System.Windows.Forms.GroupBox();
			this.rdbRel = new System.Windows.Forms.RadioButton();
			this.rdb80 = new System.Windows.Forms.RadioButton();
			this.rdbOs9 = new System.Windows.Forms.RadioButton();
			this.rdb6809 = new System.Windows.Forms.RadioButton();
			this.btnOK = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numStart)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numEntry)).BeginInit();
			this.grpType.SuspendLayout();
			this.SuspendLayout();
			// 
			// numStart
			// 
			resources.ApplyResources(this.numStart, "numStart");
			this.numStart.Hexadecimal = true;
			this.numStart.Maximum = new decimal(new int[] {
									65535,
									0,
									0,
									0});
			this.numStart.Name = "numStart";
			// 
			// lblStart
			// 
			resources.ApplyResources(this.lblStart, "lblStart");
			this.lblStart.Name = "lblStart";
			// 
			// lblEntry
			// 
			resources.ApplyResources(this.lblEntry, "lblEntry");
			this.lblEntry.Name = "lblEntry";
			// 
			// numEntry
			// 
			resources.ApplyResources(this.numEntry, "numEntry");
			this.numEntry.Hexadecimal = true;
			this.numEntry.Maximum = new decimal(new int[] {
									65535,
									0,
									0,
									0});
			this.numEntry.Name = "numEntry";
			// 
			// grpType
			// 
			resources.ApplyResources(this.grpType, "grpType");
			this.grpType.Controls.Add(this.rdbRel);
			this.grpType.Controls.Add(this.rdb80);
			this.grpType.Controls.Add(this.rdbOs9);
			this.grpType.Controls.Add(this.rdb6809);
			this.grpType.Name = "grpType";
			this.grpType.TabStop = false;
			// 
			// rdbRel
			// 
			resources.ApplyResources(this.rdbRel, "rdbRel");
			this.rdbRel.Name = "rdbRel";
			this.rdbRel.UseVisualStyleBackColor = true;
			// 
			// rdb80
			// 
			resources.ApplyResources(this.rdb80, "rdb80");
			this.rdb80.Name = "rdb80";
			this.rdb80.UseVisualStyleBackColor = true;
			// 
			// rdbOs9
			// 
			resources.ApplyResources(this.rdbOs9, "rdbOs9");
			this.rdbOs9.Name = "rdbOs9";
			this.rdbOs9.UseVisualStyleBackColor = true;
			// 
			// rdb6809
			// 
			resources.ApplyResources(this.rdb6809, "rdb6809");
			this.rdb6809.Checked = true;
			this.rdb6809.Name = "rdb6809";
			this.rdb6809.TabStop = true;
			this.rdb6809.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.BtnOK_Click);
			// 
			// frmBinaryDialog
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.grpType);
			this.Controls.Add(this.lblEntry);
			this.Controls.Add(this.numEntry);
			this.Controls.Add(this.lblStart);
			this.Controls.Add(this.numStart);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmBinaryDialog";
			((System.ComponentModel.ISupportInitialize)(this.numStart)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numEntry)).EndInit();
			this.grpType.ResumeLayout(false);
			this.grpType.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
