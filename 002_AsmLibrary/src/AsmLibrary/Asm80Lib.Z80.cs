/*
 * Generates Z80 machine code, plus the compare-and-branch text used for register pair conditions,
 * in the Asm80Lib assembler. BinaryGenerateZ80 switches on the current Opcode. Fixed instructions
 * are written directly, some after the 0xED prefix. The rest go to encoders such as LD, EX,
 * PushPopZ80 and the rotate and shift methods, which read the shared Operand, Opcode, IsUndefined
 * and CodeTable, parse operands with ParamAnalysis, and append bytes through Output1Byte,
 * Output2Bytes and OutputIdxHeader into the dictionary they return. Errors go to AddErrorInfo, and
 * on every error path here the method returns an empty result. RegisterPairCondition instead
 * returns source lines in Z80 or 8080 syntax, chosen by IsZ80, with jumps written as GOTO
 * cc,label.
 */
using System;
using System.Collections.Generic;
using System.Reflection.Emit;

namespace AsmLibrary
{
    public partial class Asm80Lib: AsmLib
    {
        /// <summary>
        /// Builds lines that test a 16-bit register pair against p with operator opr: they fall
        /// through when the test holds and jump to falseLabel when it fails. The pair is compared
        /// one byte at a time, high byte first, using the unsigned carry result, so the low byte
        /// matters only when the high bytes tie. Cases that can decide true early jump to trueLabel
        /// and end with that label; the = case and the zero test emit no label.
        /// </summary>
        private List<string> RegisterPairCondition(string regp, string opr, Param p, string trueLabel, string falseLabel)
        {
            List<string> code = new List<string>();
            // The first letter is the high register and the rest is the low one, so "BC" gives ra
            // B and rb C; regp must hold at least one character.
            string ra = regp.Substring(0, 1);
            string rb = regp.Substring(1);
            // Comparing with a constant zero needs no byte compare: OR-ing the two halves into A
            // sets Z only when the whole pair is zero.
            if ((opr.Equals("=") || opr.Equals("<>")) && p.Type == Asm80Lib.P.Exp && p.Value == 0)
            {
                code.Add(IsZ80 ? " LD A," + ra : " MOV A," + ra);
                code.Add(IsZ80 ? " OR " + rb : " ORA " + rb);
                // GetZ80Condition turns = into Z and <> into NZ. The inversion makes the jump go
                // to falseLabel when the test fails, so for = the line becomes GOTO NZ,falseLabel.
                code.Add(" GOTO " + InvertCondition(GetZ80Condition(opr)) + "," + falseLabel);
                return code;
            }
            // Handles a constant expression or a bare register pair; a parenthesized pair is left
            // to the (HL) block below.
            if (p.Type == Asm80Lib.P.Exp || (p.Type == Asm80Lib.P.RegPair && !p.Paren))
            {
                string pH;
                string pL;
                string cmp;
                // An expression is split with the assembler's HIGH and LOW operators, so X+1
                // becomes HIGH(X+1) and LOW(X+1); 8080 output then needs the immediate compare
                // CPI.
                if (p.Type == Asm80Lib.P.Exp)
                {
                    pH = "HIGH(" + p.Text + ")";
                    pL = "LOW(" + p.Text + ")";
                    cmp = " CPI ";
                }
                else
                {
                    // A register pair operand such as DE is split by letter into D and E and
                    // compared with CMP on the 8080; Z80 output uses CP for both kinds.
                    pH = p.Text.Substring(0, 1);
                    pL = p.Text.Substring(1);
                    cmp = " CMP ";
                }

                switch (opr)
                {
                    case "=": // <>p then false, <>q then false
                        code.Add(IsZ80 ? " LD A," + ra : " MOV A," + ra);
                        code.Add(IsZ80 ? " CP " + pH : cmp + pH);
                        // A high-byte mismatch already proves inequality, so the low byte is
                        // tested only when the high bytes tie.
                        code.Add(" GOTO NZ," + falseLabel);
                        code.Add(IsZ80 ? " LD A," + rb : " MOV A," + rb);
                        code.Add(IsZ80 ? " CP " + pL : cmp + pL);
                        code.Add(" GOTO NZ," + falseLabel);
                        return code;
                    case "<>": // <>p then true, =q then false
                        code.Add(IsZ80 ? " LD A," + ra : " MOV A," + ra);
                        code.Add(IsZ80 ? " CP " + pH : cmp + pH);
                        code.Add(" GOTO NZ," + trueLabel);
                        code.Add(IsZ80 ? " LD A," + rb : " MOV A," + rb);
                        code.Add(IsZ80 ? " CP " + pL : cmp + pL);
                        code.Add(" GOTO Z," + falseLabel);
                        // Falling through the low-byte test means the pair differs, so the true
                        // label here joins the early high-byte jump.
                        code.Add(trueLabel + ":");
                        return code;
                    case ">=": // >p then true, <p then false
                        code.Add(IsZ80 ? " LD A," + ra : " MOV A," + ra);
                        code.Add(IsZ80 ? " CP " + pH : cmp + pH);
                        // Carry after the high-byte compare means the pair is below p, so >= is
                        // false; no carry and nonzero means above, so it is true. For BC=0x1230
                        // against 0x1234 the high bytes tie, the low compare 0x30 with 0x34 sets
                        // carry, and control goes to falseLabel.
                        code.Add(" GOTO C," + falseLabel);
                        code.Add(" GOTO NZ," + trueLabel);
                        code.Add(IsZ80 ? " LD A," + rb : " MOV A," + rb);
                        code.Add(IsZ80 ? " CP " + pL : cmp + pL);
                        code.Add(" GOTO C," + falseLabel);
                        code.Add(trueLabel + ":");
                        return code;
                    case "<": // <p then true, >p then false
                        code.Add(IsZ80 ? " LD A," + ra : " MOV A," + ra);
                        code.Add(IsZ80 ? " CP " + pH : cmp + pH);
                        // Carry on the high byte means below, so < is already true; a differing
                        // high byte without carry means above, so < is false.
                        code.Add(" GOTO C," + trueLabel);
                        code.Add(" GOTO NZ," + falseLabel);
                        code.Add(IsZ80 ? " LD A," + rb : " MOV A," + rb);
                        code.Add(IsZ80 ? " CP " + pL : cmp + pL);
                        // With equal high bytes, no carry on the low byte means the pair is at
                        // least p, which fails <.
                        code.Add(" GOTO NC," + falseLabel);
                        code.Add(trueLabel + ":");
                        return code;
                    case "<=": // <p then true, >p then false, =q then true, >q then false
                        code.Add(IsZ80 ? " LD A," + ra : " MOV A," + ra);
                        code.Add(IsZ80 ? " CP " + pH : cmp + pH);
                        code.Add(" GOTO C," + trueLabel);
                        code.Add(" GOTO NZ," + falseLabel);
                        code.Add(IsZ80 ? " LD A," + rb : " MOV A," + rb);
                        code.Add(IsZ80 ? " CP " + pL : cmp + pL);
                        // Equal low bytes make the whole pair equal, which satisfies <=; otherwise
                        // no carry means greater, which fails.
                        code.Add(" GOTO Z," + trueLabel);
                        code.Add(" GOTO NC," + falseLabel);
                        code.Add(trueLabel + ":");
                        return code;
                    case ">": // >p then true, <p then false, <=q then false
                        code.Add(IsZ80 ? " LD A," + ra : " MOV A," + ra);
                        code.Add(IsZ80 ? " CP " + pH : cmp + pH);
                        code.Add(" GOTO C," + falseLabel);
                        code.Add(" GOTO NZ," + trueLabel);
                        code.Add(IsZ80 ? " LD A," + rb : " MOV A," + rb);
                        code.Add(IsZ80 ? " CP " + pL : cmp + pL);
                        // Either carry or zero on the low byte means the pair is not above p. For
                        // 0x1235 against 0x1234, neither flag is set and control falls through to
                        // trueLabel.
                        code.Add(" GOTO C," + falseLabel);
                        code.Add(" GOTO Z," + falseLabel);
                        code.Add(trueLabel + ":");
                        return code;
                }
            }
            // Compares the pair with the 16-bit word in memory at HL, taking the low byte at HL
            // and the high byte at HL+1. Each operator uses the same branch pattern as the
            // expression cases above.
            if (p.Type == Asm80Lib.P.RegPair && p.Text.Equals("HL") && p.Paren)
            {
                switch (opr)
                {
                    case "=":
                        code.Add(IsZ80 ? " LD A," + ra : " MOV A," + ra);
                        // HL is stepped to the high byte for the first compare and stepped back
                        // before the jump. 16-bit increment and decrement leave the flags
                        // unchanged on both Z80 and 8080, so the CP result still drives the GOTO
                        // and HL ends as it started.
                        code.Add(IsZ80 ? " INC HL" : " INX H");
                        code.Add(IsZ80 ? " CP (HL)" : " CMP M");
                        code.Add(IsZ80 ? " DEC HL" : " DCX H");
                        code.Add(" GOTO NZ," + falseLabel);
                        // The low register is then compared with the byte at the restored HL.
                        code.Add(IsZ80 ? " LD A," + rb : " MOV A," + rb);
                        code.Add(IsZ80 ? " CP (HL)" : " CMP M");
                        code.Add(" GOTO NZ," + falseLabel);
                        return code;
                    case "<>":
                        code.Add(IsZ80 ? " LD A," + ra : " MOV A," + ra);
                        code.Add(IsZ80 ? " INC HL" : " INX H");
                        code.Add(IsZ80 ? " CP (HL)" : " CMP M");
                        code.Add(IsZ80 ? " DEC HL" : " DCX H");
                        code.Add(" GOTO NZ," + trueLabel);
                        code.Add(IsZ80 ? " LD A," + rb : " MOV A," + rb);
                        code.Add(IsZ80 ? " CP (HL)" : " CMP M");
                        code.Add(" GOTO Z," + falseLabel);
                        code.Add(trueLabel + ":");
                        return code;
                    case ">=":
                        code.Add(IsZ80 ? " LD A," + ra : " MOV A," + ra);
                        code.Add(IsZ80 ? " INC HL" : " INX H");
                        code.Add(IsZ80 ? " CP (HL)" : " CMP M");
                        code.Add(IsZ80 ? " DEC HL" : " DCX H");
                        code.Add(" GOTO C," + falseLabel);
                        code.Add(" GOTO NZ," + trueLabel);
                        code.Add(IsZ80 ? " LD A," + rb : " MOV A," + rb);
                        code.Add(IsZ80 ? " CP (HL)" : " CMP M");
                        code.Add(" GOTO C," + falseLabel);
                        code.Add(trueLabel + ":");
                        return code;
                    case "<":
                        code.Add(IsZ80 ? " LD A," + ra : " MOV A," + ra);
                        code.Add(IsZ80 ? " INC HL" : " INX H");
                        code.Add(IsZ80 ? " CP (HL)" : " CMP M");
                        code.Add(IsZ80 ? " DEC HL" : " DCX H");
                        code.Add(" GOTO C," + trueLabel);
                        code.Add(" GOTO NZ," + falseLabel);
                        code.Add(IsZ80 ? " LD A," + rb : " MOV A," + rb);
                        code.Add(IsZ80 ? " CP (HL)" : " CMP M");
                        code.Add(" GOTO NC," + falseLabel);
                        code.Add(trueLabel + ":");
                        return code;
                    case "<=":
                        code.Add(IsZ80 ? " LD A," + ra : " MOV A," + ra);
                        code.Add(IsZ80 ? " INC HL" : " INX H");
                        code.Add(IsZ80 ? " CP (HL)" : " CMP M");
                        code.Add(IsZ80 ? " DEC HL" : " DCX H");
                        code.Add(" GOTO C," + trueLabel);
                        code.Add(" GOTO NZ," + falseLabel);
                        code.Add(IsZ80 ? " LD A," + rb : " MOV A," + rb);
                        code.Add(IsZ80 ? " CP (HL)" : " CMP M");
                        code.Add(" GOTO Z," + trueLabel);
                        code.Add(" GOTO NC," + falseLabel);
                        code.Add(trueLabel + ":");
                        return code;
                    case ">":
                        code.Add(IsZ80 ? " LD A," + ra : " MOV A," + ra);
                        code.Add(IsZ80 ? " INC HL" : " INX H");
                        code.Add(IsZ80 ? " CP (HL)" : " CMP M");
                        code.Add(IsZ80 ? " DEC HL" : " DCX H");
                        code.Add(" GOTO C," + falseLabel);
                        code.Add(" GOTO NZ," + trueLabel);
                        code.Add(IsZ80 ? " LD A," + rb : " MOV A," + rb);
                        code.Add(IsZ80 ? " CP (HL)" : " CMP M");
                        code.Add(" GOTO C," + falseLabel);
                        code.Add(" GOTO Z," + falseLabel);
                        code.Add(trueLabel + ":");
                        return code;
                }
            }
            // Reached when opr is not one of the six operators, or when p is neither a constant, a
            // bare pair nor (HL); the returned list is then empty.
            AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
            return code;
        }

