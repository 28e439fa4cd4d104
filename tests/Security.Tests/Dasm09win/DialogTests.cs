using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Dasm09win;
using DasmLibrary;
using Xunit;

namespace Security.Tests
{
    // The Dasm09win dialogs as frmMain and frmDumpDialog use them. Each test shows frmMain (under
    // xvfb-run) with a small 6809 image loaded at $1000, drives a dialog through its own handlers by
    // reflection in place of ShowDialog, and hands the result back to frmMain as its handler does.
    public class DialogTests
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // 1000 LDA #$41 / 1002 STA $1020 / 1005 JSR $100C / 1008 BRA * / 100A LDA #$41 / 100C RTS
        // 100D "HELLO" / 1012 four zero bytes (an automatic RMB) / 1016 LDA #$41 / 1018 RTS
        static readonly byte[] Bin =
        {
            0x86, 0x41, 0xB7, 0x10, 0x20, 0xBD, 0x10, 0x0C, 0x20, 0xFE, 0x86, 0x41, 0x39,
            0x48, 0x45, 0x4C, 0x4C, 0x4F, 0x00, 0x00, 0x00, 0x00, 0x86, 0x41, 0x39,
        };

        static object Get(object o, string name) => o.GetType().GetField(name, Any).GetValue(o);
        static void Set(object o, string name, object v) => o.GetType().GetField(name, Any).SetValue(o, v);
        static object Call(object o, string name, params object[] args) => o.GetType().GetMethod(name, Any).Invoke(o, args);
        static void Click(object o, string name) => Call(o, name, o, EventArgs.Empty);
        static T Ctl<T>(object o, string name) => (T)Get(o, name);

        static void Sta(Action body)
        {
            Exception err = null;
            var t = new Thread(() => { try { body(); } catch (Exception e) { err = e; } });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            t.Join();
            if (err != null) ExceptionDispatchInfo.Capture(err).Throw();
        }

        static frmMain Main(DasmLib.BinType type = DasmLib.BinType.M6809)
        {
            var main = new frmMain();
            main.Show();
            Set(main, "Binary", Bin);
            Set(main, "binType", type);
            Set(main, "StartAddr", 0x1000);
            Set(main, "EntryAddr", 0x1000);
            Call(main, "DisAssemble");
            return main;
        }

        static Dictionary<int, DasmLib.Work> WorkOf(frmMain main) => (Dictionary<int, DasmLib.Work>)Get(main, "work");
        static DasmLib.DasmText[] List(frmMain main) => ((DasmLib)Get(main, "dasm")).DasmList;
        static DasmLib.DasmText Code(frmMain main, int addr) => List(main).First(t => t.Address == addr && t.Bytes > 0);

        static void Close(frmMain main)
        {
            Set(main, "IsUpdDef", false);
            main.Dispose();
        }

        // mnuEditLabel_Click: LabelList, Current and IsLower in, LabelList back on OK.
        static frmLabelDialog Label(frmMain main, int addr, string name)
        {
            var dlg = new frmLabelDialog();
            dlg.LabelList = (Dictionary<int, DasmLib.Label>)Get(main, "label");
            dlg.Current = addr;
            dlg.IsLower = false;
            Call(dlg, "frmLabelDialog_Load", dlg, EventArgs.Empty);
            if (name != null) Ctl<TextBox>(dlg, "txtName").Text = name;
            return dlg;
        }

        static void Back(frmMain main, string field, object table)
        {
            Set(main, field, table);
            Call(main, "DisAssemble");
        }

        [Fact]
        public void LabelDialog_AddsLabelAtCurrentAddress() => Sta(() =>
        {
            var main = Main();
            var dlg = Label(main, 0x100A, null);
            Assert.Equal("L100A", Ctl<TextBox>(dlg, "txtName").Text);
            Ctl<TextBox>(dlg, "txtName").Text = "SECOND";
            Click(dlg, "btnOK_Click");
            Assert.Equal(DialogResult.OK, dlg.DialogResult);
            Back(main, "label", dlg.LabelList);
            Assert.Contains("SECOND", Code(main, 0x100A).Label);
            Close(main);
        });

        [Fact]
        public void LabelDialog_RenamedAutoLabelSurvivesTheNextRun() => Sta(() =>
        {
            var main = Main();
            var dlg = Label(main, 0x100C, "SUB");
            Assert.True(Ctl<CheckBox>(dlg, "ckbAuto").Checked);
            Click(dlg, "btnOK_Click");
            Back(main, "label", dlg.LabelList);
            Assert.Contains("SUB", Code(main, 0x1005).Operand);
            Assert.Contains("SUB", Code(main, 0x100C).Label);
            Close(main);
        });

