/*
 * Exercises the 6809 and 8080/Z80 assemblers, the Z80 linker and the object-file readers and
 * writers end to end. Each test feeds a source whose lines are joined with "|", then compares the
 * emitted bytes, addresses, labels or error entries with values worked out by hand. File-based
 * tests write their sources into a per-test temporary folder, because LIB, INCLUDE, MACLIB and
 * IMPORT resolve names against the main source's folder. xUnit builds a fresh instance for every
 * test, so each test gets its own empty folder, which Dispose deletes.
 */
using System;
using System.IO;
using System.Linq;
using AsmLibrary;
using Common;
using Xunit;

namespace Security.Tests
{
    public class AsmLibraryTests : IDisposable
    {
        /// <summary>
        /// The GUID suffix keeps folders from separate test instances apart, so leftover files from
        /// one test cannot satisfy another's include lookup.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "asmlib" + Guid.NewGuid().ToString("N"));

        public AsmLibraryTests() { Directory.CreateDirectory(dir); }
        public void Dispose() { Directory.Delete(dir, true); }

        /// <summary>
        /// Tokens must be separated by exactly one space; a doubled space or an empty string yields
        /// an empty token, which Convert.ToByte rejects.
        /// </summary>
        static byte[] H(string hex) => hex.Split(' ').Select(s => Convert.ToByte(s, 16)).ToArray();
        /// <summary>
        /// A leading space leaves the label field empty, so " NOP" is an instruction while "MSG
        /// FCC" defines the label MSG.
        /// </summary>
        static string[] L(string src) => src.Split('|');

        /// <summary>
        /// Object is returned even when the expected code is nonzero; tests that pass -2 only
        /// inspect ErrorInformation and ignore the bytes.
        /// </summary>
        static byte[] Asm(AsmLib a, string src, int rc = 0)
        {
            Assert.Equal(rc, a.Execute("T.ASM", L(src)));
            return a.Object;
        }

        /// <summary>
        /// The path returned is what Execute receives as the main file name, so relative include
        /// names resolve against this folder.
        /// </summary>
        string Put(string name, string src)
        {
            var path = Path.Combine(dir, name);
            File.WriteAllLines(path, L(src));
            return path;
        }

        [Fact]
        public void Assembles6809WithAddressesLabelsAndListing()
        {
            var a = new Asm09Lib();
            Assert.Equal(H("86 12 8E 10 0C A7 80 FC 20 00 20 F4 01 02 AB CD 41 42 00 00 3F"),
                Asm(a, " ORG $1000|START LDA #$12| LDX #DATA| STA ,X+| LDD $2000| BRA START|DATA FCB 1,2| FDB $ABCD| FCC /AB/| RMB 2| SWI| END START"));
            // The 21 bytes run from $1000 to $1014, so EndAddr here is the address of the last
            // byte (the SWI); EntryAddr comes from END START. DATA sits at $100C after 2+3+2+3+2
            // bytes, and BRA at $100A branches back with offset $1000-$100C = -12 = $F4.
            Assert.Equal(new[] { 0x1000, 0x1014, 0x1000 }, new[] { a.StartAddr, a.EndAddr, a.EntryAddr });
            Assert.Equal(0x1000, a.LabelInformation["START"]);
            Assert.Equal(0x100C, a.LabelInformation["DATA"]);
            Assert.Matches(@"^00002\s+1000\s+86\s+12\s+START\s+LDA\s+#\$12\s*$", a.GetUncoloredText(a.AssembleList[1].Value).Replace("\0", ""));
        }

        [Theory]
        [InlineData(" LDA $20", "96 20")]
        [InlineData(" LDA >$0020", "B6 00 20")]
        [InlineData(" LDD -200,Y", "EC A9 FF 38")]
        [InlineData(" LDA [$1234]", "A6 9F 12 34")]
        [InlineData(" PULS A,B,X,PC", "35 96")]
        [InlineData(" TFR X,Y", "1F 12")]
        [InlineData(" JSR [,X]", "AD 94")]
        public void Encodes6809AddressingModes(string src, string hex)
        {
            Assert.Equal(H(hex), Asm(new Asm09Lib(), src));
        }

