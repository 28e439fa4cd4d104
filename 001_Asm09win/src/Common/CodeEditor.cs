/*
 * Holds the editing state of the code editor control and applies every change made through it. The
 * text lives in a Code model whose Text may carry fold marks FoldS and FoldE at the start of
 * physical lines; the caret csr and the selection sel index that marked text, while Text,
 * SelectedText, the clipboard and undo records use plain text. Typing, deleting, pasting, undo and
 * redo go through Replace, which rewrites the model, shifts bookmarks, re-runs the lexer and
 * records undo; callers then place the caret and call Edited, which refreshes the view and raises
 * CursorMove, SelectionChanged and TextChanged. Folding adds and removes marks with InsertMark and
 * RemoveMarks, which shift caret and selection along with them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Common
{
    /// <summary>
    /// コードエディタ
    /// </summary>
    public partial class CodeEditor : UserControl
    {
        //------------------------------------------------------
        //  イベント

        /// <summary>
        /// テキスト更新イベント
        /// </summary>
        public delegate void TextChangedHandler(object sender, TextEventArgs e);
        public class TextEventArgs : EventArgs
        {
        }

        /// <summary>
        /// カーソル移動イベント
        /// </summary>
        public delegate void CursorMoveHandler(object sender, CursorEventArgs e);
        public class CursorEventArgs : EventArgs
        {
            /// <summary>
            /// Column counts display columns from the line's input head, so a fold mark does not
            /// shift it; Y is the physical line, not the display line.
            /// </summary>
            public int Column;     //  桁(0～)
            public int Y;          //  行(0～)
        }

        /// <summary>
        /// 範囲選択イベント
        /// </summary>
        public delegate void SelectionChangedHandler(object sender, SelectionEventArgs e);
        public class SelectionEventArgs : EventArgs
        {
            /// <summary>
            /// True while the selection is not empty.
            /// </summary>
            public bool Selecting; //  選択中
        }

        /// <summary>
        /// Raised by edits made in the editor (typing, Insert, cut, paste, undo and redo); setting
        /// Text loads a new text and does not raise it.
        /// </summary>
        public new event TextChangedHandler TextChanged;
        /// <summary>
        /// NotifyCursor raises CursorMove only when the caret's point changes, and SelectionChanged
        /// only when the selection turns empty or non-empty.
        /// </summary>
        public event CursorMoveHandler CursorMove;
        public event SelectionChangedHandler SelectionChanged;

        //------------------------------------------------------

        /// <summary>
        /// 折りたたみ開始/折りたたみ行
        /// </summary>
        private const char FoldS = '\x0e';
        /// <summary>
        /// FoldS starts a folded line and FoldE starts each hidden line below it; StripFold removes
        /// both, so they never reach Text, the clipboard or undo records.
        /// </summary>
        private const char FoldE = '\x0f';

        /// <summary>
        /// プログラムコード
        /// </summary>
        private Code code = new Code();

        /// <summary>
        /// 字句解析
        /// </summary>
        private Lex lex = new Lex09(false, false, false);

        /// <summary>
        /// Caret index into code.Text; fold markers count as characters, so it equals a plain text
        /// index only while nothing is folded.
        /// </summary>
        private int csr;

        /// <summary>
        /// 選択範囲(Start &lt;= End)
        /// </summary>
        private Position sel;

        /// <summary>
        /// Display column that Up, Down, PageUp and PageDown try to keep.
        /// </summary>
        private int wantcol = -1;

        /// <summary>
        /// ブックマーク(物理行)
        /// </summary>
        private HashSet<int> bookmarks = new HashSet<int>();

        /// <summary>
        /// One undo step: at Index (a plain index, without fold markers) Removed was replaced by
        /// Inserted.
        /// </summary>
        private class UndoInfo
        {
            /// <summary>
            /// Index is in plain-text units, so Undo and Redo unfold the text before replaying a
            /// step.
            /// </summary>
            public int Index;
            public string Removed;
            public string Inserted;
        }
        /// <summary>
        /// undo holds the newest step on top; any newly recorded edit clears redo.
        /// </summary>
        private Stack<UndoInfo> undo = new Stack<UndoInfo>();
        private Stack<UndoInfo> redo = new Stack<UndoInfo>();

        /// <summary>
        /// 前回通知したカーソル位置/選択状態
        /// </summary>
        private Point lastpoint = new Point(-1, -1);
        /// <summary>
        /// lastpoint starts at (-1, -1), which no caret point equals, so the first NotifyCursor
        /// raises CursorMove.
        /// </summary>
        private bool selecting;

        /// <summary>
        /// These settings are kept here because SetLex builds a new lexer each time and copies them
        /// into it.
        /// </summary>
        private EditMode mode = EditMode.MC6809;
        private bool iscase = true;
        private bool sepop = true;
        private bool undef;
        private bool is6309;
        private HashSet<string> extlabels = new HashSet<string>();

        public CodeEditor()
        {
            // The empty model is lexed before the view is set up.
            lex.LexAnalysis(code);
            InitializeView();
        }

        //------------------------------------------------------
        //  プロパティ

        /// <summary>
        /// テキスト(折りたたみ記号を除く)
        /// </summary>
        public override string Text
        {
            get
            {
                // Fold marks are stripped, so the returned text matches what was loaded plus
                // edits.
                return StripFold(code.Text);
            }
            set
            {
                // Loading a text resets the caret, the selection, undo, redo and bookmarks.
                code.Text = StripFold(value ?? "");
                csr = 0;
                sel = new Position(0, 0);
                wantcol = -1;
                undo.Clear();
                redo.Clear();
                bookmarks.Clear();
                // The new text is lexed before UpdateView reads its line index, and top and left
                // go back to the first line and column.
                lex.LexAnalysis(code);
                top = left = 0;
                UpdateView();
                NotifyCursor();
            }
        }

        /// <summary>
        /// 行単位のテキスト
        /// </summary>
        public string[] Lines
        {
            get
            {
                // Built from the model only, so a worker thread can read it.
                return Text.Split('\n');
            }
        }

        /// <summary>
        /// 選択文字列
        /// </summary>
        public string SelectedText
        {
            get
            {
                // The selection is taken from the marked text and its fold marks are removed.
                return StripFold(code.Text.Substring(sel.Start, sel.End - sel.Start));
            }
        }

        /// <summary>
        /// 選択範囲
        /// </summary>
        internal Position SelectedIndex
        {
            get
            {
                return sel;
            }
            set
            {
                // Both ends are clamped to the marked text and ordered, so Start <= End holds even
                // when given reversed; the caret moves to the end. No unfolding or normalizing is
                // done here.
                int s = Math.Max(0, Math.Min(value.Start, code.Text.Length));
                int e = Math.Max(0, Math.Min(value.End, code.Text.Length));
                sel = new Position(Math.Min(s, e), Math.Max(s, e));
                csr = sel.End;
                Invalidate();
                NotifyCursor();
            }
        }

        /// <summary>
        /// カーソル位置
        /// </summary>
        public int CurrentIndex
        {
            get
            {
                return csr;
            }
            set
            {
                int idx = Math.Max(0, Math.Min(value, code.Text.Length));
                // An index inside folded lines unfolds the text so the caret can be shown there.
                int t = LineOf(idx);
                // An index past the display line's end lies in hidden lines; it is turned into a
                // plain index before UnFoldText so it still names the same character once the
                // marks are gone.
                if (idx > LineEnd(t))
                {
                    idx = PlainIndex(idx);
                    UnFoldText();
                }
                csr = Normalize(idx);
                wantcol = -1;
                ScrollToCaret();
                Invalidate();
                NotifyCursor();
            }
        }

        /// <summary>
        /// カーソル位置(X:桁, Y:物理行)
        /// </summary>
        public Point CursorPoint
        {
            get
            {
                int t = LineOf(csr);
                // The column is counted from the input head, so a leading fold mark is not part of
                // X.
                return new Point(ColumnOf(csr) - ColumnOf(LineHead(t)), code.TextIndex[t].Line);
            }
        }

        /// <summary>
        /// カーソル表示
        /// </summary>
        public bool ShowCursor { get; set; } = true;

        /// <summary>
        /// 挿入モード
        /// </summary>
        public bool IsInsert { get; set; } = true;

        /// <summary>
        /// 読み取り専用
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// 元に戻す/やり直しの可否
        /// </summary>
        public bool CanUndo { get { return undo.Count > 0; } }
        public bool CanRedo { get { return redo.Count > 0; } }

        /// <summary>
        /// カーソル行のテキスト
        /// </summary>
        public string ScreenText
        {
            get
            {
                TextLine l = code.TextIndex[LineOf(csr)];
                // The line is taken from its display start, so a leading fold mark is part of the
                // result.
                return code.Text.Substring(l.Start, l.Length);
            }
            set
            {
                // Only the part that differs from the current line is replaced, so the caret
                // keeps its place when the new line has the same length.
                TextLine l = code.TextIndex[LineOf(csr)];
                string s = code.Text.Substring(l.Start, l.Length);
                // p counts matching leading characters and q matching trailing ones, the suffix
                // stopping before it would overlap the prefix. Replacing "LDA #1" with "LDA #12"
                // gives p = 6 and q = 0, so only "2" is inserted at l.Start + 6.
                int p = 0;
                while (p < s.Length && p < value.Length && s[p] == value[p])
                {
                    p++;
                }
                int q = 0;
                while (q < s.Length - p && q < value.Length - p && s[s.Length - 1 - q] == value[value.Length - 1 - q])
                {
                    q++;
                }
                // An identical line returns with no undo step and no events.
                if (p + q == s.Length && p + q == value.Length)
                {
                    return;
                }
                int c = csr;
                Replace(l.Start + p, s.Length - p - q, value.Substring(p, value.Length - p - q));
                // The caret returns to its old index, limited to the new end of the line.
                csr = Normalize(Math.Min(c, LineEnd(LineOf(l.Start))));
                sel = new Position(csr, csr);
                Edited();
            }
        }

        /// <summary>
        /// ラベル一覧
        /// </summary>
        public Dictionary<string, int> Labels
        {
            get
            {
                return lex.Labels;
            }
        }

        /// <summary>
        /// 外部ラベル一覧
        /// </summary>
        public HashSet<string> ExtLabels
        {
            set
            {
                // A null set becomes an empty one; the same set object goes to the current lexer
                // and is kept for later SetLex calls.
                extlabels = value ?? new HashSet<string>();
                lex.ExtLabels = extlabels;
                Invalidate();
            }
        }

        /// <summary>
        /// 編集モード
        /// </summary>
        public EditMode EditMode
        {
            get
            {
                return mode;
            }
            set
            {
                mode = value;
                // SetLex builds a new lexer for the mode and re-lexes the text.
                SetLex();
            }
        }

        /// <summary>
        /// 大文字/小文字の区別
        /// </summary>
        public bool IsCase
        {
            get
            {
                return iscase;
            }
            set
            {
                iscase = value;
                lex.IsCase = value;
                // The text is re-lexed so colours and labels follow the new case rule.
                lex.LexAnalysis(code);
                Invalidate();
            }
        }

        /// <summary>
        /// オペランドとコメントを空白で区切る(6809)
        /// </summary>
        public bool SeparateOP09
        {
            get
            {
                return sepop;
            }
            set
            {
                sepop = value;
                // Only a Lex09 has this setting; the value is still kept and given to the next
                // Lex09 that SetLex builds.
                if (lex is Lex09)
                {
                    ((Lex09)lex).SeparateOP = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// 未定義命令
        /// </summary>
        public bool IsUndef
        {
            get
            {
                return undef;
            }
            set
            {
                undef = value;
                SetLex();
            }
        }

        /// <summary>
        /// 6309命令
        /// </summary>
        public bool Is6309
        {
            get
            {
                return is6309;
            }
            set
            {
                is6309 = value;
                SetLex();
            }
        }

        /// <summary>
        /// TAB表示幅
        /// </summary>
        public int Tab1
        {
            get
            {
                return code.Tab1;
            }
            set
            {
                code.Tab1 = value;
                // The line index is rebuilt after the tab width changes, then the scroll ranges
                // follow; Tab2 and Tab3 do the same.
                code.CreateTextIndex();
                UpdateView();
            }
        }
        public int Tab2
        {
            get
            {
                return code.Tab2;
            }
            set
            {
                code.Tab2 = value;
                code.CreateTextIndex();
                UpdateView();
            }
        }
        public int Tab3
        {
            get
            {
                return code.Tab3;
            }
            set
            {
                code.Tab3 = value;
                code.CreateTextIndex();
                UpdateView();
            }
        }

        /// <summary>
        /// TABキーで空白を入力
        /// </summary>
        public bool TabSpace { get; set; }

        /// <summary>
        /// 改行時に字下げ
        /// </summary>
        public bool Indent { get; set; } = true;

        /// <summary>
        /// 入力補完(-1:なし, 0:大文字, 1:小文字)
        /// </summary>
        public int Autocomplete { get; set; } = -1;

        //------------------------------------------------------
        //  編集

        /// <summary>
        /// 選択範囲を文字列で置き換える
        /// </summary>
        public void Insert(string s)
        {
            if (ReadOnly)
            {
                return;
            }
            // With a selection the selected range is replaced, otherwise s goes in at the caret;
            // afterwards the caret sits after the inserted text with nothing selected.
            int start = sel.Start != sel.End ? sel.Start : csr;
            int length = sel.Start != sel.End ? sel.End - sel.Start : 0;
            csr = Replace(start, length, s);
            sel = new Position(csr, csr);
            wantcol = -1;
            ScrollToCaret();
            Edited();
        }

        /// <summary>
        /// 切り取り
        /// </summary>
        public void CutKey()
        {
            if (sel.Start != sel.End)
            {
                // DelKey removes the selection through Insert, which does nothing under ReadOnly,
                // so the text is then only copied.
                CopyKey();
                DelKey();
            }
        }

        /// <summary>
        /// コピー
        /// </summary>
        public void CopyKey()
        {
            if (sel.Start != sel.End)
            {
                // Line ends are stored as "\n" and written with the platform's newline; Replace
                // turns them back into "\n" on paste.
                Clipboard.SetText(SelectedText.Replace("\n", Environment.NewLine));
            }
        }

        /// <summary>
        /// 貼り付け
        /// </summary>
        public void PasteKey()
        {
            if (Clipboard.ContainsText())
            {
                Insert(Clipboard.GetText());
            }
        }

        /// <summary>
        /// 削除
        /// </summary>
        public void DelKey()
        {
            if (sel.Start != sel.End)
            {
                Insert("");
                return;
            }
            int t = LineOf(csr);
            // Inside the line the character at the caret is removed; at the line end the newline
            // is, which joins the next display line; on the last line nothing happens.
            if (csr < LineEnd(t))
            {
                RemoveAt(csr, csr + 1);
            }
            else if (t + 1 < code.TextIndex.Length)
            {
                // Joining with the next line must not swallow folded lines or a fold mark.
                if (LineHead(t + 1) - csr > 1)
                {
                    UnFoldText();
                }
                RemoveAt(csr, csr + 1);
            }
        }

        /// <summary>
        /// 後退削除
        /// </summary>
        public void BsKey()
        {
            if (sel.Start != sel.End)
            {
                Insert("");
                return;
            }
            int t = LineOf(csr);
            // Inside the line the character before the caret is removed; at the head the previous
            // line's newline is, joining the two lines.
            if (csr > LineHead(t))
            {
                RemoveAt(csr - 1, csr);
            }
            else if (t > 0)
            {
                // More than one character between the previous display line's end and the caret
                // means hidden lines or a fold mark lie before it.
                if (csr - LineEnd(t - 1) > 1)
                {
                    UnFoldText();
                }
                RemoveAt(csr - 1, csr);
            }
        }

        /// <summary>
        /// 元に戻す
        /// </summary>
        public void Undo()
        {
            if (ReadOnly || undo.Count == 0)
            {
                return;
            }
            UndoInfo u = undo.Pop();
            // Undo records use plain indexes, so the text is unfolded first; passing false keeps
            // the replay off the undo stack and leaves redo as it is.
            UnFoldText();
            Replace(u.Index, u.Inserted.Length, u.Removed, false);
            redo.Push(u);
            // The caret goes after the restored text.
            csr = u.Index + u.Removed.Length;
            sel = new Position(csr, csr);
            ScrollToCaret();
            Edited();
        }

        /// <summary>
        /// やり直し
        /// </summary>
        public void Redo()
        {
            if (ReadOnly || redo.Count == 0)
            {
                return;
            }
            UndoInfo u = redo.Pop();
            UnFoldText();
            Replace(u.Index, u.Removed.Length, u.Inserted, false);
            undo.Push(u);
            // The caret goes after the re-inserted text.
            csr = u.Index + u.Inserted.Length;
            sel = new Position(csr, csr);
            ScrollToCaret();
            Edited();
        }

        /// <summary>
        /// 範囲を削除してカーソルを置く
        /// </summary>
        private void RemoveAt(int start, int end)
        {
            if (ReadOnly)
            {
                return;
            }
            // The removed range becomes a caret at its start.
            csr = Replace(start, end - start, "");
            sel = new Position(csr, csr);
            wantcol = -1;
            ScrollToCaret();
            Edited();
        }

        /// <summary>
        /// Replaces length characters at start with s, re-lexes and records the step for undo;
        /// returns the index just after the inserted text. The caller places the caret and then
        /// calls Edited.
        /// </summary>
        private int Replace(int start, int length, string s, bool record = true)
        {
            // Line ends are normalized to "\n" and NUL characters and fold marks are dropped;
            // "A\r\nB\rC" becomes "A\nB\nC".
            s = StripFold(s.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\0", ""));
            // A range holding a fold mark is replaced in unfolded text, so no folded line is left
            // without its first line.
            if (code.Text.IndexOfAny(new char[] { FoldS, FoldE }, start, length) >= 0)
            {
                // Both ends become plain indexes before UnFoldText removes the marks they are
                // counted against.
                int end = PlainIndex(start + length);
                start = PlainIndex(start);
                length = end - start;
                UnFoldText();
            }
            string removed = code.Text.Substring(start, length);

            // ブックマークの行を移動
            int line = code.Text.Take(start).Count(c => c.Equals('\n'));
            int diff = s.Count(c => c.Equals('\n')) - removed.Count(c => c.Equals('\n'));
            if (diff != 0)
            {
                int last = line + removed.Count(c => c.Equals('\n'));
                bookmarks = new HashSet<int>(bookmarks
                    .Where(b => b <= line || b > last)
                    .Select(b => b > last ? b + diff : b));
            }

            // The model is changed and re-lexed before the undo step is built.
            code.Remove(start, length);
            code.Insert(start, s);
            lex.LexAnalysis(code);

            if (record)
            {
                // Index and Removed are stored in plain-text form so the step still fits after
                // later folding.
                UndoInfo u = new UndoInfo { Index = PlainIndex(start), Removed = StripFold(removed), Inserted = s };
                // 連続した1文字入力は1回で元に戻す
                if (undo.Count > 0 && u.Removed.Equals("") && s.Length == 1 && !s.Equals("\n"))
                {
                    UndoInfo p = undo.Peek();
                    // A typed character joins the top step when that step also only inserted, ends
                    // exactly where this one starts and has no newline; typing "L", "D", "A" at
                    // index 10 leaves one step inserting "LDA" at 10.
                    if (p.Removed.Equals("") && p.Index + p.Inserted.Length == u.Index && !p.Inserted.Contains("\n"))
                    {
                        p.Inserted += s;
                        u = null;
                    }
                }
                if (u != null)
                {
                    undo.Push(u);
                }
                redo.Clear();
            }
            // The returned index is in the text as it now stands, unfolded if the range held a
            // mark.
            return start + s.Length;
        }

        /// <summary>
        /// 編集後の通知
        /// </summary>
        private void Edited()
        {
            // The view is refreshed first, so handlers of the events below see an updated caret
            // and scroll position.
            UpdateView();
            NotifyCursor();
            TextChanged?.Invoke(this, new TextEventArgs());
        }

        /// <summary>
        /// カーソル移動/範囲選択の通知
        /// </summary>
        private void NotifyCursor()
        {
            Point p = CursorPoint;
            if (p != lastpoint)
            {
                lastpoint = p;
                CursorMove?.Invoke(this, new CursorEventArgs { Column = p.X, Y = p.Y });
            }
            bool s = sel.Start != sel.End;
            if (s != selecting)
            {
                selecting = s;
                SelectionChanged?.Invoke(this, new SelectionEventArgs { Selecting = s });
            }
        }

        /// <summary>
        /// 字句解析の切り替え
        /// </summary>
        private void SetLex()
        {
            switch (mode)
            {
                // A new lexer is built for each mode, and the settings kept in this class are
                // copied into it before the text is re-lexed.
                case EditMode.OS9: lex = new Lex09(true, undef, is6309) { SeparateOP = sepop }; break;
                case EditMode.I8080: lex = new Lex80(false, undef); break;
                case EditMode.Z80: lex = new Lex80(true, undef); break;
                case EditMode.YC: lex = new LexYC(); break;
                default: lex = new Lex09(false, undef, is6309) { SeparateOP = sepop }; break;
            }
            lex.IsCase = iscase;
            lex.ExtLabels = extlabels;
            lex.LexAnalysis(code);
            Invalidate();
        }

        //------------------------------------------------------
        //  ブックマーク/参照

        /// <summary>
        /// 単語の参照位置一覧(X:物理行, Y:桁)
        /// </summary>
        public HashSet<Point> GetReferencedPos(string word)
        {
            HashSet<Point> pos = new HashSet<Point>();
            if (word == null || word.Equals(""))
            {
                return pos;
            }
            for (int f = 0; f < code.FileIndex.Length; f++)
            {
                int start = code.FileIndex[f].Start;
                // A leading fold mark is skipped so analysis starts at the line's text; Y is a
                // character offset from the physical line's first index, mark included.
                int head = start < code.Text.Length && (code.Text[start] == FoldS || code.Text[start] == FoldE) ? start + 1 : start;
                lex.LineAnalysis(code, head, word);
                foreach (Position r in lex.Ranges)
                {
                    pos.Add(new Point(f, r.Start - start));
                }
            }
            return pos;
        }

        /// <summary>
        /// ブックマーク一覧(X:物理行, Y:桁)
        /// </summary>
        public HashSet<Point> GetBookmarkList()
        {
            // Each bookmark becomes (physical line, 0).
            return new HashSet<Point>(bookmarks.OrderBy(b => b).Select(b => new Point(b, 0)));
        }

        /// <summary>
        /// ブックマーク全解除
        /// </summary>
        public void ClearBookmark()
        {
            bookmarks.Clear();
            Invalidate();
        }

        /// <summary>
        /// ブックマーク設定/解除
        /// </summary>
        private void ToggleBookmark(int line)
        {
            // Remove returns false when the line had no bookmark, in which case one is added.
            if (!bookmarks.Remove(line))
            {
                bookmarks.Add(line);
            }
            Invalidate();
        }

        /// <summary>
        /// 物理行のテキスト(折りたたみ記号を含む)
        /// </summary>
        public string GetPhysicalText(int line)
        {
            if (line < 0 || line >= code.FileIndex.Length)
            {
                return "";
            }
            // An index outside the physical lines gives an empty string.
            return code.Text.Substring(code.FileIndex[line].Start, code.FileIndex[line].Length);
        }

        //------------------------------------------------------
        //  折りたたみ

        /// <summary>
        /// 折りたたみを全て解除
        /// </summary>
        public void UnFoldText()
        {
            List<int> marks = new List<int>();
            // A mark can sit only at a physical line start, so only those indexes are checked.
            for (int f = 0; f < code.FileIndex.Length; f++)
            {
                int p = code.FileIndex[f].Start;
                if (p < code.Text.Length && (code.Text[p] == FoldS || code.Text[p] == FoldE))
                {
                    marks.Add(p);
                }
            }
            RemoveMarks(marks);
        }

        /// <summary>
        /// 表示行の折りたたみ/解除
        /// </summary>
        private void ToggleFold(int t)
        {
            // A line already starting with FoldS is unfolded: its mark and those of the FoldE
            // lines right after it are collected.
            int f = code.TextIndex[t].Line;
            int p = code.FileIndex[f].Start;
            List<int> marks = new List<int>();
            if (p < code.Text.Length && code.Text[p] == FoldS)
            {
                // 解除：先頭行と折りたたまれた行の記号を外す
                marks.Add(p);
                for (int g = f + 1; g < code.FileIndex.Length; g++)
                {
                    int q = code.FileIndex[g].Start;
                    if (q >= code.Text.Length || code.Text[q] != FoldE)
                    {
                        break;
                    }
                    marks.Add(q);
                }
                RemoveMarks(marks);
                return;
            }
            // Only a line starting with the lexer's fold string can be folded.
            if (!GetPhysicalText(f).StartsWith(lex.FoldString))
            {
                return;
            }
            // The block runs to the line before the next line that starts with the fold string.
            for (int g = f + 1; g < code.FileIndex.Length; g++)
            {
                string s = GetPhysicalText(g);
                // A line starting with FoldS also ends the block, so an already folded block is
                // not taken in.
                if (s.StartsWith(lex.FoldString) || s.StartsWith(FoldS.ToString()))
                {
                    break;
                }
                marks.Add(code.FileIndex[g].Start);
            }
            // A fold line followed directly by another fold line has nothing to hide and is left
            // as it is.
            if (marks.Count == 0)
            {
                return;
            }
            // Marks are inserted from the last index back so earlier indexes in the list stay
            // valid; FoldS goes in last, at p, which lies before all of them.
            for (int i = marks.Count - 1; i >= 0; i--)
            {
                InsertMark(marks[i], FoldE);
            }
            InsertMark(p, FoldS);
            lex.LexAnalysis(code);
            // A caret or selection inside the folded lines moves to the end of the first line.
            csr = Normalize(csr);
            sel = new Position(Normalize(sel.Start), Normalize(sel.End));
            UpdateView();
            NotifyCursor();
        }

        private void InsertMark(int index, char c)
        {
            code.Insert(index, c.ToString());
            // Positions at or after the index move right by one; a caret at 20 with a mark
            // inserted at 20 moves to 21, staying on the same character.
            csr = csr >= index ? csr + 1 : csr;
            sel = new Position(sel.Start >= index ? sel.Start + 1 : sel.Start, sel.End >= index ? sel.End + 1 : sel.End);
        }

        /// <summary>
        /// Removes the fold marks at the given indexes and moves the caret and selection with
        /// them.
        /// </summary>
        private void RemoveMarks(List<int> marks)
        {
            if (marks.Count == 0)
            {
                return;
            }
            // Marks are removed from the last list entry back, so with ascending indexes each
            // stored index still points at its mark; positions after a mark shift left by one.
            // Marks at 5 and 12 with the caret at 15 leave it at 13.
            for (int i = marks.Count - 1; i >= 0; i--)
            {
                code.Remove(marks[i], 1);
                csr = csr > marks[i] ? csr - 1 : csr;
                sel = new Position(sel.Start > marks[i] ? sel.Start - 1 : sel.Start, sel.End > marks[i] ? sel.End - 1 : sel.End);
            }
            lex.LexAnalysis(code);
            UpdateView();
            NotifyCursor();
        }

        /// <summary>
        /// 折りたたみ記号を除いた位置
        /// </summary>
        private int PlainIndex(int index)
        {
            // Counts the marks before index and subtracts them; with marks at 3 and 8, index 10
            // maps to 8.
            int n = 0;
            for (int i = 0; i < index && i < code.Text.Length; i++)
            {
                if (code.Text[i] == FoldS || code.Text[i] == FoldE)
                {
                    n++;
                }
            }
            return index - n;
        }

        private static string StripFold(string s)
        {
            // A string without marks is returned as is.
            if (s.IndexOfAny(new char[] { FoldS, FoldE }) < 0)
            {
                return s;
            }
            return s.Replace(FoldS.ToString(), "").Replace(FoldE.ToString(), "");
        }

        //------------------------------------------------------
        //  行/桁

        /// <summary>
        /// 位置を含む表示行
        /// </summary>
        private int LineOf(int index)
        {
            TextLine[] lines = code.TextIndex;
            int lo = 0;
            int hi = lines.Length - 1;
            while (lo < hi)
            {
                int mid = (lo + hi + 1) / 2;
                if (lines[mid].Start <= index)
                {
                    lo = mid;
                }
                else
                {
                    hi = mid - 1;
                }
            }
            return lo;
        }

        /// <summary>
        /// 表示行の入力開始位置(折りたたみ記号の後)
        /// </summary>
        private int LineHead(int t)
        {
            int p = code.TextIndex[t].Start;
            // Only FoldS is skipped.
            return p < code.Text.Length && code.Text[p] == FoldS ? p + 1 : p;
        }

        /// <summary>
        /// 表示行の終了位置
        /// </summary>
        private int LineEnd(int t)
        {
            // The index just past the line's last shown character, where its newline sits when it
            // has one.
            return code.TextIndex[t].Start + code.TextIndex[t].Length;
        }

        /// <summary>
        /// 表示行内に収めた位置
        /// </summary>
        private int Normalize(int index)
        {
            int t = LineOf(index);
            // An index before the head or past the end of its display line is moved onto the
            // nearest of the two.
            return Math.Max(LineHead(t), Math.Min(index, LineEnd(t)));
        }

        /// <summary>
        /// 位置の表示桁
        /// </summary>
        private int ColumnOf(int index)
        {
            int t = LineOf(index);
            int x = 0;
            // Widths are summed from the display line's start, fold mark included, up to index.
            for (int i = code.TextIndex[t].Start; i < index && i < code.CharWidth.Length; i++)
            {
                x += code.CharWidth[i];
            }
            return x;
        }

        /// <summary>
        /// 表示行の桁に当たる位置
        /// </summary>
        private int IndexAt(int t, int col)
        {
            int i = LineHead(t);
            int x = ColumnOf(i);
            int end = LineEnd(t);
            // Walks from the head until the next character would pass col, so a column inside a
            // wide character maps to that character's start; with widths 1, 2 and 1 from column 0,
            // col 2 stops at the second character.
            while (i < end && x + code.CharWidth[i] <= col)
            {
                x += code.CharWidth[i++];
            }
            return i;
        }
    }
}