        [Fact]
        public void LabelDialog_DeleteRemovesTheLabel() => Sta(() =>
        {
            var main = Main();
            var add = Label(main, 0x100A, "SECOND");
            Click(add, "btnOK_Click");
            Back(main, "label", add.LabelList);
            var dlg = Label(main, 0x100A, null);
            Click(dlg, "btnDelete_Click");
            Assert.Equal(DialogResult.OK, dlg.DialogResult);
            Back(main, "label", dlg.LabelList);
            Assert.DoesNotContain("SECOND", Code(main, 0x100A).Label);
            Close(main);
        });

        // mnuEditWork_Click: new frmWorkDialog(addr, binType, selected bytes), WorkTable in and back.
        static frmWorkDialog Work(frmMain main, int addr, DasmLib.BinType type, int bytes)
        {
            var dlg = new frmWorkDialog(addr, type, bytes);
            dlg.WorkTable = WorkOf(main);
            Call(dlg, "frmWorkDialog_Load", dlg, EventArgs.Empty);
            return dlg;
        }

        [Fact]
        public void WorkDialog_SetsStringAreaOverSelection() => Sta(() =>
        {
            var main = Main();
            var dlg = Work(main, 0x100D, DasmLib.BinType.M6809, 5);
            Assert.Equal(5m, Ctl<NumericUpDown>(dlg, "numBytes").Value);
            Ctl<ComboBox>(dlg, "cmbType").SelectedIndex = 2;
            Click(dlg, "btnOK_Click");
            Back(main, "work", dlg.WorkTable);
            Assert.Contains("FCC", Code(main, 0x100D).Opcode);
            Assert.Contains("HELLO", Code(main, 0x100D).Operand);
            Close(main);
        });

        [Fact]
        public void WorkDialog_WithoutSelectionShowsStoredAreaAndClearRemovesIt() => Sta(() =>
        {
            var main = Main();
            WorkOf(main).Add(0x100D, new DasmLib.Work(0, 3, false));
            var dlg = Work(main, 0x100D, DasmLib.BinType.M6809, 0);
            Assert.Equal(3m, Ctl<NumericUpDown>(dlg, "numBytes").Value);
            Assert.Equal("FCB", Ctl<ComboBox>(dlg, "cmbType").Text);
            Click(dlg, "btnDelete_Click");
            Back(main, "work", dlg.WorkTable);
            Assert.False(WorkOf(main).ContainsKey(0x100D));
            Assert.DoesNotContain("FCB", Code(main, 0x100D).Opcode);
            Close(main);
        });

        [Fact]
        public void WorkDialog_For8080OffersDbDwTextDs() => Sta(() =>
        {
            var main = Main(DasmLib.BinType.I8080A);
            var dlg = Work(main, 0x1012, DasmLib.BinType.I8080A, 4);
            var items = Ctl<ComboBox>(dlg, "cmbType").Items.Cast<string>().ToArray();
            Assert.Equal(new[] { "DB", "DW", "DB '...'", "DS" }, items);
            Ctl<ComboBox>(dlg, "cmbType").SelectedIndex = 3;
            Click(dlg, "btnOK_Click");
            Back(main, "work", dlg.WorkTable);
            Assert.Contains("DS", Code(main, 0x1012).Opcode);
            Assert.False(WorkOf(main)[0x1012].Auto);
            Close(main);
        });

        // mnuEditComment_Click and mnuEditTitle_Click.
        static frmCommentDialog Comment(frmMain main, int addr, string lines, string code)
        {
            var dlg = new frmCommentDialog(addr, (Dictionary<int, DasmLib.Comment>)Get(main, "comment"));
            Ctl<TextBox>(dlg, "txtLine").Text = lines;
            Ctl<TextBox>(dlg, "txtCode").Text = code;
            Click(dlg, "btnOK_Click");
            Assert.Equal(DialogResult.OK, dlg.DialogResult);
            Back(main, "comment", dlg.CommentTable);
            return dlg;
        }

        [Fact]
        public void CommentDialog_SetsLineAndCodeComment() => Sta(() =>
        {
            var main = Main();
            var dlg = Comment(main, 0x1016, "SUB ROUTINE\r\n\r\n", "load A");
            Assert.Single(dlg.CommentTable[0x1016].LineComment);
            var list = List(main);
            int i = Array.IndexOf(list, Code(main, 0x1016));
            Assert.Contains("*SUB ROUTINE", list[i - 1].Comment);
            Assert.Contains("load A", list[i].Comment);
            Close(main);
        });

        [Fact]
        public void CommentDialog_EmptyTextRemovesComment() => Sta(() =>
        {
            var main = Main();
            Comment(main, 0x1016, "SUB", "x");
            var dlg = Comment(main, 0x1016, "", " ");
            Assert.False(dlg.CommentTable.ContainsKey(0x1016));
            Assert.DoesNotContain(List(main), t => t.Comment.Contains("SUB"));
            Close(main);
        });

