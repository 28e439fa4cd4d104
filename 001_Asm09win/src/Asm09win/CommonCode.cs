/*
 * Shared helpers and state for the editor's forms: a find/replace routine, a save dialog,
 * mode-dependent hex formatting, grouping of assembler errors by LKey, owner-drawn multi-column
 * combo box items, and mapping of an encoding to its position in a fixed list. The find routine
 * keeps its search settings and last-hit position in static properties, so repeated calls continue
 * from the previous hit. The save dialog writes the assembled object as Motorola S-records, Intel
 * hex or raw bytes. Callers set the find state before calling ExecFind, and ExecFind updates it
 * after each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using AsmLibrary;
using System.IO;

namespace Asm09win
{
    internal static class CommonCode
    {
        #region fields
        /// <summary>
        /// Maps each of the four edit modes to a bracketed label string; looking up any other mode
        /// would throw KeyNotFoundException.
        /// </summary>
        internal static Dictionary<Common.EditMode, string> ModeTitle = new Dictionary<Common.EditMode, string>()
        {
            { Common.EditMode.MC6809, "[6809]" },
            { Common.EditMode.OS9, "[OS-9/6809]" },
            { Common.EditMode.I8080, "[8080]" },
            { Common.EditMode.Z80, "[Z80]" }
        };

        internal static bool IsAllFiles { get; set; } = false;
        internal static int TabIndex { get; set; } = 0;
        /// <summary>
        /// FindString, ReplaceString, FindStartIndex, Found, IsCase and IsFind together form the
        /// find/replace state that ExecFind reads and writes. IsFind true only searches, while
        /// false replaces each hit, and IsCase true makes the culture comparison case-sensitive.
        /// </summary>
        internal static string FindString { get; set; } = "";
        internal static string ReplaceString { get; set; } = "";
        /// <summary>
        /// Holds the start of the last hit, or, when Found is false, the position the next search
        /// begins from.
        /// </summary>
        internal static int FindStartIndex { get; set; } = 0;
        internal static bool Found { get; set; } = false;
        internal static bool IsCase { get; set; } = false;
        internal static bool IsFind { get; set; } = true;

        internal static string[] Macro { get; } = new string[]
        {
                "$(SaveObject)",
                "$(DisplayMessage)",
                "$(SourceDirectory)",
                "$(SourceFilename)",
                "$(SourceExtension)",
                "$(StartAddress)",
                "$(EndAddress)",
                "$(EntryAddress)",
                "$(Date)",
                "$(Time)",
                "$(Link)",
                "$(SaveLinkObject)",
                "$(If)",
                "$(Ifn)",
                "$(Abort)",
                "$(Set)",
                "$(BackupDirectory)"
        };

        /// <summary>
        /// The order matters, because GetEncodeIdx returns positions in this array; reordering it
        /// changes the indices it hands out.
        /// </summary>
        internal static Common.Encode.Encoding[] Encodes = new Common.Encode.Encoding[]
        {
            Common.Encode.Encoding.UTF8,
            Common.Encode.Encoding.UTF16,
            Common.Encode.Encoding.UTF16BE,
            Common.Encode.Encoding.SJIS,
            Common.Encode.Encoding.EUC,
            Common.Encode.Encoding.JIS,
            Common.Encode.Encoding.Latin1
        };
        #endregion

        #region functions
        /// <summary>
        /// 検索/置換を実行する
        /// </summary>
        /// <param name="_textBox">テキストボックス</param>
        /// <param name="_forward">検索方向</param>
        /// <returns>見つかればTrue</returns>
        internal static bool ExecFind(Common.CodeEditor _textBox, bool _forward)
        {
            // If the stored start lies past the end of the current text, for example after text
            // was deleted, the search gives up without changing the selection or any state.
            if (_textBox.Text.Length < FindStartIndex)
                return false;

            _textBox.UnFoldText();
            string text = _textBox.Text;
            int findLength = FindString.Length;
            int adr = 0;

            // After a hit, a forward search steps past the text just matched or just inserted so
            // the same spot is not found again; a backward search starts just before the hit.
            if (Found && _forward)
            {
                if (IsFind)
                {
                    FindStartIndex += findLength;
                }
                else
                {
                    FindStartIndex += ReplaceString.Length;
                }
            }

            // Example with text "abcabc" and FindString "abc": the first forward call finds 0, the
            // next starts at 3 and finds 3, and the next starts at 6 and returns -1. A backward
            // call after the hit at 3 searches from index 2 and finds 0. After a hit at 0 it
            // returns -1 at once, since LastIndexOf cannot start at -1.
            if (_forward)
                adr = text.IndexOf(FindString, FindStartIndex, IsCase ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase);
            else
                adr = (Found && FindStartIndex == 0) ? -1 : text.LastIndexOf(FindString, Found ? FindStartIndex - 1 : FindStartIndex, IsCase ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase);
            if (adr != -1)
            {
                _textBox.SelectedIndex = new Common.Position(adr, adr + findLength);
                // In replace mode the matched range is selected before Insert is called, and the
                // selection is then moved to cover the replacement text.
                if (!IsFind)
                {
                    _textBox.Insert(ReplaceString);
                    _textBox.SelectedIndex = new Common.Position(adr, adr + ReplaceString.Length);
                }
                _textBox.CurrentIndex = adr;
                // Stores the hit start, so the next forward call can step past it and a backward
                // call can search before it.
                FindStartIndex = adr;
                _textBox.Focus();
                Found = true;
                return true;
            }
            else
            {
                // On a miss the selection collapses to position 0 and Found is cleared, so the
                // next call searches from FindStartIndex itself without stepping past anything.
                _textBox.SelectedIndex = new Common.Position(0, 0);
                _textBox.Focus();
                Found = false;
                return false;
            }

        }

        /// <summary>
        /// バイナリファイルに保存する
        /// </summary>
        internal static bool SaveObject(AsmLibrary.AsmLib asm)
        {
            string mask;
            string bin = "";
            // BinaryExtension is a semicolon-separated list; for example "bin;.img" becomes the
            // pattern "*.bin;*.img;", with a dot added where one is missing. An empty setting
            // falls back to "*.bin".
            string[] exts = Asm09win.Properties.Settings.Default.BinaryExtension.ToLower().Split(new char[] {';'}, StringSplitOptions.RemoveEmptyEntries);
            // I8080 and Z80 modes are cast to Asm80Lib to read Relocatable, so asm must be of that type
            // in those modes.
            if ((asm.AsmMode == AsmLib.I8080) || (asm.AsmMode == AsmLib.Z80))
            {
                // Relocatable output gets a *.rel pattern in place of the configured binary
                // extensions.
                if (((Asm80Lib)asm).Relocatable)
                {
                    bin = "*.rel";
                    mask = Asm09msg.RelFiles;
                }
                else
                {
                    if (exts.Length == 0)
                    {
                        bin = "*.bin";
                    }
                    else
                    {
                        foreach (string ext in exts)
                        {
                            bin += "*" + (ext.StartsWith(".") ? ext : "." + ext) + ";";
                        }
                    }
                    mask = Asm09msg.BinFiles;
                }
            }
            else
            {
                mask = Asm09msg.BinFiles;
                if (exts.Length == 0)
                {
                    bin = "*.bin";
                }
                else
                {
                    foreach (string ext in exts)
                    {
                        bin += "*" + (ext.StartsWith(".") ? ext : "." + ext) + ";";
                    }
                }
            }


            SaveFileDialog dlg = new SaveFileDialog();
            dlg.RestoreDirectory = true;
            // Builds three filter entries, numbered from 1: S-record (*.mot, *.s19), Intel hex,
            // and the binary or relocatable pattern built above. The switch after ShowDialog
            // relies on this order.
            dlg.Filter = $"{Asm09msg.MotFiles} (*.mot;*.s19)|*.mot;*.s19|{Asm09msg.HexFiles} (*.hex)|*.hex|{mask} ({bin})|{bin}";
            dlg.ShowHelp = true;
            switch (asm.AsmMode)
            {
                case AsmLib.I8080:
                case AsmLib.Z80:
                    // Preselects the raw-file entry for relocatable 8080/Z80 output and Intel hex
                    // for non-relocatable 8080/Z80 output. Every other mode gets S-records.
                    dlg.FilterIndex = ((Asm80Lib)asm).Relocatable ? 3 : 2;
                    break;
                default:
                    dlg.FilterIndex = 1;
                    break;
            }
            if (dlg.ShowDialog().Equals(DialogResult.OK))
            {
                // The format follows the filter entry the user left selected, not the file
                // extension typed; entry 3 writes the asm.Object bytes as they are, with no
                // address records.
                switch (dlg.FilterIndex)
                {
                    case 1:
                        Common.FileUtility.WriteMotorolaS(dlg.FileName, asm.Object, asm.StartAddr, asm.EntryAddr, dlg.FileName);
                        break;
                    case 2:
                        Common.FileUtility.WriteIntelHex(dlg.FileName, asm.Object, asm.StartAddr, asm.EntryAddr);
                        break;
                    case 3:
                        File.WriteAllBytes(dlg.FileName, asm.Object);
                        break;
                    default:
                        Common.FileUtility.WriteMotorolaS(dlg.FileName, asm.Object, asm.StartAddr, asm.EntryAddr, dlg.FileName);
                        break;
                }
                // Returns true once a file has been written; cancelling the dialog returns false
                // and nothing is written.
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 16進数表記する
        /// </summary>
        internal static string HEX(int n, AsmLibrary.AsmLib asm)
        {
            // Casting to ushort keeps only the low 16 bits, so -1 prints as FFFF and 0x12345 as
            // 2345.
            string hex = ((ushort)n).ToString("X4");
            switch (asm.AsmMode)
            {
                case AsmLib.I8080:
                case AsmLib.Z80:
                    // Intel-style syntax gets an H suffix, plus a leading 0 when the first digit
                    // is a letter. For example, 0xC000 gives "0C000H" and 0x1234 gives "1234H",
                    // while other modes give "$1234".
                    return (hex[0] <= '9'  ? hex : "0" + hex) + "H";
                default:
                    return "$" + hex;
            }
        }

        /// <summary>
        /// エラーリストを作る
        /// </summary>
        internal static Dictionary<int, List<AsmLibrary.AsmLib.ErrorInfo>> GetErrorAggregateList(AsmLibrary.AsmLib.ErrorInfo[] errors)
        {
            // Groups errors by LKey, keeping their input order within each list; an empty array
            // yields an empty dictionary.
            Dictionary<int, List<AsmLibrary.AsmLib.ErrorInfo>> errDict = new Dictionary<int, List<AsmLibrary.AsmLib.ErrorInfo>>();
            foreach (AsmLibrary.AsmLib.ErrorInfo err in errors)
            {
                if (errDict.ContainsKey(err.LKey))
                {
                    errDict[err.LKey].Add(err);
                }
                else
                {
                    List<AsmLibrary.AsmLib.ErrorInfo> temp = new List<AsmLibrary.AsmLib.ErrorInfo>() { err };
                    errDict.Add(err.LKey, temp);
                }
            }
            return errDict;
        }

        /// <summary>
        /// Draws an item for a combo box bound to a DataTable, placing the named columns of row
        /// e.Index side by side. Each fieldWidth entry gives the width of the column at the same
        /// position, so fieldWidth needs at least as many entries as fieldName.
        /// </summary>
        public static void SetEventCombo(ComboBox cb, DrawItemEventArgs e, int[] fieldWidth, string[] fieldName)
        {
            System.Data.DataTable dt = (System.Data.DataTable)cb.DataSource;
            Pen pen = new System.Drawing.Pen(Color.Gray);
            Brush brush = new SolidBrush(e.ForeColor);

            e.DrawBackground();
            int left = 2;
            for (int i = 0; i < fieldName.Length; i++)
            {
                e.Graphics.DrawString(Convert.ToString(dt.Rows[e.Index][fieldName[i]]), e.Font, brush, left, e.Bounds.Y);
                // With widths {40, 100} the columns start at x 2 and x 42, and the drop-down is
                // widened to 142 so they all fit.
                left += fieldWidth[i];
            }
            cb.DropDownWidth = left;

            if (Convert.ToBoolean(e.State & DrawItemState.Selected))
                ControlPaint.DrawFocusRectangle(e.Graphics, e.Bounds);

        }

        public static int GetEncodeIdx(Common.Encode.Encoding encode)
        {
            // An unknown encoding falls back to SJIS, which is in the array, so the loop always
            // breaks and the result is a valid index (3 for SJIS).
            if (!Encodes.Contains(encode))
            {
                encode = Common.Encode.Encoding.SJIS;
            }
            int enc;
            for (enc = 0; enc < Encodes.Length; enc++)
            {
                if (Encodes[enc] == encode)
                    break;
            }
            return enc;
        }
        #endregion
    }

}
