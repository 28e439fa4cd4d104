/*
 * Builds three outputs from the assembler's line state and object data: a colour-tagged listing
 * line, a bit-packed relocatable object stream, and plain source lines for the
 * $IF/$WHILE/$REPEAT/$CONTINUE/$BREAK control statements. The listing code reads the Label,
 * Opcode, Operand and Comment fields that LineAnalysis fills, so it must run after that call.
 * CreateRelBinary writes a header, items for the Obj entries and a footer through SetBits/SetBit,
 * which append bits most-significant first into RelObj, with Pos as the bit index in the last
 * byte. The control expanders collect lines up to the matching closing directive and wrap them in
 * PROC/ENDP with generated labels and GOTO jumps. They hand the result to _Pass, and the condition
 * builders turn an operand such as "A<5" or a flag name into compare and conditional-jump lines.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using Common;
using AsmLibrary;
using AsmMsg = AsmLibrary.AsmMsg;

namespace AsmLibrary
{
	#region Asm80Lib
	public partial class Asm80Lib : AsmLib
	{
		#region Asmリスト作成
		/// <summary>
		/// アセンブル リスト文字列作成(シンタックスハイライト対応)
		/// 呼出前にLineAnaliys()を実行してフィールド情報を更新しておく必要がある
		/// </summary>
		/// <param name="obj">機械語</param>
		/// <returns>アセンブル リスト文字列</returns>
		private string GetListString(int obj)
		{
			string label; //ラベルフィールド
			string opcode; //オペコードフィールド
			string operand; //オペランドフィールド
			// i adds 2 to the label column width when the label is wrapped in colour markers, and
			// j does the same for each coloured operand token, so the padding allows for those
			// markers as well as the visible text.
			int i = 0; //ラベルマージン
			int j = 0; //オペランドマージン

			//ラベルフィールド
			if (!Label.Equals(""))
			{
				// The coloured text shows PLabel while the test uses Label; an empty Label leaves
				// the column blank and the margin at 0.
				label = Common.COLOR.Label + PLabel + Common.COLOR.Fore;
				i = 2;
			}
			else
			{
				label = "";
				i = 0;
			}

			//オペコードフィールド
			if (IsOpcode("SET"))//SETラベル出力対応
			{
				// A SET line that has a label but no emitted code (obj 0 or less) is coloured as a
				// directive; with code bytes, or without a label, it takes the instruction colour.
				if (obj > 0 || Label.Equals(""))
				{
					opcode = Common.COLOR.Opcode + Opcode + Common.COLOR.Fore;
				}
				else
				{
					opcode = Common.COLOR.Directive + Opcode + Common.COLOR.Fore;
				}
			}
			else if (Directives.Contains(Opcode.ToUpper()))
			{
				// Directives beginning with "$" get the macro colour, other directives the
				// directive colour.
				opcode = (Opcode.StartsWith("$") ? Common.COLOR.Macro : Common.COLOR.Directive) +
					Opcode + Common.COLOR.Fore;
			}
			else if (MacroTable.ContainsKey(Opcode))
			{
				// Opcode is looked up unchanged here, while Directives and Mnemonic are checked
				// against its upper-case form.
				opcode = Common.COLOR.Label + Opcode + Common.COLOR.Fore; ;
			}
			else if (Mnemonic.Contains(Opcode.ToUpper()))
			{
				opcode = Common.COLOR.Opcode + Opcode + Common.COLOR.Fore;
			}
			else
			{
				// Anything not matched above is shown in the error colour.
				opcode = Common.COLOR.Error + Opcode + Common.COLOR.Fore;
			}

			//オペランドフィールド
			operand = GetColorOperand(out j);

			// Each column is left-aligned, padded and followed by one space. For example, with
			// LabelWidth 8 the first item is {0,-7} for an empty label or {0,-9} for a coloured
			// one.
			string listString = string.Format(
				"{0,-" + (LabelWidth - 1 + i) + "} " +
				"{1,-" + (OpcodeWidth + 1) + "} " +
				"{2,-" + (OperandWidth - 1 + j) + "} " +
				"{3}",
				label,
				opcode,
				operand,
				Common.COLOR.Comment + Comment + Common.COLOR.Fore);

			// TrimEnd drops the trailing spaces that the padded format leaves.
			return (listString.TrimEnd());
		}

		/// <summary>
		/// 行No.文字列
		/// </summary>
		private string LineNo { get { return (COLOR.Line + (++Line).ToString("D5") + COLOR.Fore); } }

		/// <summary>
		/// 色付きオペランドフィールド文字列
		/// </summary>
		/// <param name="colorMargin">色付き文字列マージン(32文字制限対応)</param>
		/// <returns></returns>
		private string GetColorOperand(out int colorMargin)
		{
			// Tokens are concatenated in order, and colorMargin ends as 2 times the count of
			// coloured tokens; one known label plus one string gives 4.
			string text = "";
			colorMargin = 0;

			foreach (Token operand in Operand)
			{
				if (operand.Type == Type.Label)
				{
					// A label token is coloured only when its GetLocalLabel form is in LabelTable
					// or ExtLabel; an unresolved label falls through to plain text.
					if (LabelTable.ContainsKey(GetLocalLabel(operand.Text)) ||
						ExtLabel.ContainsKey(GetLocalLabel(operand.Text)))
					{
						text += Common.COLOR.Label + operand.Text + Common.COLOR.Fore;
						colorMargin += 2;
						continue;
					}
				}

				if (operand.Type == Type.String)
				{
					text += Common.COLOR.String + operand.Text + Common.COLOR.Fore;
					colorMargin += 2;
					continue;
				}

				// Bit tokens reuse the directive colour.
				if (operand.Type == Type.Bit)
				{
					text += Common.COLOR.Directive + operand.Text + Common.COLOR.Fore;
					colorMargin += 2;
					continue;
				}

				text += operand.Text;
			}

			return (text);
		}
		#endregion

		#region Rel出力
		/// <summary>
		/// z88dkリロケーションバイナリ作成
		/// </summary>
		/// <param name="name"></param>
		private void CreateRelBinary(string name)
		{
			// Pos counts the bits already in the last RelObj byte, so resetting it and seeding
			// RelObj with one empty byte gives SetBit a byte to shift into.
			Pos = 0;
			RelObj.Clear();
			RelObj.Add(0);

			//ヘッダ
			SetProgramName(name);	//プログラム名
			SetEntrySymbol();	//エントリーシンボル
			SetDataSize();		//データサイズ(aseg,dsegのみ)
			SetProgramSize();	//プログラムサイズ(cseg,dsegのみ)
			SetLocationCounter();	//ロケーションカウンタ設定値

			//出力
			Asm80Lib.Binary[] codes = Obj.Values.ToArray();
			// Entries are emitted in the order Obj.Values enumerates them. A two-byte relocatable
			// or external value occupies two consecutive entries with the same segment, so those
			// cases advance i one extra step.
			for (int i = 0; i < codes.Length; i++)
			{
				switch (codes[i].Segment)
				{
					case Asm80Lib.Segment.Aseg: // <LD_ABS>
						SetAsegCode(codes[i].Code);
						break;
					case Asm80Lib.Segment.Cseg: // <LD_REL>
						// A Cseg entry must be followed by a second Cseg entry; a lone one, or one
						// in the last position, raises the program error.
						if (i >= codes.Length - 1 || codes[i + 1].Segment != Asm80Lib.Segment.Cseg)
							throw new Exception(string.Format(AsmMsg.ProgramError, "program relative"));
						// C# evaluates left to right, so codes[i++] is the first entry, used as
						// the high byte, and codes[i] is the next one, used as the low byte. Set2B
						// writes them back in that same order: entries 0x34, 0x12 give 0x3412,
						// written 0x34 then 0x12. The for loop then steps past the second entry.
						SetCsegAddr(codes[i++].Code * 256 + codes[i].Code);
						break;
					case Asm80Lib.Segment.Dseg: // <LD_DAT>
						if (i >= codes.Length - 1 || codes[i + 1].Segment != Asm80Lib.Segment.Dseg)
							throw new Exception(string.Format(AsmMsg.ProgramError, "data relative"));
						SetDsegAddr(codes[i++].Code * 256 + codes[i].Code);
						break;
					case Asm80Lib.Segment.Extrn: // <LD_EXT>
						if (i >= codes.Length - 1 || codes[i + 1].Segment != Asm80Lib.Segment.Extrn)
							throw new Exception(string.Format(AsmMsg.ProgramError, "extrn+offset"));
						// If either entry has a non-zero ExtOffset, a PH_EXT item carrying the
						// offset is written first; the offset is combined in the same entry order
						// as the address.
						if (codes[i].ExtOffset != 0 || codes[i + 1].ExtOffset != 0)
							SetExtOffset(codes[i].ExtOffset * 256 + codes[i + 1].ExtOffset);
						/* EXTルーチンアドレス設定値 x 2バイト */
						if (codes[i].Code == 0 && codes[i + 1].Code == 0)
						{
							// When both code bytes are zero, the pair is written as two absolute
							// bytes.
							SetAsegCode(codes[i++].Code);
							SetAsegCode(codes[i].Code);
						}
						else
						{
							// Otherwise the pair takes the item type of the current Seg value, not
							// the entries' own Extrn tag.
							switch (Seg)
							{
								case Asm80Lib.Segment.Aseg: // <LD_ABS>
									SetAsegCode(codes[i++].Code);
									SetAsegCode(codes[i].Code);
									break;
								case Asm80Lib.Segment.Cseg: // <LD_REL>
									SetCsegAddr(codes[i++].Code * 256 + codes[i].Code);
									break;
								case Asm80Lib.Segment.Dseg: // <LD_DAT>
									SetDsegAddr(codes[i++].Code * 256 + codes[i].Code);
									break;
							}
						}
						break;
					default:
						// Any other segment tag in Obj aborts the build with a program error.
						throw new Exception(string.Format(AsmMsg.ProgramError, "code segment"));
				}
			}

			//フッタ
			SetEntryPoint();	//エントリーポイント
			SetChainExternal();	//外部参照
			SetEndProgram();	//プログラム終了
		}

		/// <summary>
		/// アブソルート・セグメントのコード
		/// <LD_ABS><コード(1バイト)>
		/// </summary>
		/// <param name="code"></param>
		private void SetAsegCode(byte code)
		{
			// An absolute byte takes 9 bits, a 0 bit and then the 8 code bits, so items do not
			// line up with byte boundaries in RelObj.
			SetBit(0);		//<LD_ABS>
			Set1B(code);		//<コード(1バイト)>
		}

		/// <summary>
		/// 再配置可能セグメント:コード
		/// <LD_REL><アドレス(2バイト)>
		/// </summary>
		/// <param name="addr"></param>
		private void SetCsegAddr(int addr)
		{
			// SetBits(3, 5) writes the bits 1 0 1, followed by 16 address bits, 19 bits in all.
			SetBits(3, 5);		//<LD_REL>
			Set2B(addr);		//<アドレス(2バイト)>
		}

		/// <summary>
		/// 再配置可能セグメント:データ
		/// <LD_DAT><アドレス(2バイト)>
		/// </summary>
		/// <param name="addr"></param>
		private void SetDsegAddr(int addr)
		{
			// The bits 1 1 0 mark the data-relative form; the address uses the same byte order as
			// SetCsegAddr.
			SetBits(3, 6);		//<LD_DAT>
			Set2B(addr);		//<アドレス(2バイト)>
		}

		/// <summary>
		/// プログラム名
		/// <SP><PH_NAM><LEN><STR(6BYTE)>
		/// </summary>
		/// <param name="name"></param>
		private void SetProgramName(string name)
		{
			string str;
			byte[] bin;

			SetSP();		//<SP>
			SetBits(4, 2);		//<PH_NAM>

			// Names are cut to 6 characters, so "PROGRAM1" becomes "PROGRA".
			str = name.Length <= 6 ? name : name.Substring(0, 6);

			bin = Common.Encode.Str2Bin(str, Common.Encode.Encoding.SJIS);

			// When the Shift-JIS byte count differs from the character count (any multi-byte
			// character), or the name is empty, the fixed "------" is written instead, which is 6
			// single-byte characters.
			if (str.Length != bin.Length || str.Length == 0)
			{
				str = "------";
			}
			SetBF(str);
		}

		/// <summary>
		/// エントリー・シンボル
		/// <SP><CH_NAM><LEN><STR(6byte)>
		/// </summary>
		private void SetEntrySymbol()
		{
			// One CH_NAM item is written for each public label, using the PubLabel key as the
			// name.
			foreach (KeyValuePair<string, string> label in PubLabel)
			{
				SetSP();		//<SP>
				SetBits(4, 0);		//<CH_NAM>
				SetBF(label.Key);	//<LEN><STR(6byte)>
			}
		}

		/// <summary>
		/// データ会照サイズ(Aseg、Dsegのみ)
		/// <SP><PH_EAD><ロケーションカウンタ設定値(2byte)>
		/// </summary>
		private void SetDataSize()
		{
			SetSP();			//<SP>
			SetBits(4, 10);		//<PH_EAD>
			// The value is the Obj entry count, swapped by GetLE, only when Seg is Dseg, and 0
			// otherwise; it is always tagged as absolute.
			SetAF(Asm80Lib.Segment.Aseg, Seg == Asm80Lib.Segment.Dseg ? GetLE(Obj.Count) : 0);	//<ロケーションカウンタ設定値(2byte)>
		}

		/// <summary>
		/// プログラムサイズ(Cseg、Dsegのみ)
		/// <SP><PH_EAD><データ参照サイズ設定値(2byte)>
		/// </summary>
		private void SetProgramSize()
		{
			// Only a Cseg module writes this item; its value is the Obj entry count, tagged with
			// Seg.
			if (Seg == Asm80Lib.Segment.Cseg)
			{
				SetSP();		//<SP>
				SetBits(4, 13);		//<PH_EAD>
				SetAF(Seg, GetLE(Obj.Count));	//<データ参照サイズ設定値(2byte)>
			}
		}

		/// <summary>
		/// ロケーション・カウンタ設定値
		/// <SP><PH_ORG><アドレス(2byte)>
		/// </summary>
		private void SetLocationCounter()
		{
			SetSP();		//<SP>
			SetBits(4, 11);		//<PH_ORG>
			// StartAddr goes through GetLE like the sizes do, so Set2B emits its low byte first.
			SetAF(Seg, GetLE(StartAddr));	//アドレス(2byte)
		}

		/// <summary>
		/// 外部参照エリアオフセット
		/// <SP><PH_EXT><外部参照エリアのエントリからのオフセット(2byte)
		/// </summary>
		/// <param name="offset"></param>
		private void SetExtOffset(int offset)
		{
			SetSP();		//<SP>
			SetBits(4, 9);		//<PH_EXT>
			// The offset skips GetLE because it was built from the two entries in their stored
			// order, and Set2B reproduces that order.
			SetAF(Asm80Lib.Segment.Aseg, offset);	//外部参照エリアのエントリからのオフセット(2byte)
		}

		/// <summary>
		///プログラム開始アドレス
		///<SP><CH_ORG0><LEN><アドレス(2バイト)><STR>
		///</summary>
		private void SetEntryPoint()
		{
			foreach (KeyValuePair<string, string> label in PubLabel)
			{
				SetSP();			//<SP>
				SetBits(4, 7);			//<CH_ORG0>
				// PubLabel maps the public name (key) to a LabelTable key (value); the address
				// field takes that label's own segment and address.
				SetAF(LabelTable[label.Value].Segment, GetLE(LabelTable[label.Value].Address));	//<LEN><アドレス(2バイト)>
				SetBF(label.Key);		//<STR>
			}
		}

		/// <summary>
		/// 外部定義シンボル
		/// <SP><CH_EXT><LEN><アドレス(2バイト)><STR>
		/// </summary>
		private void SetChainExternal()
		{
			foreach (KeyValuePair<string, string> label in ExtLabel)
			{
				SetSP();		//<SP>
				SetBits(4, 6);		//<CH_EXT>
				// Unlike SetEntryPoint, the address type here comes from Seg rather than from the
				// label's segment.
				SetAF(Seg, GetLE(LabelTable[label.Value].Address));	//<LEN><アドレス(2バイト)>
				SetBF(label.Key);			//<STR>
			}
		}

		/// <summary>
		/// プログラムの終了
		/// <SP><END><アドレス(2バイト)>
		/// </summary>
		private void SetEndProgram()
		{
			SetSP();                       //<SP>
			SetBits(4, 14);                //<END>
			// An EntryAddr of 0 is tagged as absolute; any other value uses Seg.
			SetAF(EntryAddr == 0 ? Asm80Lib.Segment.Aseg : Seg, GetLE(EntryAddr));	//<アドレス(2バイト)>

			while (Pos > 0) SetBit(0);
			// That trailing empty byte is overwritten with the fixed closing byte, and one more
			// fixed byte is appended after it.
			RelObj[RelObj.Count - 1] = 0x9e;
			RelObj.Add(0x1a);
		}
		#endregion

		#region リロケータブルバイナリ書込み処理
		/// <summary>
		/// セグメントプログラムフィールド
		/// <SP>
		/// </summary>
		private void SetSP()
		{
			// Every special item starts with these 3 bits (1 0 0), followed by a 4-bit item type
			// that the caller writes.
			SetBits(3, 4);     //<SP>
		}

		/// <summary>
		/// アドレスフィールド
		/// <AR><プログラム相対アドレス(2バイト)>
		/// </summary>
		/// <param name="addr">アドレス</param>
		private void SetAF(Asm80Lib.Segment seg, int addr)
		{
			// The 2-bit address type is 0 for Aseg, 1 for Cseg and 2 for Dseg; any other segment
			// writes no type bits but still writes the 16 address bits.
			switch (seg)
			{
				case Asm80Lib.Segment.Aseg: SetBits(2, 0); break;	//<AR>
				case Asm80Lib.Segment.Cseg: SetBits(2, 1); break;	//<AR>
				case Asm80Lib.Segment.Dseg: SetBits(2, 2); break;	//<AR>
			}

			Set2B(addr);                    //<プログラム相対アドレス(2バイト)>
		}

		/// <summary>
		/// バイナリフィールド
		///<LEN><STR(6byte)>
		/// </summary>
		private void SetBF(string s)
		{
			// The 3-bit length is the Shift-JIS byte count capped at 6, and at most 6 bytes
			// follow; "ENTRYPOINT" writes length 6 and then "ENTRYP".
			byte[] str = Common.Encode.Str2Bin(s, Common.Encode.Encoding.SJIS);
			SetBits(3, str.Length <= 6 ? str.Length : 6);			//<LEN>
			for (int i = 0; i < str.Length && i < 6; i++)
			{
				Set1B(str[i]);                          //<STR(6byte)>
			}
		}

		/// <summary>
		/// リトルエンディアン変換処理
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		private int GetLE(int val) { return ((val & 0xff) * 256 + (val & 0xffff) / 256); }

		/// <summary>
		/// 2バイト書込み処理
		/// </summary>
		/// <param name="val"></param>
		private void Set2B(int val)
		{
			// Writes the high byte first and masks off bits above 16, so 0x3412 is written as 0x34
			// then 0x12. Because GetLE first swaps 0x1234 into 0x3412, values passed through it
			// come out low byte first.
			SetBits(8, (val & 0xffff) / 256);
			SetBits(8, (val & 0xffff) % 256);
		}

		/// <summary>
		/// 1バイト書込み処理
		/// </summary>
		/// <param name="val"></param>
		private void Set1B(int val)
		{
			SetBits(8, val);
		}

		/// <summary>
		/// 任意のサイズのバイナリ書込み処理
		/// </summary>
		/// <param name="length">ビット数</param>
		/// <param name="val"></param>
		private void SetBits(int length, int val)
		{
			// Writes the lowest length bits of val, most significant first; SetBits(4, 11) fills
			// bin from the end as 1,0,1,1 and emits them in that order. Higher bits of val are
			// ignored.
			int[] bin = new int[length];
			for (int i = 1; i <= length; i++)
			{
				bin[length - i] = val & 0x01;
				val >>= 1;
			}
			for (int i = 0; i < length; i++)
			{
				SetBit(bin[i]);
			}
		}

		/// <summary>
		/// 1ビット書込み処理
		/// </summary>
		/// <param name="bit"></param>
		private void SetBit(int bit)
		{
			// Each new bit enters at bit 0 of the last byte and shifts the earlier bits up, so the
			// first bit written ends as the top bit. After 8 bits a new 0 byte is appended and Pos
			// resets; bit is expected to be 0 or 1.
			RelObj[RelObj.Count - 1] <<= 1;
			RelObj[RelObj.Count - 1] = (byte)(RelObj[RelObj.Count - 1] | bit);
			if (++Pos > 7)
			{
				RelObj.Add(0);
				Pos = 0;
			}
		}
		#endregion

		#region 制御命令展開処理
		/// <summary>
		/// 制御命令展開処理
		/// </summary>
		/// <param name="asmText"></param>
		/// <param name="line"></param>
		/// <returns></returns>
		private bool SMacro(AsmText[] asmText, ref int line)
		{
			// Returns false for any opcode other than the five control statements; the handlers
			// themselves return false only on a nesting overflow.
			switch (Opcode.ToUpper())
			{
				case "$IF": return (SIf(asmText, ref line));
				case "$WHILE": return (SWhile(asmText, ref line));
				case "$REPEAT": return (SRepeat(asmText, ref line));
				case "$CONTINUE": return (SContinue(asmText, ref line));
				case "$BREAK": return (SBreak(asmText, ref line));
				default: return (false);
			}
		}

		/// <summary>
		/// ifマクロ処理
		/// </summary>
		/// <param name="asmText"></param>
		/// <param name="line"></param>
		/// <returns></returns>
		private bool SIf(AsmText[] asmText, ref int line)
		{
			Operand.Trim();

			List<AsmText> asmList = new List<AsmText>();

			int i = 0;//trueラベル連番
			string trueLabel;//trueラベル
			string elseLabel;//falseラベル

			//スタックチェック
			if (CntSIf++ > 255)
			{
				// The test reads the counter before incrementing it, so this fires once more than
				// 256 have been counted; the counter is incremented even when the error is raised.
				AddErrorInfo(ERROR, マクロ不正, AsmMsg.NestingOverflowMacro);
				return (false);
			}

			// On the last pass the control line itself is listed with no bytes, since it yields no
			// code of its own.
			if (IsLastPass)
			{
				WriteAsmList(new Dictionary<int, Binary>(), beforePC, true);
			}

			//PROC
			asmList.Add(new AsmText(" PROC", asmText[line].FileName, asmText[line].Line));

			//if,elif
			bool isEnd = false;
			do
			{
				// Each branch gets numbered labels, TrueLabel0/ElseLabel0 for the $IF and
				// TrueLabel1/ElseLabel1 for the first $ELIF. So $IF c1 / b1 / $ELIF c2 / b2 /
				// $ENDIF becomes PROC, a jump to ElseLabel0 if c1 fails, b1, GOTO @??EXIT,
				// ElseLabel0:, the $ELIF line, a jump to ElseLabel1 if c2 fails, b2, ElseLabel1:,
				// @??EXIT: ENDP, and then $ENDIF.
				trueLabel = TrueLabel + i;
				elseLabel = ElseLabel + (i++);

				//if,elif条件解析
				if (Operand.Trim().Count() > 1)
				{
					// More than one token means a comparison (ControlCondition), and a single
					// token means a flag name (FlagCondition). Both read Operand, which on later
					// rounds holds the $ELIF line that LineAnalysis loaded.
					asmList.AddRange(ControlCondition(trueLabel, elseLabel), SFile, SLine);
				}
				else
				{
					asmList.AddRange(FlagCondition(elseLabel), SFile, SLine);
				}

				// cif counts nested $IF levels, so their own $ELIF/$ELSE/$ENDIF lines stay inside
				// this branch's body.
				int cif = 0;
				for (line++; line < asmText.Length; line++)
				{
					// LineAnalysis overwrites the Opcode and Operand fields, so after the loop
					// they describe the line that ended it.
					LineAnalysis(asmText[line]);
					if (IsOpcode("$IF")) { cif++; }
					if ((IsOpcode("$ELIF") || IsOpcode("$ELSE")) && cif <= 0) { break; }
					if (IsOpcode("$ENDIF")) { if (cif-- <= 0) { break; } }
					asmList.Add(asmText[line]);
				}

				// Reaching $ENDIF, or the end of the source, closes the chain, and the last else
				// label marks where a false condition lands.
				if (line >= asmText.Length || IsOpcode("$ENDIF"))
				{
					asmList.Add(new AsmText(elseLabel + ":", SFile, SLine));
					isEnd = true;
					break;
				}

				// An $ELIF or $ELSE ends the branch with a jump to @??EXIT and then places this
				// branch's else label, so a false condition goes on to the next test; the
				// $ELIF/$ELSE line itself stays in the output.
				asmList.Add(new AsmText(" GOTO @??EXIT", SFile, SLine));
				asmList.Add(new AsmText(elseLabel + ":", SFile, SLine));
				asmList.Add(asmText[line]);
			} while (IsOpcode("$ELIF"));

			//else
			if (!isEnd)
			{
				// Lines after $ELSE are copied up to the matching $ENDIF; another $ELIF or $ELSE
				// at depth 0 reports an error but is still copied.
				int cels = 0;
				for (line++; line < asmText.Length; line++) //else解析
				{
					LineAnalysis(asmText[line]);
					if (IsOpcode("$IF")) { cels++; }
					if (IsOpcode("$ELIF") || IsOpcode("$ELSE")) { if (cels <= 0) { AddErrorInfo(ERROR, 条件命令不正, AsmMsg.SElseAlreadyExist); } }
					if (IsOpcode("$ENDIF")) { if (cels-- <= 0) { break; } }
					asmList.Add(asmText[line]);
				}
			}

			//ENDP
			asmList.Add(new AsmText("@??EXIT: ENDP", SFile, SLine));

			//残ソースコードを戻り値へ記録
			if (line < asmText.Length)
			{
				// line is left on the closing directive, or at asmText.Length if none was found,
				// and that closing line is appended after ENDP.
				asmList.Add(asmText[line]);
			}

			// _Pass assembles the built lines in place of the original block.
			_Pass(asmList.ToArray());

			return (true);
		}

		/// <summary>
		/// whileマクロ処理
		/// </summary>
		/// <param name="asmText"></param>
		/// <param name="line"></param>
		/// <returns></returns>
		private bool SWhile(AsmText[] asmText, ref int line)
		{
			List<AsmText> asmList = new List<AsmText>();

			if (CntSWhile++ > 255)
			{
				AddErrorInfo(ERROR, マクロ不正, AsmMsg.NestingOverflowMacro);
				return (false);
			}

			if (IsLastPass)
			{
				WriteAsmList(new Dictionary<int, Binary>(), beforePC, true);
			}

			//PROC
			asmList.Add(new AsmText(" PROC", asmText[line].FileName, asmText[line].Line));

			//カウンタ初期化
			asmList.Add(new AsmText("@??CONT:", SFile, SLine));

			//while解析
			if (Operand.Trim().Count() > 1)
			{
				// A false condition jumps to BrkLabel; Operand still holds the $WHILE line here,
				// because no LineAnalysis has run since.
				asmList.AddRange(ControlCondition(TrueLabel, BrkLabel), SFile, SLine);
			}
			else
			{
				asmList.AddRange(FlagCondition(BrkLabel), SFile, SLine);
			}

			//while条件成立
			int cwhl = 0;
			// cwhl tracks nested $WHILE levels, so only the matching $WEND ends the body.
			for (line++; line < asmText.Length; line++)//解析,$WHILE$WENDスタック
			{
				LineAnalysis(asmText[line]);
				if (IsOpcode("$WHILE")) { cwhl++; }
				if (IsOpcode("$WEND")) { if (cwhl-- <= 0) { break; } }
				asmList.Add(asmText[line]);
			}
			// After the body, control jumps back to @??CONT to test again; $CONTINUE and $BREAK
			// emit GOTOs to @??CONT and @??BRK.
			asmList.Add(new AsmText(" GOTO @??CONT", SFile, SLine));

			//ENDP
			asmList.Add(new AsmText("@??BRK: ENDP", SFile, SLine));

			//残ソースコードを戻り値へ記録
			if (line < asmText.Length)
			{
				asmList.Add(asmText[line]);
			}

			_Pass(asmList.ToArray());

			return (true);
		}

		/// <summary>
		/// repeatマクロ処理
		/// </summary>
		/// <param name="asmText"></param>
		/// <param name="line"></param>
		/// <returns></returns>
		private bool SRepeat(AsmText[] asmText, ref int line)
		{
			List<AsmText> asmList = new List<AsmText>();

			if (CntSRepeat++ > 255)
			{
				AddErrorInfo(ERROR, マクロ不正, AsmMsg.NestingOverflowMacro);
				return (false);
			}

			if (IsLastPass)
			{
				WriteAsmList(new Dictionary<int, Binary>(), beforePC, true);
			}

			//PROC
			asmList.Add(new AsmText(" PROC", asmText[line].FileName, asmText[line].Line));

			//カウンタ初期化
			asmList.Add(new AsmText("@??TRUE:", SFile, SLine));

			//条件不成立
			int crep = 0;
			// The body is gathered first because the test sits on the closing $UNTIL line, whose
			// operand is available only after LineAnalysis has loaded it.
			for (line++; line < asmText.Length; line++)//解析,$REPEAT$UNTILスタック
			{
				LineAnalysis(asmText[line]);
				if (IsOpcode("$REPEAT")) { crep++; }
				if (IsOpcode("$UNTIL")) { if (crep-- <= 0) { break; } }
				asmList.Add(asmText[line]);
			}

			//repeat解析
			if (line < asmText.Length)
			{
				// The $UNTIL line and @??CONT are placed before the test, so a $CONTINUE jumps
				// straight to it.
				asmList.Add(asmText[line]);

				asmList.Add(new AsmText("@??CONT:", SFile, SLine));
				if (Operand.Trim().Count() > 1)
				{
					// The targets are swapped compared with $WHILE: a false condition jumps back
					// to TrueLabel at the top, and a true one falls through to @??BRK. Without a
					// matching $UNTIL, no test and no backward jump are emitted.
					asmList.AddRange(ControlCondition(BrkLabel, TrueLabel), SFile, SLine);
				}
				else
				{
					asmList.AddRange(FlagCondition(TrueLabel), SFile, SLine);
				}
			}

			//ENDP
			asmList.Add(new AsmText("@??BRK: ENDP", SFile, SLine));

			_Pass(asmList.ToArray());

			return (true);
		}

		/// <summary>
		/// continueマクロ処理
		/// </summary>
		/// <param name="asmText"></param>
		/// <param name="line"></param>
		/// <returns></returns>
		private bool SContinue(AsmText[] asmText, ref int line)
		{
			List<AsmText> asmList = new List<AsmText>();

			if (IsLastPass)
			{
				WriteAsmList(new Dictionary<int, Binary>(), beforePC, true);
			}

			// Emits a single GOTO to @??CONT, the label that the $WHILE and $REPEAT expansions
			// place before their test.
			asmList.Add(new AsmText(" GOTO @??CONT", asmText[line].FileName, asmText[line].Line));

			_Pass(asmList.ToArray());

			return (true);
		}

		/// <summary>
		/// breakマクロ処理
		/// </summary>
		/// <param name="asmText"></param>
		/// <param name="line"></param>
		/// <returns></returns>
		private bool SBreak(AsmText[] asmText, ref int line)
		{
			List<AsmText> asmList = new List<AsmText>();

			if (IsLastPass)
			{
				WriteAsmList(new Dictionary<int, Binary>(), beforePC, true);
			}

			// Emits a single GOTO to @??BRK, the label that the loop expansions place on their
			// ENDP line.
			asmList.Add(new AsmText(" GOTO @??BRK", asmText[line].FileName, asmText[line].Line));

			_Pass(asmList.ToArray());

			return (true);
		}
		#endregion

		#region もとのソースファイルの記述から条件分岐ソースコードを作り出す処理
		/// <summary>
		/// ifマクロ条件分岐(フラグ)
		/// </summary>
		/// <param name="falseLabel"></param>
		/// <returns></returns>
		private List<string> FlagCondition(string falseLabel)
		{
			List<string> list = new List<string>();

			string opr = Operand.Trim().ToString().ToUpper();

			// An operand that GetZ80Condition does not recognise yields no lines and no error, so
			// the body is entered without a test.
			if (GetZ80Condition(opr).Equals(""))
			{
				return (list);
			}

			opr = GetZ80Condition(InvertCondition(opr));

			// The inverted condition jumps past the body when the stated flag condition does not
			// hold.
			list.Add(" GOTO " + opr + "," + falseLabel);
			return (list);
		}

		/// <summary>
		/// 制御命令条件分岐
		/// </summary>
		/// <param name="trueLabel"></param>
		/// <param name="falseLabel"></param>
		/// <returns></returns>
		private List<string> ControlCondition(string trueLabel, string falseLabel)
		{
			List<string> list = new List<string>();

			Tokens operand = Operand.Trim();                                               //稼働行
			// Callers come here only when the trimmed operand has more than one token, so index 1
			// exists; that token is taken as the operator, and the operand is split on it.
			string opr = operand[1].Text;                                     //演算子
			Tokens[] operands = operand.Split(opr);                        //分割オペランド

			//オペランド数
			if (operands.Length != 2)
			{
				// Exactly one left side and one right side are allowed; "A<5" splits into A and 5.
				AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
				return (list);
			}

			//左辺
			string left = operands[0].ToString().ToUpper();                   //左辺

			//右辺
			Param right = ParamAnalysis(operands[1], true);    //右辺
			if (right.Type == P.Exp)                      //右辺(式)
			{
				// An expression on the right is evaluated now, so later code can test its value,
				// for example in comparisons with 0.
				right.Value = Calc(operands[1]).Value;
			}

			//レジスタ判定
			if (IsReg(left) < 0)
			{
				// A left side that is not a single register must be a register pair whose
				// IsRegPair index is 0 to 2.
				if ((IsRegPair(left, true) < 0) || (IsRegPair(left, true) > 2))
				{
					AddErrorInfo(ERROR, レジスタ不正, string.Format(AsmMsg.IncorrectRegister, operands[0].ToString()));
					return (list);
				}
			}

			//レジスタ・ペア判定
			if ((right.Type == P.Reg && right.Text.Equals("A")) ||
				(right.Type == P.RegPair && right.Text.Equals("SP")))
			{
				// A as the right side, and SP, are rejected.
				AddErrorInfo(ERROR, レジスタ不正, string.Format(AsmMsg.IncorrectRegister, operands[1].ToString()));
				return (list);
			}

			// A is compared directly, another 8-bit register goes through RegisterCondition, and a
			// pair goes through RegisterPairCondition.
			if (left.Equals("A"))
			{
				return (ARegisterCondition(opr, right, trueLabel, falseLabel));
			}
			else if (IsReg(left) >= 0)
			{
				return (RegisterCondition(left, opr, right, trueLabel, falseLabel));
			}
			else if (IsRegPair(left, true) >= 0)
			{
				return (RegisterPairCondition(left, opr, right, trueLabel, falseLabel));
			}

			return (list);
		}

		/// <summary>
		/// ifマクロ条件分岐(Aレジスタ)
		/// </summary>
		/// <param name="opr"></param>
		/// <param name="p"></param>
		/// <param name="trueLabel"></param>
		/// <param name="falseLabel"></param>
		/// <returns></returns>
		private List<string> ARegisterCondition(string opr, Param p, string trueLabel, string falseLabel)
		{
			List<string> list = new List<string>();

			// The code relies on CP/CMP flags: Z is set when A equals the operand, and carry is
			// set when A is lower.
			switch (opr)
			{
				case "=":   // a=next:
				case "<>":  // a<>next:
				case "<":   // a<next:
				case ">=":  // a>=next:
					// For these four operators one flag test is enough, so the operator is
					// inverted and a single conditional jump goes to the false label.
					opr = InvertCondition(opr);

					switch (p.Type)
					{
						case P.Reg: //レジスタ

							list.Add(IsZ80? " CP " + p.Text: " CMP " + p.Text);
							list.Add(" GOTO " + GetZ80Condition(opr) + "," + falseLabel);
							return (list);

						case P.Exp: //値

							// A comparison with 0 for = or <> uses OR/ORI, which sets Z from A
							// without changing A.
							if ((p.Value == 0) && (opr.Equals("=") || opr.Equals("<>")))
							{
								list.Add(IsZ80 ? " OR " + p.Text : " ORI " + p.Text);
								list.Add(" GOTO " + GetZ80Condition(opr) + "," + falseLabel);
								return (list);
							}
							else
							{
								list.Add(IsZ80 ? " CP " + p.Text : " CPI " + p.Text);
								list.Add(" GOTO " + GetZ80Condition(opr) + "," + falseLabel);
								return (list);
							}

						case P.RegPair: //レジスタ・ペア

							// Of the pairs, only (HL) in parentheses is accepted, compared as
							// memory; any other pair falls through to the error below.
							if (p.Text.Equals("HL") && p.Paren)
							{
								list.Add(IsZ80 ? " CP (HL)" : " CMP M");
								list.Add(" GOTO " + GetZ80Condition(opr) + "," + falseLabel);
								return (list);
							}

							break;
					}
					break;

				// A<=x needs two tests: Z jumps to the true label placed right after, and no carry
				// (A above x) jumps to false. With A=7 and x=5 there is neither Z nor carry, so
				// the body is skipped.
				case "<=":  // a<=next:

					switch (p.Type)
					{
						case P.Reg: // レジスタ

							list.Add(IsZ80 ? " CP " + p.Text : " CMP " + p.Text);
							list.Add(" GOTO Z," + trueLabel);
							list.Add(" GOTO NC," + falseLabel);
							list.Add(trueLabel + ":");
							return (list);

						case P.Exp: // 値

							list.Add(IsZ80 ? " CP " + p.Text : " CPI " + p.Text);
							list.Add(" GOTO Z," + trueLabel);
							list.Add(" GOTO NC," + falseLabel);
							list.Add(trueLabel + ":");
							return (list);

						case P.RegPair: //レジスタ・ペア

							if (p.Text.Equals("HL") && p.Paren)
							{
								list.Add(IsZ80 ? " CP (HL)" : " CMP M");
								list.Add(" GOTO Z," + trueLabel);
								list.Add(" GOTO NC," + falseLabel);
								list.Add(trueLabel + ":");
								return (list);
							}
							break;
					}
					break;

				// A>x is false when the values are equal (Z) or A is lower (C), so both jump to
				// the false label. With A=5 and x=5, Z is set and the body is skipped.
				case ">":   // a>next:

					switch (p.Type)
					{
						case P.Reg: // レジスタ

							list.Add(IsZ80 ? " CP " + p.Text : " CMP " + p.Text);
							list.Add(" GOTO Z," + falseLabel);
							list.Add(" GOTO C," + falseLabel);
							return (list);

						case P.Exp: // 値

							list.Add(IsZ80 ? " CP " + p.Text : " CPI " + p.Text);
							list.Add(" GOTO Z," + falseLabel);
							list.Add(" GOTO C," + falseLabel);
							return (list);

						case P.RegPair: //レジスタ・ペア

							if (p.Text.Equals("HL") && p.Paren)
							{
								list.Add(IsZ80 ? " CP (HL)" : " CMP M");
								list.Add(" GOTO Z," + falseLabel);
								list.Add(" GOTO C," + falseLabel);
								return (list);
							}
							break;
					}
					break;

				// Any other operator is reported as an illegal operand.
				default:
					AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
					return (list);
			}

			// Reached when the right side's type matches no case above, such as a pair other than
			// (HL).
			AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
			return (list);
		}

		/// <summary>
		/// ifマクロ条件分岐(レジスタ)
		/// </summary>
		/// <param name="reg"></param>
		/// <param name="opr"></param>
		/// <param name="p"></param>
		/// <param name="trueLabel"></param>
		/// <param name="falseLabel"></param>
		/// <returns></returns>
		private List<string> RegisterCondition(string reg, string opr, Param p, string trueLabel, string falseLabel)
		{
			List<string> list = new List<string>();

			// For reg = 0 or reg <> 0, INC then DEC leaves the register unchanged, sets Z from its
			// value and leaves A alone. With B=0, INC gives 1 and DEC gives 0, which sets Z.
			if ((opr.Equals("=") || (opr.Equals("<>"))) && (p.Type == P.Exp && p.Value == 0))
			{
				list.Add(IsZ80 ? " INC " + reg : " INR " + reg);
				list.Add(IsZ80 ? " DEC " + reg : " DCR " + reg);
				list.Add(" GOTO " + InvertCondition(GetZ80Condition(opr)) + "," + falseLabel);
				return (list);
			}

			// Otherwise the register is copied into A, overwriting it, and the A comparison is
			// reused; B<5 emits LD A,B (MOV A,B) followed by the A<5 lines.
			list.Add(IsZ80 ? " LD A," + reg : " MOV A," + reg);
			list.AddRange(ARegisterCondition(opr, p, trueLabel, falseLabel));

			return (list);
		}
		#endregion
	}
	#endregion
}
