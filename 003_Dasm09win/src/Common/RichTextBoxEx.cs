/*
 * Extends a RichTextBox so plain text can carry colour: the marker characters \x10 to \x17 become
 * the RTF colour switches \cf0 to \cf7, with a colour table taken from a sample text painted with
 * Colors. Edits run through the SelectedText and SelectedRtf setters, which store an UndoBuf
 * record of the selection before and after on undoBuf and empty redoBuf. Undo and Redo move
 * records between the two stacks and replay them through the base setters, so a replay records
 * nothing new. The Text and Rtf setters empty both stacks. Key handlers send typing, deletion,
 * line breaks and clipboard work through these setters, and a WM_PAINT hook can shade the caret
 * line with a band whose height GetCharSize measures.
 */
using System;
using System.Security.AccessControl;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Text;
using System.Data;

/// <summary>
/// RichTextBoxの機能を拡張する。
/// 表示するテキストに色情報を与えることが出来る。
/// </summary>
namespace Common
{
    /// <summary>
    /// RichTextBoxExコントロール
    /// </summary>
    public class RichTextBoxEx : RichTextBox
    {
        // Unredo情報
        public class UndoBuf
        {
            // 元の選択位置
            internal int BeforeStart;
            // 元の選択長
            internal int BeforeLength;
            // 新たな選択位置
            internal int AfterStart;
            // 新たな選択長
            internal int AfterLength;
            // 元の選択テキスト
            internal string BeforeText = "";
            // 元の選択リッチテキスト
            internal string BeforeRtf = "";
            // 新たな選択テキスト
            internal string AfterText = "";
            // 新たな選択リッチテキスト
            internal string AfterRtf = "";
        }

        // STACK構造
        private Stack<UndoBuf> undoBuf = new Stack<UndoBuf>();
        /// <summary>
        /// Undo pushes the records it reverses onto this stack, and every new SelectedText or
        /// SelectedRtf edit empties it.
        /// </summary>
        private Stack<UndoBuf> redoBuf = new Stack<UndoBuf>();

        // カレット行の透過色
        [Browsable(true)]
        [Category("表示")]
        [Description("カレット行の透過色を指定します。")]
        public Color LineColor { get; set; } = Color.FromArgb(128, 255, 0, 0);
        // 色テーブル
        public class ColorTable
        {
            /// <summary>
            /// GetRichText paints Col1 to Col7 on sample characters 1 to 7, so they enter the RTF
            /// colour table that the \cfN switches refer to.
            /// </summary>
            public Color Col1 = Color.Blue;
            public Color Col2 = Color.Red;
            public Color Col3 = Color.Purple;
            public Color Col4 = Color.Green;
            public Color Col5 = Color.Cyan;
            public Color Col6 = Color.Yellow;
            public Color Col7 = Color.White;
        }
        /// <summary>
        /// GetRichText reads Colors on every call, so a change affects only text converted after
        /// it.
        /// </summary>
        [Browsable(true)]
        [Category("表示")]
        [Description("色テーブルを設定します。")]
        public ColorTable Colors {
            get; set;
        } = new ColorTable();

    #region プロパティ
        // ■独自プロパティ
        
        // *** TabSize ***

        //タブ文字の幅を取得または設定します。
        //取得・設定どちらのプロパティも整数値 tab_size はタブ文字の幅(半角文字の何文字分か指定する)
        //既定のタブ文字の幅は 8
        private int tabSize = 8;
        [Browsable(true)]
        [Category("動作")]
        [Description("タブ文字の幅を設定します。")]
        public int TabSize {
            get {
                return tabSize;
            }
            set {
                tabSize = value;
                // EM_SETTABSTOPS takes dialog units, four to an average character width, so the
                // default of 8 characters sends 32. Setting the property uses Handle, which
                // creates the window if it does not exist yet.
                SendMessage(Handle, EM_SETTABSTOPS, 1, new int[] { tabSize * 4 });   // TAB 幅x4
            }
        }

        // *** ScrollPosition ***

