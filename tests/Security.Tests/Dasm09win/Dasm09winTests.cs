using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Dasm09win;
using DasmLibrary;
using Xunit;

namespace Security.Tests
{
    // The disassembler program as its menus join it. Forms are built under xvfb-run; the modal dialogs
    // the handlers open are answered from a WinForms timer that runs inside their message loops.
    public class Dasm09winTests : IDisposable
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        static readonly Assembly Prog = typeof(frmMain).Assembly;
        readonly string dir = Path.Combine(Path.GetTempPath(), "dasm09win-" + Guid.NewGuid().ToString("N"));
        readonly List<Form> forms = new List<Form>();

        public Dasm09winTests()
        {
            Directory.CreateDirectory(dir);
            Settings["RecentFiles"] = "";
            Settings["IsLoadDef"] = false;
            Settings["Is6309"] = false;
            Settings["IsZ80"] = false;
        }

        public void Dispose()
        {
            foreach (Form f in forms) f.Dispose();
            Directory.Delete(dir, true);
        }

        static ApplicationSettingsBase Settings =>
            (ApplicationSettingsBase)Prog.GetType("Dasm09win.Properties.Settings").GetProperty("Default", Any).GetValue(null);

        static FieldInfo FindField(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
                if (t.GetField(name, Any | BindingFlags.DeclaredOnly) is FieldInfo f) return f;
            throw new MissingFieldException(name);
        }

        internal static T Get<T>(object o, string name) => (T)FindField(o.GetType(), name).GetValue(o);
        internal static void Set(object o, string name, object value) => FindField(o.GetType(), name).SetValue(o, value);
        internal static object Call(object o, string name, params object[] args) => o.GetType().GetMethod(name, Any).Invoke(o, args);
        static object CallStatic(string type, string name, params object[] args) => Prog.GetType(type).GetMethod(name, Any).Invoke(null, args);
        internal static void Click(object o, string handler) => Call(o, handler, null, EventArgs.Empty);

