namespace Asm09win
{
    partial class frmDockTab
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDockTab));
            this.ctxTab = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctxCut = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxDel = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.ctxGoDef = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxFindRef = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.ctxBookmarkList = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxGoCaret = new System.Windows.Forms.ToolStripMenuItem();
            this.txtMain = new Common.CodeEditor();
            this.ctxTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // ctxTab
            // 
            this.ctxTab.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxCut,
            this.ctxCopy,
            this.ctxPaste,
            this.ctxDel,
            this.ctxSep1,
            this.ctxGoDef,
            this.ctxFindRef,
            this.ctxSep2,
            this.ctxBookmarkList,
            this.ctxGoCaret});
            this.ctxTab.Name = "ctxTab";
            resources.ApplyResources(this.ctxTab, "ctxTab");
            // 
            // ctxCut
            // 
            this.ctxCut.Name = "ctxCut";
            resources.ApplyResources(this.ctxCut, "ctxCut");
            this.ctxCut.Click += new System.EventHandler(this.ctxCut_Click);
            // 
            // ctxCopy
            // 
            this.ctxCopy.Name = "ctxCopy";
            resources.ApplyResources(this.ctxCopy, "ctxCopy");
            this.ctxCopy.Click += new System.EventHandler(this.ctxCopy_Click);
            // 
            // ctxPaste
            // 
            this.ctxPaste.Name = "ctxPaste";
            resources.ApplyResources(this.ctxPaste, "ctxPaste");
            this.ctxPaste.Click += new System.EventHandler(this.ctxPaste_Click);
            // 
            // ctxDel
            // 
            this.ctxDel.Name = "ctxDel";
            resources.ApplyResources(this.ctxDel, "ctxDel");
            this.ctxDel.Click += new System.EventHandler(this.ctxDel_Click);
            // 
            // ctxSep1
            // 
            this.ctxSep1.Name = "ctxSep1";
            resources.ApplyResources(this.ctxSep1, "ctxSep1");
            // 
            // ctxGoDef
            // 
            this.ctxGoDef.Name = "ctxGoDef";
            resources.ApplyResources(this.ctxGoDef, "ctxGoDef");
            this.ctxGoDef.Click += new System.EventHandler(this.ctxGoDef_Click);
            // 
            // ctxFindRef
            // 
            this.ctxFindRef.Name = "ctxFindRef";
            resources.ApplyResources(this.ctxFindRef, "ctxFindRef");
            this.ctxFindRef.Click += new System.EventHandler(this.ctxFindRef_Click);
            // 
            // ctxSep2
            // 
            this.ctxSep2.Name = "ctxSep2";
            resources.ApplyResources(this.ctxSep2, "ctxSep2");
            // 
            // ctxBookmarkList
            // 
            this.ctxBookmarkList.Name = "ctxBookmarkList";
            resources.ApplyResources(this.ctxBookmarkList, "ctxBookmarkList");
            this.ctxBookmarkList.Click += new System.EventHandler(this.ctxBookmarkList_Click);
            // 
            // ctxGoCaret
            // 
            this.ctxGoCaret.Name = "ctxGoCaret";
            resources.ApplyResources(this.ctxGoCaret, "ctxGoCaret");
            this.ctxGoCaret.Click += new System.EventHandler(this.ctxGoCaret_Click);
            // 
            // txtMain
            // 
            this.txtMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.txtMain, "txtMain");
            this.txtMain.EditMode = Common.EditMode.MC6809;
            this.txtMain.EOFChar = "⭳";
            this.txtMain.Indent = true;
            this.txtMain.IsCase = true;
            this.txtMain.IsInsert = true;
            this.txtMain.LineNumber = true;
            this.txtMain.Name = "txtMain";
            this.txtMain.NLChar = "↲";
            this.txtMain.ReadOnly = false;
            this.txtMain.Ruler = true;
            this.txtMain.ShowCursor = true;
            this.txtMain.ShowHScrollBar = true;
            this.txtMain.Tab1 = 10;
            this.txtMain.Tab2 = 8;
            this.txtMain.Tab3 = 12;
            this.txtMain.TabChar = "»";
            this.txtMain.TabSpace = false;
            this.txtMain.WSpcChar = "＿";
            this.txtMain.TextChanged += new Common.CodeEditor.TextChangedHandler(this.txtMain_TextChanged);
            this.txtMain.CursorMove += new Common.CodeEditor.CursorMoveHandler(this.txtMain_CursorMove);
            this.txtMain.SelectionChanged += new Common.CodeEditor.SelectionChangedHandler(this.txtMain_SelectionChanged);
            this.txtMain.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtMain_KeyDown);
            // 
            // frmDockTab
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContextMenuStrip = this.ctxTab;
            this.Controls.Add(this.txtMain);
            this.Name = "frmDockTab";
            this.Load += new System.EventHandler(this.frmDockTab_Load);
            this.Enter += new System.EventHandler(this.frmDockTab_Enter);
            this.Leave += new System.EventHandler(this.frmDockTab_Leave);
            this.ctxTab.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Common.CodeEditor txtMain;
        private System.Windows.Forms.ContextMenuStrip ctxTab;
        private System.Windows.Forms.ToolStripSeparator ctxSep1;
        private System.Windows.Forms.ToolStripMenuItem ctxCut;
        private System.Windows.Forms.ToolStripMenuItem ctxCopy;
        private System.Windows.Forms.ToolStripMenuItem ctxPaste;
        private System.Windows.Forms.ToolStripMenuItem ctxDel;
        private System.Windows.Forms.ToolStripSeparator ctxSep2;
        private System.Windows.Forms.ToolStripMenuItem ctxGoDef;
        private System.Windows.Forms.ToolStripMenuItem ctxFindRef;
        private System.Windows.Forms.ToolStripMenuItem ctxGoCaret;
        private System.Windows.Forms.ToolStripMenuItem ctxBookmarkList;
    }
}
