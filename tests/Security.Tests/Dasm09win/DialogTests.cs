using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dasm09win;
using DasmLibrary;
using Xunit;
using static Security.Tests.Dasm09winTests;

namespace Security.Tests
{
    // The Dasm09win dialogs as frmMain and frmDumpDialog open them. Each test shows frmMain (under
    // xvfb-run) with a small 6809 image loaded at $1000, puts the caret where a click would, runs the
    // program's own handler and answers the modal dialog it opens as Dasm09winTests does.
    public class DialogTests : IDisposable
    {
        // 1000 LDA #$41 / 1002 STA $1020 / 1005 JSR $100C / 1008 BRA * / 100A LDA #$41 / 100C RTS
        // 100D "HELLO" / 1012 four zero bytes (an automatic RMB) / 1016 LDA #$41 / 1018 RTS
        static readonly byte[] Bin =
        {
            0x86, 0x41, 0xB7, 0x10, 0x20, 0xBD, 0x10, 0x0C, 0x20, 0xFE, 0x86, 0x41, 0x39,
            0x48, 0x45, 0x4C, 0x4C, 0x4F, 0x00, 0x00, 0x00, 0x00, 0x86, 0x41, 0x39,
        };

        readonly frmMain main = new frmMain();

        public void Dispose()
        {
            Set(main, "IsUpdDef", false);
            main.Dispose();
        }

        void Load(DasmLib.BinType type = DasmLib.BinType.M6809)
        {
            main.Show();
            Set(main, "Binary", Bin);
            Set(main, "binType", type);
            Set(main, "StartAddr", 0x1000);
            Set(main, "EntryAddr", 0x1000);
            Call(main, "DisAssemble");
        }

        RichTextBox Txt => Get<RichTextBox>(main, "txtMain");
        Dictionary<int, DasmLib.Label> Labels => Get<Dictionary<int, DasmLib.Label>>(main, "label");
        Dictionary<int, DasmLib.Work> Works => Get<Dictionary<int, DasmLib.Work>>(main, "work");
        Dictionary<int, DasmLib.Comment> Comments => Get<Dictionary<int, DasmLib.Comment>>(main, "comment");
        DasmLib.DasmText[] List => Get<DasmLib>(main, "dasm").DasmList;
        DasmLib.DasmText Code(int addr) => List.First(t => t.Address == addr && t.Bytes > 0);

