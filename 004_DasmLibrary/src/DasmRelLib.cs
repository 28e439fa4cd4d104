/*
 * Decodes a relocatable 8080/Z80 object file, a bit stream read most significant bit first, into
 * listing rows. Each item is an absolute byte, a two-byte value tagged with a program, data or
 * common segment, or a special link item carrying an address field, a name or both. Bytes collect
 * in codeList; when a special item other than 9 arrives, the collected block is disassembled by
 * Dasm80Lib and its rows appended. The stream is parsed twice: pass 0 gathers chained external
 * references into chainLabel, and only pass 1's rows are normally returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static DasmLibrary.DasmLib;
using static DasmLibrary.COLOR;

namespace DasmLibrary
{
    public class DasmRelLib
    {
        public byte[] Code
        {
            get;
            private set;
        }

        /// <summary>
        /// Rows built by the current pass; emptied at the start of each pass.
        /// </summary>
        private DasmText[] dasmList = new DasmText[0];
        private BinType binType = BinType.I8080R;

        /// <summary>
        /// pos is the bit index into Binary, pc the address of the next byte, start the current
        /// load address, Start the first load address seen (-1 if none) and Entry the end-program
        /// address.
        /// </summary>
        private int start = 0, Start = 0, Entry = 0, pos, pc;
        /// <summary>
        /// Maps each address in an external chain to the colored external name; filled only in pass
        /// 0 and cleared on each Execute.
        /// </summary>
        private Dictionary<int, string> chainLabel = new Dictionary<int, string>();
        private Dictionary<int, Label> labelTable;
        private Dictionary<int, Work> workTable;
        private Dictionary<int, Comment> commentTable;
        /// <summary>
        /// Notes for the current block, keyed by address; emptied after each flush and at the start
        /// of each pass.
        /// </summary>
        private Dictionary<int, Comment> mycomment = new Dictionary<int, Comment>();
        private byte[] Binary = new byte[0];

        internal bool IsLower;

        internal bool IsUndef;

        internal bool EnableUndef;
        /// <summary>
        /// Indexed by the 2-bit address type: 0 absolute, 1 program, 2 data, 3 common.
        /// </summary>
        private string[] Seg = { "A", "P", "D", "C" };

        /// <summary>
        /// Bytes gathered since the last flush; Dasm80Lib receives them with start as their origin.
        /// </summary>
        private List<byte> codeList = new List<byte>();

        /// <summary>
        /// After both passes, start and entry here are the ref parameters, not the same-named
        /// fields, so the caller gets the first load address and the end-program address. On an
        /// exception, e.g. reading past the end of binary, the message becomes a "* " comment row
        /// and the rows built so far are returned; a failure in pass 0 returns pass 0's rows.
        /// </summary>
        public DasmText[] Execute(BinType type, byte[] binary, ref int start, ref int entry, ref Dictionary<int, Label> label,
            ref Dictionary<int, Work> work, ref Dictionary<int, Comment> comment)
        {
            binType = type;

            labelTable = label;
            workTable = work;
            commentTable = comment;
            Binary = binary;

            chainLabel.Clear();

            // 行分析
            try
            {
                Analysis(0);
                Analysis(1);
            }
            catch (Exception e)
            {
                AddList("* " +e.Message);
            }

            // 出力用に配列へ格納
            start = Start;
            entry = Entry;
            label = labelTable;
            work = workTable;
            comment = commentTable;

            return dasmList;
        }

        /// <summary>
        /// A 0 bit precedes an 8-bit absolute byte; a 1 bit precedes a 2-bit selector, where 0 is a
        /// special link item with a 4-bit item number and 1 to 3 are 16-bit values relative to the
        /// program, data or common segment.
        /// </summary>
        private void Analysis(int pass)
        {
            codeList.Clear();
            mycomment.Clear();
            dasmList = new DasmText[0];

            pos = 0;
            Start = -1;
            Entry = 0;

            pc = 0;

            while (pos < Binary.Length * 8)
            {
                if (GetBit() == 0)
                {
                    var code = Get1B();
                    codeList.Add(code);
                    pc++;
                }
                else
                {
                    int op = GetBits(2);
                    switch (op)
                    {
                        case 0:
                        {
                            int item = GetBits(4);
                            // The flush happens before the item is handled, so the block's rows
                            // come ahead of the item's own rows. Item 9 does not flush, because it
                            // only notes the current address inside the block.
                            if (pass > 0 && codeList.Count > 0 && item != 9)
                            {
                                var dasm = new Dasm80Lib();
                                dasm.WorkLine = WorkLine;
                                dasm.AutoWork = AutoWork;
                                dasm.IsCode = IsCode;
                                dasm.IsLabel = IsLabel;
                                dasm.IsComment = IsComment;
                                dasm.IsLower = IsLower;
                                dasm.IsUndef = IsUndef;
                                dasm.IsEOS = IsEOS;
                                dasm.EnableUndef = EnableUndef;
                                // Outside comments are merged into this block's; where both exist
                                // at one address the outside text comes first.
                                foreach (var c in commentTable)
                                {
                                    if (mycomment.ContainsKey(c.Key))
                                        mycomment[c.Key].CodeComment = c.Value.CodeComment + mycomment[c.Key].CodeComment;
                                    else
                                        mycomment.Add(c.Key, c.Value);
                                }

                                Code = codeList.ToArray();
                                foreach (var t in dasm.Execute(binType, Code, start, start, ref labelTable,
                                             ref workTable, ref mycomment, chainLabel))
                                    AddList(t);
                                codeList.Clear();
                                mycomment.Clear();
                            }

                            switch (item)
                            {
                                case 0:
                                {
                                    var name = GetBF();
                                    AddList("* Entry symbol : " + name);
                                    AddList("PUBLIC",
                                        xLBL.ToString() + name + xBAC);
                                    break;
                                }
                                case 1:
                                    AddList("* Common block : " + GetBF());
                                    break;
                                case 2:
                                    AddList("* Program name : " + GetBF());
                                    break;
                                case 3:
                                    AddList("* Request library search : " + GetBF());
                                    break;
                                case 4:
                                    AddList("* Reserved for future expansion : " + GetBF());
                                    break;
                                case 5:
                                {
                                    var aField = GetAF();
                                    AddList("* Common size : " + GetBF() + " = " + aField);
                                    break;
                                }
                                case 6:
                                {
                                    // The address field is the head of a chain of places that
                                    // refer to this external; each holds, as a little-endian word,
                                    // the address of the next, and 0 ends it. E.g. with start 0100
                                    // and next 0105 the following link is codeList[6] * 256 +
                                    // codeList[5]. Walking only in pass 0 keeps each address from
                                    // being added twice.
                                    var aField = GetAF(out int next);
                                    var name = GetBF();
                                    AddList("* Chain external : " + name + " = " + aField);
                                    AddList("EXT", xLBL.ToString() + name + xBAC);
                                    while (pass == 0 && next > 0)
                                    {
                                        chainLabel.Add(next, xLBL.ToString() + name + xBAC);
                                        next = codeList[next - start + 1] * 256 + codeList[next - start];
                                    }

                                    break;
                                }
                                case 7:
                                {
                                    var aField = GetAF(out int entry);
                                    var name = GetBF();
                                    AddList("* Entry point : " + name + " = " + aField);
                                    // Remove-then-Add replaces a label at that address, so the
                                    // second pass does not hit a duplicate key.
                                    if (labelTable.ContainsKey(entry))
                                        labelTable.Remove(entry);
                                    labelTable.Add(entry, new Label(name, false, false));
                                    break;
                                }
                                case 8:
                                {
                                    var aField = GetAF();
                                    AddList("* External-offset : " + GetBF() + " = " + aField);
                                    break;
                                }
                                case 9:
                                    AddComment(pc, ";External+offset : " + GetAF());
                                    break;
                                case 10:
                                    AddList("* Size of Data area : " + GetAF());
                                    break;
                                case 11:
                                {
                                    var aField = GetAF();
                                    AddList("* Loading location counter : " + aField);
                                    // The address is parsed back from the first four hex digits of
                                    // the formatted field, e.g. "0100(P)" gives 0x0100.
                                    start = pc = int.Parse(aField.Substring(0, 4),
                                        System.Globalization.NumberStyles.HexNumber);
                                    if (Start == -1) Start = start;
                                    break;
                                }
                                case 12:
                                    AddComment(pc, ";Chain address : " + GetAF());
                                    break;
                                case 13:
                                    AddList("* Program size : " + GetAF());
                                    break;
                                case 14:
                                {
                                    var aField = GetAF();
                                    AddList("* End program : " + aField);
                                    Entry = int.Parse(aField.Substring(0, 4),
                                        System.Globalization.NumberStyles.HexNumber);
                                    // Moving pos to the end of the stream ends the while loop, so
                                    // anything after this item is not read.
                                    pos = Binary.Length * 8;
                                    break;
                                }
                                case 15:
                                    AddList("* End File");
                                    break;
                            }

                            break;
                        }
                        case 1:
                        {
                            // The word arrives low byte first and goes into the block as-is, with
                            // a note naming its segment at its address.
                            byte code1 = Get1B();
                            byte code2 = Get1B();
                            codeList.Add(code1);
                            codeList.Add(code2);
                            AddComment(pc, ";CSEG");
                            pc += 2;
                        }
                            break;
                        case 2:
                        {
                            byte code1 = Get1B();
                            byte code2 = Get1B();
                            codeList.Add(code1);
                            codeList.Add(code2);
                            AddComment(pc, ";DSEG");
                            pc += 2;
                        }
                            break;
                        case 3:
                        {
                            byte code1 = Get1B();
                            byte code2 = Get1B();
                            codeList.Add(code1);
                            codeList.Add(code2);
                            AddComment(pc, ";COMMON");
                            pc += 2;
                        }
                            break;
                    }
                }
            }
        }

        private void AddComment(int addr, string comment)
        {
            // A second note at the same address is appended to the first rather than replacing it.
            if (mycomment.ContainsKey(addr))
            {
                mycomment[addr].CodeComment += comment;
                return;
            }

            mycomment.Add(addr, new Comment(comment, new string[0]));
        }

        private void AddList(string comment)
        {
            // With IsComment off all such rows are dropped, including the error row from Execute.
            if (!IsComment)
                return;

            var dasmText = new DasmText(pc, xADR.ToString() + Hex4(pc) + xBAC, "", "", "", xCMT.ToString() + comment + xBAC,
                0);
            AddList(dasmText);
        }

        private void AddList(string opecode, string operand)
        {
            // Directive rows are dropped with IsLabel off. The label is just the label marker and
            // xBAC, blank on screen, matching the two-character allowance GetTextLine gives label
            // columns.
            if (!IsLabel)
                return;

            var dasmText = new DasmText(pc, xADR.ToString() + Hex4(pc) + xBAC, xLBL.ToString() + xBAC,
                xDIR.ToString() + opecode + xBAC, operand, "", 0);
            AddList(dasmText);
        }

        private void AddList(DasmText t)
        {
            // The array grows by one slot per row.
            Array.Resize(ref dasmList, dasmList.Length + 1);
            dasmList[dasmList.Length - 1] = t;
        }

        /// <summary>
        /// Reads an address field: a 2-bit segment type and a 16-bit value, shown as four uppercase
        /// hex digits and the segment letter, e.g. type 1 with 0x0100 gives "0100(P)".
        /// </summary>
        private string GetAF()
        {
            int type = GetBits(2);
            int addr = Get2B();
            return $"{addr:X4}({Seg[type]})";
        }

        private string GetAF(out int addr)
        {
            int type = GetBits(2);
            addr = Get2B();
            return $"{addr:X4}({Seg[type]})";
        }

        /// <summary>
        /// A 3-bit length allows 0 to 7 characters of 8 bits each.
        /// </summary>
        private string GetBF()
        {
            int length = GetBits(3);
            byte[] bytes = new byte[length];
            for (int i = 0; i < length; i++)
                bytes[i] = Get1B();

            return Common.Encode.Bin2Str(bytes, Common.Encode.Encoding.ASCII);
        }

        private string Hex4(int val)
        {
            return val.ToString(IsLower ? "x4" : "X4");
        }

        /// <summary>
        /// Low byte first: bytes 34 12 give 0x1234.
        /// </summary>
        private ushort Get2B()
        {
            byte h = Get1B();
            return (ushort)(Get1B() * 256 + h);
        }

        private byte Get1B()
        {
            return (byte)GetBits(8);
        }

        /// <summary>
        /// Bits are shifted in most significant first; e.g. bits 1, 0, 1 give 5.
        /// </summary>
        private int GetBits(int length)
        {
            int bits = 0;
            for (int i = 0; i < length; i++)
                bits = (bits << 1) + GetBit();
            return bits;
        }

        private int GetBit()
        {
            int ret;
            try
            {
                // Bit 7 of each byte is read first and pos advances on every read; reading past
                // the end becomes the "Binary Type Incorrect" exception, which Execute catches.
                ret = (Binary[pos / 8] >> (7 - pos++ % 8)) & 1;
            }
            catch
            {
                throw new Exception("Binary Type Incorrect");
            }

            return ret;
        }

        /// <summary>
        /// Settings filled in by DasmLib and copied onto each Dasm80Lib made for a block.
        /// </summary>
        internal int WorkLine = 2;
        internal int AutoWork = 3;
        internal bool IsCode = true;
        internal bool IsLabel = true;
        internal bool IsComment = true;
        internal bool IsEOS = true;
    }
}
