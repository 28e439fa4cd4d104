/*
 * Encodes 8080-style instructions into address-to-byte dictionaries, breaks source lines into
 * tokens and fields, and links relocatable objects into one image. LineAnalysis fills the shared
 * fields Label, PLabel, Opcode, Operand and Comment, and the encoder methods read Opcode and
 * Operand from them, so a line must be analysed before it is encoded. Each encoder builds its
 * result through Output1Byte and Output2Bytes and reports bad operands through AddErrorInfo.
 * Register operands may be written as names or as numeric expressions evaluated by Calc. _Link
 * runs LinkPass1 and then LinkPass2, because relocation in pass 2 needs the start addresses that
 * pass 1 assigns.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;

namespace AsmLibrary
{
	/// <summary>
	/// Asm80Libクラス
	/// </summary>
	public partial class Asm80Lib : AsmLib
	{
		#region リトルアセンブラの処理
		/// <summary>
		/// MOV
		/// </summary>
		/// <returns>オブジェクトデータ辞書</returns>
		private Dictionary<int, Binary> MOV()	//MOV
		{
			Dictionary<int, Binary> rt = new Dictionary<int, Binary>();

			// Split breaks the operand tokens into separate operands, and anything other than
			// exactly two gives an error and an empty result.
			AsmLib.Tokens[] param = Operand.Trim().Split();
			if (param.Length != 2) { AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString())); return rt; }
			Param p0 = ParamAnalysis(param[0]);
			Param p1 = ParamAnalysis(param[1]);
            if (p0.Type == P.Reg && p1.Type == P.Reg)
            {   // MOV r1,r2
                // Destination goes in bits 3-5 and source in bits 0-2, e.g. values 2 and 3 give
                // 0x40 + 0x10 + 3 = 0x53.
                Output1Byte(ref rt, 0x40 + (p0.Value << 3) + p1.Value);
            }
            else if (p0.Type == P.Reg && p1.Text.ToUpper().Equals("M"))
            {   // MOV r1,m
                Output1Byte(ref rt, 0x46 + (p0.Value << 3));
            }
            else if (p0.Text.ToUpper().Equals("M") && p1.Type == P.Reg)
            {   // MOV m,r2
                Output1Byte(ref rt, 0x70 + p1.Value);
            }
            else
            {   //  MOV r1,r2 or m
                // When neither operand parses as a register name, both are evaluated as
                // expressions: values 0-5 and 7 stand for registers and 6 stands for memory. A
                // pair of 6 and 6 matches no branch and is reported as an illegal operand.
                int r1 = Calc(param[0]).Value;
                int r2 = Calc(param[1]).Value;
                if ((r1 >= 0 && r1 <= 5 || r1 == 7) && (r2 >= 0 && r2 <= 5 || r2 == 7))
                {   // MOV r1,r2
                    Output1Byte(ref rt, 0x40 + (r1 << 3) + r2);
                }
                else if ((r1 >= 0 && r1 <= 5 || r1 == 7) && (r2 == 6))
                {   // MOV r,m
                    Output1Byte(ref rt, 0x46 + (r1 << 3));
                }
                else if (r1 == 6 && (r2 >= 0 && r2 <= 5 || r2 == 7))
                {   // MOV m,r
                    Output1Byte(ref rt, 0x70 + r2);
                }
                else { AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString())); }
            }

			return rt;
		}
		/// <summary>
		/// MVI
		/// </summary>
		/// <returns>オブジェクトデータ辞書</returns>
		private Dictionary<int, Binary> MVI()	//MVI
		{
			Dictionary<int, Binary> rt = new Dictionary<int, Binary>();

			AsmLib.Tokens[] param = Operand.Trim().Split();
			if (param.Length != 2) { AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString())); return rt; }
			Param p0 = ParamAnalysis(param[0]);
			Param p1 = ParamAnalysis(param[1]);
			if (p0.Type == P.Reg)
			{	// MVI r,data
				// The register goes in bits 3-5 and the immediate byte follows, e.g. value 7 gives
				// 0x06 + 0x38 = 0x3E.
				Output1Byte(ref rt, 0x06 + (p0.Value << 3));
				Output1Byte(ref rt, Byte(Calc(p1.Text)));
			}
			else if (p0.Text.ToUpper().Equals("M"))
			{	// MVI M,data
				Output1Byte(ref rt, 0x36);
				Output1Byte(ref rt, Byte(Calc(p1.Text)));
			}
			else
			{	// MVI r,data or MVI M,data
				int ir = Calc(param[0]).Value;
				int im = Calc(param[1]).Value;
				// Value 6 selects memory, and 0x36 is the same as 0x06 + (6 << 3).
				if (ir >= 0 && ir <= 5 || ir == 7)
				{	// MVI r,data
					Output1Byte(ref rt, 0x06 + (ir << 3));
					Output1Byte(ref rt, Byte(Calc(p1.Text)));
				}
				else if (ir == 6)
				{	// MVI M,data
					Output1Byte(ref rt, 0x36);
					Output1Byte(ref rt, Byte(Calc(p1.Text)));
				}
				else { AddErrorInfo(ERROR, レジスタ不正, string.Format(AsmMsg.IncorrectRegister, p0.Text)); }
			}

			return rt;
		}
		/// <summary>
		/// LDAX,STAX
		/// </summary>
		/// <returns>オブジェクトデータ辞書</returns>
		private Dictionary<int, Binary> LdaxStax()	//LDAX,STAX
		{
			Dictionary<int, Binary> rt = new Dictionary<int, Binary>();

			// With the operand text appended to the mnemonic, "LDAX" with "B" becomes "LDAXB",
			// which is looked up directly in CodeTable.
			string mnemonic = Opcode.ToUpper() + Operand.ToString().ToUpper();
			if (mnemonic == "LDAXB" || mnemonic == "LDAXD" || mnemonic == "STAXB" || mnemonic == "STAXD")
			{   //  I-8080互換
				Output1Byte(ref rt, CodeTable[mnemonic]);
			}
			else
			{   //  標準或はインテル拡張記法
				// A numeric operand is accepted only as 0 (meaning B) or 2 (meaning D), and it is
				// turned back into the letter form for the table lookup.
				int rp = Calc(Operand).Value;
				if (rp == 0 || rp == 2)
				{
					mnemonic = Opcode.ToUpper() + (rp == 0 ? "B" : "D");	//LDAX,STAX
					Output1Byte(ref rt, CodeTable[mnemonic]);
				}
				else { AddErrorInfo(ERROR, レジスタ不正, string.Format(AsmMsg.IncorrectRegister, Operand.ToString())); }
			}

			return rt;
		}
		/// <summary>
		/// LXI
		/// </summary>
		/// <returns>オブジェクトデータ辞書</returns>
		private Dictionary<int, Binary> LXI()		//LXI
		{
			Dictionary<int, Binary> rt = new Dictionary<int, Binary>();

			AsmLib.Tokens[] param = Operand.Trim().Split();
			if (param.Length != 2) { AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString())); return rt; }
			int rp = IsRegPair(param[0].ToString());
			if (rp >= 0)
			{	// LXI rr,data
				// The pair index goes in bits 4-5 and a two-byte value follows, e.g. pair index 2
				// gives 0x21.
				Output1Byte(ref rt, 0x01 + (rp << 4));
				Output2Bytes(ref rt, Calc(param[1]));
			}
			else
			{	// LXI rr,data
				int c = Calc(param[0]).Value;
				// Numeric pair operands must be even values from 0 to 6, and they are halved into
				// the pair index, so 4 gives 0x01 + (2 << 4) = 0x21.
				if (c == 0 || c == 2 || c == 4 || c == 6)
				{	// LXI rr,data
					Output1Byte(ref rt, 0x01 + ((c / 2) << 4));
					Output2Bytes(ref rt, Calc(param[1]));
				}
				else { AddErrorInfo(ERROR, レジスタ不正, string.Format(AsmMsg.IncorrectRegister, param[0].ToString())); }
			}

			return rt;
		}
		/// <summary>
		/// PUSH,POP
		/// </summary>
		/// <returns>オブジェクトデータ辞書</returns>
		private Dictionary<int, Binary> PushPop8080()	//PUSH,POP
		{
			Dictionary<int, Binary> rt = new Dictionary<int, Binary>();

			string rp = Operand.ToString().ToUpper();
			// PSW has its own CodeTable entry under the opcode plus "AF" instead of being added as
			// a pair index.
			if (rp.Equals("PSW"))
			{
				Output1Byte(ref rt, CodeTable[Opcode + "AF"]);
			}
			else
			{
				int rr = IsRegPair(rp);
				// Only pair indexes 0-2 from IsRegPair are taken here; any other name falls
				// through to expression evaluation.
				if (rr >= 0 && rr < 3)
				{	// PUSH,POP rr
					Output1Byte(ref rt, CodeTable[Opcode] + (rr << 4));
				}
				else
				{   // PUSH,POP rr
					int c = Calc(Operand).Value;
					if (c == 0 || c == 2 || c == 4 || c == 6)
					{   // PUSH,POP rr
						// Even values 0-6 are halved, so 6 reaches index 3 and adds 0x30 to the
						// base code.
						Output1Byte(ref rt, CodeTable[Opcode] + ((c / 2) << 4));
					}
					else { AddErrorInfo(ERROR, レジスタ不正, string.Format(AsmMsg.IncorrectRegister, rp)); }
				}
			}

			return rt;
		}
		/// <summary>
		/// ADD,ADC,SUB,SBB,ANA,ORA,XRA,CMP
		/// </summary>
		/// <returns>オブジェクトデータ辞書</returns>
		private Dictionary<int, Binary> AddAdcSubSbbAnaOraXraCmp()	//ADD,ADC,SUB,SBB,ANA,ORA,XRA,CMP
		{
			Dictionary<int, Binary> rt = new Dictionary<int, Binary>();

			string r = Operand.ToString().ToUpper();
			// Memory has its own table entry; register forms add the register number to the low
			// three bits of the base code.
			if (r.Equals("M"))
			{
				Output1Byte(ref rt, CodeTable[Opcode + "M"]);	//ADD,ADC,SUB,SBB,ANA,ORA,XRA,CMP M
			}
			else
			{
				int reg = IsReg(r);
				if (reg >= 0)
				{   // ADD,ADC,SUB,SBB,ANA,ORA,XRA,CMP r 
					Output1Byte(ref rt, CodeTable[Opcode] + reg);
				}
				else
				{	// ADD,ADC,SUB,SBB,ANA,ORA,XRA,CMP r 
					int c = Calc(Operand).Value;
					// Any value from 0 to 7 is added to the base code unchanged.
					if (c >= 0 && c <= 7)
					{	// ADD,ADC,SUB,SBB,ANA,ORA,XRA,CMP r 
						Output1Byte(ref rt, CodeTable[Opcode] + c);
					}
					else { AddErrorInfo(ERROR, レジスタ不正, string.Format(AsmMsg.IncorrectRegister, Operand.ToString())); }
				}
			}

			return rt;
		}
		/// <summary>
		/// INR,DCR
		/// </summary>
		/// <returns>オブジェクトデータ辞書</returns>
		private Dictionary<int, Binary> InrDcr()		//INR,DCR
		{
			Dictionary<int, Binary> rt = new Dictionary<int, Binary>();

			string r = Operand.ToString().ToUpper();
			if (r.Equals("M"))
			{
				Output1Byte(ref rt, CodeTable[Opcode + "M"]);	//INR,DCR M
			}
			else
			{
				int reg = IsReg(r);
				if (reg >= 0)
				{	// INR,DCR r
					// Unlike the arithmetic group, the register number is shifted into bits 3-5,
					// e.g. 3 adds 0x18.
					Output1Byte(ref rt, CodeTable[Opcode] + (reg << 3));
				}
				else
				{	// INR,DCR r
					int c = Calc(Operand).Value;
					if (c >= 0 && c <= 7)
					{	// INR,DCR r
						Output1Byte(ref rt, CodeTable[Opcode] + (c << 3));
					}
					else { AddErrorInfo(ERROR, レジスタ不正, string.Format(AsmMsg.IncorrectRegister, Operand.ToString())); }
				}
			}

			return rt;
		}
		/// <summary>
		/// DAD,INX,DCX
		/// </summary>
		/// <returns>オブジェクトデータ辞書</returns>
		private Dictionary<int, Binary> DadInxDcx()	//DAD,INX,DCX
		{
			Dictionary<int, Binary> rt = new Dictionary<int, Binary>();

			string rp = Operand.ToString().ToUpper();
			// IsRegPair here has no upper bound check, unlike PushPop8080.
			int rr = IsRegPair(rp);
			if (rr >= 0)
			{   // DAD,INX,DCX rr
				Output1Byte(ref rt, CodeTable[Opcode] + (rr << 4));
			}
			else
			{   // DAD,INX,DCX rr
				int c = Calc(Operand).Value;
				if (c == 0 || c == 2 || c == 4 || c == 6)
				{   // DAD,INX,DCX rr
					Output1Byte(ref rt, CodeTable[Opcode] + ((c / 2) << 4));
				}
				else { AddErrorInfo(ERROR, レジスタ不正, string.Format(AsmMsg.IncorrectRegister, Operand.ToString())); }
			}

			return rt;
		}
		/// <summary>
		/// Jcc
		/// </summary>
		/// <returns>オブジェクトデータ辞書</returns>
		private Dictionary<int, Binary> Jcc()		//Jcc
		{
			Dictionary<int, Binary> rt = new Dictionary<int, Binary>();

			// The condition is the opcode without its first letter, so "JNZ" passes "NZ" to IsCC.
			// Its index goes in bits 3-5, e.g. index 1 gives 0xCA, and a two-byte address follows.
			int cc = IsCC(Opcode.Substring(1));
			Output1Byte(ref rt, 0xc2 + (cc << 3));
			Output2Bytes(ref rt, Calc(Operand));

			return rt;
		}
		/// <summary>
		/// Ccc
		/// </summary>
		/// <returns>オブジェクトデータ辞書</returns>
		private Dictionary<int, Binary> Ccc()		//Ccc
		{
			Dictionary<int, Binary> rt = new Dictionary<int, Binary>();

			int cc = IsCC(Opcode.Substring(1));
			// Same layout as Jcc on base 0xC4: condition index in bits 3-5 followed by a two-byte
			// address.
			Output1Byte(ref rt, 0xc4 + (cc << 3));
			Output2Bytes(ref rt, Calc(Operand));

			return rt;
		}
		/// <summary>
		/// Rcc
		/// </summary>
		/// <returns>オブジェクトデータ辞書</returns>
		private Dictionary<int, Binary> Rcc()		//Rcc
		{
			Dictionary<int, Binary> rt = new Dictionary<int, Binary>();

			int cc = IsCC(Opcode.Substring(1));
			// The one-byte return code 0xC0 + (cc << 3) is passed to NOP, and NOP's result is what
			// gets emitted; there is no operand.
			Output1Byte(ref rt, NOP(0xc0 + (cc << 3)));

			return rt;
		}
		/// <summary>
		/// パラメータ解析
		/// </summary>
		/// <param name="token">パラメータ</param>
		/// <returns>パラメータ解析結果</returns>
		private Param ParamAnalysis(Tokens token)
		{
			// Chooses Z80 parsing according to the current IsZ80 setting.
			return ParamAnalysis(token, IsZ80);
		}
		/// <summary>
		/// パラメータ解析
		/// </summary>
		/// <param name="token">パラメータ</param>
		/// <param name="z80">Z80指定</param>
		/// <returns>パラメータ解析結果</returns>
		private Param ParamAnalysis(Tokens token, bool z80)
		{
			Param rp = new Param();
			int n = 0;
			string t = token.ToString();
			// The empty check comes first because the later tests index t[0].
			if (t.Equals("")) { rp.Type = P.Err; return rp; }
			if ((n = IsReg(t)) >= 0) { rp.Type = P.Reg; rp.Text = t.ToUpper(); rp.Value = n; return rp; }
			if ((n = IsRegPair(t, true)) >= 0) { rp.Type = P.RegPair; rp.Text = t.ToUpper(); rp.Value = n; return rp; }
			// The index-register halves are recognised only when IsUndefined is set, with value 4
			// for the high half and 5 for the low half.
			if (IsUndefined && (t.ToUpper().Equals("IXH") || t.ToUpper().Equals("IXL"))) { rp.Type = P.IXHL; rp.Text = t.ToUpper(); rp.Value = rp.Text.Equals("IXH") ? 4 : 5; return rp; }
			if (IsUndefined && (t.ToUpper().Equals("IYH") || t.ToUpper().Equals("IYL"))) { rp.Type = P.IYHL; rp.Text = t.ToUpper(); rp.Value = rp.Text.Equals("IYH") ? 4 : 5; return rp; }
			// Parenthesised forms are examined only in Z80 mode; anything else that is not a
			// register is kept as a plain expression.
			if (!z80 || !t[0].Equals('(')) { rp.Type = P.Exp; rp.Text = t; return rp; }
			if (!t[t.Length - 1].Equals(')')) { rp.Type = P.Exp; rp.Text = t; return rp; }
			t = t.Substring(1, t.Length - 2).Trim();
			rp.Paren = true;
			if ((n = IsRegPair(t, true)) >= 0) { rp.Type = P.RegPair; rp.Text = t.ToUpper(); rp.Value = n; return rp; }
			Tokens to = LexAnalysis(t, true, false);
			// For an indexed form the register name is dropped and the rest becomes an expression,
			// so "(IX+5)" gives inner text "IX+5" and Text "0+5".
			if (to.Text.ToUpper().Equals("IX")) { rp.Type = P.IX; rp.Text = "0" + t.Substring(2); return rp; }
			if (to.Text.ToUpper().Equals("IY")) { rp.Type = P.IY; rp.Text = "0" + t.Substring(2); return rp; }
			rp.Type = P.Exp;
			rp.Text = t;
			return rp;
		}
		/// <summary>
		/// 字句解析
		/// </summary>
		/// <param name="text">解析する文字列</param>
		/// <param name="operand">Operand有効無効</param>
		/// <param name="comment">コメント有効無効</param>
		/// <returns>解析結果</returns>
		private Tokens LexAnalysis(string text, bool operand, bool comment)
		{
			int index = 0;
			// Starts scanning at the beginning of the text, and the end position is discarded.
			return LexAnalysis(text, ref index, operand, comment);
		}
		/// <summary>
		/// 字句解析
		/// </summary>
		/// <param name="text">解析する文字列</param>
		/// <param name="i">解析開始位置/解析終了位置</param>
		/// <param name="operand">Operand有効無効</param>
		/// <param name="comment">コメント有効無効</param>
		/// <returns>解析結果</returns>
		private Tokens LexAnalysis(string text, ref int i, bool operand, bool comment)
		{
			Tokens token = new Tokens();
			// Number forms are tried in order: hex, then binary, then octal, then decimal. Each
			// try rewinds i when its suffix is missing. Hex must come first because B and D are
			// also hex digits, so "10BH" is read as hex.
			while (i < text.Length)
			{
				// In operand mode a semicolon ends scanning and is left at i for the caller.
				if (operand && text[i].Equals(';')) { break; }      //コメント
				if (text[i].Equals(' ') || text[i].Equals('\t'))
				{   // 空白
					string w = text[i++].ToString();
					while (i < text.Length && (text[i].Equals(' ') || text[i].Equals('\t'))) { w += text[i++].ToString(); }
					token.Add(w, Type.Blank);
					continue;
				}
				int id;
				string b;
				if (char.IsDigit(text[i]))
				{   // 数字
					id = i;
					b = text[i++].ToString();
					while (i < text.Length && Regex.IsMatch(text[i].ToString(), @"[0-9A-Fa-f\$]")) { b += text[i++].ToString(); }
					if (i < text.Length && text[i].ToString().ToUpper().Equals("H")) { token.Add(b + text[i++].ToString(), Type.Value); continue; }
					i = id;
				}
				if (text[i].Equals('0') || text[i].Equals('1'))
				{   // バイナリ数値列
					int s = i;
					string t = text[i++].ToString();
					while (i < text.Length && (text[i].Equals('0') || text[i].Equals('1') || text[i].Equals('$')))
					{ t += text[i++].ToString(); }
					// "101B" passes the hex test without an H and is rewound, then matches here as
					// binary. Digit strings longer than 16 characters are not treated as binary.
					if (t.Length <= 16 && i < text.Length && text[i].ToString().ToUpper().Equals("B")) { token.Add(t + text[i++].ToString(), Type.Value); continue; }
					i = s;
				}
				if (text[i] >= '0' && text[i] <= '7')
				{   // 8進数数値列
					int x = i;
					string o = text[i++].ToString();
					while (i < text.Length && ((text[i] >= '0' && text[i] <= '7') || text[i].Equals('$'))) { o += text[i++].ToString(); }
					// Octal numbers take an O or Q suffix, and the suffix is kept in the token
					// text.
					if (i < text.Length && (text[i].ToString().ToUpper().Equals("O") || text[i].ToString().ToUpper().Equals("Q"))) { token.Add(o + text[i++].ToString(), Type.Value); continue; }
					i = x;
				}
				if (char.IsDigit(text[i]))
				{   // 10進数数値列
					string d = text[i++].ToString();
					while (i < text.Length && (char.IsDigit(text[i]) || text[i].Equals('$'))) { d += text[i++].ToString(); }
					// The decimal suffix D is skipped, and '$' separators are removed, so "1$000"
					// becomes "1000".
					if (i < text.Length && text[i].ToString().ToUpper().Equals("D")) { i++; }
					d = d.Replace("$", "");
					token.Add(d, Type.Value);
				}
				else if (char.IsLetter(text[i]) || text[i].Equals('_') || text[i].Equals('?') || text[i].Equals('@') || text[i].Equals('$'))
				{   // 識別子(label,register,operator,reserv)
					string w = text[i++].ToString();
					while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i].Equals('_') || text[i].Equals('?') || text[i].Equals('@') || text[i].Equals('$'))) { w += text[i++].ToString(); }
					// A single special character alone is not taken as an identifier.
					if (w.Equals("_") || w.Equals("?") || w.Equals("@") || w.Equals("$") || w.Equals("#")) { token.Add(w, Type.Other); continue; }
					Type t = Type.Label;
					if (Registers.Contains(w))
					{
						t = Type.Register;
						// In Z80 mode, on an EX line, AF followed by a quote is read as one
						// register token "AF'".
						if (operand && IsZ80 && IsOpcode("EX") && w.ToUpper().Equals("AF"))
						{
							if (i < text.Length && text[i].Equals('\'')) { w += text[i++]; }
						}
					}
					if (Operators.Contains(w))
					{
						t = Type.Operator;
					}
					if (!IsZ80 && ResvTable.ContainsKey(w)) { t = Type.Reserved; }
					// The third argument is the name with '$' removed, while the token text keeps
					// it.
					token.Add(w, t, w.Replace("$", ""));
				}
				else
				{
					// Quotes start strings in operand mode, except on a Z80 EX line. Angle
					// brackets also start strings when the opcode is not a plain mnemonic, or is
					// IRP or IRPC.
					if (operand && (!IsZ80 || !IsOpcode("EX")) && (text[i].Equals('\"') || text[i].Equals('\'') || (!(Mnemonic.Contains(Opcode) && !Opcode.Equals("IRP") && !Opcode.Equals("IRPC")) && (text[i].Equals('<') || text[i].Equals('>')))))
					{	// 文字列 例：MVI A,'a'
						// A '<' string is closed by '>', any other by the same quote. The raw text
						// keeps the delimiters and the value does not, so 'a' gives value a. A
						// string with no closing delimiter runs to the end of the line.
						char d = text[i].Equals('<') ? '>' : text[i];
						string s = text[i++].ToString();
						string w = "";
						char c;
						while (i < text.Length)
						{
							s += (c = text[i]).ToString();
							if ((text[i++]).Equals(d)) { break; }
							w += c.ToString();
						}
						token.Add(s, Type.String, w);
					}
					else if (text[i].Equals('<'))
					{	// 区切り文字 <
						string w = text[i++].ToString();
						// Two-character operators <>, <= and << are joined into one token.
						if (i < text.Length && (text[i].Equals('>') || text[i].Equals('=') || text[i].Equals('<'))) { w += text[i++].ToString(); }
						token.Add(w, Type.Other);
					}
					else if (text[i].Equals('>'))
					{	// 区切り文字 >
						string w = text[i++].ToString();
						if (i < text.Length && (text[i].Equals('=') || text[i].Equals('>'))) { w += text[i++].ToString(); }
						token.Add(w, Type.Other);
					}
					else if (text[i].Equals(','))
					{   // 区切り文字 ,
						token.Add((text[i++]).ToString(), Type.Other);
					}
					else
					{   // 区切り文字
						token.Add((text[i++]).ToString(), Type.Other);
					}
				}
			}
			// Removes the blank that came before a comment or the end of the line.
			if (operand && token.Count() > 0 && token[token.Count() - 1].Type == Type.Blank) { token.RemoveAt(token.Count() - 1); }
			// Because only operand mode stops at ';', the comment token can appear only when both
			// flags are set. i is then moved to the end of the text.
			if (comment && i < text.Length && text[i].Equals(';')) { token.Add(text.Substring(i), Type.Comment); i = text.Length; }
			return token;
		}
		/// <summary>
		/// ソース行解析
		/// </summary>
		/// <param name="asmText">ソース行解析</param>
		private void LineAnalysis(AsmText asmText)
		{
			int index = 0;
			string text = asmText.Text;
			// The shared line fields are reset so that nothing from the previous line is carried
			// over.
			Label = "";
			PLabel = "";
			Opcode = "";
			Comment = "";
			SFile = asmText.FileName;
			SLine = asmText.Line;
			LKey = asmText.SeqNo;
			Operand.Clear();

			// Only an asterisk in the first column makes a comment line; blank lines are kept
			// whole as Comment.
			if (text.Trim().Equals("") || text.StartsWith("*")) { Comment = text; return; }  // 行コメント
			while (index < text.Length && (text[index].Equals(' ') || text[index].Equals('\t'))) { index++; }   // 先頭空白
			string l = "";
			string o = "";
			string p = "";
			// The first word ends at whitespace, a colon or a semicolon, and one or two colons
			// after it are kept in p.
			while (index < text.Length && !text[index].Equals(' ') && !text[index].Equals('\t') && !text[index].Equals(':') && !text[index].Equals(';')) { l += text[index++].ToString(); }
			if (index < text.Length && text[index].Equals(':')) {
				p = text[index++].ToString();
				if (index < text.Length && text[index].Equals(':')) { p += text[index++].ToString(); }
			}
			while (index < text.Length && (text[index].Equals(' ') || text[index].Equals('\t'))) { index++; }
			int opIndex = index;
			while (index < text.Length && !text[index].Equals(' ') && !text[index].Equals('\t') && !text[index].Equals(';')) { o += text[index++].ToString(); }
			// A trailing colon always marks a label. PLabel keeps the colons and '$', while Label
			// has '$' removed.
			if (!p.Equals(""))		//ラベル定義
			{
				PLabel = l + p;
				Label = l.Replace("$", "");
				Opcode = o;
			}
			else if (o.ToUpper().Equals("EQU") || o.ToUpper().Equals("SET") || o.ToUpper().Equals("MACRO"))		//ラベル
			{
				PLabel = l + p;
				Label = l.Replace("$", "");
				Opcode = o;
			}
			else if (Mnemonic.Contains((l + p).ToUpper()) || MacroTable.ContainsKey(l + p))	//マクロ実行,EQU,SET,
			{
				Opcode = l;
				index = opIndex;
			}
			else if (Mnemonic.Contains(o.ToUpper()) || MacroTable.ContainsKey(o))		//命令
			{
				PLabel = l + p;
				Label = l.Replace("$", "");
				Opcode = o;
			}
			else
			{
				Opcode = l;
				index = opIndex;
			}
			while (index < text.Length && (text[index].Equals(' ') || text[index].Equals('\t'))) { index++; }
			// Operand tokens stop at ';' and Comment keeps the rest, including the semicolon. With
			// "LOOP: MOV A,B ; x", Opcode is MOV, the operand is A , B, and Comment is "; x".
			Operand = LexAnalysis(text, ref index, true, false);
			Comment = text.Substring(index);
		}
		#endregion

		#region External関連処理メソッド
		/// <summary>
		/// 再配置可能オブジェクトLink
		/// </summary>
		/// <param name="bin">出力用に使用するバイト配列</param>
		/// <param name="location">リンク開始位置</param>
		/// <returns>リターンコード 0=正常</returns>
		private int _Link(out byte[] bin, int location)
		{
			// Location is set to -1, meaning nothing has been placed yet, and LinkPass1 relies on
			// this.
			Location = -1;
			Obj.Clear();
			Err.Clear();
			try
			{
				// Both passes work on LinkObj and LabelTable, and any exception becomes a link
				// error instead of escaping.
				LinkPass1(location);
				LinkPass2();
			}
			catch (Exception e)
			{
				AddLinkErr(ERROR, リンク不正, e.Message);
			}
			// The start and entry address is the lowest address emitted, or the requested location
			// when Obj is empty; EndAddr is one past the last byte of the image.
			StartAddr = EntryAddr = (Obj.Keys.Count > 0) ? Obj.Keys.Min() : location;
			bin = GetBinary();
			EndAddr = StartAddr + bin.Length;
			return RCode;
		}
		/// <summary>
		/// External関連処理
		/// remark パス１
		/// </summary>
		/// <param name="location">リンク開始位置</param>
		private void LinkPass1(int location)
		{
			// Relocatable objects are placed after the highest End of any absolute object.
			foreach (RelocatableObject rObj in LinkObj)		//絶対セグメントの最大位置を求める
			{
				if (rObj.Segment == Segment.Aseg && Location < rObj.End) { Location = rObj.End; }
			}
			foreach (RelocatableObject rObj in LinkObj)		//絶対以外の再配置可能オブジェクトを配置する
			{
				if (rObj.Segment != Segment.Aseg)
				{
					// Objects are placed in list order, each one address past the previous End,
					// which is the last occupied address. Before this line End is an offset. With
					// location 0x100 and End 0x1F, Start becomes 0x100 and End 0x11F, so the next
					// object starts at 0x120.
					rObj.Start = (Location == -1) ? location : Location + 1;
					rObj.End += rObj.Start;
					Location = rObj.End;
					foreach (string l in rObj.PubLabel)
					{
						// Public labels that are not absolute are shifted to their final address.
						if (LabelTable[l].Segment != Segment.Aseg) { LabelTable[l].Address += rObj.Start; }
					}
				}
			}
		}
		/// <summary>
		/// External処理
		/// remark パス２
		/// </summary>
		private void LinkPass2()
		{
			foreach (RelocatableObject rObj in LinkObj)
			{
				foreach (KeyValuePair<string, SegAddress> link in rObj.ExtLabel)
				{
					// Each external reference forms a chain through the code. Every two-byte site
					// holds the offset of the next site, low byte first, and the chain ends when
					// that link is 0.
					int s = link.Value.Address;
					int g;
					do
					{
						SegAddress sa;
						if (!LabelTable.TryGetValue(link.Key, out sa))
						{
							AddLinkErr(ERROR, リンク不正, string.Format(AsmMsg.UndefinedLabel, link.Key));
							break;
						}
						g = rObj.Code[s + 1].Code * 256 + rObj.Code[s].Code;	//次のアドレスを退避
						// The offset added to the external is stored in ExtOffset next to the
						// link. With label address 0x1234 and offset 2, the site gets 0x36 then
						// 0x12.
						int ext = rObj.Code[s + 1].ExtOffset * 256 + rObj.Code[s].ExtOffset;	//Externalに加算されているオフセット値
						rObj.Code[s].Code = (byte)((sa.Address + ext) & 0xff);
						rObj.Code[s + 1].Code = (byte)((sa.Address + ext) / 0x100);
						// Patched sites are marked absolute so the relocation loop below leaves
						// them alone; this is why external patching comes first.
						rObj.Code[s].Segment = Segment.Aseg;
						rObj.Code[s + 1].Segment = Segment.Aseg;
						s = g;
					} while (g != 0);
				}
				// The loop works on a snapshot so it can step i past the high byte it has just
				// handled.
				KeyValuePair<int, Binary>[] array = rObj.Code.ToArray();
				for (int i = 0; i < array.Length; i++)	//相対、データを配置する
				{
					if (array[i].Value.Segment == Segment.Cseg || array[i].Value.Segment == Segment.Dseg)
					{
						// Relocatable words are stored low byte first; Start is added to the
						// whole word, so the carry from the low byte reaches the high byte,
						// e.g. 0x00F0 plus a start of 0x0020 gives 0x0110. The index is
						// stepped to the high byte.
						int w = rObj.Code[array[i + 1].Key].Code * 256 + rObj.Code[array[i].Key].Code + rObj.Start;
						rObj.Code[array[i++].Key].Code = (byte)(w & 0xff);
						rObj.Code[array[i].Key].Code = (byte)(w / 0x100);
					}
				}
				foreach (KeyValuePair<int, Binary> e in rObj.Code)
				{
					// Bytes of code and data segments are moved by Start. The address for each
					// byte is set in PC before it is emitted.
					PC = e.Key + ((rObj.Segment == Segment.Cseg || rObj.Segment == Segment.Dseg) ? rObj.Start : 0);
					// An address written twice is a warning when OverlapORG is set and an error
					// otherwise, and the later byte is still output.
					if (Obj.ContainsKey(PC)) { AddLinkErr(OverlapORG ? WARNING : ERROR, ORG不正, AsmMsg.OverlappedAddress); }
					Output1Byte(ref Obj, e.Value.Code);
				}
			}
		}
		#endregion
	}
}