        // Answers the next modal forms in order; each answer runs after the timer tick returns. DialogTests
        // answers the dialogs with it too.
        internal static Timer Answer(params Action<Form>[] answers)
        {
            var queue = new Queue<Action<Form>>(answers);
            var seen = new HashSet<Form>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                    if (queue.Count > 0 && f.Modal && f.Visible && seen.Add(f))
                    {
                        Action<Form> a = queue.Dequeue();
                        f.BeginInvoke((Action)(() => a(f)));
                    }
                if (queue.Count == 0) timer.Stop();
            };
            timer.Start();
            return timer;
        }

        // Binary dialog: pick a radio button (and a start) and press OK.
        static Action<Form> Binary(string radio = null, int? start = null) => f =>
        {
            if (radio != null) Get<RadioButton>(f, radio).Checked = true;
            if (start != null) Get<NumericUpDown>(f, "numStart").Value = start.Value;
            Click(f, "BtnOK_Click");
        };

        // Mono's file dialog: type the name, choose the file type, press Open/Save.
        static Action<Form> FileName(string path, int type = 0) => f =>
        {
            var dlg = (FileDialog)FindField(f.GetType(), "owner").GetValue(f);
            if (type > 0) Get<ComboBox>(dlg, "fileTypeComboBox").SelectedIndex = type - 1;
            Get<ComboBox>(dlg, "fileNameComboBox").Text = path;
            Get<Button>(dlg, "openSaveButton").PerformClick();
        };

        static Action<Form> Result(DialogResult r) => f => { f.DialogResult = r; f.Close(); };

        frmMain NewMain()
        {
            var main = new frmMain();
            forms.Add(main);
            main.Show();
            return main;
        }

        string WriteFile(string name, byte[] data)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, data);
            return path;
        }

        // A 6809 program at $1000 as the assembler library builds it.
        static byte[] Prog09()
        {
            var asm = new AsmLibrary.Asm09Lib();
            asm.Execute("T.ASM", new[] { " ORG $1000", "START LDX #BUF", "LOOP LDA #$41", " STA ,X+", " CMPX #BUF+16",
                " BNE LOOP", "HANG BRA HANG", "MSG FCC /HELLO/", "BUF RMB 16", " END START" });
            return asm.Object;
        }

        static readonly byte[] Prog80 = { 0x3E, 0x41, 0xC3, 0x00, 0x01, 0xC9 };

        static string Listing(frmMain main) => Regex.Replace(Get<RichTextBox>(main, "txtMain").Text, " +", " ");

        void Open(frmMain main, string path, params Action<Form>[] answers)
        {
            using (Answer(answers))
            {
                Set(main, "filterIndex", 0);
                Assert.True((bool)Call(main, "OpenFile", path));
            }
        }

        // S-records, Intel HEX and raw images are told apart by GetBinaryType; the binary
        // dialog sets kind, start and entry; drag and drop and the recent-file items open files too.
        [Fact]
        public void OpensEachFormatByDetectionDropAndRecentFiles()
        {
            byte[] code = Prog09();
            string s19 = Path.Combine(dir, "prog.s19"), hex = Path.Combine(dir, "prog.hex");
            Common.FileUtility.WriteMotorolaS(s19, code, 0x1000, 0x1000, "PROG");
            Common.FileUtility.WriteIntelHex(hex, Prog80, 0x100, 0x100);
            string bin = WriteFile("prog.bin", code);

            var args = new object[] { bin, null, 0, 0 };
            Assert.Equal(4, CallStatic("Dasm09win.CommonCode", "GetBinaryType", args));
            Assert.Equal(code, args[1]);

            frmMain main = NewMain();
            Open(main, s19, Binary());
            Assert.Equal((DasmLib.BinType.M6809, 0x1000), (Get<DasmLib.BinType>(main, "binType"), Get<int>(main, "StartAddr")));
            Assert.Contains("LDX #$1013", Listing(main));

            Open(main, hex, Binary());
            Assert.Equal((DasmLib.BinType.I8080A, 0x100), (Get<DasmLib.BinType>(main, "binType"), Get<int>(main, "StartAddr")));
            Assert.Contains("MVI A,41H", Listing(main));

            Open(main, bin, Binary("rdb6809", 0x1000));
            Assert.Equal(0x1000, Get<int>(main, "StartAddr"));
            Assert.Equal((0, 0x1000), ((int)Settings["DefaultType"], (int)Settings["DefaultStart"]));
            Assert.Contains("BNE L1003", Listing(main));

            var data = new DataObject(DataFormats.FileDrop, new[] { hex });
            var drag = new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
            Call(main, "TxtMain_DragEnter", null, drag);
            Assert.Equal(DragDropEffects.All, drag.Effect);
            using (Answer(Binary())) Call(main, "TxtMain_DragDrop", null, drag);
            Assert.Equal(hex, Get<string>(main, "FileName"));

            var recent = Get<ToolStripMenuItem[]>(main, "mnuRecentFilesFile");
            Assert.Equal(new[] { "1 " + hex, "2 " + bin, "3 " + s19, "", "" }, recent.Select(i => i.Text));
            using (Answer(Binary())) Call(main, "mnuFileRecentFiles_Click", recent[2], EventArgs.Empty);
            Assert.Equal(s19, Get<string>(main, "FileName"));
            Assert.False(Get<Form>(main, "dumpDlg").IsDisposed);
            // The parent item opens nothing itself.
            using (Answer(Result(DialogResult.OK))) Get<ToolStripMenuItem>(main, "mnuFileRecentFiles").PerformClick();
            Assert.Equal(s19, Get<string>(main, "FileName"));
        }

        static byte[] Hex(string hex) => hex.Split(' ').Select(b => Convert.ToByte(b, 16)).ToArray();

        // A .rel file: program T, P:0100, MVI A,41H / CALL chain / RET, chain external PRINT, end at P:0100.
        static readonly byte[] Rel = Hex("84 55 25 A0 00 23 E2 0B 36 80 00 32 63 20 60 35 41 49 25 39 52 72 00 02");

        // The OS-9, .rel and 8080 kinds from the binary dialog, coloured in the text box; the Z80
        // and address switches of the View menu; the settings dialog's OK turns on 6309 and lists again.
        [Fact]
        public void ListsEachKindWithViewSwitchesAndSettings()
        {
            frmMain main = NewMain();
            Open(main, WriteFile("os9.bin", Hex("87 CD 00 16 00 0D 11 81 00 00 0F 01 00 41 C2 10 3F 06 39 AA BB CC")), Binary("rdbOs9", 0));
            Assert.Contains("OS9 $06", Listing(main));
            var txt = Get<RichTextBox>(main, "txtMain");
            Assert.DoesNotContain(txt.Text, c => c >= '\x10' && c <= '\x17');
            txt.Select(0, 1);
            Assert.Equal(Color.Sienna.ToArgb(), txt.SelectionColor.ToArgb());

            Open(main, WriteFile("t.rel", Rel), Binary("rdbRel", 0));
            Assert.Contains("CALL PRINT ;CSEG", Listing(main));
            Assert.Equal(0x100, Get<int>(main, "StartAddr"));

            Open(main, WriteFile("p.com", Prog80), Binary("rdb80", 0x100));
            Assert.Contains("MVI A,41H", Listing(main));
            Click(main, "mnuViewZ80_Click");
            Assert.Equal(DasmLib.BinType.Z80A, Get<DasmLib.BinType>(main, "binType"));
            Assert.Contains("LD A,41H", Listing(main));
            Assert.Contains("3E 41", Listing(main));
            Click(main, "mnuViewAddress_Click");
            Assert.DoesNotContain("3E 41", Listing(main));

            Open(main, WriteFile("q.bin", Hex("CD 01 02 03 04 39")), Binary("rdb6809", 0x2000));
            Assert.DoesNotContain("LDQ", Listing(main));
            using (Answer(f => { Get<CheckBox>(f, "ckb6309").Checked = true; Click(f, "btnOK_Click"); }))
                Click(main, "mnuOtherSetting_Click");
            Assert.True((bool)Settings["Is6309"]);
            Assert.Contains("LDQ #$01020304", Listing(main));
        }

        // 0x100 bytes at $FF00 end at $FFFF and fit; one more byte is refused and the dialog stays open.
        [Fact]
        public void BinaryDialogTakesImagesEndingAtFFFF()
        {
            var fit = new frmBinaryDialog(0xFF00, 0xFF00, 0x100, DasmLib.BinType.M6809);
            var over = new frmBinaryDialog(0xFF00, 0xFF00, 0x101, DasmLib.BinType.M6809);
            forms.AddRange(new Form[] { fit, over });
            Click(fit, "BtnOK_Click");
            Assert.Equal(DialogResult.OK, fit.DialogResult);
            using (Answer(Result(DialogResult.OK))) Click(over, "BtnOK_Click");
            Assert.Equal(DialogResult.None, over.DialogResult);
        }

        // The listing saved as text; the definition file written, read back and loaded by
        // itself with IsLoadDef; a work area cleared from the Edit menu; a change asks before the next
        // open, where Cancel keeps the file.
        [Fact]
        public void SavesListingAndDefinitionFile()
        {
            frmMain main = NewMain();
            string bin = WriteFile("prog.bin", Prog09());
            Open(main, bin, Binary("rdb6809", 0x1000));
            string txt = Path.Combine(dir, "prog.txt");
            using (Answer(FileName(txt))) Click(main, "mnuFileSave_Click");
            string[] lines = File.ReadAllLines(txt, System.Text.Encoding.GetEncoding(932));
            Assert.Equal(Get<DasmLib>(main, "dasm").DasmList.Length, lines.Length);
            Assert.Contains("100A 26 F7 BNE L1003", lines.Select(l => Regex.Replace(l, " +", " ")));

            Get<Dictionary<int, DasmLib.Comment>>(main, "comment")[0x1003] = new DasmLib.Comment("loop", new string[0]);
            Get<Dictionary<int, DasmLib.Label>>(main, "label")[0x100C] = new DasmLib.Label("HANG", false, false);
            Set(main, "IsUpdDef", true);
            string def = Path.Combine(dir, "prog.def");
            using (Answer(FileName(def))) Click(main, "mnuFileWriteDef_Click");
            Assert.False(Get<bool>(main, "IsUpdDef"));
            Assert.Contains("100C,HANG,False", File.ReadAllLines(def));

            Open(main, bin, Binary("rdb6809", 0x1000));
            Assert.DoesNotContain("HANG", Listing(main));
            using (Answer(FileName(def))) Click(main, "mnuFileReadDef_Click");
            Assert.Contains("HANG BRA HANG", Listing(main));
            Assert.Contains("loop", Listing(main));

            Settings["IsLoadDef"] = true;
            Open(main, bin, Binary("rdb6809", 0x1000));
            Assert.Contains("HANG BRA HANG", Listing(main));

            var clear = Get<ToolStripMenuItem>(main, "mnuEditClearWork");
            Assert.Contains(clear, Get<ToolStripMenuItem>(main, "mnuEdit").DropDownItems.Cast<ToolStripItem>());
            Get<Dictionary<int, DasmLib.Work>>(main, "work")[0x100E] = new DasmLib.Work((int)DasmLib.DataType.String, 5, false);
            Set(main, "CurAddr", 0x100E);
            clear.PerformClick();
            Assert.False(Get<Dictionary<int, DasmLib.Work>>(main, "work").ContainsKey(0x100E));
            Assert.True(Get<bool>(main, "IsUpdDef"));
            using (Answer(Result(DialogResult.Cancel))) Assert.False((bool)Call(main, "OpenFile", bin));
            Assert.True(Get<bool>(main, "IsUpdDef"));
        }

        // Go to an address inside an instruction lands on its line; top and end.
        [Fact]
        public void MovesToAddressTopAndEnd()
        {
            frmMain main = NewMain();
            Open(main, WriteFile("prog.bin", Prog09()), Binary("rdb6809", 0x1000));
            using (Answer(f => { Get<NumericUpDown>(f, "numAddr").Value = 0x100B; Click(f, "btnOK_Click"); }))
                Click(main, "mnuSearchAddress_Click");
            Assert.Equal(0x100A, Get<int>(main, "CurAddr"));
            Click(main, "mnuSearchEnd_Click");
            var list = Get<DasmLib>(main, "dasm").DasmList;
            Assert.Equal(list[list.Length - 1].Address, Get<int>(main, "CurAddr"));
            Click(main, "mnuSearchTop_Click");
            Assert.Equal(0, Get<RichTextBox>(main, "txtMain").SelectionStart);
        }

        // The dump follows the listing, edits and deletes bytes and hands them back, finds bytes,
        // saves as text (all pages of 257 bytes) and as S-records, links back, and pastes the lower end
        // of an upward selection to the calculator.
        [Fact]
        public void DumpFollowsEditsFindsSavesAndPastes()
        {
            frmMain main = NewMain();
            byte[] image = Prog09().Concat(new byte[257]).Take(257).ToArray();
            Open(main, WriteFile("big.bin", image), Binary("rdb6809", 0x1000));
            Click(main, "mnuViewDump_Click");
            var dump = Get<frmDumpDialog>(main, "dumpDlg");
            var txt = Get<RichTextBox>(main, "txtMain");
            txt.Select(txt.GetFirstCharIndexFromLine((int)Call(main, "Addr2Line", 0x1007)), 0);
            Call(main, "PrintSelectedAddr");
            Assert.Equal(0x1007, Get<int>(dump, "curAddr"));
            Set(dump, "curAddr", 0x100A);
            Click(dump, "mnuSearchLink_Click");
            Assert.Equal(0x100A, Get<int>(main, "CurAddr"));

            Set(dump, "curAddr", 0x1003); Set(dump, "selectStartAddr", 0x1003); Set(dump, "bytes", 1);
            Click(dump, "mnuEditMode_Click");
            foreach (char c in "7E") Call(dump, "Edit", new KeyPressEventArgs(c));
            Click(dump, "mnuEditDel_Click");
            Call(dump, "Edit", new KeyPressEventArgs('\r'));
            byte[] edited = Get<byte[]>(main, "Binary");
            Assert.Equal((257, 0x7E, 0x41), (edited.Length, edited[3], edited[4]));

            var find = Get<Find>(dump, "find");
            find.TargetBytes = new byte[] { 0x48, 0x45, 0x4C };
            find.StartIndex = 0;
            Assert.True(find.Search(true));
            Assert.Equal((0x100E, 3), (Get<int>(dump, "curAddr"), Get<int>(dump, "bytes")));
            Assert.False(find.Search(true));

            string list = Path.Combine(dir, "dump.txt"), s19 = Path.Combine(dir, "dump.s19");
            using (Answer(FileName(list))) Click(dump, "MnuFileSaveList_Click");
            Assert.Contains(File.ReadAllLines(list), l => l.StartsWith("1100  00"));
            using (Answer(FileName(s19, 2))) Click(dump, "MnuFileSaveBin_Click");
            Assert.Equal(edited, Common.FileUtility.ReadMotorolaS(s19, out int start, out int entry, out string name));
            Assert.Equal(0x1000, start);

            Set(dump, "curAddr", 0x100E); Set(dump, "selectStartAddr", 0x1010); Set(dump, "bytes", 3);
            Click(dump, "mnuEditPasteCalc_Click");
            var calc = Get<frmCalcDialog>(main, "calcDlg");
            forms.Add(calc);
            Assert.Equal("$48454C", Get<TextBox>(calc, "txtExp").Text);

            // A backward search from the last byte stays inside the buffer.
            Set(dump, "curAddr", 0x1100); Set(dump, "selectStartAddr", 0x1100); Set(dump, "bytes", 1);
            Click(dump, "mnuSearchFind_Click");
            Assert.True(Get<Find>(dump, "find").Search(false));
            // A shorter buffer from the listing pulls the cursor and the scroll back inside it.
            Click(dump, "mnuSearchMoveEnd_Click");
            dump.MoveToCurrent(edited.Take(16).ToArray(), 0x1100, 1);
            var scroll = Get<VScrollBar>(dump, "scrlDump");
            Assert.Equal((0x100F, 0, 3), (Get<int>(dump, "curAddr"), scroll.Value, scroll.Maximum));
            // A forward drag ends on the upper byte; delete removes the selection from its lower end.
            Set(dump, "selectStartAddr", 0x1003); Set(dump, "curAddr", 0x1004); Set(dump, "bytes", 2);
            Click(dump, "mnuEditDel_Click");
            Assert.Equal(edited.Take(3).Concat(edited.Skip(5).Take(11)), Get<byte[]>(dump, "obj"));
        }

        // Hex, binary, decimal, character and label operands, shown at 8, 16 and 32 bits, and in
        // little-endian order; an unknown label is reported in the decimal box.
        [Fact]
        public void CalculatorTakesEveryOperandAtEachWidth()
        {
            frmMain main = NewMain();
            Get<Dictionary<int, DasmLib.Label>>(main, "label")[0x1000] = new DasmLib.Label("START", true, false);
            var calc = new frmCalcDialog(main);
            forms.Add(calc);
            calc.Show();
            Get<TextBox>(calc, "txtExp").Text = "START+$10+%101+10+'A'";
            Click(calc, "btnCalc_Click");
            string[] Out() => new[] { "txtDec", "txtHex", "txtBin" }.Select(n => Get<TextBox>(calc, n).Text).ToArray();
            Assert.Equal(new[] { "4192", "1060", "0001000001100000" }, Out());
            Get<RadioButton>(calc, "rdb8bit").Checked = true;
            Assert.Equal(new[] { "96", "60", "01100000" }, Out());
            Get<RadioButton>(calc, "rdb32bit").Checked = true;
            Get<CheckBox>(calc, "ckbLE").Checked = true;
            Assert.Equal("60100000", Out()[1]);
            Get<TextBox>(calc, "txtExp").Text = "NOWHERE+1";
            Click(calc, "btnCalc_Click");
            Assert.Equal(new[] { "定義されていないシンボルが含まれています", "", "" }, Out());
            // % after a value is the remainder, and a b before h is a hex digit.
            Get<CheckBox>(calc, "ckbLE").Checked = false;
            Get<TextBox>(calc, "txtExp").Text = "25%10+10bh";
            Click(calc, "btnCalc_Click");
            Assert.Equal("00000110", Out()[1]);
            Get<TextBox>(calc, "txtExp").Text = "1 2";
            Click(calc, "btnCalc_Click");
            Assert.Equal(new[] { "演算式が不正です。", "", "" }, Out());
            Get<CheckBox>(calc, "ckbUnSigned").Checked = true;
            Get<TextBox>(calc, "txtExp").Text = "65536*65536-1";
            Click(calc, "btnCalc_Click");
            Assert.Equal(new[] { "4294967295", "FFFFFFFF", new string('1', 32) }, Out());
        }

        // Closing saves size, recent files and the colours (Mono would read defaults back as
        // Color.Empty); About is the assembler's box, naming the disassembler; /clean removes the folder user.config is kept in.
        [Fact]
        public void ClosingSavesSettingsAboutAndClean()
        {
            frmMain main = NewMain();
            string bin = WriteFile("prog.bin", Prog09());
            Open(main, bin, Binary("rdb6809", 0x1000));
            Form about = null;
            using (Answer(f => { about = f; Result(DialogResult.OK)(f); })) Click(main, "mnuOtherVer_Click");
            Assert.IsType<Asm09win.frmVersionDialog>(about);
            Assert.StartsWith("Dasm09win ", Get<Label>(about, "lblTitle").Text);

            Call(main, "frmMain_FormClosing", null, new FormClosingEventArgs(CloseReason.ApplicationExitCall, false));
            Settings.Reload();
            Assert.Equal((bin + "|", Color.Sienna), ((string)Settings["RecentFiles"], (Color)Settings["ColorAddr"]));

            string settings = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Dasm09win");
            Directory.CreateDirectory(Path.Combine(settings, "probe"));
            var clean = Process.Start(new ProcessStartInfo("mono", "\"" + new Uri(Prog.CodeBase).LocalPath + "\" /clean")
                { UseShellExecute = false, RedirectStandardError = true });
            for (int i = 0; i < 300 && Directory.Exists(settings) && !clean.HasExited; i++) System.Threading.Thread.Sleep(100);
            if (!clean.HasExited) clean.Kill();
            Assert.False(Directory.Exists(settings), clean.StandardError.ReadToEnd());
        }

        // 20 times LDA #$41 / LDB #$02 / LDX #$2000 / RTS: a listing longer than the window.
        static readonly byte[] Long = Enumerable.Repeat(Hex("86 41 C6 02 8E 20 00 39"), 20).SelectMany(b => b).ToArray();

        // The listing is painted while Rtf is replaced; under Mono the selection must not point into
        // the old text then (NullReferenceException in WndProc, routed to ThreadException).
        [Fact]
        public void ListingPaintsWhenItIsRebuilt()
        {
            var errors = new List<Exception>();
            System.Threading.ThreadExceptionEventHandler log = (s, e) => errors.Add(e.Exception);
            Application.ThreadException += log;
            try
            {
                frmMain main = NewMain();
                Open(main, WriteFile("long.bin", Long), Binary("rdb6809", 0x1000));
                var txt = Get<RichTextBox>(main, "txtMain");
                txt.Select(txt.GetFirstCharIndexFromLine(txt.Lines.Length - 2), 0);
                Open(main, WriteFile("prog.bin", Prog09()), Binary("rdb6809", 0x1000));
            }
            finally
            {
                Application.ThreadException -= log;
            }
            Assert.Empty(errors);
        }

        // Search > Current brings the caret line back into view after the listing was scrolled away.
        [Fact]
        public void SearchCurrentScrollsTheCaretLineIntoView()
        {
            frmMain main = NewMain();
            Open(main, WriteFile("long.bin", Long), Binary("rdb6809", 0x1000));
            var txt = Get<RichTextBox>(main, "txtMain");
            txt.Select(txt.GetFirstCharIndexFromLine(5), 0);
            for (int i = 0; i < 30; i++) Call(txt, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, -120));
            int Y() => txt.GetPositionFromCharIndex(txt.SelectionStart).Y;
            Assert.True(Y() < 0);
            Click(main, "mnuSearchCurrent_Click");
            Assert.InRange(Y(), 0, txt.ClientSize.Height - 1);
        }

        // A key goes where the focus is, as the message loop delivers it.
        static void Key(int msg, int code)
        {
            Control Focused(Control c) => c.Focused ? c : c.Controls.Cast<Control>().Select(Focused).FirstOrDefault(f => f != null);
            Control to = Application.OpenForms.Cast<Form>().Select(Focused).First(f => f != null);
            Call(to, "WndProc", Message.Create(to.Handle, msg, (IntPtr)code, IntPtr.Zero));
        }

        // The dump's edit mode, turned on from its menu while the listing has the focus, takes the keys
        // typed next: Insert switches to overwrite, "39" replaces the byte and Enter hands it to the listing.
        [Fact]
        public void DumpEditModeTakesTypedKeys()
        {
            frmMain main = NewMain();
            Open(main, WriteFile("prog.bin", Prog09()), Binary("rdb6809", 0x1000));
            Click(main, "mnuViewDump_Click");
            var dump = Get<frmDumpDialog>(main, "dumpDlg");
            var txt = Get<RichTextBox>(main, "txtMain");
            txt.Select(txt.GetFirstCharIndexFromLine((int)Call(main, "Addr2Line", 0x1003)), 0);
            Call(main, "TxtMain_MouseClick", null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            txt.Focus();
            Click(dump, "mnuEditMode_Click");
            const int WM_KEYDOWN = 0x100, WM_CHAR = 0x102;
            Key(WM_KEYDOWN, (int)Keys.Insert);
            foreach (char c in "39\r") Key(WM_CHAR, c);
            byte[] edited = Get<byte[]>(main, "Binary");
            Assert.Equal((Prog09().Length, 0x39, 0x41), (edited.Length, edited[3], edited[4]));
            Assert.Matches("1003 39 .*RTS", Listing(main));
            // The text column of the last, partial row holds no byte past the end of the image.
            Application.DoEvents();
            int sx = Get<int>(dump, "sx"), sy = Get<int>(dump, "sy"), row = (edited.Length - 1) / 16 + 1;
            Call(dump, "picDump_MouseDoubleClick", null, new MouseEventArgs(MouseButtons.Left, 2, 74 * sx + 1, row * sy + 1, 0));
            Assert.False(Get<bool>(dump, "isEdit"));
        }

        // A work area defined from the dump asks to save the definition file, as one set in the listing does.
        [Fact]
        public void DumpWorkAreaAsksToSaveTheDefinitionFile()
        {
            frmMain main = NewMain();
            string bin = WriteFile("prog.bin", Prog09());
            Open(main, bin, Binary("rdb6809", 0x1000));
            Click(main, "mnuViewDump_Click");
            var dump = Get<frmDumpDialog>(main, "dumpDlg");
            Set(dump, "curAddr", 0x100E); Set(dump, "selectStartAddr", 0x100E); Set(dump, "bytes", 5);
            Click(dump, "mnuEditWork_Click");
            Assert.Contains("FCC /HELLO/", Listing(main));
            using (Answer(Result(DialogResult.Cancel))) Assert.False((bool)Call(main, "OpenFile", bin));
        }

        // Go to address in the dump goes to the nearest end of the image for an address outside it.
        [Fact]
        public void DumpGoesToNearestAddress()
        {
            frmMain main = NewMain();
            Open(main, WriteFile("prog.bin", Prog09()), Binary("rdb6809", 0x1000));
            Click(main, "mnuViewDump_Click");
            var dump = Get<frmDumpDialog>(main, "dumpDlg");
            Action<Form> Addr(int a) => f => { Get<NumericUpDown>(f, "numAddr").Value = a; Click(f, "btnOK_Click"); };
            using (Answer(Addr(0x0800))) Click(dump, "mnuSearchMoveAddr_Click");
            Assert.Equal(0x1000, Get<int>(dump, "curAddr"));
            using (Answer(Addr(0xF000))) Click(dump, "mnuSearchMoveAddr_Click");
            Assert.Equal(0x1000 + Prog09().Length - 1, Get<int>(dump, "curAddr"));
        }
    }
}
