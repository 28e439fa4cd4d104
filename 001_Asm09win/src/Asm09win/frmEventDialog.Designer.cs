namespace Asm09win
{
    partial class frmEventDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmEventDialog));
            this.lblScript = new System.Windows.Forms.Label();
            this.cmbScript = new System.Windows.Forms.ComboBox();
            this.txtScript = new System.Windows.Forms.TextBox();
            this.lblMacro = new System.Windows.Forms.Label();
            this.cmbMacro = new System.Windows.Forms.ComboBox();
            this.btnInsert = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblScript
            // 
            resources.ApplyResources(this.lblScript, "lblScript");
            this.lblScript.Name = "lblScript";
            // 
            // cmbScript
            // 
            this.cmbScript.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbScript.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbScript.FormattingEnabled = true;
            resources.ApplyResources(this.cmbScript, "cmbScript");
            this.cmbScript.Name = "cmbScript";
            this.cmbScript.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cmbScript_DrawItem);
            this.cmbScript.SelectedIndexChanged += new System.EventHandler(this.cmbScript_SelectedIndexChanged);
            // 
            // txtScript
            // 
            this.txtScript.AcceptsReturn = true;
            this.txtScript.AcceptsTab = true;
            resources.ApplyResources(this.txtScript, "txtScript");
            this.txtScript.Name = "txtScript";
            // 
            // lblMacro
            // 
            resources.ApplyResources(this.lblMacro, "lblMacro");
            this.lblMacro.Name = "lblMacro";
            // 
            // cmbMacro
            // 
            this.cmbMacro.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbMacro.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMacro.FormattingEnabled = true;
            resources.ApplyResources(this.cmbMacro, "cmbMacro");
            this.cmbMacro.Name = "cmbMacro";
            this.cmbMacro.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cmbMacro_DrawItem);
            // 
            // btnInsert
            // 
            resources.ApplyResources(this.btnInsert, "btnInsert");
            this.btnInsert.Name = "btnInsert";
            this.btnInsert.UseVisualStyleBackColor = true;
            this.btnInsert.Click += new System.EventHandler(this.btnInsert_Click);
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // frmEventDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnInsert);
            this.Controls.Add(this.cmbMacro);
            this.Controls.Add(this.lblMacro);
            this.Controls.Add(this.txtScript);
            this.Controls.Add(this.cmbScript);
            this.Controls.Add(this.lblScript);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmEventDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmEventDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblScript;
        private System.Windows.Forms.ComboBox cmbScript;
        private System.Windows.Forms.TextBox txtScript;
        private System.Windows.Forms.Label lblMacro;
        private System.Windows.Forms.ComboBox cmbMacro;
        private System.Windows.Forms.Button btnInsert;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnClose;
    }
}
