namespace Dasm09win
{
    partial class frmMain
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            Common.RichTextBoxEx.ColorTable colorTable1 = new Common.RichTextBoxEx.ColorTable();
            this.mnuMain = new System.Windows.Forms.MenuStrip();
            this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileSave = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuFileReadLabel = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileReadDef = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileWriteDef = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuFileRecentFiles = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileSep3 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuFileExit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEditLabel = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEditWork = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEditClearWork = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEditComment = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEditSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuEditTitle = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEditSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuEditCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEditSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSearchFind = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSearchPrevious = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSearchNext = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSearchSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuSearchCurrent = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSearchAddress = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSearchComment = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSearchSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuSearchTop = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSearchEnd = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuView = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewAddress = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewLabel = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewComment = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewLower = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewZ80 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuViewAutoFocus = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuViewDump = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewCalc = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuOther = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuOtherSetting = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuOtherSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuOtherHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuOtherTutorial = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuOtherVer = new System.Windows.Forms.ToolStripMenuItem();
            this.tlsMain = new System.Windows.Forms.ToolStrip();
            this.tlsFileOpen = new System.Windows.Forms.ToolStripButton();
            this.tlsSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.tlsEditLabel = new System.Windows.Forms.ToolStripButton();
            this.tlsEditWork = new System.Windows.Forms.ToolStripButton();
            this.tlsEditComment = new System.Windows.Forms.ToolStripButton();
            this.tlsSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.tlsSearchFind = new System.Windows.Forms.ToolStripButton();
            this.tlsSearchPrevious = new System.Windows.Forms.ToolStripButton();
            this.tlsSearchNext = new System.Windows.Forms.ToolStripButton();
            this.tlsSep3 = new System.Windows.Forms.ToolStripSeparator();
            this.tlsMoveCurrent = new System.Windows.Forms.ToolStripButton();
            this.tlsMoveAddr = new System.Windows.Forms.ToolStripButton();
            this.tlsMoveComment = new System.Windows.Forms.ToolStripButton();
            this.tlsSep4 = new System.Windows.Forms.ToolStripSeparator();
            this.tlsDump = new System.Windows.Forms.ToolStripButton();
            this.tlsCalc = new System.Windows.Forms.ToolStripButton();
            this.stsMain = new System.Windows.Forms.StatusStrip();
            this.stsMessage = new System.Windows.Forms.ToolStripStatusLabel();
            this.stsAddress = new System.Windows.Forms.ToolStripStatusLabel();
            this.ctxMainText = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctxCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.ctxEditLabel = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxEditWork = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxEditComment = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.ctxFind = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxMoveCurrent = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxMoveAddr = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxMoveComment = new System.Windows.Forms.ToolStripMenuItem();
            this.txtMain = new Common.RichTextBoxEx();
            this.mnuMain.SuspendLayout();
            this.tlsMain.SuspendLayout();
            this.stsMain.SuspendLayout();
            this.ctxMainText.SuspendLayout();
            this.SuspendLayout();
            // 
            // mnuMain
            // 
            resources.ApplyResources(this.mnuMain, "mnuMain");
            this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFile,
            this.mnuEdit,
            this.mnuSearch,
            this.mnuView,
            this.mnuOther});
            this.mnuMain.Name = "mnuMain";
            // 
            // mnuFile
            // 
            resources.ApplyResources(this.mnuFile, "mnuFile");
            this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFileOpen,
            this.mnuFileSave,
            this.mnuFileSep1,
            this.mnuFileReadLabel,
            this.mnuFileReadDef,
            this.mnuFileWriteDef,
            this.mnuFileSep2,
            this.mnuFileRecentFiles,
            this.mnuFileSep3,
            this.mnuFileExit});
            this.mnuFile.Name = "mnuFile";
            // 
            // mnuFileOpen
            // 
            resources.ApplyResources(this.mnuFileOpen, "mnuFileOpen");
            this.mnuFileOpen.Name = "mnuFileOpen";
            this.mnuFileOpen.Click += new System.EventHandler(this.mnuFileOpen_Click);
            // 
            // mnuFileSave
            // 
            resources.ApplyResources(this.mnuFileSave, "mnuFileSave");
            this.mnuFileSave.Name = "mnuFileSave";
            this.mnuFileSave.Click += new System.EventHandler(this.mnuFileSave_Click);
            // 
            // mnuFileSep1
            // 
            resources.ApplyResources(this.mnuFileSep1, "mnuFileSep1");
            this.mnuFileSep1.Name = "mnuFileSep1";
            // 
            // mnuFileReadLabel
            // 
            resources.ApplyResources(this.mnuFileReadLabel, "mnuFileReadLabel");
            this.mnuFileReadLabel.Name = "mnuFileReadLabel";
            this.mnuFileReadLabel.Click += new System.EventHandler(this.mnuFileReadLabel_Click);
            // 
            // mnuFileReadDef
            // 
            resources.ApplyResources(this.mnuFileReadDef, "mnuFileReadDef");
            this.mnuFileReadDef.Name = "mnuFileReadDef";
            this.mnuFileReadDef.Click += new System.EventHandler(this.mnuFileReadDef_Click);
            // 
            // mnuFileWriteDef
            // 
            resources.ApplyResources(this.mnuFileWriteDef, "mnuFileWriteDef");
            this.mnuFileWriteDef.Name = "mnuFileWriteDef";
            this.mnuFileWriteDef.Click += new System.EventHandler(this.mnuFileWriteDef_Click);
            // 
            // mnuFileSep2
            // 
            resources.ApplyResources(this.mnuFileSep2, "mnuFileSep2");
            this.mnuFileSep2.Name = "mnuFileSep2";
            // 
            // mnuFileRecentFiles
            // 
            resources.ApplyResources(this.mnuFileRecentFiles, "mnuFileRecentFiles");
            this.mnuFileRecentFiles.Name = "mnuFileRecentFiles";
            // 
            // mnuFileSep3
            // 
            resources.ApplyResources(this.mnuFileSep3, "mnuFileSep3");
            this.mnuFileSep3.Name = "mnuFileSep3";
            // 
            // mnuFileExit
            // 
            resources.ApplyResources(this.mnuFileExit, "mnuFileExit");
            this.mnuFileExit.Name = "mnuFileExit";
            this.mnuFileExit.Click += new System.EventHandler(this.mnuFileExit_Click);
            // 
            // mnuEdit
            // 
            resources.ApplyResources(this.mnuEdit, "mnuEdit");
            this.mnuEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuEditLabel,
            this.mnuEditWork,
            this.mnuEditClearWork,
            this.mnuEditComment,
            this.mnuEditSep1,
            this.mnuEditTitle,
            this.mnuEditSep2,
            this.mnuEditCopy,
            this.mnuEditSelectAll});
            this.mnuEdit.Name = "mnuEdit";
            // 
            // mnuEditLabel
            // 
            resources.ApplyResources(this.mnuEditLabel, "mnuEditLabel");
            this.mnuEditLabel.Name = "mnuEditLabel";
            this.mnuEditLabel.Click += new System.EventHandler(this.mnuEditLabel_Click);
            // 
            // mnuEditWork
            // 
            resources.ApplyResources(this.mnuEditWork, "mnuEditWork");
            this.mnuEditWork.Name = "mnuEditWork";
            this.mnuEditWork.Click += new System.EventHandler(this.mnuEditWork_Click);
            // 
            // mnuEditClearWork
            // 
            resources.ApplyResources(this.mnuEditClearWork, "mnuEditClearWork");
            this.mnuEditClearWork.Name = "mnuEditClearWork";
            this.mnuEditClearWork.Click += new System.EventHandler(this.mnuEditClearWork_Click);
            // 
            // mnuEditComment
            // 
            resources.ApplyResources(this.mnuEditComment, "mnuEditComment");
            this.mnuEditComment.Name = "mnuEditComment";
            this.mnuEditComment.Click += new System.EventHandler(this.mnuEditComment_Click);
            // 
            // mnuEditSep1
            // 
            resources.ApplyResources(this.mnuEditSep1, "mnuEditSep1");
            this.mnuEditSep1.Name = "mnuEditSep1";
            // 
            // mnuEditTitle
            // 
            resources.ApplyResources(this.mnuEditTitle, "mnuEditTitle");
            this.mnuEditTitle.Name = "mnuEditTitle";
            this.mnuEditTitle.Click += new System.EventHandler(this.mnuEditTitle_Click);
            // 
            // mnuEditSep2
            // 
            resources.ApplyResources(this.mnuEditSep2, "mnuEditSep2");
            this.mnuEditSep2.Name = "mnuEditSep2";
            // 
            // mnuEditCopy
            // 
            resources.ApplyResources(this.mnuEditCopy, "mnuEditCopy");
            this.mnuEditCopy.Name = "mnuEditCopy";
            this.mnuEditCopy.Click += new System.EventHandler(this.mnuEditCopy_Click);
            // 
            // mnuEditSelectAll
            // 
            resources.ApplyResources(this.mnuEditSelectAll, "mnuEditSelectAll");
            this.mnuEditSelectAll.Name = "mnuEditSelectAll";
            this.mnuEditSelectAll.Click += new System.EventHandler(this.mnuEditSelectAll_Click);
            // 
            // mnuSearch
            // 
            resources.ApplyResources(this.mnuSearch, "mnuSearch");
            this.mnuSearch.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuSearchFind,
            this.mnuSearchPrevious,
            this.mnuSearchNext,
            this.mnuSearchSep1,
            this.mnuSearchCurrent,
            this.mnuSearchAddress,
            this.mnuSearchComment,
            this.mnuSearchSep2,
            this.mnuSearchTop,
            this.mnuSearchEnd});
            this.mnuSearch.Name = "mnuSearch";
            // 
            // mnuSearchFind
            // 
            resources.ApplyResources(this.mnuSearchFind, "mnuSearchFind");
            this.mnuSearchFind.Name = "mnuSearchFind";
            this.mnuSearchFind.Click += new System.EventHandler(this.mnuSearchFind_Click);
            // 
            // mnuSearchPrevious
            // 
            resources.ApplyResources(this.mnuSearchPrevious, "mnuSearchPrevious");
            this.mnuSearchPrevious.Name = "mnuSearchPrevious";
            this.mnuSearchPrevious.Click += new System.EventHandler(this.mnuSearchPrevious_Click);
            // 
            // mnuSearchNext
            // 
            resources.ApplyResources(this.mnuSearchNext, "mnuSearchNext");
            this.mnuSearchNext.Name = "mnuSearchNext";
            this.mnuSearchNext.Click += new System.EventHandler(this.mnuSearchNext_Click);
            // 
            // mnuSearchSep1
            // 
            resources.ApplyResources(this.mnuSearchSep1, "mnuSearchSep1");
            this.mnuSearchSep1.Name = "mnuSearchSep1";
            // 
            // mnuSearchCurrent
            // 
            resources.ApplyResources(this.mnuSearchCurrent, "mnuSearchCurrent");
            this.mnuSearchCurrent.Name = "mnuSearchCurrent";
            this.mnuSearchCurrent.Click += new System.EventHandler(this.mnuSearchCurrent_Click);
            // 
            // mnuSearchAddress
            // 
            resources.ApplyResources(this.mnuSearchAddress, "mnuSearchAddress");
            this.mnuSearchAddress.Name = "mnuSearchAddress";
            this.mnuSearchAddress.Click += new System.EventHandler(this.mnuSearchAddress_Click);
            // 
            // mnuSearchComment
            // 
            resources.ApplyResources(this.mnuSearchComment, "mnuSearchComment");
            this.mnuSearchComment.Name = "mnuSearchComment";
            this.mnuSearchComment.Click += new System.EventHandler(this.mnuSearchComment_Click);
            // 
            // mnuSearchSep2
            // 
            resources.ApplyResources(this.mnuSearchSep2, "mnuSearchSep2");
            this.mnuSearchSep2.Name = "mnuSearchSep2";
            // 
            // mnuSearchTop
            // 
            resources.ApplyResources(this.mnuSearchTop, "mnuSearchTop");
            this.mnuSearchTop.Name = "mnuSearchTop";
            this.mnuSearchTop.Click += new System.EventHandler(this.mnuSearchTop_Click);
            // 
            // mnuSearchEnd
            // 
            resources.ApplyResources(this.mnuSearchEnd, "mnuSearchEnd");
            this.mnuSearchEnd.Name = "mnuSearchEnd";
            this.mnuSearchEnd.Click += new System.EventHandler(this.mnuSearchEnd_Click);
            // 
            // mnuView
            // 
            resources.ApplyResources(this.mnuView, "mnuView");
            this.mnuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuViewAddress,
            this.mnuViewLabel,
            this.mnuViewComment,
            this.mnuViewLower,
            this.mnuViewZ80,
            this.mnuViewSep1,
            this.mnuViewAutoFocus,
            this.mnuViewSep2,
            this.mnuViewDump,
            this.mnuViewCalc});
            this.mnuView.Name = "mnuView";
            // 
            // mnuViewAddress
            // 
            resources.ApplyResources(this.mnuViewAddress, "mnuViewAddress");
            this.mnuViewAddress.Checked = true;
            this.mnuViewAddress.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnuViewAddress.Name = "mnuViewAddress";
            this.mnuViewAddress.Click += new System.EventHandler(this.mnuViewAddress_Click);
            // 
            // mnuViewLabel
            // 
            resources.ApplyResources(this.mnuViewLabel, "mnuViewLabel");
            this.mnuViewLabel.Checked = true;
            this.mnuViewLabel.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnuViewLabel.Name = "mnuViewLabel";
            this.mnuViewLabel.Click += new System.EventHandler(this.mnuViewLabel_Click);
            // 
            // mnuViewComment
            // 
            resources.ApplyResources(this.mnuViewComment, "mnuViewComment");
            this.mnuViewComment.Checked = true;
            this.mnuViewComment.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnuViewComment.Name = "mnuViewComment";
            this.mnuViewComment.Click += new System.EventHandler(this.mnuViewComment_Click);
            // 
            // mnuViewLower
            // 
            resources.ApplyResources(this.mnuViewLower, "mnuViewLower");
            this.mnuViewLower.Name = "mnuViewLower";
            this.mnuViewLower.Click += new System.EventHandler(this.mnuViewLower_Click);
            // 
            // mnuViewZ80
            // 
            resources.ApplyResources(this.mnuViewZ80, "mnuViewZ80");
            this.mnuViewZ80.Name = "mnuViewZ80";
            this.mnuViewZ80.Click += new System.EventHandler(this.mnuViewZ80_Click);
            // 
            // mnuViewSep1
            // 
            resources.ApplyResources(this.mnuViewSep1, "mnuViewSep1");
            this.mnuViewSep1.Name = "mnuViewSep1";
            // 
            // mnuViewAutoFocus
            // 
            resources.ApplyResources(this.mnuViewAutoFocus, "mnuViewAutoFocus");
            this.mnuViewAutoFocus.Name = "mnuViewAutoFocus";
            this.mnuViewAutoFocus.Click += new System.EventHandler(this.mnuViewAutoFocus_Click);
            // 
            // mnuViewSep2
            // 
            resources.ApplyResources(this.mnuViewSep2, "mnuViewSep2");
            this.mnuViewSep2.Name = "mnuViewSep2";
            // 
            // mnuViewDump
            // 
            resources.ApplyResources(this.mnuViewDump, "mnuViewDump");
            this.mnuViewDump.Name = "mnuViewDump";
            this.mnuViewDump.Click += new System.EventHandler(this.mnuViewDump_Click);
            // 
            // mnuViewCalc
            // 
            resources.ApplyResources(this.mnuViewCalc, "mnuViewCalc");
            this.mnuViewCalc.Name = "mnuViewCalc";
            this.mnuViewCalc.Click += new System.EventHandler(this.mnuViewCalc_Click);
            // 
            // mnuOther
            // 
            resources.ApplyResources(this.mnuOther, "mnuOther");
            this.mnuOther.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuOtherSetting,
            this.mnuOtherSep1,
            this.mnuOtherHelp,
            this.mnuOtherTutorial,
            this.mnuOtherVer});
            this.mnuOther.Name = "mnuOther";
            // 
            // mnuOtherSetting
            // 
            resources.ApplyResources(this.mnuOtherSetting, "mnuOtherSetting");
            this.mnuOtherSetting.Name = "mnuOtherSetting";
            this.mnuOtherSetting.Click += new System.EventHandler(this.mnuOtherSetting_Click);
            // 
            // mnuOtherSep1
            // 
            resources.ApplyResources(this.mnuOtherSep1, "mnuOtherSep1");
            this.mnuOtherSep1.Name = "mnuOtherSep1";
            // 
            // mnuOtherHelp
            // 
            resources.ApplyResources(this.mnuOtherHelp, "mnuOtherHelp");
            this.mnuOtherHelp.Name = "mnuOtherHelp";
            this.mnuOtherHelp.Click += new System.EventHandler(this.mnuOtherHelp_Click);
            // 
            // mnuOtherTutorial
            // 
            resources.ApplyResources(this.mnuOtherTutorial, "mnuOtherTutorial");
            this.mnuOtherTutorial.Name = "mnuOtherTutorial";
            this.mnuOtherTutorial.Click += new System.EventHandler(this.mnuOtherTutorial_Click);
            // 
            // mnuOtherVer
            // 
            resources.ApplyResources(this.mnuOtherVer, "mnuOtherVer");
            this.mnuOtherVer.Name = "mnuOtherVer";
            this.mnuOtherVer.Click += new System.EventHandler(this.mnuOtherVer_Click);
            // 
            // tlsMain
            // 
            resources.ApplyResources(this.tlsMain, "tlsMain");
            this.tlsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tlsFileOpen,
            this.tlsSep1,
            this.tlsEditLabel,
            this.tlsEditWork,
            this.tlsEditComment,
            this.tlsSep2,
            this.tlsSearchFind,
            this.tlsSearchPrevious,
            this.tlsSearchNext,
            this.tlsSep3,
            this.tlsMoveCurrent,
            this.tlsMoveAddr,
            this.tlsMoveComment,
            this.tlsSep4,
            this.tlsDump,
            this.tlsCalc});
            this.tlsMain.Name = "tlsMain";
            // 
            // tlsFileOpen
            // 
            resources.ApplyResources(this.tlsFileOpen, "tlsFileOpen");
            this.tlsFileOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tlsFileOpen.Name = "tlsFileOpen";
            this.tlsFileOpen.Click += new System.EventHandler(this.tlsFileOpen_Click);
            // 
            // tlsSep1
            // 
            resources.ApplyResources(this.tlsSep1, "tlsSep1");
            this.tlsSep1.Name = "tlsSep1";
            // 
            // tlsEditLabel
            // 
            resources.ApplyResources(this.tlsEditLabel, "tlsEditLabel");
            this.tlsEditLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tlsEditLabel.Name = "tlsEditLabel";
            this.tlsEditLabel.Click += new System.EventHandler(this.tlsEditLabel_Click);
            // 
            // tlsEditWork
            // 
            resources.ApplyResources(this.tlsEditWork, "tlsEditWork");
            this.tlsEditWork.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tlsEditWork.Name = "tlsEditWork";
            this.tlsEditWork.Click += new System.EventHandler(this.tlsEditWork_Click);
            // 
            // tlsEditComment
            // 
            resources.ApplyResources(this.tlsEditComment, "tlsEditComment");
            this.tlsEditComment.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tlsEditComment.Name = "tlsEditComment";
            this.tlsEditComment.Click += new System.EventHandler(this.tlsEditComment_Click);
            // 
            // tlsSep2
            // 
            resources.ApplyResources(this.tlsSep2, "tlsSep2");
            this.tlsSep2.Name = "tlsSep2";
            // 
            // tlsSearchFind
            // 
            resources.ApplyResources(this.tlsSearchFind, "tlsSearchFind");
            this.tlsSearchFind.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tlsSearchFind.Name = "tlsSearchFind";
            this.tlsSearchFind.Click += new System.EventHandler(this.tlsSearchFind_Click);
            // 
            // tlsSearchPrevious
            // 
            resources.ApplyResources(this.tlsSearchPrevious, "tlsSearchPrevious");
            this.tlsSearchPrevious.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tlsSearchPrevious.Name = "tlsSearchPrevious";
            this.tlsSearchPrevious.Click += new System.EventHandler(this.tlsSearchPrevious_Click);
            // 
            // tlsSearchNext
            // 
            resources.ApplyResources(this.tlsSearchNext, "tlsSearchNext");
            this.tlsSearchNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tlsSearchNext.Name = "tlsSearchNext";
            this.tlsSearchNext.Click += new System.EventHandler(this.tlsSearchNext_Click);
            // 
            // tlsSep3
            // 
            resources.ApplyResources(this.tlsSep3, "tlsSep3");
            this.tlsSep3.Name = "tlsSep3";
            // 
            // tlsMoveCurrent
            // 
            resources.ApplyResources(this.tlsMoveCurrent, "tlsMoveCurrent");
            this.tlsMoveCurrent.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tlsMoveCurrent.Name = "tlsMoveCurrent";
            this.tlsMoveCurrent.Click += new System.EventHandler(this.tlsMoveCurrent_Click);
            // 
            // tlsMoveAddr
            // 
            resources.ApplyResources(this.tlsMoveAddr, "tlsMoveAddr");
            this.tlsMoveAddr.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tlsMoveAddr.Name = "tlsMoveAddr";
            this.tlsMoveAddr.Click += new System.EventHandler(this.tlsMoveAddr_Click);
            // 
            // tlsMoveComment
            // 
            resources.ApplyResources(this.tlsMoveComment, "tlsMoveComment");
            this.tlsMoveComment.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tlsMoveComment.Name = "tlsMoveComment";
            this.tlsMoveComment.Click += new System.EventHandler(this.tlsMoveComment_Click);
            // 
            // tlsSep4
            // 
            resources.ApplyResources(this.tlsSep4, "tlsSep4");
            this.tlsSep4.Name = "tlsSep4";
            // 
            // tlsDump
            // 
            resources.ApplyResources(this.tlsDump, "tlsDump");
            this.tlsDump.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tlsDump.Name = "tlsDump";
            this.tlsDump.Click += new System.EventHandler(this.tlsDump_Click);
            // 
            // tlsCalc
            // 
            resources.ApplyResources(this.tlsCalc, "tlsCalc");
            this.tlsCalc.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tlsCalc.Name = "tlsCalc";
            this.tlsCalc.Click += new System.EventHandler(this.tlsCalc_Click);
            // 
            // stsMain
            // 
            resources.ApplyResources(this.stsMain, "stsMain");
            this.stsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stsMessage,
            this.stsAddress});
            this.stsMain.Name = "stsMain";
            // 
            // stsMessage
            // 
            resources.ApplyResources(this.stsMessage, "stsMessage");
            this.stsMessage.Name = "stsMessage";
            this.stsMessage.Spring = true;
            // 
            // stsAddress
            // 
            resources.ApplyResources(this.stsAddress, "stsAddress");
            this.stsAddress.Name = "stsAddress";
            // 
            // ctxMainText
            // 
            resources.ApplyResources(this.ctxMainText, "ctxMainText");
            this.ctxMainText.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxCopy,
            this.ctxSep1,
            this.ctxEditLabel,
            this.ctxEditWork,
            this.ctxEditComment,
            this.ctxSep2,
            this.ctxFind,
            this.ctxMoveCurrent,
            this.ctxMoveAddr,
            this.ctxMoveComment});
            this.ctxMainText.Name = "ctxMainText";
            // 
            // ctxCopy
            // 
            resources.ApplyResources(this.ctxCopy, "ctxCopy");
            this.ctxCopy.Name = "ctxCopy";
            this.ctxCopy.Click += new System.EventHandler(this.ctxCopy_Click);
            // 
            // ctxSep1
            // 
            resources.ApplyResources(this.ctxSep1, "ctxSep1");
            this.ctxSep1.Name = "ctxSep1";
            // 
            // ctxEditLabel
            // 
            resources.ApplyResources(this.ctxEditLabel, "ctxEditLabel");
            this.ctxEditLabel.Name = "ctxEditLabel";
            this.ctxEditLabel.Click += new System.EventHandler(this.ctxEditLabel_Click);
            // 
            // ctxEditWork
            // 
            resources.ApplyResources(this.ctxEditWork, "ctxEditWork");
            this.ctxEditWork.Name = "ctxEditWork";
            this.ctxEditWork.Click += new System.EventHandler(this.ctxEditWork_Click);
            // 
            // ctxEditComment
            // 
            resources.ApplyResources(this.ctxEditComment, "ctxEditComment");
            this.ctxEditComment.Name = "ctxEditComment";
            this.ctxEditComment.Click += new System.EventHandler(this.ctxEditComment_Click);
            // 
            // ctxSep2
            // 
            resources.ApplyResources(this.ctxSep2, "ctxSep2");
            this.ctxSep2.Name = "ctxSep2";
            // 
            // ctxFind
            // 
            resources.ApplyResources(this.ctxFind, "ctxFind");
            this.ctxFind.Name = "ctxFind";
            this.ctxFind.Click += new System.EventHandler(this.ctxFind_Click);
            // 
            // ctxMoveCurrent
            // 
            resources.ApplyResources(this.ctxMoveCurrent, "ctxMoveCurrent");
            this.ctxMoveCurrent.Name = "ctxMoveCurrent";
            this.ctxMoveCurrent.Click += new System.EventHandler(this.ctxMoveCurrent_Click);
            // 
            // ctxMoveAddr
            // 
            resources.ApplyResources(this.ctxMoveAddr, "ctxMoveAddr");
            this.ctxMoveAddr.Name = "ctxMoveAddr";
            this.ctxMoveAddr.Click += new System.EventHandler(this.ctxMoveAddr_Click);
            // 
            // ctxMoveComment
            // 
            resources.ApplyResources(this.ctxMoveComment, "ctxMoveComment");
            this.ctxMoveComment.Name = "ctxMoveComment";
            this.ctxMoveComment.Click += new System.EventHandler(this.ctxMoveComment_Click);
            // 
            // txtMain
            // 
            resources.ApplyResources(this.txtMain, "txtMain");
            this.txtMain.AllowDrop = true;
            this.txtMain.Colors = colorTable1;
            this.txtMain.ContextMenuStrip = this.ctxMainText;
            this.txtMain.LineColor = System.Drawing.Color.FromArgb(128, 255, 0, 0);
            this.txtMain.Name = "txtMain";
            this.txtMain.PaintLine = false;
            this.txtMain.ReadOnly = true;
            this.txtMain.ScrollPosition = new System.Drawing.Point(0, 0);
            this.txtMain.TabSize = 8;
            this.txtMain.DragDrop += new System.Windows.Forms.DragEventHandler(this.TxtMain_DragDrop);
            this.txtMain.DragEnter += new System.Windows.Forms.DragEventHandler(this.TxtMain_DragEnter);
            this.txtMain.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TxtMain_MouseClick);
            this.txtMain.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtMain_KeyDown);
            this.txtMain.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TxtMain_KeyUp);
            this.txtMain.MouseEnter += new System.EventHandler(this.txtMain_MouseEnter);
            this.txtMain.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TxtMain_MouseUp);
            // 
            // frmMain
            // 
            resources.ApplyResources(this, "$this");
            this.AllowDrop = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtMain);
            this.Controls.Add(this.stsMain);
            this.Controls.Add(this.tlsMain);
            this.Controls.Add(this.mnuMain);
            this.MainMenuStrip = this.mnuMain;
            this.Name = "frmMain";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.mnuMain.ResumeLayout(false);
            this.mnuMain.PerformLayout();
            this.tlsMain.ResumeLayout(false);
            this.tlsMain.PerformLayout();
            this.stsMain.ResumeLayout(false);
            this.stsMain.PerformLayout();
            this.ctxMainText.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MenuStrip mnuMain;
        private System.Windows.Forms.ToolStripMenuItem mnuFile;
        private System.Windows.Forms.ToolStrip tlsMain;
        private System.Windows.Forms.StatusStrip stsMain;
        private System.Windows.Forms.ToolStripMenuItem mnuFileOpen;
        private System.Windows.Forms.ToolStripStatusLabel stsMessage;
        private System.Windows.Forms.ToolStripButton tlsFileOpen;
        private System.Windows.Forms.ToolStripSeparator mnuFileSep1;
        private System.Windows.Forms.ToolStripMenuItem mnuFileExit;
        private System.Windows.Forms.ToolStripMenuItem mnuFileRecentFiles;
        private System.Windows.Forms.ToolStripSeparator mnuFileSep2;
        private System.Windows.Forms.ToolStripMenuItem mnuView;
        private System.Windows.Forms.ToolStripMenuItem mnuViewAddress;
        private System.Windows.Forms.ToolStripMenuItem mnuViewLabel;
        private System.Windows.Forms.ToolStripMenuItem mnuViewLower;
        private System.Windows.Forms.ToolStripMenuItem mnuSearch;
        private System.Windows.Forms.ToolStripMenuItem mnuSearchFind;
        private System.Windows.Forms.ToolStripMenuItem mnuSearchPrevious;
        private System.Windows.Forms.ToolStripMenuItem mnuSearchNext;
        private System.Windows.Forms.ToolStripSeparator mnuSearchSep1;
        private System.Windows.Forms.ToolStripMenuItem mnuSearchTop;
        private System.Windows.Forms.ToolStripMenuItem mnuSearchEnd;
        private System.Windows.Forms.ToolStripSeparator tlsSep1;
        private System.Windows.Forms.ToolStripButton tlsSearchFind;
        private System.Windows.Forms.ToolStripButton tlsSearchPrevious;
        private System.Windows.Forms.ToolStripButton tlsSearchNext;
        private System.Windows.Forms.ToolStripSeparator tlsSep2;
        private System.Windows.Forms.ToolStripButton tlsDump;
        private System.Windows.Forms.ToolStripMenuItem mnuEdit;
        private System.Windows.Forms.ToolStripMenuItem mnuEditLabel;
        private System.Windows.Forms.ToolStripMenuItem mnuEditWork;
        private System.Windows.Forms.ToolStripMenuItem mnuEditClearWork;
        private System.Windows.Forms.ToolStripButton tlsEditLabel;
        private System.Windows.Forms.ToolStripButton tlsEditWork;
        private System.Windows.Forms.ToolStripSeparator tlsSep3;
        private System.Windows.Forms.ToolStripSeparator tlsSep4;
        private System.Windows.Forms.ContextMenuStrip ctxMainText;
        private System.Windows.Forms.ToolStripSeparator mnuEditSep1;
        private System.Windows.Forms.ToolStripMenuItem mnuEditCopy;
        private System.Windows.Forms.ToolStripMenuItem mnuEditSelectAll;
        private System.Windows.Forms.ToolStripSeparator ctxSep1;
        private System.Windows.Forms.ToolStripSeparator ctxSep2;
        private System.Windows.Forms.ToolStripMenuItem ctxEditLabel;
        private System.Windows.Forms.ToolStripMenuItem ctxEditWork;
        private System.Windows.Forms.ToolStripMenuItem mnuFileReadLabel;
        private System.Windows.Forms.ToolStripSeparator mnuFileSep3;
        private System.Windows.Forms.ToolStripMenuItem mnuFileWriteDef;
        private System.Windows.Forms.ToolStripMenuItem mnuFileReadDef;
        private System.Windows.Forms.ToolStripMenuItem ctxEditComment;
        private System.Windows.Forms.ToolStripStatusLabel stsAddress;
        private System.Windows.Forms.ToolStripMenuItem mnuEditComment;
        private System.Windows.Forms.ToolStripMenuItem mnuFileSave;
        private System.Windows.Forms.ToolStripMenuItem mnuOther;
        private System.Windows.Forms.ToolStripMenuItem mnuOtherSetting;
        private System.Windows.Forms.ToolStripSeparator mnuOtherSep1;
        private System.Windows.Forms.ToolStripMenuItem mnuOtherHelp;
        private System.Windows.Forms.ToolStripMenuItem mnuOtherVer;
        private Common.RichTextBoxEx txtMain;
        private System.Windows.Forms.ToolStripMenuItem mnuSearchCurrent;
        private System.Windows.Forms.ToolStripMenuItem mnuSearchComment;
        private System.Windows.Forms.ToolStripMenuItem ctxMoveCurrent;
        private System.Windows.Forms.ToolStripMenuItem ctxMoveComment;
        private System.Windows.Forms.ToolStripMenuItem mnuSearchAddress;
        private System.Windows.Forms.ToolStripSeparator mnuViewSep1;
        private System.Windows.Forms.ToolStripMenuItem mnuViewDump;
        private System.Windows.Forms.ToolStripMenuItem mnuViewCalc;
        private System.Windows.Forms.ToolStripMenuItem ctxMoveAddr;
        private System.Windows.Forms.ToolStripMenuItem ctxCopy;
        private System.Windows.Forms.ToolStripButton tlsEditComment;
        private System.Windows.Forms.ToolStripButton tlsMoveCurrent;
        private System.Windows.Forms.ToolStripButton tlsMoveAddr;
        private System.Windows.Forms.ToolStripButton tlsMoveComment;
        private System.Windows.Forms.ToolStripButton tlsCalc;
        private System.Windows.Forms.ToolStripMenuItem ctxFind;
        private System.Windows.Forms.ToolStripMenuItem mnuViewComment;
        private System.Windows.Forms.ToolStripMenuItem mnuViewZ80;
        private System.Windows.Forms.ToolStripMenuItem mnuOtherTutorial;
        private System.Windows.Forms.ToolStripSeparator mnuSearchSep2;
        private System.Windows.Forms.ToolStripMenuItem mnuViewAutoFocus;
        private System.Windows.Forms.ToolStripSeparator mnuViewSep2;
        private System.Windows.Forms.ToolStripMenuItem mnuEditTitle;
        private System.Windows.Forms.ToolStripSeparator mnuEditSep2;
    }
}