        [Fact]
        public void ReportsErrorsAndLengthensBranches()
        {
            var a = new Asm09Lib();
            Asm(a, " ORG $1000| LDA #UNDEF| FOO 1", -2);
            Assert.Contains(a.ErrorInformation, e => e.Type == -2 && e.Code == 80 && e.Message == "使用されたラベルが未定義です。");
            Assert.Contains(a.ErrorInformation, e => e.Type == -2 && e.Code == 10 && e.SLine == 2);

            // The same Asm09Lib instance is reused, so this also checks that results from the
            // failed run above do not carry over. With 200 reserved bytes the target lies beyond a
            // short branch, so BRA becomes the three-byte long form with offset 200 = $00C8, and a
            // Type 0 entry with code 74 records the change.
            var far = Asm(a, " ORG $1000| BRA FAR| RMB 200|FAR RTS");
            Assert.Equal(H("16 00 C8"), far.Take(3));
            Assert.Contains(a.ErrorInformation, e => e.Type == 0 && e.Code == 74);
            // The converse: a long branch to the very next line fits the short form, so LBSR
            // shrinks to two bytes with offset 0.
            Assert.Equal(H("8D 00 39"), Asm(a, " LBSR X|X RTS"));
        }

        [Fact]
        public void BuildsOs9ModuleWithParityAndCrc()
        {
            // Asm09Lib(true) accepts the module directives MOD, FCS and EMOD; the default
            // constructor treats MOD as an ordinary word (see the colouring test's OS-9 flag).
            var m = Asm(new Asm09Lib(true), " MOD EEND,NAME,$11,$81,START,$100|NAME FCS /Hi/|START CLRB| OS9 $06| EMOD|EEND EQU *");
            Assert.Equal(H("87 CD 00 16 00 0D 11 81 3E 00 0F 01 00 48 E9 5F 10 3F 06 B9 8C 62"), m);
            // The header check requires the first nine bytes to XOR to $FF.
            Assert.Equal(0xFF, m.Take(9).Aggregate(0, (x, b) => x ^ b));
            // A 24-bit CRC with initial value $FFFFFF and polynomial $800063, run over the whole
            // module including its own three trailing CRC bytes.
            int crc = 0xFFFFFF;
            foreach (var b in m)
            {
                crc ^= b << 16;
                for (int i = 0; i < 8; i++) crc = (crc & 0x800000) != 0 ? (crc << 1) ^ 0x800063 : crc << 1;
            }
            // Running the CRC across its stored value must leave this fixed residue, so a wrong
            // CRC or any altered byte changes the result.
            Assert.Equal(0x800FE3, crc & 0xFFFFFF);
        }

        [Fact]
        public void Assembles6309OnlyIn6309Mode()
        {
            const string src = " LDW #$1234| TFM X+,Y+| OIM #1,$20";
            // The second constructor argument enables the 6309 instructions; without it LDW is an
            // unknown mnemonic, reported with code 10 as in the error test.
            Assert.Equal(H("10 86 12 34 11 38 12 01 01 20"), Asm(new Asm09Lib(false, true), src));
            var a = new Asm09Lib();
            Asm(a, src, -2);
            Assert.Contains(a.ErrorInformation, e => e.Code == 10);
        }

        [Fact]
        public void Assembles8080AndZ80()
        {
            var a = new Asm80Lib(false);
            Assert.Equal(H("3E 12 21 09 01 77 C3 00 01 01 02 CD AB"),
                Asm(a, " ORG 100H|START: MVI A,12H| LXI H,DATA| MOV M,A| JMP START|DATA: DB 1,2| DW 0ABCDH| END START"));
            Assert.Equal(0x100, a.EntryAddr);
            Assert.Equal(H("3E 12 DD 77 05 CB 00 DD CB 02 DE ED 57 08 ED 5E 10 FE 18 EC"),
                Asm(new Asm80Lib(), " ORG 100H|START: LD A,12H| LD (IX+5),A| RLC B| SET 3,(IX+2)| LD A,I| EX AF,AF'| IM 2| DJNZ $| JR START"));
            // Built with false, Asm80Lib accepts only 8080 mnemonics, so the Z80 form LD fails
            // with -2.
            Asm(a, " LD A,12H", -2);
        }

