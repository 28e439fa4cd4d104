/*
 * Drives the Asm09win main window end to end. OnMain runs each test body on its own STA thread
 * against a shown frmMain. Before the window is built it resets the settings to their defaults and
 * applies the test's setup; afterwards it closes the window, deletes the saved dock layout and
 * saves the defaults again. Private fields, handlers and internal types are reached by name
 * through small reflection helpers. Write puts source files into one temporary folder per run. An
 * exception on the UI thread is captured and rethrown on the test thread once the thread has
 * finished.
 */
using System;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AsmLibrary;
using Asm09win;
using Common;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace Security.Tests
{
    // Each test builds frmMain as Program does (new frmMain(), shown) on an STA thread under xvfb-run,
    // with the settings reset to their defaults, and reaches its private members by reflection.
    public class MainTests
    {
        /// <summary>
        /// Covers instance and static members of every visibility, so a single lookup finds private
        /// controls, handlers and properties.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// This is the program's assembly, from which internal types such as Settings, Asm09msg and
        /// Common.Position are fetched by name.
        /// </summary>
        static readonly Assembly App = typeof(frmMain).Assembly;
        /// <summary>
        /// The GUID in "N" format (32 digits, no hyphens) gives every test run its own folder.
        /// </summary>
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "asm09main-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// A small source that assembles without errors; several tests use it as the known-good
        /// input and compare its object bytes.
        /// </summary>
        const string Good = "        ORG     $1000\nSTART   LDA     #$12\n        STA     DATA\n        BRA     START\nDATA    RMB     1\n        END     START";

        /// <summary>
        /// The generated settings singleton, read through its static Default property.
        /// </summary>
        static ApplicationSettingsBase Settings => (ApplicationSettingsBase)App.GetType("Asm09win.Properties.Settings").GetProperty("Default").GetValue(null);
        /// <summary>
        /// Messages are compared by their property in the message class, so assertions hold
        /// whatever text the class holds.
        /// </summary>
        static string Msg(string name) => (string)App.GetType("Asm09win.Asm09msg").GetProperty(name, Any).GetValue(null);
        /// <summary>
        /// A failure inside the invoked member arrives as TargetInvocationException, which OnMain
        /// unwraps.
        /// </summary>
        static object Call(object o, string name, params object[] args) => o.GetType().GetMethod(name, Any).Invoke(o, args);
        static T Get<T>(object o, string name) => (T)o.GetType().GetField(name, Any).GetValue(o);
        /// <summary>
        /// The status bar message is where frmMain reports results such as NormalEnd or
        /// ErrorOccurred.
        /// </summary>
        static string Status(frmMain m) => Get<ToolStripStatusLabel>(m, "stsMessage").Text;
        static frmDockTree Tree(frmMain m) => Get<frmDockTree>(m, "tree");
        static DockPanel Dock(frmMain m) => Get<DockPanel>(m, "dockMain");
        static string Layout(frmMain m) => (string)typeof(frmMain).GetProperty("LayoutFile", Any).GetValue(m);
        /// <summary>
        /// Reads a property such as CX, CY or Input off the status strip by name.
        /// </summary>
        static object Bar(frmMain m, string name) { var s = Get<StatusStrip>(m, "stsMain"); return s.GetType().GetProperty(name).GetValue(s); }

        // Presses OK on the settings dialog once it is shown modal.
        static System.Windows.Forms.Timer PressSettingOK()
        {
            // The settings dialog is shown with a blocking modal call, so this timer polls every
            // 50 ms from the message loop that the dialog itself pumps.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // The timer keeps waiting until the settings dialog is both modal and visible.
                var dlg = Application.OpenForms.OfType<frmSettingDialog>().FirstOrDefault(f => f.Modal && f.Visible);
                if (dlg == null) return;
                timer.Stop();
                // Stopping first means OK is pressed once; BeginInvoke queues the click to run
                // after this tick handler returns.
                dlg.BeginInvoke((Action)(() => Call(dlg, "btnSettingOK_Click", null, EventArgs.Empty)));
            };
            timer.Start();
            // Returned so the caller can dispose of it with using once the dialog call has
            // returned.
            return timer;
        }

        static string Write(string name, string text, Encoding enc = null)
        {
            Directory.CreateDirectory(Dir);
            var path = Path.Combine(Dir, name);
            // Without an explicit encoding, files are written in code page 932; the open test
            // expects such a file to be read back as SJIS.
            File.WriteAllText(path, text, enc ?? Encoding.GetEncoding(932));
            return path;
        }

        // Defaults in memory: Reset() under Mono keeps what an earlier run saved.
        static void Defaults()
        {
            // Each property is set to the value built from its declared default, not reloaded from
            // the stored user file.
            foreach (SettingsProperty p in Settings.Properties) Settings[p.Name] = new SettingsPropertyValue(p).PropertyValue;
        }

        static void Select(CodeEditor edit, int start, int end)
        {
            // Common.Position is built by name with start and end offsets; assigning it to
            // SelectedIndex selects that range, e.g. (8, 11) selects NOP after eight spaces.
            var pos = Activator.CreateInstance(App.GetType("Common.Position"), start, end);
            typeof(CodeEditor).GetProperty("SelectedIndex", Any).SetValue(edit, pos);
        }

        static void OnMain(Action<frmMain> body, Action<ApplicationSettingsBase> setup = null)
        {
            // Holds the UI thread's exception so that it is rethrown on the test thread with its
            // original stack.
            ExceptionDispatchInfo error = null;
            var thread = new Thread(() =>
            {
                // Defaults come first so that setup overrides only the keys it names, and both run
                // before frmMain is created.
                Defaults();
                setup?.Invoke(Settings);
                var main = new frmMain();
                // No layout saved by an earlier test is restored.
                File.Delete(Layout(main));
                try
                {
                    main.Show();
                    // Lets the queued load, layout and activation messages run before the body
                    // inspects the window.
                    Application.DoEvents();
                    body(main);
                }
                catch (Exception e) { error = ExceptionDispatchInfo.Capture(e is TargetInvocationException ? e.InnerException : e); }
                finally
                {
                    // Marks the project as unedited before Close, so a test's edits are not
                    // treated as unsaved work.
                    main.Tabs.IsEdited = false;
                    main.Close();
                    main.Dispose();
                    // What a test saved does not outlive it.
                    File.Delete(Layout(main));
                    // The defaults are also saved, so the stored user settings do not carry a
                    // test's values into the next test or run.
                    Defaults();
                    Settings.Save();
                }
            });
            // The window, its controls and the clipboard need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // A hung window fails the test after 120 seconds instead of blocking the whole run.
            Assert.True(thread.Join(120000), "frmMain did not finish");
            error?.Throw();
        }

        [Fact]
        public void StartupPushesSettingsAndOpensAnUntitledProject()
        {
            OnMain(m =>
            {
                // With no file opened, the project holds one untitled tab, which is also the name
                // of the tree's root node.
                Assert.Equal(Msg("Untitled"), m.Tabs.CurrentTab);
                Assert.Equal(Msg("Untitled"), Tree(m).Tree.Nodes[0].Name);
                Assert.Contains(Tree(m), Dock(m).Contents);
                // AsmMode 1 from the setup is shown in the title as OS-9/6809.
                Assert.Contains("[OS-9/6809]", m.Text);
                var asm = Assert.IsType<Asm09Lib>(m.Asm);
                // Is6309, IsCase09 false and MaxPass 7 from the setup reach the Asm09Lib.
                Assert.True(asm.IsOS9 && asm.Is6309 && !asm.IsCase && asm.MaxPass == 7);
                // The editor gets the 8 colours of the settings plus the cell defaults for the other markers.
                Assert.Equal(System.Drawing.Color.Orange, ((System.Drawing.SolidBrush)m.Tabs.Edit.PaintBrush[COLOR.Comment]).Color);
                // The remaining brush keys must be present even though they are not among the
                // colours named in the settings.
                Assert.True(new[] { COLOR.Fore, COLOR.Back, COLOR.Error, COLOR.Hilite, COLOR.Selected }.All(m.Tabs.Edit.PaintBrush.ContainsKey));
                Assert.Equal("\u00BB", m.Tabs.TabChar);
                Assert.True(m.Tabs.Edit.Is6309);
                Assert.Equal(EditMode.OS9, m.Tabs.Edit.EditMode);
            }, s => { s["AsmMode"] = 1; s["Is6309"] = true; s["IsCase09"] = false; s["MaxPass"] = 7; s["ColorComment"] = System.Drawing.Color.Orange; });
        }

        [Fact]
        public void FindBarAndStatusBarShowTheirState()
        {
            var a = Write("bar.asm", Good);
            OnMain(m =>
            {
                // The find and replace boxes are laid out at their designed width.
                Assert.Equal(160, Get<ToolStripTextBox>(m, "tlsFindText").Bounds.Width);
                Assert.Equal(160, Get<ToolStripTextBox>(m, "tlsReplaceText").Bounds.Width);
                // An opened file shows the position 1:1 before the caret moves.
                Call(m, "OpenSource", a, false);
                // CX and CY are 1-based, so the top-left position reads (1, 1).
                Assert.Equal((1, 1), ((int)Bar(m, "CX"), (int)Bar(m, "CY")));
                // Insert toggles the mode word beside the position.
                Call(m.Tabs.Edit, "OnKeyDown", new KeyEventArgs(Keys.Insert));
                // A second Insert switches the mode word back to the message text for insert mode.
                Assert.Equal("Overwrite", Bar(m, "Input"));
                Call(m.Tabs.Edit, "OnKeyDown", new KeyEventArgs(Keys.Insert));
                Assert.Equal(Msg("Insert"), Bar(m, "Input"));
            });
        }

        [Fact]
        public void OpenAndAddSourcesBuildTheProject()
        {
            // Both files start with Japanese text, so there are non-ASCII bytes to detect: a is
            // UTF-8 without a BOM, b is code page 932.
            var a = Write("open_a.asm", "* 日本語\n" + Good, new UTF8Encoding(false));
            var b = Write("open_b.asm", "* 日本語\n        NOP");
            OnMain(m =>
            {
                Call(m, "OpenSource", a, false);
                Call(m, "OpenSource", b, true);
                // Adding b a second time leaves the tab count at 2 and reports FileAlreadyListed.
                Call(m, "OpenSource", b, true);
                Assert.Equal(2, m.Tabs.Count());
                Assert.Equal(Msg("FileAlreadyListed"), Status(m));
                Assert.Equal(Encode.Encoding.UTF8, m.Tabs[a].FileEncoding);
                Assert.Equal(Encode.Encoding.SJIS, m.Tabs[b].FileEncoding);
                Assert.Equal("* 日本語", m.Tabs[b].Edit.Lines[0]);
                // Opening files does not mark the project as edited.
                Assert.False(m.Tabs.IsEdited);
                var root = Tree(m).Tree.Nodes[0];
                // The first file opened becomes the root node, and a file added with true becomes
                // its child.
                Assert.Equal(new[] { a, b }, new[] { root.Name, root.Nodes[0].Name });
                // Opening as a new project drops the old tabs and nodes.
                Call(m, "OpenSource", b, false);
                Assert.Equal(b, m.Tabs.CurrentTab);
                Assert.Equal(1, m.Tabs.Count());
                Assert.Equal(b, Tree(m).Tree.Nodes.Cast<TreeNode>().Single().Name);
            });
        }

        [Fact]
        public void CloseTabRemovesAFileButNeverTheRoot()
        {
            var a = Write("close_a.asm", Good);
            var b = Write("close_b.asm", "        NOP");
            OnMain(m =>
            {
                Call(m, "OpenSource", a, false);
                Call(m, "OpenSource", b, true);
                m.ShowTab(a);
                // a is the project root, so closing it is refused with NotCloseRoot and both tabs
                // remain.
                m.CloseTab();
                Assert.Equal(Msg("NotCloseRoot"), Status(m));
                Assert.Equal(2, m.Tabs.Count());
                m.ShowTab(b);
                m.CloseTab();
                Assert.False(m.Tabs.Contains(b));
                Assert.Empty(Tree(m).Tree.Nodes[0].Nodes);
                // Once b is closed, the root a is the current tab again.
                Assert.Equal(a, m.Tabs.CurrentTab);
            });
        }

        [Fact]
        public void ShowTabActivatesAndReshowsAClosedTab()
        {
            var a = Write("show_a.asm", Good);
            var b = Write("show_b.asm", "        NOP");
            OnMain(m =>
            {
                Call(m, "OpenSource", a, false);
                Call(m, "OpenSource", b, true);
                m.Tabs[b].Hide();
                // ShowTab redisplays a hidden tab; calling it twice checks that a repeated call
                // changes nothing further.
                m.ShowTab(b);
                m.ShowTab(b);
                Assert.Equal(b, m.Tabs.CurrentTab);
                Assert.Same(m.Tabs[b], Dock(m).ActiveDocument);
                Assert.Equal(b, Tree(m).Tree.SelectedNode.Name);
                Assert.EndsWith("show_b.asm", m.Text);
                // Labels of the other tabs are collected for the current one.
                Assert.True(m.Tabs.Labels[a].ContainsKey("START"));
            });
        }

        // A click on a document tab makes it the pane's active content (as DockPaneStripBase does),
        // and so the current tab of the project.
        [Fact]
        public void ClickingATabMakesItCurrent()
        {
            var a = Write("click_a.asm", Good);
            var b = Write("click_b.asm", "        NOP");
            OnMain(m =>
            {
                Call(m, "OpenSource", a, false);
                Call(m, "OpenSource", b, true);
                // Setting the pane's active content does what a click on the tab would do.
                m.Tabs[a].Pane.ActiveContent = m.Tabs[a];
                Assert.Equal(a, m.Tabs.CurrentTab);
                Assert.Equal(a, Tree(m).Tree.SelectedNode.Name);
                Assert.EndsWith("click_a.asm", m.Text);
            });
        }

        [Fact]
        public void EditMenuFollowsTheEditor()
        {
            OnMain(m =>
            {
                var item = (Func<string, ToolStripMenuItem>)(n => Get<ToolStripMenuItem>(m, n));
                // Inserting text into the untitled tab's editor makes Undo available.
                m.Tabs.Edit.Insert("        NOP");
                Assert.True(item("mnuEditUndo").Enabled);
                // Offsets 8 to 11 select NOP after the eight leading spaces, which enables Cut and
                // Go to definition.
                Select(m.Tabs.Edit, 8, 11);
                Assert.True(item("mnuEditCut").Enabled && item("mnuEditGoDef").Enabled);
                Call(m, "mnuEditCopy_Click", null, EventArgs.Empty);
                Assert.True(item("mnuEditPaste").Enabled);
                // An empty selection at the end puts the pasted NOP after the existing one, giving
                // NOPNOP.
                Select(m.Tabs.Edit, 11, 11);
                Call(m, "mnuEditPaste_Click", null, EventArgs.Empty);
                Assert.Equal("        NOPNOP", m.Tabs.Edit.Text);
                Call(m, "mnuEditUndo_Click", null, EventArgs.Empty);
                Assert.Equal("        NOP", m.Tabs.Edit.Text);
                Assert.True(item("mnuEditRedo").Enabled);
                // Selecting the eight spaces and deleting them leaves no selection, so Cut is
                // disabled afterwards.
                Select(m.Tabs.Edit, 0, 8);
                Call(m, "mnuEditDel_Click", null, EventArgs.Empty);
                Assert.Equal("NOP", m.Tabs.Edit.Text);
                Assert.False(item("mnuEditCut").Enabled);

                // One typed run is one undo step and Enter starts another; undo and redo (the keys
                // or the menu) put the caret back, and a new edit leaves nothing to redo.
                var ed = m.Tabs.Edit;
                Action<string> type = t => { foreach (char c in t) Call(ed, "OnKeyPress", new KeyPressEventArgs(c)); };
                Action<Keys> key = k => Call(ed, "OnKeyDown", new KeyEventArgs(k));
                // With the caret after NOP, typing AB, Enter and C makes three undo steps: Ctrl+Z
                // removes C, the first menu undo the line break, the second the AB run.
                ed.CurrentIndex = 3;
                type("AB");
                key(Keys.Enter);
                type("C");
                key(Keys.Z | Keys.Control);
                Call(m, "mnuEditUndo_Click", null, EventArgs.Empty);
                Assert.Equal(("NOPAB", 5), (ed.Text, ed.CurrentIndex));
                Call(m, "mnuEditUndo_Click", null, EventArgs.Empty);
                Assert.Equal(("NOP", 3), (ed.Text, ed.CurrentIndex));
                // Ctrl+Y redoes only the AB run and puts the caret back at 5; Redo stays enabled
                // while the line break and C remain.
                key(Keys.Y | Keys.Control);
                Assert.Equal(("NOPAB", 5), (ed.Text, ed.CurrentIndex));
                Assert.True(item("mnuEditRedo").Enabled);
                // Any new keystroke empties the redo stack.
                type("!");
                Assert.False(item("mnuEditRedo").Enabled);

                // Cut lines reach the clipboard with the system's line ends; pasted ones become "\n" again.
                ed.Text = "ONE\nTWO\n";
                // Offsets 0 to 4 select "ONE\n", line break included.
                Select(ed, 0, 4);
                Call(m, "mnuEditCut_Click", null, EventArgs.Empty);
                Assert.Equal(("TWO\n", 0), (ed.Text, ed.CurrentIndex));
                Assert.Equal("ONE" + Environment.NewLine, Clipboard.GetText());
                // With the caret at the end of "TWO\n", the paste gives "TWO\nONE\n" and the caret
                // ends at 8.
                ed.CurrentIndex = 4;
                Call(m, "mnuEditPaste_Click", null, EventArgs.Empty);
                Assert.Equal(("TWO\nONE\n", 8), (ed.Text, ed.CurrentIndex));
                // The two undos revert the paste and then the cut, restoring both the text and the
                // caret at 4.
                Call(m, "mnuEditUndo_Click", null, EventArgs.Empty);
                Call(m, "mnuEditUndo_Click", null, EventArgs.Empty);
                Assert.Equal(("ONE\nTWO\n", 4), (ed.Text, ed.CurrentIndex));
            });
        }

        [Fact]
        public void SaveWritesBacksUpAndReloads()
        {
            var a = Write("save_a.asm", "        NOP");
            // This folder is set as BackupPath in the setup; saving copies the old file contents
            // there under the same name.
            var bak = Path.Combine(Dir, "bak");
            Directory.CreateDirectory(bak);
            OnMain(m =>
            {
                Call(m, "OpenSource", a, false);
                m.Tabs.Edit.CurrentIndex = 0;
                m.Tabs.Edit.Insert("* あ\n");
                // While edited, the title ends with the Updated marker in parentheses.
                Assert.EndsWith("(" + Msg("Updated") + ")", m.Text);
                // SaveTab reports success with true.
                Assert.True((bool)Call(m, "SaveTab", m.Tabs.Current(), a));
                Assert.Equal("* あ\n        NOP", File.ReadAllText(a, Encoding.GetEncoding(932)).TrimEnd());
                Assert.Equal("        NOP", File.ReadAllText(Path.Combine(bak, "save_a.asm")).TrimEnd());
                Assert.DoesNotContain(Msg("Updated"), m.Text);
                // Save as renames the tab and its node.
                var c = Path.Combine(Dir, "save_c.asm");
                // Saving to another path renames the current tab and the root node.
                Call(m, "SaveTab", m.Tabs.Current(), c);
                Assert.Equal(c, m.Tabs.CurrentTab);
                Assert.Equal(c, Tree(m).Tree.Nodes[0].Name);
                // The file changes on disk behind the editor; ReloadTab reads it back and clears
                // the edited flag.
                File.WriteAllText(c, "        RTS\n", Encoding.GetEncoding(932));
                Call(m, "ReloadTab", m.Tabs.Current());
                Assert.Equal("        RTS", m.Tabs.Edit.Lines[0]);
                Assert.False(m.Tabs.Current().IsEdited);
            }, s => s["BackupPath"] = bak);
        }

        [Fact]
        public void AssembleListsErrorsAndJumpsToThem()
        {
            var good = Write("asm_good.asm", Good);
            // The undefined symbol UNDEF and the unknown FOO give the two error rows checked
            // below.
            var bad = Write("asm_bad.asm", "        ORG     $1000\n        LDA     UNDEF\n        FOO     1\n        END");
            OnMain(m =>
            {
                Call(m, "OpenSource", good, false);
                Call(m, "mnuAsmExecute_Click", null, EventArgs.Empty);
                // The object bytes of Good are compared exactly.
                Assert.Equal(new byte[] { 0x86, 0x12, 0xB7, 0x10, 0x07, 0x20, 0xF9, 0x00 }, m.Asm.Object);
                Assert.Equal(Msg("NormalEnd"), Status(m));
                // A successful assembly opens no error list.
                Assert.DoesNotContain(Dock(m).Contents, c => c is frmDockList);

                Call(m, "OpenSource", bad, true);
                Call(m, "mnuAsmExecute_Click", null, EventArgs.Empty);
                Assert.Equal(Msg("ErrorOccurred"), Status(m));
                var list = Assert.Single(Dock(m).Contents.OfType<frmDockList>());
                var grid = Get<DataGridView>(list, "dgvList");
                Assert.Equal(2, grid.Rows.Count);
                // Every grid column binds to a column of the table, the hidden offset one too.
                Assert.All(grid.Columns.Cast<DataGridViewColumn>(), c => Assert.Contains(c.DataPropertyName, ((DataTable)grid.DataSource).Columns.Cast<DataColumn>().Select(t => t.ColumnName)));
                // The File and Line columns show the row's values under Mono too.
                Assert.Equal("asm_bad.asm:2", grid.Rows[0].Cells["fname"].Value + ":" + grid.Rows[0].Cells["line"].Value);

                // A row of a file that is not open opens it into the project first.
                m.ShowTab(good);
                m.CloseTab();
                m.ShowTab(good);
                // The second error row is pointed at the good file's tab name, so GotoReferences
                // must switch to that tab and put the caret on the row's line, which is zero-based
                // 2.
                var row = ((DataTable)grid.DataSource).Rows[1];
                row["tabname"] = good;
                m.GotoReferences(row, "");
                Assert.Equal(good, m.Tabs.CurrentTab);
                Assert.Equal(2, m.Tabs.Edit.CursorPoint.Y);
            });
        }

        [Fact]
        public void AfterAssemblyShowsTheListAndRunsScripts()
        {
            // Inserting FOO before BRA makes this source fail to assemble.
            var src = Write("after.asm", Good.Replace("        BRA", "        FOO     1\n        BRA"));
            // The mode script shows the file name with its extension and the start address, then
            // $(Abort) stops it before its last line.
            var evs = Write("after.evs", "$(DisplayMessage) $(SourceFilename)$(SourceExtension) $(StartAddress)\n$(Abort)\n$(DisplayMessage) not reached");
            var tool = Write("tool.evs", "$(DisplayMessage) $(SourceFilename) $(EntryAddress)");
            OnMain(m =>
            {
                Call(m, "OpenSource", src, false);
                Call(m, "mnuAsmExecute_Click", null, EventArgs.Empty);
                // The mode's script does not run after an error; the list shows the error and the symbols by address.
                Assert.Equal(Msg("ErrorOccurred"), Status(m));
                // With AutoAsmList on, the listing opens as a document named after the source with
                // the extension .lst.
                var list = Dock(m).Documents.OfType<DockContent>().Single(d => d.Text == "after.lst");
                // NUL and characters 0x10 to 0x1F are stripped from each listing row before it is
                // compared.
                var lines = list.Controls.OfType<DataGridView>().Single().Rows.Cast<DataGridViewRow>().Select(r => System.Text.RegularExpressions.Regex.Replace((string)r.Cells[0].Value, "[\x00\x10-\x1F]", "")).ToArray();
                Assert.Equal(new[] { Msg("Error") + ": " + m.Asm.ErrorInformation[0].Message, Msg("Symbols") }, lines.Take(2));
                // With SwLabel 2, the symbol rows follow the error row and the Symbols heading,
                // START before DATA.
                Assert.Equal(new[] { "START", "DATA" }, lines.Skip(2).Select(l => l.Split(' ')[0]));

                m.Tabs.Edit.Text = Good;
                Call(m, "mnuAsmExecute_Click", null, EventArgs.Empty);
                // Good assembles, so the mode script runs, and its $(Abort) leaves MacroAbort in
                // the status bar.
                Assert.Equal(Msg("MacroAbort"), Status(m));
                var item = new ToolStripMenuItem { Tag = "Event1" };
                Call(m, "mnuToolEvent_Click", item, EventArgs.Empty);
                // The tool script for Event1 shows the file name without its extension and the
                // entry address from END START.
                Assert.Equal("after $1000", Status(m));
                // A command line runs in the platform's shell (/bin/sh here) and the script goes on.
                var outTxt = Path.Combine(Environment.CurrentDirectory, "out.txt");
                File.Delete(outTxt);
                // The new mode script runs a shell command first, then the message line that
                // follows it.
                Settings["EventAsm09"] = Write("shell.evs", "echo hi > out.txt\n$(DisplayMessage) reached");
                Call(m, "mnuAsmExecute_Click", null, EventArgs.Empty);
                Assert.Equal("reached", Status(m));
                // out.txt is read from the process's current directory, where the shell command
                // wrote it.
                Assert.Equal("hi", File.ReadAllText(outTxt).Trim());
                File.Delete(outTxt);
            }, s => { s["AutoAsmList"] = true; s["SwError"] = true; s["SwLabel"] = 2; s["EventAsm09"] = evs; s["Event1"] = tool; });
        }

        [Fact]
        public void SettingsOkKeepsTheLastAssemblyForListAndSaveObject()
        {
            var src = Write("keep.asm", Good);
            OnMain(m =>
            {
                Call(m, "OpenSource", src, false);
                Call(m, "mnuAsmExecute_Click", null, EventArgs.Empty);
                // The timer starts before the blocking call and is disposed once the dialog has
                // closed.
                using (PressSettingOK())
                    Call(m, "mnuToolSetting_Click", null, EventArgs.Empty);
                // Save object writes Asm.Object; List shows Asm.AssembleList.
                Assert.Equal(new byte[] { 0x86, 0x12, 0xB7, 0x10, 0x07, 0x20, 0xF9, 0x00 }, m.Asm.Object);
                // SwAsmList is set, so the list holds one row for each of Good's six source lines.
                var list = (DockContent)Call(m, "ShowAsmList");
                Assert.Equal(6, list.Controls.OfType<DataGridView>().Single().Rows.Count);
            }, s => s["SwAsmList"] = true);
        }

        [Fact]
        public void AsmListShowsMacroExpansionOnlyWithSwMacro()
        {
            // A macro with one parameter N, expanded once with 3.
            var src = Write("macro.asm", "ADDIT   MACRO   N\n        ADDA    #&N\n        ENDM\n        ADDIT   3\n        END\n");
            OnMain(m =>
            {
                Call(m, "OpenSource", src, false);
                foreach (bool sw in new[] { false, true })
                {
                    // A run may add a new list document, so Last picks the one from this run.
                    Settings["SwMacro"] = sw;
                    Call(m, "mnuAsmExecute_Click", null, EventArgs.Empty);
                    var list = Dock(m).Documents.OfType<DockContent>().Last(d => d.Text == "macro.lst");
                    var rows = list.Controls.OfType<DataGridView>().Single().Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value);
                    // The bytes of the expanded ADDA appear in the listing only when SwMacro is
                    // on.
                    Assert.Equal(sw, rows.Any(r => r.Contains("8B   03")));
                }
            }, s => { s["AutoAsmList"] = true; s["SwAsmList"] = true; });
        }

        [Fact]
        public void DockLayoutIsSavedOnCloseAndRestoredAtStart()
        {
            OnMain(m =>
            {
                // The error list is created so that its floating state is saved in the layout too.
                Call(m, "ShowErrorList");
                Dock(m).Contents.OfType<frmDockList>().Single().DockState = DockState.Float;
                Dock(m).DockLeftPortion = 0.4;
                Tree(m).DockState = DockState.DockRight;
                // Calling the closing handler directly writes the layout without closing m;
                // OnMain's cleanup deletes the file afterwards.
                Call(m, "frmMain_FormClosing", m, new FormClosingEventArgs(CloseReason.UserClosing, false));
                // A second window built while m is still open must read back the layout that was
                // just written.
                var again = new frmMain();
                try
                {
                    again.Show();
                    Application.DoEvents();
                    Assert.Equal(0.4, Dock(again).DockLeftPortion);
                    Assert.Equal(DockState.Float, Dock(again).Contents.OfType<frmDockList>().Single().DockState);
                    Assert.Equal(DockState.DockRight, Tree(again).DockState);
                    // After the restore, the untitled tab is the active document again.
                    Assert.Same(again.Tabs[Msg("Untitled")], Dock(again).ActiveDocument);
                }
                finally
                {
                    again.Close();
                    again.Dispose();
                }
            });
        }

        [Fact]
        public void CancelStopsTheAssemblerThroughTheCallback()
        {
            OnMain(m =>
            {
                // The cancellation source and token are set by hand, as an assembly run would set
                // them.
                m.Cancel = new CancellationTokenSource();
                m.CancelToken = m.Cancel.Token;
                // SendMessage returns true while nothing has been cancelled; the text reaches the
                // status bar once DoEvents lets the queued UI work run.
                Assert.True(m.SendMessage("Pass1"));
                m.Cancel.Cancel();
                // Once cancelled, Execute records PassAborted among its errors.
                m.Asm.Execute("x.asm", Good.Split('\n'));
                Assert.Contains(m.Asm.ErrorInformation, e => e.Message.Equals(AsmMsg.PassAborted));
                Application.DoEvents();
                Assert.Equal("Pass1", Status(m));
            });
        }

        [Fact]
        public void GotoDefinitionAndReferencesFollowLabelsAcrossTabs()
        {
            // Two uses of SUB and one of sub, which differs only in case.
            var a = Write("def_a.asm", "        ORG     $1000\n        JSR     SUB\n        JSR     SUB\n        JSR     sub\n        END");
            var b = Write("def_b.asm", "        NOP\nSUB     RTS");
            OnMain(m =>
            {
                Call(m, "OpenSource", a, false);
                Call(m, "OpenSource", b, true);
                m.ShowTab(a);
                var at = m.Tabs.Edit.Text.IndexOf("SUB");
                Select(m.Tabs.Edit, at, at + 3);
                // Each row is a definition or use (line:column:file); "sub" counts only when case is ignored.
                Func<string[]> refs = () =>
                {
                    m.FindReferences();
                    var list = Dock(m).Contents.OfType<frmDockList>().Last();
                    var rows = ((DataTable)Get<DataGridView>(list, "dgvList").DataSource).Rows.Cast<DataRow>();
                    // Ordinal sorting makes the comparison independent of the order in which
                    // references are found.
                    return rows.Select(r => r["line"] + ":" + r["offset"] + ":" + r["tabname"]).OrderBy(s => s, StringComparer.Ordinal).ToArray();
                };
                Assert.Equal(new[] { "2:0:" + b, "2:16:" + a, "3:16:" + a }, refs());
                m.Tabs.IsCase = false;
                Assert.Equal(new[] { "2:0:" + b, "2:16:" + a, "3:16:" + a, "4:16:" + a }, refs());
                m.Tabs.IsCase = true;

                m.GotoDefinition();
                Assert.Equal(b, m.Tabs.CurrentTab);
                Assert.Equal("SUB", m.Tabs.Edit.SelectedText);
                Assert.Equal(new System.Drawing.Point(0, 1), m.Tabs.Edit.CursorPoint);
            });
        }

        [Fact]
        public void BookmarkListShowsMarkedLinesAndClearsThemAll()
        {
            var a = Write("mark_a.asm", Good);
            var b = Write("mark_b.asm", "        NOP\n        RTS");
            OnMain(m =>
            {
                Call(m, "OpenSource", a, false);
                Call(m, "OpenSource", b, true);
                Call(m.Tabs[a].Edit, "ToggleBookmark", 2);
                Call(m.Tabs[b].Edit, "ToggleBookmark", 1);
                Call(m, "mnuEditBookmarkList_Click", null, EventArgs.Empty);
                var list = Dock(m).Contents.OfType<frmDockList>().Single();
                var grid = Get<DataGridView>(list, "dgvList");
                Assert.Equal(new[] { "mark_a.asm:3", "mark_b.asm:2" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["fname"].Value + ":" + r.Cells["line"].Value));
                // Clearing from the list removes the bookmarks from every editor, not just from
                // the grid.
                Call(list, "ctxClearBookmark_Click", null, EventArgs.Empty);
                Assert.Equal(0, grid.Rows.Count);
                Assert.Empty(m.Tabs[a].Edit.GetBookmarkList());
            });
        }

        [Fact]
        public void ViewItemsReachOpenAndLaterEditors()
        {
            OnMain(m =>
            {
                // Each handler turns its option off from its default of on.
                foreach (var name in new[] { "mnuViewLineNumber_Click", "mnuViewRuler_Click", "mnuViewHScroll_Click" }) Call(m, name, null, EventArgs.Empty);
                Assert.False(m.Tabs.Edit.LineNumber || m.Tabs.Edit.Ruler || m.Tabs.Edit.ShowHScrollBar);
                Call(m, "OpenSource", Write("view.asm", Good), true);
                // An editor opened afterwards starts with the same options off.
                Assert.False(m.Tabs.Edit.LineNumber || m.Tabs.Edit.Ruler || m.Tabs.Edit.ShowHScrollBar);
                Assert.False(Get<ToolStripMenuItem>(m, "mnuViewRuler").Checked);
            });
        }

        [Fact]
        public void FindAndReplaceWalkMatchesAndFiles()
        {
            var a = Write("find_a.asm", "        LDA     X\n        lda     Y");
            var b = Write("find_b.asm", "        LDA     Z");
            OnMain(m =>
            {
                Call(m, "OpenSource", a, false);
                Call(m, "OpenSource", b, true);
                m.ShowTab(a);
                Get<ToolStripTextBox>(m, "tlsFindText").Text = "LDA";
                var hits = Enumerable.Range(0, 3).Select(i => (bool)Call(m, "Find", true, true) ? m.Tabs.CurrentTab + "@" + m.Tabs.Edit.CurrentIndex : "-").ToArray();
                Assert.Equal(new[] { a + "@8", a + "@26", "-" }, hits);
                // Case sensitive, across all files, then back again.
                Get<ToolStripButton>(m, "tlsCase").Checked = true;
                Get<ToolStripButton>(m, "tlsAllFiles").Checked = true;
                // With the caret past the first LDA, a case-sensitive search skips lda and moves
                // on to b.
                m.Tabs.Edit.CurrentIndex = 9;
                Assert.True((bool)Call(m, "Find", true, true));
                Assert.Equal(b + "@8", m.Tabs.CurrentTab + "@" + m.Tabs.Edit.CurrentIndex);
                // A backward search returns to a's first LDA.
                Assert.True((bool)Call(m, "Find", false, true));
                Assert.Equal(a + "@8", m.Tabs.CurrentTab + "@" + m.Tabs.Edit.CurrentIndex);

                Get<ToolStripTextBox>(m, "tlsReplaceText").Text = "LDB";
                Get<ToolStripButton>(m, "tlsCase").Checked = false;
                // A case-insensitive Replace all across files finds two matches in a and one in b,
                // 3 in all.
                Assert.Equal(3, (int)Call(m, "ReplaceAll"));
                Assert.Equal(string.Format(Msg("WordReplace"), 3), Status(m));
                Assert.Equal("        LDB     X\n        LDB     Y", m.Tabs[a].Edit.Text);
                Assert.True(m.Tabs[b].IsEdited);
                // The title marks the current tab once, whichever tabs changed.
                Assert.EndsWith("find_a.asm (" + Msg("Updated") + ")", m.Text);
                // Backward, a one-letter search moves on from each hit.
                Get<ToolStripTextBox>(m, "tlsFindText").Text = "B";
                Get<ToolStripButton>(m, "tlsAllFiles").Checked = false;
                // From caret 30, a backward search for B finds 28 (second line at 18, plus 10) and
                // then 10.
                m.Tabs.Edit.CurrentIndex = 30;
                Assert.Equal(new[] { 28, 10 }, Enumerable.Range(0, 2).Select(i => (bool)Call(m, "Find", false, true) ? m.Tabs.Edit.CurrentIndex : -1));
            });
        }

        [Fact]
        public void ModeChangeRebuildsAssemblerAndEditors()
        {
            OnMain(m =>
            {
                // Switching to Z80 replaces the assembler with an Asm80Lib built from the 80
                // settings in the setup.
                Call(m, "ChangeMode", EditMode.Z80);
                var asm = Assert.IsType<Asm80Lib>(m.Asm);
                Assert.True(asm.IsZ80 && asm.MultiLabel && !asm.IsCase && asm.IsUndefined);
                Assert.Equal(EditMode.Z80, m.Tabs.Edit.EditMode);
                Assert.False(m.Tabs.Edit.IsCase);
                Assert.Contains("[Z80]", m.Text);
                // Values the settings dialog saves on OK are read back when it closes.
                var dlg = new frmSettingDialog(m);
                dlg.Show();
                Get<ComboBox>(dlg, "cmbMode").SelectedIndex = 0;
                Get<CheckBox>(dlg, "ckbShowTree").Checked = false;
                Get<CheckBox>(dlg, "ckbShowTabName").Checked = false;
                Call(dlg, "btnSettingOK_Click", null, EventArgs.Empty);
                // LoadSettings and ShowTree are called by hand to apply what the dialog saved.
                Call(m, "LoadSettings");
                Call(m, "ShowTree");
                Assert.IsType<Asm09Lib>(m.Asm);
                Assert.True(m.Tabs.Edit.IsCase);
                // ShowTree off hides the tree, and ShowTabName off switches the panel to
                // DockingSdi.
                Assert.True(Tree(m).IsHidden);
                Assert.Equal(DocumentStyle.DockingSdi, Dock(m).DocumentStyle);
                Assert.Same(m.Tabs.Current(), Dock(m).ActiveDocument);
            }, s => { s["IsCase80"] = false; s["MultiLabel80"] = true; s["Undefined80"] = true; });
        }

        [Fact]
        public void ConvertAndLinkWrite8080AndZ80Outputs()
        {
            var z80 = Path.Combine(Dir, "conv.z80");
            var hex = Path.Combine(Dir, "link.hex");
            Directory.CreateDirectory(Dir);
            // Builds the relocatable object r.rel for the link step before frmMain starts.
            var rel = new Asm80Lib(true);
            Assert.Equal(0, rel.Execute(Path.Combine(Dir, "r.asm"), new[] { "        CSEG", "        PUBLIC  ENT", "ENT:    LD      A,12H", "        JP      ENT", "        END" }));
            File.WriteAllBytes(Path.Combine(Dir, "r.rel"), rel.Object);
            OnMain(m =>
            {
                m.Tabs.Edit.Text = "        MVI     A,12H\n        JMP     0";
                // In this window the menu's Link is refused with UnableLink.
                Call(m, "mnuAsmLink_Click", null, EventArgs.Empty);
                Assert.Equal(Msg("UnableLink"), Status(m));
                Call(m, "ConvertZ80", z80);
                // Runs of spaces are collapsed so that only the converted mnemonics and operands
                // are compared.
                Assert.Equal(new[] { "LD A,12H", "JP 0" }, File.ReadAllLines(z80, Encoding.GetEncoding(932)).Select(l => string.Join(" ", l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))));
                Call(m, "ChangeMode", EditMode.Z80);
                // After the switch to Z80, Link returns 0 and writes the hex file, placed at
                // LinkStartAddr from the setup.
                Assert.Equal(0, (int)Call(m, "Link", new[] { Path.Combine(Dir, "r.rel") }, hex, 2));
                Assert.StartsWith(":053000003E12C30030", File.ReadAllLines(hex)[0]);
            }, s => { s["AsmMode"] = 2; s["LinkStartAddr"] = 0x3000; });
        }

        [Fact]
        public void CleanSwitchRemovesTheSettingsFolder()
        {
            var home = Path.Combine(Dir, "home");
            // Stands in for the per-user settings folder under a fake XDG_DATA_HOME.
            var folder = Path.Combine(home, "Asm09win", "Asm09win.exe_Url_x");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "user.config"), "<configuration/>");
            // Walks up from the test assembly until a folder containing 001_Asm09win is found,
            // then searches its bin for the built program.
            var root = Path.GetDirectoryName(new Uri(App.CodeBase).LocalPath);
            while (!Directory.Exists(Path.Combine(root, "001_Asm09win"))) root = Path.GetDirectoryName(root);
            var exe = Directory.GetFiles(Path.Combine(root, "001_Asm09win", "bin"), "Asm09win.exe", SearchOption.AllDirectories).First();
            // Standard output and error are captured so that a failure can show them.
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\" /Clean") { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
            // Points the data home at the fake folder, so only the test's folder is affected.
            psi.EnvironmentVariables["XDG_DATA_HOME"] = home;
            using (var p = Process.Start(psi))
            {
                // The notice box stays open, so the process is ended once the folder is gone.
                for (int i = 0; i < 300 && Directory.Exists(Path.Combine(home, "Asm09win")); i++) Thread.Sleep(100);
                var removed = !Directory.Exists(Path.Combine(home, "Asm09win"));
                // The process is killed only if it is still running.
                if (!p.HasExited) p.Kill();
                Assert.True(removed, p.StandardError.ReadToEnd() + p.StandardOutput.ReadToEnd());
            }
        }
    }
}
