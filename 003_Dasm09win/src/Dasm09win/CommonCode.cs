/*
 * Shared file helpers. They build the open-dialog filter, load a program image by trying Motorola
 * S-record, then Intel HEX, then raw bytes, and read and write the Shift-JIS definition text file.
 * That file has [TITLE], [LABEL], [WORK] and [COMMENT] sections, and ReadDefFile and WriteDefFile
 * convert it to and from a DefFile. The cmd list links the two directions: a Work.Type is stored
 * as an index into it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Common;
using DasmLibrary;
using Label = DasmLibrary.DasmLib.Label;
using Work = DasmLibrary.DasmLib.Work;
using Comment = DasmLibrary.DasmLib.Comment;

namespace Dasm09win {
    internal static class CommonCode {
        /// <summary>
        /// A Work's Type is its index in this list: ReadWork maps a directive name to its index and
        /// WriteDefFile maps the index back. Reordering the list would change how saved files are
        /// read.
        /// </summary>
        private readonly static List<string> cmd = new List<string>() { "FCB", "FDB", "FCC", "RMB" };

        internal static string GetFileFilter() {
            string motsfilter = "*.mot;*.s19";
            string hexfilter = "*.hex";
            string binfilter = "*.bin;*.rel;*.com";
            // Pairs of description|pattern for a file dialog: all binary kinds combined, then
            // Motorola S, Intel HEX, raw binary, and all files.
            return "すべてのバイナリファイル (" + motsfilter + ";" + hexfilter + ";" + binfilter + ")|" + motsfilter + ";" + hexfilter + ";" + binfilter + "|モトローラS形式 (" + motsfilter + ")|" + motsfilter + "|インテルHEX形式 (" + hexfilter + ")|" + hexfilter + "|バイナリファイル (" + binfilter + ")|" + binfilter + "|すべてのファイル (*.*)|*.*";
        }

        /// <summary>
        /// The return value tells which reader succeeded: 2 for Motorola S, 3 for Intel HEX, 4 for
        /// raw bytes. Any exception from a reader moves on to the next one. Raw files take start
        /// and entry from settings, and an exception from ReadAllBytes propagates to the caller.
        /// </summary>
        internal static int GetBinaryType(string fname, out byte[] bin, out int start, out int entry) {
            try {
                string symbol = "";
                bin = FileUtility.ReadMotorolaS(fname, out start, out entry, out symbol);
                return 2;
            }
            catch {
            }

            try {
                bin = FileUtility.ReadIntelHex(fname, out start, out entry);
                return 3;
            }
            catch {
            }

            bin = System.IO.File.ReadAllBytes(fname);
            start = Properties.Settings.Default.DefaultStart;
            entry = Properties.Settings.Default.DefaultEntry;
            return 4;
        }

        internal static DefFile ReadDefFile(string fname) {
            DefFile ret = new DefFile();

            List<string> title = new List<string>();
            Dictionary<int, Label> label = new Dictionary<int, Label>();
            Dictionary<int, Work> work = new Dictionary<int, Work>();
            Dictionary<int, Comment> comment = new Dictionary<int, Comment>();

            string[] text = FileUtility.ReadText(fname, Encode.Encoding.SJIS);
            for (int i = 0; i < text.Length; i++) {
                // Section headers match after trimming and ignoring case; lines outside any
                // section are skipped.
                string s = text[i].Trim();
                if (s.ToUpper().Equals("[TITLE]")) {
                    while (++i < text.Length) {
                        s = text[i].TrimEnd();
                        // Title lines must start with "*", which is dropped. At the first other
                        // line the index steps back, so that line is still checked as a possible
                        // header.
                        if (!s.StartsWith("*")) {
                            i--;
                            break;
                        }

                        title.Add(s.Substring(1));
                    }
                }

                if (s.ToUpper().Equals("[LABEL]")) {
                    while (++i < text.Length) {
                        s = text[i].Trim();
                        // A label section ends only at another known header; every other line,
                        // including blank ones, goes to ReadLabel, which ignores lines it cannot
                        // parse.
                        if (s.ToUpper().Equals("[TITLE]") || s.ToUpper().Equals("[WORK]") || s.ToUpper().Equals("[COMMENT]")) {
                            i--;
                            break;
                        }

                        ReadLabel(ref label, s);
                    }
                }

                if (s.ToUpper().Equals("[WORK]")) {
                    while (++i < text.Length) {
                        s = text[i].Trim();
                        if (s.ToUpper().Equals("[TITLE]") || s.ToUpper().Equals("[LABEL]") || s.ToUpper().Equals("[COMMENT]")) {
                            i--;
                            break;
                        }

                        ReadWork(ref work, s);
                    }
                }

                if (s.ToUpper().Equals("[COMMENT]")) {
                    while (++i < text.Length) {
                        s = text[i].Trim();
                        if (s.ToUpper().Equals("[TITLE]") || s.ToUpper().Equals("[LABEL]") || s.ToUpper().Equals("[WORK]")) {
                            i--;
                            break;
                        }

                        ReadComment(ref comment, s);
                    }
                }
            }

            ret.Title = title.ToArray();
            ret.Label = label;
            ret.Work = work;
            ret.Comment = comment;

            return ret;
        }

        /// <summary>
        /// Line format: hex address, name, entry flag. The line needs exactly three comma-separated
        /// fields, an address from 0 to FFFF and a non-empty name; otherwise it is ignored. Entry
        /// is true only for "true" in any letter case, so "C000,START,True" gives an entry label at
        /// 0xC000. A label already at that address is updated in place and marked non-automatic.
        /// </summary>
        private static void ReadLabel(ref Dictionary<int, Label> label, string text) {
            string[] line = text.Split(',');

            if (line.Length != 3) {
                return;
            }

            int address;
            if (!int.TryParse(line[0].Trim(), System.Globalization.NumberStyles.HexNumber, null, out address) || address < 0 || address > 0xFFFF) {
                return;
            }

            if (line[1].Trim().Equals("")) {
                return;
            }

            if (label.ContainsKey(address)) {
                label[address].Name = line[1].Trim();
                label[address].Entry = line[2].Trim().ToLower().Equals("true") ? true : false;
                label[address].Auto = false;
            }
            else {
                label.Add(address, new Label(line[1].Trim(), line[2].Trim().ToLower().Equals("true") ? true : false, false));
            }
        }

        /// <summary>
        /// Line format: hex address, directive, decimal byte count. The directive must be in cmd
        /// (any letter case), and the count must be from 0 to 65535. For example, "1000,fdb,2"
        /// stores Type 1 with 2 bytes at 0x1000.
        /// </summary>
        private static void ReadWork(ref Dictionary<int, Work> work, string text) {
            string[] line = text.Split(',');

            if (line.Length != 3) {
                return;
            }

            int address;
            if (!int.TryParse(line[0].Trim(), System.Globalization.NumberStyles.HexNumber, null, out address) || address < 0 || address > 0xFFFF) {
                return;
            }

            if (!cmd.Contains(line[1].Trim().ToUpper())) {
                return;
            }

            int bytes;
            if (!int.TryParse(line[2].Trim(), out bytes) || bytes < 0 || bytes > 0xFFFF) {
                return;
            }

            if (work.ContainsKey(address)) {
                work[address].Type = cmd.IndexOf(line[1].Trim().ToUpper());
                work[address].Bytes = bytes;
                work[address].Auto = false;
            }
            else {
                work.Add(address, new Work(cmd.IndexOf(line[1].Trim().ToUpper()), bytes, false));
            }
        }

        /// <summary>
        /// Splits the line on commas that lie outside double quotes, so commas inside quotes are
        /// kept. A quote resets the current field to the quoted text. For example,
        /// A000,"code","l1","l2" gives address 0xA000, code comment "code" and line comments "l1"
        /// and "l2". A line with fewer than two fields is ignored.
        /// </summary>
        private static void ReadComment(ref Dictionary<int, Comment> comment, string text) {
            List<string> cmt = new List<string>();

            string current = "";
            for (int i = 0; i < text.Length; i++) {
                if (text[i].Equals('\"')) {
                    current = "";
                    i++;
                    while (i < text.Length && !text[i].Equals('\"')) {
                        current += text[i++].ToString();
                        continue;
                    }
                    continue;
                }
                else if (text[i].Equals(',')) {
                    cmt.Add(current);
                    current = "";
                    continue;
                }

                current += text[i].ToString();
            }
            cmt.Add(current);

            if (cmt.Count < 2) {
                return;
            }

            int address;
            if (!int.TryParse(cmt[0].Trim(), System.Globalization.NumberStyles.HexNumber, null, out address) || address < 0 || address > 0xFFFF) {
                return;
            }

            // A new comment entry replaces any existing one at the same address.
            if (comment.ContainsKey(address)) {
                comment.Remove(address);
            }

            string[] ret = new string[cmt.Count - 2];
            for (int i = 2; i < cmt.Count; i++) {
                ret[i - 2] = cmt[i].TrimEnd();
            }

            comment.Add(address, new Comment(cmt[1].TrimEnd(), ret));
        }

        /// <summary>
        /// Writes a timestamped first line and then the four sections in the order ReadDefFile
        /// expects. Labels and work entries marked Auto are left out, while every comment is
        /// written. Addresses use four hex digits. A label's Entry flag is written as "True" or
        /// "False", which ReadLabel accepts because it ignores case.
        /// </summary>
        internal static void WriteDefFile(string fname, DefFile def) {
            List<string> ret = new List<string>();

            ret.Add(string.Format("Dasm09win created this file. {0}", DateTime.Now));
            ret.Add("");
            ret.Add("[TITLE]");
            foreach (string tle in def.Title) {
                ret.Add("*" + tle);
            }
            ret.Add("");
            ret.Add("[LABEL]");
            foreach (KeyValuePair<int, Label> l in def.Label) {
                if (!l.Value.Auto) {
                    ret.Add(string.Format("{0},{1},{2}", l.Key.ToString("X4"), l.Value.Name, l.Value.Entry));
                }
            }
            ret.Add("");
            ret.Add("[WORK]");
            foreach (KeyValuePair<int, Work> w in def.Work) {
                if (!w.Value.Auto) {
                    ret.Add(string.Format("{0},{1},{2}", w.Key.ToString("X4"), cmd[w.Value.Type], w.Value.Bytes));
                }
            }
            ret.Add("");
            ret.Add("[COMMENT]");
            foreach (KeyValuePair<int, Comment> com in def.Comment) {
                // Each line comment is trimmed and quoted. They are appended after a comma only
                // when there is at least one.
                string[] line = com.Value.LineComment.Select(v => "\"" + v.TrimEnd() + "\"").ToArray();
                ret.Add(string.Format("{0},\"{1}\"{2}", com.Key.ToString("X4"), com.Value.CodeComment, line.Length > 0 ? "," + string.Join(",", line) : ""));
            }

            FileUtility.WriteText(fname, ret.ToArray(), Encode.Encoding.SJIS);
        }
    }
}
