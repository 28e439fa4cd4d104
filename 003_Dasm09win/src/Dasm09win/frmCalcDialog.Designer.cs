namespace Dasm09win {
	partial class frmCalcDialog {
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCalcDialog));
			this.grpPrec = new System.Windows.Forms.GroupBox();
			this.rdb32bit = new System.Windows.Forms.RadioButton();
			this.rdb16bit = new System.Windows.Forms.RadioButton();
			this.rdb8bit = new System.Windows.Forms.RadioButton();
			this.ckbUnSigned = new System.Windows.Forms.CheckBox();
			this.txtExp = new System.Windows.Forms.TextBox();
			this.txtDec = new System.Windows.Forms.TextBox();
			this.btnCalc = new System.Windows.Forms.Button();
			this.txtHex = new System.Windows.Forms.TextBox();
			this.txtBin = new System.Windows.Forms.TextBox();
			this.numDecPoint = new System.Windows.Forms.NumericUpDown();
			this.lblDecPoint = new System.Windows.Forms.Label();
			this.ckbLE = new System.Windows.Forms.CheckBox();
			this.grpPrec.SuspendLayout();
			this.numDecPoint.BeginInit();
			this.SuspendLayout();
			// 
			// grpPrec
			// 
			this.grpPrec.Controls.Add(this.rdb32bit);
			this.grpPrec.Controls.Add(this.rdb16bit);
			this.grpPrec.Controls.Add(this.rdb8bit);
			resources.ApplyResources(this.grpPrec, "grpPrec");
			this.grpPrec.Name = "grpPrec";
			this.grpPrec.TabStop = false;
			// 
			// rdb32bit
			// 
			resources.ApplyResources(this.rdb32bit, "rdb32bit");
			this.rdb32bit.Name = "rdb32bit";
			this.rdb32bit.UseVisualStyleBackColor = true;
			this.rdb32bit.CheckedChanged += new System.EventHandler(this.rdb32bit_CheckedChanged);
			// 
			// rdb16bit
			// 
			resources.ApplyResources(this.rdb16bit, "rdb16bit");
			this.rdb16bit.Checked = true;
			this.rdb16bit.Name = "rdb16bit";
			this.rdb16bit.TabStop = true;
			this.rdb16bit.UseVisualStyleBackColor = true;
			this.rdb16bit.CheckedChanged += new System.EventHandler(this.rdb16bit_CheckedChanged);
			// 
			// rdb8bit
			// 
			resources.ApplyResources(this.rdb8bit, "rdb8bit");
			this.rdb8bit.Name = "rdb8bit";
			this.rdb8bit.UseVisualStyleBackColor = true;
			this.rdb8bit.CheckedChanged += new System.EventHandler(this.rdb8bit_CheckedChanged);
			// 
			// ckbUnSigned
			// 
			resources.ApplyResources(this.ckbUnSigned, "ckbUnSigned");
			this.ckbUnSigned.Name = "ckbUnSigned";
			this.ckbUnSigned.UseVisualStyleBackColor = true;
			this.ckbUnSigned.CheckedChanged += new System.EventHandler(this.ckbUnSigned_CheckedChanged);
			// 
			// txtExp
			// 
			resources.ApplyResources(this.txtExp, "txtExp");
			this.txtExp.Name = "txtExp";
			// 
			// txtDec
			// 
			resources.ApplyResources(this.txtDec, "txtDec");
			this.txtDec.Name = "txtDec";
			this.txtDec.ReadOnly = true;
			// 
			// btnCalc
			// 
			resources.ApplyResources(this.btnCalc, "btnCalc");
			this.btnCalc.Name = "btnCalc";
			this.btnCalc.UseVisualStyleBackColor = true;
			this.btnCalc.Click += new System.EventHandler(this.btnCalc_Click);
			// 
			// txtHex
			// 
			resources.ApplyResources(this.txtHex, "txtHex");
			this.txtHex.Name = "txtHex";
			this.txtHex.ReadOnly = true;
			// 
			// txtBin
			// 
			resources.ApplyResources(this.txtBin, "txtBin");
			this.txtBin.Name = "txtBin";
			this.txtBin.ReadOnly = true;
			// 
			// numDecPoint
			// 
			resources.ApplyResources(this.numDecPoint, "numDecPoint");
			this.numDecPoint.Name = "numDecPoint";
			this.numDecPoint.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
			this.numDecPoint.ValueChanged += new System.EventHandler(this.numDecPoint_ValueChanged);
			// 
			// lblDecPoint
			// 
			resources.ApplyResources(this.lblDecPoint, "lblDecPoint");
			this.lblDecPoint.Name = "lblDecPoint";
			// 
			// ckbLE
			// 
			resources.ApplyResources(this.ckbLE, "ckbLE");
			this.ckbLE.Name = "ckbLE";
			this.ckbLE.UseVisualStyleBackColor = true;
			this.ckbLE.CheckedChanged += new System.EventHandler(this.ckbLE_CheckedChanged);
			// 
			// frmCalcDialog
			// 
			this.AcceptButton = this.btnCalc;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.ckbLE);
			this.Controls.Add(this.lblDecPoint);
			this.Controls.Add(this.numDecPoint);
			this.Controls.Add(this.txtBin);
			this.Controls.Add(this.txtHex);
			this.Controls.Add(this.btnCalc);
			this.Controls.Add(this.txtDec);
			this.Controls.Add(this.txtExp);
			this.Controls.Add(this.ckbUnSigned);
			this.Controls.Add(this.grpPrec);
			this.MaximizeBox = false;
			this.Name = "frmCalc";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Load += new System.EventHandler(this.frmCalcDialog_Load);
			this.MouseEnter += new System.EventHandler(this.frmCalcDialog_MouseEnter);
			this.grpPrec.ResumeLayout(false);
			this.grpPrec.PerformLayout();
			this.numDecPoint.EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.GroupBox grpPrec;
		private System.Windows.Forms.RadioButton rdb32bit;
		private System.Windows.Forms.RadioButton rdb16bit;
		private System.Windows.Forms.RadioButton rdb8bit;
		private System.Windows.Forms.CheckBox ckbUnSigned;
		private System.Windows.Forms.TextBox txtExp;
		private System.Windows.Forms.TextBox txtDec;
		private System.Windows.Forms.Button btnCalc;
		private System.Windows.Forms.TextBox txtHex;
		private System.Windows.Forms.TextBox txtBin;
		private System.Windows.Forms.NumericUpDown numDecPoint;
		private System.Windows.Forms.Label lblDecPoint;
		private System.Windows.Forms.CheckBox ckbLE;
	}
}