        /// <summary>
        /// Returns the opposite of a comparison operator or flag condition, accepting 0 as an alias
        /// of Z, + of P and - of M. Unknown text is reported and returned unchanged.
        /// </summary>
        private string InvertCondition(string opr)
        {
            switch (opr)
            {
                case "=": return "<>";
                case "<>": return "=";
                case ">=": return "<";
                case "<": return ">=";
                case "<=": return ">";
                case ">": return "<=";
                case "Z": case "0": return "NZ";
                case "NZ": return "Z";
                case "NC": return "C";
                case "C": return "NC";
                case "P": case "+": return "M";
                case "M": case "-": return "P";
                case "PO": return "PE";
                case "PE": return "PO";
            }
            AddErrorInfo(ERROR, 条件命令不正, string.Format(AsmMsg.IncorrectCC, opr));
            return opr;
        }

        /// <summary>
        /// Maps an operator or alias to a Z80 condition code. = and &lt;&gt; become Z and NZ, and
        /// &gt;= and &lt; become NC and C by the carry rule of an unsigned compare. &lt;= and &gt;
        /// have no single-flag equivalent; like any unknown text, they are reported and an empty
        /// string is returned.
        /// </summary>
        private string GetZ80Condition(string opr)
        {
            switch (opr)
            {
                case "=": case "Z": case "0": return "Z";
                case "<>": case "NZ": return "NZ";
                case ">=": case "NC": return "NC";
                case "<": case "C": return "C";
                case "P": case "+": return "P";
                case "M": case "-": return "M";
                case "PO": return "PO";
                case "PE": return "PE";
            }
            AddErrorInfo(ERROR, 条件命令不正, string.Format(AsmMsg.IncorrectCC, opr));
            return "";
        }