        //テキストボックス左上端に対するスクロール位置を取得または設定します。
        //取得・設定どちらのプロパティもPointオブジェクト scroll_pos は
        //左上端の座標(0, 0)を基準とした、1文字単位でのスクロール位置を示す。
        [Browsable(true)]
        [Category("動作")]
        [Description("スクロール位置の値を取得または設定します。")]
        public Point ScrollPosition {
            get {
                // Mono has no GetScrollPos, and its scroll messages do nothing, so there the
                // position reads as 0, 0.
                try {
                    return new Point(GetScrollPos(Handle, SB_HORZ), GetScrollPos(Handle, SB_VERT));
                } catch (EntryPointNotFoundException) {
                    return Point.Empty;
                }
            }
            set {
                // SB_THUMBPOSITION goes in the low word and the position in the high word. For X =
                // 5 this gives (5 << 16) + 4 = 327684, so only 16 bits of position fit.
                SendMessage(Handle, WM_HSCROLL, (value.X << 16) + SB_THUMBPOSITION, 0);
                SendMessage(Handle, WM_VSCROLL, (value.Y << 16) + SB_THUMBPOSITION, 0);
            }
        }

        // *** PaintLine ***

        //カレット行を塗りつぶすかどうかを設定します。
        //取得・設定どちらのプロパティもbool型 paint はカレット行を塗りつぶす場合true
        [Browsable(true)]
        [Category("表示")]
        [Description("カレット行を塗りつぶすかどうかを設定します。")]
        public bool PaintLine {
            get; set;
        }
        // *** LineIndex ***

        // カレット行の行開始位置を取得します
        [Browsable(true)]
        [Category("動作")]
        [Description("カレット行の行開始位置を取得します。")]
        public int LineIndex {
            get {
                //（読み取り専用なので SEt は不要）
                return GetLineIndex(-1);
            }
        }

        // *** Column ***

        // カレット行のカラム位置を取得します
        [Browsable(true)]
        [Category("動作")]
        [Description("カレット行のカラム位置を取得します。")]
        public int Column {
            get {
                //（読み取り専用なので SEt は不要）
                return SelectionStart - LineIndex;
            }
        }
        // *** Line ***

        // カレット行の行数を取得します。
        [Browsable(true)]
        [Category("動作")]
        [Description("カレット行の行数を取得します。")]
        public int Line {
            get {
                //（読み取り専用なので SEt は不要）
                return GetLineFromCharIndex(GetFirstCharIndexOfCurrentLine());
            }
        }

        // *** LineLength ***

        // カレット行の長さを取得する。
        [Browsable(true)]
        [Category("動作")]
        [Description("カレット行の長さを取得します。")]
        public int LineLength {
            get {
                return GetLineLength(Line);
            }
        }

    #endregion // プロパティ

    #region コンストラクタ
        // ■コンストラクタ
        public RichTextBoxEx()
        {
            LanguageOption = RichTextBoxLanguageOptions.UIFonts;
        }

    #endregion // コンストラクタ

    #region オーバーライドメソッド
        // ■オーバーライドメソッド

        // * フォント変更イベント

        //フォント変更イベントの後、再度、1文字の幅と高さを取得する。
        protected override void OnFontChanged(EventArgs e)
        {
            // The base handler runs first, so GetCharSize measures the new Font and the caret band
            // height sy follows it.
            base.OnFontChanged(e);
            GetCharSize();
        }

        // * メッセージ処理
        // ランタイムによって本メソッドは呼び出される。