        // Selects the lines from addr to last (or puts the caret on addr's line) and clicks, as a user would.
        void Caret(int addr, int last = -1)
        {
            int start = Txt.GetFirstCharIndexFromLine((int)Call(main, "Addr2Line", addr));
            int end = last < 0 ? start : Txt.GetFirstCharIndexFromLine((int)Call(main, "Addr2Line", last)) + 1;
            Txt.Select(start, end - start);
            Call(main, "TxtMain_MouseClick", null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        }

        // mnuEditLabel_Click: an automatic label renamed in the dialog becomes a manual one, so the new name
        // is kept at the label and its caller; the change is marked unsaved and the caret stays put.
        [Fact]
        public void LabelDialog_RenamedAutoLabelSurvivesTheNextRun()
        {
            Load();
            Caret(0x100C);
            int caret = Txt.SelectionStart;
            using (Answer(f => { Get<TextBox>(f, "txtName").Text = "SUB"; Click(f, "btnOK_Click"); }))
                Click(main, "mnuEditLabel_Click");
            Assert.Contains("SUB", Code(0x1005).Operand);
            Assert.Contains("SUB", Code(0x100C).Label);
            Assert.True(Get<bool>(main, "IsUpdDef"));
            Assert.Equal(caret, Txt.SelectionStart);
        }

        [Fact]
        public void LabelDialog_DeleteRemovesTheLabel()
        {
            Load();
            Labels[0x100A] = new DasmLib.Label("SECOND", false, false);
            Call(main, "DisAssemble");
            Caret(0x100A);
            using (Answer(f => Click(f, "btnDelete_Click"))) Click(main, "mnuEditLabel_Click");
            Assert.False(Labels.ContainsKey(0x100A));
            Assert.DoesNotContain("SECOND", Code(0x100A).Label);
        }

        // mnuEditWork_Click: the dialog starts with the selected byte count; FCC lists the bytes as one string.
        [Fact]
        public void WorkDialog_SetsStringAreaOverSelection()
        {
            Load();
            Caret(0x100D, 0x1011);
            decimal shown = 0;
            using (Answer(f =>
            {
                shown = Get<NumericUpDown>(f, "numBytes").Value;
                Get<ComboBox>(f, "cmbType").SelectedIndex = 2;
                Click(f, "btnOK_Click");
            }))
                Click(main, "mnuEditWork_Click");
            Assert.Equal(5m, shown);
            Assert.Contains("FCC", Code(0x100D).Opcode);
            Assert.Contains("HELLO", Code(0x100D).Operand);
            Assert.True(Get<bool>(main, "IsUpdDef"));
        }

        // An automatic area set again in the dialog (here DS on an 8080 image) becomes a manual one.
        [Fact]
        public void WorkDialog_For8080SetsDsAsManualArea()
        {
            Load(DasmLib.BinType.I8080A);
            Caret(0x1012, 0x1015);
            using (Answer(f => { Get<ComboBox>(f, "cmbType").SelectedIndex = 3; Click(f, "btnOK_Click"); }))
                Click(main, "mnuEditWork_Click");
            Assert.Contains("DS", Code(0x1012).Opcode);
            Assert.False(Works[0x1012].Auto);
        }

        // mnuEditComment_Click and mnuEditTitle_Click.
        void Comment(int addr, string lines, string code)
        {
            Caret(addr);
            using (Answer(f => { Get<TextBox>(f, "txtLine").Text = lines; Get<TextBox>(f, "txtCode").Text = code; Click(f, "btnOK_Click"); }))
                Click(main, "mnuEditComment_Click");
        }

        // Trailing empty lines are dropped; the line comment goes above the code line, the code comment beside it.
        [Fact]
        public void CommentDialog_SetsLineAndCodeComment()
        {
            Load();
            Comment(0x1016, "SUB ROUTINE\r\n\r\n", "load A");
            Assert.Single(Comments[0x1016].LineComment);
            int i = Array.IndexOf(List, Code(0x1016));
            Assert.Contains("*SUB ROUTINE", List[i - 1].Comment);
            Assert.Contains("load A", List[i].Comment);
            Assert.True(Get<bool>(main, "IsUpdDef"));
        }

        [Fact]
        public void CommentDialog_EmptyTextRemovesComment()
        {
            Load();
            Comment(0x1016, "SUB", "x");
            Comment(0x1016, "", " ");
            Assert.False(Comments.ContainsKey(0x1016));
            Assert.DoesNotContain(List, t => t.Comment.Contains("SUB"));
        }

        [Fact]
        public void CommentDialog_SetsTitle()
        {
            Load();
            using (Answer(f => { Get<TextBox>(f, "txtLine").Text = "TEST PROGRAM\r\nby me"; Click(f, "btnOK_Click"); }))
                Click(main, "mnuEditTitle_Click");
            Assert.Contains("*TEST PROGRAM", List[0].Comment);
            Assert.Contains("*by me", List[1].Comment);
            Assert.True(Get<bool>(main, "IsUpdDef"));
        }

        // mnuSearchComment_Click: the caret goes to the line of the comment chosen in the jump dialog.
        [Fact]
        public void JumpDialog_MovesToChosenComment()
        {
            Load();
            Comment(0x100A, "FIRST", "");
            Comment(0x1016, "SECOND", "");
            using (Answer(f => { Get<ListBox>(f, "lstJump").SelectedIndex = 1; Click(f, "btnOK_Click"); }))
                Click(main, "mnuSearchComment_Click");
            Assert.Contains("*SECOND", List[Txt.GetLineFromCharIndex(Txt.SelectionStart)].Comment);
        }

        // mnuSearchFind_Click (listing): the find dialog is modeless; next and previous move the selection.
        [Fact]
        public void FindDialog_FindsTextInListing()
        {
            Load();
            Txt.Select(0, 0);
            Click(main, "mnuSearchFind_Click");
            var dlg = Get<frmFindDialog>(main, "findDlg");
            Get<TextBox>(dlg, "txtFind").Text = "LDA";
            int first = Txt.Text.IndexOf("LDA"), second = Txt.Text.IndexOf("LDA", first + 1);
            Click(dlg, "btnNext_Click");
            Assert.Equal(first, Txt.SelectionStart);
            Click(dlg, "btnNext_Click");
            Assert.Equal((second, "LDA"), (Txt.SelectionStart, Txt.SelectedText));
            Click(dlg, "btnPrev_Click");
            Assert.Equal(first, Txt.SelectionStart);
            dlg.Dispose();
        }

        // frmDumpDialog.mnuSearchFind_Click on the dump that mnuViewDump_Click opens at the caret line: a
        // byte search through Find's callback.
        frmDumpDialog Dump()
        {
            Click(main, "mnuViewDump_Click");
            var dump = Get<frmDumpDialog>(main, "dumpDlg");
            Click(dump, "mnuSearchFind_Click");
            return dump;
        }

        [Fact]
        public void FindDialog_FindsBytesInDump()
        {
            Load();
            Txt.Select(0, 0);
            var dump = Dump();
            var dlg = Get<frmFindDialog>(dump, "findDlg");
            Get<TextBox>(dlg, "txtFind").Text = "86 41";
            Click(dlg, "btnNext_Click");
            Assert.Equal(0x1000, Get<int>(dump, "curAddr"));
            Click(dlg, "btnNext_Click");
            Assert.Equal((0x100A, 2), (Get<int>(dump, "curAddr"), Get<int>(dump, "bytes")));
            Click(dlg, "btnPrev_Click");
            Assert.Equal(0x1000, Get<int>(dump, "curAddr"));
            dump.Dispose();
        }

        // The dump passes the selected bytes "86 41 " as the text; F3 finds the next ones before anything is typed.
        [Fact]
        public void FindDialog_SelectedBytesAreSearchableAtOnce()
        {
            Load();
            Caret(0x100A);
            var dump = Dump();
            Click(dump, "mnuSearchFindNext_Click");
            Assert.Equal(0x1016, Get<int>(dump, "curAddr"));
            dump.Dispose();
        }

        [Fact]
        public void FindDialog_TextThatIsNotHexMatchesNothing()
        {
            Load();
            var dump = Dump();
            var dlg = Get<frmFindDialog>(dump, "findDlg");
            Get<TextBox>(dlg, "txtFind").Text = "86 4G";
            Click(dlg, "btnNext_Click");
            Assert.Empty(Get<Find>(dump, "find").TargetBytes);
            Assert.Equal(0, Get<int>(dump, "bytes"));
            dump.Dispose();
        }
    }
}