        /// <summary>
        /// Encodes the current statement. Opcode is upper-cased, so mnemonics match in any case,
        /// and each one selects either a fixed byte sequence or an encoder that depends on the
        /// operand. An unknown mnemonic is reported and yields an empty dictionary.
        /// </summary>
        private Dictionary<int, Binary> BinaryGenerateZ80()
        {
            Dictionary<int, Binary> binary = new Dictionary<int, Binary>();
            switch (Opcode.ToUpper())
            {
                case "LD":
                    binary = LD();
                    break;
                case "LDI":
                    // Two-byte instructions write the 0xED prefix directly and pass only the
                    // second byte through NOP.
                    Output1Byte(ref binary, 0xED);
                    Output1Byte(ref binary, NOP(0xA0));
                    break;
                case "LDIR":
                    Output1Byte(ref binary, 0xED);
                    Output1Byte(ref binary, NOP(0xB0));
                    break;
                case "LDD":
                    Output1Byte(ref binary, 0xED);
                    Output1Byte(ref binary, NOP(0xA8));
                    break;
                case "LDDR":
                    Output1Byte(ref binary, 0xED);
                    Output1Byte(ref binary, NOP(0xB8));
                    break;
                case "EX":
                    binary = EX();
                    break;
                case "EXX":
                    Output1Byte(ref binary, NOP(0xD9));
                    break;
                case "PUSH": case "POP":
                    binary = PushPopZ80();
                    break;
                case "RLCA":
                    Output1Byte(ref binary, NOP(0x07));
                    break;
                case "RLA":
                    Output1Byte(ref binary, NOP(0x17));
                    break;
                case "RRCA":
                    Output1Byte(ref binary, NOP(0x0F));
                    break;
                case "RRA":
                    Output1Byte(ref binary, NOP(0x1F));
                    break;
                case "RLC": case "RRC":
                    binary = RlcRrc();
                    break;
                case "RL": case "RR": case "SLA": case "SRA": case "SRL": case "SLL":
                    binary = RlRrSlaSraSrl();
                    break;
                case "ADD": case "ADC":
                    binary = AddAdc();
                    break;
                // SUB shares one encoder with AND, OR, XOR and CP, while SBC has its own.
                case "SUB":
                    binary = SubAndOrXorCp();
                    break;
                case "SBC":
                    binary = SBC();
                    break;
                case "INC": case "DEC":
                    binary = IncDec();
                    break;
                case "AND": case "OR": case "XOR":
                    binary = SubAndOrXorCp();
                    break;
                case "CPL":
                    Output1Byte(ref binary, NOP(0x2F));
                    break;
                case "NEG":
                    Output1Byte(ref binary, 0xED);
                    Output1Byte(ref binary, NOP(0x44));
                    break;
                case "CCF":
                    Output1Byte(ref binary, NOP(0x3F));
                    break;
                case "SCF":
                    Output1Byte(ref binary, NOP(0x37));
                    break;
                case "BIT": case "SET": case "RES":
                    binary = BitSetRes();
                    break;
                case "CPI":
                    Output1Byte(ref binary, 0xED);
                    Output1Byte(ref binary, NOP(0xA1));
                    break;
                case "CPIR":
                    Output1Byte(ref binary, 0xED);
                    Output1Byte(ref binary, NOP(0xB1));
                    break;
                case "CPD":
                    Output1Byte(ref binary, 0xED);
                    Output1Byte(ref binary, NOP(0xA9));
                    break;
                case "CPDR":
                    Output1Byte(ref binary, 0xED);
                    Output1Byte(ref binary, NOP(0xB9));
                    break;
                case "CP":
                    binary = SubAndOrXorCp();
                    break;
                case "JP":
                    binary = JP();
                    break;
                case "JR":
                    binary = JR();
                    break;
                case "DJNZ":
                    // DJNZ is opcode 0x10 followed by a relative displacement, which OutputRByte
                    // derives from the evaluated operand.
                    Output1Byte(ref binary, 0x10);
                    OutputRByte(ref binary, Calc(Operand));
                    break;
                case "CALL":
                    binary = CALL();
                    break;
                case "RET":
                    binary = RET();
                    break;
                case "RETI":
                    Output1Byte(ref binary, 0xED);
                    Output1Byte(ref binary, NOP(0x4D));
                    break;
                case "RETN":
                    Output1Byte(ref binary, 0xED);
                    Output1Byte(ref binary, NOP(0x45));
                    break;
                case "RST":
                    binary = RST();
                    break;
                case "NOP":
                    Output1Byte(ref binary, NOP(0x00));
                    break;
                case "HALT":
                    Output1Byte(ref binary, NOP(0x76));
                    break;
                case "DI":
                    Output1Byte(ref binary, NOP(0xF3));
                    break;
                case "EI":
                    Output1Byte(ref binary, NOP(0xFB));
                    break;
                case "IM":
                    binary = IM();
                    break;
                case "IN":
                    binary = IN();
                    break;
                case "INI":
                    Output1Byte(ref binary, 0xED);
                    Output1Byte(ref binary, NOP(0xA2));
                    break;
                case "INIR":
                    Output1Byte(ref binary, 0xED);
                    Output1Byte(ref binary, NOP(0xB2));
                    break;
                case "IND":
                    Output1Byte(ref binary, 0xED);
                    Output1Byte(ref binary, NOP(0xAA));
                    break;
                case "INDR":
                    Output1Byte(ref binary, 0xED);
                    Output1Byte(ref binary, NOP(0xBA));
                    break;
                case "OUT":
                    binary = OUT();
                    break;
                case "OUTI":
                    Output1Byte(ref binary, 0xED);
                    Output1Byte(ref binary, NOP(0xA3));
                    break;
                case "OTIR":
                    Output1Byte(ref binary, 0xED);
                    Output1Byte(ref binary, NOP(0xB3));
                    break;
                case "OUTD":
                    Output1Byte(ref binary, 0xED);
                    Output1Byte(ref binary, NOP(0xAB));
                    break;
                case "OTDR":
                    Output1Byte(ref binary, 0xED);
                    Output1Byte(ref binary, NOP(0xBB));
                    break;
                case "DAA":
                    Output1Byte(ref binary, NOP(0x27));
                    break;
                case "RLD":
                    Output1Byte(ref binary, 0xED);
                    Output1Byte(ref binary, NOP(0x6F));
                    break;
                case "RRD":
                    Output1Byte(ref binary, 0xED);
                    Output1Byte(ref binary, NOP(0x67));
                    break;
                default:
                    AddErrorInfo(ERROR, 未定義命令, string.Format(AsmMsg.UnimplementedOpcode, Opcode));
                    break;
            }
            return binary;
        }

