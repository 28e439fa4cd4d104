namespace Asm09win
{
    partial class frmMain
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mnuMain = new System.Windows.Forms.MenuStrip();
            this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileNew = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuFileSave = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileSaveAll = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileReload = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuFileClose = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileSep3 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuFileExit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEditUndo = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEditRedo = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEditSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuEditCut = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEditCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEditPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEditDel = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEditSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuEditGoDef = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEditFindRef = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEditBookmarkList = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSearchFind = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSearchNext = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSearchPrevious = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSearchSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuSearchReplace = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSearchReplaceAll = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAsm = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAsmExecute = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAsmErrorList = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAsmList = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAsmSaveObject = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAsmSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuAsmLink = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAsmConvert = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAsmSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuAsmMode09 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAsmModeOs9 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAsmMode80 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAsmModeZ80 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTool = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuToolEvent1 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuToolEvent2 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuToolEvent3 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuToolEvent4 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuToolEvent5 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuToolSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuToolSetting = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuView = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewTree = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewFind = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuViewLineNumber = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewRuler = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewHScroll = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelpVersion = new System.Windows.Forms.ToolStripMenuItem();
            this.tlsFind = new System.Windows.Forms.ToolStrip();
            this.tlsFindLabel = new System.Windows.Forms.ToolStripLabel();
            this.tlsFindText = new System.Windows.Forms.ToolStripTextBox();
            this.tlsReplaceLabel = new System.Windows.Forms.ToolStripLabel();
            this.tlsReplaceText = new System.Windows.Forms.ToolStripTextBox();
            this.tlsCase = new System.Windows.Forms.ToolStripButton();
            this.tlsAllFiles = new System.Windows.Forms.ToolStripButton();
            this.tlsSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.tlsPrevious = new System.Windows.Forms.ToolStripButton();
            this.tlsNext = new System.Windows.Forms.ToolStripButton();
            this.tlsReplace = new System.Windows.Forms.ToolStripButton();
            this.tlsReplaceAll = new System.Windows.Forms.ToolStripButton();
            this.stsMain = new Asm09win.StatusStripEx();
            this.stsMessage = new System.Windows.Forms.ToolStripStatusLabel();
            this.dockMain = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            this.vS2015LightTheme1 = new WeifenLuo.WinFormsUI.Docking.VS2015LightTheme();
            this.mnuMain.SuspendLayout();
            this.tlsFind.SuspendLayout();
            this.stsMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // mnuMain
            // 
            this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFile,
            this.mnuEdit,
            this.mnuSearch,
            this.mnuAsm,
            this.mnuTool,
            this.mnuView,
            this.mnuHelp});
            this.mnuMain.Name = "mnuMain";
            // 
            // mnuFile
            // 
            this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFileNew,
            this.mnuFileOpen,
            this.mnuFileAdd,
            this.mnuFileSep1,
            this.mnuFileSave,
            this.mnuFileSaveAs,
            this.mnuFileSaveAll,
            this.mnuFileReload,
            this.mnuFileSep2,
            this.mnuFileClose,
            this.mnuFileSep3,
            this.mnuFileExit});
            this.mnuFile.Name = "mnuFile";
            this.mnuFile.Text = "ファイル(&F)";
            // 
            // mnuFileNew
            // 
            this.mnuFileNew.Name = "mnuFileNew";
            this.mnuFileNew.ShortcutKeys = ((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N));
            this.mnuFileNew.Text = "新規作成(&N)";
            this.mnuFileNew.Click += new System.EventHandler(this.mnuFileNew_Click);
            // 
            // mnuFileOpen
            // 
            this.mnuFileOpen.Name = "mnuFileOpen";
            this.mnuFileOpen.ShortcutKeys = ((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O));
            this.mnuFileOpen.Text = "開く(&O)...";
            this.mnuFileOpen.Click += new System.EventHandler(this.mnuFileOpen_Click);
            // 
            // mnuFileAdd
            // 
            this.mnuFileAdd.Name = "mnuFileAdd";
            this.mnuFileAdd.Text = "プロジェクトに追加(&D)...";
            this.mnuFileAdd.Click += new System.EventHandler(this.mnuFileAdd_Click);
            // 
            // mnuFileSave
            // 
            this.mnuFileSave.Name = "mnuFileSave";
            this.mnuFileSave.ShortcutKeys = ((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S));
            this.mnuFileSave.Text = "上書き保存(&S)";
            this.mnuFileSave.Click += new System.EventHandler(this.mnuFileSave_Click);
            // 
            // mnuFileSaveAs
            // 
            this.mnuFileSaveAs.Name = "mnuFileSaveAs";
            this.mnuFileSaveAs.Text = "名前を付けて保存(&A)...";
            this.mnuFileSaveAs.Click += new System.EventHandler(this.mnuFileSaveAs_Click);
            // 
            // mnuFileSaveAll
            // 
            this.mnuFileSaveAll.Name = "mnuFileSaveAll";
            this.mnuFileSaveAll.ShortcutKeys = ((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.S));
            this.mnuFileSaveAll.Text = "すべて保存(&L)";
            this.mnuFileSaveAll.Click += new System.EventHandler(this.mnuFileSaveAll_Click);
            // 
            // mnuFileReload
            // 
            this.mnuFileReload.Name = "mnuFileReload";
            this.mnuFileReload.Text = "再読み込み(&R)";
            this.mnuFileReload.Click += new System.EventHandler(this.mnuFileReload_Click);
            // 
            // mnuFileClose
            // 
            this.mnuFileClose.Name = "mnuFileClose";
            this.mnuFileClose.Text = "閉じる(&C)";
            this.mnuFileClose.Click += new System.EventHandler(this.mnuFileClose_Click);
            // 
            // mnuFileExit
            // 
            this.mnuFileExit.Name = "mnuFileExit";
            this.mnuFileExit.Text = "終了(&X)";
            this.mnuFileExit.Click += new System.EventHandler(this.mnuFileExit_Click);
            // 
            // mnuEdit
            // 
            this.mnuEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuEditUndo,
            this.mnuEditRedo,
            this.mnuEditSep1,
            this.mnuEditCut,
            this.mnuEditCopy,
            this.mnuEditPaste,
            this.mnuEditDel,
            this.mnuEditSep2,
            this.mnuEditGoDef,
            this.mnuEditFindRef,
            this.mnuEditBookmarkList});
            this.mnuEdit.Name = "mnuEdit";
            this.mnuEdit.Text = "編集(&E)";
            // 
            // mnuEditUndo
            // 
            this.mnuEditUndo.Name = "mnuEditUndo";
            this.mnuEditUndo.ShortcutKeyDisplayString = "Ctrl+Z";
            this.mnuEditUndo.Text = "元に戻す(&U)";
            this.mnuEditUndo.Click += new System.EventHandler(this.mnuEditUndo_Click);
            // 
            // mnuEditRedo
            // 
            this.mnuEditRedo.Name = "mnuEditRedo";
            this.mnuEditRedo.ShortcutKeyDisplayString = "Ctrl+Y";
            this.mnuEditRedo.Text = "やり直し(&R)";
            this.mnuEditRedo.Click += new System.EventHandler(this.mnuEditRedo_Click);
            // 
            // mnuEditCut
            // 
            this.mnuEditCut.Name = "mnuEditCut";
            this.mnuEditCut.ShortcutKeyDisplayString = "Ctrl+X";
            this.mnuEditCut.Text = "切り取り(&T)";
            this.mnuEditCut.Click += new System.EventHandler(this.mnuEditCut_Click);
            // 
            // mnuEditCopy
            // 
            this.mnuEditCopy.Name = "mnuEditCopy";
            this.mnuEditCopy.ShortcutKeyDisplayString = "Ctrl+C";
            this.mnuEditCopy.Text = "コピー(&C)";
            this.mnuEditCopy.Click += new System.EventHandler(this.mnuEditCopy_Click);
            // 
            // mnuEditPaste
            // 
            this.mnuEditPaste.Name = "mnuEditPaste";
            this.mnuEditPaste.ShortcutKeyDisplayString = "Ctrl+V";
            this.mnuEditPaste.Text = "貼り付け(&P)";
            this.mnuEditPaste.Click += new System.EventHandler(this.mnuEditPaste_Click);
            // 
            // mnuEditDel
            // 
            this.mnuEditDel.Name = "mnuEditDel";
            this.mnuEditDel.ShortcutKeyDisplayString = "Del";
            this.mnuEditDel.Text = "削除(&D)";
            this.mnuEditDel.Click += new System.EventHandler(this.mnuEditDel_Click);
            // 
            // mnuEditGoDef
            // 
            this.mnuEditGoDef.Name = "mnuEditGoDef";
            this.mnuEditGoDef.ShortcutKeys = ((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.F12));
            this.mnuEditGoDef.Text = "定義へ移動(&G)";
            this.mnuEditGoDef.Click += new System.EventHandler(this.mnuEditGoDef_Click);
            // 
            // mnuEditFindRef
            // 
            this.mnuEditFindRef.Name = "mnuEditFindRef";
            this.mnuEditFindRef.ShortcutKeys = ((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.F12));
            this.mnuEditFindRef.Text = "参照の検索(&F)";
            this.mnuEditFindRef.Click += new System.EventHandler(this.mnuEditFindRef_Click);
            // 
            // mnuEditBookmarkList
            // 
            this.mnuEditBookmarkList.Name = "mnuEditBookmarkList";
            this.mnuEditBookmarkList.Text = "ブックマーク一覧(&B)";
            this.mnuEditBookmarkList.Click += new System.EventHandler(this.mnuEditBookmarkList_Click);
            // 
            // mnuSearch
            // 
            this.mnuSearch.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuSearchFind,
            this.mnuSearchNext,
            this.mnuSearchPrevious,
            this.mnuSearchSep1,
            this.mnuSearchReplace,
            this.mnuSearchReplaceAll});
            this.mnuSearch.Name = "mnuSearch";
            this.mnuSearch.Text = "検索(&S)";
            // 
            // mnuSearchFind
            // 
            this.mnuSearchFind.Name = "mnuSearchFind";
            this.mnuSearchFind.ShortcutKeys = ((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F));
            this.mnuSearchFind.Text = "検索(&F)";
            this.mnuSearchFind.Click += new System.EventHandler(this.mnuSearchFind_Click);
            // 
            // mnuSearchNext
            // 
            this.mnuSearchNext.Name = "mnuSearchNext";
            this.mnuSearchNext.ShortcutKeys = ((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.F3));
            this.mnuSearchNext.Text = "次を検索(&N)";
            this.mnuSearchNext.Click += new System.EventHandler(this.mnuSearchNext_Click);
            // 
            // mnuSearchPrevious
            // 
            this.mnuSearchPrevious.Name = "mnuSearchPrevious";
            this.mnuSearchPrevious.ShortcutKeys = ((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.F3));
            this.mnuSearchPrevious.Text = "前を検索(&P)";
            this.mnuSearchPrevious.Click += new System.EventHandler(this.mnuSearchPrevious_Click);
            // 
            // mnuSearchReplace
            // 
            this.mnuSearchReplace.Name = "mnuSearchReplace";
            this.mnuSearchReplace.ShortcutKeys = ((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.H));
            this.mnuSearchReplace.Text = "置換(&R)";
            this.mnuSearchReplace.Click += new System.EventHandler(this.mnuSearchReplace_Click);
            // 
            // mnuSearchReplaceAll
            // 
            this.mnuSearchReplaceAll.Name = "mnuSearchReplaceAll";
            this.mnuSearchReplaceAll.Text = "すべて置換(&A)";
            this.mnuSearchReplaceAll.Click += new System.EventHandler(this.mnuSearchReplaceAll_Click);
            // 
            // mnuAsm
            // 
            this.mnuAsm.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuAsmExecute,
            this.mnuAsmErrorList,
            this.mnuAsmList,
            this.mnuAsmSaveObject,
            this.mnuAsmSep1,
            this.mnuAsmLink,
            this.mnuAsmConvert,
            this.mnuAsmSep2,
            this.mnuAsmMode09,
            this.mnuAsmModeOs9,
            this.mnuAsmMode80,
            this.mnuAsmModeZ80});
            this.mnuAsm.Name = "mnuAsm";
            this.mnuAsm.Text = "アセンブル(&A)";
            // 
            // mnuAsmExecute
            // 
            this.mnuAsmExecute.Name = "mnuAsmExecute";
            this.mnuAsmExecute.ShortcutKeys = ((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.F5));
            this.mnuAsmExecute.Text = "アセンブル(&A)";
            this.mnuAsmExecute.Click += new System.EventHandler(this.mnuAsmExecute_Click);
            // 
            // mnuAsmErrorList
            // 
            this.mnuAsmErrorList.Name = "mnuAsmErrorList";
            this.mnuAsmErrorList.Text = "エラー一覧(&E)";
            this.mnuAsmErrorList.Click += new System.EventHandler(this.mnuAsmErrorList_Click);
            // 
            // mnuAsmList
            // 
            this.mnuAsmList.Name = "mnuAsmList";
            this.mnuAsmList.Text = "アセンブルリスト(&L)";
            this.mnuAsmList.Click += new System.EventHandler(this.mnuAsmList_Click);
            // 
            // mnuAsmSaveObject
            // 
            this.mnuAsmSaveObject.Name = "mnuAsmSaveObject";
            this.mnuAsmSaveObject.Text = "オブジェクト保存(&O)...";
            this.mnuAsmSaveObject.Click += new System.EventHandler(this.mnuAsmSaveObject_Click);
            // 
            // mnuAsmLink
            // 
            this.mnuAsmLink.Name = "mnuAsmLink";
            this.mnuAsmLink.Text = "リンク(&L)...";
            this.mnuAsmLink.Click += new System.EventHandler(this.mnuAsmLink_Click);
            // 
            // mnuAsmConvert
            // 
            this.mnuAsmConvert.Name = "mnuAsmConvert";
            this.mnuAsmConvert.Text = "Z80へ変換(&Z)...";
            this.mnuAsmConvert.Click += new System.EventHandler(this.mnuAsmConvert_Click);
            // 
            // mnuAsmMode09
            // 
            this.mnuAsmMode09.Name = "mnuAsmMode09";
            this.mnuAsmMode09.Text = "6809(&6)";
            this.mnuAsmMode09.Click += new System.EventHandler(this.mnuAsmMode09_Click);
            // 
            // mnuAsmModeOs9
            // 
            this.mnuAsmModeOs9.Name = "mnuAsmModeOs9";
            this.mnuAsmModeOs9.Text = "OS-9/6809(&9)";
            this.mnuAsmModeOs9.Click += new System.EventHandler(this.mnuAsmModeOs9_Click);
            // 
            // mnuAsmMode80
            // 
            this.mnuAsmMode80.Name = "mnuAsmMode80";
            this.mnuAsmMode80.Text = "8080(&8)";
            this.mnuAsmMode80.Click += new System.EventHandler(this.mnuAsmMode80_Click);
            // 
            // mnuAsmModeZ80
            // 
            this.mnuAsmModeZ80.Name = "mnuAsmModeZ80";
            this.mnuAsmModeZ80.Text = "Z80(&Z)";
            this.mnuAsmModeZ80.Click += new System.EventHandler(this.mnuAsmModeZ80_Click);
            // 
            // mnuTool
            // 
            this.mnuTool.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuToolEvent1,
            this.mnuToolEvent2,
            this.mnuToolEvent3,
            this.mnuToolEvent4,
            this.mnuToolEvent5,
            this.mnuToolSep1,
            this.mnuToolSetting});
            this.mnuTool.Name = "mnuTool";
            this.mnuTool.Text = "ツール(&T)";
            // 
            // mnuToolEvent1
            // 
            this.mnuToolEvent1.Name = "mnuToolEvent1";
            this.mnuToolEvent1.Tag = "Event1";
            this.mnuToolEvent1.Text = "イベント1(&1)";
            this.mnuToolEvent1.Click += new System.EventHandler(this.mnuToolEvent_Click);
            // 
            // mnuToolEvent2
            // 
            this.mnuToolEvent2.Name = "mnuToolEvent2";
            this.mnuToolEvent2.Tag = "Event2";
            this.mnuToolEvent2.Text = "イベント2(&2)";
            this.mnuToolEvent2.Click += new System.EventHandler(this.mnuToolEvent_Click);
            // 
            // mnuToolEvent3
            // 
            this.mnuToolEvent3.Name = "mnuToolEvent3";
            this.mnuToolEvent3.Tag = "Event3";
            this.mnuToolEvent3.Text = "イベント3(&3)";
            this.mnuToolEvent3.Click += new System.EventHandler(this.mnuToolEvent_Click);
            // 
            // mnuToolEvent4
            // 
            this.mnuToolEvent4.Name = "mnuToolEvent4";
            this.mnuToolEvent4.Tag = "Event4";
            this.mnuToolEvent4.Text = "イベント4(&4)";
            this.mnuToolEvent4.Click += new System.EventHandler(this.mnuToolEvent_Click);
            // 
            // mnuToolEvent5
            // 
            this.mnuToolEvent5.Name = "mnuToolEvent5";
            this.mnuToolEvent5.Tag = "Event5";
            this.mnuToolEvent5.Text = "イベント5(&5)";
            this.mnuToolEvent5.Click += new System.EventHandler(this.mnuToolEvent_Click);
            // 
            // mnuToolSep1
            // 
            this.mnuToolSep1.Name = "mnuToolSep1";
            // 
            // mnuToolSetting
            // 
            this.mnuToolSetting.Name = "mnuToolSetting";
            this.mnuToolSetting.Text = "設定(&S)...";
            this.mnuToolSetting.Click += new System.EventHandler(this.mnuToolSetting_Click);
            // 
            // mnuView
            // 
            this.mnuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuViewTree,
            this.mnuViewFind,
            this.mnuViewSep1,
            this.mnuViewLineNumber,
            this.mnuViewRuler,
            this.mnuViewHScroll});
            this.mnuView.Name = "mnuView";
            this.mnuView.Text = "表示(&V)";
            // 
            // mnuViewTree
            // 
            this.mnuViewTree.Name = "mnuViewTree";
            this.mnuViewTree.Text = "プロジェクトツリー(&T)";
            this.mnuViewTree.Click += new System.EventHandler(this.mnuViewTree_Click);
            // 
            // mnuViewFind
            // 
            this.mnuViewFind.Checked = true;
            this.mnuViewFind.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnuViewFind.Name = "mnuViewFind";
            this.mnuViewFind.Text = "検索バー(&F)";
            this.mnuViewFind.Click += new System.EventHandler(this.mnuViewFind_Click);
            // 
            // mnuViewLineNumber
            // 
            this.mnuViewLineNumber.Checked = true;
            this.mnuViewLineNumber.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnuViewLineNumber.Name = "mnuViewLineNumber";
            this.mnuViewLineNumber.Text = "行番号(&N)";
            this.mnuViewLineNumber.Click += new System.EventHandler(this.mnuViewLineNumber_Click);
            // 
            // mnuViewRuler
            // 
            this.mnuViewRuler.Checked = true;
            this.mnuViewRuler.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnuViewRuler.Name = "mnuViewRuler";
            this.mnuViewRuler.Text = "定規(&R)";
            this.mnuViewRuler.Click += new System.EventHandler(this.mnuViewRuler_Click);
            // 
            // mnuViewHScroll
            // 
            this.mnuViewHScroll.Checked = true;
            this.mnuViewHScroll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnuViewHScroll.Name = "mnuViewHScroll";
            this.mnuViewHScroll.Text = "横スクロールバー(&H)";
            this.mnuViewHScroll.Click += new System.EventHandler(this.mnuViewHScroll_Click);
            // 
            // mnuHelp
            // 
            this.mnuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuHelpVersion});
            this.mnuHelp.Name = "mnuHelp";
            this.mnuHelp.Text = "ヘルプ(&H)";
            // 
            // mnuHelpVersion
            // 
            this.mnuHelpVersion.Name = "mnuHelpVersion";
            this.mnuHelpVersion.Text = "バージョン情報(&A)...";
            this.mnuHelpVersion.Click += new System.EventHandler(this.mnuHelpVersion_Click);
            // 
            // tlsFind
            // 
            this.tlsFind.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tlsFindLabel,
            this.tlsFindText,
            this.tlsReplaceLabel,
            this.tlsReplaceText,
            this.tlsCase,
            this.tlsAllFiles,
            this.tlsSep1,
            this.tlsPrevious,
            this.tlsNext,
            this.tlsReplace,
            this.tlsReplaceAll});
            this.tlsFind.Name = "tlsFind";
            // 
            // tlsFindLabel
            // 
            this.tlsFindLabel.Name = "tlsFindLabel";
            this.tlsFindLabel.Text = "検索";
            // 
            // tlsFindText
            // 
            this.tlsFindText.Name = "tlsFindText";
            this.tlsFindText.Size = new System.Drawing.Size(160, 25);
            // Mono lays a box out at its text's width, so the minimum keeps the designed width.
            this.tlsFindText.TextBox.MinimumSize = new System.Drawing.Size(160, 0);
            this.tlsFindText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tlsFindText_KeyDown);
            // 
            // tlsReplaceLabel
            // 
            this.tlsReplaceLabel.Name = "tlsReplaceLabel";
            this.tlsReplaceLabel.Text = "置換後";
            // 
            // tlsReplaceText
            // 
            this.tlsReplaceText.Name = "tlsReplaceText";
            this.tlsReplaceText.Size = new System.Drawing.Size(160, 25);
            this.tlsReplaceText.TextBox.MinimumSize = new System.Drawing.Size(160, 0);
            // 
            // tlsCase
            // 
            this.tlsCase.CheckOnClick = true;
            this.tlsCase.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tlsCase.Name = "tlsCase";
            this.tlsCase.Text = "Aa";
            this.tlsCase.ToolTipText = "大文字と小文字を区別する";
            // 
            // tlsAllFiles
            // 
            this.tlsAllFiles.CheckOnClick = true;
            this.tlsAllFiles.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tlsAllFiles.Name = "tlsAllFiles";
            this.tlsAllFiles.Text = "全ファイル";
            this.tlsAllFiles.ToolTipText = "すべてのファイルを検索する";
            // 
            // tlsSep1
            // 
            this.tlsSep1.Name = "tlsSep1";
            // 
            // tlsPrevious
            // 
            this.tlsPrevious.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tlsPrevious.Name = "tlsPrevious";
            this.tlsPrevious.Text = "前へ";
            this.tlsPrevious.Click += new System.EventHandler(this.mnuSearchPrevious_Click);
            // 
            // tlsNext
            // 
            this.tlsNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tlsNext.Name = "tlsNext";
            this.tlsNext.Text = "次へ";
            this.tlsNext.Click += new System.EventHandler(this.mnuSearchNext_Click);
            // 
            // tlsReplace
            // 
            this.tlsReplace.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tlsReplace.Name = "tlsReplace";
            this.tlsReplace.Text = "置換";
            this.tlsReplace.Click += new System.EventHandler(this.mnuSearchReplace_Click);
            // 
            // tlsReplaceAll
            // 
            this.tlsReplaceAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tlsReplaceAll.Name = "tlsReplaceAll";
            this.tlsReplaceAll.Text = "すべて置換";
            this.tlsReplaceAll.Click += new System.EventHandler(this.mnuSearchReplaceAll_Click);
            // 
            // stsMain
            // 
            this.stsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stsMessage});
            this.stsMain.Name = "stsMain";
            // 
            // stsMessage
            // 
            this.stsMessage.AutoSize = false;
            this.stsMessage.Name = "stsMessage";
            this.stsMessage.Size = new System.Drawing.Size(1009, 17);
            this.stsMessage.Spring = true;
            this.stsMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dockMain
            // 
            this.dockMain.AllowEndUserDocking = false;
            this.dockMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dockMain.DocumentStyle = WeifenLuo.WinFormsUI.Docking.DocumentStyle.DockingWindow;
            this.dockMain.Name = "dockMain";
            this.dockMain.Theme = this.vS2015LightTheme1;
            this.dockMain.ActiveDocumentChanged += new System.EventHandler(this.dockMain_ActiveDocumentChanged);
            // 
            // frmMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1024, 720);
            this.Controls.Add(this.dockMain);
            this.Controls.Add(this.tlsFind);
            this.Controls.Add(this.stsMain);
            this.Controls.Add(this.mnuMain);
            this.MainMenuStrip = this.mnuMain;
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Asm09win";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.mnuMain.ResumeLayout(false);
            this.mnuMain.PerformLayout();
            this.tlsFind.ResumeLayout(false);
            this.tlsFind.PerformLayout();
            this.stsMain.ResumeLayout(false);
            this.stsMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MenuStrip mnuMain;
        private System.Windows.Forms.ToolStripMenuItem mnuFile;
        private System.Windows.Forms.ToolStripMenuItem mnuFileNew;
        private System.Windows.Forms.ToolStripMenuItem mnuFileOpen;
        private System.Windows.Forms.ToolStripMenuItem mnuFileAdd;
        private System.Windows.Forms.ToolStripSeparator mnuFileSep1;
        private System.Windows.Forms.ToolStripMenuItem mnuFileSave;
        private System.Windows.Forms.ToolStripMenuItem mnuFileSaveAs;
        private System.Windows.Forms.ToolStripMenuItem mnuFileSaveAll;
        private System.Windows.Forms.ToolStripMenuItem mnuFileReload;
        private System.Windows.Forms.ToolStripSeparator mnuFileSep2;
        private System.Windows.Forms.ToolStripMenuItem mnuFileClose;
        private System.Windows.Forms.ToolStripSeparator mnuFileSep3;
        private System.Windows.Forms.ToolStripMenuItem mnuFileExit;
        private System.Windows.Forms.ToolStripMenuItem mnuEdit;
        private System.Windows.Forms.ToolStripMenuItem mnuEditUndo;
        private System.Windows.Forms.ToolStripMenuItem mnuEditRedo;
        private System.Windows.Forms.ToolStripSeparator mnuEditSep1;
        private System.Windows.Forms.ToolStripMenuItem mnuEditCut;
        private System.Windows.Forms.ToolStripMenuItem mnuEditCopy;
        private System.Windows.Forms.ToolStripMenuItem mnuEditPaste;
        private System.Windows.Forms.ToolStripMenuItem mnuEditDel;
        private System.Windows.Forms.ToolStripSeparator mnuEditSep2;
        private System.Windows.Forms.ToolStripMenuItem mnuEditGoDef;
        private System.Windows.Forms.ToolStripMenuItem mnuEditFindRef;
        private System.Windows.Forms.ToolStripMenuItem mnuEditBookmarkList;
        private System.Windows.Forms.ToolStripMenuItem mnuSearch;
        private System.Windows.Forms.ToolStripMenuItem mnuSearchFind;
        private System.Windows.Forms.ToolStripMenuItem mnuSearchNext;
        private System.Windows.Forms.ToolStripMenuItem mnuSearchPrevious;
        private System.Windows.Forms.ToolStripSeparator mnuSearchSep1;
        private System.Windows.Forms.ToolStripMenuItem mnuSearchReplace;
        private System.Windows.Forms.ToolStripMenuItem mnuSearchReplaceAll;
        private System.Windows.Forms.ToolStripMenuItem mnuAsm;
        private System.Windows.Forms.ToolStripMenuItem mnuAsmExecute;
        private System.Windows.Forms.ToolStripMenuItem mnuAsmErrorList;
        private System.Windows.Forms.ToolStripMenuItem mnuAsmList;
        private System.Windows.Forms.ToolStripMenuItem mnuAsmSaveObject;
        private System.Windows.Forms.ToolStripSeparator mnuAsmSep1;
        private System.Windows.Forms.ToolStripMenuItem mnuAsmLink;
        private System.Windows.Forms.ToolStripMenuItem mnuAsmConvert;
        private System.Windows.Forms.ToolStripSeparator mnuAsmSep2;
        private System.Windows.Forms.ToolStripMenuItem mnuAsmMode09;
        private System.Windows.Forms.ToolStripMenuItem mnuAsmModeOs9;
        private System.Windows.Forms.ToolStripMenuItem mnuAsmMode80;
        private System.Windows.Forms.ToolStripMenuItem mnuAsmModeZ80;
        private System.Windows.Forms.ToolStripMenuItem mnuTool;
        private System.Windows.Forms.ToolStripMenuItem mnuToolEvent1;
        private System.Windows.Forms.ToolStripMenuItem mnuToolEvent2;
        private System.Windows.Forms.ToolStripMenuItem mnuToolEvent3;
        private System.Windows.Forms.ToolStripMenuItem mnuToolEvent4;
        private System.Windows.Forms.ToolStripMenuItem mnuToolEvent5;
        private System.Windows.Forms.ToolStripSeparator mnuToolSep1;
        private System.Windows.Forms.ToolStripMenuItem mnuToolSetting;
        private System.Windows.Forms.ToolStripMenuItem mnuView;
        private System.Windows.Forms.ToolStripMenuItem mnuViewTree;
        private System.Windows.Forms.ToolStripMenuItem mnuViewFind;
        private System.Windows.Forms.ToolStripSeparator mnuViewSep1;
        private System.Windows.Forms.ToolStripMenuItem mnuViewLineNumber;
        private System.Windows.Forms.ToolStripMenuItem mnuViewRuler;
        private System.Windows.Forms.ToolStripMenuItem mnuViewHScroll;
        private System.Windows.Forms.ToolStripMenuItem mnuHelp;
        private System.Windows.Forms.ToolStripMenuItem mnuHelpVersion;
        private System.Windows.Forms.ToolStrip tlsFind;
        private System.Windows.Forms.ToolStripLabel tlsFindLabel;
        private System.Windows.Forms.ToolStripTextBox tlsFindText;
        private System.Windows.Forms.ToolStripLabel tlsReplaceLabel;
        private System.Windows.Forms.ToolStripTextBox tlsReplaceText;
        private System.Windows.Forms.ToolStripButton tlsCase;
        private System.Windows.Forms.ToolStripButton tlsAllFiles;
        private System.Windows.Forms.ToolStripSeparator tlsSep1;
        private System.Windows.Forms.ToolStripButton tlsPrevious;
        private System.Windows.Forms.ToolStripButton tlsNext;
        private System.Windows.Forms.ToolStripButton tlsReplace;
        private System.Windows.Forms.ToolStripButton tlsReplaceAll;
        private Asm09win.StatusStripEx stsMain;
        private System.Windows.Forms.ToolStripStatusLabel stsMessage;
        private WeifenLuo.WinFormsUI.Docking.DockPanel dockMain;
        private WeifenLuo.WinFormsUI.Docking.VS2015LightTheme vS2015LightTheme1;
    }
}
