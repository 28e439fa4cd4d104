/*
 * Front end of the disassembler: callers set width and output options, call Execute with a binary
 * of one of the BinType kinds, then read DasmList or call GetText. Execute copies the options onto
 * the decoder chosen for that kind and appends its rows after optional title comment rows. GetText
 * lays each stored row out in padded columns using the widths set here, allowing for the color
 * marker characters from COLOR. The static helpers GetWorks, GetCharBytes and GetBinLength split a
 * data range into runs of text and control bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DasmLibrary
{
    /// <summary>
    /// 逆アセンブラライブラリ
    /// </summary>
    public class DasmLib
    {
        /// <summary>
        /// ラベル名の長さ(変更した場合はGetText()で再取得)
        /// </summary>
        public int ListLabelWidth
        {
            get { return labelWidth; }
            // Values under 1 become 1; GetTextLine reads the width at output time, so a change
            // shows on the next GetText without running Execute again.
            set { labelWidth = (value > 1) ? value : 1; }
        }
        private int labelWidth = 10;

        /// <summary>
        /// ニーモニックの長さ(変更した場合はGetText()で再取得)
        /// </summary>
        public int ListOpcodeWidth
        {
            get { return opcodeWidth; }
            set { opcodeWidth = (value > 1) ? value : 1; }
        }
        private int opcodeWidth = 10;

        /// <summary>
        /// オペランドの長さ(変更した場合はGetText()で再取得)
        /// </summary>
        public int ListOperandWidth
        {
            get { return operandWidth; }
            set { operandWidth = (value > 1) ? value : 1; }
        }
        private int operandWidth = 10;

        /// <summary>
        /// 逆アセンブルリスト
        /// </summary>
        public DasmText[] DasmList
        {
            get;
            private set;
        } = new DasmText[0];

        /// <summary>
        /// 逆アセンブル作業用の行数
        /// </summary>
        public int MaxWorkLine
        {
            get { return workLine; }
            // Clamped to at least 1 and handed to the chosen decoder as its WorkLine.
            set { workLine = (value > 1) ? value : 1; }
        }
        private int workLine = 2;

        public int AutoWorkCount
        {
            get;
            set;
        } = 3;

        public byte[] Code
        {
            get;
            private set;
        }

        /// <summary>
        /// LIST出力の設定
        /// </summary>
        public bool IsCode
        {
            get;
            set;
        } = true;
        /// <summary>
        /// LIST出力の設定
        /// </summary>
        public bool IsLabel
        {
            get;
            set;
        } = true;
        public bool IsComment
        {
            get;
            set;
        } = true;
        /// <summary>
        /// 小文字化
        /// </summary>
        public bool IsLower
        {
            get;
            set;
        } = true;
        /// <summary>
        /// 未定義ニーモニックEnable
        /// </summary>
        public bool IsUndef
        {
            get;
            set;
        } = true;

        /// <summary>
        /// OFFSETの有効化
        /// </summary>
        public bool IsOffset
        {
            get;
            set;
        } = true;

        /// <summary>
        /// Only the decoders for I8080A, Z80A and the relocatable types receive this flag.
        /// </summary>
        public bool IsEOS
        {
            get;
            set;
        } = true;

        /// <summary>
        /// 最上位ビットが立った文字で強制分離
        /// </summary>
        public static bool IsSep09
        {
            // Static, so it applies to every GetWorks call; it is consulted only for M6809 and OS9
            // binaries.
            get;
            set;
        } = false;

        /// <summary>
        /// '$'の後で強制分離
        /// </summary>
        public static bool IsSep80
        {
            // Static; GetWorks consults it only for I8080A, not for Z80A or the relocatable types.
            get;
            set;
        } = true;

        /// <summary>
        /// IsBCC, like IsOffset and Is6309, is passed only to the decoder for M6809 and OS9.
        /// </summary>
        public bool IsBCC
        {
            get;
            set;
        }

        public bool Is6309 { get; set; }
        /// <summary>
        /// EnableUndef09 goes to the M6809/OS9 decoder; EnableUndef80 goes to both the I8080A/Z80A
        /// decoder and the relocatable one.
        /// </summary>
        public bool EnableUndef09 { get; set; } = false;
        public bool EnableUndef80 { get; set; } = false;

        /// <summary>
        /// The label, work and comment tables are handed on by reference, so whatever the decoder
        /// leaves in them comes back to the caller. Only the relocatable types write start and
        /// entry back; the others only read them. A BinType outside the switch leaves DasmList
        /// holding just the title rows.
        /// </summary>
        public void Execute(BinType type, byte[] binary, ref int start, ref int entry, ref Dictionary<int, Label> label,
            ref Dictionary<int, Work> work, ref Dictionary<int, Comment> comment, string[] title)
        {
            var List = new List<DasmText>();
            // Each title line becomes a comment-only row at 0000 with an empty opcode, so
            // GetTextLine prints only code and comment; a '*' is prefixed unless present, e.g.
            // "Demo" becomes "*Demo". With IsComment off the titles are dropped.
            if (IsComment)
            {
                foreach (string str in title)
                {
                    List.Add(new DasmText(0, COLOR.xADR.ToString() + "0000" + COLOR.xBAC.ToString(), "", "", "",
                        COLOR.xCMT.ToString() + (str.StartsWith("*") ? str : "*" + str) + COLOR.xBAC.ToString(), 0));
                }
            }

            switch (type)
            {
                case BinType.M6809:
                case BinType.OS9:
                {
                    var dasm = new Dasm09Lib();
                    dasm.WorkLine = workLine;
                    dasm.AutoWork = AutoWorkCount;
                    dasm.IsCode = IsCode;
                    dasm.IsLabel = IsLabel;
                    dasm.IsComment = IsComment;
                    dasm.IsLower = IsLower;
                    dasm.IsUndef = IsUndef;
                    dasm.IsOffset = IsOffset;
                    dasm.IsBCC = IsBCC;
                    dasm.EnableUndef = EnableUndef09;
                    dasm.Enable6309 = Is6309;
                    // Code is set to the raw binary as it is passed on.
                    List.AddRange(dasm.Execute(type, Code = binary, start, entry, ref label, ref work, ref comment));
                }
                    break;
                case BinType.I8080A:
                case BinType.Z80A:
                {
                    var dasm = new Dasm80Lib();
                    dasm.WorkLine = workLine;
                    dasm.AutoWork = AutoWorkCount;
                    dasm.IsCode = IsCode;
                    dasm.IsLabel = IsLabel;
                    dasm.IsComment = IsComment;
                    dasm.IsLower = IsLower;
                    dasm.IsUndef = IsUndef;
                    dasm.IsEOS = IsEOS;
                    dasm.EnableUndef = EnableUndef80;

                    List.AddRange(dasm.Execute(type, Code = binary, start, entry, ref label, ref work, ref comment));
                }
                    break;
                case BinType.I8080R:
                case BinType.Z80R:
                {
                    var dasm = new DasmRelLib();
                    dasm.WorkLine = workLine;
                    dasm.AutoWork = AutoWorkCount;
                    dasm.IsCode = IsCode;
                    dasm.IsLabel = IsLabel;
                    dasm.IsComment = IsComment;
                    dasm.IsLower = IsLower;
                    dasm.IsUndef = IsUndef;
                    dasm.IsEOS = IsEOS;
                    dasm.EnableUndef = EnableUndef80;
                    // The relocatable decoder rebuilds code bytes from the object stream, so Code
                    // is read from it afterwards instead of being set to binary.
                    List.AddRange(dasm.Execute(type, binary, ref start, ref entry, ref label, ref work, ref comment));
                    Code = dasm.Code;
                }
                    break;
            }

            DasmList = List.ToArray();
        }

        /// <summary>
        /// Splits bin[start, start+bytes) into run lengths: each control byte is a run of 1, while
        /// printable bytes and two-byte characters gather into one run. Example: bytes 41 42 00 43
        /// 44 give [2, 1, 2]. The range is first clipped to GetBinLength, so for OS9 the last three
        /// bytes are never included.
        /// </summary>
        internal static List<int> GetWorks(byte[] bin, int start, int bytes, BinType type)
        {
            var ret = new List<int>();
            int pos = 0, len = 0;
            if (start + bytes > GetBinLength(bin, type))
                bytes = GetBinLength(bin, type) - start;
            var buf = new byte[bytes];
            Buffer.BlockCopy(bin, start, buf, 0, bytes);
            while (pos < buf.Length)
            {
                switch (GetCharBytes(buf, pos))
                {
                    case 0:
                        if (len > 0)
                            ret.Add(len);
                        ret.Add(1);
                        pos += 1;
                        len = 0;
                        break;
                    case 1:
                    {
                        pos++;
                        len++;
                        // On M6809 or OS9 with IsSep09 set, a single byte of 0x80 or more closes
                        // the run it ends, e.g. 41 C1 42 gives [2, 1].
                        if (IsSep09 && (type == BinType.M6809 || type == BinType.OS9))
                        {
                            if (buf[pos - 1] >= 0x80)
                            {
                                ret.Add(len);
                                len = 0;
                            }
                        }

                        // On I8080A with IsSep80 set, a '$' closes its run including itself, e.g.
                        // "AB$C" gives [3, 1].
                        if (IsSep80 && type == BinType.I8080A && buf[pos - 1] == '$')
                        {
                            ret.Add(len);
                            len = 0;
                        }
                        break;
                    }
                    // Both bytes of a two-byte character join the current run together, so the
                    // pair is never split between runs.
                    case 2:
                        pos += 2;
                        len += 2;
                        break;
                }
            }

            if (len > 0)
                ret.Add(len);
            return ret;
        }

        /// <summary>
        /// Returns 0 for a control byte (below 0x20, or 0x7F), 2 when a lead byte 0x81–0x9F or
        /// 0xE0–0xFC is followed by a trail byte 0x40–0x7E or 0x81–0xFC (the Shift_JIS ranges), and
        /// 1 otherwise. A lead byte at the buffer's end sees a trail of 0 and counts as 1.
        /// </summary>
        internal static int GetCharBytes(byte[] buf, int idx)
        {
            int hi = buf[idx];
            int lo = (idx + 1 < buf.Length) ? buf[idx + 1] : 0;
            if (hi < 0x20 || hi == 0x7F)
                return 0;
            if (((hi >= 0x81) && (hi <= 0x9F)) || ((hi >= 0xE0) && (hi <= 0xFC)))
            {
                if (((lo >= 0x40) && (lo <= 0x7E)) || ((lo > 0x80) && (lo <= 0xFC)))
                {
                    return 2;
                }
            }

            return 1;
        }

        internal static int GetBinLength(byte[] buf, BinType type)
        {
            // OS9 images exclude their final three bytes; every other type uses the whole array.
            return type == BinType.OS9 ? buf.Length - 3 : buf.Length;
        }

        /// <summary>
        /// Rows are joined with CRLF and no trailing newline; an empty DasmList gives an empty
        /// string.
        /// </summary>
        public string GetText()
        {
            var str = new StringBuilder();

            if (DasmList.Length == 0)
                return "";
            str.Append(GetTextLine(DasmList[0]));
            for (int i = 1; i < DasmList.Length; i++)
                str.Append("\r\n" + GetTextLine(DasmList[i]));
            return str.ToString();
        }

        /// <summary>
        /// The code column is padded to 24 characters. Label and opcode widths get 2 extra because
        /// those fields carry a color marker and a closing xBAC that take no screen space; e.g.
        /// with ListLabelWidth 10 the label is padded to 11 characters, two of them markers, then a
        /// space, giving 10 visible columns. The operand gets the extra 2 only when it holds the
        /// string or label marker.
        /// </summary>
        private string GetTextLine(DasmText t)
        {
            var str = new StringBuilder();
            str.Append(IsCode ? t.Code.PadRight(6 * 4) : "");
            // Rows with no opcode, such as title and note rows, are comment-only and skip the
            // label, opcode and operand columns.
            if (!t.Opcode.Equals(""))
            {
                // With IsLabel off a single space stands in for the whole label column.
                str.Append(IsLabel ? t.Label.PadRight(labelWidth - 1 + 2) + " " : " ");
                str.Append(t.Opcode.PadRight(opcodeWidth - 1 + 2) + " ");
                str.Append(t.Operand.PadRight(operandWidth - 1 +
                                              (t.Operand.Contains(COLOR.xSTR) || t.Operand.Contains(COLOR.xLBL)
                                                  ? 2
                                                  : 0)) + " ");
                str.Append(t.Comment);
            }
            else
            {
                str.Append(t.Comment);
                return str.ToString().TrimEnd();
            }

            // TrimEnd drops the padding left behind an empty operand or comment.
            return str.ToString().TrimEnd();
        }

        /// <summary>
        /// 逆アセンブルライブラリの例外
        /// </summary>
        public class DasmException : Exception
        {
            public int Code { get; private set; }

            public DasmException(string message, int code) : base(message)
            {
                Code = code;
            }
        }

        /// <summary>
        /// One listing row; the text fields hold display text with COLOR markers embedded, and the
        /// rows built in DasmLib and DasmRelLib give Bytes as 0.
        /// </summary>
        public class DasmText
        {
            public int Address;
            public int Bytes;
            public string Code = "";
            public string Label = "";
            public string Opcode = "";
            public string Operand = "";
            public string Comment = "";

            public DasmText(int addr, string code, string label, string opcode, string operand, string comment, int bytes)
            {
                Address = addr;
                Code = code;
                Label = label;
                Opcode = opcode;
                Operand = operand;
                Comment = comment;
                Bytes = bytes;
            }
        }

        [Serializable]
        public class Label
        {
            public string Name;
            public bool Entry;
            public bool Auto;

            public Label(string name, bool entry, bool auto)
            {
                Name = name;
                Entry = entry;
                Auto = auto;
            }
        }

        [Serializable]
        public class Work
        {
            public int Type;
            public int Bytes;
            public bool Auto;

            public Work(int type, int bytes)
            {
                Type = type;
                Bytes = bytes;
                Auto = false;
            }

            public Work(int type, int bytes, bool auto)
            {
                Type = type;
                Bytes = bytes;
                Auto = auto;
            }
        }

        [Serializable]
        public class Comment
        {
            public string CodeComment;
            public string[] LineComment;

            public Comment(string codecomment, string[] linecomment)
            {
                CodeComment = codecomment;
                LineComment = linecomment;
            }
        }

        /// <summary>
        /// Walks the dictionary's values in its enumeration order. _cursor runs from -1 before the
        /// first value to Count after the last; Current throws at either end, and MoveNext stops
        /// advancing at Count, so further calls keep returning false. Each read of Current copies
        /// all values to a new array.
        /// </summary>
        internal class Enumerator<T1, T2> : System.Collections.IEnumerator
        {
            private int _cursor;
            private Dictionary<T1, T2> _list = new Dictionary<T1, T2>();

            /// <summary>
            /// This constructor leaves _cursor at 0 with an empty dictionary, so the first MoveNext
            /// returns false.
            /// </summary>
            public Enumerator()
            {
            }

            public Enumerator(Dictionary<T1, T2> list)
            {
                _cursor = -1;
                _list = list;
            }

            object System.Collections.IEnumerator.Current =>
                _cursor < 0 || _cursor == _list.Count
                    ? throw new InvalidOperationException()
                    : _list.Values.ToArray()[_cursor];

            void System.Collections.IEnumerator.Reset()
            {
                _cursor = -1;
            }

            bool System.Collections.IEnumerator.MoveNext()
            {
                if (_cursor < _list.Count)
                    _cursor++;
                return _cursor != _list.Count;
            }
        }

        /// <summary>
        /// Execute picks one decoder for M6809 and OS9, another for I8080A and Z80A, and the
        /// relocatable one for I8080R and Z80R; GetBinLength and GetWorks also branch on OS9, M6809
        /// and I8080A.
        /// </summary>
        public enum BinType
        {
            M6809 = 0,
            OS9 = 1,
            I8080A = 2,
            Z80A = 3,
            I8080R = 4,
            Z80R = 5,
        }

        /// <summary>
        /// 6809のワーク種別(定義ファイルの値: FCB, FDB, FCC, RMB)
        /// </summary>
        public enum DataType
        {
            Byte = 0,
            Word = 1,
            String = 2,
            Zero = 3,
        }

        /// <summary>
        /// 8080/Z80のワーク種別(定義ファイルの値: DB, DW, 文字列DB, DS)
        /// </summary>
        public static class WorkType
        {
            public const int CODE = 0;
            public const int DATA = 1;
            public const int TEXT = 2;
            public const int SPACE = 3;
        }
    }
}