        #region LD
        /// <summary>
        /// Encodes LD by testing operand shapes in a fixed order and returning at the first match.
        /// The order matters: register, (HL), indexed and (BC)/(DE) forms are tried before the
        /// generic address and immediate forms. This way a parenthesized register is never taken as
        /// an address, and A and HL get their shorter dedicated opcodes.
        /// </summary>
        private Dictionary<int, Binary> LD()
        {
            Dictionary<int, Binary> bin = new Dictionary<int, Binary>();
            // The operand splits into tokens and exactly two are required; any other count is
            // reported before anything is written.
            Tokens[] ops = Operand.Trim().Split();
            if (ops.Length != 2)
            {
                AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
                return bin;
            }
            string lw = ops[0].ToString().ToUpper();   // first token
            string rw = ops[1].ToString().ToUpper();   // second token
            // When CodeTable has a key made of LD followed by both operand texts (operands X and Y
            // give LDXY), the form is ED-prefixed and its second byte comes from the table.
            if (CodeTable.ContainsKey("LD" + lw + rw))
            {
                Output1Byte(ref bin, 0xED);
                Output1Byte(ref bin, CodeTable["LD" + lw + rw]);
                return bin;
            }
            // LD SP,HL is the single byte 0xF9; the IX or IY variant writes the same byte after
            // the index prefix.
            if (lw.Equals("SP") && rw.Equals("HL"))
            {
                Output1Byte(ref bin, 0xF9);
                return bin;
            }
            if (lw.Equals("SP") && IsIdx(rw))
            {
                OutputIdxHeader(ref bin, rw);
                Output1Byte(ref bin, 0xF9);
                return bin;
            }
            // Every form below uses the parsed kind, register number and parenthesis flag of each
            // operand.
            Param lp = ParamAnalysis(ops[0]);  // analysis result of first register
            Param rp = ParamAnalysis(ops[1]);  // analysis result of second register
            // Forms with an IXHL operand take the 0xDD prefix and otherwise use the ordinary 8-bit
            // register encodings, so the other register must pass IsRegP. With lp.Value 4 and
            // rp.Value 7, the second byte is 0x40 + 0x20 + 0x07 = 0x67.
            if (lp.Type == P.IXHL)
            {
                if (IsRegP(rp) >= 0)
                {
                    Output1Byte(ref bin, 0xDD);
                    Output1Byte(ref bin, 0x40 + (lp.Value << 3) + rp.Value);
                    return bin;
                }
                if (rp.Type == P.Exp)
                {
                    Output1Byte(ref bin, 0xDD);
                    // Immediate load: 0x06 plus the register number in bits 3-5, so lp.Value 5
                    // gives 0x2E, followed by the expression passed through Byte.
                    Output1Byte(ref bin, 0x06 + (lp.Value << 3));
                    Output1Byte(ref bin, Byte(Calc(rp.Text)));
                    return bin;
                }
            }
            // The reverse direction, an ordinary register loaded from an IXHL register, uses the
            // same prefix and register formula.
            if (rp.Type == P.IXHL && IsRegP(lp) >= 0)
            {
                Output1Byte(ref bin, 0xDD);
                Output1Byte(ref bin, 0x40 + (lp.Value << 3) + rp.Value);
                return bin;
            }
            // The IYHL forms mirror the IXHL ones, with the 0xFD prefix and IsRegQ in place of
            // IsRegP.
            if (lp.Type == P.IYHL)
            {
                if (IsRegQ(rp) >= 0)
                {
                    Output1Byte(ref bin, 0xFD);
                    Output1Byte(ref bin, 0x40 + (lp.Value << 3) + rp.Value);
                    return bin;
                }
                if (rp.Type == P.Exp)
                {
                    Output1Byte(ref bin, 0xFD);
                    Output1Byte(ref bin, 0x06 + (lp.Value << 3));
                    Output1Byte(ref bin, Byte(Calc(rp.Text)));
                    return bin;
                }
            }
            if (rp.Type == P.IYHL && IsRegQ(lp) >= 0)
            {
                Output1Byte(ref bin, 0xFD);
                Output1Byte(ref bin, 0x40 + (lp.Value << 3) + rp.Value);
                return bin;
            }
            if (lw.Equals("A") && IsRegPair(rp, true) && rp.Value < 2)
            {
                // Pair value 0 selects 0x0A and value 1 selects 0x1A; the store direction below
                // uses 0x02 and 0x12 the same way.
                Output1Byte(ref bin, rp.Value == 0 ? 0x0A : 0x1A);
                return bin;
            }
            if (IsRegPair(lp, true) && lp.Value < 2 && rw.Equals("A"))
            {
                Output1Byte(ref bin, lp.Value == 0 ? 0x02 : 0x12);
                return bin;
            }
            // (HL) as destination uses 0x70 plus the source register number.
            if (IsHL(lp, true) && rp.Type == P.Reg) // LD (HL), r
            {
                Output1Byte(ref bin, 0x70 + rp.Value);
                return bin;
            }
            // Indexed store: index prefix, 0x70 plus the register, then the displacement byte
            // evaluated from the parenthesized text.
            if (IsIdx(lp) && rp.Type == P.Reg) // LD (index + D), r
            {
                OutputIdxHeader(ref bin, lp);
                Output1Byte(ref bin, 0x70 + rp.Value);
                Output1Byte(ref bin, Byte(Calc(lp.Text)));
                return bin;
            }
            // Register to register puts the destination in bits 3-5 and the source in bits 0-2, so
            // destination 7 and source 0 give 0x40 + 0x38 = 0x78.
            if (lp.Type == P.Reg && rp.Type == P.Reg)
            {
                Output1Byte(ref bin, 0x40 + (lp.Value << 3) + rp.Value);
                return bin;
            }
            if (lp.Type == P.Reg && IsHL(rp, true)) // LD r, (HL)
            {
                // 0x46 with the destination in bits 3-5 loads from (HL); destination 2 gives 0x56.
                Output1Byte(ref bin, 0x46 + (lp.Value << 3));
                return bin;
            }
            if (lp.Type == P.Reg && IsIdx(rp)) // LD r, (index + D)
            {
                OutputIdxHeader(ref bin, rp);
                Output1Byte(ref bin, 0x46 + (lp.Value << 3));
                Output1Byte(ref bin, Byte(Calc(rp.Text)));
                return bin;
            }
            // Every parenthesized register form has been tried above, so a parenthesis on the
            // right now means an absolute address, written as two bytes after the opcode.
            if (lw.Equals("A") && rp.Paren)
            {
                Output1Byte(ref bin, 0x3A);
                Output2Bytes(ref bin, Calc(rp.Text));
                return bin;
            }
            if (IsHL(lp, false) && rp.Paren)
            {
                Output1Byte(ref bin, 0x2A);
                Output2Bytes(ref bin, Calc(rp.Text));
                return bin;
            }
            // IX or IY with an address reuses the HL opcode 0x2A after the index prefix; without
            // parentheses, the next check loads an immediate word with 0x21.
            if (IsIdx(lw) && rp.Paren)
            {
                OutputIdxHeader(ref bin, lw);
                Output1Byte(ref bin, 0x2A);
                Output2Bytes(ref bin, Calc(rp.Text));
                return bin;
            }
            if (IsIdx(lw))
            {
                OutputIdxHeader(ref bin, lw);
                Output1Byte(ref bin, 0x21);
                Output2Bytes(ref bin, Calc(rp.Text));
                return bin;
            }
            // Any right operand still unmatched is treated as an immediate byte: 0x36 for (HL),
            // 0x36 after an index prefix and displacement, or the 0x06-based opcode for a
            // register.
            if (IsHL(lp, true)) // LD (HL), n
            {
                Output1Byte(ref bin, 0x36);
                Output1Byte(ref bin, Byte(Calc(rp.Text)));
                return bin;
            }
            // The indexed immediate store writes the displacement before the data byte: prefix,
            // 0x36, d, n.
            if (IsIdx(lp)) // LD (index + D), n
            {
                OutputIdxHeader(ref bin, lp);
                Output1Byte(ref bin, 0x36);
                Output1Byte(ref bin, Byte(Calc(lp.Text)));
                Output1Byte(ref bin, Byte(Calc(rp.Text)));
                return bin;
            }
            if (lp.Type == P.Reg)
            {
                Output1Byte(ref bin, 0x06 + (lp.Value << 3));
                Output1Byte(ref bin, Byte(Calc(rp.Text)));
                return bin;
            }
            // Other pairs loading from an address need the ED prefix and 0x4B plus the pair number
            // in bits 4-5, so pair value 1 gives 0x5B. Without parentheses, the one-byte
            // 0x01-based form loads an immediate word, and pair value 2 gives 0x21.
            if (IsRegPair(lp, false) && rp.Paren)
            {
                Output1Byte(ref bin, 0xED);
                Output1Byte(ref bin, 0x4B + (lp.Value << 4));
                Output2Bytes(ref bin, Calc(rp.Text));
                return bin;
            }
            if (IsRegPair(lp, false))
            {
                Output1Byte(ref bin, 0x01 + (lp.Value << 4));
                Output2Bytes(ref bin, Calc(rp.Text));
                return bin;
            }
            // Stores to an absolute address try A, then IX or IY, then HL before the general ED
            // form, so each of these gets its shorter encoding. The general form puts the pair
            // number in bits 4-5 of 0x43.
            if (lp.Paren && rw.Equals("A"))
            {
                Output1Byte(ref bin, 0x32);
                Output2Bytes(ref bin, Calc(lp.Text));
                return bin;
            }
            if (lp.Paren && IsIdx(rw))
            {
                OutputIdxHeader(ref bin, rw);
                Output1Byte(ref bin, 0x22);
                Output2Bytes(ref bin, Calc(lp.Text));
                return bin;
            }
            if (lp.Paren && IsHL(rp, false))
            {
                Output1Byte(ref bin, 0x22);
                Output2Bytes(ref bin, Calc(lp.Text));
                return bin;
            }
            if (lp.Paren && IsRegPair(rp, false))
            {
                Output1Byte(ref bin, 0xED);
                Output1Byte(ref bin, 0x43 + (rp.Value << 4));
                Output2Bytes(ref bin, Calc(lp.Text));
                return bin;
            }
            // When no shape matched and some operand fails RegCheck, only the first such operand
            // is reported as a bad register; otherwise the whole combination is reported as an
            // illegal operand.
            foreach (Tokens op in ops)
            {
                if (!RegCheck(op))
                {
                    AddErrorInfo(ERROR, レジスタ不正, string.Format(AsmMsg.IncorrectRegister, op.ToString()));
                    return bin;
                }
            }
            AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
            return bin;
        }
        #endregion

