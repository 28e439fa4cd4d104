/*
 * Disassembles an 8080 or Z80 binary image into an array of colored listing lines, one DasmText
 * per line, using the caller's label, work-area and comment tables. Execute builds the opcode
 * table for the chosen CPU and drops automatic labels and work areas left from earlier runs. It
 * then runs Dasm twice over the same bytes. Pass 0 only counts lines and records their addresses,
 * while GetLabel creates a label for every referenced address; pass 1 writes the lines, so labels
 * referenced after their address was passed still appear. For each address Dasm lists either a
 * work area (DB, DW, DS or text) or one decoded instruction, and AddList and AddText turn the
 * shared fields opcode, operand, bytes, code, label and comment into lines. Get1B throws
 * DasmException with the refused address for reads outside the image or across the entry address,
 * and Dasm turns that into a shortened DB line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DasmLibrary
{
    public class Dasm80Lib
    {
        /// <summary>
        /// Set from the BinType in Execute: is8080 picks the 8080 table and decoder instead of the
        /// Z80 ones, and isorgend wraps the listing in ORG and END lines.
        /// </summary>
        private bool is8080 = true;
        private bool isorgend = true;
        /// <summary>
        /// Output lines. AddText grows this by one slot when it is full, and Dasm trims it to the
        /// line count at the end of each pass.
        /// </summary>
        private DasmLib.DasmText[] dasmList = new DasmLib.DasmText[] { };
        /// <summary>
        /// Keyed by the opcode byte. For Z80 DD, ED and FD prefixes the key is prefix*0x100 plus
        /// the next byte, and CB rows use 0xCB00 plus the second byte. Rebuilt on every Execute.
        /// </summary>
        private Dictionary<int, Mnemonic> codeTable = new Dictionary<int, Mnemonic>();
        /// <summary>
        /// Names stored under the address of an operand field. Such a name replaces the number read
        /// there and takes precedence over labelTable.
        /// </summary>
        private Dictionary<int, string> chainLabel = new Dictionary<int, string>();
        /// <summary>
        /// Addresses of every line written in pass 0. AddLabel uses it to find labels that sit on
        /// no listed line and so need an EQU line.
        /// </summary>
        private HashSet<int> Addr = new HashSet<int>();
        /// <summary>
        /// Mnemonics of the current table, so GetCommandColor can tell instructions from
        /// directives.
        /// </summary>
        private HashSet<string> Opcodes = new HashSet<string>();
        private byte[] Binary = new byte[] { };
        private int start, entry;
        /// <summary>
        /// bytes is the length of the item being listed and pc its address. pass is 0 while
        /// counting and 1 while writing, and lines counts lines in the current pass.
        /// </summary>
        private int bytes, pc, pass, lines;
        /// <summary>
        /// Parts of the line being built, shared between the decoders, AddList, DB and AddComment.
        /// </summary>
        private string code, label, opcode, operand, comment;
        /// <summary>
        /// Z80 register names indexed by the 3-bit register field, with slot 6 for the memory
        /// operand. Used when building BIT, RES and SET operands.
        /// </summary>
        private string[] reg = new string[] { "B", "C", "D", "E", "H", "L", "(HL)", "A" };
        private Dictionary<int, DasmLib.Label> labelTable;
        private Dictionary<int, DasmLib.Work> workTable;
        private Dictionary<int, DasmLib.Comment> commentTable;

        /// <summary>
        /// Maximum number of rows a DB, DS, ??? or DW item is spread over. With 2, a DB item shows
        /// at most 10 bytes of hex and a DW item at most 6 words.
        /// </summary>
        internal int WorkLine = 2;
        /// <summary>
        /// Minimum run of zero bytes that Dasm turns into an automatic DS work area; 0 switches
        /// this off.
        /// </summary>
        internal int AutoWork = 3;
        /// <summary>
        /// IsLower lowercases mnemonics, hex and generated labels. IsUndef lists undecodable bytes
        /// as ??? instead of DB. IsCode fills the hex column, IsLabel replaces addresses by labels,
        /// and IsComment inserts comment-table entries. EnableUndef adds extra Z80 rows and DD/FD
        /// CB forms. Register text is cased when the table is built inside Execute, so set these
        /// before calling it.
        /// </summary>
        internal bool IsLower, IsUndef, IsCode = true, IsLabel = true, IsComment = true, IsEOS = true, EnableUndef;

        /// <summary>
        /// Starts from an empty chain table, so chain names from an earlier call never carry over.
        /// </summary>
        public DasmLib.DasmText[] Execute(DasmLib.BinType type, byte[] binary, int start, int entry, ref Dictionary<int, DasmLib.Label> label, ref Dictionary<int, DasmLib.Work> work, ref Dictionary<int, DasmLib.Comment> comment)
        {
            chainLabel.Clear();

            return Execute(type, binary, start, entry, ref label, ref work, ref comment, this.chainLabel);
        }

        /// <summary>
        /// label and work come back as new dictionaries: earlier automatic entries are dropped and
        /// the ones found in this run are added. The comment dictionary is read but left as passed,
        /// and the returned array holds pass 1's lines in listing order.
        /// </summary>
        public DasmLib.DasmText[] Execute(DasmLib.BinType type, byte[] binary, int start, int entry, ref Dictionary<int, DasmLib.Label> label, ref Dictionary<int, DasmLib.Work> work, ref Dictionary<int, DasmLib.Comment> comment, Dictionary<int, string> chain)
        {
            // I8080A and I8080R select the 8080 table. I8080A and Z80A also request ORG and END
            // lines.
            is8080 = (type == DasmLib.BinType.I8080A || type == DasmLib.BinType.I8080R);
            isorgend = (type == DasmLib.BinType.I8080A || type == DasmLib.BinType.Z80A);
            labelTable = label;
            workTable = work;
            commentTable = comment;
            chainLabel = chain;

            this.start = start;
            this.entry = entry;
            Binary = binary;
            // The table is rebuilt on each call, so it reflects the current IsLower and
            // EnableUndef.
            if (is8080) SetCode8080Table();
            else SetCodeZ80Table();

            // Collected after the table is built, since GetCommandColor checks opcode names
            // against this set.
            Opcodes.Clear();
            foreach (var op in codeTable)
            {
                Opcodes.Add(op.Value.Opcode);
            }

            // Removes labels and work areas marked Auto, so they are found again from this binary
            // instead of kept from a previous run.
            ClearTable();
            Addr.Clear();
            // Pass 0 counts lines and lets GetLabel create labels for referenced addresses. Pass 1
            // repeats the same walk and writes the lines, so it can put a label on an address that
            // is referenced only after it is passed.
            pass = 0; Dasm();
            pass = 1; Dasm();

            // ClearTable and GetLabel work on new dictionaries, so they are handed back through
            // the ref parameters.
            label = labelTable;
            work = workTable;

            return dasmList;
        }

        /// <summary>
        /// Runs one pass for the current pass value: an optional ORG line, EQU lines in pass 1, one
        /// item per address, then an optional END line.
        /// </summary>
        private void Dasm()
        {
            // Sizes the array to the line count left by the previous pass. Pass 1 starts at pass
            // 0's count, and AddText extends it when EQU lines need more room.
            Array.Resize(ref dasmList, lines);
            pc = start;
            lines = 0;
            if (isorgend)
            {
                opcode = "ORG";
                operand = IntelHex4(pc);
                bytes = 0;
                AddList();
            }

            // EQU lines come right after ORG and only in pass 1, because only then does Addr hold
            // every address that got a line.
            if (IsLabel && pass == 1) AddLabel();
            while (pc < start + Binary.Length)
            {
                try
                {
                    int wcnt;
                    // A zero run of at least AutoWork bytes at pc becomes an automatic DS area,
                    // unless a work area is already defined there. Example: with AutoWork 3, bytes
                    // 00 00 00 00 C9 give a 4-byte SPACE area listed as DS 4, while two zeros
                    // would be decoded as NOPs.
                    if (AutoWork > 0 && GetZeroCount(pc, out wcnt) >= AutoWork && !workTable.ContainsKey(pc))
                        workTable.Add(pc, new DasmLib.Work(DasmLib.WorkType.SPACE, wcnt, true));

                    if (workTable.ContainsKey(pc))
                    {
                        // DasmWork advances pc itself, so the pc += bytes below is skipped.
                        DasmWork();
                        continue;
                    }
                    else
                    {
                        if (is8080) Dasml8080();
                        else DasmlZ80();
                    }
                    // AddList may have shortened bytes at an entry label inside the instruction,
                    // so pc then lands on that label.
                    pc += bytes;
                }
                catch (DasmLib.DasmException ex)
                {
                    // The exception carries the address Get1B refused, so bytes becomes the count
                    // of bytes before it. Example: a three-byte instruction at 0100H whose last
                    // byte is the entry address 0102H gives bytes 2, listed as DB with two values,
                    // and the loop resumes at the entry.
                    bytes = ex.Code - pc;
                    if (IsUndef)
                    {
                        opcode = "???";
                        operand = "";
                    }
                    else
                    {
                        // DBS here means the refused read happened while listing a string, so DB
                        // re-splits the shortened run and advances pc itself.
                        if (opcode.Equals("DBS")) { DB(); continue; }
                        else
                        {
                            // The bytes read so far are listed as DB, however many there are, so
                            // the listing assembles back to the same binary.
                            opcode = "DB";
                            operand = IntelHex2(Get1B(pc));
                            for (int i = 1; i < bytes; i++)
                            {
                                operand += "," + IntelHex2(Get1B(pc + i));
                            }
                        }
                    }
                    AddList();
                    pc += bytes;
                }
            }
            // The END line is recorded at the address of the last byte of the image.
            pc -= 1;
            if (isorgend)
            {
                opcode = "END";
                // With IsLabel the entry address is shown as a label, and GetLabel creates one if
                // none exists.
                operand = GetLabel(entry);
                bytes = 0;
                AddList();
            }
            // Trims the spare slot that AddText keeps free.
            Array.Resize(ref dasmList, lines);
        }

        //**********************************************************************

        private void ClearTable()
        {
            // Builds new dictionaries instead of removing entries, so the caller's dictionaries
            // stay unchanged until Execute hands the new ones back.
            labelTable = labelTable.Where(kvp => kvp.Value.Auto == false).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            workTable = workTable.Where(kvp => kvp.Value.Auto == false).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        }

        //**********************************************************************

        public void SetCode8080Table()
        {
            // One Mnemonic per 8080 opcode byte. Mode 1 keeps the operand text, and Mode 2
            // replaces it with the 16-bit address after the opcode. Mode 3 appends the immediate,
            // two hex digits for 2-byte and four for 3-byte instructions, to a prefix such as
            // "A,". Register index 6 is M.
            string[] r = new string[] { "B", "C", "D", "E", "H", "L", "M", "A" };
            string[] sp = new string[] { "B", "D", "H", "SP" };

            codeTable.Clear();
            // MOV is 40H + destination*8 + source, so MOV A,B is 40H + 7*8 + 0 = 78H.
            for (int h = 0; h < 8; h++)
                for (int l = 0; l < 8; l++)
                    codeTable.Add(0x40 + (h << 3) + l, new Mnemonic("MOV", GetReg(r[h]) + "," + GetReg(r[l]), 1, 1));
            // MVI is register*8 + 6 and two bytes long: 3EH is MVI A, and 3E 0C lists as MVI
            // A,0CH.
            for (int i = 0; i < 8; i++)
                codeTable.Add((i << 3) + 6, new Mnemonic("MVI", GetReg(r[i]) + ",", 3, 2));

            codeTable.Add(0x0A, new Mnemonic("LDAX", GetReg("B"), 1, 1));
            codeTable.Add(0x1A, new Mnemonic("LDAX", GetReg("D"), 1, 1));
            codeTable.Add(0x3A, new Mnemonic("LDA", "", 2, 3));
            codeTable.Add(0x02, new Mnemonic("STAX", GetReg("B"), 1, 1));
            codeTable.Add(0x12, new Mnemonic("STAX", GetReg("D"), 1, 1));
            codeTable.Add(0x32, new Mnemonic("STA", "", 2, 3));
            // LXI puts the pair in bits 4-5: 01H, 11H, 21H and 31H for B, D, H and SP.
            for (int i = 0; i < 4; i++)
                codeTable.Add((i << 4) + 0x01, new Mnemonic("LXI", GetReg(sp[i]) + ",", 3, 3));
            codeTable.Add(0x2A, new Mnemonic("LHLD", "", 2, 3));
            codeTable.Add(0x22, new Mnemonic("SHLD", "", 2, 3));
            codeTable.Add(0xF9, new Mnemonic("SPHL", "", 1, 1));
            codeTable.Add(0xEB, new Mnemonic("XCHG", "", 1, 1));
            codeTable.Add(0xE3, new Mnemonic("XTHL", "", 1, 1));

            // Only three pairs loop here, because PUSH and POP use PSW in slot 3, added below.
            for (int i = 0; i < 3; i++)
            {
                codeTable.Add(0xC5 + (i << 4), new Mnemonic("PUSH", GetReg(sp[i]), 1, 1));
                codeTable.Add(0xC1 + (i << 4), new Mnemonic("POP", GetReg(sp[i]), 1, 1));
            }
            codeTable.Add(0xF5, new Mnemonic("PUSH", "PSW", 1, 1));
            codeTable.Add(0xF1, new Mnemonic("POP", "PSW", 1, 1));

            codeTable.Add(0x07, new Mnemonic("RLC", "", 1, 1));
            codeTable.Add(0x17, new Mnemonic("RAL", "", 1, 1));
            codeTable.Add(0x0F, new Mnemonic("RRC", "", 1, 1));
            codeTable.Add(0x1F, new Mnemonic("RAR", "", 1, 1));

            for (int i = 0; i < 8; i++)
            {
                codeTable.Add(0x80 + i, new Mnemonic("ADD", GetReg(r[i]), 1, 1));
                codeTable.Add(0x88 + i, new Mnemonic("ADC", GetReg(r[i]), 1, 1));
                codeTable.Add(0x04 + (i << 3), new Mnemonic("INR", GetReg(r[i]), 1, 1));
            }
            codeTable.Add(0xC6, new Mnemonic("ADI", "", 3, 2));
            codeTable.Add(0xCE, new Mnemonic("ACI", "", 3, 2));
            for (int i = 0; i < 8; i++)
            {
                codeTable.Add(0x90 + i, new Mnemonic("SUB", GetReg(r[i]), 1, 1));
                codeTable.Add(0x98 + i, new Mnemonic("SBB", GetReg(r[i]), 1, 1));
                codeTable.Add(0x05 + (i << 3), new Mnemonic("DCR", GetReg(r[i]), 1, 1));
            }
            codeTable.Add(0xD6, new Mnemonic("SUI", "", 3, 2));
            codeTable.Add(0xDE, new Mnemonic("SBI", "", 3, 2));
            for (int i = 0; i < 4; i++)
            {
                codeTable.Add(0x09 + (i << 4), new Mnemonic("DAD", GetReg(sp[i]), 1, 1));
                codeTable.Add(0x03 + (i << 4), new Mnemonic("INX", GetReg(sp[i]), 1, 1));
                codeTable.Add(0x0B + (i << 4), new Mnemonic("DCX", GetReg(sp[i]), 1, 1));
            }
            for (int i = 0; i < 8; i++)
            {
                codeTable.Add(0xA0 + i, new Mnemonic("ANA", GetReg(r[i]), 1, 1));
                codeTable.Add(0xB0 + i, new Mnemonic("ORA", GetReg(r[i]), 1, 1));
                codeTable.Add(0xA8 + i, new Mnemonic("XRA", GetReg(r[i]), 1, 1));
            }
            codeTable.Add(0xE6, new Mnemonic("ANI", "", 3, 2));
            codeTable.Add(0xF6, new Mnemonic("ORI", "", 3, 2));
            codeTable.Add(0xEE, new Mnemonic("XRI", "", 3, 2));
            codeTable.Add(0x2F, new Mnemonic("CMA", "", 1, 1));
            codeTable.Add(0x3F, new Mnemonic("CMC", "", 1, 1));
            codeTable.Add(0x37, new Mnemonic("STC", "", 1, 1));

            for (int i = 0; i < 8; i++)
                codeTable.Add(0xB8 + i, new Mnemonic("CMP", GetReg(r[i]), 1, 1));
            codeTable.Add(0xFE, new Mnemonic("CPI", "", 3, 2));

            codeTable.Add(0xC3, new Mnemonic("JMP", "", 2, 3));
            codeTable.Add(0xC2, new Mnemonic("JNZ", "", 2, 3));
            codeTable.Add(0xCA, new Mnemonic("JZ", "", 2, 3));
            codeTable.Add(0xD2, new Mnemonic("JNC", "", 2, 3));
            codeTable.Add(0xDA, new Mnemonic("JC", "", 2, 3));
            codeTable.Add(0xE2, new Mnemonic("JPO", "", 2, 3));
            codeTable.Add(0xEA, new Mnemonic("JPE", "", 2, 3));
            codeTable.Add(0xF2, new Mnemonic("JP", "", 2, 3));
            codeTable.Add(0xFA, new Mnemonic("JM", "", 2, 3));
            codeTable.Add(0xE9, new Mnemonic("PCHL", "", 1, 1));

            codeTable.Add(0xCD, new Mnemonic("CALL", "", 2, 3));
            codeTable.Add(0xC4, new Mnemonic("CNZ", "", 2, 3));
            codeTable.Add(0xCC, new Mnemonic("CZ", "", 2, 3));
            codeTable.Add(0xD4, new Mnemonic("CNC", "", 2, 3));
            codeTable.Add(0xDC, new Mnemonic("CC", "", 2, 3));
            codeTable.Add(0xE4, new Mnemonic("CPO", "", 2, 3));
            codeTable.Add(0xEC, new Mnemonic("CPE", "", 2, 3));
            codeTable.Add(0xF4, new Mnemonic("CP", "", 2, 3));
            codeTable.Add(0xFC, new Mnemonic("CM", "", 2, 3));

            codeTable.Add(0xC9, new Mnemonic("RET", "", 1, 1));
            codeTable.Add(0xC0, new Mnemonic("RNZ", "", 1, 1));
            codeTable.Add(0xC8, new Mnemonic("RZ", "", 1, 1));
            codeTable.Add(0xD0, new Mnemonic("RNC", "", 1, 1));
            codeTable.Add(0xD8, new Mnemonic("RC", "", 1, 1));
            codeTable.Add(0xE0, new Mnemonic("RPO", "", 1, 1));
            codeTable.Add(0xE8, new Mnemonic("RPE", "", 1, 1));
            codeTable.Add(0xF0, new Mnemonic("RP", "", 1, 1));
            codeTable.Add(0xF8, new Mnemonic("RM", "", 1, 1));
            // The 8080 RST operand is the vector number 0-7, not an address.
            for (int i = 0; i < 8; i++)
                codeTable.Add(0xC7 + (i << 3), new Mnemonic("RST", i.ToString(), 1, 1));

            codeTable.Add(0x00, new Mnemonic("NOP", "", 1, 1));
            // The MOV loop put MOV M,M at 76H (40H + 6*8 + 6). That code is HLT, so the entry is
            // replaced; Add alone would throw on the duplicate key.
            codeTable.Remove(0x76);
            codeTable.Add(0x76, new Mnemonic("HLT", "", 1, 1));
            codeTable.Add(0xF3, new Mnemonic("DI", "", 1, 1));
            codeTable.Add(0xFB, new Mnemonic("EI", "", 1, 1));
            codeTable.Add(0xDB, new Mnemonic("IN", "", 3, 2));
            codeTable.Add(0xD3, new Mnemonic("OUT", "", 3, 2));
            codeTable.Add(0x27, new Mnemonic("DAA", "", 1, 1));
        }

        //**********************************************************************

        public void SetCodeZ80Table()
        {
            // Keys are single bytes or prefix*0x100 + second byte. Templates hold %n for an
            // immediate or address, %d for an index displacement and %e for a relative target.
            // Mode 1 is fixed text, 2 fills %n, 3 fills %d, and 0 is decoded case by case in
            // DasmlZ80. Bit 7 (2 | 0x80) marks an address that becomes a label under IsLabel, and
            // Bytes is the whole instruction length.
            codeTable.Clear();
            // R skips register code 6, which selects the (HL) forms that are added separately with
            // their own operand text.
            int[] R = new int[] { 0, 1, 2, 3, 4, 5, 7 };
            string[] r = new string[] { "B", "C", "D", "E", "H", "L", "A" };
            string[] s = new string[] { "BC", "DE", "HL", "SP" };

            // The DD/FD register forms added under EnableUndef replace H and L with the index
            // register halves.
            string[] Ix = new string[] { "B", "C", "D", "E", "IXH", "IXL", "A" };
            string[] Iy = new string[] { "B", "C", "D", "E", "IYH", "IYL", "A" };

            // Leaves out 76H (HALT), since R never holds 6.
            for (int h = 0; h < 7; h++)
                for (int l = 0; l < 7; l++)
                    codeTable.Add(0x40 + (R[h] << 3) + R[l], new Mnemonic("LD", GetReg(r[h]) + "," + GetReg(r[l]), 1, 1));
            for (int i = 0; i < 7; i++)
            {
                codeTable.Add((R[i] << 3) + 6, new Mnemonic("LD", GetReg(r[i]) + ",%n", 2, 2));
                codeTable.Add(0x46 + (R[i] << 3), new Mnemonic("LD", GetReg(r[i]) + ",(" + GetReg("HL") + ")", 1, 1));
                // Index forms are three bytes (prefix, opcode, displacement) and use Mode 3 to
                // fill %d.
                codeTable.Add(0xDD46 + (R[i] << 3), new Mnemonic("LD", GetReg(r[i]) + ",(" + GetReg("IX") + "+%d)", 3, 3));
                codeTable.Add(0xFD46 + (R[i] << 3), new Mnemonic("LD", GetReg(r[i]) + ",(" + GetReg("IY") + "+%d)", 3, 3));
            }
            for (int i = 0; i < 7; i++)
            {
                codeTable.Add(0x70 + R[i], new Mnemonic("LD", "(" + GetReg("HL") + ")," + GetReg(r[i]), 1, 1));
                codeTable.Add(0xDD70 + R[i], new Mnemonic("LD", "(" + GetReg("IX") + "+%d)," + GetReg(r[i]), 3, 3));
                codeTable.Add(0xFD70 + R[i], new Mnemonic("LD", "(" + GetReg("IY") + "+%d)," + GetReg(r[i]), 3, 3));
            }
            codeTable.Add(0x36, new Mnemonic("LD", "(" + GetReg("HL") + "),%n", 2, 2));
            // Four bytes (prefix, 36H, displacement, value) with two fields to fill, so Mode 0
            // hands them to a special case in DasmlZ80.
            codeTable.Add(0xDD36, new Mnemonic("LD", "(" + GetReg("IX") + "+%d),%n", 0, 4));
            codeTable.Add(0xFD36, new Mnemonic("LD", "(" + GetReg("IY") + "+%d),%n", 0, 4));

            codeTable.Add(0x0A, new Mnemonic("LD", GetReg("A") + ",(" + GetReg("BC") + ")", 1, 1));
            codeTable.Add(0x1A, new Mnemonic("LD", GetReg("A") + ",(" + GetReg("DE") + ")", 1, 1));
            // Mode 2 with the address flag, so under IsLabel the operand address is shown as a
            // label.
            codeTable.Add(0x3A, new Mnemonic("LD", GetReg("A") + ",(%n)", 2 | 0x80, 3));
            codeTable.Add(0x02, new Mnemonic("LD", "(" + GetReg("BC") + ")," + GetReg("A"), 1, 1));
            codeTable.Add(0x12, new Mnemonic("LD", "(" + GetReg("DE") + ")," + GetReg("A"), 1, 1));
            codeTable.Add(0x32, new Mnemonic("LD", "(%n)," + GetReg("A"), 2 | 0x80, 3));

            codeTable.Add(0xED57, new Mnemonic("LD", GetReg("A") + ",I", 1, 2));
            codeTable.Add(0xED47, new Mnemonic("LD", "I," + GetReg("A"), 1, 2));
            codeTable.Add(0xED5F, new Mnemonic("LD", GetReg("A") + ",R", 1, 2));
            codeTable.Add(0xED4F, new Mnemonic("LD", "R," + GetReg("A"), 1, 2));

            // Plain Mode 2 loads of a register pair. DasmlZ80 shows a label only when the value
            // falls inside the image.
            for (int i = 0; i < 4; i++)
                codeTable.Add((i << 4) + 0x01, new Mnemonic("LD", GetReg(s[i]) + ",%n", 2, 3));
            // Four bytes with plain Mode 2, so they never take the in-image label check (which
            // needs bytes == 3) and show four hex digits.
            codeTable.Add(0xDD21, new Mnemonic("LD", GetReg("IX") + ",%n", 2, 4));
            codeTable.Add(0xFD21, new Mnemonic("LD", GetReg("IY") + ",%n", 2, 4));
            codeTable.Add(0x2A, new Mnemonic("LD", GetReg("HL") + ",(%n)", 2 | 0x80, 3));
            codeTable.Add(0x22, new Mnemonic("LD", "(%n)," + GetReg("HL"), 2 | 0x80, 3));
            codeTable.Add(0xDD2A, new Mnemonic("LD", GetReg("IX") + ",(%n)", 2 | 0x80, 4));
            codeTable.Add(0xFD2A, new Mnemonic("LD", GetReg("IY") + ",(%n)", 2 | 0x80, 4));
            codeTable.Add(0xDD22, new Mnemonic("LD", "(%n)," + GetReg("IX"), 2 | 0x80, 4));
            codeTable.Add(0xFD22, new Mnemonic("LD", "(%n)," + GetReg("IY"), 2 | 0x80, 4));
            for (int i = 0; i < 4; i++)
            {
                codeTable.Add(0xED4B + (i << 4), new Mnemonic("LD", GetReg(s[i]) + ",(%n)", 2 | 0x80, 4));
                codeTable.Add(0xED43 + (i << 4), new Mnemonic("LD", "(%n)," + GetReg(s[i]), 2 | 0x80, 4));
            }

            codeTable.Add(0xF9, new Mnemonic("LD", GetReg("SP") + "," + GetReg("HL"), 1, 1));
            codeTable.Add(0xDDF9, new Mnemonic("LD", GetReg("SP") + "," + GetReg("IX"), 1, 2));
            codeTable.Add(0xFDF9, new Mnemonic("LD", GetReg("SP") + "," + GetReg("IY"), 1, 2));

            codeTable.Add(0xEDA0, new Mnemonic("LDI", "", 1, 2));
            codeTable.Add(0xEDB0, new Mnemonic("LDIR", "", 1, 2));
            codeTable.Add(0xEDA8, new Mnemonic("LDD", "", 1, 2));
            codeTable.Add(0xEDB8, new Mnemonic("LDDR", "", 1, 2));
            codeTable.Add(0xEB, new Mnemonic("EX", GetReg("DE") + "," + GetReg("HL"), 1, 1));
            codeTable.Add(0x08, new Mnemonic("EX", GetReg("AF") + "," + GetReg("AF'"), 1, 1));
            codeTable.Add(0xD9, new Mnemonic("EXX", "", 1, 1));

            codeTable.Add(0xE3, new Mnemonic("EX", "(" + GetReg("SP") + ")," + GetReg("HL"), 1, 1));
            codeTable.Add(0xDDE3, new Mnemonic("EX", "(" + GetReg("SP") + ")," + GetReg("IX"), 1, 2));
            codeTable.Add(0xFDE3, new Mnemonic("EX", "(" + GetReg("SP") + ")," + GetReg("IY"), 1, 2));

            for (int i = 0; i < 3; i++)
            {
                codeTable.Add(0xC5 + (i << 4), new Mnemonic("PUSH", GetReg(s[i]), 1, 1));
                codeTable.Add(0xC1 + (i << 4), new Mnemonic("POP", GetReg(s[i]), 1, 1));
            }
            codeTable.Add(0xF5, new Mnemonic("PUSH", GetReg("AF"), 1, 1));
            codeTable.Add(0xF1, new Mnemonic("POP", GetReg("AF"), 1, 1));
            codeTable.Add(0xDDE5, new Mnemonic("PUSH", GetReg("IX"), 1, 2));
            codeTable.Add(0xFDE5, new Mnemonic("PUSH", GetReg("IY"), 1, 2));
            codeTable.Add(0xDDE1, new Mnemonic("POP", GetReg("IX"), 1, 2));
            codeTable.Add(0xFDE1, new Mnemonic("POP", GetReg("IY"), 1, 2));

            codeTable.Add(0x07, new Mnemonic("RLCA", "", 1, 1));
            codeTable.Add(0x17, new Mnemonic("RLA", "", 1, 1));

            codeTable.Add(0xCB06, new Mnemonic("RLC", "(" + GetReg("HL") + ")", 1, 2));
            codeTable.Add(0xDDCB, new Mnemonic("RLC", "(" + GetReg("IX") + "+%d)", 0, 4));
            codeTable.Add(0xFDCB, new Mnemonic("RLC", "(" + GetReg("IY") + "+%d)", 0, 4));
            codeTable.Add(0xCB16, new Mnemonic("RL", "(" + GetReg("HL") + ")", 1, 2));
            for (int i = 0; i < 7; i++)
            {
                codeTable.Add(0xCB00 + R[i], new Mnemonic("RLC", GetReg(r[i]), 1, 2));
                codeTable.Add(0xCB10 + R[i], new Mnemonic("RL", GetReg(r[i]), 1, 2));
            }
            codeTable.Add(0x0F, new Mnemonic("RRCA", "", 1, 1));
            codeTable.Add(0x1F, new Mnemonic("RRA", "", 1, 1));
            codeTable.Add(0xCB0E, new Mnemonic("RRC", "(" + GetReg("HL") + ")", 1, 2));
            codeTable.Add(0xCB1E, new Mnemonic("RR", "(" + GetReg("HL") + ")", 1, 2));
            for (int i = 0; i < 7; i++)
            {
                codeTable.Add(0xCB08 + R[i], new Mnemonic("RRC", GetReg(r[i]), 1, 2));
                codeTable.Add(0xCB18 + R[i], new Mnemonic("RR", GetReg(r[i]), 1, 2));
            }
            for (int i = 0; i < 7; i++)
            {
                codeTable.Add(0xCB20 + R[i], new Mnemonic("SLA", GetReg(r[i]), 1, 2));
                codeTable.Add(0xCB28 + R[i], new Mnemonic("SRA", GetReg(r[i]), 1, 2));
                codeTable.Add(0xCB38 + R[i], new Mnemonic("SRL", GetReg(r[i]), 1, 2));
            }

            codeTable.Add(0xCB26, new Mnemonic("SLA", "(" + GetReg("HL") + ")", 1, 2));
            codeTable.Add(0xCB2E, new Mnemonic("SRA", "(" + GetReg("HL") + ")", 1, 2));
            codeTable.Add(0xCB3E, new Mnemonic("SRL", "(" + GetReg("HL") + ")", 1, 2));

            for (int i = 0; i < 7; i++)
            {
                codeTable.Add(0x80 + R[i], new Mnemonic("ADD", GetReg("A") + "," + GetReg(r[i]), 1, 1));
                codeTable.Add(0x88 + R[i], new Mnemonic("ADC", GetReg("A") + "," + GetReg(r[i]), 1, 1));
                codeTable.Add(0x04 + (R[i] << 3), new Mnemonic("INC", GetReg(r[i]), 1, 1));
            }
            codeTable.Add(0xC6, new Mnemonic("ADD", GetReg("A") + ",%n", 2, 2));
            codeTable.Add(0xCE, new Mnemonic("ADC", GetReg("A") + ",%n", 2, 2));
            codeTable.Add(0x86, new Mnemonic("ADD", GetReg("A") + ",(" + GetReg("HL") + ")", 1, 1));
            codeTable.Add(0x8E, new Mnemonic("ADC", GetReg("A") + ",(" + GetReg("HL") + ")", 1, 1));
            codeTable.Add(0x34, new Mnemonic("INC", "(" + GetReg("HL") + ")", 1, 1));
            codeTable.Add(0xDD86, new Mnemonic("ADD", GetReg("A") + ",(" + GetReg("IX") + "+%d)", 3, 3));
            codeTable.Add(0xFD86, new Mnemonic("ADD", GetReg("A") + ",(" + GetReg("IY") + "+%d)", 3, 3));
            codeTable.Add(0xDD8E, new Mnemonic("ADC", GetReg("A") + ",(" + GetReg("IX") + "+%d)", 3, 3));
            codeTable.Add(0xFD8E, new Mnemonic("ADC", GetReg("A") + ",(" + GetReg("IY") + "+%d)", 3, 3));
            codeTable.Add(0xDD34, new Mnemonic("INC", "(" + GetReg("IX") + "+%d)", 3, 3));
            codeTable.Add(0xFD34, new Mnemonic("INC", "(" + GetReg("IY") + "+%d)", 3, 3));

            for (int i = 0; i < 7; i++)
            {
                codeTable.Add(0x90 + R[i], new Mnemonic("SUB", GetReg(r[i]), 1, 1));
                codeTable.Add(0x98 + R[i], new Mnemonic("SBC", GetReg("A") + "," + GetReg(r[i]), 1, 1));
                codeTable.Add(0x05 + (R[i] << 3), new Mnemonic("DEC", GetReg(r[i]), 1, 1));
            }
            codeTable.Add(0xD6, new Mnemonic("SUB", "%n", 2, 2));
            codeTable.Add(0xDE, new Mnemonic("SBC", GetReg("A") + ",%n", 2, 2));
            codeTable.Add(0x96, new Mnemonic("SUB", "(" + GetReg("HL") + ")", 1, 1));
            codeTable.Add(0x9E, new Mnemonic("SBC", GetReg("A") + ",(" + GetReg("HL") + ")", 1, 1));
            codeTable.Add(0x35, new Mnemonic("DEC", "(" + GetReg("HL") + ")", 1, 1));
            codeTable.Add(0xDD96, new Mnemonic("SUB", "(" + GetReg("IX") + "+%d)", 3, 3));
            codeTable.Add(0xFD96, new Mnemonic("SUB", "(" + GetReg("IY") + "+%d)", 3, 3));
            codeTable.Add(0xDD9E, new Mnemonic("SBC", GetReg("A") + ",(" + GetReg("IX") + "+%d)", 3, 3));
            codeTable.Add(0xFD9E, new Mnemonic("SBC", GetReg("A") + ",(" + GetReg("IY") + "+%d)", 3, 3));
            codeTable.Add(0xDD35, new Mnemonic("DEC", "(" + GetReg("IX") + "+%d)", 3, 3));
            codeTable.Add(0xFD35, new Mnemonic("DEC", "(" + GetReg("IY") + "+%d)", 3, 3));

            for (int i = 0; i < 4; i++)
            {
                codeTable.Add(0x09 + (i << 4), new Mnemonic("ADD", GetReg("HL") + "," + GetReg(s[i]), 1, 1));
                codeTable.Add(0x03 + (i << 4), new Mnemonic("INC", GetReg(s[i]), 1, 1));
                codeTable.Add(0x0B + (i << 4), new Mnemonic("DEC", GetReg(s[i]), 1, 1));
                codeTable.Add(0xED4A + (i << 4), new Mnemonic("ADC", GetReg("HL") + "," + GetReg(s[i]), 1, 2));
                // For slot 2 the added register is the index register itself (ADD IX,IX), not HL.
                codeTable.Add(0xDD09 + (i << 4), new Mnemonic("ADD", GetReg("IX") + "," + GetReg(i == 2 ? "IX" : s[i]), 1, 2));
                codeTable.Add(0xFD09 + (i << 4), new Mnemonic("ADD", GetReg("IY") + "," + GetReg(i == 2 ? "IY" : s[i]), 1, 2));
                codeTable.Add(0xED42 + (i << 4), new Mnemonic("SBC", GetReg("HL") + "," + GetReg(s[i]), 1, 2));
            }
            codeTable.Add(0xDD23, new Mnemonic("INC", GetReg("IX"), 1, 2));
            codeTable.Add(0xFD23, new Mnemonic("INC", GetReg("IY"), 1, 2));
            codeTable.Add(0xDD2B, new Mnemonic("DEC", GetReg("IX"), 1, 2));
            codeTable.Add(0xFD2B, new Mnemonic("DEC", GetReg("IY"), 1, 2));

            for (int i = 0; i < 7; i++)
            {
                codeTable.Add(0xA0 + R[i], new Mnemonic("AND", GetReg(r[i]), 1, 1));
                codeTable.Add(0xB0 + R[i], new Mnemonic("OR", GetReg(r[i]), 1, 1));
                codeTable.Add(0xA8 + R[i], new Mnemonic("XOR", GetReg(r[i]), 1, 1));
            }
            codeTable.Add(0xE6, new Mnemonic("AND", "%n", 2, 2));
            codeTable.Add(0xF6, new Mnemonic("OR", "%n", 2, 2));
            codeTable.Add(0xEE, new Mnemonic("XOR", "%n", 2, 2));

            codeTable.Add(0xA6, new Mnemonic("AND", "(" + GetReg("HL") + ")", 1, 1));
            codeTable.Add(0xB6, new Mnemonic("OR", "(" + GetReg("HL") + ")", 1, 1));
            codeTable.Add(0xAE, new Mnemonic("XOR", "(" + GetReg("HL") + ")", 1, 1));
            codeTable.Add(0xDDA6, new Mnemonic("AND", "(" + GetReg("IX") + "+%d)", 3, 3));
            codeTable.Add(0xFDA6, new Mnemonic("AND", "(" + GetReg("IY") + "+%d)", 3, 3));
            codeTable.Add(0xDDB6, new Mnemonic("OR", "(" + GetReg("IX") + "+%d)", 3, 3));
            codeTable.Add(0xFDB6, new Mnemonic("OR", "(" + GetReg("IY") + "+%d)", 3, 3));
            codeTable.Add(0xDDAE, new Mnemonic("XOR", "(" + GetReg("IX") + "+%d)", 3, 3));
            codeTable.Add(0xFDAE, new Mnemonic("XOR", "(" + GetReg("IY") + "+%d)", 3, 3));

            codeTable.Add(0x2F, new Mnemonic("CPL", "", 1, 1));
            codeTable.Add(0xED44, new Mnemonic("NEG", "", 1, 2));
            codeTable.Add(0x3F, new Mnemonic("CCF", "", 1, 1));
            codeTable.Add(0x37, new Mnemonic("SCF", "", 1, 1));

            // Placeholder for the CB prefix. The 0xCB00 rows cover rotates and shifts, and
            // DasmlZ80 builds BIT, RES and SET from the second byte.
            codeTable.Add(0xCB, new Mnemonic("BIT", "", 0, 2));
            codeTable.Add(0xEDA1, new Mnemonic("CPI", "", 1, 2));
            codeTable.Add(0xEDB1, new Mnemonic("CPIR", "", 1, 2));
            codeTable.Add(0xEDA9, new Mnemonic("CPD", "", 1, 2));
            codeTable.Add(0xEDB9, new Mnemonic("CPDR", "", 1, 2));

            for (int i = 0; i < 7; i++)
                codeTable.Add(0xB8 + R[i], new Mnemonic("CP", GetReg(r[i]), 1, 1));
            codeTable.Add(0xFE, new Mnemonic("CP", "%n", 2, 2));
            codeTable.Add(0xBE, new Mnemonic("CP", "(" + GetReg("HL") + ")", 1, 1));
            codeTable.Add(0xDDBE, new Mnemonic("CP", "(" + GetReg("IX") + "+%d)", 3, 3));
            codeTable.Add(0xFDBE, new Mnemonic("CP", "(" + GetReg("IY") + "+%d)", 3, 3));

            codeTable.Add(0xC3, new Mnemonic("JP", "%n", 2 | 0x80, 3));
            codeTable.Add(0xC2, new Mnemonic("JP", "NZ,%n", 2 | 0x80, 3));
            codeTable.Add(0xCA, new Mnemonic("JP", "Z,%n", 2 | 0x80, 3));
            codeTable.Add(0xD2, new Mnemonic("JP", "NC,%n", 2 | 0x80, 3));
            codeTable.Add(0xDA, new Mnemonic("JP", "C,%n", 2 | 0x80, 3));
            codeTable.Add(0xE2, new Mnemonic("JP", "PO,%n", 2 | 0x80, 3));
            codeTable.Add(0xEA, new Mnemonic("JP", "PE,%n", 2 | 0x80, 3));
            codeTable.Add(0xF2, new Mnemonic("JP", "P,%n", 2 | 0x80, 3));
            codeTable.Add(0xFA, new Mnemonic("JP", "M,%n", 2 | 0x80, 3));

            codeTable.Add(0xE9, new Mnemonic("JP", "(" + GetReg("HL") + ")", 1, 1));
            codeTable.Add(0xDDE9, new Mnemonic("JP", "(" + GetReg("IX") + ")", 1, 2));
            codeTable.Add(0xFDE9, new Mnemonic("JP", "(" + GetReg("IY") + ")", 1, 2));

            // Relative jumps use Mode 0 because the target is computed from pc.
            codeTable.Add(0x18, new Mnemonic("JR", "%e", 0, 2));
            codeTable.Add(0x20, new Mnemonic("JR", "NZ,%e", 0, 2));
            codeTable.Add(0x28, new Mnemonic("JR", "Z,%e", 0, 2));
            codeTable.Add(0x30, new Mnemonic("JR", "NC,%e", 0, 2));
            codeTable.Add(0x38, new Mnemonic("JR", "C,%e", 0, 2));
            codeTable.Add(0x10, new Mnemonic("DJNZ", "%e", 0, 2));

            codeTable.Add(0xCD, new Mnemonic("CALL", "%n", 2 | 0x80, 3));
            codeTable.Add(0xC4, new Mnemonic("CALL", "NZ,%n", 2 | 0x80, 3));
            codeTable.Add(0xCC, new Mnemonic("CALL", "Z,%n", 2 | 0x80, 3));
            codeTable.Add(0xD4, new Mnemonic("CALL", "NC,%n", 2 | 0x80, 3));
            codeTable.Add(0xDC, new Mnemonic("CALL", "C,%n", 2 | 0x80, 3));
            codeTable.Add(0xE4, new Mnemonic("CALL", "PO,%n", 2 | 0x80, 3));
            codeTable.Add(0xEC, new Mnemonic("CALL", "PE,%n", 2 | 0x80, 3));
            codeTable.Add(0xF4, new Mnemonic("CALL", "P,%n", 2 | 0x80, 3));
            codeTable.Add(0xFC, new Mnemonic("CALL", "M,%n", 2 | 0x80, 3));

            codeTable.Add(0xC9, new Mnemonic("RET", "", 1, 1));
            codeTable.Add(0xC0, new Mnemonic("RET", "NZ", 1, 1));
            codeTable.Add(0xC8, new Mnemonic("RET", "Z", 1, 1));
            codeTable.Add(0xD0, new Mnemonic("RET", "NC", 1, 1));
            codeTable.Add(0xD8, new Mnemonic("RET", "C", 1, 1));
            codeTable.Add(0xE0, new Mnemonic("RET", "PO", 1, 1));
            codeTable.Add(0xE8, new Mnemonic("RET", "PE", 1, 1));
            codeTable.Add(0xF0, new Mnemonic("RET", "P", 1, 1));
            codeTable.Add(0xF8, new Mnemonic("RET", "M", 1, 1));
            codeTable.Add(0xED4D, new Mnemonic("RETI", "", 1, 2));
            codeTable.Add(0xED45, new Mnemonic("RETN", "", 1, 2));

            // The operand is the restart address in hex, so i = 7 gives 38H.
            for (int i = 0; i < 8; i++)
                codeTable.Add(0xC7 + (i << 3), new Mnemonic("RST", (i * 8).ToString("X2") + "H", 1, 1));

            codeTable.Add(0x00, new Mnemonic("NOP", "", 1, 1));
            codeTable.Add(0x76, new Mnemonic("HALT", "", 1, 1));
            codeTable.Add(0xF3, new Mnemonic("DI", "", 1, 1));
            codeTable.Add(0xFB, new Mnemonic("EI", "", 1, 1));
            codeTable.Add(0xED46, new Mnemonic("IM", "0", 1, 2));
            codeTable.Add(0xED56, new Mnemonic("IM", "1", 1, 2));
            codeTable.Add(0xED5E, new Mnemonic("IM", "2", 1, 2));

            codeTable.Add(0xDB, new Mnemonic("IN", GetReg("A") + ",(%n)", 2, 2));
            codeTable.Add(0xD3, new Mnemonic("OUT", "(%n)," + GetReg("A"), 2, 2));
            codeTable.Add(0xEDA2, new Mnemonic("INI", "", 1, 2));
            codeTable.Add(0xEDB2, new Mnemonic("INIR", "", 1, 2));
            codeTable.Add(0xEDAA, new Mnemonic("IND", "", 1, 2));
            codeTable.Add(0xEDBA, new Mnemonic("INDR", "", 1, 2));
            codeTable.Add(0xEDA3, new Mnemonic("OUTI", "", 1, 2));
            codeTable.Add(0xEDB3, new Mnemonic("OTIR", "", 1, 2));
            codeTable.Add(0xEDAB, new Mnemonic("OUTD", "", 1, 2));
            codeTable.Add(0xEDBB, new Mnemonic("OTDR", "", 1, 2));
            for (int i = 0; i < 7; i++)
            {
                // The operand is fixed text, so these are Mode 1.
                codeTable.Add(0xED40 + (R[i] << 3), new Mnemonic("IN", GetReg(r[i]) + ",(" + GetReg("C") + ")", 1, 2));
                codeTable.Add(0xED41 + (R[i] << 3), new Mnemonic("OUT", "(" + GetReg("C") + ")," + GetReg(r[i]), 1, 2));
            }

            codeTable.Add(0x27, new Mnemonic("DAA", "", 1, 1));
            codeTable.Add(0xED6F, new Mnemonic("RLD", "", 1, 2));
            codeTable.Add(0xED67, new Mnemonic("RRD", "", 1, 2));

            //**********************Unused**********************//

            if (EnableUndef)
            {
                for (int i = 0; i < 7; i++)
                {
                    for (int j = 0; j < 7; j++)
                    {
                        codeTable.Add(0xDD40 + (R[i] << 3) + R[j], new Mnemonic("LD", GetReg(Ix[i]) + "," + GetReg(Ix[j]), 1, 2));
                        codeTable.Add(0xFD40 + (R[i] << 3) + R[j], new Mnemonic("LD", GetReg(Iy[i]) + "," + GetReg(Iy[j]), 1, 2));
                    }
                }
                for (int i = 0; i < 7; i++)
                {
                    codeTable.Add(0xDD06 + (R[i] << 3), new Mnemonic("LD", GetReg(Ix[i]) + ",%n", 2, 3));
                    codeTable.Add(0xFD06 + (R[i] << 3), new Mnemonic("LD", GetReg(Iy[i]) + ",%n", 2, 3));
                }
                // SLL fills the CB 30H-37H gap. Without EnableUndef those codes reach the
                // rejection check in DasmlZ80.
                for(int i=0;i<7;i++)
                    codeTable.Add(0xCB30 + R[i], new Mnemonic("SLL", GetReg(r[i]), 1, 2));
                codeTable.Add(0xCB36, new Mnemonic("SLL", "(" + GetReg("HL") + ")", 1, 2));
                for (int i = 0; i < 7; i++)
                {
                    codeTable.Add(0xDD80 + R[i], new Mnemonic("ADD", GetReg("A") + "," + GetReg(Ix[i]), 1, 2));
                    codeTable.Add(0xFD80 + R[i], new Mnemonic("ADD", GetReg("A") + "," + GetReg(Iy[i]), 1, 2));
                    codeTable.Add(0xDD88 + R[i], new Mnemonic("ADC", GetReg("A") + "," + GetReg(Ix[i]), 1, 2));
                    codeTable.Add(0xFD88 + R[i], new Mnemonic("ADC", GetReg("A") + "," + GetReg(Iy[i]), 1, 2));
                    codeTable.Add(0xDD04 + (R[i] << 3), new Mnemonic("INC", GetReg(Ix[i]), 1, 2));
                    codeTable.Add(0xFD04 + (R[i] << 3), new Mnemonic("INC", GetReg(Iy[i]), 1, 2));
                    codeTable.Add(0xDD90 + R[i], new Mnemonic("SUB", GetReg(Ix[i]), 1, 2));
                    codeTable.Add(0xFD90 + R[i], new Mnemonic("SUB", GetReg(Iy[i]), 1, 2));
                    codeTable.Add(0xDD98 + R[i], new Mnemonic("SBC", GetReg("A") + "," + GetReg(Ix[i]), 1, 2));
                    codeTable.Add(0xFD98 + R[i], new Mnemonic("SBC", GetReg("A") + "," + GetReg(Iy[i]), 1, 2));
                    codeTable.Add(0xDD05 + (R[i] << 3), new Mnemonic("DEC", GetReg(Ix[i]), 1, 2));
                    codeTable.Add(0xFD05 + (R[i] << 3), new Mnemonic("DEC", GetReg(Iy[i]), 1, 2));
                    codeTable.Add(0xDDA0 + R[i], new Mnemonic("AND", GetReg(Ix[i]), 1, 2));
                    codeTable.Add(0xFDA0 + R[i], new Mnemonic("AND", GetReg(Iy[i]), 1, 2));
                    codeTable.Add(0xDDB0 + R[i], new Mnemonic("OR", GetReg(Ix[i]), 1, 2));
                    codeTable.Add(0xFDB0 + R[i], new Mnemonic("OR", GetReg(Iy[i]), 1, 2));
                    codeTable.Add(0xDDA8 + R[i], new Mnemonic("XOR", GetReg(Ix[i]), 1, 2));
                    codeTable.Add(0xFDA8 + R[i], new Mnemonic("XOR", GetReg(Iy[i]), 1, 2));
                    codeTable.Add(0xDDB8 + R[i], new Mnemonic("CP", GetReg(Ix[i]), 1, 2));
                    codeTable.Add(0xFDB8 + R[i], new Mnemonic("CP", GetReg(Iy[i]), 1, 2));
                }
                // These take the ED 70H and 71H slots that the IN/OUT register loop leaves free
                // for index 6.
                codeTable.Add(0xED70, new Mnemonic("IN", "F,(" + GetReg("C") + ")", 1, 2));
                codeTable.Add(0xED71, new Mnemonic("OUT", "(" + GetReg("C") + "),0", 1, 2));
            }
        }

        //**********************************************************************

        private void DasmWork()
        {
            // Lists the work area at pc as one data item of the area's full length.
            bytes = workTable[pc].Bytes;

            switch (workTable[pc].Type)
            {
                // CODE areas are listed as raw DB bytes, not decoded.
                case DasmLib.WorkType.CODE:
                    opcode = "DB";
                    operand = IntelHex2(Get1B(pc));
                    for (int i = 1; i < bytes; i++)
                    {
                        operand += "," + IntelHex2(Get1B(pc + i));
                    }
                    break;
                // DATA is read as bytes / 2 little-endian words, so bytes 34 12 list as 1234H.
                case DasmLib.WorkType.DATA:
                    opcode = "DW";
                    operand = IntelHex4(Get2B(pc));
                    for (int i = 1; i < (bytes / 2); i++)
                    {
                        operand += "," + IntelHex4(Get2B(pc + (i * 2)));
                    }
                    break;
                // TEXT goes through DB, which splits the area into strings and single bytes and
                // moves pc itself, so this returns before the pc update.
                case DasmLib.WorkType.TEXT:
                    DB();
                    return;
                // SPACE is shown as a DS count instead of its bytes.
                case DasmLib.WorkType.SPACE:
                    opcode = "DS";
                    operand = bytes.ToString();
                    break;
            }
            AddList();
            // AddList may have cut bytes at an entry label, so pc then stops at that label.
            pc += bytes;
        }

        //**********************************************************************

        private void Dasml8080()
        {
            // Decodes one 8080 instruction at pc into opcode, operand and bytes, then lists it.
            operand = "";
            bytes = 0;
            int opc = Get1B(pc);

            if (codeTable.ContainsKey(opc))
            {
                opcode = codeTable[opc].Opcode;
                operand = codeTable[opc].Operand;
                operand = (IsLower) ? operand.ToLower() : operand;
                bytes = codeTable[opc].Bytes;
                switch (codeTable[opc].Mode)
                {
                    case 1: break;
                    // The Mode 2 operand is the 16-bit address after the opcode, resolved through
                    // GetSymbol.
                    case 2: operand = GetSymbol(pc + 1); break;
                    case 3:
                        // A chain name stored for the operand field wins over any computed form.
                        if (chainLabel.ContainsKey(pc + 1) && IsLabel)
                        {
                            operand += chainLabel[pc + 1];
                            break;
                        }
                        // An LXI value that falls inside the image is shown as a label; values
                        // outside it stay numeric.
                        if (opcode.Equals("LXI") && Get2B(pc + 1) >= start && Get2B(pc + 1) < (start + Binary.Length))
                        {
                            operand += GetLabel(Get2B(pc + 1));
                            break;
                        }
                        operand += (bytes == 2) ? IntelHex2(Get1B(pc + 1)) : IntelHex4(Get2B(pc + 1));
                        break;
                }
            }
            else
            {
                // An unknown byte is listed by itself, so decoding resumes at the next byte.
                opcode = IsUndef ? "???" : "DB";
                operand = IsUndef ? "" : IntelHex2(Get1B(pc));
                bytes = 1;
            }
            AddList();
        }

        //**********************************************************************

        private void DasmlZ80()
        {
            // Decodes one Z80 instruction at pc into opcode, operand and bytes, then lists it; an
            // unknown key lists only the first byte.
            operand = "";
            bytes = 0;
            // a steps past the opcode bytes, so a - pc is the opcode length and bytes - (a - pc)
            // the number of operand bytes left.
            int a = pc, opc = Get1B(a++);
            // DD, ED and FD combine with the next byte into one key, so DD 21 looks up 0xDD21. CB
            // is looked up alone and handled under Mode 0.
            if (opc == 221 || opc == 237 || opc == 253)    //IX or ED or IY
                opc = opc * 0x100 + Get1B(a++);

            if (codeTable.ContainsKey(opc))
            {
                opcode = codeTable[opc].Opcode;
                operand = codeTable[opc].Operand;
                operand = (IsLower) ? operand.ToLower() : operand;
                bytes = codeTable[opc].Bytes;
                switch (codeTable[opc].Mode & 0x7f)
                {
                    case 1: break;
                    case 0:
                        switch (opc)
                        {
                            case 0xCB:
                                // Rotates and shifts come from the 0xCB00 rows. Otherwise the top
                                // two bits choose BIT (01), RES (10) or SET (11), bits 3-5 give
                                // the bit number and bits 0-2 the register. Example: CB 7E gives
                                // BIT 7,(HL).
                                int code = Get1B(a);
                                if (codeTable.ContainsKey(opc * 0x100 + code))
                                {
                                    opcode = codeTable[opc * 0x100 + code].Opcode;
                                    operand = codeTable[opc * 0x100 + code].Operand;
                                    operand = (IsLower) ? operand.ToLower() : operand;
                                    break;
                                }

                                // Codes 00H-3FH missing from the table, such as SLL without
                                // EnableUndef, are refused. The address pc + 1 makes Dasm list the
                                // CB byte alone as DB.
                                if ((code & 0xc0) == 0)
                                    throw new DasmLib.DasmException(string.Format("Unknown Code: {0}", code.ToString("X2")), pc + 1);

                                opcode = ((code & 0xc0) == 0x40) ? "BIT" : ((code & 0xc0) == 0x80) ? "RES" : "SET";
                                operand = ((code >> 3) & 0x07).ToString() + "," + GetReg(reg[code & 0x07]);
                                break;
                            case 0x10: case 0x18: case 0x20: case 0x28: case 0x30: case 0x38:
                                // Target = address after the two-byte instruction plus the signed
                                // offset. Example: 18 FE at 0100H gives 0100H + 2 - 2 = 0100H.
                                int target = pc + 2 + (sbyte)Get1B(a);
                                operand = operand.Replace("%e", GetLabel(target));
                                break;
                            case 0xDD36: case 0xFD36:
                                // The layout is prefix, 36H, displacement, value, so the
                                // displacement is at a and the value at a + 1. The displacement is
                                // shown as its raw byte in hex.
                                string d = IntelHex2(Get1B(a));
                                string n = IntelHex2(Get1B(a + 1));
                                operand = operand.Replace("%d", d).Replace("%n", n);
                                break;
                            case 0xDDCB: case 0xFDCB:
                                // The layout is prefix, CB, displacement, operation, so the
                                // operation byte comes after the displacement.
                                int disp = Get1B(a), b = Get1B(a + 1), rrr = b & 0x07;
                                operand = operand.Replace("%d", IntelHex2(disp));
                                // With EnableUndef the register field is forced to 6, so any
                                // register field decodes like the memory form. The original field,
                                // kept in rrr, is appended below as a further operand.
                                if (EnableUndef) b = (b & 0xf8) + 0x06;
                                switch (b)
                                {
                                    case 0x06: opcode = "RLC"; break;
                                    case 0x16: opcode = "RL"; break;
                                    case 0x0e: opcode = "RRC"; break;
                                    case 0x1e: opcode = "RR"; break;
                                    case 0x26: opcode = "SLA"; break;
                                    case 0x2e: opcode = "SRA"; break;
                                    case 0x36:
                                        if (!EnableUndef)
                                            throw new DasmLib.DasmException(string.Format("Unknown Code: {0}", b.ToString("X2")), pc + 1);
                                        opcode = "SLL"; break;
                                    case 0x3e: opcode = "SRL"; break;
                                    default:
                                        // Unmatched codes with top bits 00, for example 00H
                                        // without EnableUndef, are refused and listed as a single
                                        // DB byte.
                                        if ((b & 0xc0) == 0)
                                            throw new DasmLib.DasmException(string.Format("Unknown Code: {0}", b.ToString("X2")), pc + 1);

                                        opcode = ((b & 0xc0) == 0x40) ? "BIT" : ((b & 0xc0) == 0x80) ? "RES" : "SET";
                                        // The bit number goes in front of the index operand, so DD
                                        // CB 05 46 gives BIT 0,(IX+05H).
                                        operand = ((b >> 3) & 0x07).ToString() + "," + operand;
                                        break;
                                }
                                if (EnableUndef && rrr != 0x06)
                                    operand += "," + GetReg(reg[rrr]);
                                operand = (IsLower) ? operand.ToLower() : operand;
                                break;
                            default: throw new Exception("Program Error");
                        }
                        break;
                    case 2:
                        // A chain name for the operand field replaces %n.
                        if (chainLabel.ContainsKey(a) && IsLabel)
                        {
                            operand = operand.Replace("%n", chainLabel[a]);
                            break;
                        }
                        // LD of a register pair with plain Mode 2 and three bytes shows a label
                        // only when the value points into the image.
                        if (opcode.Equals("LD") && codeTable[opc].Mode == 0x02 && bytes == 3 && Get2B(a) >= start && Get2B(a) < (start + Binary.Length))
                        {
                            operand = operand.Replace("%n", GetLabel(Get2B(a)));
                            break;
                        }
                        // Flagged addresses become labels under IsLabel. Otherwise the operand
                        // bytes left decide between two and four hex digits. Example: C3 00 01
                        // gives JP L0100, and D3 10 gives OUT (10H),A.
                        string n2Str = ((codeTable[opc].Mode & 0x80) != 0 && IsLabel) ? GetLabel(Get2B(a)) :
                            ((bytes - (a - pc)) == 1) ? IntelHex2(Get1B(a)) : IntelHex4(Get2B(a));
                        operand = operand.Replace("%n", n2Str);
                        break;
                    default:
                        if (codeTable[opc].Mode == 3)
                        {
                            // Mode 3 fills %d with the displacement byte, so DD 7E 05 gives LD
                            // A,(IX+05H).
                            string dStr = ((bytes - (a - pc)) == 1) ? IntelHex2(Get1B(a)) : IntelHex4(Get2B(a));
                            operand = operand.Replace("%d", dStr);
                            break;
                        }
                        else
                            throw new Exception("Program Error");
                }
            }
            else
            {
                opcode = IsUndef ? "???" : "DB";
                operand = IsUndef ? "" : IntelHex2(Get1B(pc));
                bytes = 1;
            }
            AddList();
        }

        //**********************************************************************

        private void AddLabel()
        {
            // Sorted so EQU lines come out in address order. Only labels whose address got no line
            // in pass 0, such as addresses outside the image, are listed. bytes is set to 0 so
            // AddComment looks at no following addresses.
            var sorted = new SortedDictionary<int, DasmLib.Label>(labelTable);
            bytes = 0;

            foreach (var lbl in sorted)
            {
                if (Addr.Contains(lbl.Key)) continue;

                comment = AddComment(lbl.Key);
                AddText(lbl.Key, "", lbl.Value.Name, "EQU", IntelHex4(lbl.Key), comment, 0);
            }
        }

        //**********************************************************************

        private string AddComment(int pc)
        {
            string s = "";

            // Line comments for pc are written first as separate lines starting with *, so they
            // appear above the line being built. The code comment is returned to go on that line.
            if (IsComment && commentTable.ContainsKey(pc))
            {
                foreach (var line in commentTable[pc].LineComment)
                    AddText(pc, "", "", "", "", (line.StartsWith("*")) ? line : ("*" + line), 0);
                s = commentTable[pc].CodeComment;
            }
            // Code comments stored at pc + 1 up to pc + bytes - 1 are appended, so comments inside
            // an item still appear.
            s += AddSegComment(pc);

            return s;
        }

        private string AddSegComment(int pc)
        {
            string s = "";

            // Reads the field bytes, so it must run while bytes still holds the length of the item
            // at pc. With bytes 0 or 1 it adds nothing.
            for (int i = 1; i < this.bytes; i++)
            {
                if (commentTable.ContainsKey(pc + i))
                    s += commentTable[pc + i].CodeComment;
            }
            return s;
        }

        //**********************************************************************

        private void AddText(int pc, string code, string label, string opcode, string operand, string comment, int bytes)
        {
            // Pass 0 only records the address and counts the line, which is what AddLabel and pass
            // 1's initial array size depend on.
            if (pass == 0)
            {
                Addr.Add(pc);
                lines++;
                return;
            }

            var line = lines++;

            // Code column: the address as four hex digits, then * when a work area starts here,
            // then the hex bytes. Each colored span ends with COLOR.xBAC.
            code = new StringBuilder(COLOR.xADR.ToString()).Append(pc.ToString("X4")).Append(COLOR.xBAC)
                .Append(((workTable.ContainsKey(pc) ? "* " : "  ")) + code).ToString();
            label = COLOR.xLBL.ToString() + label + COLOR.xBAC;
            // DBS only marks a string for the entry split in AddList and is shown as DB.
            opcode = opcode.Equals("DBS") ? "DB" : opcode;
            opcode = opcode.Equals("") ? "" : GetCommandColor(opcode).ToString() + opcode + COLOR.xBAC;

            if (IsLower)
            {
                code = code.ToLower(); opcode = opcode.ToLower();
            }

            // Comments without a leading ; or * get a ;.
            if (!comment.Equals(""))
            {
                if (!comment.StartsWith(";") && !comment.StartsWith("*"))
                    comment = ";" + comment;
            }
            comment = comment.Equals("") ? comment : COLOR.xCMT.ToString() + comment + COLOR.xBAC;

            dasmList[line] = new DasmLib.DasmText(pc, code, label, opcode, operand, comment, bytes);
            // Extends the array by one whenever it is full, so the next line always has a slot.
            if (lines >= dasmList.Length)
                Array.Resize(ref dasmList, lines + 1);
        }

        //**********************************************************************

        private char GetCommandColor(string opcode)
        {
            // ??? gets the error color, names from the current table the instruction color, and
            // anything else (ORG, END, EQU, DB, DW, DS) the directive color.
            if (opcode.Equals("???")) return COLOR.xERR;
            return (Opcodes.Contains(opcode.ToUpper())) ? COLOR.xOPC : COLOR.xDIR;
        }

        //**********************************************************************

        private bool AddList()
        {
            // Returns false when an entry label inside the item cut it short. In that case the
            // shortened item has already been listed and bytes holds its new length.
            code = "";
            // IsEntry shrinks bytes to end before the entry label. The shortened part is relisted
            // as data, since a partial instruction has no valid form.
            if (IsEntry())
            {
                //Entry
                if (IsUndef)
                {
                    opcode = "???";
                    operand = "";
                }
                else
                {
                    if (opcode.Equals("DBS")) { DB(); return false; }
                    else
                    {
                        // Only a zero run (DS) of more than one byte stays a DS count; cut-off
                        // code or data is listed as DB with hex values.
                        opcode = (opcode.Equals("DS") && bytes > 1) ? "DS" : "DB";
                        if (opcode.Equals("DB"))
                        {
                            operand = IntelHex2(Get1B(pc));
                            for (int i = 1; i < bytes; i++)
                            {
                                operand += "," + IntelHex2(Get1B(pc + i));
                            }
                        }
                        else operand = bytes.ToString();
                    }
                }
                // Lists the shortened item. IsEntry finds no entry label in it any more, since
                // bytes now ends where the first one was.
                AddList();
                return false;
            }

            if (IsCode)
            {
                // Data rows show five bytes each, up to WorkLine rows. Each row gets the label and
                // comments of its own address, and only the first row carries the opcode and
                // operand. Example: 12 bytes with WorkLine 2 give rows at pc and pc + 5.
                if ((opcode.Equals("DB") || opcode.Equals("DBS") || opcode.Equals("DS") || opcode.Equals("???")) && bytes > 0)
                {
                    for (int i = 0; i < bytes; i += 5)
                    {
                        if ((i / 5) >= WorkLine) break;

                        code = "";
                        int l = 0;
                        for (int j = 0; j < 5; j++)
                        {
                            if ((i + j) < bytes)
                            {
                                code += Hex2(Get1B(pc + i + j)) + " ";
                                l++;
                            }
                            else code += "   ";
                        }
                        label = (labelTable.ContainsKey(pc + i) && bytes > 0) ? labelTable[pc + i].Name : "";
                        comment = AddComment(pc + i);
                        AddText(pc + i, code, label, (i == 0) ? opcode : "", (i == 0) ? operand : "", comment, l);
                    }
                    return true;
                }

                if (opcode.Equals("DW"))
                {
                    // DW rows show three words (six bytes) each; l counts words here, not bytes.
                    for (int i = 0; i < bytes; i += 6)
                    {
                        if ((i / 6) >= WorkLine) break;

                        code = "";
                        int l = 0;
                        for (int j = 0; j < 3; j++)
                        {
                            if ((i + (j * 2)) < bytes)
                            {
                                code += Hex4(Get2B(pc + i + (j * 2))) + " ";
                                l++;
                            }
                            else code += "     ";
                        }
                        label = (labelTable.ContainsKey(pc + i) && bytes > 0) ? labelTable[pc + i].Name : "";
                        comment = AddComment(pc + i);
                        AddText(pc + i, code, label, (i == 0) ? opcode : "", (i == 0) ? operand : "", comment, l);
                    }
                    return true;
                }

                // Instruction hex: the opcode part, three spaces, then the rest. 3-byte DD/FD
                // forms show prefix, opcode and displacement separately. Other 3-byte forms show
                // the two trailing bytes in memory order as one group, so C3 00 01 shows as C3
                // 0001.
                switch (bytes)
                {
                    case 0: code = ""; break;
                    case 1: code = Hex2(Get1B(pc)); break;
                    case 2: code = Hex2(Get1B(pc)) + "   " + Hex2(Get1B(pc + 1)); break;
                    case 3:
                        if (Get1B(pc) == 0xdd || Get1B(pc) == 0xfd)
                            code = Hex2(Get1B(pc)) + "   " + Hex2(Get1B(pc + 1)) + " " + Hex2(Get1B(pc + 2));
                        else code = Hex2(Get1B(pc)) + "   " + Hex4(Get1B(pc + 1) * 0x100 + Get1B(pc + 2));
                        break;
                    // 4-byte DD/FD 36 and CB forms group the displacement with the last byte;
                    // other 4-byte forms show each byte separately.
                    case 4:
                        if (Get1B(pc + 1) == 0x36 || Get1B(pc + 1) == 0xcb)
                            code = Hex2(Get1B(pc)) + "   " + Hex2(Get1B(pc + 1)) + " " + Hex4(Get1B(pc + 2) * 0x100 + Get1B(pc + 3));
                        else
                            code = Hex2(Get1B(pc)) + "   " + Hex2(Get1B(pc + 1)) + " " + Hex2(Get1B(pc + 2)) + " " + Hex2(Get1B(pc + 3));
                        break;
                    default:
                        ListLineString();
                        break;
                }
            }

            // Labels and comments go only to items with bytes, so ORG and END lines, which share
            // an address with an item, do not show them a second time.
            label = (labelTable.ContainsKey(pc) && bytes > 0) ? labelTable[pc].Name : "";
            comment = (bytes > 0) ? AddComment(pc) : "";
            AddText(pc, code, label, opcode, operand, comment, bytes);

            return true;
        }

        //**********************************************************************

        private void ListLineString()
        {
            // Splits the hex of a long item into rows of five bytes, with opcode and operand on
            // the first row only.
            for (int i = 0; i < bytes; i += 5)
            {
                code = "";
                int l = 0;
                for (int j = 0; j < 5; j++)
                {
                    if ((i + j) < bytes)
                    {
                        code += Hex2(Get1B(pc + i + j)) + " ";
                        l++;
                    }
                    else code += "   ";
                }
                comment = AddComment(pc + i);
                AddText(pc + i, code, "", (i == 0) ? opcode : "", (i == 0) ? operand : "", comment, l);
            }
        }

        //**********************************************************************

        private void DB()
        {
            // GetWorks splits pc..pc+bytes into runs. A run of 1 is listed as one DB byte, and a
            // longer run is decoded as Shift-JIS and listed as DBS. pc advances over each run
            // here, so callers must not add bytes afterwards.
            var wks = DasmLib.GetWorks(Binary, pc - start, bytes, DasmLib.BinType.I8080A);

            foreach (var wk in wks)
            {
                if (wk == 1)
                {
                    //Normal
                    opcode = "DB";
                    operand = IntelHex2(Get1B(pc));
                    bytes = 1;
                    AddList();
                    pc++;
                }
                else
                {
                    //String
                    opcode = "DBS";
                    operand = Common.Encode.Bin2Str(Binary, pc - start, wk, Common.Encode.Encoding.SJIS);
                    bytes = wk;
                    // Uses single quotes unless the text begins or ends with one, and double
                    // quotes then. Example: It's becomes 'It's'.
                    string quo = (!operand.StartsWith("'") && !operand.EndsWith("'")) ? "'" : "\"";
                    operand = COLOR.xSTR.ToString() + quo + operand + quo + COLOR.xBAC;

                    // If an entry label cut the string, the inner DB has listed the shortened part
                    // and moved pc to the entry. The rest of this area is abandoned, and Dasm
                    // resumes at the entry address.
                    if (!AddList()) return;

                    pc += bytes;
                }
            }
        }

        //*******************************************************************************

        private bool IsEntry()
        {
            // Checks pc + 1 to pc + bytes - 1 for a label marked Entry, and the first hit sets
            // bytes to its offset. Example: bytes 3 at 0100H with an entry label at 0102H gives
            // bytes 2.
            for (int i = 1; i < this.bytes; i++)
            {
                if (labelTable.ContainsKey(pc + i) && labelTable[pc + i].Entry)
                {
                    bytes = i;
                    return true;
                }
            }
            return false;
        }

        private string GetSymbol(int addr)
        {
            // Reads the 16-bit value at addr. A chain name stored at addr takes precedence over a
            // label for the value.
            if (!IsLabel) return IntelHex4(Get2B(addr));

            if (chainLabel.ContainsKey(addr))
                return chainLabel[addr];

            return GetLabel(Get2B(addr));
        }

        //*******************************************************************************

        private string GetLabel(int addr)
        {
            if (!IsLabel) return IntelHex4(addr);

            // Wraps to 16 bits, so relative targets below 0 match an address: -1 becomes FFFFH.
            addr = (ushort)addr;

            if (labelTable.ContainsKey(addr))
            {
                string lbl = labelTable[addr].Name;
                // Stored names may end in a colon, which is dropped when the name is used as an
                // operand.
                lbl = lbl.EndsWith(":") ? lbl.Substring(0, lbl.Length - 1) : lbl;
                return COLOR.xLBL.ToString() + lbl + COLOR.xBAC;
            }
            else
            {
                // Creates an automatic label, L plus four hex digits (0x1A2B gives L1A2B). It is
                // marked Entry when it is the entry address, and Auto so the next Execute drops
                // and rebuilds it.
                var lbl = (IsLower ? "l" : "L") + Hex4(addr);
                labelTable.Add(addr, new DasmLib.Label(lbl, addr == entry, true));

                return COLOR.xLBL.ToString() + lbl + COLOR.xBAC;
            }
        }

        //*******************************************************************************

        private string IntelHex2(int val)
        {
            var str = Hex2(val);
            // Prefixes 0 when the first digit is a letter, so the value reads as a number: 0xC3
            // gives 0C3H, 0x3A gives 3AH.
            return ((str[0] > '9') ? "0" + str : str) + (IsLower ? "h" : "H");
        }

        private string IntelHex4(int val)
        {
            var str = Hex4(val);
            // Same rule on four digits: 0xF000 gives 0F000H.
            return ((str[0] > '9') ? "0" + str : str) + (IsLower ? "h" : "H");
        }

        private string Hex2(int val)
        {
            return val.ToString(IsLower ? "x2" : "X2");
        }

        private string Hex4(int val)
        {
            return val.ToString(IsLower ? "x4" : "X4");
        }

        //*******************************************************************************

        private int Get1B(int addr)
        {
            // addr is a program address, and the image begins at start.
            var a = addr - start;

            // Refuses reads outside the image and any read past pc that reaches the entry address,
            // so no item spans the entry. The thrown address lets Dasm list the bytes before it as
            // DB. Reading the entry byte as the first byte at pc is allowed.
            if (a < 0 || a >= Binary.Length || (addr > pc && addr == entry))
                throw new DasmLib.DasmException("Binary Type Incorrect", addr);

            return Binary[a];
        }

        private int Get2B(int addr)
        {
            // Little-endian, so bytes 34 12 give 1234H.
            return Get1B(addr) + Get1B(addr + 1) * 256;
        }

        //**********************************************************************

        private int GetZeroCount(int addr,out int cnt)
        {
            // Counts zero bytes from addr, stopping at an entry label, a work area, the first
            // nonzero byte, the image end or a refused read. The count is both returned and
            // written to cnt.
            cnt = 0;
            while (addr < (start + Binary.Length))
            {
                try
                {
                    if (labelTable.ContainsKey(addr) && labelTable[addr].Entry) break;
                    if (workTable.ContainsKey(addr)) break;
                    if (Get1B(addr++) != 0) break;
                    cnt++;
                }
                catch (DasmLib.DasmException)
                {
                    break;
                }
            }
            return cnt;
        }

        //*******************************************************************************

        private string GetReg(string r)
        {
            // Register text is colored as a directive and cased when the table is built, so
            // IsLower must be set before Execute.
            return COLOR.xDIR.ToString() + (IsLower ? r.ToLower() : r.ToUpper()) + COLOR.xBAC;
        }

        //**********************************************************************

        internal class Mnemonic
        {
            /// <summary>
            /// One table row. Opcode is the mnemonic and Operand the fixed text or template. Mode
            /// tells the decoder how to complete the operand, with bit 7 flagging an address in the
            /// Z80 table, and Bytes is the full instruction length.
            /// </summary>
            internal string Opcode;
            internal string Operand;
            internal int Mode;
            internal int Bytes;

            public Mnemonic(string opcode, string operand, int mode, int bytes)
            {
                Opcode = opcode;
                Operand = operand;
                Mode = mode;
                Bytes = bytes;
            }
        }
    }
}
