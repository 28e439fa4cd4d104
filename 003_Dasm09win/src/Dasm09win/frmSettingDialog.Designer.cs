namespace Dasm09win
{
	partial class frmSettingDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSettingDialog));
			this.tabSetting = new System.Windows.Forms.TabControl();
			this.tabGeneral = new System.Windows.Forms.TabPage();
			this.grp80 = new System.Windows.Forms.GroupBox();
			this.ckbUndef80 = new System.Windows.Forms.CheckBox();
			this.ckbSep80 = new System.Windows.Forms.CheckBox();
			this.ckbZ80 = new System.Windows.Forms.CheckBox();
			this.grp09 = new System.Windows.Forms.GroupBox();
			this.ckb6309 = new System.Windows.Forms.CheckBox();
			this.ckbUndef09 = new System.Windows.Forms.CheckBox();
			this.ckbSep09 = new System.Windows.Forms.CheckBox();
			this.ckbBCC = new System.Windows.Forms.CheckBox();
			this.ckbOffset = new System.Windows.Forms.CheckBox();
			this.grpCommon = new System.Windows.Forms.GroupBox();
			this.ckbUndef = new System.Windows.Forms.CheckBox();
			this.txtAutoWork = new System.Windows.Forms.TextBox();
			this.lblAutoWork = new System.Windows.Forms.Label();
			this.ckbAutoLoad = new System.Windows.Forms.CheckBox();
			this.tabList = new System.Windows.Forms.TabPage();
			this.txtMaxWork = new System.Windows.Forms.TextBox();
			this.grpLayout = new System.Windows.Forms.GroupBox();
			this.lblOperandWidth = new System.Windows.Forms.Label();
			this.lblOpcodeWidth = new System.Windows.Forms.Label();
			this.txtOperandWidth = new System.Windows.Forms.TextBox();
			this.txtOpcodeWidth = new System.Windows.Forms.TextBox();
			this.lblLabelWidth = new System.Windows.Forms.Label();
			this.txtLabelWidth = new System.Windows.Forms.TextBox();
			this.grpList = new System.Windows.Forms.GroupBox();
			this.ckbComment = new System.Windows.Forms.CheckBox();
			this.ckbCode = new System.Windows.Forms.CheckBox();
			this.ckbLabel = new System.Windows.Forms.CheckBox();
			this.ckbLower = new System.Windows.Forms.CheckBox();
			this.lblMaxWork = new System.Windows.Forms.Label();
			this.tabColor = new System.Windows.Forms.TabPage();
			this.cmbLabel = new System.Windows.Forms.ComboBox();
			this.picLabel = new System.Windows.Forms.PictureBox();
			this.lblLabel = new System.Windows.Forms.Label();
			this.cmbDirective = new System.Windows.Forms.ComboBox();
			this.picDirective = new System.Windows.Forms.PictureBox();
			this.lblDirective = new System.Windows.Forms.Label();
			this.cmbComment = new System.Windows.Forms.ComboBox();
			this.picComment = new System.Windows.Forms.PictureBox();
			this.lblComment = new System.Windows.Forms.Label();
			this.cmbString = new System.Windows.Forms.ComboBox();
			this.picString = new System.Windows.Forms.PictureBox();
			this.lblString = new System.Windows.Forms.Label();
			this.cmbOpcode = new System.Windows.Forms.ComboBox();
			this.picOpcode = new System.Windows.Forms.PictureBox();
			this.lblOpcode = new System.Windows.Forms.Label();
			this.cmbAddr = new System.Windows.Forms.ComboBox();
			this.picAddr = new System.Windows.Forms.PictureBox();
			this.lblAddr = new System.Windows.Forms.Label();
			this.tabFont = new System.Windows.Forms.TabPage();
			this.button1 = new System.Windows.Forms.Button();
			this.btnWorkFont = new System.Windows.Forms.Button();
			this.btnLabelFont = new System.Windows.Forms.Button();
			this.btnDumpFont = new System.Windows.Forms.Button();
			this.btnListFont = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblSetting = new System.Windows.Forms.Label();
			this.tabSetting.SuspendLayout();
			this.tabGeneral.SuspendLayout();
			this.grp80.SuspendLayout();
			this.grp09.SuspendLayout();
			this.grpCommon.SuspendLayout();
			this.tabList.SuspendLayout();
			this.grpLayout.SuspendLayout();
			this.grpList.SuspendLayout();
			this.tabColor.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picLabel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picDirective)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picComment)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picString)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picOpcode)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picAddr)).BeginInit();
			this.tabFont.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabSetting
			// 
			this.tabSetting.Controls.Add(this.tabGeneral);
			this.tabSetting.Controls.Add(this.tabList);
			this.tabSetting.Controls.Add(this.tabColor);
			this.tabSetting.Controls.Add(this.tabFont);
			resources.ApplyResources(this.tabSetting, "tabSetting");
			this.tabSetting.Name = "tabSetting";
			this.tabSetting.SelectedIndex = 0;
			// 
			// tabGeneral
			// 
			this.tabGeneral.Controls.Add(this.grp80);
			this.tabGeneral.Controls.Add(this.grp09);
			this.tabGeneral.Controls.Add(this.grpCommon);
			resources.ApplyResources(this.tabGeneral, "tabGeneral");
			this.tabGeneral.Name = "tabGeneral";
			this.tabGeneral.UseVisualStyleBackColor = true;
			// 
			// grp80
			// 
			this.grp80.Controls.Add(this.ckbUndef80);
			this.grp80.Controls.Add(this.ckbSep80);
			this.grp80.Controls.Add(this.ckbZ80);
			resources.ApplyResources(this.grp80, "grp80");
			this.grp80.Name = "grp80";
			this.grp80.TabStop = false;
			// 
			// ckbUndef80
			// 
			resources.ApplyResources(this.ckbUndef80, "ckbUndef80");
			this.ckbUndef80.Name = "ckbUndef80";
			this.ckbUndef80.UseVisualStyleBackColor = true;
			// 
			// ckbSep80
			// 
			resources.ApplyResources(this.ckbSep80, "ckbSep80");
			this.ckbSep80.Name = "ckbSep80";
			this.ckbSep80.UseVisualStyleBackColor = true;
			// 
			// ckbZ80
			// 
			resources.ApplyResources(this.ckbZ80, "ckbZ80");
			this.ckbZ80.Name = "ckbZ80";
			this.ckbZ80.UseVisualStyleBackColor = true;
			// 
			// grp09
			// 
			this.grp09.Controls.Add(this.ckb6309);
			this.grp09.Controls.Add(this.ckbUndef09);
			this.grp09.Controls.Add(this.ckbSep09);
			this.grp09.Controls.Add(this.ckbBCC);
			this.grp09.Controls.Add(this.ckbOffset);
			resources.ApplyResources(this.grp09, "grp09");
			this.grp09.Name = "grp09";
			this.grp09.TabStop = false;
			// 
			// ckb6309
			// 
			resources.ApplyResources(this.ckb6309, "ckb6309");
			this.ckb6309.Name = "ckb6309";
			this.ckb6309.UseVisualStyleBackColor = true;
			this.ckb6309.CheckedChanged += new System.EventHandler(this.ckb6309_CheckedChanged);
			// 
			// ckbUndef09
			// 
			resources.ApplyResources(this.ckbUndef09, "ckbUndef09");
			this.ckbUndef09.Name = "ckbUndef09";
			this.ckbUndef09.UseVisualStyleBackColor = true;
			this.ckbUndef09.CheckedChanged += new System.EventHandler(this.ckbUndef09_CheckedChanged);
			// 
			// ckbSep09
			// 
			resources.ApplyResources(this.ckbSep09, "ckbSep09");
			this.ckbSep09.Name = "ckbSep09";
			this.ckbSep09.UseVisualStyleBackColor = true;
			// 
			// ckbBCC
			// 
			resources.ApplyResources(this.ckbBCC, "ckbBCC");
			this.ckbBCC.Name = "ckbBCC";
			this.ckbBCC.UseVisualStyleBackColor = true;
			// 
			// ckbOffset
			// 
			resources.ApplyResources(this.ckbOffset, "ckbOffset");
			this.ckbOffset.Name = "ckbOffset";
			this.ckbOffset.UseVisualStyleBackColor = true;
			// 
			// grpCommon
			// 
			this.grpCommon.Controls.Add(this.ckbUndef);
			this.grpCommon.Controls.Add(this.txtAutoWork);
			this.grpCommon.Controls.Add(this.lblAutoWork);
			this.grpCommon.Controls.Add(this.ckbAutoLoad);
			resources.ApplyResources(this.grpCommon, "grpCommon");
			this.grpCommon.Name = "grpCommon";
			this.grpCommon.TabStop = false;
			// 
			// ckbUndef
			// 
			resources.ApplyResources(this.ckbUndef, "ckbUndef");
			this.ckbUndef.Name = "ckbUndef";
			this.ckbUndef.UseVisualStyleBackColor = true;
			// 
			// txtAutoWork
			// 
			resources.ApplyResources(this.txtAutoWork, "txtAutoWork");
			this.txtAutoWork.Name = "txtAutoWork";
			// 
			// lblAutoWork
			// 
			resources.ApplyResources(this.lblAutoWork, "lblAutoWork");
			this.lblAutoWork.Name = "lblAutoWork";
			// 
			// ckbAutoLoad
			// 
			resources.ApplyResources(this.ckbAutoLoad, "ckbAutoLoad");
			this.ckbAutoLoad.Name = "ckbAutoLoad";
			this.ckbAutoLoad.UseVisualStyleBackColor = true;
			// 
			// tabList
			// 
			this.tabList.Controls.Add(this.txtMaxWork);
			this.tabList.Controls.Add(this.grpLayout);
			this.tabList.Controls.Add(this.grpList);
			this.tabList.Controls.Add(this.lblMaxWork);
			resources.ApplyResources(this.tabList, "tabList");
			this.tabList.Name = "tabList";
			this.tabList.UseVisualStyleBackColor = true;
			// 
			// txtMaxWork
			// 
			resources.ApplyResources(this.txtMaxWork, "txtMaxWork");
			this.txtMaxWork.Name = "txtMaxWork";
			// 
			// grpLayout
			// 
			this.grpLayout.Controls.Add(this.lblOperandWidth);
			this.grpLayout.Controls.Add(this.lblOpcodeWidth);
			this.grpLayout.Controls.Add(this.txtOperandWidth);
			this.grpLayout.Controls.Add(this.txtOpcodeWidth);
			this.grpLayout.Controls.Add(this.lblLabelWidth);
			this.grpLayout.Controls.Add(this.txtLabelWidth);
			resources.ApplyResources(this.grpLayout, "grpLayout");
			this.grpLayout.Name = "grpLayout";
			this.grpLayout.TabStop = false;
			// 
			// lblOperandWidth
			// 
			resources.ApplyResources(this.lblOperandWidth, "lblOperandWidth");
			this.lblOperandWidth.Name = "lblOperandWidth";
			// 
			// lblOpcodeWidth
			// 
			resources.ApplyResources(this.lblOpcodeWidth, "lblOpcodeWidth");
			this.lblOpcodeWidth.Name = "lblOpcodeWidth";
			// 
			// txtOperandWidth
			// 
			resources.ApplyResources(this.txtOperandWidth, "txtOperandWidth");
			this.txtOperandWidth.Name = "txtOperandWidth";
			// 
			// txtOpcodeWidth
			// 
			resources.ApplyResources(this.txtOpcodeWidth, "txtOpcodeWidth");
			this.txtOpcodeWidth.Name = "txtOpcodeWidth";
			// 
			// lblLabelWidth
			// 
			resources.ApplyResources(this.lblLabelWidth, "lblLabelWidth");
			this.lblLabelWidth.Name = "lblLabelWidth";
			// 
			// txtLabelWidth
			// 
			resources.ApplyResources(this.txtLabelWidth, "txtLabelWidth");
			this.txtLabelWidth.Name = "txtLabelWidth";
			// 
			// grpList
			// 
			this.grpList.Controls.Add(this.ckbComment);
			this.grpList.Controls.Add(this.ckbCode);
			this.grpList.Controls.Add(this.ckbLabel);
			this.grpList.Controls.Add(this.ckbLower);
			resources.ApplyResources(this.grpList, "grpList");
			this.grpList.Name = "grpList";
			this.grpList.TabStop = false;
			// 
			// ckbComment
			// 
			resources.ApplyResources(this.ckbComment, "ckbComment");
			this.ckbComment.Name = "ckbComment";
			this.ckbComment.UseVisualStyleBackColor = true;
			// 
			// ckbCode
			// 
			resources.ApplyResources(this.ckbCode, "ckbCode");
			this.ckbCode.Name = "ckbCode";
			this.ckbCode.UseVisualStyleBackColor = true;
			// 
			// ckbLabel
			// 
			resources.ApplyResources(this.ckbLabel, "ckbLabel");
			this.ckbLabel.Name = "ckbLabel";
			this.ckbLabel.UseVisualStyleBackColor = true;
			// 
			// ckbLower
			// 
			resources.ApplyResources(this.ckbLower, "ckbLower");
			this.ckbLower.Name = "ckbLower";
			this.ckbLower.UseVisualStyleBackColor = true;
			// 
			// lblMaxWork
			// 
			resources.ApplyResources(this.lblMaxWork, "lblMaxWork");
			this.lblMaxWork.Name = "lblMaxWork";
			// 
			// tabColor
			// 
			this.tabColor.Controls.Add(this.cmbLabel);
			this.tabColor.Controls.Add(this.picLabel);
			this.tabColor.Controls.Add(this.lblLabel);
			this.tabColor.Controls.Add(this.cmbDirective);
			this.tabColor.Controls.Add(this.picDirective);
			this.tabColor.Controls.Add(this.lblDirective);
			this.tabColor.Controls.Add(this.cmbComment);
			this.tabColor.Controls.Add(this.picComment);
			this.tabColor.Controls.Add(this.lblComment);
			this.tabColor.Controls.Add(this.cmbString);
			this.tabColor.Controls.Add(this.picString);
			this.tabColor.Controls.Add(this.lblString);
			this.tabColor.Controls.Add(this.cmbOpcode);
			this.tabColor.Controls.Add(this.picOpcode);
			this.tabColor.Controls.Add(this.lblOpcode);
			this.tabColor.Controls.Add(this.cmbAddr);
			this.tabColor.Controls.Add(this.picAddr);
			this.tabColor.Controls.Add(this.lblAddr);
			resources.ApplyResources(this.tabColor, "tabColor");
			this.tabColor.Name = "tabColor";
			this.tabColor.UseVisualStyleBackColor = true;
			// 
			// cmbLabel
			// 
			this.cmbLabel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbLabel.FormattingEnabled = true;
			resources.ApplyResources(this.cmbLabel, "cmbLabel");
			this.cmbLabel.Name = "cmbLabel";
			this.cmbLabel.SelectedIndexChanged += new System.EventHandler(this.cmbLabel_SelectedIndexChanged);
			// 
			// picLabel
			// 
			this.picLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.picLabel, "picLabel");
			this.picLabel.Name = "picLabel";
			this.picLabel.TabStop = false;
			// 
			// lblLabel
			// 
			resources.ApplyResources(this.lblLabel, "lblLabel");
			this.lblLabel.Name = "lblLabel";
			// 
			// cmbDirective
			// 
			this.cmbDirective.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbDirective.FormattingEnabled = true;
			resources.ApplyResources(this.cmbDirective, "cmbDirective");
			this.cmbDirective.Name = "cmbDirective";
			this.cmbDirective.SelectedIndexChanged += new System.EventHandler(this.cmbDirective_SelectedIndexChanged);
			// 
			// picDirective
			// 
			this.picDirective.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.picDirective, "picDirective");
			this.picDirective.Name = "picDirective";
			this.picDirective.TabStop = false;
			// 
			// lblDirective
			// 
			resources.ApplyResources(this.lblDirective, "lblDirective");
			this.lblDirective.Name = "lblDirective";
			// 
			// cmbComment
			// 
			this.cmbComment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbComment.FormattingEnabled = true;
			resources.ApplyResources(this.cmbComment, "cmbComment");
			this.cmbComment.Name = "cmbComment";
			this.cmbComment.SelectedIndexChanged += new System.EventHandler(this.cmbComment_SelectedIndexChanged);
			// 
			// picComment
			// 
			this.picComment.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.picComment, "picComment");
			this.picComment.Name = "picComment";
			this.picComment.TabStop = false;
			// 
			// lblComment
			// 
			resources.ApplyResources(this.lblComment, "lblComment");
			this.lblComment.Name = "lblComment";
			// 
			// cmbString
			// 
			this.cmbString.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbString.FormattingEnabled = true;
			resources.ApplyResources(this.cmbString, "cmbString");
			this.cmbString.Name = "cmbString";
			this.cmbString.SelectedIndexChanged += new System.EventHandler(this.cmbString_SelectedIndexChanged);
			// 
			// picString
			// 
			this.picString.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.picString, "picString");
			this.picString.Name = "picString";
			this.picString.TabStop = false;
			// 
			// lblString
			// 
			resources.ApplyResources(this.lblString, "lblString");
			this.lblString.Name = "lblString";
			// 
			// cmbOpcode
			// 
			this.cmbOpcode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbOpcode.FormattingEnabled = true;
			resources.ApplyResources(this.cmbOpcode, "cmbOpcode");
			this.cmbOpcode.Name = "cmbOpcode";
			this.cmbOpcode.SelectedIndexChanged += new System.EventHandler(this.cmbMnemonic_SelectedIndexChanged);
			// 
			// picOpcode
			// 
			this.picOpcode.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.picOpcode, "picOpcode");
			this.picOpcode.Name = "picOpcode";
			this.picOpcode.TabStop = false;
			// 
			// lblOpcode
			// 
			resources.ApplyResources(this.lblOpcode, "lblOpcode");
			this.lblOpcode.Name = "lblOpcode";
			// 
			// cmbAddr
			// 
			this.cmbAddr.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAddr.FormattingEnabled = true;
			resources.ApplyResources(this.cmbAddr, "cmbAddr");
			this.cmbAddr.Name = "cmbAddr";
			this.cmbAddr.SelectedIndexChanged += new System.EventHandler(this.cmbAddr_SelectedIndexChanged);
			// 
			// picAddr
			// 
			this.picAddr.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.picAddr, "picAddr");
			this.picAddr.Name = "picAddr";
			this.picAddr.TabStop = false;
			// 
			// lblAddr
			// 
			resources.ApplyResources(this.lblAddr, "lblAddr");
			this.lblAddr.Name = "lblAddr";
			// 
			// tabFont
			// 
			this.tabFont.Controls.Add(this.button1);
			this.tabFont.Controls.Add(this.btnWorkFont);
			this.tabFont.Controls.Add(this.btnLabelFont);
			this.tabFont.Controls.Add(this.btnDumpFont);
			this.tabFont.Controls.Add(this.btnListFont);
			resources.ApplyResources(this.tabFont, "tabFont");
			this.tabFont.Name = "tabFont";
			this.tabFont.UseVisualStyleBackColor = true;
			// 
			// button1
			// 
			resources.ApplyResources(this.button1, "button1");
			this.button1.Name = "button1";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// btnWorkFont
			// 
			resources.ApplyResources(this.btnWorkFont, "btnWorkFont");
			this.btnWorkFont.Name = "btnWorkFont";
			this.btnWorkFont.UseVisualStyleBackColor = true;
			this.btnWorkFont.Click += new System.EventHandler(this.btnWorkFont_Click);
			// 
			// btnLabelFont
			// 
			resources.ApplyResources(this.btnLabelFont, "btnLabelFont");
			this.btnLabelFont.Name = "btnLabelFont";
			this.btnLabelFont.UseVisualStyleBackColor = true;
			this.btnLabelFont.Click += new System.EventHandler(this.btnLabelFont_Click);
			// 
			// btnDumpFont
			// 
			resources.ApplyResources(this.btnDumpFont, "btnDumpFont");
			this.btnDumpFont.Name = "btnDumpFont";
			this.btnDumpFont.UseVisualStyleBackColor = true;
			this.btnDumpFont.Click += new System.EventHandler(this.btnDumpFont_Click);
			// 
			// btnListFont
			// 
			resources.ApplyResources(this.btnListFont, "btnListFont");
			this.btnListFont.Name = "btnListFont";
			this.btnListFont.UseVisualStyleBackColor = true;
			this.btnListFont.Click += new System.EventHandler(this.btnListFont_Click);
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lblSetting
			// 
			resources.ApplyResources(this.lblSetting, "lblSetting");
			this.lblSetting.Name = "lblSetting";
			// 
			// frmSettingDialog
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.lblSetting);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.tabSetting);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmSettingDialog";
			this.Load += new System.EventHandler(this.frmSettingDialog_Load);
			this.tabSetting.ResumeLayout(false);
			this.tabGeneral.ResumeLayout(false);
			this.grp80.ResumeLayout(false);
			this.grp80.PerformLayout();
			this.grp09.ResumeLayout(false);
			this.grp09.PerformLayout();
			this.grpCommon.ResumeLayout(false);
			this.grpCommon.PerformLayout();
			this.tabList.ResumeLayout(false);
			this.tabList.PerformLayout();
			this.grpLayout.ResumeLayout(false);
			this.grpLayout.PerformLayout();
			this.grpList.ResumeLayout(false);
			this.grpList.PerformLayout();
			this.tabColor.ResumeLayout(false);
			this.tabColor.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.picLabel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picDirective)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picComment)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picString)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picOpcode)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picAddr)).EndInit();
			this.tabFont.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}		private System.Windows.Forms.TabControl tabSetting;
		private System.Windows.Forms.TabPage tabList;
		private System.Windows.Forms.TabPage tabFont;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label lblSetting;
		private System.Windows.Forms.CheckBox ckbCode;
		private System.Windows.Forms.CheckBox ckbLabel;
		private System.Windows.Forms.CheckBox ckbLower;
		private System.Windows.Forms.GroupBox grpList;
		private System.Windows.Forms.Button btnWorkFont;
		private System.Windows.Forms.Button btnLabelFont;
		private System.Windows.Forms.Button btnDumpFont;
		private System.Windows.Forms.Button btnListFont;
		private System.Windows.Forms.TabPage tabGeneral;
		private System.Windows.Forms.CheckBox ckbAutoLoad;
		private System.Windows.Forms.TextBox txtAutoWork;
		private System.Windows.Forms.Label lblAutoWork;
		private System.Windows.Forms.GroupBox grpLayout;
		private System.Windows.Forms.Label lblOperandWidth;
		private System.Windows.Forms.Label lblOpcodeWidth;
		private System.Windows.Forms.TextBox txtOperandWidth;
		private System.Windows.Forms.TextBox txtOpcodeWidth;
		private System.Windows.Forms.Label lblLabelWidth;
		private System.Windows.Forms.TextBox txtLabelWidth;
		private System.Windows.Forms.GroupBox grpCommon;
		private System.Windows.Forms.CheckBox ckbUndef;
		private System.Windows.Forms.TextBox txtMaxWork;
		private System.Windows.Forms.Label lblMaxWork;
		private System.Windows.Forms.GroupBox grp80;
		private System.Windows.Forms.CheckBox ckbSep80;
		private System.Windows.Forms.CheckBox ckbZ80;
		private System.Windows.Forms.GroupBox grp09;
		private System.Windows.Forms.CheckBox ckbBCC;
		private System.Windows.Forms.CheckBox ckbOffset;
		private System.Windows.Forms.CheckBox ckbComment;
		private System.Windows.Forms.TabPage tabColor;
		private System.Windows.Forms.ComboBox cmbAddr;
		private System.Windows.Forms.PictureBox picAddr;
		private System.Windows.Forms.Label lblAddr;
		private System.Windows.Forms.ComboBox cmbComment;
		private System.Windows.Forms.PictureBox picComment;
		private System.Windows.Forms.Label lblComment;
		private System.Windows.Forms.ComboBox cmbString;
		private System.Windows.Forms.PictureBox picString;
		private System.Windows.Forms.Label lblString;
		private System.Windows.Forms.ComboBox cmbOpcode;
		private System.Windows.Forms.PictureBox picOpcode;
		private System.Windows.Forms.Label lblOpcode;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.CheckBox ckbUndef80;
		private System.Windows.Forms.CheckBox ckbSep09;
		private System.Windows.Forms.ComboBox cmbLabel;
		private System.Windows.Forms.PictureBox picLabel;
		private System.Windows.Forms.Label lblLabel;
		private System.Windows.Forms.ComboBox cmbDirective;
		private System.Windows.Forms.PictureBox picDirective;
		private System.Windows.Forms.Label lblDirective;
		private System.Windows.Forms.CheckBox ckbUndef09;
		private System.Windows.Forms.CheckBox ckb6309;
	}
}