        #region EX
        /// <summary>
        /// Encodes EX for fixed operand combinations by comparing the upper-cased texts, with the
        /// operands in the order each test gives; anything else ends in the same register or
        /// operand errors as LD.
        /// </summary>
        private Dictionary<int, Binary> EX()
        {
            Dictionary<int, Binary> bin = new Dictionary<int, Binary>();
            Tokens[] ops = Operand.Trim().Split();
            if (ops.Length != 2)
            {
                AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
                return bin;
            }
            string lw = ops[0].ToString().ToUpper();   // first token
            string rw = ops[1].ToString().ToUpper();   // second token
            // DE,HL and AF,AF' are matched as literal text before any parsing: EX DE,HL is 0xEB
            // and EX AF,AF' is 0x08.
            if (lw.Equals("DE") && rw.Equals("HL"))
            {
                Output1Byte(ref bin, 0xEB);
                return bin;
            }
            if (lw.Equals("AF") && rw.Equals("AF'"))
            {
                Output1Byte(ref bin, 0x08);
                return bin;
            }
            Param lp = ParamAnalysis(ops[0]);  // analysis result of first register
            // The (SP) forms use 0xE3, preceded by the index prefix when the second operand is IX
            // or IY.
            if (IsRegPair(lp, true) && lp.Text.Equals("SP") && rw.Equals("HL"))
            {
                Output1Byte(ref bin, 0xE3);
                return bin;
            }
            if (IsRegPair(lp, true) && IsIdx(rw))
            {
                OutputIdxHeader(ref bin, rw);
                Output1Byte(ref bin, 0xE3);
                return bin;
            }
            foreach (Tokens op in ops)
            {
                if (!RegCheck(op))
                {
                    AddErrorInfo(ERROR, レジスタ不正, string.Format(AsmMsg.IncorrectRegister, op.ToString()));
                    return bin;
                }
            }
            AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
            return bin;
        }
        #endregion

