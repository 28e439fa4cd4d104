/*
 * Shows a byte image as a paged hex dump inside a picture box and lets the user select, search,
 * edit, delete and save those bytes. Each page covers 256 bytes in 21 text lines. BuildDump turns
 * a range of the buffer into text lines. PicDump_Paint builds only the pages around the scroll
 * position into a cached bitmap, then draws the selection and cursor over it, and TryGetAddr maps
 * mouse positions back to addresses by parsing those same lines. The scroll bar value counts text
 * lines across the whole dump, so GetHeaderY, GetCurrectPoint and GetListLength all rely on the
 * 21-line page. The selection starts at the smaller of curAddr and selectStartAddr and spans bytes
 * bytes; edits change obj here and are handed to the main window through UpdateBinary when Enter
 * ends edit mode.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Media;
using DasmLibrary;
using Common;

namespace Dasm09win
{
    /// <summary>
    /// バイナリダンプダイアログクラスです。
    /// </summary>
    public partial class frmDumpDialog : Form
    {
        /// <summary>
        /// Column layout the hit tests and highlights depend on: a 4-character address plus 2
        /// spaces, 16 three-character hex columns from column 6, "Sum" plus 2 spaces at column 54,
        /// and the 16 character columns from column 59.
        /// </summary>
        private const string Header =
            "ADDR  +0 +1 +2 +3 +4 +5 +6 +7 +8 +9 +A +B +C +D +E +F Sum  0123456789ABCDEF";
        private Font font;
        /// <summary>
        /// Text lines of the pages last built, starting with the header of the page that holds the
        /// top visible line, so a screen row plus scrlDump.Value % 21 indexes into it.
        /// </summary>
        private string[] list;
        /// <summary>
        /// Image bytes, with index 0 at address startAddr; inserts and deletes resize it in place.
        /// </summary>
        private byte[] obj = new byte[0];
        private int startAddr;
        private int entryAddr;
        /// <summary>
        /// Cursor address; together with selectStartAddr it bounds the selection, whichever of the
        /// two is smaller being its first byte.
        /// </summary>
        private int curAddr;
        /// <summary>
        /// Last address typed into the address dialog, offered again as its default; it is kept
        /// even when it lies outside the image.
        /// </summary>
        private int moveToAddr;
        /// <summary>
        /// Number of selected bytes; 0 means nothing is selected and disables defining a work area
        /// or entering edit mode.
        /// </summary>
        private int bytes;
        private int selectStartAddr;
        /// <summary>
        /// Width and height of one character cell in pixels; every column and row position is a
        /// multiple of these.
        /// </summary>
        private int sx;
        private int sy;
        /// <summary>
        /// Scroll value the cached bitmap was built for; -1 matches no scroll value, so the next
        /// paint rebuilds the pages.
        /// </summary>
        private int reset = -1;
        private bool isEdit;
        /// <summary>
        /// True during the hidden half of the cursor blink, when the selection overlay is not
        /// drawn.
        /// </summary>
        private bool isBlink;
        /// <summary>
        /// True when the next hex digit goes into the high nibble of the cursor byte, false when it
        /// completes the low nibble.
        /// </summary>
        private bool isIns = true;
        private bool isUpper = true;
        /// <summary>
        /// Set by each left press to whether it landed on a byte; dragging and Shift with the arrow
        /// keys extend the selection only while it is true.
        /// </summary>
        private bool isStart;
        private Bitmap bmp;
        private SoundPlayer player = new SoundPlayer();
        private frmMain main;
        private frmFindDialog findDlg;
        private Find find;
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="form"></param>
        /// <param name="bin"></param>
        /// <param name="start"></param>
        /// <param name="entry"></param>
        /// <param name="current"></param>
        /// <param name="bytes"></param>
        public frmDumpDialog(frmMain form, byte[] bin, int start, int entry, int current, int bytes)
        {
            InitializeComponent();
            main = form;
            obj = bin;
            startAddr = start;
            entryAddr = entry;
            this.bytes = bytes;
            // A cursor outside the image falls back to the first byte; for example start 0x1000
            // with 0x200 bytes accepts 0x1000 to 0x11FF.
            curAddr = selectStartAddr = moveToAddr = (current >= start && current < start + bin.Length) ? current : start;
            // Starts with an empty pattern, so Find Next or Find Previous before a search has been
            // set up finds nothing.
            find = new Find(SearchBinary, "", 0);

            // イベントハンドラの登録
            this.MouseWheel += new MouseEventHandler(frmDumpDialog_MouseWheel);

            // バイナリダンププリント用文字セットの設定
            font = Dasm09win.Properties.Settings.Default.DumpFont;
            // This small bitmap only supplies a Graphics for measuring; it stays in bmp until the
            // first paint replaces it and disposes it.
            bmp = new Bitmap(100, 100);
            Graphics g = Graphics.FromImage(bmp);
            // The size of one "A" without padding is used as the cell for every character, so the
            // font is expected to be fixed width.
            Size size = TextRenderer.MeasureText(g, "A", font, new Size(100, 100),
                TextFormatFlags.NoPadding);
            sx = size.Width;
            sy = size.Height;
            g.Dispose();

            this.Size = Dasm09win.Properties.Settings.Default.DumpSize;
        }
        /// <summary>
        /// ロードイベントです。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">包含情報</param>
        private void FrmDumpDialog_Load(object sender, EventArgs e)
        {
            // KeyPreview lets the form's key handlers see keystrokes even while the picture box or
            // scroll bar has the focus.
            this.KeyPreview = true;
            mnuEditDel.Enabled = false;
            // The scroll bar is only needed when the dump has more lines than fit in the picture
            // box.
            scrlDump.Enabled = picDump.Height < GetListLength() * sy;
            scrlDump.Maximum = GetListLength() - 1;
            scrlDump.LargeChange = picDump.Height / sy;
            // Scrolls to the header line of the page holding the cursor; an offset of 0x234 is
            // page 2, so the value is 42.
            scrlDump.Value = (curAddr - startAddr) / 256 * 21;
        }
        private void FrmDumpDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only the restored size is saved, so a minimized or maximized window does not
            // overwrite the stored size.
            if (this.WindowState == FormWindowState.Normal)
            {
                Dasm09win.Properties.Settings.Default["DumpSize"] = new Size(this.Width, this.Height);
                Dasm09win.Properties.Settings.Default.Save();
            }
        }
        /// <summary>
        /// ファイル 保存 ダンプリストの項目をクリックしたときの処理です。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">包含情報</param>
        private void MnuFileSaveList_Click(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.RestoreDirectory = true;
                dlg.Filter = string.Format("{0} (*.txt)|*.txt|{1} (*.*)|*.*",
                    DasmMsg.TextFiles, DasmMsg.AllFiles);
                dlg.FilterIndex = 1;
                dlg.ShowHelp = true;
                if (dlg.ShowDialog().Equals(DialogResult.OK))
                {
                    // The whole buffer is built, not just the visible pages. list is overwritten
                    // here, so reset makes the next paint rebuild the visible pages for hit tests.
                    list = BuildDump(0, obj.Length);
                    FileUtility.WriteText(dlg.FileName, list, Common.Encode.Encoding.SJIS);
                    reset = -1;
                }
            }
            catch (Exception msg)
            {
                MessageBox.Show(this, msg.Message, DasmMsg.SaveDump,
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }
        /// <summary>
        /// ファイル 保存 バイナリの項目をクリックしたときの処理です。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">包含情報</param>
        private void MnuFileSaveBin_Click(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.RestoreDirectory = true;
                dlg.Filter = CommonCode.GetFileFilter();
                dlg.FilterIndex = 1;
                dlg.ShowHelp = true;
                if (dlg.ShowDialog().Equals(DialogResult.OK))
                {
                    // Filter 2 writes Motorola S-records and filter 3 Intel HEX, both with the
                    // start and entry addresses; any other filter writes the raw bytes.
                    switch (dlg.FilterIndex)
                    {
                        case 2:
                            FileUtility.WriteMotorolaS(dlg.FileName, obj, startAddr, entryAddr, dlg.FileName);
                            break;
                        case 3:
                            FileUtility.WriteIntelHex(dlg.FileName, obj, startAddr, entryAddr);
                            break;
                        default:
                            File.WriteAllBytes(dlg.FileName, obj);
                            break;
                    }
                }
            }
            catch (Exception msg)
            {
                MessageBox.Show(this, msg.Message, DasmMsg.SaveBinary,
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }
        /// <summary>
        /// ファイル 終了 項目をクリックしたときの処理です。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">包含情報</param>
        private void MnuFileClose_Click(object sender, EventArgs e)
        {
            // The form is disposed right after closing, so a new dialog has to be created to show
            // the dump again.
            Close();
            Dispose();
        }
        /// <summary>
        /// 編集 ワーク領域設定 項目をクリックしたときの処理です。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">包含情報</param>
        private void mnuEditWork_Click(object sender, EventArgs e)
        {
            // The work area starts at the lower end of the selection and covers bytes bytes. A
            // string area with Auto false is stored on a new or existing entry.
            int addr = (curAddr < selectStartAddr) ? curAddr : selectStartAddr;
            // With no selection nothing is defined and the main window is left unchanged.
            if (bytes > 0)
            {
                if (main.WorkTable.ContainsKey(addr))
                {
                    main.WorkTable[addr].Type = (int)DasmLibrary.DasmLib.DataType.String;
                    main.WorkTable[addr].Bytes = bytes;
                    main.WorkTable[addr].Auto = false;
                }
                else
                {
                    main.WorkTable.Add(addr, new DasmLibrary.DasmLib.Work((int)DasmLibrary.DasmLib.DataType.String, bytes, false));
                }
                // As with the main window's work dialog, the definition file now has changes to save.
                main.IsUpdDef = true;
                // The main window gets the current buffer, including any local edits, with the
                // start of the new work area as the position.
                main.UpdateBinary(obj, addr);
                this.Focus();
            }
        }
        /// <summary>
        /// 編集 ワーク領域設定 項目をクリックしたときの処理です。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">包含情報</param>
        private void mnuDefineWork_Click(object sender, EventArgs e)
        {
            mnuEditWork_Click(sender, e);
        }
        /// <summary>
        /// 編集 表示テーブルに貼り付け 項目をクリックしたときの処理です。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">包含情報</param>
        private void mnuEditPasteCalc_Click(object sender, EventArgs e)
        {
            string b = "";
            // The selection is read from its lower end; with bytes 0 only "$" is pasted.
            int idx = (curAddr < selectStartAddr) ? curAddr : selectStartAddr;
            // At most the first four selected bytes are joined in memory order, so bytes 12 34 56
            // become "$123456".
            for (int i = 0; i < bytes && i < 4; i++)
            {
                b += obj[idx - startAddr + i].ToString("X2");
            }
            main.CalcPaste("$" + b);
        }
        /// <summary>
        /// 編集 表示テーブルに貼り付け 項目をクリックしたときの処理です。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">包含情報</param>
        private void ctxPasteCalc_Click(object sender, EventArgs e)
        {
            mnuEditPasteCalc_Click(sender, e);
        }
        /// <summary>
        /// 編集 編集モード 項目をクリックしたときの処理です。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">包含情報</param>
        private void mnuEditMode_Click(object sender, EventArgs e)
        {
            if (bytes > 0)
            {
                isEdit = true;
                tmrCursor.Enabled = true;
                isUpper = true;
                mnuEditDel.Enabled = true;
                // Under Mono the keys go to the control that has the focus, which may still be the
                // listing; the dump takes it here, and KeyPreview hands the keys to the form.
                picDump.Focus();
            }
            else
            {
                stsMessage.Text = DasmMsg.SelectValus;
            }
        }
        /// <summary>
        /// 編集ボタンをクリックしたときの処理です。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">包含情報</param>
        private void tlsEdit_Click(object sender, EventArgs e)
        {
            mnuEditMode_Click(sender, e);
        }
        /// <summary>
        /// 編集 削除 項目をクリックしたときの処理です。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">包含情報</param>
        private void mnuEditDel_Click(object sender, EventArgs e)
        {
            Delete();
        }
        /// <summary>
        /// 検索 検索 項目をクリックしたときの処理です。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">包含情報</param>
        private void mnuSearchFind_Click(object sender, EventArgs e)
        {
            // Only one search dialog is open at a time; while it exists this does nothing, and
            // Find Next and Find Previous keep using its pattern.
            if (findDlg == null || findDlg.IsDisposed)
            {
                int idx = (curAddr < selectStartAddr) ? curAddr : selectStartAddr;
                string hexText = "";
                for (int i = 0; i < bytes; i++)
                {
                    // The selected bytes become the initial pattern as spaced hex pairs, such as
                    // "12 34 ".
                    hexText += obj[idx - startAddr + i].ToString("X2") + " ";
                }
                // With a selection the start index is one past its first byte, so a forward search
                // skips the match that is already selected.
                find = new Find(SearchBinary, hexText, idx - startAddr + ((bytes > 0) ? 1 : 0));
                findDlg = new frmFindDialog(find);
                // The dialog is placed above and to the left of the mouse pointer, clamped so it
                // never starts at a negative screen position.
                findDlg.Top = ((Cursor.Position.Y - findDlg.Height) > 0)
                    ? (Cursor.Position.Y - findDlg.Height) : 0;
                findDlg.Left = ((Cursor.Position.X - findDlg.Width) > 0)
                    ? (Cursor.Position.X - findDlg.Width) : 0;
                findDlg.Show(this);
            }
        }
        /// <summary>
        /// 検索ボタンをクリックしたときの処理です。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">包含情報</param>
        private void tlsFind_Click(object sender, EventArgs e)
        {
            mnuSearchFind_Click(sender, e);
        }
        /// <summary>
        /// コンテキスト 検索 項目をクリックしたときの処理です。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">包含情報</param>
        private void ctxFind_Click(object sender, EventArgs e)
        {
            mnuSearchFind_Click(sender, e);
        }
        /// <summary>
        /// 検索 前を検索 項目をクリックしたときの処理です。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">包含情報</param>
        private void mnuSearchFindPrev_Click(object sender, EventArgs e)
        {
            // find was created with SearchBinary as its delegate; false asks for a backward
            // search.
            find.Search(false);
        }
        /// <summary>
        /// 前を検索ボタンをクリックしたときの処理です。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">包含情報</param>
        private void tlsFindPrev_Click(object sender, EventArgs e)
        {
            mnuSearchFindPrev_Click(sender, e);
        }
        /// <summary>
        /// 検索 次を検索 項目をクリックしたときの処理です。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">包含情報</param>
        private void mnuSearchFindNext_Click(object sender, EventArgs e)
        {
            find.Search(true);
        }
        /// <summary>
        /// 次を検索ボタンをクリックしたときの処理です。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">包含情報</param>
        private void tlsFindNext_Click(object sender, EventArgs e)
        {
            mnuSearchFindNext_Click(sender, e);
        }
        /// <summary>
        /// バイナリ配列を探索する関数です。
        /// Find型デリゲートのターゲットメソッドとなります。
        /// </summary>
        /// <param name="next">前方探索の場合はtrue、後方探索の場合はfalse</param>
        /// <returns></returns>
        private bool SearchBinary(bool next)
        {
            // Compares the pattern at each buffer offset in turn and selects the first match in
            // the requested direction.
            bool flag = false;
            byte[] target = find.TargetBytes;
            // An empty pattern finds nothing and leaves the selection as it is.
            if (target.Length == 0)
            {
                return false;
            }
            if (next)
            {
                // The last start that fits is obj.Length - target.Length; with 100 bytes and a
                // 3-byte pattern the forward scan stops at 97.
                for (int i = find.StartIndex; i <= obj.Length - target.Length; i++)
                {
                    if (IsArrayEqual(target, obj, i))
                    {
                        flag = true;
                        find.StartIndex = i;
                        break;
                    }
                }
            }
            else
            {
                // A backward scan starts at StartIndex itself, or where the pattern last fits in obj.
                for (int i = Math.Min(find.StartIndex, obj.Length - target.Length); i >= 0; i--)
                {
                    if (IsArrayEqual(target, obj, i))
                    {
                        flag = true;
                        find.StartIndex = i;
                        break;
                    }
                }
            }
            if (flag)
            {
                // A hit selects exactly the matched bytes and scrolls to the page that holds them.
                this.curAddr = this.selectStartAddr = find.StartIndex + startAddr;
                this.bytes = target.Length;
                MoveToCurrent();
            }
            else
            {
                // A miss clears the selection so the status line no longer shows a range.
                this.bytes = 0;
                picDump.Invalidate();
            }
            return flag;
        }
        /// <summary>
        /// The caller keeps idx + a.Length within b, so no bound check is made here.
        /// </summary>
        private bool IsArrayEqual(byte[] a, byte[] b, int idx)
        {
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[idx + i])
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 検索 先頭を表示 項目をクリックしたときの処理です。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">包含情報</param>
        private void mnuSearchMoveTop_Click(object sender, EventArgs e)
        {
            // Selects the first byte and scrolls its page to the top.
            curAddr = selectStartAddr = this.startAddr;
            this.bytes = 1;
            MoveToCurrent();
        }
        /// <summary>
        /// 検索 最終を表示 項目をクリックしたときの処理です。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">包含情報</param>
        private void mnuSearchMoveEnd_Click(object sender, EventArgs e)
        {
            // Selects the last byte of the image and scrolls its page to the top.
            curAddr = selectStartAddr = this.startAddr + obj.Length - 1;
            this.bytes = 1;
            MoveToCurrent();
        }
        /// <summary>
        /// 検索 アドレスを指定 項目をクリックしたときの処理です。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">包含情報</param>
        private void mnuSearchMoveAddr_Click(object sender, EventArgs e)
        {
            // The dialog opens with the address last entered, not the cursor address.
            frmAddrDialog dlg = new frmAddrDialog(moveToAddr);
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                moveToAddr = dlg.Addr;
                // As in the listing, an address outside the image goes to the nearest end of it.
                curAddr = selectStartAddr = Math.Min(Math.Max(dlg.Addr, startAddr), startAddr + obj.Length - 1);
                this.bytes = 1;
                MoveToCurrent();
            }
        }
        /// <summary>
        /// 検索アドレスを指定ボタンをクリックしたときの処理です。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">包含情報</param>
        private void tlsMoveAddr_Click(object sender, EventArgs e)
        {
            mnuSearchMoveAddr_Click(sender, e);
        }
        /// <summary>
        /// コンテキスト 検索アドレスを指定 項目をクリックしたときの処理です。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">包含情報</param>
        private void ctxMoveAddr_Click(object sender, EventArgs e)
        {
            mnuSearchMoveAddr_Click(sender, e);
        }
        /// <summary>
        /// 検索 リスト位置へ移動 項目をクリックしたときの処理です。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">包含情報</param>
        private void mnuSearchLink_Click(object sender, EventArgs e)
        {
            // Hands the buffer and cursor address to the main window, including bytes changed here
            // but not yet committed with Enter.
            main.UpdateBinary(obj, curAddr);
            this.Focus();
        }
        /// <summary>
        /// 追従ボタンをクリックしたときの処理です。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">包含情報</param>
        private void tlsLink_Click(object sender, EventArgs e)
        {
            mnuSearchLink_Click(sender, e);
        }
        /// <summary>
        /// 検索 リスト位置へ移動 項目をクリックしたときの処理です。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">包含情報</param>
        private void ctxMoveList_Click(object sender, EventArgs e)
        {
            mnuSearchLink_Click(sender, e);
        }
        private void PicDump_Paint(object sender, PaintEventArgs e)
        {
            // The text and bitmap are rebuilt only when the scroll value changed or reset was
            // cleared; blink and selection repaints reuse the cached bitmap.
            if (reset != scrlDump.Value)
            {
                Bitmap temp = bmp;
                bmp = new Bitmap(picDump.Width, picDump.Height);
                // Builds from the start of the top visible page through one page past the bottom
                // row; for value 40 and 30 rows that is offsets 256 to 1024.
                int a = scrlDump.Value / 21 * 256;
                int b = ((scrlDump.Value + picDump.Height / sy) / 21 + 1) * 256;
                list = BuildDump(a, b);
                PrintList(Graphics.FromImage(bmp));
                reset = scrlDump.Value;
                temp.Dispose();
            }
            e.Graphics.DrawImage(bmp, 0, 0);

            // The overlays below are translucent fills over the cached text: the address of the
            // row holding the selection start, then the column headers of the cursor's page.
            int idx = (curAddr < selectStartAddr) ? curAddr : selectStartAddr;
            Point p = GetCurrectPoint(idx);
            // 行の反転
            RectangleF r = new RectangleF(2, p.Y * sy, sx * 4, sy);
            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(64, 0, 0, 255)), Rectangle.Round(r));
            // Marks the cursor's column in the hex part and in the character part of the page
            // header.
            r = new RectangleF((p.X * 3 + 6) * sx + 2, GetHeaderY(curAddr) * sy, sx * 2, sy);
            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(64, 0, 0, 255)), Rectangle.Round(r));
            r = new RectangleF((p.X + 59) * sx + 2, GetHeaderY(curAddr) * sy, sx, sy);
            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(64, 0, 0, 255)), Rectangle.Round(r));
            // カーソルの反転
            if (!isBlink)
            {
                // Red marks the selection in edit mode and green outside it.
                Color color = (isEdit) ? Color.FromArgb(64, 255, 0, 0) : Color.FromArgb(64, 0, 255, 0);
                for (int i = 0; i < bytes; i++)
                {
                    p = GetCurrectPoint(idx + i);
                    // While the low nibble is pending only its single digit is highlighted, one
                    // cell to the right.
                    r = new RectangleF((p.X * 3 + 6 + ((isUpper) ? 0 : 1)) * sx + 2, p.Y * sy, sx * ((isUpper) ? 2 : 1), sy);
                    e.Graphics.FillRectangle(new SolidBrush(color), Rectangle.Round(r));
                    r = new RectangleF((p.X + 59) * sx + 2, p.Y * sy, sx, sy);
                    e.Graphics.FillRectangle(new SolidBrush(color), Rectangle.Round(r));
                }
            }

            if (bytes > 1)
            {
                // Shows the selected range, for example "1000 - 1003 (4" for four bytes from
                // 0x1000.
                stsMessage.Text = string.Format(DasmMsg.SelectAddr + @" : {0} - {1} ({2}"+DasmMsg.Bytes+")",
                    idx.ToString("X4"), (idx + bytes - 1).ToString("X4"), bytes);
            }
            else if (isEdit)
            {
                // 編集開始したとき、編集状態が戻ってしまうので、対策。
                stsMessage.Text = DasmMsg.FinishEdit;
            }
            else
            {
                stsMessage.Text = "";
            }
            stsAddr.Text = curAddr.ToString("X4");
        }
        private void PicDump_Resize(object sender, EventArgs e)
        {
            // A new size needs a bitmap of the new size and possibly more pages, so the cache is
            // invalidated.
            reset = -1;
            SetScrlParam();
        }
        /// <summary>
        /// Keeps the scroll range in step with the number of visible rows.
        /// </summary>
        private void SetScrlParam()
        {
            scrlDump.LargeChange = picDump.Height / sy;
            // When the whole dump fits, the scroll bar is disabled and the top is shown.
            if (picDump.Height / sy >= GetListLength())
            {
                scrlDump.Enabled = false;
                scrlDump.Value = 0;
            }
            else
            {
                scrlDump.Enabled = true;
                if (GetListLength() - scrlDump.Value < picDump.Height / sy)
                {
                    // Stepping back one line raises ValueChanged, which keeps stepping back until
                    // the window is full.
                    scrlDump.Value--;
                }
            }
        }
        private void ScrlDump_ValueChanged(object sender, EventArgs e)
        {
            // Lowering Value raises this handler again, so it walks back until the last line
            // reaches the bottom of the window or Value is 0.
            if ((GetListLength() - scrlDump.Value < picDump.Height / sy) && scrlDump.Value > 0)
            {
                scrlDump.Value--;
            }
            picDump.Invalidate();
        }
        private void picDump_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Capturing the mouse keeps move events coming while dragging outside the picture
                // box, and the 10 ms timer handles the drag and the auto-scroll.
                picDump.Capture = true;
                tmrScroll.Enabled = true;
                int addr;
                // A press on a byte starts a one-byte selection there; a press elsewhere leaves
                // the selection to the timer.
                if (isStart = TryGetAddr(e.Location, out addr))
                {
                    curAddr = selectStartAddr = addr;
                    bytes = 1;
                    picDump.Invalidate();
                }
            }
        }
        private void picDump_MouseUp(object sender, MouseEventArgs e)
        {
            tmrScroll.Enabled = false;
            picDump.Capture = false;
        }
        private bool TryGetAddr(Point pos, out int addr)
        {
            // Converts the pixel row to an index into list, which begins at a page header: with
            // value 45, row 3 is list[3 + 3].
            int y = pos.Y / sy + (scrlDump.Value - (scrlDump.Value / 21 * 21));
            int x = pos.X / sx;
            // The row must start with a 4-digit hex address, which the header, Sum, dashed and
            // blank lines do not, and the column must hold a byte, not padding past the end of the
            // image.
            if ((y >= 0) && (y < list.Length) && (list[y].Length > 4) &&
                int.TryParse(list[y].Substring(0, 4), System.Globalization.NumberStyles.HexNumber, null, out addr) &&
                ((x >= 6 && x < 54) && !list[y].Substring(x / 3 * 3, 2).Equals("  ") || (x >= 59 && x < 75) && !list[y].Substring((x - 59) * 3 + 6, 2).Equals("  ")))
            {
                if (x < 54)
                {
                    // Hex column x = 13 gives (13 - 6) / 3 = 2, so the third byte of the row; in
                    // the character part x = 61 gives offset 2 as well.
                    addr += (x - 6) / 3;
                }
                else
                {
                    addr += (x - 59);
                }
                return true;
            }
            addr = 0;
            return false;
        }
        private void picDump_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                int addr;
                // Same row, column and address mapping as TryGetAddr.
                int y = e.Y / sy + (scrlDump.Value - (scrlDump.Value / 21 * 21));
                int x = e.X / sx;
                if ((y < list.Length) && (list[y].Length > 4) &&
                    int.TryParse(list[y].Substring(0, 4), System.Globalization.NumberStyles.HexNumber, null, out addr) &&
                    ((x >= 6 && x < 54) && !list[y].Substring(x / 3 * 3, 2).Equals("  ") || (x >= 59 && x < 75) && !list[y].Substring((x - 59) * 3 + 6, 2).Equals("  ")))
                {
                    if (x < 54)
                    {
                        addr += (x - 6) / 3;
                        curAddr = selectStartAddr = addr;
                        bytes = 1;
                    }
                    else
                    {
                        addr += (x - 59);
                        curAddr = selectStartAddr = addr;
                        bytes = 1;
                    }
                    // A double click on a byte selects it and enters edit mode, like the edit menu
                    // item.
                    isEdit = true;
                    tmrCursor.Enabled = true;
                    isUpper = true;
                    mnuEditDel.Enabled = true;
                    picDump.Focus();
                    picDump.Invalidate();
                }
            }
        }
        private void tmrScroll_Tick(object sender, EventArgs e)
        {
            // Uses the current pointer position, which may be outside the picture box while the
            // mouse is captured.
            Point p = picDump.PointToClient(Cursor.Position);
            int addr;
            // When the press missed a byte, the one-byte selection simply follows the pointer.
            if (!isStart && TryGetAddr(p, out addr))
            {
                selectStartAddr = curAddr = addr;
                bytes = 1;
            }
            else
            {
                if (isStart && TryGetAddr(p, out addr))
                {
                    // The selection keeps its anchor at selectStartAddr; dragging from 0x1010 to
                    // 0x1005 gives curAddr 0x1005 and 12 bytes.
                    if (selectStartAddr < addr)
                    {
                        curAddr = addr;
                        bytes = addr - selectStartAddr + 1;
                    }
                    else
                    {
                        curAddr = addr;
                        bytes = selectStartAddr - addr + 1;
                    }
                }
            }
            // With the pointer above or below the picture box the dump scrolls one line per tick;
            // scrolling repaints through ValueChanged, so Invalidate is only needed otherwise.
            if (p.Y < 0 && scrlDump.Value > scrlDump.Minimum)
            {
                scrlDump.Value--;
            }
            else if (p.Y > picDump.Height && scrlDump.Value + picDump.Height / sy <= scrlDump.Maximum)
            {
                scrlDump.Value++;
            }
            else
            {
                picDump.Invalidate();
            }
        }
        private void TmrDump_Tick(object sender, EventArgs e)
        {
            // Runs every 500 ms while editing.
            isBlink = !isBlink;
            picDump.Invalidate();
        }
        private void FrmDumpDialog_KeyDown(object sender, KeyEventArgs e)
        {
            if (isEdit)
            {
                CtrlEdit(e);
            }
        }
        private void FrmDumpDialog_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (isEdit)
            {
                Edit(e);
            }
        }
        private void frmDumpDialog_MouseWheel(object sender, MouseEventArgs e)
        {
            // One wheel notch is 120 units, so with 3 lines per notch a forward notch scrolls up 3
            // lines; the result is clamped to the scroll range.
            int next = scrlDump.Value - e.Delta * SystemInformation.MouseWheelScrollLines / 120;
            if (next < scrlDump.Minimum)
            {
                scrlDump.Value = scrlDump.Minimum;
            }
            else if (next > scrlDump.Maximum)
            {
                scrlDump.Value = scrlDump.Maximum;
            }
            else
            {
                scrlDump.Value = next;
            }
        }
        private void picDump_MouseEnter(object sender, EventArgs e)
        {
            // When the main window's auto-focus option is on, moving the mouse over the dump
            // activates this window.
            if (main.AutoFocus)
            {
                this.Activate();
            }
        }
        private void CtrlEdit(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Up:
                    CheckCursor(-0x10);
                    break;
                case Keys.Down:
                    CheckCursor(0x10);
                    break;
                case Keys.Left:
                    CheckCursor(-0x01);
                    break;
                case Keys.Right:
                    CheckCursor(0x01);
                    break;
                case Keys.Insert:
                    isIns = !isIns;
                    stsMode.Text = (isIns) ? DasmMsg.Insert : DasmMsg.Overwrite;
                    break;
                // Other keys are not handled here, so hex digits and Enter reach the KeyPress
                // handler.
                default:
                    return;
            }
            // Shiftキーが押されてる場合
            if ((ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                // Shift with an arrow key extends the selection only when the last mouse press
                // landed on a byte; otherwise it collapses to the cursor.
                if (!isStart)
                {
                    selectStartAddr = curAddr;
                    bytes = 1;
                }
                // 選択が終了していない場合
                else if (isStart)
                {
                    if (selectStartAddr < curAddr)
                    {
                        bytes = curAddr - selectStartAddr + 1;
                    }
                    else
                    {
                        bytes = selectStartAddr - curAddr + 1;
                    }
                }
            }
            else
            {
                // Without Shift the move collapses the selection to the new cursor byte.
                selectStartAddr = curAddr;
                bytes = 1;
            }
            isUpper = true;
            e.Handled = true;
            isBlink = false;
            // Restarting the timer keeps the cursor visible for a full interval after each key.
            tmrCursor.Stop();
            tmrCursor.Start();
            picDump.Invalidate();
        }
        private void Delete()
        {
            // Deletion starts at the lower end of the selection, whichever way it was dragged.
            curAddr = selectStartAddr = (curAddr < selectStartAddr) ? curAddr : selectStartAddr;
            // Removes one byte at the selection start per selected byte by shifting the tail down
            // and shortening the array.
            for (int i = 0; i < bytes; i++)
            {
                // The image is never shortened below one byte.
                if (obj.Length > 1)
                {

                    for (int j = curAddr - startAddr; j < obj.Length - 1; ++j)
                    {
                        obj[j] = obj[j + 1];
                    }
                    Array.Resize(ref obj, (obj.Length - 1));
                    // A cursor left past the new end moves onto the last byte.
                    if (curAddr >= (startAddr + obj.Length))
                    {
                        curAddr = startAddr + obj.Length - 1;
                    }
                }
            }
            // The change is only local until Enter commits it; the page holding the cursor is
            // scrolled to the top and the cache is invalidated.
            scrlDump.Value = (curAddr - startAddr) / 256 * 21;
            reset = -1;
            isUpper = true;
            bytes = 1;
        }
        private void CheckCursor(int add)
        {
            // A step that would leave the image is not taken; instead the view scrolls one line in
            // that direction.
            if (add < 0)
            {
                if (curAddr + add >= startAddr)
                {
                    curAddr += add;
                }
                else if (scrlDump.Value > scrlDump.Minimum)
                {
                    scrlDump.Value--;
                }
            }
            else
            {
                if (curAddr + add < startAddr + obj.Length)
                {
                    curAddr += add;
                }
                else if (scrlDump.Value + picDump.Height / sy <= scrlDump.Maximum)
                {
                    scrlDump.Value++;
                }
            }
            // After the move, the scroll value is adjusted so the cursor row is inside the window.
            Point p = GetCurrectPoint(curAddr);
            if (p.Y < 0)
            {
                scrlDump.Value += p.Y;
            }
            if (p.Y > picDump.Height / sy)
            {
                scrlDump.Value += p.Y - picDump.Height / sy;
            }
        }
        private void Edit(KeyPressEventArgs e)
        {
            // Enter leaves edit mode, hides the cursor blink and hands the possibly changed buffer
            // to the main window.
            if (e.KeyChar == '\r')
            {
                bytes = 1;
                isBlink = false;
                isEdit = false;
                tmrCursor.Enabled = false;
                isUpper = true;
                mnuEditDel.Enabled = false;
                stsMessage.Text = "";
                main.UpdateBinary(obj, curAddr);
                e.Handled = true;
                picDump.Invalidate();
            }
            // 文字が 0123456789ＡＢＣＤＥＦabcdef の場合
            if ((e.KeyChar >= '0' && e.KeyChar <= '9') || (e.KeyChar >= 'a' && e.KeyChar <= 'f')
                || (e.KeyChar >= 'A' && e.KeyChar <= 'F'))
            {
                // The scroll range is recomputed before the key changes the buffer length.
                scrlDump.Maximum = GetListLength() - 1;
                SetScrlParam();
                if (isUpper)
                {
                    if (isIns)
                    {
                        // In insert mode the array grows by one and the tail moves up, leaving a
                        // copy of the cursor byte at the cursor for the new digits to overwrite.
                        Array.Resize(ref obj, obj.Length + 1);
                        for (int i = obj.Length - 1; i > curAddr - startAddr; --i)
                        {
                            obj[i] = obj[i - 1];
                        }
                    }
                    // The high nibble is replaced and the low one kept: 0x3C with key 'a' becomes
                    // 0x0C + 0xA0 = 0xAC.
                    obj[curAddr - startAddr] &= 15;
                    obj[curAddr - startAddr] += byte.Parse(String.Concat(e.KeyChar.ToString(), "0"), System.Globalization.NumberStyles.HexNumber);
                    isUpper = false;
                }
                else
                {
                    // The low nibble is replaced: 0xAC with key '5' becomes 0xA0 + 0x05 = 0xA5.
                    obj[curAddr - startAddr] &= 0xF0;
                    obj[curAddr - startAddr] += byte.Parse(String.Concat("0", e.KeyChar.ToString()), System.Globalization.NumberStyles.HexNumber);
                    isUpper = true;
                    // After a full byte the cursor moves to the next byte, but stays on the last
                    // byte of the image.
                    if (curAddr < startAddr + obj.Length - 1)
                    {
                        this.selectStartAddr = this.curAddr = curAddr + 1;
                    }
                }
                bytes = 1;
                e.Handled = true;
                // The text must be rebuilt because a byte value, and in insert mode the length,
                // changed.
                reset = -1;
                picDump.Invalidate();
            }
        }
        private int GetHeaderY(int addr)
        {
            // Screen row of the header of addr's page; with start 0x1000, address 0x1234 is page
            // 2, so the row is 42 - scroll value.
            return ((addr - startAddr) / 256) * 21 - scrlDump.Value;
        }
        private Point GetCurrectPoint(int addr)
        {
            // Column and screen row of a byte; 0x1234 with start 0x1000 gives column 4 and row 3 +
            // 42 - value + 1.
            int x = (addr - startAddr) % 16;
            int y = ((addr - startAddr) % 256) / 16 + GetHeaderY(addr) + 1;
            return new Point(x, y);
        }
        private int GetListLength()
        {
            // Rows of bytes plus 5 other lines per page, less the 2 blank lines after the last
            // page; 300 bytes give 19 + 8 = 27 lines.
            int l1 = (obj.Length + 15) / 16;
            int l2 = ((obj.Length + 255) / 256) * 5 - 2;
            return l1 + l2;
        }
        private void PrintList(Graphics g)
        {
            // Draws one more row than fits so a partly visible bottom row is shown, starting at
            // the top visible line's offset within its page.
            for (int i = 0; i < picDump.Height / sy + 1 && i < this.list.Length; ++i)
            {
                Print(0, i, this.list[i + scrlDump.Value % 21], g);
            }
        }
        private void Print(int x, int y, string s, Graphics g)
        {
            // Blank separator lines draw nothing.
            if (s.Equals(""))
            {
                return;
            }
            foreach (char c in s)
            {
                // Each character is drawn in its own cell so columns stay aligned regardless of
                // the font's spacing.
                g.DrawString(c.ToString(), font, Brushes.Black,
                    new Point(sx * x++, sy * y));
                // A character that takes two Shift JIS bytes fills two columns, keeping the
                // character part aligned with the byte positions.
                if (Encode.Str2Bin(c.ToString(), Encode.Encoding.SJIS).Length > 1)
                {
                    ++x;
                }
            }
        }
        private void MoveToCurrent()
        {
            // Puts the header of the cursor's page on the top row; Refresh paints at once rather
            // than waiting for the message queue.
            scrlDump.Value = ((curAddr - startAddr) / 256) * 21;
            picDump.Invalidate();
            this.Refresh();
        }
        /// <summary>
        /// メインから現在の読み込んだデータを表示させるためのメソッドです。
        /// </summary>
        /// <param name="bin">最後に読み込んだファイルのデータ</param>
        /// <param name="current">リスト中のカーソル位置</param>
        /// <param name="bytes">選択中のバイト数</param>
        public void MoveToCurrent(byte[] bin, int current, int bytes)
        {
            // Updates from the main listing are ignored while editing, so they never overwrite
            // bytes not yet committed. The new buffer is taken first, and its length sets the
            // scroll range and bounds the address.
            if (!isEdit)
            {
                obj = bin;
                scrlDump.Maximum = GetListLength() - 1;
                SetScrlParam();
                // アドレスが正当な場合のみ
                if (current >= startAddr && current < startAddr + obj.Length)
                {
                    // The cursor and selection come from the caller, and the cursor's page is
                    // scrolled to the top.
                    curAddr = selectStartAddr = current;
                    this.bytes = bytes;
                    scrlDump.Value = ((curAddr - startAddr) / 256) * 21;
                }
                else if (curAddr >= startAddr + obj.Length)
                {
                    // A cursor past the end of a shorter buffer is pulled back to its last byte.
                    curAddr = selectStartAddr = startAddr + obj.Length - 1;
                    this.bytes = 1;
                }
                // The buffer may have changed even at the same scroll position, so the cached text
                // is rebuilt.
                reset = -1;
                picDump.Invalidate();
                this.Refresh();
            }
        }
        private string[] BuildDump(int from, int end)
        {
            StringBuilder dump = new StringBuilder();
            byte[] c = new byte[16];
            // Builds one page per 256-byte step from from up to end, stopping at the end of the
            // buffer; from is expected to be a page boundary.
            for (int i = from; i < end && i < obj.Length; i += 256)
            {
                // ヘッダの出力
                dump.Append(Header);
                dump.Append('\r');
                dump.Append('\n');
                int binSum = 0;
                int[] sum = new int[16];
                for (int j = 0; j < 16 && i + j * 16 < obj.Length; ++j)
                {
                    c = new byte[16];
                    int dumpSum = 0;
                    // The address is printed as 16 bits, so start + offset 0x10000 shows as
                    // "0000"; TryGetAddr reads this text back.
                    dump.Append(((short)(startAddr + i + j * 16)).ToString("X4") + "  ");
                    // ダンプの出力
                    for (int k = 0; k < 16; ++k)
                    {
                        if (i + j * 16 + k < obj.Length)
                        {
                            dump.Append(obj[(i + j * 16 + k)].ToString("X2") + " ");
                            // The row sum, the column sums and the page sum are kept as ints and
                            // printed as their low byte; 0x80 + 0x90 prints as "10".
                            dumpSum += obj[(i + j * 16 + k)];
                            sum[k] += obj[(i + j * 16 + k)];
                            binSum += obj[(i + j * 16 + k)];
                        }
                        else
                        {
                            dump.Append("   ");
                        }
                    }
                    for (int k = 0; k < 16; ++k)
                    {
                        if (i + j * 16 + k < obj.Length)
                        {
                            // Control codes, 0x7F, 0x80, 0xA0 and 0xFD to 0xFF are shown as ".".
                            if (obj[(i + j * 16 + k)] < 0x20 || obj[(i + j * 16 + k)] == 0x7F ||
                                obj[(i + j * 16 + k)] == 0x80 || obj[(i + j * 16 + k)] == 0xA0 ||
                                obj[(i + j * 16 + k)] >= 0xFD)
                            {
                                c[k] = 0x2E;
                            }
                            else
                            {
                                c[k] = obj[(i + j * 16 + k)];
                            }
                            // A Shift JIS lead byte takes the next byte as its trail byte
                            // unchanged, unless it is in the last column or is the last byte of
                            // the image.
                            if ((obj[(i + j * 16 + k)] >= 0x81 && obj[(i + j * 16 + k)] <= 0x9F ||
                                  obj[(i + j * 16 + k)] >= 0xE0 && obj[(i + j * 16 + k)] <= 0xEF) &&
                                  k < 15 && (i + j * 16 + k) < obj.Length - 1)
                            {
                                c[k + 1] = obj[(i + j * 16 + k + 1)];
                                ++k;
                            }
                        }
                        else
                        {
                            // Columns past the end of the image are padded with spaces.
                            c[k] = 0x20;
                        }
                    }
                    // 縦方向の和の出力
                    dump.Append(":" + ((byte)(dumpSum)).ToString("X2") + "  ");
                    // ASCII文字の出力
                    dump.Append(Encode.Bin2Str(c, Encode.Encoding.SJIS));
                    // The character part is followed by a line break so each row of bytes is one
                    // line of the dump.
                    dump.Append('\r');
                    dump.Append('\n');
                }
                // 横方向の和
                dump.Append("---------------------------------------------------------------------------");
                dump.Append('\r');
                dump.Append('\n');
                // The Sum line lines up with the hex columns: "Sum : " is six characters, like the
                // address and its two spaces.
                dump.Append("Sum : ");
                for (int j = 0; j < 16; ++j)
                {
                    dump.Append(((byte)(sum[j])).ToString("X2") + " ");
                }
                // 横方向の和の和
                dump.Append(" " + ((byte)(binSum)).ToString("X2"));
                dump.Append('\r');
                dump.Append('\n');
                // The two blank lines after the Sum line make each full page exactly 21 lines,
                // which the scroll arithmetic divides by.
                dump.Append('\r');
                dump.Append('\n');
                dump.Append('\r');
                dump.Append('\n');
            }
            // Splitting on line breaks gives one string per line; the trailing break adds a final
            // empty string.
            return dump.ToString().Split(new string[] { "\r\n" }, StringSplitOptions.None);
        }
    }
}
