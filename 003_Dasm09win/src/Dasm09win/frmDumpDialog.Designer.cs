namespace Dasm09win
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Resources;

    partial class frmDumpDialog
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip mnuDump;
        private System.Windows.Forms.StatusStrip stsDump;
        private System.Windows.Forms.PictureBox picDump;
        private System.Windows.Forms.ToolStripStatusLabel stsAddr;
        private System.Windows.Forms.ToolStripStatusLabel stsMessage;
        private System.Windows.Forms.ToolStripStatusLabel stsMode;
        private System.Windows.Forms.ToolStripMenuItem mnuFile;
        private System.Windows.Forms.VScrollBar scrlDump;
        private System.Windows.Forms.Timer tmrCursor;
        private System.Windows.Forms.ToolStripMenuItem mnuFileSaveList;
        private System.Windows.Forms.ToolStripMenuItem mnuFileSaveBin;
        private System.Windows.Forms.ToolStripSeparator mnuFileSep1;
        private System.Windows.Forms.ToolStripMenuItem mnuFileClose;
        private System.Windows.Forms.Timer tmrScroll;
        private System.Windows.Forms.ContextMenuStrip ctxDump;
        private System.Windows.Forms.ToolStripMenuItem ctxFind;
        private System.Windows.Forms.ToolStripMenuItem ctxMoveList;
        private System.Windows.Forms.ToolStripSeparator ctxSep1;
        private System.Windows.Forms.ToolStripMenuItem mnuSearch;
        private System.Windows.Forms.ToolStripMenuItem mnuSearchFind;
        private System.Windows.Forms.ToolStripMenuItem mnuSearchFindPrev;
        private System.Windows.Forms.ToolStripMenuItem mnuSearchFindNext;
        private System.Windows.Forms.ToolStripSeparator mnuSearchSep1;
        private System.Windows.Forms.ToolStripMenuItem mnuSearchMoveTop;
        private System.Windows.Forms.ToolStripMenuItem mnuSearchMoveEnd;
        private System.Windows.Forms.ToolStripMenuItem mnuSearchMoveAddr;
        private System.Windows.Forms.ToolStripSeparator mnuSearchSep2;
        private System.Windows.Forms.ToolStripMenuItem mnuSearchLink;
        private System.Windows.Forms.ToolStrip tlsDump;
        private System.Windows.Forms.ToolStripButton tlsFind;
        private System.Windows.Forms.ToolStripButton tlsEdit;
        private ToolStripSeparator tlsSep1;
        private System.Windows.Forms.ToolStripButton tlsFindPrev;
        private System.Windows.Forms.ToolStripButton tlsFindNext;
        private ToolStripSeparator tlsSep2;
        private ToolStripButton tlsMoveAddr;
        private ToolStripButton tlsLink;
        private ToolStripMenuItem mnuEdit;
        private ToolStripMenuItem mnuEditWork;
        private ToolStripSeparator mnuEditSep1;
        private ToolStripMenuItem mnuEditMode;
        private ToolStripMenuItem mnuDefineWork;
        private ToolStripSeparator ctxSep2;
        private ToolStripMenuItem mnuEditDel;
        private ToolStripMenuItem ctxMoveAddr;
        private ToolStripMenuItem mnuEditPasteCalc;
        private ToolStripSeparator mnuEditSep2;
        private ToolStripMenuItem ctxPasteCalc;
        private ToolStripSeparator ctxSep3;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDumpDialog));
            this.components = new System.ComponentModel.Container();
            this.mnuDump = new System.Windows.Forms.MenuStrip();
            this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileSaveList = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileSaveBin = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuFileClose = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEditWork = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEditSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuEditPasteCalc = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEditSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuEditMode = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEditDel = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSearchFind = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSearchFindPrev = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSearchFindNext = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSearchSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuSearchMoveTop = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSearchMoveEnd = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSearchMoveAddr = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSearchSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuSearchLink = new System.Windows.Forms.ToolStripMenuItem();
            this.stsDump = new System.Windows.Forms.StatusStrip();
            this.stsMessage = new System.Windows.Forms.ToolStripStatusLabel();
            this.stsMode = new System.Windows.Forms.ToolStripStatusLabel();
            this.stsAddr = new System.Windows.Forms.ToolStripStatusLabel();
            this.picDump = new System.Windows.Forms.PictureBox();
            this.ctxDump = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctxMoveList = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuDefineWork = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.ctxPasteCalc = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxSep3 = new System.Windows.Forms.ToolStripSeparator();
            this.ctxFind = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxMoveAddr = new System.Windows.Forms.ToolStripMenuItem();
            this.scrlDump = new System.Windows.Forms.VScrollBar();
            this.tmrCursor = new System.Windows.Forms.Timer(this.components);
            this.tmrScroll = new System.Windows.Forms.Timer(this.components);
            this.tlsDump = new System.Windows.Forms.ToolStrip();
            this.tlsEdit = new System.Windows.Forms.ToolStripButton();
            this.tlsSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.tlsFind = new System.Windows.Forms.ToolStripButton();
            this.tlsFindPrev = new System.Windows.Forms.ToolStripButton();
            this.tlsFindNext = new System.Windows.Forms.ToolStripButton();
            this.tlsSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.tlsMoveAddr = new System.Windows.Forms.ToolStripButton();
            this.tlsLink = new System.Windows.Forms.ToolStripButton();
            this.mnuDump.SuspendLayout();
            this.stsDump.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picDump)).BeginInit();
            this.ctxDump.SuspendLayout();
            this.tlsDump.SuspendLayout();
            this.SuspendLayout();
            // 
            // mnuDump
            // 
            resources.ApplyResources(this.mnuDump, "mnuDump");
            this.mnuDump.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFile,
            this.mnuEdit,
            this.mnuSearch});
            this.mnuDump.Name = "mnuDump";
            // 
            // mnuFile
            // 
            resources.ApplyResources(this.mnuFile, "mnuFile");
            this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFileSaveList,
            this.mnuFileSaveBin,
            this.mnuFileSep1,
            this.mnuFileClose});
            this.mnuFile.Name = "mnuFile";
            // 
            // mnuFileSaveList
            // 
            resources.ApplyResources(this.mnuFileSaveList, "mnuFileSaveList");
            this.mnuFileSaveList.Name = "mnuFileSaveList";
            this.mnuFileSaveList.Click += new System.EventHandler(this.MnuFileSaveList_Click);
            // 
            // mnuFileSaveBin
            // 
            resources.ApplyResources(this.mnuFileSaveBin, "mnuFileSaveBin");
            this.mnuFileSaveBin.Name = "mnuFileSaveBin";
            this.mnuFileSaveBin.Click += new System.EventHandler(this.MnuFileSaveBin_Click);
            // 
            // mnuFileSep1
            // 
            resources.ApplyResources(this.mnuFileSep1, "mnuFileSep1");
            this.mnuFileSep1.Name = "mnuFileSep1";
            // 
            // mnuFileClose
            // 
            resources.ApplyResources(this.mnuFileClose, "mnuFileClose");
            this.mnuFileClose.Name = "mnuFileClose";
            this.mnuFileClose.Click += new System.EventHandler(this.MnuFileClose_Click);
            // 
            // mnuEdit
            // 
            resources.ApplyResources(this.mnuEdit, "mnuEdit");
            this.mnuEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuEditWork,
            this.mnuEditSep1,
            this.mnuEditPasteCalc,
            this.mnuEditSep2,
            this.mnuEditMode,
            this.mnuEditDel});
            this.mnuEdit.Name = "mnuEdit";
            // 
            // mnuEditWork
            // 
            resources.ApplyResources(this.mnuEditWork, "mnuEditWork");
            this.mnuEditWork.Name = "mnuEditWork";
            this.mnuEditWork.Click += new System.EventHandler(this.mnuEditWork_Click);
            // 
            // mnuEditSep1
            // 
            resources.ApplyResources(this.mnuEditSep1, "mnuEditSep1");
            this.mnuEditSep1.Name = "mnuEditSep1";
            // 
            // mnuEditPasteCalc
            // 
            resources.ApplyResources(this.mnuEditPasteCalc, "mnuEditPasteCalc");
            this.mnuEditPasteCalc.Name = "mnuEditPasteCalc";
            this.mnuEditPasteCalc.Click += new System.EventHandler(this.mnuEditPasteCalc_Click);
            // 
            // mnuEditSep2
            // 
            resources.ApplyResources(this.mnuEditSep2, "mnuEditSep2");
            this.mnuEditSep2.Name = "mnuEditSep2";
            // 
            // mnuEditMode
            // 
            resources.ApplyResources(this.mnuEditMode, "mnuEditMode");
            this.mnuEditMode.Name = "mnuEditMode";
            this.mnuEditMode.Click += new System.EventHandler(this.mnuEditMode_Click);
            // 
            // mnuEditDel
            // 
            resources.ApplyResources(this.mnuEditDel, "mnuEditDel");
            this.mnuEditDel.Name = "mnuEditDel";
            this.mnuEditDel.Click += new System.EventHandler(this.mnuEditDel_Click);
            // 
            // mnuSearch
            // 
            resources.ApplyResources(this.mnuSearch, "mnuSearch");
            this.mnuSearch.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuSearchFind,
            this.mnuSearchFindPrev,
            this.mnuSearchFindNext,
            this.mnuSearchSep1,
            this.mnuSearchMoveTop,
            this.mnuSearchMoveEnd,
            this.mnuSearchMoveAddr,
            this.mnuSearchSep2,
            this.mnuSearchLink});
            this.mnuSearch.Name = "mnuSearch";
            // 
            // mnuSearchFind
            // 
            resources.ApplyResources(this.mnuSearchFind, "mnuSearchFind");
            this.mnuSearchFind.Name = "mnuSearchFind";
            this.mnuSearchFind.Click += new System.EventHandler(this.mnuSearchFind_Click);
            // 
            // mnuSearchFindPrev
            // 
            resources.ApplyResources(this.mnuSearchFindPrev, "mnuSearchFindPrev");
            this.mnuSearchFindPrev.Name = "mnuSearchFindPrev";
            this.mnuSearchFindPrev.Click += new System.EventHandler(this.mnuSearchFindPrev_Click);
            // 
            // mnuSearchFindNext
            // 
            resources.ApplyResources(this.mnuSearchFindNext, "mnuSearchFindNext");
            this.mnuSearchFindNext.Name = "mnuSearchFindNext";
            this.mnuSearchFindNext.Click += new System.EventHandler(this.mnuSearchFindNext_Click);
            // 
            // mnuSearchSep1
            // 
            resources.ApplyResources(this.mnuSearchSep1, "mnuSearchSep1");
            this.mnuSearchSep1.Name = "mnuSearchSep1";
            // 
            // mnuSearchMoveTop
            // 
            resources.ApplyResources(this.mnuSearchMoveTop, "mnuSearchMoveTop");
            this.mnuSearchMoveTop.Name = "mnuSearchMoveTop";
            this.mnuSearchMoveTop.Click += new System.EventHandler(this.mnuSearchMoveTop_Click);
            // 
            // mnuSearchMoveEnd
            // 
            resources.ApplyResources(this.mnuSearchMoveEnd, "mnuSearchMoveEnd");
            this.mnuSearchMoveEnd.Name = "mnuSearchMoveEnd";
            this.mnuSearchMoveEnd.Click += new System.EventHandler(this.mnuSearchMoveEnd_Click);
            // 
            // mnuSearchMoveAddr
            // 
            resources.ApplyResources(this.mnuSearchMoveAddr, "mnuSearchMoveAddr");
            this.mnuSearchMoveAddr.Name = "mnuSearchMoveAddr";
            this.mnuSearchMoveAddr.Click += new System.EventHandler(this.mnuSearchMoveAddr_Click);
            // 
            // mnuSearchSep2
            // 
            resources.ApplyResources(this.mnuSearchSep2, "mnuSearchSep2");
            this.mnuSearchSep2.Name = "mnuSearchSep2";
            // 
            // mnuSearchLink
            // 
            resources.ApplyResources(this.mnuSearchLink, "mnuSearchLink");
            this.mnuSearchLink.Name = "mnuSearchLink";
            this.mnuSearchLink.Click += new System.EventHandler(this.mnuSearchLink_Click);
            // 
            // stsDump
            // 
            resources.ApplyResources(this.stsDump, "stsDump");
            this.stsDump.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stsMessage,
            this.stsMode,
            this.stsAddr});
            this.stsDump.Name = "stsDump";
            // 
            // stsMessage
            // 
            resources.ApplyResources(this.stsMessage, "stsMessage");
            this.stsMessage.Name = "stsMessage";
            this.stsMessage.Spring = true;
            // 
            // stsMode
            // 
            resources.ApplyResources(this.stsMode, "stsMode");
            this.stsMode.Name = "stsMode";
            // 
            // stsAddr
            // 
            resources.ApplyResources(this.stsAddr, "stsAddr");
            this.stsAddr.Name = "stsAddr";
            // 
            // picDump
            // 
            resources.ApplyResources(this.picDump, "picDump");
            this.picDump.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.picDump.ContextMenuStrip = this.ctxDump;
            this.picDump.Name = "picDump";
            this.picDump.TabStop = false;
            this.picDump.Paint += new System.Windows.Forms.PaintEventHandler(this.PicDump_Paint);
            this.picDump.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.picDump_MouseDoubleClick);
            this.picDump.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picDump_MouseDown);
            this.picDump.MouseEnter += new System.EventHandler(this.picDump_MouseEnter);
            this.picDump.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picDump_MouseUp);
            this.picDump.Resize += new System.EventHandler(this.PicDump_Resize);
            // 
            // ctxDump
            // 
            resources.ApplyResources(this.ctxDump, "ctxDump");
            this.ctxDump.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxMoveList,
            this.ctxSep1,
            this.mnuDefineWork,
            this.ctxSep2,
            this.ctxPasteCalc,
            this.ctxSep3,
            this.ctxFind,
            this.ctxMoveAddr});
            this.ctxDump.Name = "ctxDump";
            // 
            // ctxMoveList
            // 
            resources.ApplyResources(this.ctxMoveList, "ctxMoveList");
            this.ctxMoveList.Name = "ctxMoveList";
            this.ctxMoveList.Click += new System.EventHandler(this.ctxMoveList_Click);
            // 
            // ctxSep1
            // 
            resources.ApplyResources(this.ctxSep1, "ctxSep1");
            this.ctxSep1.Name = "ctxSep1";
            // 
            // mnuDefineWork
            // 
            resources.ApplyResources(this.mnuDefineWork, "mnuDefineWork");
            this.mnuDefineWork.Name = "mnuDefineWork";
            this.mnuDefineWork.Click += new System.EventHandler(this.mnuDefineWork_Click);
            // 
            // ctxSep2
            // 
            resources.ApplyResources(this.ctxSep2, "ctxSep2");
            this.ctxSep2.Name = "ctxSep2";
            // 
            // ctxPasteCalc
            // 
            resources.ApplyResources(this.ctxPasteCalc, "ctxPasteCalc");
            this.ctxPasteCalc.Name = "ctxPasteCalc";
            this.ctxPasteCalc.Click += new System.EventHandler(this.ctxPasteCalc_Click);
            // 
            // ctxSep3
            // 
            resources.ApplyResources(this.ctxSep3, "ctxSep3");
            this.ctxSep3.Name = "ctxSep3";
            // 
            // ctxFind
            // 
            resources.ApplyResources(this.ctxFind, "ctxFind");
            this.ctxFind.Name = "ctxFind";
            this.ctxFind.Click += new System.EventHandler(this.ctxFind_Click);
            // 
            // ctxMoveAddr
            // 
            resources.ApplyResources(this.ctxMoveAddr, "ctxMoveAddr");
            this.ctxMoveAddr.Name = "ctxMoveAddr";
            this.ctxMoveAddr.Click += new System.EventHandler(this.ctxMoveAddr_Click);
            // 
            // scrlDump
            // 
            resources.ApplyResources(this.scrlDump, "scrlDump");
            this.scrlDump.Name = "scrlDump";
            this.scrlDump.TabStop = true;
            this.scrlDump.ValueChanged += new System.EventHandler(this.ScrlDump_ValueChanged);
            // 
            // tmrCursor
            // 
            this.tmrCursor.Interval = 500;
            this.tmrCursor.Tick += new System.EventHandler(this.TmrDump_Tick);
            // 
            // tmrScroll
            // 
            this.tmrScroll.Interval = 10;
            this.tmrScroll.Tick += new System.EventHandler(this.tmrScroll_Tick);
            // 
            // tlsDump
            // 
            resources.ApplyResources(this.tlsDump, "tlsDump");
            this.tlsDump.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tlsEdit,
            this.tlsSep1,
            this.tlsFind,
            this.tlsFindPrev,
            this.tlsFindNext,
            this.tlsSep2,
            this.tlsMoveAddr,
            this.tlsLink});
            this.tlsDump.Name = "tlsDump";
            // 
            // tlsEdit
            // 
            resources.ApplyResources(this.tlsEdit, "tlsEdit");
            this.tlsEdit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tlsEdit.Name = "tlsEdit";
            this.tlsEdit.Click += new System.EventHandler(this.tlsEdit_Click);
            // 
            // tlsSep1
            // 
            resources.ApplyResources(this.tlsSep1, "tlsSep1");
            this.tlsSep1.Name = "tlsSep1";
            // 
            // tlsFind
            // 
            resources.ApplyResources(this.tlsFind, "tlsFind");
            this.tlsFind.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tlsFind.Name = "tlsFind";
            this.tlsFind.Click += new System.EventHandler(this.tlsFind_Click);
            // 
            // tlsFindPrev
            // 
            resources.ApplyResources(this.tlsFindPrev, "tlsFindPrev");
            this.tlsFindPrev.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tlsFindPrev.Name = "tlsFindPrev";
            this.tlsFindPrev.Click += new System.EventHandler(this.tlsFindPrev_Click);
            // 
            // tlsFindNext
            // 
            resources.ApplyResources(this.tlsFindNext, "tlsFindNext");
            this.tlsFindNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tlsFindNext.Name = "tlsFindNext";
            this.tlsFindNext.Click += new System.EventHandler(this.tlsFindNext_Click);
            // 
            // tlsSep2
            // 
            resources.ApplyResources(this.tlsSep2, "tlsSep2");
            this.tlsSep2.Name = "tlsSep2";
            // 
            // tlsMoveAddr
            // 
            resources.ApplyResources(this.tlsMoveAddr, "tlsMoveAddr");
            this.tlsMoveAddr.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tlsMoveAddr.Name = "tlsMoveAddr";
            this.tlsMoveAddr.Click += new System.EventHandler(this.tlsMoveAddr_Click);
            // 
            // tlsLink
            // 
            resources.ApplyResources(this.tlsLink, "tlsLink");
            this.tlsLink.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tlsLink.Name = "tlsLink";
            this.tlsLink.Click += new System.EventHandler(this.tlsLink_Click);
            // 
            // frmDumpDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tlsDump);
            this.Controls.Add(this.scrlDump);
            this.Controls.Add(this.picDump);
            this.Controls.Add(this.stsDump);
            this.Controls.Add(this.mnuDump);
            this.MainMenuStrip = this.mnuDump;
            this.Name = "frmDumpDialog";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmDumpDialog_FormClosing);
            this.Load += new System.EventHandler(this.FrmDumpDialog_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmDumpDialog_KeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FrmDumpDialog_KeyPress);
            this.mnuDump.ResumeLayout(false);
            this.mnuDump.PerformLayout();
            this.stsDump.ResumeLayout(false);
            this.stsDump.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picDump)).EndInit();
            this.ctxDump.ResumeLayout(false);
            this.tlsDump.ResumeLayout(false);
            this.tlsDump.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