        #region PUSH/POP
        /// <summary>
        /// Encodes PUSH or POP by looking up bytes in CodeTable under the Opcode text, so one
        /// method serves both instructions.
        /// </summary>
        private Dictionary<int, Binary> PushPopZ80()
        {
            Dictionary<int, Binary> bin = new Dictionary<int, Binary>();
            string o = Operand.Trim().ToString().ToUpper();
            switch (o)
            {
                case "AF":   // PUSH/POP AF
                    // AF uses its own table entry rather than the pair-number formula below.
                    Output1Byte(ref bin, CodeTable[Opcode + "AF"]);
                    return bin;
                case "IX": case "IY":   // PUSH/POP IX or IY
                    // IX and IY share the byte stored under the IX key; the prefix written first
                    // tells them apart.
                    OutputIdxHeader(ref bin, o);
                    Output1Byte(ref bin, CodeTable[Opcode + "IX"]);
                    return bin;
                default:
                    // Only pair numbers 0 to 2 are accepted here. The base opcode gets the number
                    // in bits 4-5, so number 2 adds 0x20; any other result, including a negative
                    // lookup, is reported as a bad register.
                    int rp = IsRegPair(o);
                    if (rp >= 0 && rp < 3)
                    {
                        Output1Byte(ref bin, CodeTable[Opcode] + (rp << 4));
                        return bin;
                    }
                    break;
            }
            AddErrorInfo(ERROR, レジスタ不正, string.Format(AsmMsg.IncorrectRegister, Operand.ToString()));
            return bin;
        }
        #endregion

