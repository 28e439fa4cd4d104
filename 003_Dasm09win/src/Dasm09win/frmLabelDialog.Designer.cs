namespace Dasm09win {
	partial class frmLabelDialog {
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
			this.lblName = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.ckbEntry = new System.Windows.Forms.CheckBox();
			this.ckbAuto = new System.Windows.Forms.CheckBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnDelete = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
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
			// lblName
			// 
			this.lblName.AutoSize = true;
			this.lblName.Location = new System.Drawing.Point(12, 43);
			this.lblName.Name = "lblName";
			this.lblName.Text = DasmMsg.Name;
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(90, 40);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(180, 19);
			this.txtName.TabIndex = 0;
			// 
			// ckbEntry
			// 
			this.ckbEntry.AutoSize = true;
			this.ckbEntry.Location = new System.Drawing.Point(90, 70);
			this.ckbEntry.Name = "ckbEntry";
			this.ckbEntry.TabIndex = 1;
			this.ckbEntry.Text = DasmMsg.Entry;
			this.ckbEntry.UseVisualStyleBackColor = true;
			// 
			// ckbAuto
			// 
			this.ckbAuto.AutoSize = true;
			this.ckbAuto.Enabled = false;
			this.ckbAuto.Location = new System.Drawing.Point(190, 70);
			this.ckbAuto.Name = "ckbAuto";
			this.ckbAuto.TabIndex = 2;
			this.ckbAuto.Text = DasmMsg.Auto;
			this.ckbAuto.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(28, 100);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 25);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.Location = new System.Drawing.Point(109, 100);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(75, 25);
			this.btnDelete.TabIndex = 4;
			this.btnDelete.Text = "削除";
			this.btnDelete.UseVisualStyleBackColor = true;
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(190, 100);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 25);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "キャンセル";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// frmLabelDialog
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(284, 137);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.ckbAuto);
			this.Controls.Add(this.ckbEntry);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.lblAddrValue);
			this.Controls.Add(this.lblAddr);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmLabelDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ラベル";
			this.Load += new System.EventHandler(this.frmLabelDialog_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label lblAddr;
		private System.Windows.Forms.Label lblAddrValue;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.CheckBox ckbEntry;
		private System.Windows.Forms.CheckBox ckbAuto;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.Button btnCancel;
	}
}
