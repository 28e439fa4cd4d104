/*
 * Builds a read-only grid of source lines and opens the matching editor position when a row is
 * activated. The grid has three modes: 0 lists references to the text selected when the form was
 * created, 1 lists bookmarks from every open tab, and 2 or more lists assembler errors. Both table
 * builders fill the same five columns and update the shared `maxfn` and `maxtext` counters. The
 * Load handler then uses those counters to size its columns, so a table must be built before the
 * column widths are set. Double-click and Enter hand the chosen DataRow, with its hidden tab name
 * and offset, to the main form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AsmLibrary;
using Common;
using WeifenLuo.WinFormsUI.Docking;

namespace Asm09win
{
    public partial class frmDockList : DockContent
    {
        /// <summary>
        /// A physical line beginning with either of these characters has that one character removed
        /// before lexing, and its column offset is decremented to match.
        /// </summary>
        private const string FoldS = "\u000E";
        private const string FoldE = "\u000F";

        private frmMain main;
        /// <summary>
        /// Fixed when the form is created: the editor's selection in mode 0, empty otherwise. It is
        /// used for lexing, cell highlighting and navigation.
        /// </summary>
        private string hilite;
        private int mode;
        /// <summary>
        /// Longest file name and longest code text seen by the last table build. Each build first
        /// resets them to minimums of 10 and 20.
        /// </summary>
        private int maxfn;
        private int maxtext;

        public frmDockList(frmMain main, int mode)
        {
            InitializeComponent();

            // With HideOnClose false, closing the list disposes it rather than keeping it hidden.
            HideOnClose = false;
            this.mode = mode;
            this.main = main;
            hilite = mode == 0 ? main.Tabs.Edit.SelectedText : "";
            // Clearing bookmarks is only offered in mode 1, so the handler's call to CreateTable
            // always runs in bookmark mode.
            ctxClearBookmark.Enabled = mode == 1;
        }

        /// <summary>
        /// 起動時処理
        /// </summary>
        private void frmDockList_Load(object sender, EventArgs e)
        {
            // Character cell size of the form's Font, used below as the unit for every column
            // width.
            Size fs = GetFontSize();

            //フォント
            dgvList.DefaultCellStyle.Font = Asm09win.Properties.Settings.Default.ListFont;
            dgvList.DefaultCellStyle.SelectionForeColor = Color.Black;
            dgvList.DefaultCellStyle.SelectionBackColor = Color.SkyBlue;
            dgvList.EnableHeadersVisualStyles = false;
            dgvList.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            dgvList.ColumnHeadersDefaultCellStyle.BackColor = Color.RoyalBlue;

            //テーブル
            dgvList.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            dgvList.AutoGenerateColumns = false;
            // Building the table here also sets `maxfn` and `maxtext`, which the width
            // calculations below read.
            dgvList.DataSource = mode < 2 ? CreateTable() : GetErrorTable();

            //ファイル名
            dgvList.Columns.Add("fname", Asm09msg.File);
            dgvList.Columns["fname"].DataPropertyName = "fname";
            // Example: with `maxfn` = 10 and a character width of 8, the column is 10 × 8 × 1.2 =
            // 96 pixels wide.
            dgvList.Columns["fname"].Width = (int)(maxfn * fs.Width * 1.2);
            // Every column is NotSortable, so a grid row index always equals the DataTable row
            // index that the double-click and Enter handlers look up.
            dgvList.Columns["fname"].SortMode = DataGridViewColumnSortMode.NotSortable;

            //行
            dgvList.Columns.Add("line", Asm09msg.Line);
            dgvList.Columns["line"].DataPropertyName = "line";
            dgvList.Columns["line"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            dgvList.Columns["line"].Width = 6 * fs.Width;
            dgvList.Columns["line"].SortMode = DataGridViewColumnSortMode.NotSortable;

            //タブ名
            dgvList.Columns.Add("tabname", "タブ名");
            dgvList.Columns["tabname"].DataPropertyName = "tabname";
            // The tabname and offset columns stay hidden; they ride along in the DataRow that
            // GotoReferences receives.
            dgvList.Columns["tabname"].Visible = false;

            //オフセット
            dgvList.Columns.Add("offset", "インデックス");
            dgvList.Columns["offset"].DataPropertyName = "offset";
            dgvList.Columns["offset"].Visible = false;

            //対象行
            DataGridViewCodeColumn cl = new DataGridViewCodeColumn();
            cl.DataPropertyName = "code";
            cl.HeaderText = mode < 2 ? Asm09msg.Code : Asm09msg.Message;
            // `maxtext` counts Shift-JIS bytes, so a double-width character adds two units.
            // Example: 20 × 8 × 1.1 = 176 pixels.
            cl.Width = (int)(maxtext * fs.Width * 1.1);
            cl.SortMode = DataGridViewColumnSortMode.NotSortable;
            ((DataGridViewCodeCell)cl.CellTemplate).FontSize = fs;
            ((DataGridViewCodeCell)cl.CellTemplate).IsCase = main.Tabs.Edit.IsCase;
            ((DataGridViewCodeCell)cl.CellTemplate).Hilite = hilite;
            ((DataGridViewCodeCell)cl.CellTemplate).PaintBrush = main.Tabs.Edit.PaintBrush;
            dgvList.Columns.Add(cl);
            // Monoは追加した列を既存のデータソースに結び付けず、行の高さも自動調整しないため、
            // 行の高さを一覧のフォントに合わせてからデータソースを設定し直す
            dgvList.RowTemplate.Height = dgvList.DefaultCellStyle.Font.Height + 6;
            object table = dgvList.DataSource;
            dgvList.DataSource = null;
            dgvList.DataSource = table;
        }

        /// <summary>
        /// 終了時処理
        /// </summary>
        private void frmDockList_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The size is saved only for an undocked window that is neither minimized nor
            // maximized, so a docked or maximized size is never stored.
            if (WindowState == FormWindowState.Normal && DockState == DockState.Float)
            {
                Asm09win.Properties.Settings.Default.FroatSize = new Size(Width, Height);
                Asm09win.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// フロート表示
        /// </summary>
        private void ctxFloat_Click(object sender, EventArgs e)
        {
            DockState = DockState.Float;
        }

        /// <summary>
        /// ブックマーク解除
        /// </summary>
        private void ctxClearBookmark_Click(object sender, EventArgs e)
        {
            foreach (frmDockTab tab in main.Tabs)
            {
                tab.Edit.ClearBookmark();
            }
            // Every tab's bookmarks are cleared before the table is rebuilt, so the grid matches
            // the editors afterwards.
            dgvList.DataSource = CreateTable();
        }

        /// <summary>
        /// 終了
        /// </summary>
        private void ctxClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// リスト：ダブルクリック
        /// </summary>
        private void dgvList_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A header click arrives with a RowIndex of -1 and is ignored.
            if (e.RowIndex >= 0)
            {
                DataRow dr = ((DataTable)dgvList.DataSource).Rows[e.RowIndex];
                main.GotoReferences(dr, hilite);
            }
        }

        /// <summary>
        /// リスト：キー操作
        /// </summary>
        private void dgvList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Marking the key handled stops the grid's default Enter behaviour, which would
                // move the current cell down a row before navigation happens.
                e.Handled = true;
                DataGridView dgv = (DataGridView)sender;
                if (dgv.CurrentCell != null)
                {
                    DataRow dr = ((DataTable)dgv.DataSource).Rows[dgv.CurrentCell.RowIndex];
                    main.GotoReferences(dr, hilite);
                }
            }
        }

        /// <summary>
        /// リスト情報取得
        /// </summary>
        private DataTable GetErrorTable()
        {
            //リスト
            DataTable table = new DataTable();
            table.Columns.Add("fname", typeof(string));
            table.Columns.Add("line", typeof(int));
            table.Columns.Add("tabname", typeof(string));
            table.Columns.Add("offset", typeof(int));
            table.Columns.Add("code", typeof(string));

            int line = 0; 

            maxfn = 10;
            maxtext = 20;

            foreach (AsmLib.ErrorInfo ei in main.Asm.ErrorInformation)
            {
                // Only entries whose Type is -2 become rows; all other error entries are skipped.
                if (ei.Type == -2)
                {
                    DataRow dr = table.NewRow();
                    dr["fname"] = Path.GetFileName(ei.SFile);
                    // SLine is zero-based, so it is shifted to a one-based display line. The
                    // offset is always 0, so navigation goes to the start of the line.
                    dr["line"] = ei.SLine + 1;
                    dr["tabname"] = ei.SFile;
                    dr["offset"] = 0;
                    // The message is wrapped between colour markers so the code cell draws it in
                    // the error colour.
                    dr["code"] = COLOR.Error + ei.Message + COLOR.Fore;
                    table.Rows.Add(dr);

                    if (maxfn < Path.GetFileName(ei.SFile).Length)
                    {
                        maxfn = Path.GetFileName(ei.SFile).Length;
                    }

                    if (maxtext < Encode.GetByteCount(ei.Message, Encode.Encoding.SJIS))
                    {
                        maxtext = Encode.GetByteCount(ei.Message, Encode.Encoding.SJIS);
                    }

                    //上限
                    if (++line > 100)
                    {
                        break;
                    }
                }
            }

            return table;
        }

        /// <summary>
        /// リスト情報取得
        /// </summary>
        private DataTable CreateTable()
        {
            string tabn = "";
            int line = 0;
            // The undefined-instruction settings are read once here and passed to each lexer
            // created below.
            bool undef09 = Asm09win.Properties.Settings.Default.Undefined09;
            bool undef80 = Asm09win.Properties.Settings.Default.Undefined80;

            //リスト
            DataTable table = new DataTable();
            table.Columns.Add("fname", typeof(string));
            table.Columns.Add("line", typeof(int));
            table.Columns.Add("tabname", typeof(string));
            table.Columns.Add("offset", typeof(int));
            table.Columns.Add("code", typeof(string));

            maxfn = 10;
            maxtext = 20;

            //列挙
            foreach (frmDockTab tab in main.Tabs)
            {
                HashSet<Point> keys;

                switch (mode)
                {
                    case 0:
                        // In mode 0 the keys are the positions where `hilite` is referenced. Each
                        // key's X is a zero-based line index and its Y a column offset.
                        keys = tab.Edit.GetReferencedPos(hilite);
                        break;
                    case 1:
                    default:
                        keys = tab.Edit.GetBookmarkList();
                        break;
                }

                //明細
                foreach (Point key in keys)
                {
                    // A key is skipped only when it has the same tab and line as the row just
                    // added. Hits that the set enumerates back to back on one line therefore
                    // collapse into one row.
                    if (!tabn.Equals(tab.Text) || line != key.X + 1)
                    {
                        //解析
                        Lex lex;
                        // A fresh lexer is chosen for each row from the tab's edit mode. Unknown
                        // modes fall back to the plain 6809 lexer.
                        switch (tab.Edit.EditMode)
                        {
                            case EditMode.MC6809: lex = new Lex09(false, undef09, false); break;
                            case EditMode.OS9: lex = new Lex09(true, undef09, false); break;
                            case EditMode.I8080: lex = new Lex80(false, false); break;
                            case EditMode.Z80: lex = new Lex80(true, undef80); break;
                            default: lex = new Lex09(false, undef09, false); break;
                        }

                        string s = tab.Edit.GetPhysicalText(key.X);
                        int pos = key.Y;
                        if (s.StartsWith(FoldS) || s.StartsWith(FoldE))
                        {
                            s = s.Substring(1);
                            pos--;
                        }
                        Code code = new Code();
                        code.Text = s;
                        lex.IsCase = tab.Edit.IsCase;
                        // The label set is rebuilt from every open tab for each row, so labels
                        // defined in other tabs take part in the analysis.
                        lex.ExtLabels = GetLabels();
                        lex.LexAnalysis(code);
                        lex.LineAnalysis(code, 0, hilite);

                        DataRow dr = table.NewRow();
                        dr["fname"] = tab.TabText;
                        // `line` and `tabn` are updated here, and the duplicate test above
                        // compares against these values.
                        dr["line"] = line = key.X + 1;
                        dr["tabname"] = tabn = tab.Text;
                        // The stored offset already accounts for a stripped leading marker
                        // character.
                        dr["offset"] = pos;
                        dr["code"] = code.ColorText;
                        table.Rows.Add(dr);

                        if (maxfn < tab.TabText.Length)
                        {
                            maxfn = tab.TabText.Length;
                        }

                        if (maxtext < Encode.GetByteCount(code.Text, Encode.Encoding.SJIS))
                        {
                            maxtext = Encode.GetByteCount(code.Text, Encode.Encoding.SJIS);
                        }
                    }
                }
            }

            return table;
        }

        /// <summary>
        /// 外部ラベル取得
        /// </summary>
        private HashSet<string> GetLabels()
        {
            // Merges the label keys of all open tabs; a name defined in several tabs appears once.
            var lset = new HashSet<string>();

            foreach (frmDockTab tab in main.Tabs)
            {
                foreach (string key in tab.Edit.Labels.Keys)
                {
                    lset.Add(key);
                }
            }
            return lset;
        }

        /// <summary>
        /// 文字列のサイズ
        /// </summary>
        private Size GetFontSize()
        {
            const string TestX = "A";
            const int TestS = 100;

            Bitmap canvas = new Bitmap(TestS, TestS);
            Graphics cGrp = Graphics.FromImage(canvas);
            // NoPadding measures the glyph without TextRenderer's extra margins. The 100×100
            // bitmap only supplies a Graphics to measure with.
            Size size = TextRenderer.MeasureText(cGrp, TestX, Font, new Size(TestS, TestS), TextFormatFlags.NoPadding);
            cGrp.Dispose();
            canvas.Dispose();

            return size;
        }
    }
}
