/*
 * Turns keyboard and mouse input into editor actions. Keys become caret moves, edits, clipboard
 * calls and undo/redo; typed characters are inserted, with overwrite mode and an autocompletion
 * list; clicks and drags place the caret, select text, or toggle bookmarks and folds in the
 * gutter. The methods share the caret index csr, the selection sel (ordered Start to End), the
 * remembered column wantcol (-1 when none), the scroll offsets top and left, and the dragging
 * flag. Most caret changes go through MoveCaret. OnKeyDown handles the non-character keys before
 * OnKeyPress receives the typed characters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Common
{
    /// <summary>
    /// コードエディタ：キー/マウス入力
    /// </summary>
    public partial class CodeEditor
    {
        /// <summary>
        /// マウスで範囲選択中
        /// </summary>
        private bool dragging;

        /// <summary>
        /// Cursor, editing and Tab keys are taken as input keys so they reach OnKeyDown.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            // Masking to the key code lets modified keys such as Shift+Up or Ctrl+End count as
            // input keys too.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.Enter:
                    return true;
                case Keys.Tab:
                    // Ctrl+Tab is passed to the base class and is not taken as editor input.
                    return (keyData & Keys.Control) == 0;
            }
            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Every character is text for the editor, so none is taken as a menu mnemonic.
        /// </summary>
        protected override bool IsInputChar(char charCode)
        {
            return true;
        }

        /// <summary>
        /// キー入力
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The KeyDown event is raised first, so the owner sees every key, Insert included.
            base.OnKeyDown(e);
            // A key that the owner's KeyDown handler marked as handled is not acted on here.
            if (e.Handled)
            {
                return;
            }
            int t = LineOf(csr);
            bool handled = true;
            switch (e.KeyCode)
            {
                case Keys.Left:
                    // At the head of a line, Left wraps to the end of the previous line, so from
                    // LineHead(3) it goes to LineEnd(2); at the head of the first line the caret
                    // stays.
                    MoveCaret(csr > LineHead(t) ? csr - 1 : t > 0 ? LineEnd(t - 1) : csr, e.Shift);
                    break;
                case Keys.Right:
                    // At the end of a line, Right wraps to the head of the next line; on the last
                    // line the caret stays.
                    MoveCaret(csr < LineEnd(t) ? csr + 1 : t + 1 < code.TextIndex.Length ? LineHead(t + 1) : csr, e.Shift);
                    break;
                case Keys.Up:
                    MoveLine(-1, e.Shift);
                    break;
                case Keys.Down:
                    MoveLine(1, e.Shift);
                    break;
                case Keys.PageUp:
                    // The view scrolls by a page and the caret moves by the same number of rows,
                    // so the caret tends to keep its row on screen.
                    top -= Rows();
                    MoveLine(-Rows(), e.Shift);
                    break;
                case Keys.PageDown:
                    top += Rows();
                    MoveLine(Rows(), e.Shift);
                    break;
                case Keys.Home:
                    MoveCaret(e.Control ? LineHead(0) : LineHead(t), e.Shift);
                    break;
                case Keys.End:
                    MoveCaret(e.Control ? LineEnd(code.TextIndex.Length - 1) : LineEnd(t), e.Shift);
                    break;
                case Keys.Enter:
                    NewLine();
                    break;
                case Keys.Tab:
                    TabKey();
                    break;
                case Keys.Back:
                    BsKey();
                    break;
                case Keys.Delete:
                    DelKey();
                    break;
                case Keys.C:
                case Keys.X:
                case Keys.V:
                case Keys.Z:
                case Keys.Y:
                    // Without Ctrl these letters stay unhandled, so OnKeyPress types them.
                    handled = e.Control;
                    if (!e.Control)
                    {
                        break;
                    }
                    switch (e.KeyCode)
                    {
                        case Keys.C: CopyKey(); break;
                        case Keys.X: CutKey(); break;
                        case Keys.V: PasteKey(); break;
                        case Keys.Z: Undo(); break;
                        case Keys.Y: Redo(); break;
                    }
                    break;
                default:
                    handled = false;
                    break;
            }
            // Handled does not stop KeyPress, so Enter, Tab, Backspace and Ctrl+letter still send
            // control characters, which OnKeyPress then drops.
            e.Handled = handled;
        }

        /// <summary>
        /// 文字入力
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            // Control characters come from keys handled in OnKeyDown (Enter, Tab, Backspace,
            // Ctrl+letter) and are not typed.
            if (e.Handled || ReadOnly || e.KeyChar < ' ' || e.KeyChar == '\x7f')
            {
                return;
            }
            e.Handled = true;
            string s = e.KeyChar.ToString();
            int t = LineOf(csr);
            // In overwrite mode, with no selection, the next character is selected so that Insert
            // replaces it; at the end of a line the character is added, so the line break is kept.
            if (!IsInsert && sel.Start == sel.End && csr < LineEnd(t))
            {
                // 上書き
                sel = new Position(csr, csr + 1);
            }
            Insert(s);
            // This runs after Insert, so csr - 1 in ShowWordList is the character just typed.
            ShowWordList(e.KeyChar);
        }

        /// <summary>
        /// カーソル移動(shiftで範囲選択)
        /// </summary>
        private void MoveCaret(int index, bool shift)
        {
            // The end of the selection away from the caret stays fixed while extending.
            int anchor = sel.Start != sel.End ? (csr == sel.Start ? sel.End : sel.Start) : csr;
            csr = Normalize(Math.Max(0, Math.Min(index, code.Text.Length)));
            // Example: sel is (5,10) with the caret at 5, and Shift+Right is pressed; the anchor
            // is 10 and csr becomes 6, so sel becomes (6,10).
            sel = shift ? new Position(Math.Min(anchor, csr), Math.Max(anchor, csr)) : new Position(csr, csr);
            // Clearing wantcol makes the next vertical move take its column from the caret, unless
            // MoveLine sets it again.
            wantcol = -1;
            ScrollToCaret();
            Invalidate();
            NotifyCursor();
        }

        /// <summary>
        /// 行単位のカーソル移動
        /// </summary>
        private void MoveLine(int n, bool shift)
        {
            int t = LineOf(csr);
            int col = wantcol < 0 ? ColumnOf(csr) : wantcol;
            int nt = Math.Max(0, Math.Min(t + n, code.TextIndex.Length - 1));
            MoveCaret(IndexAt(nt, col), shift);
            // This is set again after MoveCaret cleared it, so Up and Down pressed in a row keep
            // aiming at the starting column, even across shorter lines.
            wantcol = col;
        }

        /// <summary>
        /// 改行(インデント付き)
        /// </summary>
        private void NewLine()
        {
            string indent = "";
            if (Indent)
            {
                // The new line starts with the blanks that begin the current line, up to the caret.
                int i = LineHead(LineOf(csr));
                // Copying stops at the caret, so Enter pressed inside leading blanks copies only
                // the blanks before it.
                while (i < csr && lex.IsBlank(code.Text[i]))
                {
                    indent += code.Text[i++];
                }
            }
            Insert("\n" + indent);
        }

        /// <summary>
        /// タブ入力
        /// </summary>
        private void TabKey()
        {
            if (!TabSpace)
            {
                Insert("\t");
                return;
            }
            // Spaces up to the next tab stop, by the same stops Code uses for tab widths.
            int x = ColumnOf(sel.Start != sel.End ? sel.Start : csr);
            int n;
            // The first stop is Tab1, the second is Tab1+Tab2, and after that a stop comes every
            // Tab3 columns. With Tab1=4, Tab2=4, Tab3=8 and x=13: n = 8 - (13-8)%8 = 3, which
            // reaches column 16.
            if (x < code.Tab1)
            {
                n = code.Tab1 - x;
            }
            else if (x < code.Tab1 + code.Tab2)
            {
                n = code.Tab1 + code.Tab2 - x;
            }
            else
            {
                n = code.Tab3 - (x - code.Tab1 - code.Tab2) % code.Tab3;
            }
            Insert(new string(' ', n));
        }

        /// <summary>
        /// 入力補完リストの表示
        /// </summary>
        private void ShowWordList(char c)
        {
            // Only the first character of a word opens the list.
            int start = csr - 1;
            // A negative Autocomplete turns the list off. If the character before the typed one is
            // also a word character, the typed one is not the start of a word.
            if (Autocomplete < 0 || !lex.IsAssistTopChar(c) ||
                start > 0 && lex.IsAssistChar(code.Text[start - 1]))
            {
                return;
            }
            // Nothing is offered inside a comment or a string.
            lex.LineAnalysis(code, LineHead(LineOf(start)), "");
            if (code.CharColor[start] == COLOR.Comment || code.CharColor[start] == COLOR.String)
            {
                return;
            }
            // The settings store 0 for upper case and 1 for lower case; GetWordList takes 2 and 1.
            Dictionary<string, char> words = lex.GetWordList(code, start, Autocomplete == 0 ? 2 : 1);
            if (words.Count == 0)
            {
                return;
            }
            int t = LineOf(start);
            list.Words = new Dictionary<string, char>(words);
            list.Label = c.ToString();
            list.Csr = start - code.TextIndex[t].Start;
            // The list can still have nothing to show for this label, and then it stays hidden.
            if (!list.HasWords())
            {
                return;
            }
            // The list is at most 8 rows high plus 4 pixels; with ch=16 and 10 items, h = 8*16+4 =
            // 132. It opens under the caret line.
            int h = Math.Min(8, list.Items.Count) * ch + 4;
            int x = GutterWidth() + (ColumnOf(start) - left) * cw;
            int y = RulerHeight() + (t - top + 1) * ch;
            // If the list would run past the bottom and fits above the caret line, it is placed
            // above that line.
            if (y + h > ClientSize.Height && y - ch - h >= 0)
            {
                y = y - ch - h;
            }
            list.SetBounds(x, y, 16 * cw, h);
            list.Visible = true;
            list.BringToFront();
            // Focus moves to the list so that the keys which follow reach it.
            list.Focus();
        }

        //------------------------------------------------------
        //  マウス

        /// <summary>
        /// 座標に当たる位置
        /// </summary>
        private int PointToIndex(Point p)
        {
            // The row uses floor and the column uses rounding, so a click past a character's
            // midpoint places the caret after that character; with cw=8, a 13-pixel offset gives
            // 1.625, which rounds to column 2.
            int t = top + (int)Math.Floor((p.Y - RulerHeight()) / (double)ch);
            t = Math.Max(0, Math.Min(t, code.TextIndex.Length - 1));
            int col = left + (int)Math.Round((p.X - GutterWidth()) / (double)cw);
            return IndexAt(t, Math.Max(0, col));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            // Any click hides the word list, and clicks on the ruler do nothing more.
            list.Visible = false;
            if (e.Button != MouseButtons.Left || e.Y < RulerHeight())
            {
                return;
            }
            if (e.X < GutterWidth())
            {
                // 左余白：クリックでブックマーク、ダブルクリックで折りたたみ
                int t = top + (e.Y - RulerHeight()) / ch;
                if (t < code.TextIndex.Length)
                {
                    // The first click of a double click set a bookmark; the second takes it back.
                    ToggleBookmark(code.TextIndex[t].Line);
                    if (e.Clicks == 2)
                    {
                        ToggleFold(t);
                    }
                }
                return;
            }
            int idx = PointToIndex(e.Location);
            int line = LineOf(idx);
            // A double click past the end of a line moves the caret as a single click does.
            if (e.Clicks == 2 && idx < LineEnd(line))
            {
                // ダブルクリックで単語選択
                Position w = lex.GetSelectedWord(code, line, idx);
                // The word is clipped to the clicked line, and the caret goes to its end.
                sel = new Position(Math.Max(w.Start, LineHead(line)), Math.Min(w.End, LineEnd(line)));
                csr = sel.End;
                wantcol = -1;
                Invalidate();
                NotifyCursor();
                return;
            }
            // Shift+click extends the selection from its anchor to the clicked position.
            MoveCaret(idx, (ModifierKeys & Keys.Shift) != 0);
            dragging = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Drag-selecting continues only while the left button is still held after a press in
            // the text area.
            if (dragging && e.Button == MouseButtons.Left)
            {
                MoveCaret(PointToIndex(e.Location), true);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            dragging = false;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // Each 120-unit wheel notch scrolls 3 lines, and a negative Delta scrolls down: -240
            // adds 6 to top. Integer division makes a partial notch such as 60 scroll nothing.
            top -= e.Delta / 120 * 3;
            UpdateView();
        }
    }
}