        #region RLC/RRC/RL/RR/SLA/SRA/SRL/SLL
        /// <summary>
        /// Encodes RLC and RRC, taking the CodeTable entry for the mnemonic as the (HL) form of the
        /// CB-prefixed opcode. A register form keeps the upper five bits and puts the register
        /// number in the lower three, so a table value of 0x0E with register 2 gives 0x0A.
        /// </summary>
        private Dictionary<int, Binary> RlcRrc()
        {
            Dictionary<int, Binary> bin = new Dictionary<int, Binary>();
            Param op0;
            Param op1;
            int opcode;
            // When IsUndefined is set, a comma selects the two-operand indexed form whose second
            // operand is a register. Otherwise the whole operand is one parameter, and op1 stays a
            // fresh Param, which the checks below expect to read as P.Empty.
            if (IsUndefined && Operand.Contains(","))
            {
                Tokens[] ops = Operand.Trim().Split();
                op0 = ParamAnalysis(ops[0]);
                op1 = ParamAnalysis(ops[1]);
            }
            else
            {
                op0 = ParamAnalysis(Operand.Trim());
                op1 = new Param();
            }
            opcode = CodeTable[Opcode];
            if (op0.Type == P.Reg && op1.Type == P.Empty)
            {
                Output1Byte(ref bin, 0xCB);
                Output1Byte(ref bin, (opcode & 0xF8) + op0.Value);
                return bin;
            }
            if (IsHL(op0, true) && op1.Type == P.Empty)
            {
                Output1Byte(ref bin, 0xCB);
                // The (HL) form writes the table value unchanged after 0xCB.
                Output1Byte(ref bin, opcode);
                return bin;
            }
            // Indexed forms write the prefix, 0xCB, the displacement, then the opcode, so the
            // displacement sits between the two opcode bytes. A register second operand replaces
            // the low three bits, just as in the register form.
            if (IsIdx(op0) && (op1.Type == P.Empty || op1.Type == P.Reg))
            {
                if (op1.Type == P.Reg)
                {
                    opcode = (opcode & 0xF8) + op1.Value;
                }
                OutputIdxHeader(ref bin, op0);
                Output1Byte(ref bin, 0xCB);
                Output1Byte(ref bin, Byte(Calc(op0.Text)));
                Output1Byte(ref bin, opcode);
                return bin;
            }
            AddErrorInfo(ERROR, レジスタ不正, string.Format(AsmMsg.IncorrectRegister, Operand.ToString()));
            return bin;
        }

