/*
 * Runs the main window of a multi-document assembler editor, joining a set of editor tabs (Tabs),
 * a project tree, dockable list views and the assembler (Asm) that the menus and toolbar act on.
 * Settings.Default holds every option: LoadSettings copies it into Tabs, the menus and, when the
 * mode changes, a new Asm, and each menu handler reads it again when it needs it. Asm is shared
 * state: it is rebuilt on each Assemble run and then read by the assemble list, Save object and
 * event scripts. Search state is kept between calls in static CommonCode fields, which ExecFind
 * reads. On startup the settings are applied, the tree is created, the untitled project is made
 * and then the saved dock layout is loaded, so that GetContent can find the tree and the tab.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using AsmLibrary;
using Asm09win.Properties;
using Common;
using WeifenLuo.WinFormsUI.Docking;

namespace Asm09win
{
    public partial class frmMain : Form
    {
        #region フィールド変数
        /// <summary>プロジェクトツリー</summary>
        private frmDockTree tree;
        /// <summary>エラー一覧</summary>
        private frmDockList errorList;
        #endregion

        #region プロパティ
        /// <summary>
        /// タブ文書
        /// </summary>
        public TabForm Tabs { get; } = new TabForm();

        /// <summary>
        /// アセンブラ
        /// </summary>
        public AsmLib Asm { get; private set; }

        /// <summary>
        /// アセンブル中止
        /// </summary>
        public CancellationTokenSource Cancel { get; set; }
        /// <summary>
        /// SendMessage reads this token; if it was never assigned, the default token never reports
        /// cancellation, so the callback always returns true.
        /// </summary>
        public CancellationToken CancelToken { get; set; }

        /// <summary>
        /// ソースファイルのフィルタ（拡張子は設定から）
        /// </summary>
        private string SourceFilter
        {
            get
            {
                // Spaces and leading dots are removed, so a setting of " .s " or "..s" both give
                // "s".
                string ext = Settings.Default.SourceExtension.Trim().TrimStart('.');
                // A blank setting falls back to "asm", so the filter never ends up as "*." with
                // nothing after it.
                if (ext.Equals(""))
                    ext = "asm";
                // Builds three description|pattern pairs: the source extension first, which is the
                // preselected filter, then .txt, then all files.
                return $"{Asm09msg.AsmFiles} (*.{ext})|*.{ext}|{Asm09msg.TxtFiles} (*.txt)|*.txt|{Asm09msg.AllFiles} (*.*)|*.*";
            }
        }

        /// <summary>
        /// ドッキング状態の保存ファイル（設定と同じフォルダ）
        /// </summary>
        private string LayoutFile
        {
            // Resolves to <LocalApplicationData>\Asm09win\<ConfigFile formatted with "Asm09win">;
            // frmMain_FormClosing creates the folder before writing here.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Asm09win", string.Format(Asm09msg.ConfigFile, "Asm09win")); }
        }

        /// <summary>
        /// 編集モード
        /// </summary>
        private EditMode Mode
        {
            // The stored int is cast directly; in CreateAsm and LoadSettings, any value other than
            // MC6809 or OS9 falls into the 8080/Z80 branch.
            get { return (EditMode)Settings.Default.AsmMode; }
        }
        #endregion

        #region frmMain
        public frmMain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 起動時処理
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
            // 設定はタブを作る前に反映する
            LoadSettings();
            // An empty size means none was saved, so the dock panel keeps its own default float
            // size.
            if (!Settings.Default.FroatSize.IsEmpty)
                dockMain.DefaultFloatWindowSize = Settings.Default.FroatSize;
            // Edit and undo menus start disabled; the editor turns them on later through
            // EditMenuOnOff and UndoRedoOnOff.
            EditMenuOnOff(false);
            UndoRedoOnOff(false, false);

            // The tree must exist before NewProject, because NewProject calls tree.Clear and
            // AddTab calls tree.AddNode.
            tree = new frmDockTree(this);
            // 無題のタブはドッキング状態を復元してから表示する
            NewProject();
            // GetContent can only match the saved tab entry once the untitled tab exists, which is
            // why this comes after NewProject.
            LoadLayout();
            // Docks the current tab as a document and updates the title; ShowTab re-shows a tab
            // even if the layout file already placed it.
            ShowTab(Tabs.CurrentTab);
            // Called after LoadLayout, so a tree restored from the layout already has a DockPanel
            // and keeps its restored position.
            ShowTree();
        }

        /// <summary>
        /// 終了時処理
        /// </summary>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a user close asks about unsaved files; other close reasons go straight to
            // saving the layout. ConfirmSaves is false on Cancel or when a save fails, and that
            // keeps the window open.
            if (e.CloseReason.Equals(CloseReason.UserClosing) && !ConfirmSaves())
            {
                e.Cancel = true;
                return;
            }
            // ドッキング状態を保存する
            Directory.CreateDirectory(Path.GetDirectoryName(LayoutFile));
            // The layout is written on every close that is not cancelled, overwriting the previous
            // file.
            dockMain.SaveAsXml(LayoutFile);
        }
        #endregion

        #region [ファイル]メニュー
        private void mnuFileNew_Click(object sender, EventArgs e)
        {
            // A new project replaces every tab, so it only goes ahead once unsaved changes are
            // handled.
            if (ConfirmSaves())
            {
                NewProject();
                ShowTab(Tabs.CurrentTab);
            }
        }

        private void mnuFileOpen_Click(object sender, EventArgs e)
        {
            // false opens the file as a new project, replacing all tabs.
            OpenSourceWithDialog(false);
        }

        private void mnuFileAdd_Click(object sender, EventArgs e)
        {
            // true adds the file as another tab in the current project.
            OpenSourceWithDialog(true);
        }

        /// <summary>
        /// A tab's Text is its full path, or the Untitled text for a new document; SaveAs is used
        /// in the untitled case because that tab has no path to write to.
        /// </summary>
        private void mnuFileSave_Click(object sender, EventArgs e)
        {
            // 無題の文書は名前を付けて保存する
            if (Tabs.CurrentTab.Equals(Asm09msg.Untitled))
                SaveAs();
            else
                SaveTab(Tabs.Current(), Tabs.CurrentTab);
        }

        private void mnuFileSaveAs_Click(object sender, EventArgs e)
        {
            SaveAs();
        }

        private void mnuFileSaveAll_Click(object sender, EventArgs e)
        {
            SaveAll();
        }

        private void mnuFileReload_Click(object sender, EventArgs e)
        {
            // Untitled tabs and files deleted from disk have nothing to reload, so nothing
            // happens.
            if (!File.Exists(Tabs.CurrentTab))
                return;
            // Asks only when there are unsaved edits; the default button is No, so pressing Enter
            // keeps the edits.
            if (Tabs.Current().IsEdited && MessageBox.Show(this, Asm09msg.ConfirmReload, Tabs.CurrentTab, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;
            ReloadTab(Tabs.Current());
        }

        private void mnuFileClose_Click(object sender, EventArgs e)
        {
            CloseTab();
        }

        private void mnuFileExit_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing with UserClosing, so the same unsaved-files prompt applies
            // as for the window's close box.
            Close();
        }
        #endregion

        #region [編集]メニュー
        private void mnuEditUndo_Click(object sender, EventArgs e)
        {
            Tabs.Edit.Undo();
        }

        private void mnuEditRedo_Click(object sender, EventArgs e)
        {
            Tabs.Edit.Redo();
        }

        private void mnuEditCut_Click(object sender, EventArgs e)
        {
            // After cut or copy the clipboard holds text, so the Paste menu state is refreshed
            // here.
            Tabs.Edit.CutKey();
            PasteMenuOnOff();
        }

        private void mnuEditCopy_Click(object sender, EventArgs e)
        {
            Tabs.Edit.CopyKey();
            // Same refresh as Cut, because copying also changes the clipboard.
            PasteMenuOnOff();
        }

        private void mnuEditPaste_Click(object sender, EventArgs e)
        {
            Tabs.Edit.PasteKey();
        }

        private void mnuEditDel_Click(object sender, EventArgs e)
        {
            Tabs.Edit.DelKey();
        }

        private void mnuEditGoDef_Click(object sender, EventArgs e)
        {
            // Uses the current selection as the label name; see GotoDefinition.
            GotoDefinition();
        }

        private void mnuEditFindRef_Click(object sender, EventArgs e)
        {
            FindReferences();
        }

        private void mnuEditBookmarkList_Click(object sender, EventArgs e)
        {
            ShowBookmarkList();
        }
        #endregion

        #region [検索]メニュー
        private void mnuSearchFind_Click(object sender, EventArgs e)
        {
            // 選択中の文字列を検索文字列にする
            if (!Tabs.Edit.SelectedText.Equals("") && !Tabs.Edit.SelectedText.Contains("\n"))
                tlsFindText.Text = Tabs.Edit.SelectedText;
            // The toolbar and the View menu check are set together so they stay in step.
            tlsFind.Visible = mnuViewFind.Checked = true;
            tlsFindText.Focus();
        }

        private void mnuSearchNext_Click(object sender, EventArgs e)
        {
            // Find(forward, isFind): true, true searches toward the end of the text.
            Find(true, true);
        }

        private void mnuSearchPrevious_Click(object sender, EventArgs e)
        {
            // Searches toward the start of the text.
            Find(false, true);
        }

        private void mnuSearchReplace_Click(object sender, EventArgs e)
        {
            // Replace uses isFind false and always moves forward, one match per call.
            Find(true, false);
        }

        private void mnuSearchReplaceAll_Click(object sender, EventArgs e)
        {
            ReplaceAll();
        }

        /// <summary>
        /// 検索文字列：Enterで次を検索
        /// </summary>
        private void tlsFindText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Stops the Enter key from reaching the text box once it has triggered a search.
                e.SuppressKeyPress = true;
                // Shift+Enter searches backward; plain Enter searches forward.
                Find(!e.Shift, true);
            }
        }
        #endregion

        #region [アセンブル]メニュー
        private void mnuAsmExecute_Click(object sender, EventArgs e)
        {
            // 設定を反映したアセンブラで実行する
            Asm = CreateAsm();
            // The dialog gets this form and the current tab index; after OK, its RCode is passed
            // on using the 0 / -1 / -2 scheme documented on AfterAssemble.
            frmAsmDialog dlg = new frmAsmDialog(this, Tabs.Index);
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                // Follow-up steps such as auto-save, lists and scripts run only when the dialog
                // closes with OK.
                AfterAssemble(dlg.RCode);
            }
        }

        private void mnuAsmErrorList_Click(object sender, EventArgs e)
        {
            ShowErrorList();
        }

        private void mnuAsmList_Click(object sender, EventArgs e)
        {
            ShowAsmList();
        }

        private void mnuAsmSaveObject_Click(object sender, EventArgs e)
        {
            // The Saved message appears only when SaveObject returns true.
            if (CommonCode.SaveObject(Asm))
                SendMessage(Asm09msg.Saved);
        }

        private void mnuAsmLink_Click(object sender, EventArgs e)
        {
            // リンクはZ80のみ
            if (Mode != EditMode.Z80)
            {
                // Linking of .rel files is refused in every other mode, with a status-bar message.
                SendMessage(Asm09msg.UnableLink);
                return;
            }
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.RestoreDirectory = true;
            // Several relocatable files can be picked; they are added to the link in the order the
            // dialog returns them.
            ofd.Multiselect = true;
            ofd.Filter = $"{Asm09msg.RelFiles} (*.rel)|*.rel|{Asm09msg.AllFiles} (*.*)|*.*";
            if (ofd.ShowDialog(this) != DialogResult.OK)
                return;
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.RestoreDirectory = true;
            sfd.Filter = $"{Asm09msg.MotFiles} (*.mot;*.s19)|*.mot;*.s19|{Asm09msg.HexFiles} (*.hex)|*.hex|{Asm09msg.BinFiles} (*.bin)|*.bin";
            // Preselects Intel HEX; the chosen index (1 S-record, 2 HEX, 3 binary) is passed on to
            // Link as its type.
            sfd.FilterIndex = 2;
            if (sfd.ShowDialog(this) == DialogResult.OK)
            {
                Link(ofd.FileNames, sfd.FileName, sfd.FilterIndex);
            }
        }

        private void mnuAsmConvert_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.RestoreDirectory = true;
            dlg.Filter = $"{Asm09msg.CnvZ80} (*.z80)|*.z80|{Asm09msg.AllFiles} (*.*)|*.*";
            // The suggested name is the current tab's base name with .z80, with no folder;
            // RestoreDirectory decides where the dialog opens.
            dlg.FileName = Path.GetFileNameWithoutExtension(Tabs.CurrentTab) + ".z80";
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                ConvertZ80(dlg.FileName);
            }
        }

        private void mnuAsmMode09_Click(object sender, EventArgs e)
        {
            // ChangeMode saves the mode and reapplies every setting; the other three mode items
            // below work the same way.
            ChangeMode(EditMode.MC6809);
        }

        private void mnuAsmModeOs9_Click(object sender, EventArgs e)
        {
            ChangeMode(EditMode.OS9);
        }

        private void mnuAsmMode80_Click(object sender, EventArgs e)
        {
            ChangeMode(EditMode.I8080);
        }

        private void mnuAsmModeZ80_Click(object sender, EventArgs e)
        {
            ChangeMode(EditMode.Z80);
        }
        #endregion

        #region [ツール]メニュー
        private void mnuToolEvent_Click(object sender, EventArgs e)
        {
            // Tagに設定名(Event1～5)
            RunEvent((string)Settings.Default[(string)((ToolStripMenuItem)sender).Tag]);
        }

        private void mnuToolSetting_Click(object sender, EventArgs e)
        {
            frmSettingDialog dlg = new frmSettingDialog(this);
            // The dialog's result is ignored; see the comment below.
            dlg.ShowDialog(this);
            // OKでもDialogResultは設定されないため、常に設定を読み直す
            LoadSettings();
            // ShowTree follows, because the dialog may have changed the tree's visibility setting.
            ShowTree();
        }
        #endregion

        #region [表示]メニュー
        private void mnuViewTree_Click(object sender, EventArgs e)
        {
            // The toggle is saved at once, so it survives a restart.
            Settings.Default.ShowTree = mnuViewTree.Checked = !mnuViewTree.Checked;
            Settings.Default.Save();
            ShowTree();
        }

        private void mnuViewFind_Click(object sender, EventArgs e)
        {
            // The find bar's visibility is not saved in the settings.
            tlsFind.Visible = mnuViewFind.Checked = !mnuViewFind.Checked;
        }

        private void mnuViewLineNumber_Click(object sender, EventArgs e)
        {
            // The Tabs setters apply these view options to the editors; the menu check mirrors the
            // value.
            Tabs.LineNumber = mnuViewLineNumber.Checked = !mnuViewLineNumber.Checked;
        }

        private void mnuViewRuler_Click(object sender, EventArgs e)
        {
            Tabs.Ruler = mnuViewRuler.Checked = !mnuViewRuler.Checked;
        }

        private void mnuViewHScroll_Click(object sender, EventArgs e)
        {
            Tabs.ShowHScrollBar = mnuViewHScroll.Checked = !mnuViewHScroll.Checked;
        }
        #endregion

        #region [ヘルプ]メニュー
        private void mnuHelpVersion_Click(object sender, EventArgs e)
        {
            frmVersionDialog dlg = new frmVersionDialog();
            dlg.ShowDialog(this);
        }
        #endregion

        #region ドッキング
        /// <summary>
        /// 文書の切り替え
        /// </summary>
        private void dockMain_ActiveDocumentChanged(object sender, EventArgs e)
        {
            // ActiveDocument can also be an assemble list or another non-tab document; "as" then
            // gives null and the current tab is left alone.
            frmDockTab tab = dockMain.ActiveDocument as frmDockTab;
            // Disposed tabs and tabs no longer listed in Tabs are ignored, so CurrentTab only ever
            // names a listed tab.
            if (tab != null && !tab.IsDisposed && Tabs.Contains(tab.Text))
            {
                Tabs.CurrentTab = tab.Text;
                tree.SelectNode(tab.Text);
                SetTitle();
                // Undo and Redo are refreshed from the newly active editor, since each tab has its
                // own history.
                UndoRedoOnOff(tab.Edit.CanUndo, tab.Edit.CanRedo);
            }
        }
        #endregion

        #region 子フォームからの呼び出し
        /// <summary>
        /// ステータスバーにメッセージを表示する（アセンブラのコールバックを兼ねる）
        /// </summary>
        /// <returns>中止する場合はfalse</returns>
        public bool SendMessage(string message)
        {
            // アセンブル中は別スレッドから呼ばれる
            if (InvokeRequired)
                BeginInvoke((Action)(() => stsMessage.Text = message));
            else
                stsMessage.Text = message;
            // A false result tells the assembler to stop; it turns false once Cancel has been
            // triggered on the token's source.
            return !CancelToken.IsCancellationRequested;
        }

        /// <summary>
        /// カーソル位置の表示
        /// </summary>
        public void PrintLine(int column, int line)
        {
            stsMain.CX = column;
            stsMain.CY = line;
            // Invalidate is needed because the status strip draws CX, CY and Input itself.
            stsMain.Invalidate();
        }

        /// <summary>
        /// 挿入/上書きの表示
        /// </summary>
        public void PrintInput(string input)
        {
            stsMain.Input = input;
            stsMain.Invalidate();
        }

        /// <summary>
        /// 貼り付けメニューの活性化
        /// </summary>
        public void PasteMenuOnOff()
        {
            // The Paste menu and the tabs' paste option share one value, so they cannot disagree.
            Tabs.EnabledPaste = mnuEditPaste.Enabled = Clipboard.ContainsText();
        }

        /// <summary>
        /// 編集関連メニューの活性化
        /// </summary>
        public void EditMenuOnOff(bool selecting)
        {
            mnuEditCut.Enabled = selecting;
            mnuEditCopy.Enabled = selecting;
            mnuEditDel.Enabled = selecting;
            mnuEditGoDef.Enabled = selecting;
            // Go to definition and Find references also need a selection, because both use the
            // selected text as the label.
            mnuEditFindRef.Enabled = selecting;
        }

        /// <summary>
        /// 元に戻す/やり直しメニューの活性化
        /// </summary>
        public void UndoRedoOnOff(bool canUndo, bool canRedo)
        {
            mnuEditUndo.Enabled = canUndo;
            mnuEditRedo.Enabled = canRedo;
        }

        /// <summary>
        /// 定義位置へ移動
        /// </summary>
        public void GotoDefinition()
        {
            // The selected text is used as the exact label key; if no tab defines it, nothing
            // happens.
            string label = Tabs.Edit.SelectedText;
            int index;

            // 現在のタブ
            if (Tabs.Edit.Labels.TryGetValue(label, out index))
            {
                SelectText(index, label.Length);
                return;
            }
            // 他のタブ
            foreach (KeyValuePair<string, Dictionary<string, int>> labels in Tabs.Labels)
            {
                if (labels.Value.TryGetValue(label, out index))
                {
                    // ShowTab must come first, because SelectText acts on Tabs.Edit, the editor of
                    // the current tab.
                    ShowTab(labels.Key);
                    SelectText(index, label.Length);
                    return;
                }
            }
        }

        /// <summary>
        /// 参照一覧
        /// </summary>
        public void FindReferences()
        {
            // List mode 0 shows references; ShowBookmarkList uses 1 and the error list uses 2. A
            // new list is created on each call.
            frmDockList list = new frmDockList(this, 0);
            list.Text = Asm09msg.References + " - " + Tabs.Edit.SelectedText;
            list.Icon = Asm09icon.Search_16x;
            list.Show(dockMain, DockState.DockBottom);
        }

        /// <summary>
        /// ブックマーク一覧
        /// </summary>
        public void ShowBookmarkList()
        {
            frmDockList list = new frmDockList(this, 1);
            list.Text = Asm09msg.BookmarkList;
            list.Show(dockMain, DockState.DockBottom);
        }

        /// <summary>
        /// 一覧の行へ移動
        /// </summary>
        /// <param name="row">tabname:ファイル、line:行(1～)、offset:行内の位置</param>
        /// <param name="hilite">選択する文字列</param>
        public void GotoReferences(DataRow row, string hilite)
        {
            // tabname holds the same full path used as a tab's Text, so it can be passed to
            // Tabs.Contains and ShowTab.
            string fname = (string)row["tabname"];

            // エラーのファイルが開かれていない場合はプロジェクトに追加する
            if (!Tabs.Contains(fname))
            {
                if (!File.Exists(fname))
                {
                    // A referenced file that is neither open nor on disk only gets a status-bar
                    // warning.
                    SendMessage(string.Format(Asm09msg.WarningExist, fname));
                    return;
                }
                // The file is added to the current project rather than replacing it.
                OpenSource(fname, true);
            }
            ShowTab(fname);

            // 行の先頭位置を求める
            Tabs.Edit.UnFoldText();
            // Folded text is expanded first, so the text split here includes every line before the
            // offset is worked out.
            string[] lines = Tabs.Edit.Text.Split('\n');
            int line = Math.Min((int)row["line"] - 1, lines.Length - 1);
            int index = 0;
            for (int i = 0; i < line; i++)
            {
                index += lines[i].Length + 1;
            }
            // The row's offset moves within the line, and the selection covers as many characters
            // as the hilite text.
            SelectText(index + (int)row["offset"], hilite.Length);
        }

        /// <summary>
        /// タブを表示する
        /// </summary>
        /// <param name="fname">ファイル名（タブのText）</param>
        public void ShowTab(string fname)
        {
            frmDockTab tab;

            // An unknown name leaves the view unchanged.
            if (Tabs.TryGetTab(fname, out tab))
            {
                // 閉じたタブは隠れているだけなので再表示する
                tab.Show(dockMain, DockState.Document);
                Tabs.CurrentTab = fname;
                tree.SelectNode(fname);
                SetTitle();
            }
        }

        /// <summary>
        /// ファイルを選択して開く
        /// </summary>
        /// <param name="addToProject">true:プロジェクトに追加 false:新しいプロジェクト</param>
        public void OpenSourceWithDialog(bool addToProject)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.RestoreDirectory = true;
            dlg.Title = Asm09msg.OpenFile;
            dlg.InitialDirectory = Settings.Default.SourcePath;
            dlg.Filter = SourceFilter;
            // The file is chosen first; ConfirmSaves runs only when the project is being replaced,
            // because of the short-circuit on addToProject.
            if (dlg.ShowDialog(this) == DialogResult.OK && (addToProject || ConfirmSaves()))
            {
                OpenSource(dlg.FileName, addToProject);
            }
        }

        /// <summary>
        /// 現在のタブをプロジェクトから除外する
        /// </summary>
        public void CloseTab()
        {
            string fname = Tabs.CurrentTab;

            // ルートのファイルは閉じない
            if (tree.Tree.Nodes.Count > 0 && tree.Tree.Nodes[0].Name.Equals(fname))
            {
                SendMessage(Asm09msg.NotCloseRoot);
                return;
            }
            if (Tabs.Current().IsEdited)
            {
                // Yes saves and stops if the save fails, No drops the edits and closes, and Cancel
                // keeps the tab.
                switch (MessageBox.Show(this, Asm09msg.ConfirmSave, fname, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                {
                    case DialogResult.Yes:
                        if (!SaveTab(Tabs.Current(), fname)) return;
                        break;
                    case DialogResult.Cancel:
                        return;
                }
            }
            // The tab is removed from Tabs first and then from the tree; after that the root file
            // is shown.
            Tabs.Close();
            tree.Close(fname);
            ShowTab(tree.Tree.Nodes[0].Name);
        }
        #endregion

        #region 関数
        /// <summary>
        /// 設定を反映する
        /// </summary>
        private void LoadSettings()
        {
            // Chooses between the 6809-family and 8080-family settings where each family has its
            // own value.
            bool is09 = Mode == EditMode.MC6809 || Mode == EditMode.OS9;

            Font = Settings.Default.MainFont;
            // エディタ
            Tabs.Tab1 = Settings.Default.Tab1;
            Tabs.Tab2 = Settings.Default.Tab2;
            Tabs.Tab3 = Settings.Default.Tab3;
            Tabs.TabSpace = Settings.Default.TabSpace;
            Tabs.Indent = Settings.Default.Indent;
            Tabs.AutoComplete = Settings.Default.AutoComplete;
            // 制御記号は\uXXXX形式で保存されている
            Tabs.TabChar = Regex.Unescape(Settings.Default.TabChar);
            Tabs.WSpcChar = Regex.Unescape(Settings.Default.WSpcChar);
            Tabs.NLChar = Regex.Unescape(Settings.Default.NLChar);
            Tabs.EOFChar = Regex.Unescape(Settings.Default.EOFChar);
            Tabs.Font = Settings.Default.AsmFont;
            Tabs.Mode = Mode;
            // Case sensitivity and the undefined-symbol option depend on the family, while
            // SeparateOP and Is6309 always come from the 6809 settings.
            Tabs.IsCase = is09 ? Settings.Default.IsCase09 : Settings.Default.IsCase80;
            Tabs.SeparateOP = Settings.Default.SeparateOP09;
            Tabs.IsUndef = is09 ? Settings.Default.Undefined09 : Settings.Default.Undefined80;
            Tabs.Is6309 = Settings.Default.Is6309;
            // 色（一覧のセルと同じ既定値に設定の色を重ねる）
            Dictionary<char, Brush> dic = new Dictionary<char, Brush>(new DataGridViewCodeCell().PaintBrush);
            dic[COLOR.Line] = new SolidBrush(Settings.Default.ColorLine);
            dic[COLOR.Addr] = new SolidBrush(Settings.Default.ColorAddr);
            dic[COLOR.Label] = new SolidBrush(Settings.Default.ColorLabel);
            dic[COLOR.Opcode] = new SolidBrush(Settings.Default.ColorOpcode);
            dic[COLOR.Directive] = new SolidBrush(Settings.Default.ColorDirective);
            dic[COLOR.Macro] = new SolidBrush(Settings.Default.ColorMacro);
            dic[COLOR.String] = new SolidBrush(Settings.Default.ColorString);
            dic[COLOR.Comment] = new SolidBrush(Settings.Default.ColorComment);
            Tabs.PaintBrush = dic;
            // タブバー
            dockMain.DocumentStyle = Settings.Default.ShowTabName ? DocumentStyle.DockingWindow : DocumentStyle.DockingSdi;
            // モード
            mnuAsmMode09.Checked = Mode == EditMode.MC6809;
            mnuAsmModeOs9.Checked = Mode == EditMode.OS9;
            mnuAsmMode80.Checked = Mode == EditMode.I8080;
            mnuAsmModeZ80.Checked = Mode == EditMode.Z80;
            // Converting 8080 source to Z80 is offered only in 8080 mode.
            mnuAsmConvert.Enabled = Mode == EditMode.I8080;
            // The last assembly's result stays for List and Save object; a new mode needs a new assembler.
            if (Asm == null || Asm.AsmMode != (int)Mode)
                Asm = CreateAsm();
            // SetTitle reads the current tab, and frmMain_Load calls this before any tab exists,
            // so the title is skipped until there is one.
            if (Tabs.Count() > 0)
                SetTitle();
        }

        /// <summary>
        /// モードに合わせたアセンブラを作る
        /// </summary>
        private AsmLib CreateAsm()
        {
            AsmLib asm;

            if (Mode == EditMode.MC6809 || Mode == EditMode.OS9)
            {
                // OS9 mode uses the 6809 assembler with its OS-9 flag set; Is6309 enables the
                // extended instruction set.
                Asm09Lib asm09 = new Asm09Lib(Mode == EditMode.OS9, Settings.Default.Is6309);
                asm09.IsOptimize = Settings.Default.Optimize09;
                asm09.SeparateOperand = Settings.Default.SeparateOP09;
                asm09.OverlapORG = Settings.Default.OverlapORG09;
                asm09.UnmatchRegs = Settings.Default.UnmatchRegs09;
                asm09.IsCase = Settings.Default.IsCase09;
                asm09.IsUndefined = Settings.Default.Undefined09;
                asm = asm09;
            }
            else
            {
                // The flag selects Z80 for Z80 mode and 8080 otherwise.
                Asm80Lib asm80 = new Asm80Lib(Mode == EditMode.Z80);
                asm80.OverlapORG = Settings.Default.OverlapORG80;
                asm80.MultiLabel = Settings.Default.MultiLabel80;
                asm80.IsCase = Settings.Default.IsCase80;
                asm80.IsUndefined = Settings.Default.Undefined80;
                asm = asm80;
            }
            // These options apply to both assembler families and are set after the family-specific
            // ones.
            asm.MaxPass = Settings.Default.MaxPass;
            asm.RemoveUnused = Settings.Default.RemoveUnused;
            asm.Encoding = (Encode.Encoding)Settings.Default.Encoding;
            asm.LabelWidth = Settings.Default.LabelWidth;
            asm.OpcodeWidth = Settings.Default.OpcodeWidth;
            asm.OperandWidth = Settings.Default.OperandWidth;
            // パス毎にステータスバーへ表示し、中止を受け付ける
            asm.SendMessage = SendMessage;
            // Without EnableCallBack the assembler would not call SendMessage, so the status bar
            // would not update and cancelling would have no effect.
            asm.EnableCallBack = true;
            return asm;
        }

        /// <summary>
        /// モードの変更
        /// </summary>
        private void ChangeMode(EditMode mode)
        {
            // The mode is saved first, because Mode reads Settings; LoadSettings then sees a new
            // mode and builds a matching assembler.
            Settings.Default.AsmMode = (int)mode;
            Settings.Default.Save();
            LoadSettings();
        }

        /// <summary>
        /// ドッキング状態の復元
        /// </summary>
        private void LoadLayout()
        {
            // On the first run there is no layout file, so the default positions from ShowTab and
            // ShowTree are used.
            if (!File.Exists(LayoutFile))
                return;
            // GetContent maps each saved persist string to a live content; returning null leaves
            // that entry out.
            dockMain.LoadFromXml(LayoutFile, GetContent);
        }

        /// <summary>
        /// 保存された名前（GetPersistString）に対応するビュー
        /// </summary>
        private IDockContent GetContent(string persist)
        {
            // The tree already exists, so the same instance is returned and placed where it was
            // saved.
            if (persist.Equals(typeof(frmDockTree).ToString()))
                return tree;
            // 一覧はエラー一覧として1つだけ復元する
            if (persist.Equals(typeof(frmDockList).ToString()))
                return errorList == null ? errorList = new frmDockList(this, 2) { Text = Asm09msg.ErrorList } : null;
            // タブはタブ名（ファイル名）で照合する
            return Tabs.Cast<frmDockTab>().FirstOrDefault(t => t.TabText.Equals(persist));
        }

        /// <summary>
        /// タイトルの表示
        /// </summary>
        private void SetTitle()
        {
            // Combines the program name, the mode title and the current file name, and adds the
            // Updated marker while the current tab has unsaved edits.
            Text = string.Format(Asm09msg.ProgramName, "Asm09win") + " " + CommonCode.ModeTitle[Mode] + " - " + Path.GetFileName(Tabs.CurrentTab)
                + (Tabs.Current().IsEdited ? " (" + Asm09msg.Updated + ")" : "");
        }

        /// <summary>
        /// プロジェクトツリーの表示
        /// </summary>
        private void ShowTree()
        {
            mnuViewTree.Checked = Settings.Default.ShowTree;
            // 復元した位置・前回の位置に表示する（初回は左）
            if (Settings.Default.ShowTree)
                tree.Show(dockMain, tree.DockPanel == null ? DockState.DockLeft : tree.VisibleState);
            else
                tree.Hide();
        }

        /// <summary>
        /// 新しいプロジェクト（無題の文書）
        /// </summary>
        private void NewProject()
        {
            // Tabs and tree are both cleared so they always list the same files, then one untitled
            // empty tab is added with the default encoding.
            Tabs.Clear();
            tree.Clear();
            AddTab(Asm09msg.Untitled, new string[] { }, (Encode.Encoding)Settings.Default.Encoding);
        }

        /// <summary>
        /// ファイルを開く
        /// </summary>
        /// <param name="fname">ファイル名</param>
        /// <param name="addToProject">true:プロジェクトに追加 false:新しいプロジェクト</param>
        private void OpenSource(string fname, bool addToProject)
        {
            // Adding a file that is already open just shows its tab; the file is not read again.
            if (addToProject && Tabs.Contains(fname))
            {
                SendMessage(Asm09msg.FileAlreadyListed);
                ShowTab(fname);
                return;
            }
            Encode.Encoding encode;
            // ReadTextEncode detects the file's encoding and returns it with the lines.
            string[] lines = FileUtility.ReadTextEncode(fname, out encode);
            // 7bitのみのファイルは設定の文字コードで保存する
            if (encode == Encode.Encoding.ASCII)
                encode = (Encode.Encoding)Settings.Default.Encoding;
            // The file is read before the project is cleared, so the old tabs are only dropped
            // once the new lines are in hand.
            if (!addToProject)
            {
                Tabs.Clear();
                tree.Clear();
            }
            AddTab(fname, lines, encode);
            ShowTab(fname);
        }

        /// <summary>
        /// タブの追加
        /// </summary>
        private void AddTab(string fname, string[] lines, Encode.Encoding encode)
        {
            frmDockTab tab = new frmDockTab(this);
            // Text is the full path and identifies the tab everywhere (Tabs, tree, list rows);
            // TabText is only the shown name.
            tab.Text = fname;
            tab.TabText = Path.GetFileName(fname);
            tab.FileEncoding = encode;
            Tabs.Add(tab);
            // Lines are joined with "\n", the same separator GotoReferences splits on.
            tab.Edit.Text = string.Join("\n", lines);
            // 読み込みは更新に数えない
            tab.IsEdited = false;
            tree.AddNode(fname, Asm09icon.Document_16x);
        }

        /// <summary>
        /// ファイルの再読み込み
        /// </summary>
        private void ReloadTab(frmDockTab tab)
        {
            // Reload uses the encoding stored on the tab instead of detecting it again.
            tab.Edit.Text = string.Join("\n", FileUtility.ReadText(tab.Text, tab.FileEncoding));
            tab.IsEdited = false;
            SetTitle();
        }

        /// <summary>
        /// ファイルの保存
        /// </summary>
        private bool SaveTab(frmDockTab tab, string fname)
        {
            try
            {
                // 上書きする前のファイルをバックアップフォルダにコピーする
                if (!Settings.Default.BackupPath.Equals("") && Directory.Exists(Settings.Default.BackupPath) && File.Exists(fname))
                    File.Copy(fname, Path.Combine(Settings.Default.BackupPath, Path.GetFileName(fname)), true);
                // Writes the editor's Lines using the tab's own encoding.
                FileUtility.WriteText(fname, tab.Edit.Lines, tab.FileEncoding);
            }
            catch (Exception err)
            {
                MessageBox.Show(this, err.Message, Asm09msg.SaveFile, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                // Any failure, whether in the backup or the write, is shown and returns false, so
                // SaveAll, CloseTab and ConfirmSaves stop what they were doing.
                return false;
            }
            // 名前が変わった場合
            if (!tab.Text.Equals(fname))
            {
                tree.Rename(tab.Text, fname);
                tab.Text = fname;
                tab.TabText = Path.GetFileName(fname);
                Tabs.CurrentTab = fname;
            }
            tab.IsEdited = false;
            SetTitle();
            SendMessage(Asm09msg.Saved);
            return true;
        }

        /// <summary>
        /// 名前を付けて保存
        /// </summary>
        private bool SaveAs()
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.RestoreDirectory = true;
            dlg.Title = Asm09msg.SaveAs;
            dlg.InitialDirectory = Settings.Default.SourcePath;
            dlg.Filter = SourceFilter;
            dlg.FileName = Path.GetFileName(Tabs.CurrentTab);
            // The dialog's own overwrite prompt is off because the other-tab check below must come
            // before asking.
            dlg.OverwritePrompt = false;
            if (dlg.ShowDialog(this) != DialogResult.OK)
                return false;
            // 他のタブで開いているファイルには保存しない
            if (!dlg.FileName.Equals(Tabs.CurrentTab) && Tabs.Contains(dlg.FileName))
            {
                SendMessage(Asm09msg.TabAlreadyExists);
                return false;
            }
            // The default button is No, so an accidental Enter does not overwrite the file.
            if (File.Exists(dlg.FileName) && MessageBox.Show(this, Asm09msg.ConfirmOverwrite, dlg.FileName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return false;
            return SaveTab(Tabs.Current(), dlg.FileName);
        }

        /// <summary>
        /// すべて保存（無題の文書は除く）
        /// </summary>
        private bool SaveAll()
        {
            foreach (frmDockTab tab in Tabs)
            {
                // Untitled tabs are skipped, and the loop stops at the first failed save, leaving
                // later tabs unsaved and no SavedAll message.
                if (tab.IsEdited && !tab.Text.Equals(Asm09msg.Untitled) && !SaveTab(tab, tab.Text))
                    return false;
            }
            SendMessage(Asm09msg.SavedAll);
            return true;
        }

        /// <summary>
        /// 変更されたファイルの保存確認
        /// </summary>
        /// <returns>続けてよい場合はtrue</returns>
        private bool ConfirmSaves()
        {
            // Tabs.IsEdited covers the whole project, so one question handles every edited tab.
            if (!Tabs.IsEdited)
                return true;
            switch (MessageBox.Show(this, Asm09msg.ConfirmSaves, Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
            {
                case DialogResult.Yes:
                    // Yes returns SaveAll's result, so a failed save cancels the operation that
                    // asked.
                    return SaveAll();
                case DialogResult.No:
                    return true;
                default:
                    // Cancel, or closing the box, stops the caller.
                    return false;
            }
        }

        /// <summary>
        /// 文字列を選択してカーソルを移動する
        /// </summary>
        private void SelectText(int index, int length)
        {
            // Position takes a start and end, so the selection covers index to index+length; the
            // caret goes to the start.
            Tabs.Edit.SelectedIndex = new Position(index, index + length);
            Tabs.Edit.CurrentIndex = index;
            Tabs.Edit.Focus();
        }

        /// <summary>
        /// 検索/置換
        /// </summary>
        /// <param name="forward">検索方向</param>
        /// <param name="isFind">true:検索 false:置換</param>
        /// <returns>見つかればtrue</returns>
        private bool Find(bool forward, bool isFind)
        {
            // An empty search text does nothing and returns false.
            if (tlsFindText.Text.Equals(""))
                return false;
            // 条件が変わった場合はカーソル位置から
            if (!CommonCode.FindString.Equals(tlsFindText.Text) || !CommonCode.Found)
            {
                CommonCode.FindStartIndex = Tabs.Edit.CurrentIndex;
                CommonCode.Found = false;
            }
            // ExecFind reads its options from these static fields, so they must be set before each
            // call.
            CommonCode.FindString = tlsFindText.Text;
            CommonCode.ReplaceString = tlsReplaceText.Text;
            CommonCode.IsCase = tlsCase.Checked;
            CommonCode.IsAllFiles = tlsAllFiles.Checked;
            CommonCode.IsFind = isFind;
            CommonCode.TabIndex = Tabs.Index;
            if (CommonCode.ExecFind(Tabs.Edit, forward))
                return true;

            // すべてのファイル：次のタブから探す
            for (int i = 1; CommonCode.IsAllFiles && i < Tabs.Count(); i++)
            {
                // Wraps around; moving back by adding Count-1 avoids a negative result: with 3
                // tabs, going backward from index 0 gives (0+2)%3 = 2.
                CommonCode.TabIndex = (CommonCode.TabIndex + (forward ? 1 : Tabs.Count() - 1)) % Tabs.Count();
                // ShowTab switches Tabs.Edit to the next tab, which ExecFind then searches.
                ShowTab(Tabs[CommonCode.TabIndex].Text);
                CommonCode.Found = false;
                // Forward searches start at 0 and backward ones at the last character; an empty
                // text gives 0.
                CommonCode.FindStartIndex = forward ? 0 : Math.Max(Tabs.Edit.Text.Length - 1, 0);
                if (CommonCode.ExecFind(Tabs.Edit, forward))
                    return true;
            }
            // When nothing is found, the view is left on the last tab tried.
            return false;
        }

        /// <summary>
        /// すべて置換
        /// </summary>
        /// <returns>置換した数</returns>
        private int ReplaceAll()
        {
            int count = 0;

            if (tlsFindText.Text.Equals(""))
                return 0;
            CommonCode.FindString = tlsFindText.Text;
            CommonCode.ReplaceString = tlsReplaceText.Text;
            CommonCode.IsCase = tlsCase.Checked;
            CommonCode.IsAllFiles = tlsAllFiles.Checked;
            // IsFind false makes each successful ExecFind perform a replacement.
            CommonCode.IsFind = false;
            foreach (frmDockTab tab in Tabs)
            {
                // Unless all files is checked, only the current tab is processed.
                if (tab != Tabs.Current() && !CommonCode.IsAllFiles)
                    continue;
                // Each tab is searched from its start, and the loop counts replacements until
                // ExecFind reports no more.
                CommonCode.FindStartIndex = 0;
                CommonCode.Found = false;
                while (CommonCode.ExecFind(tab.Edit, true))
                    count++;
            }
            SendMessage(string.Format(Asm09msg.WordReplace, count));
            return count;
        }

        /// <summary>
        /// アセンブル後の処理
        /// </summary>
        /// <param name="rc">0:正常 -1:警告 -2:エラー</param>
        private void AfterAssemble(int rc)
        {
            // Warnings (-1) still report a normal end; only -2 counts as an error.
            SendMessage(rc == -2 ? Asm09msg.ErrorOccurred : Asm09msg.NormalEnd);
            // アセンブル後、自動保存を行う
            if (Settings.Default.AutoSave)
                SaveAll();
            // エラー発生時、自動でエラー一覧を表示
            if (rc == -2 && Settings.Default.AutoTabError)
                ShowErrorList();
            // 自動でアセンブルリストを表示する
            if (Settings.Default.AutoAsmList)
                ShowAsmList();
            // モード毎のアセンブル後のスクリプト
            if (rc != -2)
            {
                switch (Mode)
                {
                    case EditMode.MC6809: RunEvent(Settings.Default.EventAsm09); break;
                    case EditMode.OS9: RunEvent(Settings.Default.EventAsmOs9); break;
                    case EditMode.I8080: RunEvent(Settings.Default.EventAsm80A); break;
                    case EditMode.Z80: RunEvent(Settings.Default.EventAsm80R); break;
                }
            }
        }

        /// <summary>
        /// エラー一覧
        /// </summary>
        private void ShowErrorList()
        {
            // 前回の一覧は閉じる
            if (errorList != null && !errorList.IsDisposed)
                errorList.Close();
            // Mode 2 fills the list with errors; the previous error list is closed first, so only
            // one is open at a time.
            errorList = new frmDockList(this, 2);
            errorList.Text = Asm09msg.ErrorList;
            errorList.Show(dockMain, DockState.DockBottom);
        }

        /// <summary>
        /// アセンブルリスト
        /// </summary>
        private DockContent ShowAsmList()
        {
            // Errors are grouped by list-line key so they can be shown under the line they belong
            // to.
            Dictionary<int, List<AsmLib.ErrorInfo>> errors = CommonCode.GetErrorAggregateList(Asm.ErrorInformation);
            DataGridView dgv = new DataGridView();
            DataGridViewCodeColumn cl = new DataGridViewCodeColumn();

            ((DataGridViewCodeCell)cl.CellTemplate).FontSize = TextRenderer.MeasureText("A", Settings.Default.ListFont, new Size(100, 100), TextFormatFlags.NoPadding);
            ((DataGridViewCodeCell)cl.CellTemplate).IsCase = Tabs.IsCase;
            ((DataGridViewCodeCell)cl.CellTemplate).Hilite = "";
            ((DataGridViewCodeCell)cl.CellTemplate).PaintBrush = Tabs.PaintBrush;
            cl.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dgv.Columns.Add(cl);
            dgv.Dock = DockStyle.Fill;
            dgv.ReadOnly = true;
            dgv.AllowUserToAddRows = false;
            dgv.RowHeadersVisible = false;
            dgv.ColumnHeadersVisible = false;
            dgv.CellBorderStyle = DataGridViewCellBorderStyle.None;
            dgv.BackgroundColor = SystemColors.Window;
            dgv.DefaultCellStyle.Font = Settings.Default.ListFont;

            // Each entry's key is the line key used to look up the grouped errors.
            foreach (KeyValuePair<int, string> line in Asm.AssembleList)
            {
                // マクロ展開行（アドレスの後ろに+）はマクロ命令のソースを表示する時だけ
                if (Settings.Default.SwAsmList && (Settings.Default.SwMacro || !Regex.IsMatch(Regex.Replace(line.Value, "[\x00-\x1F]", ""), @"^\d+\s+[0-9A-F]{4}\+")))
                    dgv.Rows.Add(line.Value);
                // 行に付いたエラー・警告・メッセージ
                if (errors.ContainsKey(line.Key))
                {
                    foreach (AsmLib.ErrorInfo err in errors[line.Key])
                    {
                        // Errors and warnings are wrapped in colour markers and end with
                        // COLOR.Fore to reset the colour; plain messages are left uncoloured.
                        if (err.Type == -2 && Settings.Default.SwError)
                            dgv.Rows.Add(COLOR.Error + Asm09msg.Error + ": " + err.Message + COLOR.Fore);
                        else if (err.Type == -1 && Settings.Default.SwWarning)
                            dgv.Rows.Add(COLOR.Warning + Asm09msg.Warning + ": " + err.Message + COLOR.Fore);
                        else if (err.Type == 0 && Settings.Default.SwMessage)
                            dgv.Rows.Add(Asm09msg.Message + ": " + err.Message);
                    }
                }
            }
            // シンボルの表示（1:名前順 2:アドレス順）
            if (Settings.Default.SwLabel > 0)
            {
                dgv.Rows.Add(Asm09msg.Symbols);
                // A value of 1 sorts by name, and any other positive value sorts by address.
                foreach (KeyValuePair<string, int> label in Settings.Default.SwLabel == 1 ? Asm.LabelInformation.OrderBy(kvp => kvp.Key) : Asm.LabelInformation.OrderBy(kvp => kvp.Value))
                {
                    // The name is padded to the assembler's label width so the addresses line up.
                    dgv.Rows.Add(COLOR.Label + label.Key.PadRight(Asm.LabelWidth) + COLOR.Fore + " " + COLOR.Addr + CommonCode.HEX(label.Value, Asm) + COLOR.Fore);
                }
            }

            // A new view is opened on each call; it is titled after the source file with a .lst
            // extension.
            DockContent view = new DockContent();
            view.Text = Path.GetFileNameWithoutExtension(Asm.SourceName) + ".lst";
            view.Controls.Add(dgv);
            view.Show(dockMain, DockState.Document);
            return view;
        }

        /// <summary>
        /// イベントスクリプトの実行
        /// .evs：1行ずつマクロを置き換え、マクロ命令を実行し、それ以外の行はコマンドとして実行する
        /// .bat/.exe：ソースファイル名を引数に起動する
        /// </summary>
        private void RunEvent(string script)
        {
            // A blank script setting is the way to have no script.
            if (script.Trim().Equals(""))
                return;
            if (!File.Exists(script))
            {
                SendMessage(string.Format(Asm09msg.WarningExist, script));
                return;
            }
            // Files that are not .evs are started with the current tab's path in quotes as their
            // argument.
            if (!Path.GetExtension(script).ToLower().Equals(".evs"))
            {
                try
                {
                    Process.Start(script, "\"" + Tabs.CurrentTab + "\"");
                }
                catch (Exception err)
                {
                    // 起動できない場合はステータスバーに表示する
                    SendMessage(err.Message);
                }
                // Scripts that are not .evs end here after starting once.
                return;
            }

            Encode.Encoding encode;
            foreach (string line in FileUtility.ReadTextEncode(script, out encode))
            {
                // The lines are trimmed and the placeholders replaced in order: source folder,
                // base name and extension, start, end and entry addresses from the last assembly,
                // current date and time, and backup folder.
                string cmd = line.Trim()
                    .Replace(Asm09msg.MacroSourceDir, Path.GetDirectoryName(Path.GetFullPath(Tabs.CurrentTab)))
                    .Replace(Asm09msg.MacroSourceFile, Path.GetFileNameWithoutExtension(Tabs.CurrentTab))
                    .Replace(Asm09msg.MacroSourceExt, Path.GetExtension(Tabs.CurrentTab))
                    .Replace(Asm09msg.MacroStart, CommonCode.HEX(Asm.StartAddr, Asm))
                    .Replace(Asm09msg.MacroEnd, CommonCode.HEX(Asm.EndAddr, Asm))
                    .Replace(Asm09msg.MacroEntry, CommonCode.HEX(Asm.EntryAddr, Asm))
                    .Replace(Asm09msg.MacroDate, DateTime.Now.ToString("yyyy/MM/dd"))
                    .Replace(Asm09msg.MacroTime, DateTime.Now.ToString("HH:mm:ss"))
                    .Replace(Asm09msg.MacroBackupDir, Settings.Default.BackupPath);

                // Lines that are blank after substitution are skipped.
                if (cmd.Equals(""))
                    continue;
                if (cmd.StartsWith(CommonCode.Macro[14]))
                {
                    // $(Abort)：以降を実行しない
                    SendMessage(Asm09msg.MacroAbort);
                    break;
                }
                // Save object and status-bar lines run inside the editor; any other line that
                // still starts with "$(" is ignored.
                if (cmd.StartsWith(Asm09msg.MacroSaveObject))
                    CommonCode.SaveObject(Asm);
                else if (cmd.StartsWith(Asm09msg.MacroStatusBar))
                    SendMessage(cmd.Substring(Asm09msg.MacroStatusBar.Length).Trim());
                else if (!cmd.StartsWith("$("))
                {
                    try
                    {
                        // Unix runs the line through /bin/sh, Windows through cmd.exe
                        bool unix = Environment.OSVersion.Platform == PlatformID.Unix;
                        // On Unix each ' becomes '\'' inside single quotes, so echo 'a' is passed
                        // as -c 'echo '\''a'\'''. No window is shown, and WaitForExit keeps the
                        // commands in sequence.
                        Process.Start(new ProcessStartInfo(unix ? "/bin/sh" : "cmd.exe", unix ? "-c '" + cmd.Replace("'", "'\\''") + "'" : "/c " + cmd) { UseShellExecute = false, CreateNoWindow = true }).WaitForExit();
                    }
                    catch (Exception err)
                    {
                        // 実行できない場合はステータスバーに表示して以降を実行しない
                        SendMessage(err.Message);
                        // The first command that fails to start stops the rest of the script.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// リンク（Z80リロケータブル）
        /// </summary>
        /// <param name="files">リロケータブルファイル</param>
        /// <param name="fname">出力ファイル</param>
        /// <param name="type">1:Sフォーマット 2:インテルHEX 3:バイナリ</param>
        private int Link(string[] files, string fname, int type)
        {
            // The flag selects Z80, the only mode that links, and this linker is separate from
            // Asm, so linking leaves the last assembly intact.
            Asm80Lib asm = new Asm80Lib(true);
            byte[] bin;
            string name;
            Asm80Lib.Segment segment;
            int start, end;

            asm.IsCase = Settings.Default.IsCase80;
            // Any earlier link input is cleared before the files are added.
            asm.ClearLink();
            foreach (string file in files)
            {
                // AddLink reports each file's name, segment and address range, which are shown one
                // by one as they are added.
                asm.AddLink(File.ReadAllBytes(file), out name, out segment, out start, out end);
                SendMessage($"{Asm09msg.Segment}:{segment} {Asm09msg.Start}:{CommonCode.HEX(start, asm)} {Asm09msg.End}:{CommonCode.HEX(end, asm)} ({name})");
            }
            // LinkStartAddr from the settings is the base address for the link.
            int rc = asm.Link(out bin, Settings.Default.LinkStartAddr);
            // On an error (-2), no output file is written.
            if (rc == -2)
            {
                SendMessage(Asm09msg.ErrorOccurred);
                return rc;
            }
            // The type comes from the save dialog's filter index; 1 and any unknown value produce
            // an S-record file.
            switch (type)
            {
                case 2:
                    FileUtility.WriteIntelHex(fname, bin, asm.StartAddr, asm.EntryAddr);
                    break;
                case 3:
                    File.WriteAllBytes(fname, bin);
                    break;
                default:
                    // The output file name is passed twice, the second time as the S-record's name
                    // argument.
                    FileUtility.WriteMotorolaS(fname, bin, asm.StartAddr, asm.EntryAddr, fname);
                    break;
            }
            SendMessage($"{Asm09msg.Start}:{CommonCode.HEX(asm.StartAddr, asm)} {Asm09msg.End}:{CommonCode.HEX(asm.EndAddr, asm)} {Asm09msg.Entry}:{CommonCode.HEX(asm.EntryAddr, asm)}");
            // A warning result (-1) is returned after the file has been written.
            return rc;
        }

        /// <summary>
        /// 8080ソースをZ80ソースに変換して保存する
        /// </summary>
        private void ConvertZ80(string fname)
        {
            // false selects 8080, the syntax of the source being converted.
            Asm80Lib asm = new Asm80Lib(false);
            asm.IsCase = Settings.Default.IsCase80;
            // The converted lines are written with the current tab's encoding; the open tab itself
            // is not changed.
            FileUtility.WriteText(fname, asm.Convert80toZ(Tabs.Edit.Lines), Tabs.Current().FileEncoding);
            SendMessage(Asm09msg.Saved);
        }
        #endregion
    }
}
