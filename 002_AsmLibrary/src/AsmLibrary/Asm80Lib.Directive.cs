/*
 * Handles one source line of an 8080/Z80 assembly pass. BinaryGenerate dispatches on the opcode
 * either to a directive handler (ORG, EQU/SET, segments, PUBLIC/EXTRN, DB/DW/DS, GOTO, CPU switch,
 * structured-block counters) or to the instruction encoder for the current CPU mode. It returns a
 * map from address to emitted Binary. Every byte goes through Output1Byte, which writes at PC and
 * advances it, so the output helpers must be called in byte order. LabelTable, PubLabel, ExtLabel,
 * DupLabel, Seg and PC are shared state; IsContinue is set whenever a label is added or its
 * address moves. WriteAsmList then formats the line and its bytes into AsmList under LKey, and
 * IncludeSource feeds INCLUDE/MACLIB files back through _Pass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using Common;

namespace AsmLibrary
{
    public partial class Asm80Lib : AsmLib
    {

        /// <summary>
        /// Returns true only when the line is an INCLUDE or MACLIB that was read and processed. It
        /// returns false for every other line, for a line that is not being assembled, and when the
        /// count limit or a file error is hit.
        /// </summary>
        private bool IncludeSource()
        {
            if (!IsAssemble ||
                !(IsOpcode("INCLUDE") ||  IsOpcode("MACLIB"))) return false ;

            // CntLib is incremented before the comparison, so the call that brings it to 256 is
            // the first one reported; nothing is read for that line.
            if (++CntLib > 255)
            {
                AddErrorInfo(ERROR, ファイル処理不正, AsmMsg.NestingOverflowInLib);
                return false;
            }
            try
            {
                // Trim strips any run of double or single quotes from both ends, so "MYLIB" and
                // 'MYLIB' both become MYLIB.
                string FILE = Operand.ToString().Trim(new char[] { '"', '\'' });
                // Only MACLIB gets a default extension: MACLIB Z80 looks for Z80.lib, while
                // INCLUDE Z80 uses the name as written.
                if (Path.GetExtension(FILE).Equals("") && IsOpcode("MACLIB"))
                {
                    FILE += ".lib";
                }
                FILE = FileUtility.GetFilePath(FILE, LibPath);
                Encode.Encoding encode;
                string[] stext = FileUtility.ReadTextEncode(FILE, out encode);
                // The file is split into logical lines and passed to _Pass, so its lines are
                // processed within the current pass, sharing PC, segment and label state with the
                // including file.
                AsmText[] asmText = SplitLogicalLine(GetAsmText(FILE, stext));
                _Pass(asmText);
            }
            catch(Exception e)
            {
                // Any exception here, such as a file that cannot be found or read, is reported and
                // marks the run fatal.
                AddErrorInfo(ERROR, ファイル処理不正, e.Message );
                IsFatal = true ;
                return false ;
            }
            return true;
        }
        /// <summary>
        /// Returns the bytes produced by the current line, keyed by address. Directives that emit
        /// nothing return an empty map, though they may still change PC, labels or segment state.
        /// </summary>
        private Dictionary<int, Binary> BinaryGenerate()
        {
            Dictionary<int, Binary> bin = new Dictionary<int, Binary>();
            // Lines skipped by conditional assembly, or lines with only a label or comment,
            // produce no bytes and are not checked against the mnemonic set.
            if (!IsAssemble || Opcode.Equals("")) return bin;
              // The check uses the upper-cased opcode, so mnemonics are case-insensitive. An
              // unknown mnemonic is reported and never reaches the switch.
              if (!Mnemonic.Contains(Opcode.ToUpper()))
              {
                  AddErrorInfo(ERROR, 未定義命令, string.Format(AsmMsg.UnrecognizableMnemonic, Opcode));
                  return bin ;
              }
            switch (Opcode.ToUpper())
            {
                case ("ORG"):
                    ORG();
                    break;
                case ("END"):
                    // END takes an optional entry-point expression. An external value is reported,
                    // yet its 16-bit truncation is still stored in EntryAddr.
                    if (Operand.Count() > 0)
                    {
                        CalcValue val = Calc(Operand);
                        if (val.Segment == Segment.Extrn)
                        {
                            AddErrorInfo(ERROR, 命令不正, string.Format(AsmMsg.IncorrectFormula, Operand.ToString()));
                        }
                        EntryAddr = (UInt16)val.Value;
                    }
                    break;
                case ("SET"):
                    // In Z80 mode, SET with other than exactly one split operand is taken as the
                    // Z80 bit instruction; a single operand is the symbol assignment handled by
                    // EQUSET.
                    if (IsZ80 && Operand.Split().Length != 1)
                    {
                        bin = BinaryGenerateZ80();
                    }
                    else
                    {
                        EQUSET();
                    }
                    break;
                case ("EQU"):
                    EQUSET();
                    break;
                case ("ASEG"):
                case ("CSEG"):
                case ("DSEG"):
                    SEGMENT();
                    break;
                case ("PUBLIC"):
                    PUBLIC();
                    break;
                case ("EXT"):
                case ("EXTRN"):
                    EXTRN();
                    break;
                case ("DB"):
                case ("DEFB"):
                    bin = DB();
                    break;
                case ("DW"):
                case ("DEFW"):
                    bin = DW();
                    break;
                case ("DS"):
                case ("DEFS"):
                    DS();
                    break;
                case ("GOTO"):
                    bin = GOTO();
                    break;
                // Switching CPU mode rebuilds the mnemonic set, so later lines are validated and
                // encoded for the new instruction set.
                case (".8080"):
                    IsZ80 = false;
                    SetMnemonic();
                    break;
                case (".Z80"):
                    IsZ80 = true;
                    SetMnemonic();
                    break;
                case ("LOCAL"):
                    LOCAL();
                    break;
                case ("ENDP"):
                    // ENDP only checks that a PROC is open; it does not pop procstack here.
                    if (procstack.Count == 0)
                    {
                        AddErrorInfo(ERROR , 命令不正 , AsmMsg.EndpWithoutProc);
                    }
                    break;

                case ("$WEND"):
                    // The counter is clamped back to zero on underflow, so a single stray closing
                    // directive does not make later, correctly paired blocks look unbalanced.
                    if (--CntSWhile < 0)
                    {
                        AddErrorInfo(ERROR, マクロ不正, AsmMsg.WEndWithoutSWhile);
                        CntSWhile = 0;
                    }
                    break;
                case ("$UNTIL"):
                    if (--CntSRepeat < 0)
                    {
                        AddErrorInfo(ERROR, マクロ不正, AsmMsg.WEndWithoutSWhile);
                        CntSRepeat = 0;
                    }
                    break;
                
                case ("$ELIF"):
                case ("$ELSE"):
                    // $ELIF and $ELSE only verify that an $IF is open; they leave the nesting
                    // depth unchanged.
                    if (CntSIf <= 0)
                    {
                        AddErrorInfo(ERROR, マクロ不正, AsmMsg.ElseOrEndifWithoutSIf);
                    }
                    break;
                case ("$ENDIF"):
                    if (--CntSIf < 0)
                    {
                        AddErrorInfo(ERROR, マクロ不正, AsmMsg.ElseOrEndifWithoutSIf);
                        CntSIf = 0;
                    }
                    break;
                // These directives are accepted as known mnemonics but emit no bytes in this
                // method.
                case ("IF"):
                    break ;
                case ("IFDEF"):
                    break;
                case ("IFNDEF"):
                    break;
                case ("ELSE"):
                    break;
                case ("ENDIF"):
                    break;
                case ("INCLUDE"):
                    break;
                case ("MACLIB"):
                    break;
                case ("ENDM"):
                    break;
                case ("EXITM"):
                    break ;
                case ("PAGE"):
                    break ;
                case ("TITLE"):
                    break ;
                default :
                    // Anything else is a machine instruction and is encoded for the CPU mode
                    // currently selected by .8080 or .Z80.
                    if (!IsZ80)
                    {
                        bin = BinaryGenerate8080();
                    }
                    else
                    {
                        bin = BinaryGenerateZ80();
                    }
                    break;
            }
            return bin;
        }

        private void ORG()
        {
            // ORG is honoured only in the absolute segment. Inside CSEG or DSEG it gives a warning
            // and PC is left unchanged.
            if (Seg == Segment.Cseg || Seg == Segment.Dseg)
            {
                AddErrorInfo(WARNING, ORG不正, AsmMsg.InvalidOrg);
                return;
            }
            CalcValue val = Calc(Operand);
            if (val.Segment == Segment.Extrn)
            {
                AddErrorInfo(ERROR, ORG不正, string.Format(AsmMsg.IncorrectFormula, Operand.ToString()));
            }
            // The value is truncated to 16 bits, so ORG 10000H sets PC to 0000.
            PC = (UInt16)val.Value;
            // Obj holds bytes already emitted. Moving PC onto a filled address is an error, or
            // only a warning when OverlapORG is set.
            if (Obj.ContainsKey(PC))
            {
                AddErrorInfo(OverlapORG ? WARNING : ERROR, ORG不正, AsmMsg.OverlappedAddress);
            }

            // A label on the ORG line takes the new PC as an absolute address. IsContinue is
            // raised only when the label is new or its address moved.
            if (!(Label.Equals("")))
            {
                string lblLabel = GetLocalLabel(Label);
                if (!(LabelTable.ContainsKey(lblLabel)))
                {
                    LabelTable.Add(lblLabel, new SegAddress(Segment.Aseg, PC));
                    IsContinue = true;
                }
                else
                {
                    if (LabelTable[lblLabel].Address != PC)
                    {
                        LabelTable[lblLabel].Address = PC;
                        IsContinue = true;
                    }
                }
            }
        }

        private void EQUSET()
        {
            // EQU and SET both share this path, and both require a label to name the value.
            if (Label.Equals(""))
            {
                AddErrorInfo(ERROR, ラベル不正, AsmMsg.LackOfLabel);
                return;
            }

            string LABEL = GetLabelName(Label);
            CalcValue val = Calc(Operand);
            // The value is wrapped to 16 bits and kept non-negative, so an expression giving -1
            // stores 65535.
            val.Value = (UInt16)val.Value ;
            if (val.Segment == Segment.Extrn)
            {
                AddErrorInfo(ERROR, ラベル不正, AsmMsg.IncollectExtRel);
            }

            // An EQU of a name listed in DupLabel passes with only a warning when MultiLabel is on
            // and the value and segment match the stored ones. Otherwise it is an error, and the
            // table still takes the new address.
            if (DupLabel.Contains(LABEL) && IsOpcode("EQU"))
            {
                if (val.Value != LabelTable[LABEL].Address ||
                    val.Segment != LabelTable[LABEL].Segment || !MultiLabel)
                {
                    AddErrorInfo(ERROR, ラベル重複定義, string.Format(AsmMsg.MultiplyDefinedLabel, Label));
                    LabelTable[LABEL].Address = val.Value;
                    return;
                }
                else
                {
                    AddErrorInfo(WARNING, ラベル重複定義, string.Format(AsmMsg.MultiplyDefinedLabel, Label));

                }
            }

            // A new name is added with its segment. For an existing name, a changed value is
            // normal for SET; for EQU it means the value is not yet settled, so IsContinue is
            // raised, and it is an error if this is already the last pass.
            if (!LabelTable.ContainsKey(LABEL))
            {
                LabelTable.Add(LABEL, new SegAddress(val.Segment , val.Value));
                IsContinue = true;
            }
            else
            {
                if (val.Value != LabelTable[LABEL].Address)
                {
                    LabelTable[LABEL].Address = val.Value;
                    LabelTable[LABEL].Segment = val.Segment;
                    if (IsOpcode("EQU"))
                    {
                        IsContinue = true;
                        if (IsLastPass)
                        {
                            AddErrorInfo(ERROR, ラベル不正, string.Format(AsmMsg.UndecidedLavelValue, Label));
                        }
                    }
                }
            }
        }


        private void SEGMENT()
        {
            // A segment directive is accepted only before any byte is in Obj and while still in
            // ASEG, so at most one switch to CSEG or DSEG can happen, at the start.
            if (Obj.Count > 0 || Seg != Segment.Aseg)
            {
                AddErrorInfo(ERROR, 命令不正, string.Format(AsmMsg.IncollectSegment, Opcode));
                return;
            }
            switch (Opcode.ToUpper())
            {
                case ("ASEG"):
                    Seg = Segment.Aseg;
                    break;
                case ("CSEG"):
                    Seg = Segment.Cseg;
                    // CSEG and DSEG mark the output relocatable and restart PC at 0, so addresses
                    // in them are offsets within the segment.
                    Relocatable = true;
                    PC = 0;
                    break;
                case ("DSEG"):
                    Seg = Segment.Dseg;
                    Relocatable = true;
                    PC = 0;
                    break;
                default:
                    break;
            }
        }

        private void PUBLIC()
        {
            // Each split operand is one name. Any PUBLIC marks the output relocatable, even when
            // every name is rejected.
            Tokens[] tok = Operand.Split() ;
            Relocatable = true;
            foreach (Tokens token in tok)
            {
                string LABEL = GetLocalLabel(token.ToString());
                string LABEL_Mod = LABEL;
                // An empty name stops processing of the remaining names. A comma inside a name
                // marks the run fatal but moves on to the next name.
                if (LABEL.Equals(""))
                {
                    AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
                    return;
                }
                if (LABEL.Contains(","))
                {
                    AddErrorInfo(ERROR, ラベル不正, string.Format(AsmMsg.IllegalLabelName, token.ToString()));
                    IsFatal = true;
                    continue;
                }

                // Names longer than six characters are cut to six for the public table, so
                // COUNTER1 becomes COUNTE. The full name stays as the entry's value and is the one
                // checked against LabelTable.
                if (LABEL.Length > 6)
                {
                    AddErrorInfo(WARNING, ラベル不正, string.Format(AsmMsg.LabelNameTooLong, LABEL));
                    LABEL_Mod = LABEL.Substring(0, 6);
                }

                // Undefined names are reported only on the last pass, since earlier passes may not
                // have reached the definition yet.
                if (IsLastPass && !LabelTable.ContainsKey(LABEL))
                {
                    AddErrorInfo(ERROR, ラベル不正, string.Format(AsmMsg.UndefinedLabel, token.ToString()));
                    continue;
                }

                // A truncated name already known to clash is a fatal error. A first clash with an
                // existing public or external name is recorded in DupLabel and the name is
                // skipped.
                if (DupLabel.Contains(LABEL_Mod))
                {
                    AddErrorInfo(ERROR, ラベル不正, string.Format(AsmMsg.MultiplyDefinedLabel, LABEL_Mod));
                    IsFatal = true;
                    continue;
                }
                if (PubLabel.ContainsKey(LABEL_Mod) || ExtLabel.ContainsKey(LABEL_Mod))
                {
                    if (!DupLabel.Contains(LABEL_Mod))
                    {
                        DupLabel.Add(LABEL_Mod);
                        continue;
                    }
                }
                PubLabel.Add(LABEL_Mod, LABEL);
            }
        }

        private void EXTRN()
        {
            Tokens[] tok = Operand.Split() ;
            Relocatable = true;

            foreach (Tokens token in tok)
            {
                string LABEL = GetLocalLabel(token.ToString());
                // Names are shortened to six characters the same way as in PUBLIC, so two
                // externals differing only after the sixth character collide.
                string LABEL_Mod = LABEL.Length > 6 ? LABEL.Substring(0, 6) : LABEL ;

                if (LABEL.Equals(""))
                {
                    AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
                    return;
                }
                if (LABEL.Contains(","))
                {
                    AddErrorInfo(ERROR, ラベル不正, string.Format(AsmMsg.IllegalLabelName, token.ToString()));
                    IsFatal = true;
                    continue;
                }
                if (LABEL.Length > 6)
                {
                    AddErrorInfo(WARNING, ラベル不正, string.Format(AsmMsg.LabelNameTooLong, LABEL));
                    LABEL_Mod = LABEL.Substring(0, 6);
                }
                if (DupLabel.Contains(LABEL_Mod))
                {
                    AddErrorInfo(ERROR, ラベル不正, string.Format(AsmMsg.MultiplyDefinedLabel, LABEL_Mod));
                    IsFatal = true;
                    continue;
                }
                // Unlike PUBLIC, an external also clashes with a full name found in DefLabel.
                if (PubLabel.ContainsKey(LABEL_Mod) || ExtLabel.ContainsKey(LABEL_Mod) || DefLabel.Contains(LABEL))
                {
                    if (!DupLabel.Contains(LABEL_Mod))
                    {
                        DupLabel.Add(LABEL_Mod);
                        continue;
                    }
                }
                // The external gets an Extrn entry at address 0 in LabelTable. Expressions using
                // it then carry Segment.Extrn, which Byte, DS, ORG and EQU reject.
                ExtLabel.Add(LABEL_Mod, LABEL);

                if (!LabelTable.ContainsKey(LABEL))
                {
                    LabelTable.Add(LABEL, new SegAddress(Segment.Extrn, 0));
                }
            }
        }


        /// <summary>
        /// Emits one byte per numeric item and one byte per encoded character of a lone string
        /// item. For example, DB "AB",0 emits three bytes at consecutive PCs.
        /// </summary>
        private Dictionary<int, Binary> DB()
        {
            Dictionary<int, Binary> bin = new Dictionary<int, Binary>();
            Tokens[] tok = Operand.Trim().Split();
            foreach (Tokens token in tok)
            {
                // An empty item, for example from a doubled comma, is reported and ends the
                // directive; items already emitted are kept.
                if (token.Count() == 0)
                {
                    AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
                    break;
                }
                int val;
                if (token.Count() == 1 && token.Type == Type.String)
                {
                    // A token that is a single string is converted with the current Encoding
                    // rather than evaluated, so a multi-byte encoding can emit more than one byte
                    // per character.
                    byte[] bytes = Encode.Str2Bin(token.InnerText, Encoding);
                    for (int i = 0; i < bytes.Length; i++)
                    {
                        Output1Byte(ref bin, bytes[i]);
                    }
                }
                else
                {
                    // Byte range-checks the value on later passes, and Output1Byte keeps only the
                    // low 8 bits, so DB -1 emits FF.
                    val = Byte(Calc(token));
                    Output1Byte(ref bin, val);
                }
            }
            return bin;

        }

        /// <summary>
        /// Each item becomes a little-endian word: DW 1234H emits 34 then 12. The value's segment
        /// and external offset are attached to both bytes.
        /// </summary>
        private Dictionary<int, Binary> DW()
        {
            Dictionary<int, Binary> bin = new Dictionary<int, Binary>();
            Tokens[] tok = Operand.Split();
            foreach (Tokens token in tok)
            {
                if (token.Count() == 0)
                {
                    AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
                    break;
                }
                Output2Bytes(ref bin, Calc(token)) ;
            }
            return bin;
        }

        private void DS()
        {
            // The reserve count must be absolute, as relocatable or external counts are reported.
            CalcValue val = Calc(Operand);
            if (val.Segment != Segment.Aseg)
            {
                AddErrorInfo(ERROR, 式不正, AsmMsg.IncollectExtRel);
            }
            // Reserved space is filled into Obj directly, not into the returned map, as zero
            // absolute bytes. Addresses already present are left unchanged, and a count of zero
            // reserves nothing.
            for (int i = 0; i < val.Value; i++)
            {
                if (!(Obj.ContainsKey(PC + i)))
                {
                    Obj.Add(PC + i, new Binary(0, Segment.Aseg, 0));
                }
            }
            PC += val.Value;
        }

        /// <summary>
        /// Assembles a pseudo-jump. One operand is an unconditional jump, and two operands are a
        /// condition and a target. In Z80 mode it uses a relative JR when IsShort allows it,
        /// otherwise an absolute JP.
        /// </summary>
        private Dictionary<int, Binary> GOTO()
        {
            Dictionary<int, Binary> bin = new Dictionary<int, Binary>();
            Tokens[] ope = Operand.Trim().Split();
            if (Operand.Equals("") || ope.Length > 2)
            {
                AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
                return bin;
            }
            if (ope.Length == 2)
            {
                int CC = IsCC(ope[0].ToString());
                CalcValue val = Calc(ope[1]);
                if (CC < 0)
                {
                    AddErrorInfo(ERROR, 条件命令不正, string.Format(AsmMsg.IncorrectCC, ope[0].ToString()));
                    return bin;
                }
                // JR has conditions only for NZ, Z, NC and C (indexes 0 to 3). For example, GOTO
                // C,LOOP gives 20H|3<<3 = 38H plus a displacement, while GOTO M,LOOP always takes
                // JP cc and gives C2H|7<<3 = FAH plus a 16-bit address.
                if (IsZ80 && IsShort(val) && CC < 4)
                {
                    Output1Byte(ref bin, 0x20 | CC << 3);
                    OutputRByte(ref bin, val);
                    return bin;
                }
                Output1Byte(ref bin, 0xc2 | CC << 3);
                Output2Bytes(ref bin, val);
                return bin;
            }
            CalcValue val2 = Calc(Operand);
            // Unconditional form: 18H (JR e) when short in Z80 mode, otherwise C3H (JP nn)
            // followed by the address low byte first.
            if (IsZ80 && IsShort(val2))
            {
                Output1Byte(ref bin, 0x18);
                OutputRByte(ref bin, Calc(Operand));
                return bin;
            }
            Output1Byte(ref bin, 0xc3);
            Output2Bytes(ref bin, Calc(Operand));
            return bin;
        }

        /// <summary>
        /// A target in another segment is never short. On the first pass any same-segment target
        /// counts as short, because forward labels are not yet known. Later passes require the
        /// displacement from the end of the 2-byte instruction to fit -128 to 127; for example,
        /// with beforePC 100H, target 181H gives 7FH and stays short, while 182H gives 80H and is
        /// not short.
        /// </summary>
        private bool IsShort(CalcValue val)
        {
            if (Seg != val.Segment)
            {
                return false;
            }
            int offset = (short)(val.Value - beforePC - 2);
            if (Pass > 1)
            {
                if (offset > 0x7f || offset < -0x80)
                {
                    return false;
                }
            }
            return true;
        }

        private bool IsOpcode(string opcode)
        {
            return Opcode.ToUpper().Equals(opcode);
        }

        /// <summary>
        /// The table index is the 3-bit condition field used in opcodes: NZ=0, Z=1, NC=2, C=3,
        /// PO=4, PE=5, P=6, M=7. It returns -1 for empty or unknown text.
        /// </summary>
        private int IsCC(string c)
        {
            if (c.Equals("")) return -1;
            return Array.IndexOf(new string[] { "NZ", "Z", "NC", "C", "PO", "PE", "P", "M" }, c.Trim().ToUpper());
        }

        /// <summary>
        /// True when the operand is a register, a register pair, an index register, or
        /// unparenthesised text naming IX or IY.
        /// </summary>
        private bool RegCheck(Tokens tokens)
        {
            Param p = ParamAnalysis(tokens);
            if (p.Type == P.Reg || p.Type == P.RegPair || IsIdx(p))
            {
                return true;
            }
            else if (!p.Paren && IsIdx(p.Text))
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// The index is the 3-bit register field: B=0 to L=5 and A=7. Slot 6 is the memory operand
        /// and is left empty in this table.
        /// </summary>
        private int IsReg(string r)
        {
            if (r.Equals("")) return -1;
            return Array.IndexOf(new string[] { "B", "C", "D", "E", "H", "L", "", "A" }, r.Trim().ToUpper());
        }

        /// <summary>
        /// Same coding as IsReg, with IXH and IXL taking the H and L slots (4 and 5) for the IX
        /// half-register forms. It returns -1 unless the operand is a plain register or an IX half.
        /// IsRegQ does the same for IY.
        /// </summary>
        private int IsRegP(Param p)
        {
            if ((p.Type != P.Reg && p.Type != P.IXHL) || p.Text.Equals("")) return -1;
            return Array.IndexOf(new string[] { "B", "C", "D", "E", "IXH", "IXL", "", "A" }, p.Text);
        }
        private int IsRegQ(Param p)
        {
            if ((p.Type != P.Reg && p.Type != P.IYHL) || p.Text.Equals("")) return -1;
            return Array.IndexOf(new string[] { "B", "C", "D", "E", "IYH", "IYL", "", "A" }, p.Text);
        }

        /// <summary>
        /// In 8080 mode, B, D, H and SP give the pair field 0 to 3. The Z80 names BC, DE and HL are
        /// accepted with a warning and mapped down by four, so DE gives 5-4 = 1. In Z80 mode only
        /// BC, DE, HL and SP are accepted.
        /// </summary>
        private int IsRegPair(string rp, bool z80)
        {
            if (!z80)
            {
                int i = Array.IndexOf(new string[] { "B", "D", "H", "SP", "BC", "DE", "HL" }, rp.Trim().ToUpper());
                if (i > 3)
                {
                    AddErrorInfo(WARNING, レジスタ不正, string.Format(AsmMsg.Z80RegisterPair, rp));
                    i -= 4;
                }
                return i;
            }
            return Array.IndexOf(new string[] { "BC", "DE", "HL", "SP" }, rp.Trim().ToUpper());
        }
        private int IsRegPair(string rp)
        {
            return IsRegPair(rp, IsZ80);
        }

        /// <summary>
        /// True only for a register pair whose parenthesis state matches, so (BC) and BC can be
        /// told apart.
        /// </summary>
        private bool IsRegPair(Param p, bool paren)
        {
            if (p.Type == P.RegPair && p.Paren == paren)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// For instructions that take no operand: reports any operand text and returns the given
        /// opcode unchanged.
        /// </summary>
        private int NOP(int n)
        {
            if (Operand.Count() != 0)
            {
                AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
            }
            return n;
        }

        /// <summary>
        /// Values from -128 to 255 are accepted, covering both signed and unsigned bytes. The range
        /// is checked only after pass 1, when forward references are resolved. The full value is
        /// returned; truncation to 8 bits happens in Output1Byte.
        /// </summary>
        private int Byte(CalcValue val)
        {
            if (val.Segment != Segment.Aseg)
            {
                AddErrorInfo(ERROR, 式不正, AsmMsg.IncollectExtRel);
            }
            if (Pass > 1)
            {
                if (val.Value > 0xff || val.Value < -0x80)
                {
                    AddErrorInfo(ERROR, 値不正, string.Format(AsmMsg.ValueOutOfRange, val.Value));
                }
            }
            return val.Value;
        }

        /// <summary>
        /// Bit numbers must be 0 to 7. The low three bits are returned either way, so an
        /// out-of-range 9 is reported and encoded as 1.
        /// </summary>
        private int Bit(CalcValue val)
        {

            if (val.Segment != Segment.Aseg)
            {
                AddErrorInfo(ERROR, 式不正, AsmMsg.IncollectExtRel);
            }
            if (Pass > 1)
            {
                if (val.Value > 7 || val.Value < 0)
                {
                    AddErrorInfo(ERROR, 値不正, string.Format(AsmMsg.IncorrectBit, val.Value));
                }
            }
            return val.Value & 0x07;
        }


        private bool IsIdx(string idx)
        {
            return (idx.Trim().ToUpper().Equals("IX") || idx.Trim().ToUpper().Equals("IY"));
        }

        private bool IsIdx(Param p)
        {
            return (p.Type == P.IX || p.Type == P.IY);
        }
        /// <summary>
        /// Register-pair Value 2 is HL in the BC, DE, HL, SP ordering; paren selects (HL) or plain
        /// HL.
        /// </summary>
        private bool IsHL(Param p, bool paren)
        {
            if (p.Type == P.RegPair && p.Value == 2 && p.Paren == paren)
            {
                return true;
            }
            return false;
        }



        /// <summary>
        /// Emits the Z80 index prefix, DDH for IX or FDH for IY, and nothing for any other text.
        /// </summary>
        private void OutputIdxHeader(ref Dictionary<int, Binary> bin, string idx)
        {
            switch (idx.Trim().ToUpper())
            {
                case ("IX"):
                    Output1Byte(ref bin, 0xdd);
                    break;
                case ("IY"):
                    Output1Byte(ref bin, 0xfd);
                    break;
            }
        }

        private void OutputIdxHeader(ref Dictionary<int, Binary> bin, Param p)
        {
            switch (p.Type)
            {
                case (P.IX):
                case (P.IXHL):
                    Output1Byte(ref bin, 0xdd);
                    break;
                case (P.IY):
                case (P.IYHL):
                    Output1Byte(ref bin, 0xfd);
                    break;
            }
        }

        private void Output1Byte(ref Dictionary<int, Binary> bin, int val)
        {
            Output1Byte(ref bin, val, Segment.Aseg, 0);
        }

        /// <summary>
        /// The cast applies before the modulo, so negative values wrap: -1 becomes 65535, then
        /// 65535 % 256 = 255. A byte already at PC in this map is overwritten, and PC always
        /// advances by one, so callers get consecutive addresses.
        /// </summary>
        private void Output1Byte(ref Dictionary<int, Binary> bin, int val, Segment seg, int offset)
        {
            val = (UInt16)val % 0x100;
            if (bin.ContainsKey(PC))
            {
                bin[PC].Code = (byte)val;
                bin[PC].Segment = seg;
                bin[PC].ExtOffset = offset;
            }
            else
            {
                bin.Add(PC, new Binary((byte)val, seg, offset));
            }
            PC += 1;
        }

        /// <summary>
        /// The offset for external references is split into low and high parts in the same way as
        /// the value.
        /// </summary>
        private void Output2Bytes(ref Dictionary<int, Binary> bin, CalcValue val)
        {
            Output1Byte(ref bin, (UInt16)val.Value % 0x100, val.Segment, (UInt16)val.Offset % 0x100);
            Output1Byte(ref bin, (UInt16)val.Value / 0x100, val.Segment, (UInt16)val.Offset / 0x100);
        }

        /// <summary>
        /// The target must be in the current segment, since a relative jump cannot cross segments.
        /// </summary>
        private void OutputRByte(ref Dictionary<int, Binary> bin, CalcValue val)
        {
            if (Seg != val.Segment)
            {
                AddErrorInfo(ERROR, ブランチ不正, AsmMsg.BranchTooFar);
            }
            // The displacement is relative to the address after the two-byte instruction. For
            // example, beforePC 0x100 and target 0x0F0 give 0xF0-0x100-2 = -18, which is emitted
            // as 0xEE. The difference is wrapped to 16 bits, as Calc gives labels at 8000H and
            // above as negative shorts.
            val.Value = (short)(val.Value - beforePC - 2);
            // The range check is skipped on pass 1, where forward targets are still unknown; the
            // low 8 bits are emitted regardless.
            if (Pass > 1)
            {
                if (val.Value > 0x7f || val.Value < -0x80)
                {
                    AddErrorInfo(ERROR, ブランチ不正, string.Format(AsmMsg.BranchTooFar));
                }
            }
            
            Output1Byte(ref bin, val.Value );
        }

        /// <summary>
        /// Builds the listing lines for the current line from its emitted bytes (obj) and its start
        /// address (pc), and appends them to AsmList under LKey. Some lines are suppressed unless
        /// they carry an error.
        /// </summary>
        private void WriteAsmList(Dictionary<int, Binary> obj, int pc, bool ismacro)
        {
            string label = GetLocalLabel(Label);
            string listLine = "";

            bool err = false;
            // Opcodes starting with $ are always listed in the macro style.
            if (Opcode.StartsWith("$"))
            {
                ismacro = true;
            }

            // An error recorded for this line's LKey forces lines that would otherwise be hidden,
            // such as conditionals or LOCAL in macros, into the listing.
            foreach (ErrorInfo er in Err)
            {
                if (er.LKey == LKey)
                {
                    err = true;
                    break;
                }
            }


            // Lines not being assembled are dropped, except the IF, ELSE and ENDIF that control
            // assembly, which may still need listing.
            if (!(IsAssemble || IsOpcode("IF") || IsOpcode("ELSE") || IsOpcode("ENDIF"))) return;

            if (!ismacro && !err)
            {
                if (IsOpcode("IF") || IsOpcode("ELSE") || IsOpcode("ENDIF"))
                    return ;
            }
            if (CntMacro > 0 && IsOpcode("LOCAL") && !err) return;

            // Inside a macro expansion, ;; comments are removed from the listing.
            if (CntMacro > 0 && Comment.Trim().StartsWith(";;"))
            {
                Comment = "";
            }

            string text = "";
            string com = GetListString(obj.Count);
            // With no bytes, EQU, SET, a labelled PROC or ENDP, or a label-only line shows the
            // label's value in the address column.
            if (obj.Count == 0)
            {
                if (!ismacro)
                {
                    if (IsOpcode("EQU") || IsOpcode("SET") ||
                        (!Label.Equals("") && (IsOpcode("PROC") || IsOpcode("ENDP"))) ||
                        (IsOpcode("") && !Label.Equals("")))
                    {

                        if (!(Label.Equals("")))
                        {
                            listLine = string.Format("{0}{1}{2}", COLOR.Addr, ((UInt16)LabelTable[label].Address).ToString("X4"), COLOR.Fore);
                            listLine = string.Format("{0,-23}{1,-10}{2}", LineNo, listLine, com);
                            AsmList.Add(new KeyValuePair<int, string>(LKey, listLine));
                        }
                        else
                        {
                            // An EQU or SET without a label has no value to show, so 0000 is
                            // printed.
                            listLine = string.Format("{0}{1}{2}", COLOR.Addr, "0000", COLOR.Fore);
                            listLine = string.Format("{0,-23}{1,-10}{2}", LineNo, listLine, com);
                            AsmList.Add(new KeyValuePair<int, string>(LKey, listLine));
                        }
                        return;
                    }
                }
                if (!ismacro)
                {
                    // DS shows its start address and the reserved size PC - pc in hex; for
                    // example, pc 200H followed by DS 10 shows 000A.
                    if (IsOpcode("DS") || IsOpcode("DEFS"))
                    {
                        text = new string(' ', 10);
                        listLine = string.Format("{0}  {1}{2}{3}", LineNo, COLOR.Addr + ((UInt16)pc).ToString("X4") + COLOR.Fore, text, ((Int16)(PC - pc)).ToString("X4"));
                        listLine = string.Format("{0}    {1}", listLine, com);
                        AsmList.Add(new KeyValuePair<int, string>(LKey, listLine));
                        return;
                    }
                }
                else
                {
                    // Macro lines without bytes are marked with M after the line number.
                    listLine = LineNo + 'M' + new string(' ', 23) + com;
                    AsmList.Add(new KeyValuePair<int, string>(LKey, listLine));
                    return;
                }
                listLine = LineNo + new string(' ', 24) + com;
                AsmList.Add(new KeyValuePair<int, string>(LKey, listLine));
                return;
            }
            List<string> listofcode = new List<string>();
            List<Segment> listofseg = new List<Segment>();

            // A + before the code marks lines produced while a macro is being expanded (CntMacro
            // above 0).
            text = (CntMacro > 0 ? "+" : " ") + " ";
            foreach (KeyValuePair<int, Binary> pair in obj.OrderBy(x => x.Key))
            {
                // External bytes show their ExtOffset instead of the placeholder code byte.
                listofcode.Add(((pair.Value.Segment != Segment.Extrn) ? pair.Value.Code : pair.Value.ExtOffset).ToString("X2"));
                listofseg.Add(pair.Value.Segment);
            }
            if (IsOpcode("DB") || IsOpcode("DEFB") || IsOpcode("DW") || IsOpcode("DEFW"))
            {
                switch (Opcode.ToUpper())
                {
                    case ("DW"):
                    case ("DEFW"):
                        // DW is listed three words per row, each as its two bytes in memory order
                        // plus a segment mark. For example, DW 1,2,3,4 emits 8 bytes: the first
                        // row holds three words and a row at pc+6 holds the fourth.
                        for (int i = 0; i < obj.Count; i += 6)
                        {
                            text = (CntMacro > 0 ? "+" : " ") + " ";
                            for (int j = 0; j < 3; j++)
                            {
                                if (i + j * 2 < obj.Count)
                                {
                                    text = text + listofcode[i + j * 2] + listofcode[i + j * 2 + 1] + SegMark(listofseg[i + j * 2]);
                                }
                                else
                                {
                                    text += new string(' ', 5);
                                }
                            }
                            if (i == 0)
                            {
                                listLine = string.Format("{0}  {1}{2} {3}", LineNo, COLOR.Addr + ((UInt16)pc).ToString("X4") + COLOR.Fore, text, com);
                                AsmList.Add(new KeyValuePair<int, string>(LKey, listLine));
                            }
                            else
                            {
                                listLine = string.Format("{0,11}{1}", COLOR.Addr + ((UInt16)(pc + i)).ToString("X4") + COLOR.Fore, text);
                                AsmList.Add(new KeyValuePair<int, string>(LKey, listLine));
                            }
                        }
                        break;
                    default:
                        // DB is listed five bytes per row; continuation rows show the address
                        // pc+i.
                        for (int i = 0; i < obj.Count; i += 5)
                        {
                            text = (CntMacro > 0 ? "+" : " ") + " ";
                            for (int j = 0; j < 5; j++)
                            {
                                if (i + j < obj.Count)
                                {
                                    text = text + listofcode[i + j] + " ";
                                }
                                else
                                {
                                    text += "   ";
                                }
                            }
                            if (i == 0)
                            {
                                listLine = string.Format("{0}  {1}{2} {3}", LineNo, COLOR.Addr + ((UInt16)pc).ToString("X4") + COLOR.Fore, text, com);
                                AsmList.Add(new KeyValuePair<int, string>(LKey, listLine));
                            }
                            else
                            {
                                listLine = string.Format("       {0}{1}", COLOR.Addr + ((UInt16)(pc + i)).ToString("X4") + COLOR.Fore, text);
                                AsmList.Add(new KeyValuePair<int, string>(LKey, listLine));
                            }
                        }
                        break;
                }
                return;
            }
            // Instructions of one to four bytes are laid out in fixed columns; other lengths get
            // no code text.
            if (obj.Count == 1)
            {
                text += string.Format("{0,-16}", listofcode[0]);
            }
            if (obj.Count == 2)
            {
                text += string.Format("{0,-5}{1,-11}", listofcode[0], listofcode[1]);
            }
            if (obj.Count == 3)
            {
                // A 3-byte form starting with DD or FD is a prefix, opcode and displacement or
                // byte. Otherwise it is an opcode with a 16-bit operand whose segment mark comes
                // from its low byte.
                if (listofcode[0].Equals("DD") || listofcode[0].Equals("FD"))
                {
                    text += string.Format("{0,-5}{1} {2,-8}", listofcode[0], listofcode[1], listofcode[2]);
                }
                else
                {
                    text += string.Format("{0,-5}{1}{2}{3,-7}", listofcode[0], listofcode[1], listofcode[2], SegMark(listofseg[1]));
                }
            }
            if (obj.Count == 4)
            {
                // With 36 or CB as the second byte, the prefixed form has separate displacement
                // and data bytes. Otherwise the last two bytes form a 16-bit operand and get a
                // segment mark.
                if (listofcode[1].Equals("36") || listofcode[1].Equals("CB"))
                {
                    text += string.Format("{0,-5}{1} {2} {3,-5}", listofcode[0], listofcode[1], listofcode[2], listofcode[3]);
                }
                else
                {
                    text += string.Format("{0,-5}{1} {2}{3}{4,-4}", listofcode[0], listofcode[1], listofcode[2], listofcode[3], SegMark(listofseg[2]));
                }
            }
            listLine = LineNo + "  " + COLOR.Addr + ((short)pc).ToString("X4") + COLOR.Fore + text + com;
            AsmList.Add(new KeyValuePair<int, string>(LKey, listLine));
            return;
        }

        /// <summary>
        /// Listing mark after relocatable data: ' for CSEG or DSEG, * for external, and a blank for
        /// absolute.
        /// </summary>
        private string SegMark(Segment seg)
        {
            switch (seg)
            {
                case (Segment.Cseg):
                case (Segment.Dseg):
                    return "'";
                case (Segment.Extrn):
                    return "*";
                case (Segment.Aseg):
                default:
                    return " ";
            }
        }


    }
}
