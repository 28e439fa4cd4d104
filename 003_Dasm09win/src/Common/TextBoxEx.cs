/*
 * A WinForms TextBox that takes over its own editing keys, so typing, deletion, line breaks, cut,
 * paste and tab go through the SelectedText setter. That setter records a before/after snapshot on
 * an undo stack, and Undo and Redo move these snapshots between two stacks. Setting Text clears
 * both stacks. The class also sends raw edit-control messages to change the word-break procedure,
 * tab stops, scroll position and redraw state. It intercepts WM_PAINT to shade the caret line,
 * using the character height from GetCharSize, and turns scroll messages into ScrollEventArgs for
 * the Scroll event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Common {
    public class TextBoxEx : TextBox {
    
        /// <summary>
        /// Tab width in characters. The TabSize setter multiplies it by 4 because EM_SETTABSTOPS
        /// takes dialog units, where one average character is four horizontal units.
        /// </summary>
        int tabSize = 8;
        /// <summary>
        /// Backing value for NoWordWrap. The native word-break procedure changes only when the
        /// NoWordWrap setter runs, so this value by itself installs nothing.
        /// </summary>
        bool disableWordWrap = true;
        /// <summary>
        /// Width and height of "A" in the current font, set by GetCharSize in the constructor and
        /// again on every font change. sy serves as the line height when the caret line is shaded.
        /// </summary>
        private int sx;
        private int sy;
        /// <summary>
        /// Edit history, with the newest edit on top. redoBuf is filled by Undo and emptied
        /// whenever SelectedText is assigned or Text is replaced.
        /// </summary>
        Stack<UndoBuf> undoBuf = new Stack<UndoBuf> ();
        Stack<UndoBuf> redoBuf = new Stack<UndoBuf> ();
        /// <summary>
        /// Held in a field so the delegate stays reachable, and is not garbage-collected, while the
        /// native control keeps its function pointer.
        /// </summary>
        private EditWordBreakProc noWordWrapProc = null;
        /// <summary>
        /// The control's own word-break procedure, read in the constructor so setWordWrap can put
        /// it back.
        /// </summary>
        private EditWordBreakProc wordWrapProc = null;
        private System.ComponentModel.IContainer components;

        const int EM_SETWORDBREAKPROC = 0xD0;
        const int EM_GETWORDBREAKPROC = 0xD1;
        const int EM_SETTABSTOPS = 0xCB;
        const int SB_HORZ = 0;
        const int SB_VERT = 1;
        const int WM_PAINT = 0xF;
        const int WM_SETREDRAW = 0xB;
        const int WM_HSCROLL = 0x114;
        const int WM_VSCROLL = 0x115;
        const int WS_VSCROLL = 0x200000;
        const int WS_HSCROLL = 0x100000;
        const int WM_LBUTTONDOWN = 0x201;
        const int WM_RBUTTONDOWN = 0x204;
        /// <summary>
        /// Vertical and horizontal scroll codes share values, so a switch can list only one name of
        /// each pair.
        /// </summary>
        public const int SB_LINEUP = 0x00;
        public const int SB_LINELEFT = 0x00;
        public const int SB_LINEDOWN = 0x01;
        public const int SB_LINERIGHT = 0x01;
        public const int SB_PAGEUP = 0x02;
        public const int SB_PAGELEFT = 0x02;
        public const int SB_PAGEDOWN = 0x03;
        public const int SB_PAGERIGHT = 0x03;
        public const int SB_THUMBPOSITION = 0x04;
        public const int SB_THUMBTRACK = 0x05;
        public const int SB_TOP = 0x06;
        public const int SB_LEFT = 0x06;
        public const int SB_BOTTOM = 0x07;
        public const int SB_RIGHT = 0x07;
        public const int SB_ENDSCROLL = 0x08;
        private const int EM_LINEINDEX = 0x00BB;
        /// <summary>
        /// Signature of the native word-break callback: pointer to the text, index being asked
        /// about, text length, and action code.
        /// </summary>
        delegate int EditWordBreakProc(IntPtr lpch, int ichCurrent, int cch, int code);

        [Browsable(true), Category("表示"), Description("カレット行の透過色を指定します。")]
        public Color LineColor { get; set; } = Color.FromArgb(128, 255, 0, 0);

        public delegate void ScrollDelegate(object sender, ScrollEventArgs e);
        /// <summary>
        /// Explicit accessors over onScroll. The event is raised from WM_HSCROLL_Proc and
        /// WM_VSCROLL_Proc after the base control has handled the message.
        /// </summary>
        public event ScrollDelegate Scroll
        {
            add
            {
                onScroll += value;
            }
            remove
            {
                onScroll -= value;
            }

        }
        ScrollDelegate onScroll;

        /// <summary>
        /// This overload passes a managed delegate as lParam, so the control receives a callable
        /// function pointer.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr SendMessageW(IntPtr hWndControl, int msgId, IntPtr wParam, EditWordBreakProc lParam);

        /// <summary>
        /// This overload marshals the returned function pointer back into a delegate. The
        /// constructor uses it to keep the existing word-break procedure.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern EditWordBreakProc SendMessageW(IntPtr hWndControl, int msgId, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Passes an array of tab stops as lParam for EM_SETTABSTOPS.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, Int32 wParam, Int32[] lParam);

        [DllImport("USER32.DLL", CharSet = CharSet.Auto)]
        private static extern int GetScrollPos(IntPtr hWnd, int nBar);

        [DllImport("user32.dll")]
        private static extern int SetScrollPos(IntPtr hWnd, int nBar, int nPos, bool bRedraw);

        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hWnd, int wMsg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(HandleRef hWnd, int msg, IntPtr wParam, IntPtr lParam);

        public TextBoxEx()
        {
            // Reading Handle creates the native window if it does not yet exist, so
            // EM_GETWORDBREAKPROC can be sent here in the constructor.
            InitializeComponent();
            GetCharSize();
            wordWrapProc = SendMessageW(this.Handle, EM_GETWORDBREAKPROC, IntPtr.Zero, IntPtr.Zero);
            noWordWrapProc = new EditWordBreakProc(MyEditWordBreakProc);
        }

        /// <summary>
        /// Returns the index it was asked about for every action code, without reading the text, so
        /// no word boundary is reported away from that position.
        /// </summary>
        private int MyEditWordBreakProc(IntPtr lpch, int ichCurrent, int cch, int code)
        {
            return ichCurrent;
        }
        private void setNoWordWrap ()
        {
            SendMessageW(this.Handle, EM_SETWORDBREAKPROC, IntPtr.Zero, noWordWrapProc);
        }
        private void setWordWrap()
        {
            SendMessageW(this.Handle, EM_SETWORDBREAKPROC, IntPtr.Zero, wordWrapProc);
        }
        [Browsable(true)]
        [Category("動作")]
        [Description("テキストの折り返しでWordWrapを有効にするかどうかを設定します。")]
        public bool NoWordWrap
        {
            get { return disableWordWrap; }
            set
            {
                // Stores the flag and swaps in the matching word-break procedure at once.
                if (value == true)
                {
                    disableWordWrap = true;
                    setNoWordWrap();
                }
                else
                {
                    disableWordWrap = false;
                    setWordWrap();
                }
            }
        }
        [Browsable(true)]
        [Category("動作")]
        [Description("タブ文字の幅を設定します。")]
        public int TabSize
        {
            get
            {
                return tabSize;
            }
            set
            {
                // With the default of 8, one tab stop of 32 dialog units is sent.
                tabSize = value;
                Int32[] tab = { tabSize * 4 };
                SendMessage(this.Handle, EM_SETTABSTOPS, 1, tab);
            }
        }

        [Browsable(true)]
        [Category("動作")]
        [Description("スクロール位置の値を取得または設定します。")]
        public Point ScrollPosition
        {
            get
            {
                // スクロール位置を取得します。
                return new Point(GetScrollPos(this.Handle, SB_HORZ), GetScrollPos(this.Handle, SB_VERT));
            }
            set
            {
                // The low word carries SB_THUMBPOSITION and the high word carries the position.
                // For example, Y = 10 gives (10 << 16) + 4 = 0xA0004, so positions must fit in 16
                // bits. Because these are real scroll messages, the Scroll event also fires for
                // them.
                SendMessage(this.Handle, WM_HSCROLL, (value.X << 16) + SB_THUMBPOSITION, 0);
                SendMessage(this.Handle, WM_VSCROLL, (value.Y << 16) + SB_THUMBPOSITION, 0);
            }
        }

        [Browsable(true)]
        [Category("表示")]
        [Description("カレット行を塗りつぶすかどうかを設定します。")]
        public bool PaintLine { get; set; }

        [Browsable(true)]
        [Category("動作")]
        [Description("カレット行の行開始位置を取得します。")]
        public int LineIndex
        {
            get
            {
                // 行頭を取得します。
                return this.GetFirstCharIndexOfCurrentLine();
            }
        }

        [Browsable(true)]
        [Category("動作")]
        [Description("カレット行のカラム位置を取得します。")]
        public int Column
        {
            // Caret offset from the start of its line. For example, a line starting at index 40
            // with the caret at 47 gives 7.
            get
            {
                // 行頭を取得します。
                int pos = this.GetFirstCharIndexOfCurrentLine();
                // 入力キャレットからの相対位置を取得します。
                return this.SelectionStart - pos;
            }
        }

        [Browsable(true)]
        [Category("動作")]
        [Description("カレット行の行数を取得します。")]
        public int Line
        {
            // Zero-based number of the line that holds the caret.
            get
            {
                // 行頭を取得します。
                int pos = this.GetFirstCharIndexOfCurrentLine();

                // 入力キャレットの位置から現在行を取得します。
                return this.GetLineFromCharIndex(pos);
            }
        }

        [Browsable(true)]
        [Category("動作")]
        [Description("カレット行の長さを取得します。")]
        public int LineLength
        {
            get
            {
                // Measures the caret line with the same rule as GetLineLength, so its CRLF
                // handling applies here too.
                return GetLineLength(Line);
            }
        }


        /// <summary>
        /// ScrollBarを使ってスクロールするメソッドです
        /// つまり、閲覧中のテキストと、Controlの上が重なるように、スクロールします
        /// </summary>
        /// <param name="line">line 行（０～）がTextControlの上端になるようにスクロールします</param>
        public void ScrollToLine(int line)
        {
            // Uses the same packing as the ScrollPosition setter: the line number goes in the high
            // word.
            SendMessage(Handle, WM_VSCROLL, (line << 16) + SB_THUMBPOSITION, 0);
        }
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_PAINT)
            {
                // Invalidating before the base paint makes the whole client area repaint, which
                // wipes the band drawn on an earlier caret line.
                if (PaintLine == true)
                {
                    this.Invalidate();
                }

                base.WndProc(ref m);

                // The band is drawn after the base control has drawn its text, so it lies on top
                // as a translucent overlay.
                if(PaintLine == true)
                {
                    // 可視範囲内なら描画する
                    if(Line >= ScrollPosition.Y)
                    {
                        if (Line <= ScrollPosition.Y + this.ClientSize.Height / sy)
                        {
                            using (Graphics g = this.CreateGraphics())
                            {
                                Point pos = this.GetPositionFromCharIndex(this.GetFirstCharIndexOfCurrentLine());
                                // Spans the full client width and one character height, starting
                                // at the top of the caret line's first character.
                                Rectangle lineRect = new Rectangle(0, pos.Y, this.ClientRectangle.Width, this.sy);
                                using (SolidBrush brush = new SolidBrush(LineColor))
                                {
                                    g.FillRectangle(brush, lineRect);
                                }
                            }
                        }
                    }
                }

                // Returning here stops the WM_PAINT message from reaching base.WndProc a second
                // time.
                return;
            }

            if (m.Msg == WM_VSCROLL)
            {
                // The base control handles the scroll first, so handlers of the Scroll event see
                // the new position.
                base.WndProc(ref m);
                WM_VSCROLL_Proc(m);
                return;
            }
            if (m.Msg == WM_HSCROLL)
            {
                base.WndProc(ref m);
                WM_HSCROLL_Proc(m);
                return;
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// 水平スクロール用のイベントハンドラです
        /// </summary>
        /// <param name="message"></param>
        void WM_HSCROLL_Proc(Message message)
        {
            //wParamの上位2バイト
            short hiWord = HiWord((long)message.WParam);
            //wParamの下位2バイト
            short loWord = LoWord((long)message.WParam);

            ScrollEventType type;

            // Unknown scroll codes fall into the default case and are reported as EndScroll.
            switch (loWord)
            {
                case SB_ENDSCROLL:
                    type = ScrollEventType.EndScroll;
                    break;

                case SB_TOP:
                    type = ScrollEventType.First;
                    break;

                case SB_BOTTOM:
                    type = ScrollEventType.Last;
                    break;

                case SB_LINEUP:
                    type = ScrollEventType.SmallDecrement;
                    break;

                case SB_LINEDOWN:
                    type = ScrollEventType.SmallIncrement;
                    break;

                case SB_PAGEUP:
                    type = ScrollEventType.LargeDecrement;
                    break;

                case SB_PAGEDOWN:
                    type = ScrollEventType.LargeIncrement;
                    break;

                case SB_THUMBPOSITION:
                    type = ScrollEventType.ThumbPosition;
                    break;

                case SB_THUMBTRACK:
                    type = ScrollEventType.ThumbTrack;
                    break;

                default:
                    type = ScrollEventType.EndScroll;
                    break;
            }
            if (onScroll != null)
            {
                // hiWord is the thumb position carried by the message. It is meaningful for the
                // ThumbPosition and ThumbTrack codes.
                ScrollEventArgs e = new ScrollEventArgs(type, hiWord, ScrollOrientation.HorizontalScroll);
                onScroll.Invoke(this, e);

            }
        }

        /// <summary>
        /// 垂直スクロール用のイベントハンドラです
        /// </summary>
        /// <param name="message"></param>
        void WM_VSCROLL_Proc(Message message)
        {
            //wParamの上位2バイト
            short hiWord = HiWord((long)message.WParam);
            //wParamの下位2バイト
            short loWord = LoWord((long)message.WParam);

            ScrollEventType type;

            // Maps scroll codes to the same event types as the horizontal handler, only listed in
            // a different order.
            switch (loWord)
            {
                case SB_BOTTOM:
                    type = ScrollEventType.Last;
                    break;

                case SB_ENDSCROLL:
                    type = ScrollEventType.EndScroll;
                    break;

                case SB_LINEDOWN:
                    type = ScrollEventType.SmallIncrement;
                    break;

                case SB_LINEUP:
                    type = ScrollEventType.SmallDecrement;
                    break;

                case SB_PAGEDOWN:
                    type = ScrollEventType.LargeIncrement;
                    break;

                case SB_PAGEUP:
                    type = ScrollEventType.LargeDecrement;
                    break;

                case SB_THUMBPOSITION:
                    type = ScrollEventType.ThumbPosition;
                    break;

                case SB_THUMBTRACK:
                    type = ScrollEventType.ThumbTrack;
                    break;

                case SB_TOP:
                    type = ScrollEventType.First;
                    break;

                default:
                    type = ScrollEventType.EndScroll;
                    break;
            }
            if (onScroll != null)
            {
                ScrollEventArgs e = new ScrollEventArgs(type, hiWord, ScrollOrientation.VerticalScroll);
                onScroll.Invoke(this, e);

            }
        }


        /// <summary>
        /// 第1引数からInt32の下位2バイトの値を読み込みます
        /// </summary>
        /// <param name="input">Int32の値</param>
        /// <returns>指定したInt32の下位2バイトの値</returns>
        protected Int16 LoWord(Int64 input)
        {
            // The mask keeps 16 bits and the cast makes them signed, so 0xFFFF becomes -1.
            return (Int16)(input & 0xFFFF);
        }

        /// <summary>
        /// 第1引数からInt32の上位2バイトの値を読み込みます
        /// </summary>
        /// <param name="input">Int32の値</param>
        /// <returns>指定したInt32の上位2バイトの値</returns>
        protected Int16 HiWord(Int64 input)
        {
            // For example, a wParam of 0xA0004 gives 10.
            return (Int16)((input >> 16) & 0xFFFF);
        }

        /// <summary>
        /// 再描画を無効にします。
        /// </summary>
        public void BeginUpdate()
        {
            // A wParam of 0 stops the control from redrawing. Call EndUpdate afterwards, or
            // changes stay unpainted.
            SendMessage(new HandleRef(this, this.Handle), WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// 再描画を有効にします。
        /// </summary>
        public void EndUpdate()
        {
            // Turns redraw back on, then invalidates so the changes made while redraw was off get
            // painted.
            SendMessage(new HandleRef(this, this.Handle), WM_SETREDRAW, (IntPtr)1, IntPtr.Zero);
            this.Invalidate();
        }

        /// <summary>
        /// フォント変更イベント
        /// 計算
        /// </summary>
        /// <param name="e"></param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // Character size depends on the font, so it is measured again here. If it were not,
            // the caret-line band would keep the old height.
            GetCharSize();
        }

        /// <summary>
        /// 文字のサイズを取得する
        /// </summary>
        private void GetCharSize()
        {
            // Measures on a graphics object built from an offscreen bitmap, so no window is
            // needed. NoPadding leaves out the extra margin TextRenderer would otherwise add.
            Graphics g = Graphics.FromImage(new Bitmap(100, 100));
            //文字列のサイズを測定する
            Size stringSize = TextRenderer.MeasureText(g, "A", Font, new Size(100, 100), TextFormatFlags.NoPadding);
            sx = stringSize.Width;  //文字幅
            sy = stringSize.Height; //文字高さ
            g.Dispose();
        }

        /// <summary>
        /// 指定した行で始まる文字のインデックスを返します。
        /// </summary>
        /// <param name="line">行</param>
        public int GetLineIndex(int line)
        {
            // EM_LINEINDEX returns -1 when the line number is past the last line. GetLineLength
            // relies on this.
            return SendMessage(this.Handle, EM_LINEINDEX, line, 0);
        }

        /// <summary>
        /// 指定した行の文字数を返します。
        /// </summary>
        /// <param name="line">行</param>
        public int GetLineLength(int line)
        {
            int l1 = GetLineIndex(line);
            int l2 = GetLineIndex(line + 1);
            if (l2 < 0)
                l2 = this.Text.Length + 1;
            else if (l2 >= 2 && this.Text.Substring(l2 - 2, 2) == "\r\n")
                l2 -= 1;
            return l2 - l1 - 1;
        }
        /// <summary>
        /// Hides the base property, so assignments made through a TextBox reference skip the
        /// history reset. Replacing the text clears both stacks because their saved offsets no
        /// longer match.
        /// </summary>
        public new string Text {
            get {
                return base.Text;
            }
            set {
                base.Text = value;
                undoBuf.Clear ();
                redoBuf.Clear ();
            }
        }

        public new string SelectedText {
            get {
                return base.SelectedText;
            }
            set {
                // For example, in "hello" with "ell" selected (start 1, length 3), typing "a"
                // records before 1, 3, "ell" and after 1, 1, "a". The replacement always begins
                // where the selection began.
                UndoBuf ub = new UndoBuf ();
                ub.BeforeStart = this.SelectionStart;
                ub.BeforeLength = this.SelectionLength;
                ub.BeforeText = base.SelectedText;
                ub.AfterStart = this.SelectionStart;
                ub.AfterLength = value.Length;
                ub.AfterText = value;
                // Writes through base so the edit is applied exactly once. A new edit makes any
                // redo history invalid, so that history is dropped.
                base.SelectedText = value;

                redoBuf.Clear ();
                undoBuf.Push (ub);
            }
        }

        /// <summary>
        /// One reversible edit: the replaced range and text before the edit, and the inserted range
        /// and text after it.
        /// </summary>
        public class UndoBuf {
            internal int BeforeStart = 0;
            internal int BeforeLength = 0;
            internal string BeforeText = "";
            internal int AfterStart = 0;
            internal int AfterLength = 0;
            internal string AfterText = "";
        }

        protected override void OnKeyPress (KeyPressEventArgs e)
        {
            // Every key press is marked handled so the native control never inserts text itself.
            // Only characters from 32 to 128 are inserted, through SelectedText, and the rest are
            // dropped.
            e.Handled = true;

            int key = e.KeyChar;

            if (key < 32 || key > 128 || ReadOnly)
                return;

            this.SelectedText = e.KeyChar.ToString ();

            base.OnKeyPress (e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Editing keys are sent to this class's own methods so each change is recorded.
            // Modifier checks use equality, so Ctrl+Shift+Z does not match and reaches
            // base.OnKeyDown. Copy is allowed even when ReadOnly is set.
            if (e.KeyCode == Keys.Back && ReadOnly == false)
            {
                e.Handled = true;
                Back();
            }

            else if (e.KeyCode == Keys.Delete && ReadOnly == false)
            {
                e.Handled = true;
                Delete();
            }

            else if (e.KeyCode == Keys.Return && ReadOnly == false)
            {
                e.Handled = true;
                BreakLine();
            }

            else if(e.KeyCode == Keys.X && e.Modifiers == Keys.Control && ReadOnly == false)
            {
                e.Handled = true;
                Cut();
            }

            else if (e.KeyCode == Keys.C && e.Modifiers == Keys.Control)
            {
                e.Handled = true;
                Copy();
            }

            else if (((e.KeyCode == Keys.V && e.Modifiers == Keys.Control) ||
                    (e.KeyCode == Keys.Insert && e.Modifiers == Keys.Shift)) && ReadOnly == false)
            {
                e.Handled = true;
                Paste();
            }

            else if (e.KeyCode == Keys.Z && e.Modifiers == Keys.Control && ReadOnly == false)
            {
                e.Handled = true;
                Undo();
            }

            else if (e.KeyCode == Keys.Y && e.Modifiers == Keys.Control && ReadOnly == false)
            {
                e.Handled = true;
                Redo();
            }
            else if (e.KeyCode == Keys.Tab && ReadOnly == false)
            {
                this.SelectedText = "\t";
            }

            else
            {
                base.OnKeyDown(e);
            }
        }

        bool IsNextLineBreak ()
        {
            // True only with no selection and CRLF as the two characters at the caret. Back and
            // Delete use these checks to remove a line break as one unit instead of leaving a lone
            // CR or LF.
            if (this.SelectionLength != 0)
                return false;

            if (this.SelectionStart + 2 > this.TextLength)
                return false;

            if (this.Text.Substring (this.SelectionStart, 2) == "\r\n")
                return true;

            else
                return false;
        }
        bool IsBeforeLineBreak ()
        {
            // Looks at the two characters just before the caret, and stays false near the start of
            // the text.
            if (this.SelectionStart - 2 < 0)
                return false;

            if (this.Text.Substring (this.SelectionStart - 2, 2) == "\r\n")
                return true;

            else
                return false;
        }

        void Back ()
        {
            // A selection is deleted as a whole. Otherwise, with the caret at 4 in "ab\r\ncd",
            // indices 2 to 3 are selected and removed together.
            if (this.SelectionLength > 0) {
                this.SelectedText = "";
                return;
            }

            if (this.SelectionStart > 0) {
                if (IsBeforeLineBreak ()) {
                    this.SelectionStart -= 2;
                    this.SelectionLength = 2;
                    this.SelectedText = "";
                }
                else {
                    this.SelectionStart -= 1;
                    this.SelectionLength = 1;
                    this.SelectedText = "";
                }
            }
        }

        public void Delete() {
            if (this.SelectionLength > 0) {
                this.SelectedText = "";
                return;
            }

            // At the end of the text there is nothing ahead of the caret, so nothing is removed.
            if (this.SelectionStart != this.TextLength) {
                if (IsNextLineBreak ()) {
                    this.SelectionLength = 2;
                    this.SelectedText = "";
                }
                else {
                    this.SelectionLength = 1;
                    this.SelectedText = "";
                }
            }
        }

        void BreakLine() {
            // Inserts a full CRLF through SelectedText, so Back and Delete can later remove it as
            // one unit and the edit is recorded.
            SelectedText = "\r\n";
        }

        public bool CanUndo {
            get {
                return undoBuf.Count > 0;
            }
        }

        public void Undo () {
            if (undoBuf.Count == 0)
                return;

            UndoBuf ub = undoBuf.Pop ();

            // Removes the inserted range first, then puts BeforeText back. In the "hello" example,
            // "hallo" becomes "hlo" and then "hello". It writes through base, so no record is
            // pushed and redo is kept.
            this.SelectionStart = ub.AfterStart;
            this.SelectionLength = ub.AfterLength;
            base.SelectedText = "";

            this.SelectionStart = ub.BeforeStart;
            this.SelectionLength = 0;
            base.SelectedText = ub.BeforeText;

            redoBuf.Push (ub);
        }

        public bool CanRedo {
            get {
                return redoBuf.Count > 0;
            }
        }

        public void Redo () {
            if (redoBuf.Count == 0)
                return;

            UndoBuf ub = redoBuf.Pop ();
            // Mirrors Undo. It removes the restored text at BeforeStart, then puts AfterText back
            // at AfterStart, and the record returns to the undo stack.
            this.SelectionStart = ub.BeforeStart;
            this.SelectionLength = ub.BeforeLength;
            base.SelectedText = "";

            this.SelectionStart = ub.AfterStart;
            this.SelectionLength = 0;
            base.SelectedText = ub.AfterText;

            undoBuf.Push (ub);
        }

        public void Cut() {
            // Does nothing without a selection. Otherwise the text is copied and then deleted
            // through SelectedText, so the cut can be undone.
            if (this.SelectionLength == 0)
                return;
            Clipboard.SetText (this.SelectedText);
            this.SelectedText = "";
        }

        public void Paste() {
            // Replaces the selection, or inserts at the caret, and records the change like typed
            // text.
            this.SelectedText = Clipboard.GetText ();
        }

        protected override void OnTextChanged(EventArgs e) {
            base.OnTextChanged(e);

            // ワードラップを途中で変更するとスクロールバーが消えない
            if (this.TextLength > 65535) {
                this.WordWrap = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container before the base TextBox releases its window.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
            
        #region コンポーネント デザイナーで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion コンポーネント デザイナーで生成されたコード
    }
}