        [Fact]
        public void CommentDialog_SetsTitle() => Sta(() =>
        {
            var main = Main();
            var dlg = new frmCommentDialog((string[])Get(main, "title"));
            Assert.False(Ctl<TextBox>(dlg, "txtCode").Visible);
            Ctl<TextBox>(dlg, "txtLine").Text = "TEST PROGRAM\r\nby me";
            Click(dlg, "btnOK_Click");
            Set(main, "title", dlg.Title);
            Call(main, "DisAssemble");
            Assert.Contains("*TEST PROGRAM", List(main)[0].Comment);
            Assert.Contains("*by me", List(main)[1].Comment);
            Close(main);
        });

        // MoveComment: new frmJumpDialog(jump), Line on OK.
        [Fact]
        public void JumpDialog_ReturnsLineOfChosenComment() => Sta(() =>
        {
            var main = Main();
            Comment(main, 0x100A, "FIRST", "");
            Comment(main, 0x1016, "SECOND", "");
            var dlg = new frmJumpDialog((List<KeyValuePair<int, string>>)Get(main, "jump"));
            var lst = Ctl<ListBox>(dlg, "lstJump");
            Assert.Equal("1016  *SECOND", lst.Items[1]);
            lst.SelectedIndex = 1;
            Click(dlg, "btnOK_Click");
            Assert.Equal(DialogResult.OK, dlg.DialogResult);
            Assert.Contains("*SECOND", List(main)[dlg.Line].Comment);
            Close(main);
        });

        // mnuSearchFind_Click (listing): the find dialog is modeless, so the program's own handler opens it.
        [Fact]
        public void FindDialog_FindsTextInListing() => Sta(() =>
        {
            var main = Main();
            var txt = (RichTextBox)Get(main, "txtMain");
            txt.Select(0, 0);
            Click(main, "mnuSearchFind_Click");
            var dlg = (frmFindDialog)Get(main, "findDlg");
            Assert.Equal("検索", dlg.Text);
            Ctl<TextBox>(dlg, "txtFind").Text = "LDA";
            int first = txt.Text.IndexOf("LDA"), second = txt.Text.IndexOf("LDA", first + 1);
            Click(dlg, "btnNext_Click");
            Assert.Equal(first, txt.SelectionStart);
            Click(dlg, "btnNext_Click");
            Assert.Equal(second, txt.SelectionStart);
            Assert.Equal("LDA", txt.SelectedText);
            Click(dlg, "btnPrev_Click");
            Assert.Equal(first, txt.SelectionStart);
            dlg.Dispose();
            Close(main);
        });

        // frmDumpDialog.mnuSearchFind_Click: a byte search through Find's callback.
        static frmDumpDialog Dump(frmMain main, int cur, int bytes)
        {
            var dump = new frmDumpDialog(main, Bin, 0x1000, 0x1000, cur, bytes);
            dump.Show();
            Click(dump, "mnuSearchFind_Click");
            return dump;
        }

        [Fact]
        public void FindDialog_FindsBytesInDump() => Sta(() =>
        {
            var main = Main();
            var dump = Dump(main, 0x1000, 0);
            var dlg = (frmFindDialog)Get(dump, "findDlg");
            Ctl<TextBox>(dlg, "txtFind").Text = "86 41";
            Assert.Equal(new byte[] { 0x86, 0x41 }, ((Find)Get(dump, "find")).TargetBytes);
            Click(dlg, "btnNext_Click");
            Assert.Equal(0x1000, Get(dump, "curAddr"));
            Click(dlg, "btnNext_Click");
            Assert.Equal(0x100A, Get(dump, "curAddr"));
            Assert.Equal(2, Get(dump, "bytes"));
            Click(dlg, "btnPrev_Click");
            Assert.Equal(0x1000, Get(dump, "curAddr"));
            dump.Dispose();
            Close(main);
        });

        [Fact]
        public void FindDialog_SelectedBytesAreSearchableAtOnce() => Sta(() =>
        {
            var main = Main();
            // The dump passes the selection "86 41 " as text; F3 works before anything is typed.
            var dump = Dump(main, 0x100A, 2);
            Click(dump, "mnuSearchFindNext_Click");
            Assert.Equal(0x1016, Get(dump, "curAddr"));
            dump.Dispose();
            Close(main);
        });

        [Fact]
        public void FindDialog_TextThatIsNotHexMatchesNothing() => Sta(() =>
        {
            var main = Main();
            var dump = Dump(main, 0x1000, 0);
            var dlg = (frmFindDialog)Get(dump, "findDlg");
            Ctl<TextBox>(dlg, "txtFind").Text = "86 4G";
            Click(dlg, "btnNext_Click");
            Assert.Empty(((Find)Get(dump, "find")).TargetBytes);
            Assert.Equal(0, Get(dump, "bytes"));
            dump.Dispose();
            Close(main);
        });
    }
}