        [Fact]
        public void Converts8080SourceToZ80()
        {
            var src = L(" ORG 100H|START: MVI A,12H| LDAX B| PUSH PSW| JNZ START| RST 7| END START");
            // Comparison splits on blanks and rejoins, so the tests do not depend on how the
            // converter lays out fields with tabs or spaces.
            var z = new Asm80Lib().Convert80toZ(src);
            var text = string.Join("|", z.Select(s => string.Join(" ", s.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))));
            foreach (var s in new[] { "LD A,12H", "LD A,(BC)", "PUSH AF", "JP NZ,START", "RST 38H" }) Assert.Contains(s, text);
            // The converted Z80 source must assemble to exactly the bytes of the original 8080
            // source.
            Assert.Equal(Asm(new Asm80Lib(false), string.Join("|", src)), Asm(new Asm80Lib(), string.Join("|", z)));
            // A Z80 line that the 8080 analysis splits elsewhere keeps its own operand.
            Assert.Equal("LOOP DJNZ LOOP", string.Join(" ", new Asm80Lib().Convert80toZ(L("LOOP DJNZ LOOP"))[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)));
        }

        static byte[] Rel(string src)
        {
            var a = new Asm80Lib();
            Assert.Equal(0, a.Execute("M.ASM", L(src)));
            return a.Object;
        }

        [Fact]
        public void LinksRelocatableModules()
        {
            // Each module is assembled on its own with SUB1 left external; only Link resolves it.
            var m1 = Rel(" CSEG| PUBLIC MAIN| EXTRN SUB1|MAIN: LD HL,MSG| CALL SUB1| JP MAIN|MSG: DB 41H,0| END MAIN");
            var m2 = Rel(" CSEG| PUBLIC SUB1|SUB1: LD A,(HL)| RET");
            var l = new Asm80Lib();
            l.ClearLink();
            l.AddLink(m1);
            l.AddLink(m2);
            Assert.Equal(0, l.Link(out var bin, 0x4000));
            Assert.Equal(H("21 09 40 CD 0B 40 C3 00 40 41 00 7E C9"), bin);
            // MAIN holds 3+3+3 bytes, so MSG lands at $4009 and m2's SUB1 at $400B; the 13 linked
            // bytes end just before $400D.
            Assert.Equal(new[] { 0x4000, 0x400D }, new[] { l.StartAddr, l.EndAddr });

            // A constant on the left of an external is kept.
            l.ClearLink();
            // The single 3-byte instruction puts SUB1 at $4003, and 3+$4003 = $4006 is the
            // expected operand.
            l.AddLink(Rel(" CSEG| EXTRN SUB1| LD HL,3+SUB1"));
            l.AddLink(m2);
            Assert.Equal(0, l.Link(out bin, 0x4000));
            Assert.Equal(H("21 06 40 7E C9"), bin);

            l.ClearLink();
            l.AddLink(m1);
            // Without m2, SUB1 has no definition and Link reports -2.
            Assert.Equal(-2, l.Link(out bin, 0x4000));
        }

        [Fact]
        public void IncludesFilesIn6809()
        {
            Put("inc09.asm", "V EQU 5");
            var main = Put("main09.asm", " ORG $1000| LIB inc09.asm| LDA #V");
            var a = new Asm09Lib();
            Assert.Equal(0, a.Execute(main, File.ReadAllLines(main)));
            Assert.Equal(H("86 05"), a.Object);
            Assert.Equal(5, a.LabelInformation["V"]);
            Assert.Contains("V EQU 5", a.GetIncludedSource(main, dir, false, false));
            // The expected names are upper-cased and sorted, so the comparison ignores the order
            // in which files were read.
            Assert.Equal(new[] { "INC09.ASM", "MAIN09.ASM" }, a.GetFileNames(main).Select(Path.GetFileName).OrderBy(s => s));

            // A missing LIB file fails the run with code 68 rather than being skipped.
            Assert.Equal(-2, a.Execute(main, L(" LIB none.asm")));
            Assert.Contains(a.ErrorInformation, e => e.Code == 68);

            // IMPORT assembles the file in the importer's 6309 mode and takes its labels.
            Put("imp09.asm", " ORG $2000|ENT LDE #1");
            var imp = Put("imp.asm", " IMPORT imp09.asm| LDX #ENT");
            a = new Asm09Lib(false, true);
            Assert.Equal(0, a.Execute(imp, File.ReadAllLines(imp)));
            Assert.Equal(H("8E 20 00"), a.Object);
        }

