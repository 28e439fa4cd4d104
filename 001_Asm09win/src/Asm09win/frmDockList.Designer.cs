namespace Asm09win
{
    partial class frmDockList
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDockList));
            this.dgvList = new System.Windows.Forms.DataGridView();
            this.ctxList = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctxFloat = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.ctxClearBookmark = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.ctxClose = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dgvList)).BeginInit();
            this.ctxList.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvList
            // 
            this.dgvList.AllowUserToAddRows = false;
            this.dgvList.AllowUserToDeleteRows = false;
            this.dgvList.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvList.BackgroundColor = System.Drawing.SystemColors.HighlightText;
            this.dgvList.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.dgvList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvList.ContextMenuStrip = this.ctxList;
            resources.ApplyResources(this.dgvList, "dgvList");
            this.dgvList.MultiSelect = false;
            this.dgvList.Name = "dgvList";
            this.dgvList.ReadOnly = true;
            this.dgvList.RowHeadersVisible = false;
            this.dgvList.RowTemplate.Height = 21;
            this.dgvList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvList.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvList_CellDoubleClick);
            this.dgvList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvList_KeyDown);
            // 
            // ctxList
            // 
            this.ctxList.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxFloat,
            this.ctxSep1,
            this.ctxClearBookmark,
            this.ctxSep2,
            this.ctxClose});
            this.ctxList.Name = "ctxList";
            resources.ApplyResources(this.ctxList, "ctxList");
            // 
            // ctxFloat
            // 
            this.ctxFloat.Name = "ctxFloat";
            resources.ApplyResources(this.ctxFloat, "ctxFloat");
            this.ctxFloat.Click += new System.EventHandler(this.ctxFloat_Click);
            // 
            // ctxSep1
            // 
            this.ctxSep1.Name = "ctxSep1";
            resources.ApplyResources(this.ctxSep1, "ctxSep1");
            // 
            // ctxClearBookmark
            // 
            this.ctxClearBookmark.Name = "ctxClearBookmark";
            resources.ApplyResources(this.ctxClearBookmark, "ctxClearBookmark");
            this.ctxClearBookmark.Click += new System.EventHandler(this.ctxClearBookmark_Click);
            // 
            // ctxSep2
            // 
            this.ctxSep2.Name = "ctxSep2";
            resources.ApplyResources(this.ctxSep2, "ctxSep2");
            // 
            // ctxClose
            // 
            this.ctxClose.Name = "ctxClose";
            resources.ApplyResources(this.ctxClose, "ctxClose");
            this.ctxClose.Click += new System.EventHandler(this.ctxClose_Click);
            // 
            // frmDockList
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgvList);
            this.Name = "frmDockList";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmDockList_FormClosing);
            this.Load += new System.EventHandler(this.frmDockList_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvList)).EndInit();
            this.ctxList.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DataGridView dgvList;
        private System.Windows.Forms.ContextMenuStrip ctxList;
        private System.Windows.Forms.ToolStripMenuItem ctxFloat;
        private System.Windows.Forms.ToolStripSeparator ctxSep1;
        private System.Windows.Forms.ToolStripMenuItem ctxClearBookmark;
        private System.Windows.Forms.ToolStripSeparator ctxSep2;
        private System.Windows.Forms.ToolStripMenuItem ctxClose;
    }
}