        /// <summary>
        /// Encodes RL, RR, SLA, SRA, SRL and SLL with the same operand checks and byte layout as
        /// RlcRrc; the opcode comes from the CodeTable entry for the mnemonic.
        /// </summary>
        private Dictionary<int, Binary> RlRrSlaSraSrl()
        {
            Dictionary<int, Binary> bin = new Dictionary<int, Binary>();
            Param op0;
            Param op1;
            int opcode;
            if (IsUndefined && Operand.Contains(","))
            {
                Tokens[] ops = Operand.Trim().Split();
                op0 = ParamAnalysis(ops[0]);
                op1 = ParamAnalysis(ops[1]);
            }
            else
            {
                op0 = ParamAnalysis(Operand);
                op1 = new Param();
            }
            opcode = CodeTable[Opcode];
            if (op0.Type == P.Reg && op1.Type == P.Empty)
            {
                Output1Byte(ref bin, 0xCB);
                Output1Byte(ref bin, (opcode & 0xF8) + op0.Value);
                return bin;
            }
            if (IsHL(op0, true) && op1.Type == P.Empty)
            {
                Output1Byte(ref bin, 0xCB);
                Output1Byte(ref bin, opcode);
                return bin;
            }
            // Same indexed layout as above: prefix, 0xCB, displacement, then the opcode, with its
            // low bits replaced when a register follows.
            if (IsIdx(op0) && (op1.Type == P.Empty || op1.Type == P.Reg))
            {
                if (op1.Type == P.Reg)
                {
                    opcode = (opcode & 0xF8) + op1.Value;
                }
                OutputIdxHeader(ref bin, op0);
                Output1Byte(ref bin, 0xCB);
                Output1Byte(ref bin, Byte(Calc(op0.Text)));
                Output1Byte(ref bin, opcode);
                return bin;
            }
            AddErrorInfo(ERROR, レジスタ不正, string.Format(AsmMsg.IncorrectRegister, Operand.ToString()));
            return bin;
        }
        #endregion
    }
}