        [Fact]
        public void IncludesFilesIn80()
        {
            // MACLIB is given "defs" without an extension, so finding DEFS.LIB exercises the
            // default .lib extension.
            Put("DEFS.LIB", "ADDIT MACRO N| ADD A,N| ENDM");
            Put("inc80.asm", "V EQU 5");
            var main = Put("main80.asm", " MACLIB defs| INCLUDE inc80.asm| ADDIT V");
            var a = new Asm80Lib();
            Assert.Equal(0, a.Execute(main, File.ReadAllLines(main)));
            Assert.Equal(H("C6 05"), a.Object);
            // The MACLIB file (default extension .lib) is listed and merged like an INCLUDE file.
            var merged = a.GetIncludedSource(main, dir, false, false);
            Assert.Contains("V EQU 5", merged);
            Assert.Contains("ADDIT MACRO N", merged);
            Assert.Equal(new[] { "DEFS.LIB", "INC80.ASM", "MAIN80.ASM" }, a.GetFileNames(main).Select(Path.GetFileName).OrderBy(s => s));
        }

        [Fact]
        public void LibPathInsideTheSourceFolderStillFindsFilesNextToTheSource()
        {
            Put("X.ASM", "V EQU 5");
            var m09 = Put("m09.asm", " LIB X.ASM| FCB V");
            var m80 = Put("m80.asm", " INCLUDE X.ASM| DB V");
            foreach (AsmLib a in new AsmLib[] { new Asm09Lib(), new Asm80Lib() })
            {
                // The lib subfolder is never created, so both assemblers must fall back to the
                // source's own folder to find X.ASM.
                a.LibPath = Path.Combine(dir, "lib");
                var main = a is Asm09Lib ? m09 : m80;
                Assert.Equal(0, a.Execute(main, File.ReadAllLines(main)));
                Assert.Equal(H("05"), a.Object);
            }
        }

        [Fact]
        public void Z80RelativeBranchesReachAbove8000H()
        {
            // From ORG 8000H, JR at $8002 reaches START with $8000-$8004 = -4 = $FC, and DJNZ at
            // $8004 with -6 = $FA.
            Assert.Equal(H("3E 01 18 FC 10 FA"), Asm(new Asm80Lib(), " ORG 8000H|START: LD A,1| JR START| DJNZ START| END START"));
            // Across 8000H as well.
            Assert.Equal(H("18 00 18 FC"), Asm(new Asm80Lib(), " ORG 7FFEH|START: JR NEXT|NEXT: JR START"));
            // GOTO picks JR there as below 8000H.
            Assert.Equal(H("00 18 FD"), Asm(new Asm80Lib(), " ORG 8000H|START: NOP| GOTO START"));
        }

        [Fact]
        public void EntryAddressAbove8000IsUnsignedInIntelHex()
        {
            var a = new Asm09Lib();
            // END START sets an entry at $C000, whose top bit would make it negative if read as a
            // signed 16-bit value.
            Asm(a, " ORG $C000|START LDA #1| BRA START| END START");
            Assert.Equal(0xC000, a.EntryAddr);
            var h = Path.Combine(dir, "c000.hex");
            FileUtility.WriteIntelHex(h, a.Object, a.StartAddr, a.EntryAddr);
            // A type 05 record holding 0000C000; the checksum is $100 minus (04+05+C0 = $C9), that
            // is $37.
            Assert.Contains(":040000050000C00037", File.ReadAllLines(h));
        }

        [Fact]
        public void LinkAddsTheStartAddressToTheWholeWord()
        {
            // DATA is the program-relative word 00FCH; linked at 4020H it becomes 411CH.
            var m = Rel(" CSEG|MAIN: LD HL,DATA| DS 0F9H|DATA: DB 0| END MAIN");
            var l = new Asm80Lib();
            l.ClearLink();
            l.AddLink(m);
            Assert.Equal(0, l.Link(out var bin, 0x4020));
            Assert.Equal(H("21 1C 41"), bin.Take(3));
        }

        [Fact]
        public void ProcsAreKeptWithRemoveUnusedOff()
        {
            // With RemoveUnused off, a PROC that nothing calls is still emitted.
            Assert.Equal(H("39"), Asm(new Asm09Lib { RemoveUnused = false }, "SUB PROC| RTS| ENDP"));
            Assert.Equal(H("C9"), Asm(new Asm80Lib { RemoveUnused = false }, "SUB: PROC| RET| ENDP"));
        }

        [Fact]
        public void ForcedShortPcrOffsetToAForwardLabelWithoutOptimize()
        {
            Assert.Equal(H("30 8C 00 12"), Asm(new Asm09Lib { IsOptimize = false }, " ORG $1000| LEAX <FWD,PCR|FWD NOP"));
        }

