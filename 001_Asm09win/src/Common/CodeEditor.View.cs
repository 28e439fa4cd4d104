/*
 * Draws the editor control and keeps its scrolling in step with the text model. Display lines come
 * from code.TextIndex, physical lines from code.FileIndex and column widths from code.CharWidth.
 * MeasureFont fixes the pixel size of one column (cw) and one row (ch), and Rows, Cols,
 * RulerHeight and GutterWidth turn the client size into a grid of visible cells. UpdateView clamps
 * the first shown line and column (top, left) and copies them into the scroll bars; when a bar is
 * dragged it writes its value back into the same fields. OnPaint then draws the ruler, the gutter,
 * the text with its marks and highlights, and finally the caret, reading the caret and selection
 * that the editing code keeps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Common
{
    /// <summary>
    /// コードエディタ：表示
    /// </summary>
    public partial class CodeEditor
    {
        /// <summary>
        /// スクロールバー
        /// </summary>
        private VScrollBar vsb = new VScrollBar();
        private HScrollBar hsb = new HScrollBar();

        /// <summary>
        /// 入力補完リスト
        /// </summary>
        private ListBoxEx list = new ListBoxEx();

        /// <summary>
        /// 先頭表示行/先頭表示桁
        /// </summary>
        private int top;
        /// <summary>
        /// top counts display lines and left counts display columns, in the units of code.CharWidth
        /// rather than characters; UpdateView keeps both inside the scroll ranges.
        /// </summary>
        private int left;

        /// <summary>
        /// 1桁の幅/1行の高さ
        /// </summary>
        private int cw = 8;
        /// <summary>
        /// Every pixel position in OnPaint is a multiple of these two sizes; MeasureFont replaces
        /// the starting values as soon as the view is set up.
        /// </summary>
        private int ch = 16;

        /// <summary>
        /// Each of the first three flags changes Rows or Cols, which is why their setters go
        /// through UpdateView and not only Invalidate.
        /// </summary>
        private bool lineno = true;
        private bool ruler = true;
        private bool hscroll = true;
        /// <summary>
        /// These strings only decide what is drawn in a cell; the width of a tab or full-width
        /// space still comes from code.CharWidth.
        /// </summary>
        private string tabchar = "»";
        private string wspcchar = "＿";
        private string nlchar = "↲";
        private string eofchar = "⭳";

        /// <summary>
        /// Colours used for a key the assigned PaintBrush does not hold; the same defaults as
        /// DataGridViewCodeCell.
        /// </summary>
        private static Dictionary<char, Brush> DefaultBrush = new DataGridViewCodeCell().PaintBrush;
        /// <summary>
        /// Each editor starts with its own copy of the default entries, so changing an entry here
        /// leaves DefaultBrush and other editors as they were.
        /// </summary>
        private Dictionary<char, Brush> brush = new Dictionary<char, Brush>(DefaultBrush);

        //------------------------------------------------------
        //  プロパティ

        /// <summary>
        /// タブ表示文字
        /// </summary>
        public string TabChar
        {
            get { return tabchar; }
            // A null value is stored as an empty string, so OnPaint never passes null to
            // DrawString; the other marker setters below do the same.
            set { tabchar = value ?? ""; Invalidate(); }
        }

        /// <summary>
        /// 全角空白表示文字
        /// </summary>
        public string WSpcChar
        {
            get { return wspcchar; }
            set { wspcchar = value ?? ""; Invalidate(); }
        }

        /// <summary>
        /// 改行表示文字
        /// </summary>
        public string NLChar
        {
            get { return nlchar; }
            set { nlchar = value ?? ""; Invalidate(); }
        }

        /// <summary>
        /// EOF表示文字
        /// </summary>
        public string EOFChar
        {
            get { return eofchar; }
            set { eofchar = value ?? ""; Invalidate(); }
        }

        /// <summary>
        /// シンタックスハイライト用ブラシ
        /// </summary>
        public Dictionary<char, Brush> PaintBrush
        {
            get { return brush; }
            // A null dictionary is accepted: GetBrush then takes every colour from DefaultBrush.
            set { brush = value; Invalidate(); }
        }

        /// <summary>
        /// 行番号表示
        /// </summary>
        public bool LineNumber
        {
            get { return lineno; }
            // The gutter width depends on this flag, which changes Cols and so the horizontal
            // scroll range.
            set { lineno = value; UpdateView(); }
        }

        /// <summary>
        /// 定規表示
        /// </summary>
        public bool Ruler
        {
            get { return ruler; }
            // The ruler height is subtracted in Rows, so the vertical scroll range is recomputed.
            set { ruler = value; UpdateView(); }
        }

        /// <summary>
        /// 横スクロールバー表示
        /// </summary>
        public bool ShowHScrollBar
        {
            get { return hscroll; }
            // The bar is hidden together with the flag, and Rows stops reserving its height.
            set { hsb.Visible = hscroll = value; UpdateView(); }
        }

        //------------------------------------------------------

        /// <summary>
        /// 表示の初期化
        /// </summary>
        private void InitializeView()
        {
            // OnPaint draws the whole surface itself into one buffer; ResizeRedraw repaints on
            // every size change and Selectable lets the control take keyboard focus.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw |
                ControlStyles.Selectable, true);
            Cursor = Cursors.IBeam;

            // Docked on the right and bottom edges; Cols and Rows subtract the bars' sizes so text
            // is never laid out under them, and TabStop is off so focus never moves onto a bar.
            vsb.Dock = DockStyle.Right;
            vsb.Cursor = Cursors.Default;
            vsb.TabStop = false;
            vsb.Scroll += new ScrollEventHandler(vsb_Scroll);
            hsb.Dock = DockStyle.Bottom;
            hsb.Cursor = Cursors.Default;
            hsb.TabStop = false;
            hsb.Scroll += new ScrollEventHandler(hsb_Scroll);

            // The popup draws its own items and is shown by ShowWordList.
            list.Code = this;
            list.Visible = false;
            list.DrawMode = DrawMode.OwnerDrawFixed;
            list.IntegralHeight = false;
            list.TabStop = false;
            list.VisibleChanged += new EventHandler(list_VisibleChanged);

            Controls.Add(list);
            Controls.Add(vsb);
            Controls.Add(hsb);
            // Run here so cw, ch and the list's font match the control's Font before the first
            // layout or paint.
            MeasureFont();
        }

        /// <summary>
        /// 文字サイズ計測
        /// </summary>
        private void MeasureFont()
        {
            using (Bitmap bmp = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // One column is as wide as a half-width digit; full-width characters take two.
                float w = g.MeasureString("0", Font, PointF.Empty, StringFormat.GenericTypographic).Width;
                // Rounding up and the lower bound of 1 keep cw positive, so Cols never divides by
                // zero; a measured width of 7.2 pixels gives cw = 8.
                cw = Math.Max(1, (int)Math.Ceiling(w));
                ch = Math.Max(1, Font.Height);
            }
            list.Font = Font;
            // List items are one editor row high.
            list.ItemHeight = ch;
        }

        private int RulerHeight()
        {
            // The strip is one row plus 4 pixels for the tick marks; with the ruler off it is 0
            // and text starts at y = 0.
            return ruler ? ch + 4 : 0;
        }

        /// <summary>
        /// 左余白(行番号とブックマーク)の幅
        /// </summary>
        private int GutterWidth()
        {
            // At least four digits are reserved, more once the physical line count has more
            // digits. With 12345 lines, line numbers on and cw = 8 the gutter is (5 + 1) * 8 + 8 +
            // 6 = 62 pixels; the final cw + 6 holds the bookmark dot.
            int digits = Math.Max(4, code.FileIndex.Length.ToString().Length);
            return (lineno ? (digits + 1) * cw : 0) + cw + 6;
        }

        /// <summary>
        /// 表示行数/表示桁数
        /// </summary>
        private int Rows()
        {
            // Whole rows that fit between the ruler and the horizontal bar, never fewer than 1; a
            // 400-pixel client with a 20-pixel ruler, a 17-pixel bar and ch = 16 gives 363 / 16 =
            // 22.
            return Math.Max(1, (ClientSize.Height - RulerHeight() - (hscroll ? hsb.Height : 0)) / ch);
        }
        private int Cols()
        {
            // Whole columns between the gutter and the vertical bar, never fewer than 1.
            return Math.Max(1, (ClientSize.Width - GutterWidth() - vsb.Width) / cw);
        }

        /// <summary>
        /// スクロールバーの更新
        /// </summary>
        private void UpdateView()
        {
            int lines = code.TextIndex.Length;
            int rows = Rows();
            // top is clamped so the last screen stays full when the text is long enough; 100 lines
            // and 22 rows allow top up to 78, and fewer lines than rows force 0.
            top = Math.Max(0, Math.Min(top, lines - rows));
            vsb.Minimum = 0;
            vsb.Maximum = Math.Max(0, lines - 1);
            // With Maximum = lines - 1 and LargeChange = rows, the highest value a user can scroll
            // to is lines - rows, the same limit applied to top.
            vsb.LargeChange = rows;
            vsb.SmallChange = 1;
            vsb.Value = Math.Min(top, vsb.Maximum);

            int cols = Cols();
            // One column beyond code.Width, so a caret or newline mark after the widest line can
            // still be scrolled into view.
            int width = code.Width + 1;
            left = Math.Max(0, Math.Min(left, width - cols));
            hsb.Minimum = 0;
            hsb.Maximum = Math.Max(0, width - 1);
            hsb.LargeChange = cols;
            hsb.SmallChange = 1;
            hsb.Value = Math.Min(left, hsb.Maximum);
            Invalidate();
        }

        /// <summary>
        /// カーソル位置までスクロール
        /// </summary>
        private void ScrollToCaret()
        {
            int t = LineOf(csr);
            int rows = Rows();
            if (t < top)
            {
                top = t;
            }
            if (t >= top + rows)
            {
                top = t - rows + 1;
            }
            int col = ColumnOf(csr);
            int cols = Cols();
            if (col < left)
            {
                left = col;
            }
            if (col >= left + cols)
            {
                left = col - cols + 1;
            }
            UpdateView();
        }

        /// <summary>
        /// 入力補完リストを閉じたらエディタへ入力を戻す
        /// </summary>
        private void list_VisibleChanged(object sender, EventArgs e)
        {
            // The list is still the active child when it hides, and Focus would go back to it;
            // taking it out of Controls for a moment lets the editor itself take the focus once
            // the list has finished its own key handling.
            if (!list.Visible && IsHandleCreated)
            {
                // IsHandleCreated is checked first because BeginInvoke needs a window handle.
                BeginInvoke(new Action(() =>
                {
                    Controls.Remove(list);
                    Focus();
                    Controls.Add(list);
                    Invalidate();
                }));
            }
        }

        private void vsb_Scroll(object sender, ScrollEventArgs e)
        {
            // The bar's value is already a display line, so it is stored as is and only a repaint
            // is needed.
            top = e.NewValue;
            Invalidate();
        }

        private void hsb_Scroll(object sender, ScrollEventArgs e)
        {
            left = e.NewValue;
            Invalidate();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // Column and row sizes depend on the font, so they are measured before UpdateView
            // recomputes rows, columns and scroll ranges.
            MeasureFont();
            UpdateView();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateView();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        /// <summary>
        /// 色に対応するブラシ
        /// </summary>
        private Brush GetBrush(char c)
        {
            // Looks the key up in PaintBrush, then in DefaultBrush, and lastly falls back to the
            // default foreground brush, so any key draws with some brush.
            Brush b;
            if (brush != null && brush.TryGetValue(c, out b))
            {
                return b;
            }
            return DefaultBrush.TryGetValue(c, out b) ? b : DefaultBrush[COLOR.Fore];
        }

        //------------------------------------------------------
        //  描画

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints in layers: background, ruler, gutter, then text clipped to the text area,
            // then the caret on top. x0 and y0 are the pixel origin of column left on row top.
            Graphics g = e.Graphics;
            StringFormat sf = StringFormat.GenericTypographic;
            int x0 = GutterWidth();
            int y0 = RulerHeight();
            int rows = Rows();
            int cols = Cols();
            int lines = code.TextIndex.Length;
            // Right edge of the text area, left of the vertical bar.
            int width = ClientSize.Width - vsb.Width;

            g.FillRectangle(GetBrush(COLOR.Back), ClientRectangle);

            // 定規
            if (ruler)
            {
                using (Pen pen = new Pen(GetBrush(COLOR.Line)))
                using (Font small = new Font(Font.FontFamily, Font.Size * 0.7f))
                {
                    int cc = ColumnOf(csr);
                    // The caret's column gets a highlighted ruler cell when visible; cols + 1
                    // columns are covered so a partly visible column at the right edge is
                    // included.
                    if (cc >= left && cc < left + cols + 1)
                    {
                        g.FillRectangle(GetBrush(COLOR.Hilite), x0 + (cc - left) * cw, 0, cw, y0 - 1);
                    }
                    for (int c = left; c <= left + cols; c++)
                    {
                        int x = x0 + (c - left) * cw;
                        // A tick is the full strip high at every tenth column, half at every fifth
                        // and a quarter otherwise; with y0 = 20, column 35 gets a 10-pixel tick.
                        // Only tenth columns get a number, in a 70% size font.
                        int h = c % 10 == 0 ? y0 - 2 : c % 5 == 0 ? y0 / 2 : y0 / 4;
                        g.DrawLine(pen, x, y0 - 2, x, y0 - 2 - h);
                        if (c % 10 == 0)
                        {
                            g.DrawString(c.ToString(), small, GetBrush(COLOR.Line), x + 1, 0, sf);
                        }
                    }
                    g.DrawLine(pen, x0, y0 - 1, width, y0 - 1);
                }
            }

            // 行番号/ブックマーク
            using (Pen pen = new Pen(GetBrush(COLOR.Control)))
            {
                g.DrawLine(pen, x0 - 2, y0, x0 - 2, ClientSize.Height);
            }
            // r runs up to rows inclusive so a partly visible bottom row is drawn; top + r < lines
            // stops at the last display line.
            for (int r = 0; r <= rows && top + r < lines; r++)
            {
                TextLine l = code.TextIndex[top + r];
                int y = y0 + r * ch;
                // Bookmarks are kept by physical line, so the test uses l.Line, not the display
                // index.
                if (bookmarks.Contains(l.Line))
                {
                    g.FillEllipse(GetBrush(COLOR.Line), x0 - cw - 4, y + (ch - cw) / 2, cw, cw);
                }
                if (lineno)
                {
                    string n = (l.Line + 1).ToString();
                    g.DrawString(n, Font, GetBrush(COLOR.Line), x0 - cw - 6 - n.Length * cw, y, sf);
                }
            }

            // テキスト
            g.SetClip(new Rectangle(x0, y0, Math.Max(0, width - x0), ClientSize.Height - y0));
            // pair's X and Y are character indexes that get a highlight cell in the loop below.
            Point pair = lex.GetPairedCharIndex(code, csr);
            // Only a single-line selection is passed to the lexer as the word to mark; a selection
            // containing a newline gives the empty string.
            string hilite = SelectedText.Contains("\n") ? "" : SelectedText;
            for (int r = 0; r <= rows && top + r < lines; r++)
            {
                int t = top + r;
                TextLine l = code.TextIndex[t];
                int y = y0 + r * ch;
                // Analysis starts at the input head, after any fold mark; the ranges it leaves
                // mark occurrences of the selected word on this line.
                lex.LineAnalysis(code, LineHead(t), hilite);
                List<Position> ranges = new List<Position>(lex.Ranges);

                // col counts display columns from the line's start, fold mark included, so x
                // agrees with ColumnOf.
                int col = 0;
                int x;
                for (int i = l.Start; i < l.Start + l.Length; i++)
                {
                    int w = code.CharWidth[i];
                    x = x0 + (col - left) * cw;
                    col += w;
                    // Cells wholly left of the text area or starting past its right edge are
                    // skipped, but col has already advanced so later cells keep their columns.
                    if (x + w * cw < x0 || x > width)
                    {
                        continue;
                    }
                    char c = code.Text[i];
                    if (i >= sel.Start && i < sel.End)
                    {
                        // The selection is filled before the glyph, so the character stays visible
                        // over it.
                        g.FillRectangle(GetBrush(COLOR.Selected), x, y, w * cw, ch);
                    }
                    if (c == '\t')
                    {
                        g.DrawString(tabchar, Font, GetBrush(COLOR.Control), x, y, sf);
                    }
                    else if (c == '　')
                    {
                        g.DrawString(wspcchar, Font, GetBrush(COLOR.Control), x, y, sf);
                    }
                    else if (c == FoldS)
                    {
                        // 折りたたみ記号
                        using (Pen pen = new Pen(GetBrush(COLOR.Control)))
                        {
                            // A square 4 pixels smaller than the cell's shorter side, centred
                            // vertically, with a plus sign; w = 1, cw = 8 and ch = 16 give s = 4.
                            int s = Math.Min(w * cw, ch) - 4;
                            int bx = x + 1;
                            int by = y + (ch - s) / 2;
                            g.DrawRectangle(pen, bx, by, s, s);
                            g.DrawLine(pen, bx + 2, by + s / 2, bx + s - 2, by + s / 2);
                            g.DrawLine(pen, bx + s / 2, by + 2, bx + s / 2, by + s - 2);
                        }
                    }
                    else
                    {
                        // An index past the end of code.CharColor uses the foreground colour key.
                        char color = i < code.CharColor.Length ? code.CharColor[i] : COLOR.Fore;
                        g.DrawString(c.ToString(), Font, GetBrush(color), x, y, sf);
                    }
                    // This highlight is filled after the glyph, on top of it.
                    if (i == pair.X || i == pair.Y)
                    {
                        g.FillRectangle(GetBrush(COLOR.Hilite), x, y, w * cw, ch);
                    }
                }

                // 選択語と同じ語
                foreach (Position p in ranges)
                {
                    // Each range is converted to display columns, its end limited to the line end
                    // so the fill stops at the last character.
                    int sx = ColumnOf(p.Start);
                    int ex = ColumnOf(Math.Min(p.End, LineEnd(t)));
                    g.FillRectangle(GetBrush(COLOR.Hilite), x0 + (sx - left) * cw, y, (ex - sx) * cw, ch);
                }

                // 改行/EOF
                x = x0 + (col - left) * cw;
                // x is now the column just after the last character, where the newline or end mark
                // goes.
                if (l.HasNewline)
                {
                    // The newline cell shows as selected when the selection covers the line-end
                    // index.
                    if (LineEnd(t) >= sel.Start && LineEnd(t) < sel.End)
                    {
                        g.FillRectangle(GetBrush(COLOR.Selected), x, y, cw, ch);
                    }
                    g.DrawString(nlchar, Font, GetBrush(COLOR.Control), x, y, sf);
                }
                else if (t == lines - 1)
                {
                    // Reached only on the last display line, which has no newline.
                    g.DrawString(eofchar, Font, GetBrush(COLOR.Control), x, y, sf);
                }
            }

            // カーソル
            int ct = LineOf(csr);
            // ct <= top + rows matches the partly visible extra row drawn above.
            if (ShowCursor && ct >= top && ct <= top + rows)
            {
                int x = x0 + (ColumnOf(csr) - left) * cw;
                int y = y0 + (ct - top) * ch;
                if (IsInsert)
                {
                    // Insert mode draws a 2-pixel bar; overwrite mode fills the cell of the
                    // character under the caret, or one column at the line end.
                    g.FillRectangle(GetBrush(COLOR.Fore), x, y, 2, ch);
                }
                else
                {
                    int w = csr < LineEnd(ct) ? code.CharWidth[csr] : 1;
                    g.FillRectangle(GetBrush(COLOR.Cursor), x, y, w * cw, ch);
                }
            }
            g.ResetClip();
            // The clip is reset first, so the base call gets unclipped graphics.
            base.OnPaint(e);
        }
    }
}
