namespace Dasm09win {
	partial class frmWorkDialog {
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false。</param>
		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent() {
			this.lblAddr = new System.Windows.Forms.Label();
			this.lblAddrValue = new System.Windows.Forms.Label();
			this.lblType = new System.Windows.Forms.Label();
			this.cmbType = new System.Windows.Forms.ComboBox();
			this.lblBytes = new System.Windows.Forms.Label();
			this.numBytes = new System.Windows.Forms.NumericUpDown();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.numBytes.BeginInit();
			this.SuspendLayout();
			// 
			// lblAddr
			// 
			this.lblAddr.AutoSize = true;
			this.lblAddr.Location = new System.Drawing.Point(12, 15);
			this.lblAddr.Name = "lblAddr";
			this.lblAddr.Text = DasmMsg.Address;
			// 
			// lblAddrValue
			// 
			this.lblAddrValue.AutoSize = true;
			this.lblAddrValue.Location = new System.Drawing.Point(90, 15);
			this.lblAddrValue.Name = "lblAddrValue";
			// 
			// lblType
			// 
			this.lblType.AutoSize = true;
			this.lblType.Location = new System.Drawing.Point(12, 43);
			this.lblType.Name = "lblType";
			this.lblType.Text = DasmMsg.Type;
			// 
			// cmbType
			// 
			this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbType.Location = new System.Drawing.Point(90, 40);
			this.cmbType.Name = "cmbType";
			this.cmbType.Size = new System.Drawing.Size(120, 20);
			this.cmbType.TabIndex = 0;
			// 
			// lblBytes
			// 
			this.lblBytes.AutoSize = true;
			this.lblBytes.Location = new System.Drawing.Point(12, 73);
			this.lblBytes.Name = "lblBytes";
			this.lblBytes.Text = DasmMsg.Bytes;
			// 
			// numBytes
			// 
			this.numBytes.Location = new System.Drawing.Point(90, 70);
			this.numBytes.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
			// 0 bytes would stop the listing at the area; Edit > Clear work removes an area.
			this.numBytes.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numBytes.Name = "numBytes";
			this.numBytes.Size = new System.Drawing.Size(120, 19);
			this.numBytes.TabIndex = 1;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(12, 102);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 25);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(174, 102);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 25);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "キャンセル";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// frmWorkDialog
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(261, 139);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.numBytes);
			this.Controls.Add(this.lblBytes);
			this.Controls.Add(this.cmbType);
			this.Controls.Add(this.lblType);
			this.Controls.Add(this.lblAddrValue);
			this.Controls.Add(this.lblAddr);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmWorkDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ワーク領域";
			this.Load += new System.EventHandler(this.frmWorkDialog_Load);
			this.numBytes.EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label lblAddr;
		private System.Windows.Forms.Label lblAddrValue;
		private System.Windows.Forms.Label lblType;
		private System.Windows.Forms.ComboBox cmbType;
		private System.Windows.Forms.Label lblBytes;
		private System.Windows.Forms.NumericUpDown numBytes;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
	}
}
