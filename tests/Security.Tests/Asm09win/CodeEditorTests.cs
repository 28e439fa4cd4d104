using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Common;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The editor as frmDockTab holds it, driven through its own key and mouse handlers and the
    /// members the program calls.
    /// </summary>
    public class CodeEditorTests
    {
        const string Src09 =
            "*** main\n" +
            "START\tLDA\t#$10\tload\n" +
            "LOOP\tLDB\t,X+\n" +
            "\tBNE\tLOOP\n" +
            "\tRTS\n" +
            "*** data\n" +
            "MSG\tFCC\t/Hi/\n";

        /// <summary>
        /// frmDockTab.Designer の設定
        /// </summary>
        static CodeEditor NewEditor(string text = "")
        {
            var ed = new CodeEditor
            {
                BorderStyle = BorderStyle.FixedSingle,
                EditMode = EditMode.MC6809,
                EOFChar = "⭳",
                Indent = true,
                IsCase = true,
                IsInsert = true,
                LineNumber = true,
                NLChar = "↲",
                ReadOnly = false,
                Ruler = true,
                ShowCursor = true,
                ShowHScrollBar = true,
                Tab1 = 10,
                Tab2 = 8,
                Tab3 = 12,
                TabChar = "»",
                TabSpace = false,
                WSpcChar = "＿",
                Size = new Size(600, 400),
            };
            ed.Text = text;
            return ed;
        }

        static void Call(CodeEditor ed, string name, EventArgs e)
        {
            typeof(CodeEditor).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic, null,
                new[] { e.GetType() }, null).Invoke(ed, new object[] { e });
        }

        static void Type(CodeEditor ed, string s)
        {
            foreach (char c in s)
                Call(ed, "OnKeyPress", new KeyPressEventArgs(c));
        }

        static void Key(CodeEditor ed, Keys k)
        {
            Call(ed, "OnKeyDown", new KeyEventArgs(k));
        }

        /// <summary>
        /// Text, Lines and the caret must describe the same text.
        /// </summary>
        static void AssertAgree(CodeEditor ed, string text, int caret)
        {
            Assert.Equal(text, ed.Text);
            Assert.Equal(text.Split('\n'), ed.Lines);
            Assert.Equal(caret, ed.CurrentIndex);
            string before = text.Substring(0, caret);
            Assert.Equal(before.Count(c => c == '\n'), ed.CursorPoint.Y);
        }

        [Fact]
        public void TypingInsertsAtCaretAndInsertReplacesSelection()
        {
            var ed = NewEditor("LDA #1\nRTS");
            int changed = 0;
            var selecting = new List<bool>();
            ed.TextChanged += (s, e) => changed++;
            ed.SelectionChanged += (s, e) => selecting.Add(e.Selecting);

            ed.CurrentIndex = 3;
            Type(ed, "X");
            AssertAgree(ed, "LDAX #1\nRTS", 4);
            Assert.Equal(1, changed);

            // Shift+Right selects, Insert replaces the selection and leaves the caret after it.
            Key(ed, Keys.Right | Keys.Shift);
            Key(ed, Keys.Right | Keys.Shift);
            Assert.Equal(" #", ed.SelectedText);
            ed.Insert("\t$");
            AssertAgree(ed, "LDAX\t$1\nRTS", 6);
            Assert.Equal("", ed.SelectedText);
            Assert.Equal(new[] { true, false }, selecting);

            // Typing over a selection replaces it too; Right at a line end goes to the next line.
            Key(ed, Keys.End);
            Key(ed, Keys.Right);
            Key(ed, Keys.End | Keys.Shift);
            Type(ed, "NOP");
            AssertAgree(ed, "LDAX\t$1\nNOP", 11);
        }

        [Fact]
        public void OverwriteModeReplacesUpToLineEnd()
        {
            var ed = NewEditor("AB\nC");
            ed.IsInsert = false;
            ed.CurrentIndex = 1;
            Type(ed, "xyz");
            AssertAgree(ed, "Axyz\nC", 4);
        }

        [Fact]
        public void BackspaceAndDeleteJoinLines()
        {
            var ed = NewEditor("AB\nCD");
            ed.CurrentIndex = 3;
            Key(ed, Keys.Back);
            AssertAgree(ed, "ABCD", 2);
            ed.DelKey();
            AssertAgree(ed, "ABD", 2);
            Key(ed, Keys.Home);
            Key(ed, Keys.Delete);
            ed.BsKey();
            AssertAgree(ed, "BD", 0);
        }

        [Fact]
        public void TabStopsAndEnterIndent()
        {
            // Stops at Tab1, Tab1+Tab2, then every Tab3 columns.
            var ed = NewEditor("LOOP\tLDA\t#1\tX\n");
            ed.CurrentIndex = 5;
            Assert.Equal(10, ed.CursorPoint.X);
            ed.CurrentIndex = 9;
            Assert.Equal(18, ed.CursorPoint.X);
            ed.CurrentIndex = 12;
            Assert.Equal(30, ed.CursorPoint.X);

            // With TabSpace the Tab key fills spaces to the next stop.
            ed.TabSpace = true;
            ed.CurrentIndex = 14;
            Type(ed, "AB");
            Key(ed, Keys.Tab);
            Assert.Equal(10, ed.CursorPoint.X);
            Assert.Equal("AB        ", ed.Lines[1]);

            // Enter keeps the leading blanks of the line.
            ed.Text = "\t  LDA";
            Key(ed, Keys.End);
            Key(ed, Keys.Enter);
            Type(ed, "X");
            AssertAgree(ed, "\t  LDA\n\t  X", 11);
        }

        [Fact]
        public void BookmarksFollowTheirLines()
        {
            var ed = NewEditor("A\nB\nC\nD");
            int ch = ed.Font.Height;
            // A click in the left margin sets a bookmark on that line, a second click clears it.
            Action<int> click = line => Call(ed, "OnMouseDown",
                new MouseEventArgs(MouseButtons.Left, 1, 2, ch + 4 + line * ch + ch / 2, 0));
            click(1);
            click(3);
            click(2);
            click(2);
            Assert.Equal(new[] { new Point(1, 0), new Point(3, 0) }, ed.GetBookmarkList());

            // Lines added or removed above move them.
            ed.CurrentIndex = 0;
            ed.Insert("X\nY\n");
            Assert.Equal(new[] { new Point(3, 0), new Point(5, 0) }, ed.GetBookmarkList());
            ed.Undo();
            Assert.Equal(new[] { new Point(1, 0), new Point(3, 0) }, ed.GetBookmarkList());

            ed.ClearBookmark();
            Assert.Empty(ed.GetBookmarkList());
        }

        [Fact]
        public void FoldedLinesStayOutOfTextAndUnfold()
        {
            var ed = NewEditor(Src09);
            int ch = ed.Font.Height;
            // Double click in the margin of a "***" line folds the lines up to the next one.
            Call(ed, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 2, ch + 4 + ch / 2, 0));
            Call(ed, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 2, 2, ch + 4 + ch / 2, 0));
            Assert.Equal("\x0e*** main", ed.GetPhysicalText(0));
            Assert.Equal("\x0f\tRTS", ed.GetPhysicalText(4));
            Assert.Equal("*** data", ed.GetPhysicalText(5));
            Assert.Equal(Src09, ed.Text);
            Assert.Equal(Src09.Split('\n'), ed.Lines);
            Assert.Empty(ed.GetBookmarkList());

            // Down from the folded line lands on the next shown line.
            ed.CurrentIndex = 1;
            Key(ed, Keys.Down);
            Assert.Equal(5, ed.CursorPoint.Y);

            // References still reach folded lines; moving the caret into them unfolds.
            Assert.Equal(new[] { new Point(2, 1), new Point(3, 6) }, ed.GetReferencedPos("LOOP"));
            ed.CurrentIndex = ed.Labels["LOOP"];
            Assert.Equal("*** main", ed.GetPhysicalText(0));
            AssertAgree(ed, Src09, Src09.IndexOf("LOOP"));

            // Joining a folded line with the next one unfolds first, so no folded line is lost.
            Call(ed, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 2, ch + 4 + ch / 2, 0));
            Call(ed, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 2, 2, ch + 4 + ch / 2, 0));
            ed.CurrentIndex = 0;
            Key(ed, Keys.End);
            ed.DelKey();
            AssertAgree(ed, Src09.Remove(8, 1), 8);
        }

        /// <summary>
        /// Colours of one source under a lexer, one string per line with a letter per character.
        /// </summary>
        static string[] Colors(Lex lex, string src)
        {
            var asm = typeof(Lex).Assembly;
            var code = Activator.CreateInstance(asm.GetType("Common.Code"), true);
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            code.GetType().GetProperty("Text").SetValue(code, src);
            typeof(Lex).GetMethod("LexAnalysis", flags).Invoke(lex, new[] { code });
            var line = typeof(Lex).GetMethod("LineAnalysis", flags);
            int start = 0;
            foreach (string l in src.Split('\n'))
            {
                line.Invoke(lex, new object[] { code, start, "" });
                start += l.Length + 1;
            }
            var colors = (char[])code.GetType().GetField("CharColor").GetValue(code);
            var names = new Dictionary<char, char>
            {
                { COLOR.Fore, '.' }, { COLOR.Label, 'L' }, { COLOR.Opcode, 'O' }, { COLOR.Directive, 'D' },
                { COLOR.String, 'S' }, { COLOR.Macro, 'M' }, { COLOR.Comment, 'C' }, { COLOR.Control, ' ' },
            };
            return new string(src.Select((c, i) => c == '\n' ? c : names[colors[i]]).ToArray()).Split('\n');
        }

        [Fact]
        public void Lex09ColoursA6809AndAnOs9Source()
        {
            var src =
                "* comment\n" +
                "START LDA #'A\n" +
                "      LEAX MSG,PCR go\n" +
                "MSG   FCC /a b/\n" +
                "      $IF EQ\n" +
                "      MOD LEN,NAME\n" +
                "      CLRW";
            var c = Colors(new Lex09(false, false, false), src);
            Assert.Equal("CCCCCCCCC", c[0]);
            Assert.Equal("LLLLL OOO .SS", c[1]);
            Assert.Equal("      OOOO LLL.DDD CC", c[2]);
            Assert.Equal("LLL   DDD SSSSS", c[3]);
            Assert.Equal("      MMM ..", c[4]);
            // MOD is OS-9's, CLRW the 6309's.
            Assert.Equal("      ... ........", c[5]);
            Assert.Equal("      ....", c[6]);

            c = Colors(new Lex09(true, false, true), src);
            Assert.Equal("      DDD ........", c[5]);
            Assert.Equal("      OOOO", c[6]);
        }
    }
}
