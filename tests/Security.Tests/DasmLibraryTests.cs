/*
 * Drives DasmLib directly, as frmMain does, and compares the listing it produces with expected
 * lines. Each test fills the label, work and comment dictionaries and the title, then calls Run.
 * Run passes them to Execute by ref and returns GetText split into lines with markers and extra
 * spaces removed. Execute also fills these dictionaries itself, with automatic labels and areas,
 * so a later Run in the same test sees what the earlier one left. This is why some tests clear
 * them between runs. xUnit builds a new instance for each test, so every test starts with empty
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using DasmLibrary;
using Xunit;

namespace Security.Tests
{
    public class DasmLibraryTests
    {
        /// <summary>
        /// Code columns, lower case and undefined-opcode marks start off, so expected lines hold
        /// only label, mnemonic and operand.
        /// </summary>
        readonly DasmLib dasm = new DasmLib { IsCode = false, IsLower = false, IsUndef = false };
        Dictionary<int, DasmLib.Label> label = new Dictionary<int, DasmLib.Label>();
        Dictionary<int, DasmLib.Work> work = new Dictionary<int, DasmLib.Work>();
        Dictionary<int, DasmLib.Comment> comment = new Dictionary<int, DasmLib.Comment>();
        string[] title = new string[0];
        /// <summary>
        /// Passed by ref to Execute, which can replace them; ReadsRelFileWithChainExternal reads
        /// them back.
        /// </summary>
        int start, entry;

        // frmMain sets the colours before every run, which builds the marker table.
        static DasmLibraryTests() { COLOR.ADR = Color.Sienna; }

        // Packs '0'/'1' text (spaces ignored) into bytes, most significant bit first, as in a .rel file.
        static byte[] Bits(string bits)
        {
            bits = bits.Replace(" ", "");
            // Pads with zeros up to a whole byte: "101" has length 3, (3+7)/8*8 = 8, so it becomes
            // "10100000", giving 0xA0.
            bits = bits.PadRight((bits.Length + 7) / 8 * 8, '0');
            return Enumerable.Range(0, bits.Length / 8).Select(i => Convert.ToByte(bits.Substring(i * 8, 8), 2)).ToArray();
        }

        // Drives the library as frmMain.DisAssemble does; returns GetText() lines without colour markers.
        string[] Run(DasmLib.BinType type, byte[] bin, int org, int? ent = null)
        {
            start = org;
            entry = ent ?? org;
            // The dictionaries are passed by ref, so Execute can change the fields, and the next
            // Run sees those changes.
            dasm.Execute(type, bin, ref start, ref entry, ref label, ref work, ref comment, title);
            // Strips NUL and the 0x10–0x1F control characters, then collapses space runs, so
            // "L1000   LDA #$41" compares as "L1000 LDA #$41".
            return dasm.GetText().Split(new[] { "\r\n" }, StringSplitOptions.None)
                .Select(l => Regex.Replace(Regex.Replace(l, "[\x00\x10-\x1F]", ""), " +", " ").Trim()).ToArray();
        }

        /// <summary>
        /// Takes space-separated hex pairs, e.g. "86 41 39".
        /// </summary>
        string[] Run(DasmLib.BinType type, string hex, int org, int? ent = null) =>
            Run(type, hex.Split(' ').Select(h => Convert.ToByte(h, 16)).ToArray(), org, ent);

        [Fact]
        public void Disassembles6809WithIndexedAndRelativeModes()
        {
            Assert.Equal(new[] { "ORG $1000", "L1000 LDX #$1000", "LDA ,X+", "JSR >L1000", "BNE L1000", "LDY #$1234",
                    "LEAX >L1012,PCR", "L1012 RTS", "END L1000" },
                Run(DasmLib.BinType.M6809, "8E 10 00 A6 80 BD 10 00 26 F6 10 8E 12 34 30 8D 00 00 39", 0x1000));
            // The instructions before the RTS take 3+2+3+2+4+4 = 18 bytes, so it sits at $1000+$12
            // = $1012. DasmList index 7 matches the eighth listing line.
            var rts = dasm.DasmList[7];
            Assert.Equal((0x1012, 1), (rts.Address, rts.Bytes));
            // The BNE at $1008 has offset $F6 (-10) from $100A, so it lands on $1000. The LEAX
            // offset 0 from $1012 targets the RTS, which gets a label but is not the entry.
            Assert.True(label[0x1000].Entry && label[0x1000].Auto && !label[0x1012].Entry);
        }

        [Fact]
        public void Decodes6309OpcodesOnlyWhenEnabled()
        {
            // With the 6309 switch on, CD takes a four-byte immediate operand and 11 38 is one
            // instruction.
            dasm.Is6309 = true;
            Assert.Equal(new[] { "ORG $2000", "L2000 LDQ #$01020304", "TFM X+,Y+", "RTS", "END L2000" },
                Run(DasmLib.BinType.M6809, "CD 01 02 03 04 11 38 12 39", 0x2000));
            // Register-pair form: the postbyte $12 is listed as X,Y.
            Assert.Equal(new[] { "ORG $2000", "L2000 ADDR X,Y", "RTS", "END L2000" }, Run(DasmLib.BinType.M6809, "10 30 12 39", 0x2000));
            dasm.Is6309 = false;
            // Without 6309 decoding, CD, 11 and 38 become single FCB bytes. Then 03 04 decodes as
            // COM direct $04, which lies outside the image and so gets an EQU label.
            Assert.Equal(new[] { "ORG $2000", "L0004 EQU $0004", "L2000 FCB $CD", "FCB $01", "FCB $02", "COM <L0004",
                    "FCB $11", "FCB $38", "NOP", "RTS", "END L2000" },
                Run(DasmLib.BinType.M6809, "CD 01 02 03 04 11 38 12 39", 0x2000));
        }

        [Fact]
        public void ListsOs9Module()
        {
            // The header bytes appear as MOD fields: size $0016, name offset, $11, $81, exec
            // offset and storage 01 00 = 256. C2 ends the name, and the trailing three bytes fall
            // under EMOD.
            Assert.Equal(new[] { "ORG $0000", "MOD $0016,L000D,$11,$81,L000F,256", "RMB 256", "L000D FCS /AB/",
                    "L000F OS9 $06", "RTS", "EMOD", "END L000F" },
                Run(DasmLib.BinType.OS9, "87 CD 00 16 00 0D 11 81 00 00 0F 01 00 41 C2 10 3F 06 39 AA BB CC", 0));
            // The run itself records the module name as a two-byte String area.
            Assert.Equal(((int)DasmLib.DataType.String, 2), (work[0x0D].Type, work[0x0D].Bytes));
            // A direct-page label at a code address is defined once, by its EQU.
            label.Clear();
            work.Clear();
            // LDA <$0F points at the exec address $000F, so L000F is defined only by EQU and the
            // OS9 line carries no label.
            Assert.Equal(new[] { "ORG $0000", "L000F EQU $000F", "MOD $0018,L000D,$11,$81,L000F,256", "RMB 256", "L000D FCS /AB/",
                    "OS9 $06", "LDA <L000F", "RTS", "EMOD", "END L000F" },
                Run(DasmLib.BinType.OS9, "87 CD 00 18 00 0D 11 81 00 00 0F 01 00 41 C2 10 3F 06 96 0F 39 AA BB CC", 0));
        }

        [Fact]
        public void FcsEndingInALeadByteIsListedAsFcs()
        {
            // 'i' | 80H and 'o' | 80H are Shift JIS lead bytes; Mono decodes a lone one as two characters.
            Assert.Contains("L000D FCS /Hi/",
                Run(DasmLib.BinType.OS9, "87 CD 00 16 00 0D 11 81 3E 00 0F 01 00 48 E9 5F 10 3F 06 B9 8C 62", 0));
            label.Clear();
            work.Clear();
            // A manual String area of five bytes: 48 65 6C 6C EF, where EF ends the FCS text.
            work[0x100] = new DasmLib.Work((int)DasmLib.DataType.String, 5);
            Assert.Contains("L0100 FCS /Hello/", Run(DasmLib.BinType.M6809, "48 65 6C 6C EF 39", 0x100));
        }

        [Fact]
        public void Disassembles8080AndZ80FromSameBytes()
        {
            // Identical bytes listed in 8080 syntax, with hex suffix H.
            Assert.Equal(new[] { "ORG 0100H", "L0100 MVI A,41H", "JMP L0100", "RET", "END L0100" },
                Run(DasmLib.BinType.I8080A, "3E 41 C3 00 01 C9", 0x100));
            // Same bytes again with Z80 mnemonics.
            Assert.Equal(new[] { "ORG 0100H", "L0100 LD A,41H", "JP L0100", "RET", "END L0100" },
                Run(DasmLib.BinType.Z80A, "3E 41 C3 00 01 C9", 0x100));
        }

        [Fact]
        public void DecodesZ80PrefixedAndEdForms()
        {
            // DJNZ at $010B has offset $F5 (-11) from $010D, so it targets $0102. That is inside
            // LD IX,1234H, so the label comes as an EQU and not on a line.
            Assert.Equal(new[] { "ORG 0100H", "L0102 EQU 0102H", "L0100 LD IX,1234H", "LD A,(IX+05H)", "BIT 0,A", "SET 0,A",
                    "DJNZ L0102", "LDIR", "RET", "END L0100" },
                Run(DasmLib.BinType.Z80A, "DD 21 34 12 DD 7E 05 CB 47 CB C7 10 F5 ED B0 C9", 0x100));
            // IN r,(C) / OUT (C),r take no operand bytes; RETI/RETN are whole mnemonics.
            Assert.Equal(new[] { "ORG 0100H", "L0100 IN A,(C)", "RET", "RETI", "RETN", "OUT (C),A", "END L0100" },
                Run(DasmLib.BinType.Z80A, "ED 78 C9 ED 4D ED 45 ED 79", 0x100));
            // The DD and FD prefixes replace HL with IX or IY in both operands.
            Assert.Equal(new[] { "ORG 0100H", "L0100 ADD IX,IX", "ADD IY,IY", "END L0100" }, Run(DasmLib.BinType.Z80A, "DD 29 FD 29", 0x100));
        }

        [Fact]
        public void ReadsRelFileWithChainExternal()
        {
            // Program name "T", location counter P:0100, MVI A,41H / CALL <chain> (program-relative word) / RET,
            // chain external PRINT at P:0103, end program P:0100.
            var rel = Bits("1 00 0010 001 01010100  1 00 1011 01 00000000 00000001  0 00111110 0 01000001 0 11001101"
                + " 1 01 00000000 00000000  0 11001001  1 00 0110 01 00000011 00000001 101 01010000 01010010 01001001"
                + " 01001110 01010100  1 00 1110 01 00000000 00000001");
            Assert.Equal(new[] { "* Program name : T", "* Loading location counter : 0100(P)", "MVI A,41H", "CALL PRINT ;CSEG",
                    "RET", "* Chain external : PRINT = 0103(P)", "EXT PRINT", "* End program : 0100(P)" },
                Run(DasmLib.BinType.I8080R, rel, 0));
            // The rel file sets start and entry to $0100 even though Run passed 0.
            Assert.Equal((0x100, 0x100), (start, entry));
            // The CALL operand stays zero in the loaded bytes; the listing shows the external's
            // name instead.
            Assert.Equal(new byte[] { 0x3E, 0x41, 0xCD, 0, 0, 0xC9 }, dasm.Code);
            // The same rel file read as Z80R gives Z80 mnemonics.
            Assert.Contains("LD A,41H", Run(DasmLib.BinType.Z80R, rel, 0));
        }

        [Fact]
        public void WorkAreasGiveDataDirectives()
        {
            work[0x100] = new DasmLib.Work((int)DasmLib.DataType.Byte, 2);
            work[0x102] = new DasmLib.Work((int)DasmLib.DataType.Word, 2);
            work[0x104] = new DasmLib.Work((int)DasmLib.DataType.Zero, 2);
            work[0x106] = new DasmLib.Work((int)DasmLib.DataType.String, 6);
            work[0x10C] = new DasmLib.Work((int)DasmLib.DataType.String, 2);
            // FDB is big-endian ($0304). The six-byte String area ends in $0D, which is split into
            // FCB. C2 has its top bit set, so its area is listed as FCS.
            Assert.Equal(new[] { "ORG $0100", "L0100 FCB $01,$02", "FDB $0304", "RMB 2", "FCC /HELLO/", "FCB $0D", "FCS /AB/",
                    "RTS", "END L0100" },
                Run(DasmLib.BinType.M6809, "01 02 03 04 00 00 48 45 4C 4C 4F 0D 41 C2 39", 0x100));
            work.Remove(0x10C);
            work[0x200] = new DasmLib.Work((int)DasmLib.DataType.String, 4);
            // The text holds '/', so quotes delimit it instead.
            Assert.Contains("L0200 FCC 'A/BC'", Run(DasmLib.BinType.M6809, "41 2F 42 43 39", 0x200));
            work.Remove(0x200);
            // The 0x106 area still spans "HELLO$", so DB keeps the '$', and DW is little-endian
            // (0403H).
            Assert.Equal(new[] { "ORG 0100H", "L0100 DB 01H,02H", "DW 0403H", "DS 2", "DB 'HELLO$'", "RET", "END L0100" },
                Run(DasmLib.BinType.I8080A, "01 02 03 04 00 00 48 45 4C 4C 4F 24 C9", 0x100));
        }

        [Fact]
        public void ZeroRunsBecomeAutomaticSpaceDroppedOnRerun()
        {
            // Four zero bytes after NOP become RMB 4 without any work entry being set.
            Assert.Equal(new[] { "ORG $0100", "L0100 NOP", "RMB 4", "RTS", "END L0100" },
                Run(DasmLib.BinType.M6809, "12 00 00 00 00 39", 0x100));
            // That area is stored as an automatic Zero entry at $0101.
            Assert.True(work[0x101].Auto && work[0x101].Type == (int)DasmLib.DataType.Zero && work[0x101].Bytes == 4);
            Assert.Contains("L0100 DS 4", Run(DasmLib.BinType.I8080A, "00 00 00 00 C9", 0x100));
            // Raising the threshold to five keeps a run of four zeros as code.
            dasm.AutoWorkCount = 5;
            // 00 00 decodes as NEG direct $00, twice, with $0000 given an EQU label.
            Assert.Equal(new[] { "ORG $0100", "L0000 EQU $0000", "L0100 NOP", "NEG <L0000", "NEG <L0000", "RTS", "END L0100" },
                Run(DasmLib.BinType.M6809, "12 00 00 00 00 39", 0x100));
            // The automatic areas left by the earlier runs are gone as well.
            Assert.Empty(work);
        }

        [Fact]
        public void LabelsUserKeptOrOff()
        {
            // A user label at the entry; the run keeps its name and keeps it manual.
            label[0x1000] = new DasmLib.Label("START", true, false);
            Assert.Equal(new[] { "ORG $1000", "START BRA START", "END START" }, Run(DasmLib.BinType.M6809, "20 FE", 0x1000));
            Assert.False(label[0x1000].Auto);
            // With labels off, targets print as numbers: LEAX at $9000 reaches $9004, and BNE
            // offset $FA from $9006 returns to $9000.
            dasm.IsLabel = false;
            Assert.Equal(new[] { "ORG $9000", "LEAX >$9004,PCR", "BNE $9000", "END $9000" },
                Run(DasmLib.BinType.M6809, "30 8D 00 00 26 FA", 0x9000));
            Assert.Equal(new[] { "ORG 0100H", "JMP 0100H", "END 0100H" }, Run(DasmLib.BinType.I8080A, "C3 00 01", 0x100));
            Assert.Equal(new[] { "ORG 0100H", "JP 0100H", "END 0100H" }, Run(DasmLib.BinType.Z80A, "C3 00 01", 0x100));
        }

        [Fact]
        public void CommentsTitlesAndOutputSwitches()
        {
            // "return" goes beside the code at $1002; the line comment goes on its own line above
            // it.
            comment[0x1002] = new DasmLib.Comment("return", new[] { "line comment" });
            // Title lines get '*' added unless they already start with one, so "*Second" is not
            // doubled.
            title = new[] { "Title", "*Second" };
            Assert.Equal(new[] { "*Title", "*Second", "ORG $1000", "L1000 LDA #$41", "*line comment", "RTS return", "END L1000" },
                Run(DasmLib.BinType.M6809, "86 41 39", 0x1000));
            dasm.IsCode = true;
            dasm.IsLower = true;
            // Code mode prefixes addresses and bytes, titles show 0000, and 8080 code comments use
            // ';'.
            Assert.Equal(new[] { "0000 *Title", "0000 *Second", "1000 org 1000h", "1000 3e 41 l1000 mvi a,41h", "1002 *line comment",
                    "1002 c9 ret ;return", "1002 end l1000" },
                Run(DasmLib.BinType.I8080A, "3E 41 C9", 0x1000));
            // With comments off, title and comments vanish even though the dictionaries still hold
            // them.
            dasm.IsCode = dasm.IsLower = dasm.IsComment = false;
            Assert.Equal(new[] { "ORG $1000", "L1000 LDA #$41", "RTS", "END L1000" }, Run(DasmLib.BinType.M6809, "86 41 39", 0x1000));
        }

        [Fact]
        public void CutOffInstructionOrEntryGivesData()
        {
            // BD needs two operand bytes but only the image end follows, so it is listed as FCB.
            Assert.Equal(new[] { "ORG $0100", "L0100 NOP", "FCB $BD", "END L0100" }, Run(DasmLib.BinType.M6809, "12 BD", 0x100));
            Assert.Equal(new[] { "ORG 0100H", "L0100 NOP", "DB 0C3H", "END L0100" }, Run(DasmLib.BinType.I8080A, "00 C3", 0x100));
            Assert.Equal(new[] { "ORG 0100H", "L0100 NOP", "DB 0C3H", "END L0100" }, Run(DasmLib.BinType.Z80A, "00 C3", 0x100));
            // Two or more bytes are listed as bytes too (RMB/DS would reserve zeros), at the end or before an entry label.
            Assert.Equal(new[] { "ORG $1000", "L1000 NOP", "FCB $BD,$10", "END L1000" }, Run(DasmLib.BinType.M6809, "12 BD 10", 0x1000));
            Assert.Equal(new[] { "ORG 0100H", "L0100 NOP", "DB 0C3H,00H", "END L0100" }, Run(DasmLib.BinType.I8080A, "00 C3 00", 0x100));
            // 8E 10 would take the 39 at the entry label E as its third byte, so both bytes are
            // listed as data.
            label[0x1003] = new DasmLib.Label("E", true, false);
            Assert.Equal(new[] { "ORG $1000", "L1000 NOP", "FCB $8E,$10", "E RTS", "END L1000" },
                Run(DasmLib.BinType.M6809, "12 8E 10 39", 0x1000));
            label.Clear();
            // LXI B would swallow the RET at E, so 01 00 is listed as DB.
            label[0x103] = new DasmLib.Label("E", true, false);
            Assert.Equal(new[] { "ORG 0100H", "L0100 NOP", "DB 01H,00H", "E RET", "END L0100" },
                Run(DasmLib.BinType.I8080A, "00 01 00 C9", 0x100));
            label.Clear();
            // An instruction never runs over the entry point.
            Assert.Equal(new[] { "ORG $1000", "FCB $86", "L1001 COMA", "END L1001" }, Run(DasmLib.BinType.M6809, "86 43", 0x1000, 0x1001));
            dasm.IsUndef = true;
            // With undefined marks on, the cut-off byte at index 2 prints as "???".
            Assert.Equal("???", Run(DasmLib.BinType.M6809, "12 BD", 0x100)[2]);
        }
    }
}
