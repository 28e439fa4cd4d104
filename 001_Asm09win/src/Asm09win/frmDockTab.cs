/*
 * Hosts one code editor in a dockable tab and relays its events to the main form. Cursor moves
 * update the line and column display, the Insert key toggles overwrite and reports it, and the
 * first text change sets IsEdited and marks the title. Undo and redo enablement is forwarded only
 * when it changes. Selection changes enable or disable the edit and navigation items in both the
 * main menu and this tab's context menu. Closing the tab hides it rather than disposing it.
 */
using System;
using System.Windows.Forms;
using Common;
using WeifenLuo.WinFormsUI.Docking;

namespace Asm09win
{
    public partial class frmDockTab : DockContent
    {
        public bool IsEdited { get; set; }
        /// <summary>
        /// Defaults to Shift-JIS until the caller assigns another encoding.
        /// </summary>
        public Encode.Encoding FileEncoding { get; set; } = Encode.Encoding.SJIS;
        private frmMain main;
        /// <summary>
        /// Last undo and redo states sent to the main form, so it is notified only when one of them
        /// flips.
        /// </summary>
        private bool canundo, canredo;

        /// <summary>
        /// 編集フォーム
        /// </summary>
        public frmDockTab(frmMain main)
        {
            InitializeComponent();

            HideOnClose = true;
            this.main = main;
        }

        /// <summary>
        /// ビューのプロパティ
        /// </summary>
        protected override string GetPersistString()
        {
            // The tab text is the string saved with the dock layout for this view.
            return TabText;
        }

        /// <summary>
        /// 起動時処理
        /// </summary>
        private void frmDockTab_Load(object sender, EventArgs e)
        {
            // The tab starts with no selection, so the selection-dependent items begin disabled.
            EditMenuOnOff(false);
        }

        /// <summary>
        /// コードエディタ
        /// </summary>
        public CodeEditor Edit
        {
            get
            {
                return txtMain;
            }
            set
            {
                txtMain = value;
            }
        }

        /// <summary>
        /// タブ：アクティブ
        /// </summary>
        private void frmDockTab_Enter(object sender, EventArgs e)
        {
            txtMain.ShowCursor = true;
            txtMain.Invalidate();
            // The editor's zero-based cursor coordinates are shifted to one-based for the status
            // display.
            main.PrintLine(txtMain.CursorPoint.X + 1, txtMain.CursorPoint.Y + 1);
        }

        /// <summary>
        /// タブ：非アクティブ
        /// </summary>
        private void frmDockTab_Leave(object sender, EventArgs e)
        {
            txtMain.ShowCursor = false;
        }

        /// <summary>
        /// 切り取り
        /// </summary>
        private void ctxCut_Click(object sender, EventArgs e)
        {
            txtMain.CutKey();
        }

        /// <summary>
        /// コピー
        /// </summary>
        private void ctxCopy_Click(object sender, EventArgs e)
        {
            txtMain.CopyKey();
            // After a copy, the main form re-checks whether paste should be enabled.
            main.PasteMenuOnOff();
        }

        /// <summary>
        /// 貼り付け
        /// </summary>
        private void ctxPaste_Click(object sender, EventArgs e)
        {
            txtMain.PasteKey();
        }

        /// <summary>
        /// 削除
        /// </summary>
        private void ctxDel_Click(object sender, EventArgs e)
        {
            txtMain.DelKey();
        }

        /// <summary>
        /// 定義位置へ
        /// </summary>
        private void ctxGoDef_Click(object sender, EventArgs e)
        {
            main.GotoDefinition();
        }

        /// <summary>
        /// 参照一覧
        /// </summary>
        private void ctxFindRef_Click(object sender, EventArgs e)
        {
            main.FindReferences();
        }

        /// <summary>
        /// ブックマーク一覧
        /// </summary>
        private void ctxBookmarkList_Click(object sender, EventArgs e)
        {
            main.ShowBookmarkList();
        }

        /// <summary>
        /// 現在値
        /// </summary>
        private void ctxGoCaret_Click(object sender, EventArgs e)
        {
            // Writes the main form's current editor index back to itself, which is not necessarily
            // this tab's editor. Any visible effect comes from the CurrentIndex setter.
            main.Tabs.Edit.CurrentIndex = main.Tabs.Edit.CurrentIndex;
        }

        /// <summary>
        /// カーソル移動
        /// </summary>
        private void txtMain_CursorMove(object sender, CodeEditor.CursorEventArgs e)
        {
            main.PrintLine(e.Column + 1, e.Y + 1);
        }

        /// <summary>
        /// キー入力
        /// </summary>
        private void txtMain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Insert)
            {
                txtMain.IsInsert = !txtMain.IsInsert;
                main.PrintInput(txtMain.IsInsert ? Asm09msg.Insert : Asm09msg.Overwrite);
            }
        }

        /// <summary>
        /// 文字更新：更新済み
        /// </summary>
        private void txtMain_TextChanged(object sender, CodeEditor.TextEventArgs e)
        {
            // The flag keeps the "updated" suffix from being added to the main title more than
            // once; the title shows only the current tab's state.
            if (!IsEdited)
            {
                IsEdited = true;
                if (main.Tabs.Current() == this)
                    main.Text = main.Text + " (" + Asm09msg.Updated + ")";
            }

            // The fields are assigned inside the call, so the next text change notifies again only
            // if either state differs.
            if (txtMain.CanUndo != canundo || txtMain.CanRedo != canredo)
            {
                main.UndoRedoOnOff(canundo = txtMain.CanUndo, canredo = txtMain.CanRedo);
            }
        }

        /// <summary>
        /// 範囲選択
        /// </summary>
        private void txtMain_SelectionChanged(object sender, CodeEditor.SelectionEventArgs e)
        {
            main.EditMenuOnOff(e.Selecting);
            // The same selection state drives both the main form's menu and this tab's context
            // menu.
            EditMenuOnOff(e.Selecting);
        }

        /// <summary>
        /// 貼り付け：有無
        /// </summary>
        public bool EnabledPaste
        {
            // Set-only property; the main form uses it to toggle this tab's Paste item.
            set
            {
                ctxPaste.Enabled = value;
            }
        }

        /// <summary>
        /// 編集関連メニューの活性化
        /// </summary>
        private void EditMenuOnOff(bool selecting)
        {
            if (selecting)
            {
                ctxCut.Enabled = true;
                ctxCopy.Enabled = true;
                ctxDel.Enabled = true;
                ctxGoDef.Enabled = true;
                ctxFindRef.Enabled = true;
            }
            else
            {
                ctxCut.Enabled = false;
                ctxCopy.Enabled = false;
                ctxDel.Enabled = false;
                ctxGoDef.Enabled = false;
                ctxFindRef.Enabled = false;
            }
        }
    }
}