        //WM_PAINT に対してカレット行の塗りつぶしを行う事で、コントロールを拡張する。
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_PAINT)
            {   // 表示変更
                if (PaintLine)
                {   //カレット行を塗りつぶす
                    // Invalidating the whole client area before the base paint widens the repaint
                    // to all of it, so a band left on an earlier caret line is painted over.
                    Invalidate();    // 塗りつぶし前に、まず再描画
                }
                base.WndProc(ref m);    // 通常の再描画を行う
                if (PaintLine)
                {
                    using (Graphics g = CreateGraphics())
                    {
                        // The band starts at the top of the character at SelectionStart and spans
                        // the full client width. Its height is sy, which GetCharSize sets only
                        // when the font changes.
                        Point pt = GetPositionFromCharIndex(SelectionStart); //カーソル位置の処理
                        Rectangle r = new Rectangle(0, pt.Y, ClientRectangle.Width, sy);   //Rectangle構造体
                        // LineColor has alpha 128 by default, so the text under the band stays
                        // visible.
                        using (SolidBrush brush = new SolidBrush(LineColor))
                        {
                            g.FillRectangle(brush, r);   //塗りつぶし
                        }
                    }
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }
    #endregion // オーバーライドメソッド

    #region プライベート定数
        // RichEditControlのメッセージ定数
        private const int EM_SETTABSTOPS = 0x00CB; // 203

        // コントロールのスクロールに関する定数
        private const int SB_HORZ = 0x0000; // 0
        private const int SB_VERT = 0x0001; // 1
        private const int WM_HSCROLL = 0x0114; // 276
        private const int WM_VSCROLL = 0x0115; // 277
        private const int SB_THUMBPOSITION = 0x0004; // 4
        /// <summary>
        /// ScrollToLine sends this with a Point in pixels.
        /// </summary>
        private const int EM_SETSCROLLPOS = 0x04DE; // 1246
        private const int WM_PAINT = 0x000F; // 15
        /// <summary>
        /// BeginUpdate and EndUpdate send this with wParam 0 and 1.
        /// </summary>
        private const int WM_SETREDRAW = 0x000B; // 11
        private const int EM_LINEINDEX = 0x00BB; // 187
    #endregion // プライベート定数

    #region APIプロトタイプ
        // ■API関数のプロトタイプ宣言

        [DllImport("User32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int[] lParam);
        [DllImport("USER32.DLL", CharSet = CharSet.Auto)]
        private static extern int GetScrollPos(IntPtr hWnd, int nBar);
        [DllImport("user32.dll")]
        private static extern int SetScrollPos(IntPtr hWnd, int nBar, int nPos, bool bRedraw);
        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hWnd, int wMsg, int wParam, int lParam);

        //EM_SETSCROLLPOS
        //lParamにスクロール位置を指定する。
        [DllImport("USER32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, ref Point lParam);

        //WM_SETREDRAW
        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(HandleRef hWnd, int msg, IntPtr wParam, IntPtr lParam);
    #endregion // APIプロトタイプ

    #region プライベートメンバ変数
        // 文字の幅
        private int sx;
        // 文字の高さ
        private int sy;
    #endregion // プライベートメンバ変数

    #region メソッド
        // ■メソッド

        /// <summary>
        /// ◇指定した行の一行目の文字位置を取得する
        /// </summary>
        /// <param name="line"> 行数（-1ならカレット行） </param>
        /// <returns> 文字位置。範囲外なら-1 </returns>
        public int GetLineIndex(int line)
        {
            // The EM_LINEINDEX result is returned as it is, including -1 for a line past the end.
            return SendMessage(Handle, EM_LINEINDEX, line, 0);
        }

        // ◇指定した行の長さ（改行を除く）を取得する
        public int GetLineLength(int line)
        {
            int p1 = GetLineIndex(line);
            int p2 = GetLineIndex(line + 1);
            if (p2 < 0)
            {
                p2 = Text.Length + 1;
            }
            return p2 - p1 - 1;
        }

        // カレットが見えるように行に移動する
        public void ScrollToLine(int line)
        {
            int lineHeight = GetPositionFromCharIndex(GetFirstCharIndexFromLine(1)).Y - GetPositionFromCharIndex(GetFirstCharIndexFromLine(0)).Y;
            Point vScrollPosition = new Point(0, line * lineHeight);
            // The target is clamped to the last full screen. With 50 lines of 16 pixels and a
            // 300-pixel client area the limit is 800 - 300 = 500. When all text fits, the limit is
            // negative and nothing is sent.
            int vBottomScrollPosition = Lines.Length * lineHeight - ClientSize.Height;
            if (vScrollPosition.Y > vBottomScrollPosition)
            {
                vScrollPosition.Y = vBottomScrollPosition;
            }
            if (BorderStyle != BorderStyle.None)
            {
                ++vScrollPosition.Y;
            }
            if (vScrollPosition.Y > 0)
            {
                SendMessage(Handle, EM_SETSCROLLPOS, 0, ref vScrollPosition);
            }
        }

        // 再描画を停止する
        public void BeginUpdate()
        {
            // Each call must be paired with EndUpdate, or the control stops repainting.
            SendMessage(new HandleRef(this, Handle), WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
        }

        // 再描画を再開する
        public void EndUpdate()
        {
            SendMessage(new HandleRef(this, Handle), WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
            // Invalidate makes changes made while redraw was off show up.
            Invalidate();
        }

        // 1行1列の表示サイズを取得する
        private void GetCharSize()
        {
            // The width and height of "A" are measured with NoPadding; sy becomes the height of
            // the caret band in WndProc.
            Graphics g = Graphics.FromImage(new Bitmap(100, 100));
            Size sz = TextRenderer.MeasureText(g, "A", Font, new Size(100, 100), TextFormatFlags.NoPadding);
            sx = sz.Width;
            sy = sz.Height;
            g.Dispose();
        }

        // リッチテキスト文字列の長さを取得する。
        private int GetRichLength(string rtext)
        {
            // The RTF is loaded into a scratch control with this font and no wrapping, and its
            // plain-text length plus one is returned. SelectedRtf stores this as the length that
            // Undo selects and removes.
            RichTextBox r = new RichTextBox();
            r.Font = this.Font;
            r.WordWrap = false;
            r.Rtf = rtext;
            return r.Text.Length + 1;
        }

        // テキストをリッチテキストに変換する
        private string GetRichText(string text)
        {
            // 指定したフォントによって書式が変わる可能性はあるので
            // 新規で都度作成する
            RichTextBox r = new RichTextBox();
            // The scratch control copies the font, wrapping and tab stops so the RTF it writes
            // matches this control.
            r.Font = this.Font;
            r.WordWrap = false;
            r.SelectionTabs = SelectionTabs;

            // 色情報を取得
            r.Text = "01234567";//8文字

            // Character 0 keeps the default colour, and characters 1 to 7 take Col1 to Col7 so
            // that all seven colours enter the colour table.
            r.Select(1, 1); r.SelectionColor = Colors.Col1;
            r.Select(2, 1); r.SelectionColor = Colors.Col2;
            r.Select(3, 1); r.SelectionColor = Colors.Col3;
            r.Select(4, 1); r.SelectionColor = Colors.Col4;
            r.Select(5, 1); r.SelectionColor = Colors.Col5;
            r.Select(6, 1); r.SelectionColor = Colors.Col6;
            r.Select(7, 1); r.SelectionColor = Colors.Col7;

            // The header is cut after the line that holds the colour table, so the font and colour
            // tables of the sample text are reused as the header for the real text. Windows ends
            // lines with \r\n and Mono with \n.
            int p1 = r.Rtf.IndexOf("\n", r.Rtf.IndexOf("{\\colortbl"));
            // rtf keeps everything up to and including the line break after the colour table line.
            string rtf = r.Rtf.Substring(0, p1 + 1);

            // テキストを指定位置に色をつけてリッチフォーマットにする
            r.Text = text;
            // Selecting all of the text makes SelectedRtf return the whole converted text.
            r.Select(0, r.Text.Length);

            // カラー情報NNを \cfXに置き換える
            StringBuilder sb = new StringBuilder(r.SelectedRtf);
            // Mono writes the marker characters as they are, so they are first put into the
            // escaped form that Windows writes.
            for (char c = '\x10'; c <= '\x17'; c++) sb.Replace(c.ToString(), @"\'" + ((int)c).ToString("x2"));
            // \x10 becomes \cf0 and \x11 to \x17 become \cf1 to \cf7. The trailing space ends the
            // control word. For example, "\x11LDA\x10 #1" becomes "\cf1 LDA\cf0  #1", and the
            // markers themselves are not displayed.
            sb.Replace(@"\'10", @"\cf0 ");
            sb.Replace(@"\'11", @"\cf1 ");
            sb.Replace(@"\'12", @"\cf2 ");
            sb.Replace(@"\'13", @"\cf3 ");
            sb.Replace(@"\'14", @"\cf4 ");
            sb.Replace(@"\'15", @"\cf5 ");
            sb.Replace(@"\'16", @"\cf6 ");
            sb.Replace(@"\'17", @"\cf7 ");
            text = sb.ToString();

            // 冒頭のフォーマット（色情報）を除去
            p1 = text.IndexOf("\n", text.IndexOf("{\\fonttbl"));
            // Everything through the font table line of the converted text is dropped, and the
            // sample header with its colour table is put in its place.
            text = rtf + text.Substring(p1 + 1);
            // Mono also ends the last line with \par, which would add an empty line to the text.
            if (text.EndsWith("\\par\n}\n")) text = text.Remove(text.LastIndexOf("\\par"), 4);

            return text;
        }

        // プロパティ＿テキスト
        public new string Text {
            // This property hides the base Text, so code that holds the control as a RichTextBox
            // calls the base setter and bypasses the colour conversion.
            get {
                return base.Text;
            }
            set {
                // Empty text skips the RTF conversion.
                if (value.Equals(""))
                {
                    base.Text = "";
                } else
                {
                    // Under Mono the selection would still point into the old text while the new
                    // one is painted; the callers restore it afterwards.
                    Select(0, 0);
                    // Because the markers become colour switches, reading Text back gives the text
                    // without them.
                    base.Rtf = GetRichText(value);
                }
                // Old records point into text that has been replaced, so both stacks are emptied.
                undoBuf.Clear();
                redoBuf.Clear();
            }
        }

        // プロパティ＿選択テキスト
        public new string SelectedText {
            get {
                return base.SelectedText;
            }
            set {
                UndoBuf undoData = new UndoBuf();
                undoData.BeforeStart = this.SelectionStart;                        // 開始文字位置 変更前
                undoData.BeforeLength = this.SelectionLength;                      // 長さ 変更前
                undoData.BeforeText = SelectedText;                                // 選択されたテキスト 変更前
                // With nothing selected BeforeRtf stays empty, so Undo reinserts the plain
                // BeforeText, here an empty string.
                undoData.BeforeRtf = SelectedText.Equals("") ? "" : SelectedRtf;   // 選択されたリッチテキスト 変更前                        
                undoData.AfterStart = this.SelectionStart;                         // 変更後の開始文字位置
                // The control stores a line break as one character, so "\r\n" counts as 1. Undo of
                // BreakLine therefore selects exactly one character.
                undoData.AfterLength = value.Replace("\r\n", "\n").Length;         // 変更後の長さ
                undoData.AfterText = value;                                        // 変更後テキスト
                // Inserted text also goes through GetRichText, so marker characters typed or
                // pasted as text become colours.
                undoData.AfterRtf = value.Equals("") ? "" : GetRichText(value);    // 変更後リッチテキスト
                if (value.Equals(""))
                {
                    base.SelectedText = "";
                } else
                {
                    base.SelectedRtf = undoData.AfterRtf;
                }
                // A new edit ends any redo chain.
                redoBuf.Clear();
                undoBuf.Push(undoData);
            }
        }

        // プロパティ＿RTF
        public new string Rtf {
            get {
                return base.Rtf;
            }
            set {
                // Replacing the whole RTF makes the stored positions meaningless, so both stacks
                // are emptied.
                base.Rtf = value;
                undoBuf.Clear();
                redoBuf.Clear();
            }
        }

        // プロパティ＿選択RTF
        public new string SelectedRtf {
            get {
                return base.SelectedRtf;
            }
            set {
                UndoBuf undoData = new UndoBuf();
                undoData.BeforeStart = this.SelectionStart;           // 開始文字位置 変更前
                undoData.BeforeLength = this.SelectionLength;         // 長さ 変更前
                undoData.BeforeText = SelectedText;                   // 選択されたテキスト 変更前
                undoData.BeforeRtf = SelectedRtf;                     // 選択されたリッチテキスト 変更前                        
                undoData.AfterStart = this.SelectionStart;            // 変更後の開始文字位置
                // AfterText stays empty while AfterRtf holds the value, so Redo reinserts the RTF.
                undoData.AfterLength = GetRichLength(value);          // 変更後の長さ
                undoData.AfterText = "";                              // 変更後テキスト
                undoData.AfterRtf = value;                            // 変更後リッチテキスト
                base.SelectedRtf = value;
                redoBuf.Clear();
                undoBuf.Push(undoData);
            }
        }

        // キー入力イベント
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Default character insertion never runs. Printable characters go through SelectedText
            // so each one becomes its own undo record.
            e.Handled = true;   // 通常のキー入力処理はさせない
            // Characters below 0x20 or above 0x80 return before base.OnKeyPress, so KeyPress
            // subscribers see only 0x20 to 0x80.
            if (e.KeyChar < 0x20 || e.KeyChar > 0x80) return;   // 制御文字は単独で処理する
            if (!ReadOnly) SelectedText = e.KeyChar.ToString();
            base.OnKeyPress(e);
        }

        // キー押し下げ
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // With no selection, arrow keys that would leave the text at the first or last line,
            // or at position 0 or the end, are swallowed.
            if (e.KeyCode == Keys.Up && SelectionLength == 0 && Line == 0) { e.Handled = true; return; }
            if (e.KeyCode == Keys.Down && SelectionLength == 0 && Line >= Lines.Length - 1) { e.Handled = true; return; }
            if (e.KeyCode == Keys.Left && SelectionLength == 0 && SelectionStart == 0) { e.Handled = true; return; }
            if (e.KeyCode == Keys.Right && SelectionStart >= Text.Length && SelectionLength == 0) { e.Handled = true; return; }
            // Editing keys are marked handled and sent to this class's routines, so the control's
            // own editing and undo do not run.
            if (e.KeyCode == Keys.Back && !ReadOnly) { e.Handled = true; Back(); return; }
            if (e.KeyCode == Keys.Delete && !ReadOnly) { e.Handled = true; Delete(); return; }
            if (e.KeyCode == Keys.Return && !ReadOnly) { e.Handled = true; BreakLine(); return; }
            if (e.KeyCode == Keys.X && e.Modifiers == Keys.Control && !ReadOnly) { e.Handled = true; Cut(); return; }
            if (e.KeyCode == Keys.C && e.Modifiers == Keys.Control) { e.Handled = true; Copy(); return; }
            // When ReadOnly is set, the paste keys are not marked handled and go on to
            // base.OnKeyDown.
            if ((e.KeyCode == Keys.V && (e.Modifiers == Keys.Control)) || (e.KeyCode == Keys.Insert && e.Modifiers == Keys.Shift)) { if (!ReadOnly) { e.Handled = true; Paste(); return; } }
            if (e.KeyCode == Keys.Z && e.Modifiers == Keys.Control && !ReadOnly) { e.Handled = true; Undo(); return; }
            if (e.KeyCode == Keys.Y && e.Modifiers == Keys.Control && !ReadOnly) { e.Handled = true; Redo(); return; }
            // Tab inserts a tab character instead of moving focus.
            if (e.KeyCode == Keys.Tab && !ReadOnly) { e.Handled = true; SelectedText = "\t"; return; }
            base.OnKeyDown(e);
        }
        private void Back()
        {
            // A selection is removed as one undo step.
            if (SelectionLength > 0) { SelectedText = ""; return; }
            if (SelectionStart != 0)
            {
                // With the caret at 5 and no selection, character 4 is selected and replaced with
                // "". At position 0 nothing happens.
                SelectionStart -= 1;
                SelectionLength = 1;
                SelectedText = "";
            }
        }
        public void Delete()
        {
            if (SelectionLength > 0)
            {
                SelectedText = "";
            }
            else
            {
                // At the end of the text there is nothing to delete, so nothing is recorded.
                if (SelectionStart != TextLength)
                {
                    SelectionLength = 1;
                    SelectedText = "";
                }
            }
        }
        private void BreakLine()
        {
            // Undo of this line break removes one character; see AfterLength in SelectedText.
            SelectedText = "\r\n";
        }
        public void ClearUndo() {
            undoBuf.Clear();
            redoBuf.Clear();
        }
        public new bool CanUndo {
            get {
                // Only this class's stack counts; the base control's undo state is ignored.
                return undoBuf.Count > 0;
            }
        }
        public new void Undo() {
            if (undoBuf.Count == 0) return;
            // Typing "A" at 10 stores Before (10, 0, "") and After (10, 1, "A"). Undo selects 10
            // to 11, deletes it and inserts "" at 10.
            UndoBuf undoData = undoBuf.Pop();
            // 現在状態を選択してから
            SelectionStart = undoData.AfterStart;
            SelectionLength = undoData.AfterLength;
            // 選択文字を削除する
            base.SelectedText = "";
            // 元の選択状態にする
            SelectionStart = undoData.BeforeStart;
            SelectionLength = 0;
            // 元の選択文字列を打ち込む
            if (undoData.BeforeRtf.Equals(""))
            {
                base.SelectedText = undoData.BeforeText;
            }
            else
            {
                base.SelectedRtf = undoData.BeforeRtf;
            }
            // 作業状態を記録する
            redoBuf.Push(undoData);
        }
        /// <summary>
        /// Only this class's redo stack counts.
        /// </summary>
        public new bool CanRedo {
            get {
                return redoBuf.Count > 0;
            }
        }
        public new void Redo() {
            if (redoBuf.Count == 0) return;
            UndoBuf undoData = redoBuf.Pop();
            // 現在状態を選択してから
            SelectionStart = undoData.BeforeStart;
            // Redo deletes the original selection and then inserts the After content at
            // AfterStart, reversing the steps of Undo.
            SelectionLength = undoData.BeforeLength;
            // 選択文字を削除する
            base.SelectedText = "";
            // 元の選択状態にする
            SelectionStart = undoData.AfterStart;
            SelectionLength = 0;
            // 元の選択文字列を打ち込む
            if (undoData.AfterRtf.Equals(""))
            {
                base.SelectedText = undoData.AfterText;
            } 
            else
            {
                base.SelectedRtf = undoData.AfterRtf;
            }
            // 作業状態を記録する
            undoBuf.Push(undoData);
        }
        // カット
        public new void Cut()
        {
            // The selection goes to the clipboard only as RTF, and its removal is recorded through
            // SelectedText.
            System.Windows.Forms.Clipboard.SetText(SelectedRtf, TextDataFormat.Rtf);
            SelectedText = "";
        }
        // ペースト
        public new void Paste()
        {
            // RTF is preferred. Plain text goes through SelectedText, so its marker characters
            // become colours.
            string text = System.Windows.Forms.Clipboard.GetText(TextDataFormat.Text);
            string rtf = System.Windows.Forms.Clipboard.GetText(TextDataFormat.Rtf);
            if (rtf.Equals(""))
            {
                SelectedText = text;
            } else
            {
                SelectedRtf = rtf;
            }
        }
    #endregion // メソッド

    #region IDisposable メンバ

        // リソース
        private System.ComponentModel.IContainer components;

        // 破棄
        protected override void Dispose(bool disposing) {
            // components is released only when disposing is true and it exists.
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        // 初期化＿コンポーネント
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }
    #endregion
    }
}
