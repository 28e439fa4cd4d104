/*
 * Main window of a disassembler front end. A binary image comes in through the open dialog, a
 * recent-file item or a file drop. OpenFile reads it into Binary, asks for start, entry and type
 * through SetBinary, and then DisAssemble passes the bytes, the label, work and comment
 * dictionaries and the title lines to a DasmLib instance. The engine's text fills the read-only
 * txtMain, and its DasmList maps each text line back to an address and a byte count, which status,
 * navigation and the dump window all rely on. Edit dialogs replace a dictionary wholesale and set
 * IsUpdDef, and CheckUpdDef offers to save the definition file before opening another image,
 * loading a def file or exiting. Menu, toolbar and context items share one handler per command,
 * and the editing, search and view commands stay disabled until the first successful open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Dasm09win
{
    public partial class frmMain : Form
    {
        #region フィールド変数
        /// <summary>
        /// User and generated labels keyed by address. The label dialog, a def-file read and the
        /// rebasing in SetBinary replace the whole dictionary, and it is passed by ref to the
        /// engine on every disassembly; entries with Auto set are dropped when SetBinary rebases.
        /// </summary>
        private Dictionary<int, DasmLibrary.DasmLib.Label> label = new Dictionary<int, DasmLibrary.DasmLib.Label>();
        /// <summary>
        /// Work entries keyed by address, with the same lifecycle as label; other forms reach the
        /// live dictionary through WorkTable.
        /// </summary>
        private Dictionary<int, DasmLibrary.DasmLib.Work> work = new Dictionary<int, DasmLibrary.DasmLib.Work>();
        /// <summary>
        /// Comments keyed by address; unlike labels and work entries, SetBinary shifts every
        /// comment on a rebase and drops none.
        /// </summary>
        private Dictionary<int, DasmLibrary.DasmLib.Comment> comment = new Dictionary<int, DasmLibrary.DasmLib.Comment>();
        /// <summary>
        /// Pairs of text-line index and display text, one for each line whose comment starts with
        /// the comment colour marker followed by '*'; CreateJump rebuilds it after every
        /// disassembly, so its indices match only the current text.
        /// </summary>
        private List<KeyValuePair<int, string>> jump = new List<KeyValuePair<int, string>>();
        /// <summary>
        /// The five recent-file items built by SetRecentFiles; each Text is the slot number, a
        /// space and the path, so readers strip two characters with Substring(2), e.g. "3 game.bin"
        /// gives "game.bin". Unused slots hold "" and are hidden.
        /// </summary>
        private ToolStripMenuItem[] mnuRecentFilesFile;
        /// <summary>
        /// Path of the loaded image, used for the window title and as the default name when saving
        /// a def file.
        /// </summary>
        private string FileName = "";
        private DasmLibrary.DasmLib dasm = new DasmLibrary.DasmLib();
        /// <summary>
        /// Title lines handed to the engine on each disassembly; OpenFile resets them to empty and
        /// a def file or the title dialog replaces them.
        /// </summary>
        private string[] title = new string[] { };
        /// <summary>
        /// The loaded image, empty until the first open; the open paths clone it first and restore
        /// the clone if opening throws, and the settings dialog only redisassembles when it is
        /// non-empty.
        /// </summary>
        private byte[] Binary = new byte[] { };
        /// <summary>
        /// Recent paths split on '|'; the stored string ends with '|', so the last element is empty
        /// and every loop that reads it skips empty entries.
        /// </summary>
        private string[] recentFiles;
        private const int MaxRecentFiles = 5;
        /// <summary>
        /// Modeless find window; a new one is created only when none exists or the old one is
        /// disposed.
        /// </summary>
        private frmFindDialog findDlg = null;
        /// <summary>
        /// Modeless dump window; mnuViewDump_Click, OpenFile and SetBinary close and dispose it,
        /// and every other use checks for null and IsDisposed first.
        /// </summary>
        private frmDumpDialog dumpDlg = null;
        private frmCalcDialog calcDlg = null;
        /// <summary>
        /// Address of the first byte of Binary; passed by ref to the engine, so a disassembly can
        /// change it.
        /// </summary>
        private int StartAddr;
        private int EntryAddr;
        /// <summary>
        /// Address of the line holding the caret, refreshed by PrintStatus and read by the label,
        /// comment and clear-work commands.
        /// </summary>
        private int CurAddr;
        /// <summary>
        /// The open dialog's filter choice. Zero, set by the recent-file and drop paths, makes
        /// OpenFile detect the format and store the detected index here.
        /// </summary>
        private int filterIndex = 0;
        /// <summary>
        /// Last address entered in the address dialog, offered again as its default.
        /// </summary>
        private int SelAddr = 0;
        /// <summary>
        /// True once labels, work entries, comments or titles differ from the last def file loaded
        /// or saved; CheckUpdDef prompts only while it is set.
        /// </summary>
        internal bool IsUpdDef = false;
        /// <summary>
        /// Search state bound to txtMain; Previous and Next use whatever instance the latest find
        /// dialog was given.
        /// </summary>
        private Find find;
        /// <summary>
        /// Current CPU or image type, set by the file format, the stored default, the binary dialog
        /// or the Z80 toggle; it decides relocation handling in UpdateBinary and SetBinary.
        /// </summary>
        private DasmLibrary.DasmLib.BinType binType = 0;
        #endregion

        #region プロパティ
        /// <summary>
        /// Returns the live dictionary itself, so callers that modify it change what the next
        /// disassembly sees.
        /// </summary>
        internal Dictionary<int, DasmLibrary.DasmLib.Label> LabelTable
        {
            get { return this.label; }
        }

        /// <summary>
        /// Live work dictionary; assigning it swaps the table that DisAssemble passes to the
        /// engine.
        /// </summary>
        internal Dictionary<int, DasmLibrary.DasmLib.Work> WorkTable
        {
            get { return this.work; }
            set { this.work = value; }
        }

        /// <summary>
        /// Reflects the View menu check that txtMain_MouseEnter also reads.
        /// </summary>
        public bool AutoFocus
        {
            get { return this.mnuViewAutoFocus.Checked; }
        }
        #endregion

        #region frmMain
        public frmMain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Startup order matters: settings are restored first, then the colour statics are filled,
        /// then the menus are disabled, and the recent-file items are built last, because
        /// SetRecentFiles reads recentFiles.
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
            // Created here so Previous and Next have a target even before the find dialog is ever
            // opened.
            this.find = new Find(this.txtMain);
            this.Size = Properties.Settings.Default.MainSize;
            this.mnuViewAddress.Checked = Properties.Settings.Default.IsCode;
            this.mnuViewLabel.Checked = Properties.Settings.Default.IsLabel;
            this.mnuViewComment.Checked = Properties.Settings.Default.IsComment;
            this.mnuViewLower.Checked = Properties.Settings.Default.IsLower;
            this.mnuViewZ80.Checked = Properties.Settings.Default.IsZ80;
            // A stored value such as "a.bin|b.bin|" splits into "a.bin", "b.bin" and a trailing
            // empty element.
            this.recentFiles = Properties.Settings.Default.RecentFiles.Split('|');
            this.txtMain.Font = Properties.Settings.Default.MainFont;
            DasmLibrary.COLOR.ADR = Properties.Settings.Default.ColorAddr;
            DasmLibrary.COLOR.OPC = Properties.Settings.Default.ColorOpcode;
            DasmLibrary.COLOR.DIR = Properties.Settings.Default.ColorDirective;
            DasmLibrary.COLOR.LBL = Properties.Settings.Default.ColorLabel;
            DasmLibrary.COLOR.STR = Properties.Settings.Default.ColorString;
            DasmLibrary.COLOR.CMT = Properties.Settings.Default.ColorComment;
            // Entry 0 of COLOR.TABLE is not used; Col1 to Col7 take entries 1 to 7 where the table
            // is long enough and otherwise keep the ColorTable defaults, e.g. with Count 4 only
            // Col1 to Col3 are overwritten.
            Common.RichTextBoxEx.ColorTable ctable = new Common.RichTextBoxEx.ColorTable();
            ctable.Col1 = (DasmLibrary.COLOR.TABLE.Count > 1) ? DasmLibrary.COLOR.TABLE[1] : ctable.Col1;
            ctable.Col2 = (DasmLibrary.COLOR.TABLE.Count > 2) ? DasmLibrary.COLOR.TABLE[2] : ctable.Col2;
            ctable.Col3 = (DasmLibrary.COLOR.TABLE.Count > 3) ? DasmLibrary.COLOR.TABLE[3] : ctable.Col3;
            ctable.Col4 = (DasmLibrary.COLOR.TABLE.Count > 4) ? DasmLibrary.COLOR.TABLE[4] : ctable.Col4;
            ctable.Col5 = (DasmLibrary.COLOR.TABLE.Count > 5) ? DasmLibrary.COLOR.TABLE[5] : ctable.Col5;
            ctable.Col6 = (DasmLibrary.COLOR.TABLE.Count > 6) ? DasmLibrary.COLOR.TABLE[6] : ctable.Col6;
            ctable.Col7 = (DasmLibrary.COLOR.TABLE.Count > 7) ? DasmLibrary.COLOR.TABLE[7] : ctable.Col6;
            this.txtMain.Colors = ctable;
            this.mnuFileSave.Enabled = false;
            this.mnuFileReadLabel.Enabled = false;
            this.mnuFileReadDef.Enabled = false;
            this.mnuFileWriteDef.Enabled = false;
            // Every drop-down item of these menus is disabled until OpenFile enables them again.
            this.DisableMenuItem(this.mnuEdit);
            this.DisableMenuItem(this.mnuSearch);
            this.DisableMenuItem(this.mnuView);
            // The whole toolbar is disabled and only the open button comes back, since the other
            // buttons need a disassembly.
            this.DisableToolButton();
            tlsFileOpen.Enabled = true;
            this.DisableContextItem(this.ctxMainText);
            this.SetRecentFiles();
        }

        /// <summary>
        /// Only a close started by the user asks about unsaved definitions; Cancel at the prompt,
        /// or a save that is cancelled or fails, keeps the form open.
        /// </summary>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason.Equals(CloseReason.UserClosing) && !this.CheckUpdDef())
            {
                e.Cancel = true;
                return;
            }

            // Size and dump offset are stored only in the Normal state, so closing while maximized
            // or minimized keeps the last normal geometry.
            if (WindowState == FormWindowState.Normal)
            {
                Properties.Settings.Default["MainSize"] = new Size(this.Width, this.Height);
                if (this.dumpDlg != null && !this.dumpDlg.IsDisposed)
                {
                    // The dump position is stored relative to the main window's top-left corner,
                    // and mnuViewDump_Click adds it back to wherever the main window is then.
                    int x = this.dumpDlg.Left - this.Left;
                    int y = this.dumpDlg.Top - this.Top;
                    Properties.Settings.Default["DumpPos"] = new Point(x, y);
                }
            }

            // The list is rebuilt from the menu items rather than recentFiles, so it keeps the
            // order OpenFile last set; two files give "a.bin|b.bin|".
            string recent = "";
            for (int i = 0; i < MaxRecentFiles; i++)
            {
                if (!this.mnuRecentFilesFile[i].Text.Equals(""))
                {
                    recent += this.mnuRecentFilesFile[i].Text.Substring(2) + "|";
                }
            }
            Properties.Settings.Default["RecentFiles"] = recent;
            Properties.Settings.Default.Save();
            // Mono raises FormClosing again from inside Application.Exit and has no guard against
            // re-entry, so the call is skipped when this close already comes from it.
            if (!e.CloseReason.Equals(CloseReason.ApplicationExitCall))
            {
                Application.Exit();
            }
        }
        #endregion

        #region [ファイル]メニュー
        /// <summary>
        /// Only a confirmed open reopens the dump window and refocuses; OpenFile throws for an
        /// empty or oversized image, and the catch puts the previous bytes back into Binary.
        /// </summary>
        private void mnuFileOpen_Click(object sender, EventArgs e)
        {
            byte[] backup = (byte[])this.Binary.Clone();
            try
            {
                if (OpenFileWithDialog() == DialogResult.OK)
                {
                    // Recreates the dump window for the new code, because OpenFile closed the old
                    // one.
                    mnuViewDump_Click(sender, e);
                    this.Focus();
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(this, err.Message, DasmMsg.OpenBinary, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                this.Binary = backup;
            }
        }

        private void tlsFileOpen_Click(object sender, EventArgs e)
        {
            this.mnuFileOpen_Click(sender, e);
        }

        /// <summary>
        /// Writes the listing as Shift JIS text; the text is split on CR LF and RemoveEmptyEntries
        /// discards empty pieces, and the caret selection is put back afterwards.
        /// </summary>
        private void mnuFileSave_Click(object sender, EventArgs e)
        {
            int start = this.txtMain.SelectionStart;
            int length = this.txtMain.SelectionLength;
            try
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.RestoreDirectory = true;
                dlg.Filter = string.Format("{0} (*.txt)|*.txt|{1} (*.*)|*.*", DasmMsg.TextFiles, DasmMsg.AllFiles);
                dlg.FilterIndex = 1;
                dlg.ShowHelp = true;
                if (dlg.ShowDialog().Equals(DialogResult.OK))
                {
                    Common.FileUtility.WriteText(dlg.FileName, this.txtMain.Text.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries), Common.Encode.Encoding.SJIS);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(this, err.Message, DasmMsg.SaveList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            this.txtMain.SelectionStart = start;
            this.txtMain.SelectionLength = length;
        }

        /// <summary>
        /// Imports EQU symbols from an assembler source and adds or renames labels; the whole file
        /// is read before a single disassembly.
        /// </summary>
        private void mnuFileReadLabel_Click(object sender, EventArgs e)
        {
            int start = this.txtMain.SelectionStart;
            int length = this.txtMain.SelectionLength;
            try
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.RestoreDirectory = true;
                dlg.Filter = string.Format("{0}(*.asm)|*.asm|{1}(*.*)|*.*", DasmMsg.AsmFiles, DasmMsg.AllFiles);
                if (dlg.ShowDialog().Equals(DialogResult.OK))
                {
                    foreach (string buf in File.ReadAllLines(dlg.FileName, System.Text.Encoding.GetEncoding("shift_jis")))
                    {
                        // A '_' is prepended so that a line starting with a space or tab yields
                        // "_" as its first token and is rejected; "START EQU $C000" becomes
                        // "_START", "EQU", "$C000".
                        string[] line = ("_" + buf).Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                        if (line.Length > 2 && !line[0].Equals("_") && line[1].ToUpper().Equals("EQU"))
                        {
                            int addr;
                            NumberStyles style = NumberStyles.Number;
                            // Hex is accepted as a '$' prefix or as a trailing 'h' after a leading
                            // digit and at least one more hex digit; anything else is parsed as a
                            // decimal number.
                            if (Regex.IsMatch(line[2], "^\\$[0-9a-f]+", RegexOptions.IgnoreCase) || Regex.IsMatch(line[2], "^[0-9][0-9a-f]+h", RegexOptions.IgnoreCase))
                            {
                                // Strips the hex marker, e.g. "$C000" becomes "C000" and "0C000h"
                                // becomes "0C000", and both then parse with HexNumber as 0xC000.
                                line[2] = (line[2].StartsWith("$")) ? line[2].Substring(1) : line[2].Substring(0, line[2].Length - 1);
                                style = NumberStyles.HexNumber;
                            }
                            // A value that fails to parse skips the line silently.
                            if (int.TryParse(line[2], style, null, out addr))
                            {
                                // An existing label at that address takes the new name and is
                                // marked neither entry nor automatic, so a later rebase keeps it;
                                // the leading '_' is removed from the name.
                                if (this.label.ContainsKey(addr))
                                {
                                    this.label[addr].Name = line[0].Substring(1);
                                    this.label[addr].Entry = false;
                                    this.label[addr].Auto = false;
                                }
                                else
                                {
                                    this.label.Add(addr, new DasmLibrary.DasmLib.Label(line[0].Substring(1), false, false));
                                }
                            }
                        }
                    }
                    // The definitions count as changed even when no line matched.
                    this.DisAssemble();
                    this.IsUpdDef = true;
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(this, err.Message, DasmMsg.ImportSymbols, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            this.txtMain.SelectionStart = start;
            this.txtMain.SelectionLength = length;
        }

        /// <summary>
        /// Replaces all definitions from a def file once any unsaved changes are dealt with;
        /// IsUpdDef is cleared because the tables now match the file.
        /// </summary>
        private void mnuFileReadDef_Click(object sender, EventArgs e)
        {
            int start = this.txtMain.SelectionStart;
            int length = this.txtMain.SelectionLength;
            try
            {
                if (this.CheckUpdDef())
                {
                    OpenFileDialog dlg = new OpenFileDialog();
                    dlg.RestoreDirectory = true;
                    dlg.Filter = string.Format("{0}(*.def)|*.def|{1}(*.*)|*.*", DasmMsg.DefFiles, DasmMsg.AllFiles);
                    if (dlg.ShowDialog().Equals(DialogResult.OK))
                    {
                        // If reading throws, the catch reports it and none of the tables has been
                        // replaced yet.
                        DefFile def = CommonCode.ReadDefFile(dlg.FileName);
                        this.IsUpdDef = false;
                        this.title = def.Title;
                        this.label = def.Label;
                        this.work = def.Work;
                        this.comment = def.Comment;
                        this.DisAssemble();
                    }
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(this, err.Message, DasmMsg.LoadDef, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            this.txtMain.SelectionStart = start;
            this.txtMain.SelectionLength = length;
        }

        private void mnuFileWriteDef_Click(object sender, EventArgs e)
        {
            this.SaveDef();
        }

        /// <summary>
        /// Returns true only when a file was written; CheckUpdDef returns this value, so a
        /// cancelled or failed save also stops the close or open that asked for it. Selection and
        /// scroll position are restored inside BeginUpdate and EndUpdate.
        /// </summary>
        private bool SaveDef()
        {
            bool ret = false;
            int start = this.txtMain.SelectionStart;
            int length = this.txtMain.SelectionLength;
            Point point = this.txtMain.ScrollPosition;
            this.txtMain.BeginUpdate();
            try
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.RestoreDirectory = true;
                dlg.Filter = string.Format("{0}(*.def)|*.def|{1}(*.*)|*.*", DasmMsg.DefFiles, DasmMsg.AllFiles);
                // Proposes the image's base name with ".def", e.g. "game.bin" gives "game.def".
                dlg.FileName = Path.GetFileNameWithoutExtension(this.FileName) + ".def";
                if (dlg.ShowDialog().Equals(DialogResult.OK))
                {
                    // The DefFile is given the live dictionaries, not copies.
                    DefFile def = new DefFile();
                    def.Title = this.title;
                    def.Label = this.label;
                    def.Work = this.work;
                    def.Comment = this.comment;
                    CommonCode.WriteDefFile(dlg.FileName, def);
                    this.IsUpdDef = false;
                    ret = true;
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(this, err.Message, DasmMsg.SaveDef, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            this.txtMain.SelectionStart = start;
            this.txtMain.SelectionLength = length;
            this.txtMain.ScrollPosition = point;
            this.txtMain.EndUpdate();
            return ret;
        }

        /// <summary>
        /// Opens the path shown in the clicked item with format detection; a false result means the
        /// save prompt was cancelled, and the dump window is then left alone.
        /// </summary>
        private void mnuFileRecentFiles_Click(object sender, EventArgs e)
        {
            byte[] backup = (byte[])this.Binary.Clone();
            try
            {
                this.FileName = ((ToolStripMenuItem)sender).Text.Substring(2);
                this.filterIndex = 0;
                if (!this.OpenFile(this.FileName))
                {
                    return;
                }
                mnuViewDump_Click(sender, e);
                this.Focus();
            }
            catch (Exception err)
            {
                MessageBox.Show(this, err.Message, DasmMsg.OpenBinary, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                this.Binary = backup;
            }
        }

        /// <summary>
        /// Asks about unsaved definitions here; the FormClosing raised by Application.Exit has
        /// reason ApplicationExitCall and so does not ask again.
        /// </summary>
        private void mnuFileExit_Click(object sender, EventArgs e)
        {
            if (!this.CheckUpdDef())
            {
                return;
            }

            Application.Exit();
        }
        #endregion

        #region [編集]メニュー
        /// <summary>
        /// Acts only when a work entry exists at the caret address. Because the line layout changes
        /// after redisassembly, the caret is put back by address through Addr2Line rather than by
        /// character offset.
        /// </summary>
        private void mnuEditClearWork_Click(object sender, EventArgs e)
        {
            if (this.work.ContainsKey(this.CurAddr))
            {
                this.work.Remove(this.CurAddr);
                this.IsUpdDef = true;
                this.DisAssemble();
                int idx = this.Addr2Line(this.CurAddr);
                this.txtMain.ScrollToLine(idx);
                this.txtMain.SelectionStart = this.txtMain.GetFirstCharIndexFromLine(idx);
                this.txtMain.Invalidate();
                this.PrintStatus();
                if (this.dumpDlg != null && !this.dumpDlg.IsDisposed)
                {
                    // The dump window follows the line now under the caret.
                    this.dumpDlg.MoveToCurrent(this.Binary, this.dasm.DasmList[this.txtMain.Line].Address, this.dasm.DasmList[this.txtMain.Line].Bytes);
                }
            }
        }

        /// <summary>
        /// The dialog gets the live label dictionary and the caret address; on OK its LabelList
        /// becomes the table, and selection and scroll are restored by character offset.
        /// </summary>
        private void mnuEditLabel_Click(object sender, EventArgs e)
        {
            this.txtMain.BeginUpdate();
            int start = this.txtMain.SelectionStart;
            int length = this.txtMain.SelectionLength;
            Point point = this.txtMain.ScrollPosition;
            frmLabelDialog dlg = new frmLabelDialog();
            dlg.LabelList = this.label;
            dlg.Current = this.CurAddr;
            dlg.IsLower = this.mnuViewLower.Checked;
            if (dlg.ShowDialog(this).Equals(DialogResult.OK))
            {
                this.IsUpdDef = true;
                this.label = dlg.LabelList;
                this.DisAssemble();
            }
            this.txtMain.SelectionStart = start;
            this.txtMain.SelectionLength = length;
            this.txtMain.ScrollPosition = point;
            this.txtMain.EndUpdate();
            this.PrintStatus();
            dlg.Dispose();
        }

        private void tlsEditLabel_Click(object sender, EventArgs e)
        {
            this.mnuEditLabel_Click(sender, e);
        }

        private void ctxEditLabel_Click(object sender, EventArgs e)
        {
            this.mnuEditLabel_Click(sender, e);
        }

        /// <summary>
        /// The address comes from the line at the selection start, and PrintSelectedAddr both
        /// refreshes the status text and supplies the selected byte count, which is 0 when nothing
        /// usable is selected.
        /// </summary>
        private void mnuEditWork_Click(object sender, EventArgs e)
        {
            this.txtMain.BeginUpdate();
            int start = this.txtMain.SelectionStart;
            int length = this.txtMain.SelectionLength;
            int addr = this.dasm.DasmList[this.txtMain.GetLineFromCharIndex(start)].Address;
            Point point = this.txtMain.ScrollPosition;
            frmWorkDialog dlg = new frmWorkDialog(addr, this.binType, this.PrintSelectedAddr());
            dlg.WorkTable = this.work;
            if (dlg.ShowDialog(this).Equals(DialogResult.OK))
            {
                this.IsUpdDef = true;
                this.work = dlg.WorkTable;
                this.DisAssemble();
                // After an OK the caret moves to the first character of the address's new line
                // with no selection, while the old scroll offset is kept.
                int idx = this.Addr2Line(addr);
                this.txtMain.SelectionStart = this.txtMain.GetFirstCharIndexFromLine(idx);
                this.txtMain.SelectionLength = 0;
                this.txtMain.ScrollPosition = point;
            }
            else
            {
                this.txtMain.SelectionStart = start;
                this.txtMain.SelectionLength = length;
                this.txtMain.ScrollPosition = point;
            }
            this.txtMain.EndUpdate();
            this.PrintStatus();
            dlg.Dispose();
        }

        private void tlsEditWork_Click(object sender, EventArgs e)
        {
            this.mnuEditWork_Click(sender, e);
        }

        private void ctxEditWork_Click(object sender, EventArgs e)
        {
            this.mnuEditWork_Click(sender, e);
        }

        /// <summary>
        /// Edits the comment at CurAddr; on OK the dialog's table replaces the dictionary.
        /// </summary>
        private void mnuEditComment_Click(object sender, EventArgs e)
        {
            this.txtMain.BeginUpdate();
            int start = this.txtMain.SelectionStart;
            int length = this.txtMain.SelectionLength;
            Point point = this.txtMain.ScrollPosition;
            frmCommentDialog dlg = new frmCommentDialog(this.CurAddr, this.comment);
            if (dlg.ShowDialog(this).Equals(DialogResult.OK))
            {
                this.IsUpdDef = true;
                this.comment = dlg.CommentTable;
                this.DisAssemble();
            }
            this.txtMain.SelectionStart = start;
            this.txtMain.SelectionLength = length;
            this.txtMain.ScrollPosition = point;
            this.txtMain.EndUpdate();
            this.PrintStatus();
            dlg.Dispose();
        }

        private void tlsEditComment_Click(object sender, EventArgs e)
        {
            this.mnuEditComment_Click(sender, e);
        }

        private void ctxEditComment_Click(object sender, EventArgs e)
        {
            this.mnuEditComment_Click(sender, e);
        }

        private void mnuEditTitle_Click(object sender, EventArgs e)
        {
            this.txtMain.BeginUpdate();
            int start = this.txtMain.SelectionStart;
            int length = this.txtMain.SelectionLength;
            Point point = this.txtMain.ScrollPosition;
            // Same dialog class, built with the title lines instead of an address and a table.
            frmCommentDialog dlg = new frmCommentDialog(this.title);
            if (dlg.ShowDialog(this).Equals(DialogResult.OK))
            {
                this.IsUpdDef = true;
                this.title = dlg.Title;
                this.DisAssemble();
            }
            this.txtMain.SelectionStart = start;
            this.txtMain.SelectionLength = length;
            this.txtMain.ScrollPosition = point;
            this.txtMain.EndUpdate();
            this.PrintStatus();
            dlg.Dispose();
        }

        /// <summary>
        /// Copies only when something is selected, as does ctxCopy_Click.
        /// </summary>
        private void mnuEditCopy_Click(object sender, EventArgs e)
        {
            if (!this.txtMain.SelectedText.Equals(""))
            {
                this.txtMain.Copy();
            }
        }

        private void ctxCopy_Click(object sender, EventArgs e)
        {
            if (!this.txtMain.SelectedText.Equals(""))
            {
                this.txtMain.Copy();
            }
        }

        private void mnuEditSelectAll_Click(object sender, EventArgs e)
        {
            this.txtMain.SelectAll();
        }
        #endregion

        #region [検索]メニュー
        /// <summary>
        /// Keeps a single find window; each new window gets a fresh Find, which Previous and Next
        /// then share with it.
        /// </summary>
        private void mnuSearchFind_Click(object sender, EventArgs e)
        {
            if (this.findDlg == null || this.findDlg.IsDisposed)
            {
                this.find = new Find(this.txtMain);
                this.findDlg = new frmFindDialog(this.find);
                // Places the window above and left of the cursor, clamped at 0; a cursor Y of 100
                // and a height of 150 give -50, so Top becomes 0.
                this.findDlg.Top = (Cursor.Position.Y - this.findDlg.Height) > 0 ? Cursor.Position.Y - this.findDlg.Height : 0;
                this.findDlg.Left = (Cursor.Position.X - this.findDlg.Width) > 0 ? Cursor.Position.X - this.findDlg.Width : 0;
                this.findDlg.Show(this);
            }
        }

        private void tlsSearchFind_Click(object sender, EventArgs e)
        {
            this.mnuSearchFind_Click(sender, e);
        }

        private void ctxFind_Click(object sender, EventArgs e)
        {
            this.mnuSearchFind_Click(sender, e);
        }

        /// <summary>
        /// Searches backwards with the shared Find and repaints so the line highlight follows.
        /// </summary>
        private void mnuSearchPrevious_Click(object sender, EventArgs e)
        {
            this.find.Search(false);
            this.txtMain.Invalidate();
        }

        private void tlsSearchPrevious_Click(object sender, EventArgs e)
        {
            this.mnuSearchPrevious_Click(sender, e);
        }

        private void mnuSearchNext_Click(object sender, EventArgs e)
        {
            this.find.Search(true);
            this.txtMain.Invalidate();
        }

        private void tlsSearchNext_Click(object sender, EventArgs e)
        {
            this.mnuSearchNext_Click(sender, e);
        }

        private void mnuSearchTop_Click(object sender, EventArgs e)
        {
            this.MoveTop();
        }

        private void MoveTop()
        {
            this.txtMain.ScrollToLine(0);
            this.txtMain.Select(0, 0);
            this.txtMain.Invalidate();
            this.PrintStatus();
        }

        private void mnuSearchEnd_Click(object sender, EventArgs e)
        {
            this.MoveEnd();
        }

        /// <summary>
        /// Puts the caret after the last character and scrolls to the last line index.
        /// </summary>
        private void MoveEnd()
        {
            this.txtMain.Select(this.txtMain.Text.Length, 0);
            this.txtMain.ScrollToLine(this.txtMain.Lines.Length - 1);
            this.txtMain.Invalidate();
            this.PrintStatus();
        }

        private void mnuSearchCurrent_Click(object sender, EventArgs e)
        {
            this.txtMain.ScrollToLine(this.txtMain.Line);
            // Mono ignores EM_SETSCROLLPOS; there the caret itself brings its line into view.
            this.txtMain.ScrollToCaret();
        }

        private void tlsMoveCurrent_Click(object sender, EventArgs e)
        {
            this.mnuSearchCurrent_Click(sender, e);
        }

        private void ctxMoveCurrent_Click(object sender, EventArgs e)
        {
            this.mnuSearchCurrent_Click(sender, e);
        }

        private void mnuSearchAddress_Click(object sender, EventArgs e)
        {
            frmAddrDialog dlg = new frmAddrDialog(this.SelAddr);
            if (dlg.ShowDialog(this).Equals(DialogResult.OK))
            {
                this.SelAddr = dlg.Addr;
                this.txtMain.ScrollToLine(this.Addr2Line(this.SelAddr));
                this.txtMain.Select(this.txtMain.GetFirstCharIndexFromLine(this.Addr2Line(this.SelAddr)), 0);
                this.txtMain.Invalidate();
                this.PrintStatus();
            }
        }

        private void tlsMoveAddr_Click(object sender, EventArgs e)
        {
            this.mnuSearchAddress_Click(sender, e);
        }

        private void ctxMoveAddr_Click(object sender, EventArgs e)
        {
            this.mnuSearchAddress_Click(sender, e);
        }

        private void mnuSearchComment_Click(object sender, EventArgs e)
        {
            this.MoveComment();
        }

        private void tlsMoveComment_Click(object sender, EventArgs e)
        {
            this.mnuSearchComment_Click(sender, e);
        }

        private void ctxMoveComment_Click(object sender, EventArgs e)
        {
            this.mnuSearchComment_Click(sender, e);
        }

        /// <summary>
        /// The jump dialog returns a text-line index taken from the jump list, which holds only
        /// comments marked with '*'.
        /// </summary>
        private void MoveComment()
        {
            frmJumpDialog dlg = new frmJumpDialog(jump);
            if (dlg.ShowDialog(this).Equals(DialogResult.OK))
            {
                this.txtMain.ScrollToLine(dlg.Line);
                this.txtMain.Select(this.txtMain.GetFirstCharIndexFromLine(dlg.Line), 0);
                this.txtMain.Invalidate();
                this.PrintStatus();
            }
        }
        #endregion

        #region [表示]メニュー
        /// <summary>
        /// DisAssemble reads this check into the engine options, so it is flipped first; the caret
        /// then goes back to CurAddr's new line because the layout changes.
        /// </summary>
        private void mnuViewAddress_Click(object sender, EventArgs e)
        {
            this.mnuViewAddress.Checked ^= true;
            this.DisAssemble();
            int idx = this.Addr2Line(this.CurAddr);
            this.txtMain.ScrollToLine(idx);
            this.txtMain.SelectionStart = this.txtMain.GetFirstCharIndexFromLine(idx);
            this.txtMain.Invalidate();
            this.PrintStatus();
        }

        private void mnuViewLabel_Click(object sender, EventArgs e)
        {
            this.mnuViewLabel.Checked ^= true;
            this.DisAssemble();
            int idx = this.Addr2Line(this.CurAddr);
            this.txtMain.ScrollToLine(idx);
            this.txtMain.SelectionStart = this.txtMain.GetFirstCharIndexFromLine(idx);
            this.txtMain.Invalidate();
            this.PrintStatus();
        }

        private void mnuViewComment_Click(object sender, EventArgs e)
        {
            this.mnuViewComment.Checked ^= true;
            this.DisAssemble();
            int idx = this.Addr2Line(this.CurAddr);
            this.txtMain.ScrollToLine(idx);
            this.txtMain.SelectionStart = this.txtMain.GetFirstCharIndexFromLine(idx);
            this.txtMain.Invalidate();
            this.PrintStatus();
        }

        /// <summary>
        /// Unlike the other view toggles, this one restores the old character offset and scroll
        /// position instead of relocating by address.
        /// </summary>
        private void mnuViewLower_Click(object sender, EventArgs e)
        {
            this.txtMain.BeginUpdate();
            int start = this.txtMain.SelectionStart;
            int length = this.txtMain.SelectionLength;
            Point point = this.txtMain.ScrollPosition;
            this.mnuViewLower.Checked ^= true;
            this.DisAssemble();
            this.txtMain.SelectionStart = start;
            this.txtMain.SelectionLength = length;
            this.txtMain.ScrollPosition = point;
            this.txtMain.EndUpdate();
            this.PrintStatus();
            if (this.dumpDlg != null && !this.dumpDlg.IsDisposed)
            {
                this.dumpDlg.MoveToCurrent(this.Binary, this.dasm.DasmList[this.txtMain.Line].Address, this.dasm.DasmList[this.txtMain.Line].Bytes);
            }
        }

        /// <summary>
        /// Flips the Z80 view and maps binType between the I8080 and Z80 variants before
        /// disassembling again.
        /// </summary>
        private void mnuViewZ80_Click(object sender, EventArgs e)
        {
            this.txtMain.BeginUpdate();
            int start = this.txtMain.SelectionStart;
            int length = this.txtMain.SelectionLength;
            Point point = this.txtMain.ScrollPosition;
            this.mnuViewZ80.Checked ^= true;
            if (this.mnuViewZ80.Checked)
            {
                // The Z80 toggle keeps the kind of image: I8080A and Z80A stay absolute, and every
                // other type becomes the relocatable I8080R or Z80R.
                this.binType = (this.binType == DasmLibrary.DasmLib.BinType.I8080A || this.binType == DasmLibrary.DasmLib.BinType.Z80A) ? DasmLibrary.DasmLib.BinType.Z80A : DasmLibrary.DasmLib.BinType.Z80R;
            }
            else
            {
                this.binType = (this.binType == DasmLibrary.DasmLib.BinType.I8080A || this.binType == DasmLibrary.DasmLib.BinType.Z80A) ? DasmLibrary.DasmLib.BinType.I8080A : DasmLibrary.DasmLib.BinType.I8080R;
            }
            this.DisAssemble();
            this.txtMain.SelectionStart = start;
            this.txtMain.SelectionLength = length;
            this.txtMain.ScrollPosition = point;
            this.txtMain.EndUpdate();
            this.PrintStatus();
            if (this.dumpDlg != null && !this.dumpDlg.IsDisposed)
            {
                this.dumpDlg.MoveToCurrent(this.Binary, this.dasm.DasmList[this.txtMain.Line].Address, this.dasm.DasmList[this.txtMain.Line].Bytes);
            }
        }

        /// <summary>
        /// Only flips the check; txtMain_MouseEnter and the AutoFocus property read it.
        /// </summary>
        private void mnuViewAutoFocus_Click(object sender, EventArgs e)
        {
            this.mnuViewAutoFocus.Checked ^= true;
        }

        /// <summary>
        /// Always closes and recreates the dump window, so it also serves to refresh it with the
        /// current code, start, entry and caret line.
        /// </summary>
        private void mnuViewDump_Click(object sender, EventArgs e)
        {
            int start = this.txtMain.SelectionStart;
            int length = this.txtMain.SelectionLength;
            if (this.dumpDlg != null)
            {
                this.dumpDlg.Close();
                this.dumpDlg.Dispose();
            }
            if (this.dumpDlg == null || this.dumpDlg.IsDisposed)
            {
                this.dumpDlg = new frmDumpDialog(this, this.dasm.Code, this.StartAddr, this.EntryAddr, this.dasm.DasmList[this.txtMain.Line].Address, this.dasm.DasmList[this.txtMain.Line].Bytes);

                Screen screen = Screen.FromControl(this);

                int desktopHeight = screen.Bounds.Height;
                int desktopWidth = screen.Bounds.Width;
                Point anchor = Properties.Settings.Default.DumpPos;
                // Position is the main window origin plus the stored offset, clamped to the screen
                // size; with width 1920, dialog width 400 and an X of 1700, the overflow check
                // gives 1520.
                int dlgX = this.Left + anchor.X;
                int dlgY = this.Top + anchor.Y;
                dlgX = (dlgX < 0) ? 0 : (dlgX + this.dumpDlg.Width > desktopWidth) ? desktopWidth - this.dumpDlg.Width : dlgX;
                dlgY = (dlgY < 0) ? 0 : (dlgY + this.dumpDlg.Height > desktopHeight) ? desktopHeight - this.dumpDlg.Height : dlgY;
                this.dumpDlg.DesktopLocation = new Point(dlgX, dlgY);
                this.dumpDlg.Show();
            }
            this.txtMain.SelectionStart = start;
            this.txtMain.SelectionLength = length;
        }

        private void tlsDump_Click(object sender, EventArgs e)
        {
            this.mnuViewDump_Click(sender, e);
        }

        /// <summary>
        /// Keeps a single calculator window and brings an existing one to the front.
        /// </summary>
        private void mnuViewCalc_Click(object sender, EventArgs e)
        {
            if (this.calcDlg != null && !this.calcDlg.IsDisposed)
            {
                this.calcDlg.Activate();
                return;
            }
            this.calcDlg = new frmCalcDialog(this);
            this.calcDlg.Show();
        }

        private void tlsCalc_Click(object sender, EventArgs e)
        {
            this.mnuViewCalc_Click(sender, e);
        }

        /// <summary>
        /// Opens the calculator first if needed, then hands it the value.
        /// </summary>
        public void CalcPaste(string val)
        {
            if (this.calcDlg == null || this.calcDlg.IsDisposed)
            {
                this.calcDlg = new frmCalcDialog(this);
                this.calcDlg.Show();
            }
            this.calcDlg.Paste(val);
        }
        #endregion

        #region [その他]メニュー
        /// <summary>
        /// DisAssemble rereads all settings, so redisassembling is enough to apply them, but only
        /// once a binary is loaded.
        /// </summary>
        private void mnuOtherSetting_Click(object sender, EventArgs e)
        {
            frmSettingDialog dlg = new frmSettingDialog();
            if (dlg.ShowDialog(this).Equals(DialogResult.OK) && this.Binary.Length != 0)
            {
                this.DisAssemble();
            }
        }

        /// <summary>
        /// Any exception from Help.ShowHelp is swallowed, so a failure just shows nothing.
        /// </summary>
        private void mnuOtherHelp_Click(object sender, EventArgs e)
        {
            try
            {
                Help.ShowHelp(new Control(), "Dasm09win.chm", "a0_dasm.htm");
            }
            catch
            {
            }
        }

        private void mnuOtherTutorial_Click(object sender, EventArgs e)
        {
            try
            {
                Help.ShowHelp(new Control(), "Dasm09win.chm", "a2_dasm_tutorial.htm");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clears any selection once the version dialog closes.
        /// </summary>
        private void mnuOtherVer_Click(object sender, EventArgs e)
        {
            Asm09win.frmVersionDialog dlg = new Asm09win.frmVersionDialog();
            dlg.ShowDialog(this);
            this.txtMain.SelectionLength = 0;
        }
        #endregion

        #region イベント
        private void TxtMain_KeyDown(object sender, KeyEventArgs e)
        {
            this.txtMain.Invalidate();
        }

        /// <summary>
        /// The text check prevents DasmList lookups before anything is disassembled; key-up also
        /// refreshes the selection status and CurAddr.
        /// </summary>
        private void TxtMain_KeyUp(object sender, KeyEventArgs e)
        {
            this.txtMain.Invalidate();
            if (!this.txtMain.Text.Equals(""))
            {
                this.PrintSelectedAddr();
                this.PrintStatus();
            }
        }
        private void TxtMain_MouseClick(object sender, MouseEventArgs e)
        {
            this.txtMain.Invalidate();
            if (!this.txtMain.Text.Equals(""))
            {
                this.PrintSelectedAddr();
                this.PrintStatus();
            }
        }

        /// <summary>
        /// Updates only the selection range, not CurAddr.
        /// </summary>
        private void TxtMain_MouseUp(object sender, MouseEventArgs e)
        {
            if (!this.txtMain.Text.Equals(""))
            {
                this.PrintSelectedAddr();
            }
        }

        /// <summary>
        /// Accepts only file drops.
        /// </summary>
        private void TxtMain_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.All;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Opens only the first dropped file, with format detection; unlike the menu open it does
        /// not reopen the dump window.
        /// </summary>
        private void TxtMain_DragDrop(object sender, DragEventArgs e)
        {
            byte[] backup = (byte[])this.Binary.Clone();
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop, false);
            try
            {
                this.filterIndex = 0;
                this.OpenFile(files[0]);
            }
            catch (Exception err)
            {
                MessageBox.Show(this, err.Message, DasmMsg.OpenBinary, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                this.Binary = backup;
            }
        }

        /// <summary>
        /// Activates the form on hover only while AutoFocus is checked.
        /// </summary>
        private void txtMain_MouseEnter(object sender, EventArgs e)
        {
            if (this.mnuViewAutoFocus.Checked)
            {
                this.Activate();
            }
        }
        #endregion

        #region 補助関数
        /// <summary>
        /// Turns the selection into a byte range for the status bar and dump window and returns its
        /// length. start and end first hold line indices and then addresses, and the end line is
        /// the one holding the character just after the selection.
        /// </summary>
        private int PrintSelectedAddr()
        {
            int start = this.txtMain.GetLineFromCharIndex(this.txtMain.SelectionStart);
            int end = this.txtMain.GetLineFromCharIndex(this.txtMain.SelectionStart + this.txtMain.SelectionLength);
            int length = 0;
            if (this.txtMain.SelectionLength > 0)
            {
                // Both end lines must carry bytes; a line at 0x1000 to one at 0x1004 with 3 bytes
                // gives a length of 7 and the range 1000 to 1006.
                if (this.dasm.DasmList[start].Bytes > 0 && this.dasm.DasmList[end].Bytes > 0)
                {
                    length = this.dasm.DasmList[end].Address - this.dasm.DasmList[start].Address + this.dasm.DasmList[end].Bytes;
                    start = this.dasm.DasmList[start].Address;
                    end = this.dasm.DasmList[end].Address + this.dasm.DasmList[end].Bytes - 1;
                    this.stsMessage.Text = string.Format(DasmMsg.SelectAddr + " : {0} - {1} ({2}" + DasmMsg.Bytes + ")", start.ToString("X4"), end.ToString("X4"), length);
                    if (this.dumpDlg != null && !this.dumpDlg.IsDisposed)
                    {
                        this.dumpDlg.MoveToCurrent(this.dasm.Code, start, length);
                    }
                }
                else
                {
                    this.stsMessage.Text = DasmMsg.RangeSelect;
                }
            }
            else
            {
                // With no selection the dump window follows the caret line and 0 is returned.
                this.stsMessage.Text = "";
                if (this.dumpDlg != null && !this.dumpDlg.IsDisposed)
                {
                    this.dumpDlg.MoveToCurrent(this.dasm.Code, this.dasm.DasmList[this.txtMain.Line].Address, this.dasm.DasmList[this.txtMain.Line].Bytes);
                }
            }
            return length;
        }

        /// <summary>
        /// Maps an address to the text line that contains it; lines with no bytes are skipped. With
        /// lines at 0x1000 (2 bytes) and 0x1002 (3 bytes), address 0x1003 fails 0x1002 &gt; 0x1003
        /// on the first and matches on the second because 0x1005 &gt; 0x1003.
        /// </summary>
        private int Addr2Line(int addr)
        {
            if (addr < this.StartAddr)
            {
                return 0;
            }
            else if (addr > this.StartAddr + this.Binary.Length - 1)
            {
                return (this.dasm.DasmList.Length - 1);
            }
            for (int i = 0; i < this.dasm.DasmList.Length; i++)
            {
                DasmLibrary.DasmLib.DasmText d = this.dasm.DasmList[i];
                if (d.Bytes > 0 && d.Address + d.Bytes > addr)
                {
                    return i;
                }
            }
            return (this.dasm.DasmList.Length - 1);
        }

        /// <summary>
        /// Takes edited bytes from another form; for I8080R and Z80R the current Binary is kept,
        /// but the code is still disassembled again and the caret moved to addr.
        /// </summary>
        internal void UpdateBinary(byte[] bin, int addr)
        {
            if (this.binType != DasmLibrary.DasmLib.BinType.I8080R && this.binType != DasmLibrary.DasmLib.BinType.Z80R)
            {
                this.Binary = bin;
            }
            this.DisAssemble();
            this.txtMain.ScrollToLine(this.Addr2Line(addr));
            this.txtMain.Select(this.txtMain.GetFirstCharIndexFromLine(this.Addr2Line(addr)), 0);
            this.txtMain.Invalidate();
            this.txtMain.Focus();
            this.PrintStatus();
        }

        /// <summary>
        /// Copies the colour settings and all engine options on every call, so changes from the
        /// settings dialog and the view menu take effect here. The options must be set before
        /// Execute, and CreateJump must follow it because it reads the new DasmList.
        /// </summary>
        private void DisAssemble()
        {
            DasmLibrary.COLOR.ADR = Properties.Settings.Default.ColorAddr;
            DasmLibrary.COLOR.LBL = Properties.Settings.Default.ColorLabel;
            DasmLibrary.COLOR.OPC = Properties.Settings.Default.ColorOpcode;
            DasmLibrary.COLOR.DIR = Properties.Settings.Default.ColorDirective;
            DasmLibrary.COLOR.STR = Properties.Settings.Default.ColorString;
            DasmLibrary.COLOR.CMT = Properties.Settings.Default.ColorComment;
            Common.RichTextBoxEx.ColorTable ctable = new Common.RichTextBoxEx.ColorTable();
            ctable.Col1 = (DasmLibrary.COLOR.TABLE.Count > 1) ? DasmLibrary.COLOR.TABLE[1] : ctable.Col1;
            ctable.Col2 = (DasmLibrary.COLOR.TABLE.Count > 2) ? DasmLibrary.COLOR.TABLE[2] : ctable.Col2;
            ctable.Col3 = (DasmLibrary.COLOR.TABLE.Count > 3) ? DasmLibrary.COLOR.TABLE[3] : ctable.Col3;
            ctable.Col4 = (DasmLibrary.COLOR.TABLE.Count > 4) ? DasmLibrary.COLOR.TABLE[4] : ctable.Col4;
            ctable.Col5 = (DasmLibrary.COLOR.TABLE.Count > 5) ? DasmLibrary.COLOR.TABLE[5] : ctable.Col5;
            ctable.Col6 = (DasmLibrary.COLOR.TABLE.Count > 6) ? DasmLibrary.COLOR.TABLE[6] : ctable.Col6;
            ctable.Col7 = (DasmLibrary.COLOR.TABLE.Count > 7) ? DasmLibrary.COLOR.TABLE[7] : ctable.Col6;
            this.txtMain.Colors = ctable;

            this.dasm.ListLabelWidth = Properties.Settings.Default.ListLabelWidth;
            this.dasm.ListOpcodeWidth = Properties.Settings.Default.ListOpcodeWidth;
            this.dasm.ListOperandWidth = Properties.Settings.Default.ListOperandWidth;
            this.dasm.IsCode = this.mnuViewAddress.Checked;
            this.dasm.IsLabel = this.mnuViewLabel.Checked;
            this.dasm.IsComment = this.mnuViewComment.Checked;
            this.dasm.IsLower = this.mnuViewLower.Checked;
            this.dasm.IsUndef = Properties.Settings.Default.IsUndef;
            this.dasm.MaxWorkLine = Properties.Settings.Default.MaxWorkLine;
            this.dasm.AutoWorkCount = Properties.Settings.Default.AutoWorkCount;
            this.dasm.IsOffset = Properties.Settings.Default.IsOffset;
            this.dasm.IsBCC = Properties.Settings.Default.IsBCC;
            this.dasm.Is6309 = Properties.Settings.Default.Is6309;
            this.dasm.EnableUndef09 = Properties.Settings.Default.Undef09;
            this.dasm.EnableUndef80 = Properties.Settings.Default.Undef80;
            // These two are static on DasmLib, so they apply to every instance.
            DasmLibrary.DasmLib.IsSep09 = Properties.Settings.Default.IsSep09;
            DasmLibrary.DasmLib.IsSep80 = Properties.Settings.Default.IsSep80;
            // Addresses and dictionaries go by ref, so Execute can replace the field values
            // themselves; read them again after any disassembly rather than keeping older
            // references.
            this.dasm.Execute(this.binType, this.Binary, ref this.StartAddr, ref this.EntryAddr, ref this.label, ref this.work, ref this.comment, this.title);

            this.txtMain.Text = this.dasm.GetText();
            this.CreateJump();
        }

        /// <summary>
        /// Lists lines whose comment starts with the comment colour marker and '*', labelled by a
        /// four-digit address in the current case, two spaces and the raw comment, e.g. "1a2b  "
        /// when lower case is on.
        /// </summary>
        private void CreateJump()
        {
            this.jump.Clear();
            for (int i = 0; i < this.dasm.DasmList.Length; i++)
            {
                if (this.dasm.DasmList[i].Comment.StartsWith(DasmLibrary.COLOR.xCMT.ToString() + "*"))
                {
                    this.jump.Add(new KeyValuePair<int, string>(i, this.dasm.DasmList[i].Address.ToString(this.mnuViewLower.Checked ? "x4" : "X4") + "  " + this.dasm.DasmList[i].Comment));
                }
            }
        }

        /// <summary>
        /// The chosen filter index is stored before OpenFile because OpenFile picks the reader from
        /// it. A declined OpenFile turns OK into Cancel so the caller skips the dump window, and
        /// exceptions reach the caller.
        /// </summary>
        private DialogResult OpenFileWithDialog()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.RestoreDirectory = true;
            dlg.Filter = CommonCode.GetFileFilter();
            dlg.FilterIndex = 1;
            dlg.ShowHelp = true;
            DialogResult ret = dlg.ShowDialog();
            if (ret.Equals(DialogResult.OK))
            {
                this.filterIndex = dlg.FilterIndex;
                if (!OpenFile(dlg.FileName))
                {
                    ret = DialogResult.Cancel;
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns false only when the unsaved-definitions prompt is cancelled or its save fails.
        /// An empty or oversized image throws for the caller to catch, and the dump window is
        /// closed because it shows the old code.
        /// </summary>
        private bool OpenFile(string fname)
        {
            if (!this.CheckUpdDef())
            {
                return false;
            }
            if (this.dumpDlg != null)
            {
                this.dumpDlg.Close();
                this.dumpDlg.Dispose();
            }

            int start = 0;
            int entry = 0;
            // Filter 2 reads Motorola S-records and 3 reads Intel HEX, both giving start and
            // entry; 4 reads raw bytes with start and entry left at 0; any other value detects the
            // format, and the detected index drives the next switch.
            switch (this.filterIndex)
            {
                case 0x02:
                    string comment = "";
                    this.Binary = Common.FileUtility.ReadMotorolaS(fname, out start, out entry, out comment);
                    break;
                case 0x03:
                    this.Binary = Common.FileUtility.ReadIntelHex(fname, out start, out entry);
                    break;
                case 0x04:
                    this.Binary = File.ReadAllBytes(fname);
                    this.binType = (DasmLibrary.DasmLib.BinType)Properties.Settings.Default.DefaultType;
                    break;
                default:
                    this.filterIndex = CommonCode.GetBinaryType(fname, out this.Binary, out start, out entry);
                    break;
            }

            // S-records fix the type to M6809 and Intel HEX to I8080A, and anything else uses the
            // stored default type.
            switch (this.filterIndex)
            {
                case 0x02:
                    this.binType = DasmLibrary.DasmLib.BinType.M6809;
                    break;
                case 0x03:
                    this.binType = DasmLibrary.DasmLib.BinType.I8080A;
                    break;
                default:
                    this.binType = (DasmLibrary.DasmLib.BinType)Properties.Settings.Default.DefaultType;
                    break;
            }

            if (this.Binary.Length == 0)
            {
                throw new Exception(DasmMsg.ZeroBinary);
            }
            // Rejects more than 0xFFFF bytes, so 0xFFFF bytes are accepted and 0x10000 bytes are
            // not.
            if (this.Binary.Length > 0xFFFF)
            {
                throw new Exception(string.Format(DasmMsg.LargeBinary, this.Binary.Length));
            }

            // Definitions are cleared before SetBinary, so its rebasing loops run over empty
            // tables here.
            this.title = new string[] { };
            this.label.Clear();
            this.work.Clear();
            this.comment.Clear();
            this.SelAddr = this.StartAddr = this.CurAddr = start;
            this.EntryAddr = entry;
            // The result is ignored; if the binary dialog is cancelled, the start, entry and type
            // found so far remain.
            this.SetBinary(this.StartAddr, this.EntryAddr);

            // 定義ファイルを読み込む場合
            if (Properties.Settings.Default.IsLoadDef)
            {
                // Looks for a def file with the same base name next to the image; it is loaded as
                // is, and IsUpdDef is cleared further down.
                string dir = Path.GetDirectoryName(fname);
                string def = dir + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(fname) + ".def";
                if (File.Exists(def))
                {
                    DefFile defFile = CommonCode.ReadDefFile(def);
                    this.title = defFile.Title;
                    this.label = defFile.Label;
                    this.work = defFile.Work;
                    this.comment = defFile.Comment;
                }
            }

            this.txtMain.BackColor = Color.White;
            this.txtMain.PaintLine = true;
            // 16 * 2 gives an alpha of 32, a faint translucent green.
            this.txtMain.LineColor = Color.FromArgb(16 * 2, 0, 255, 0);
            this.DisAssemble();
            this.txtMain.Enabled = true;
            this.txtMain.Select(0, 0);
            this.txtMain.Focus();
            this.FileName = fname;
            this.Text = string.Format("{0} - Dasm09win", this.FileName);
            this.IsUpdDef = false;
            this.PrintStatus();
            // Enables every item of the menus, including the File items disabled at startup.
            this.EnableMenuItem(this.mnuFile);
            this.EnableMenuItem(this.mnuEdit);
            this.EnableMenuItem(this.mnuSearch);
            this.EnableMenuItem(this.mnuView);
            // Z80 view is offered only for types other than M6809 and OS9.
            this.mnuViewZ80.Enabled = (this.binType != DasmLibrary.DasmLib.BinType.M6809 && this.binType != DasmLibrary.DasmLib.BinType.OS9);
            this.EnableToolButton();
            this.EnableContextItem(this.ctxMainText);

            // 最近使用したファイルの表示を変更
            string bak = "";
            // Puts the opened path first and keeps the other listed paths in their old order
            // without the duplicate; with a, b, c listed and b opened, the list becomes b, a, c.
            foreach (ToolStripMenuItem item in this.mnuRecentFilesFile)
            {
                if (!item.Text.Equals("") && !item.Text.Substring(2).Equals(fname))
                {
                    bak += item.Text.Substring(2) + "|";
                }
            }
            this.recentFiles = (fname + "|" + bak).Split('|');
            // Only the first five non-empty entries are written; the trailing empty element and
            // any sixth path are ignored.
            for (int i = 0; i < MaxRecentFiles; i++)
            {
                if (i < this.recentFiles.Length && !this.recentFiles[i].Equals(""))
                {
                    this.mnuRecentFilesFile[i].Text = (i + 1) + " " + this.recentFiles[i];
                    this.mnuRecentFilesFile[i].Visible = true;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true when nothing changed or the user answers No, SaveDef's result on Yes, and
        /// false on Cancel.
        /// </summary>
        private bool CheckUpdDef()
        {
            if (this.IsUpdDef)
            {
                DialogResult ret = MessageBox.Show(this, DasmMsg.IsSaveDef, DasmMsg.Warning, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                if (ret.Equals(DialogResult.Cancel))
                {
                    return false;
                }
                else if (ret.Equals(DialogResult.Yes))
                {
                    return this.SaveDef();
                }
            }
            return true;
        }

        /// <summary>
        /// Shows the start, entry and type dialog. On OK it shifts user definitions when the start
        /// moves, stores the new values and, for formats without their own load address, saves them
        /// as defaults; returns whether OK was pressed.
        /// </summary>
        private bool SetBinary(int start, int entry)
        {
            int pos = this.txtMain.SelectionStart;
            int length = this.txtMain.SelectionLength;
            frmBinaryDialog binDlg = new frmBinaryDialog(start, entry, this.Binary.Length, this.binType);
            DialogResult ret = binDlg.ShowDialog(this);
            if (ret.Equals(DialogResult.OK))
            {
                if (this.dumpDlg != null)
                {
                    this.dumpDlg.Close();
                    this.dumpDlg.Dispose();
                }
                // Shifting happens only for formats that carry their own load address; for
                // relocatable images (I8080R and Z80R) the old keys are left where they are.
                if (this.StartAddr != binDlg.Start && this.binType != DasmLibrary.DasmLib.BinType.I8080R && this.binType != DasmLibrary.DasmLib.BinType.Z80R)
                {
                    int shift = binDlg.Start - this.StartAddr;
                    Dictionary<int, DasmLibrary.DasmLib.Label> newLabel = new Dictionary<int, DasmLibrary.DasmLib.Label>();
                    foreach (KeyValuePair<int, DasmLibrary.DasmLib.Label> l in this.label)
                    {
                        if (!l.Value.Auto)
                        {
                            // Keys inside the old range [StartAddr, StartAddr + Length) move by
                            // the shift and others stay put; with old start 0x1000, new start
                            // 0x2000 and 0x100 bytes, 0x1010 becomes 0x2010 while 0x0800 stays.
                            // Automatic entries are dropped.
                            newLabel.Add(l.Key + ((this.StartAddr <= l.Key && this.StartAddr + this.Binary.Length > l.Key) ? shift : 0), l.Value);
                            this.IsUpdDef = true;
                        }
                    }
                    Dictionary<int, DasmLibrary.DasmLib.Work> newWork = new Dictionary<int, DasmLibrary.DasmLib.Work>();
                    foreach (KeyValuePair<int, DasmLibrary.DasmLib.Work> w in this.work)
                    {
                        if (!w.Value.Auto)
                        {
                            newWork.Add(w.Key + ((this.StartAddr <= w.Key && this.StartAddr + this.Binary.Length > w.Key) ? shift : 0), w.Value);
                            this.IsUpdDef = true;
                        }
                    }
                    Dictionary<int, DasmLibrary.DasmLib.Comment> newComment = new Dictionary<int, DasmLibrary.DasmLib.Comment>();
                    foreach (KeyValuePair<int, DasmLibrary.DasmLib.Comment> c in this.comment)
                    {
                        newComment.Add(c.Key + ((this.StartAddr <= c.Key && this.StartAddr + this.Binary.Length > c.Key) ? shift : 0), c.Value);
                        this.IsUpdDef = true;
                    }
                    // The new tables replace the old ones only if at least one entry was copied.
                    if (this.IsUpdDef)
                    {
                        this.label = newLabel;
                        this.work = newWork;
                        this.comment = newComment;
                    }
                }
                this.CurAddr = this.StartAddr = binDlg.Start;
                this.EntryAddr = binDlg.Entry;
                this.binType = binDlg.Type;
                this.mnuViewZ80.Enabled = (this.binType != DasmLibrary.DasmLib.BinType.M6809 && this.binType != DasmLibrary.DasmLib.BinType.OS9);
                // Filters 2 and 3 carry their own addresses, so only other images update the
                // stored defaults.
                if (this.filterIndex != 0x02 && this.filterIndex != 0x03)
                {
                    Properties.Settings.Default["DefaultType"] = (int)this.binType;
                    Properties.Settings.Default["DefaultStart"] = this.StartAddr;
                    Properties.Settings.Default["DefaultEntry"] = this.EntryAddr;
                    Properties.Settings.Default.Save();
                }
            }
            this.txtMain.SelectionStart = pos;
            this.txtMain.SelectionLength = length;
            return (ret == DialogResult.OK);
        }

        /// <summary>
        /// Reads DasmList at the caret line, so it needs a disassembly first; it sets CurAddr and
        /// shows it as four hex digits in the current case.
        /// </summary>
        private void PrintStatus()
        {
            this.CurAddr = this.dasm.DasmList[this.txtMain.Line].Address;
            this.stsAddress.Text = this.CurAddr.ToString(this.mnuViewLower.Checked ? "x4" : "X4");
        }

        /// <summary>
        /// Walks only the direct drop-down items, separators included, without descending into
        /// submenus; the three helpers below do the same for context menus and the toolbar.
        /// </summary>
        private void EnableMenuItem(ToolStripMenuItem menu)
        {
            for (int i = 0; i < menu.DropDownItems.Count; i++)
            {
                menu.DropDownItems[i].Enabled = true;
            }
        }

        private void DisableMenuItem(ToolStripMenuItem menu)
        {
            for (int i = 0; i < menu.DropDownItems.Count; i++)
            {
                menu.DropDownItems[i].Enabled = false;
            }
        }

        private void EnableContextItem(ContextMenuStrip context)
        {
            for (int i = 0; i < context.Items.Count; i++)
            {
                context.Items[i].Enabled = true;
            }
        }

        private void DisableContextItem(ContextMenuStrip context)
        {
            for (int i = 0; i < context.Items.Count; i++)
            {
                context.Items[i].Enabled = false;
            }
        }

        private void EnableToolButton()
        {
            for (int i = 0; i < this.tlsMain.Items.Count; i++)
            {
                this.tlsMain.Items[i].Enabled = true;
            }
        }

        private void DisableToolButton()
        {
            for (int i = 0; i < this.tlsMain.Items.Count; i++)
            {
                this.tlsMain.Items[i].Enabled = false;
            }
        }

        /// <summary>
        /// Builds the five recent-file items once from frmMain_Load, all sharing one click handler
        /// that reads the path from the clicked item's text; each call would append five more items
        /// to the submenu.
        /// </summary>
        private void SetRecentFiles()
        {
            this.mnuRecentFilesFile = new ToolStripMenuItem[frmMain.MaxRecentFiles];
            for (int i = 0; i < frmMain.MaxRecentFiles; i++)
            {
                this.mnuRecentFilesFile[i] = new ToolStripMenuItem();
                if (i < this.recentFiles.Length && !this.recentFiles[i].Equals(""))
                {
                    this.mnuRecentFilesFile[i].Text = (i + 1).ToString() + " " + this.recentFiles[i];
                    this.mnuRecentFilesFile[i].Visible = true;
                }
                else
                {
                    // Under Mono a new item's Text is null rather than "", which the Equals("")
                    // checks on open and close would throw on.
                    this.mnuRecentFilesFile[i].Text = "";
                    this.mnuRecentFilesFile[i].Visible = false;
                }
                this.mnuRecentFilesFile[i].Click += new EventHandler(this.mnuFileRecentFiles_Click);
                this.mnuFileRecentFiles.DropDownItems.Add(this.mnuRecentFilesFile[i]);
            }
        }
        #endregion
    }
}