        [Fact]
        public void EvaluatesExpressions()
        {
            var a = new Asm09Lib();
            // $10+2*3 is 16+6 = 22 and binary %101 is 5; the Z80 lines below use the H and B
            // suffixes for the same values.
            Assert.Equal(new[] { 22, 5 }, new[] { a.Calc32("$10+2*3"), a.Calc32("%101") });
            var z = new Asm80Lib();
            Assert.Equal(new[] { 22, 5 }, new[] { z.Calc32("10H+2*3"), z.Calc32("101B") });
        }

        [Fact]
        public void ExpandsMacrosAndStructures()
        {
            // &N substitutes the macro argument into the operand, giving ADDA #3.
            Assert.Equal(H("8B 03"), Asm(new Asm09Lib(), "ADDIT MACRO N| ADDA #&N| ENDM| ADDIT 3"));
            // A macro called from another takes its own argument for a shared parameter name.
            Assert.Equal(H("8B 02"), Asm(new Asm09Lib(), "INNER MACRO N| ADDA #&N| ENDM|OUTER MACRO N| INNER 2| ENDM| OUTER 1"));
            Assert.Equal(H("02"), Asm(new Asm80Lib(), "INNER MACRO N| DB N| ENDM|OUTER MACRO N| INNER 2| ENDM| OUTER 1"));
            // $IF A=5 becomes a compare with 5 and a branch of one byte over the body, so CLRB
            // runs only when A equals 5.
            Assert.Equal(H("81 05 26 01 5F"), Asm(new Asm09Lib(), " $IF A=5| CLRB| $ENDIF"));
            // A 16-bit register pushed for the comparison is popped whole (,S++), D as well as X.
            Assert.Equal(H("34 06 AC E1 26 01 5F"), Asm(new Asm09Lib(), " $IF X=D| CLRB| $ENDIF"));
        }

        [Fact]
        public void CallbackCancelsBothAssemblers()
        {
            foreach (AsmLib a in new AsmLib[] { new Asm09Lib(), new Asm80Lib() })
            {
                a.EnableCallBack = true;
                // Returning false from the callback stops assembly, and both assemblers must
                // report it as a Type -2 error.
                a.SendMessage = s => false;
                Asm(a, " NOP", -2);
                Assert.Contains(a.ErrorInformation, e => e.Type == -2 && e.Message == "中途パスで打ち切りました。");
            }
        }

        [Fact]
        public void ReadsSjisSource()
        {
            var file = Path.Combine(dir, "sj.asm");
            // Writing with SJIS must produce the two-byte Shift JIS code for the kana between the
            // FCC delimiters.
            FileUtility.WriteText(file, new[] { " FCC /あ/ * 漢字" }, Encode.Encoding.SJIS);
            Assert.Equal(H("20 46 43 43 20 2F 82 A0 2F"), File.ReadAllBytes(file).Take(9));
            // Half-width katakana in Shift JIS, which EUC-JP reads only in part.
            Assert.Equal(Encode.Encoding.SJIS, Encode.DetectEncoding(H("B1 B2 B3")));
            var text = FileUtility.ReadTextEncode(file, out var enc);
            Assert.Equal(Encode.Encoding.SJIS, enc);
            Assert.Equal(H("82 A0"), Asm(new Asm09Lib(), text[0]));
        }

        [Fact]
        public void WritesAndReadsSRecordsAndIntelHex()
        {
            // Forty bytes of i*7, wrapped to a byte, so the records span more than one line of
            // data and the values are not all equal.
            var img = Enumerable.Range(0, 40).Select(i => (byte)(i * 7)).ToArray();
            string s = Path.Combine(dir, "o.s"), h = Path.Combine(dir, "o.hex");
            FileUtility.WriteMotorolaS(s, img, 0x1234, 0x1240, "PROG");
            FileUtility.WriteIntelHex(h, img, 0x1234, 0x1240);
            Assert.Equal(img, FileUtility.ReadMotorolaS(s, out var start, out var entry, out var name));
            Assert.Equal(new object[] { 0x1234, 0x1240, "PROG" }, new object[] { start, entry, name });
            Assert.Equal(img, FileUtility.ReadIntelHex(h, out start, out entry));
            Assert.Equal(new[] { 0x1234, 0x1240 }, new[] { start, entry });
            // Each reader must reject a file in the other format with a FormatException rather
            // than return bytes from it.
            Assert.ThrowsAny<FormatException>(() => FileUtility.ReadMotorolaS(h, out start, out entry, out name));
            Assert.ThrowsAny<FormatException>(() => FileUtility.ReadIntelHex(s, out start, out entry));
        }
    }
}
