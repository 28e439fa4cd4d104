/*
 * Reads a bit-packed relocatable object into a RelocatableObject for linking, and runs the
 * multi-pass assembler over source lines. `_AddLink` pulls items through a bit reader: `GetBit`,
 * `GetBits`, `Get1B`, `Get2B`, `GetAF` and `GetBF` all advance the shared `Pos` over `RelObj`.
 * Assembly calls `Pass1` first; it repeats `_Pass` until no label address changes, keeping
 * `LabelTable` across passes so forward references resolve. `Pass2` then runs `_Pass` once more
 * with `IsLastPass` set to emit the object and listing, and `SetAddress` must run before
 * `GetBinary`. Macros, REPT/IRP/IRPC and PROC bodies are collected and fed back into `_Pass`
 * recursively, while `ifstack`, `paramstack` and `procstack` carry nesting state between those
 * calls.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace AsmLibrary
{
	public partial class Asm80Lib : AsmLib
	{
		/// <summary>
		/// リンク
		/// </summary>
		/// <param name="bin">リンカブル</param>
		/// <param name="name">名称</param>
		/// <param name="segment">セグメント</param>
		/// <param name="start">開始番地</param>
		/// <param name="end">終了番地</param>
		/// <returns>結果コード</returns>
		private int _AddLink(byte[] bin, out string name, out Segment segment, out int start, out int end)
		{
			// Offset set by item type 9; it is passed with the low and high bytes of the next
			// 16-bit value and then reset to 0.
			int comadr = 0;					// COMMON部アドレス
			RelocatableObject rb = new RelocatableObject();
			rb.ExtLabel = new TABLE<string, SegAddress>(IsCase);

			// `RelObj` holds the object bytes and `Pos` is a bit index into them, so the stream is
			// read bit by bit, not byte by byte.
			RelObj = bin.ToList();
			Err.Clear();
			Pos = 0;

			try
			{
				// The loop is bounded in bits. The END item (type 14) moves `Pos` to the end so
				// the loop exits, and reading past the data throws into the catch below.
				while (Pos < bin.Length * 8)
				{
					// ビット0(ASEG)
					if (GetBit() == 0)
					{
						// With no pending offset, a 0 bit followed by 8 bits is one plain absolute
						// byte.
						if (comadr == 0)
						{
							Output1Byte(ref rb.Code, Get1B());
						}
						else
						{
							Output1Byte(ref rb.Code, Get1B(), Segment.Aseg, comadr & 0xff);
							// The high byte of an offset word must also be flagged absolute by a 0
							// bit, otherwise a link error is recorded.
							if (GetBit() != 0) AddLinkErr(ERROR, リンク不正, string.Format(AsmMsg.ProgramError, "2nd byte of Ext+Offset is not Aseg"));
							Output1Byte(ref rb.Code, Get1B(), Segment.Aseg, comadr / 0x100);
							comadr = 0;
						}
					}
					// ビット 1
					else
					{
						// After a 1 bit, two bits select the item: 0 is a special item, 1 is a
						// CSEG-relative word, 2 is a DSEG-relative word and 3 is a COMMON-relative
						// word.
						int subType = GetBits(2);

						// 特殊項目
						if (subType == 0)
						{
							// Special items carry a 4-bit type code that selects which fields
							// follow.
							int itemType = GetBits(4);

							// 共通部終了
							if (itemType == 15)
							{
								continue;
							}
							// PUBLIC
							else if (itemType == 0)
							{
								// ラベル定義
								string label = GetBF();
								// A public name clashes if the assembler's label table already has
								// it or this object has already published it.
								if (LabelTable.ContainsKey(label) || rb.PubLabel.Contains(label))
								{
									AddLinkErr(ERROR, ラベル不正, string.Format(AsmMsg.MultiplyDefinedLabel, label));
									continue;
								}
								// リンカブル版では、ラベルが定義されたことにして参照時に相対アドレスを計算する
								LabelTable.Add(label, new SegAddress(Segment.Aseg, 0));
								rb.PubLabel.Add(label);
							}
							// COMMON 部適用
							else if (itemType == 1)
							{
								// The name field is still consumed so the bit stream stays aligned
								// even though the item is rejected.
								GetBF();
								AddLinkErr(ERROR, リンク不正, string.Format(AsmMsg.UnsupportableFormat, "COMMON"));
							}
							// NAME
							else if (itemType == 2)
							{
								rb.Name = GetBF();
							}
							// UNUSED
							else if (itemType == 3)
							{
								GetBF();
								AddLinkErr(ERROR, リンク不正, string.Format(AsmMsg.UnsupportableFormat, "UNUSED"));
							}
							// UNUSED
							else if (itemType == 4)
							{
								GetBF();
								AddLinkErr(ERROR, リンク不正, string.Format(AsmMsg.UnsupportableFormat, "UNUSED"));
							}
							// COMMON値定義		2バイトのCOMMON値、1バイトの長さ、4×n バイトの文字列
							else if (itemType == 5)
							{
								// Both fields are read and thrown away to keep alignment before
								// the error is recorded.
								GetAF();
								GetBF();
								AddLinkErr(ERROR, リンク不正, string.Format(AsmMsg.UnsupportableFormat, "COMMON"));
							}
							// EXTRN	2バイト値、1バイトの長さ、4×n 文字列
							else if (itemType == 6)
							{
								// The address field and the name are stored together; a second
								// EXTRN with the same name is rejected.
								SegAddress addr = GetAF();
								string label = GetBF();
								if (rb.ExtLabel.ContainsKey(label))			// 定義済みならエラー
								{
									AddLinkErr(ERROR, ラベル不正, string.Format(AsmMsg.MultiplyDefinedLabel, label));
									continue;
								}
								rb.ExtLabel.Add(label, addr);
							}
							// DEFS
							else if (itemType == 7)
							{
								SegAddress addr = GetAF();
								string label = GetBF();
								// Only a name already announced by a type-0 item of this object,
								// and present in `LabelTable`, can receive a value.
								if (!LabelTable.ContainsKey(label) || !rb.PubLabel.Contains(label))
								{
									AddLinkErr(ERROR, ラベル不正, string.Format(AsmMsg.UndefinedLabel, label));
									continue;
								}
								LabelTable[label] = addr;
							}
							// ASET	2バイト値、1バイトの長さ、4×n 文字列
							else if (itemType == 8)
							{
								GetAF();
								GetBF();
								AddLinkErr(ERROR, リンク不正, string.Format(AsmMsg.UnsupportableFormat, "UNUSED"));
							}
							// COMMON部の開始番地を指定
							else if (itemType == 9)
							{
								SegAddress addr = GetAF();
								// Only the address is kept; its segment bits are dropped before
								// the offset is applied to the next data word.
								comadr = addr.Address;
							}
							// クリア	4バイトの読み捨て
							else if (itemType == 10)
							{
								// Four-byte field read and discarded.
								GetAF();
							}
							// DSEG またはその他のセグメント指定
							else if (itemType == 11)
							{
								SegAddress addr = GetAF();
								// `Segment.Extrn` is treated as "no segment yet", so the first
								// location item picks the segment and any later item naming a
								// different one is refused.
								if (rb.Segment != Segment.Extrn && rb.Segment != addr.Segment)
								{
									AddLinkErr(ERROR, リンク不正, string.Format(AsmMsg.UnsupportableFormat, "MULTI SEGMENTS"));
									continue;
								}
								// The location counter moves here. If `rb.Code` already holds that
								// address, output overlaps, which is a warning only when
								// `OverlapORG` is set.
								PC = addr.Address;
								if (rb.Code.ContainsKey(PC))
								{
									AddLinkErr(OverlapORG ? WARNING : ERROR, ORG不正, AsmMsg.OverlappedAddress);
								}
								// A negative `Start` means unset, so only the first location item
								// fixes the start address.
								if (rb.Start < 0)
								{
									rb.Start = PC;
								}
								rb.Segment = addr.Segment;
							}
							// シンボル
							else if (itemType == 12)
							{
								GetAF();
								AddLinkErr(ERROR, リンク不正, string.Format(AsmMsg.UnsupportableFormat, "UNKNOWN"));
							}
							// RSEGで残りの領域を書き込む
							else if (itemType == 13)
							{
								GetAF();
							}
							// END値定義
							else if (itemType == 14)
							{
								// The entry comes from the END address field; `End` is the last
								// address before the current PC, and jumping `Pos` to the end
								// ignores any trailing bits.
								rb.Entry = GetAF().Address;
								rb.End = PC - 1;
								Pos = RelObj.Count * 8;
							}
						}
						// データ
						else
						{
							// CSEG
							if (subType == 1)
							{
								// The 16-bit value arrives low byte first and is passed with its
								// segment and the pending offset split into low and high parts.
								byte data1 = Get1B();
								byte data2 = Get1B();
								Output1Byte(ref rb.Code, data1, Segment.Cseg, comadr & 0xff);
								Output1Byte(ref rb.Code, data2, Segment.Cseg, comadr / 0x100);
								comadr = 0;
							}
							// DSEG
							else if (subType == 2)
							{
								byte data1 = Get1B();
								byte data2 = Get1B();
								Output1Byte(ref rb.Code, data1, Segment.Dseg, comadr & 0xff);
								Output1Byte(ref rb.Code, data2, Segment.Dseg, comadr / 0x100);
								comadr = 0;
							}
							// COMMON
							else if (subType == 3)
							{
								// A COMMON-relative word is consumed and rejected, and the pending
								// offset is still cleared.
								Get1B();
								Get1B();
								AddLinkErr(ERROR, リンク不正, string.Format(AsmMsg.UnsupportableFormat, "COMMON"));
								comadr = 0;
							}
						}
					}
				}

				// Reaching the end without any location item leaves the segment unset, which is
				// reported.
				if (rb.Segment == Segment.Extrn)
				{
					AddLinkErr(ERROR, リンク不正, string.Format(AsmMsg.UnsupportableFormat, "NOT FOUND 'LOCATION COUNTER'"));
				}
			}
			catch (Exception ex)
			{
				// Any exception, including running off the end of the buffer, becomes a link
				// error; the partly built object is still returned below.
				AddLinkErr(ERROR, リンク不正, ex.Message);
			}
			name = rb.Name;
			segment = rb.Segment;
			start = rb.Start;
			end = rb.End;
			// The object is added to `LinkObj` even when errors were recorded; callers must check
			// the returned code.
			LinkObj.Add(rb);
			return RCode;
		}

		/// <summary>
		/// アドレス情報取得
		/// </summary>
		/// <returns></returns>
		private SegAddress GetAF()
		{
			Segment seg;
			// Address field layout: 2 segment bits, then a little-endian word. For example, bits
			// 01 with bytes 0x34 0x12 give Cseg 0x1234, and segment value 3 maps to Extrn after a
			// COMMON error.
			int sub = GetBits(2);
			int val = Get2B();
			if (sub == 3) AddLinkErr(ERROR, リンク不正, string.Format(AsmMsg.UnsupportableFormat, "COMMON"));
			if (sub == 2) seg = Segment.Dseg;
			else if (sub == 1) seg = Segment.Cseg;
			else if (sub == 0) seg = Segment.Aseg;
			else seg = Segment.Extrn;
			return new SegAddress(seg, val);
		}

		/// <summary>
		/// 文字列情報取得
		/// </summary>
		/// <returns></returns>
		private string GetBF()
		{
			// The length is 3 bits, so a name holds 0 to 7 characters; a length of 0 yields an
			// empty string.
			int length = GetBits(3);
			byte[] bin = new byte[length];
			for (int i = 0; i < length; i++) bin[i] = Get1B();
			return Common.Encode.Bin2Str(bin, Common.Encode.Encoding.ASCII);
		}

		/// <summary>
		/// バッファから2バイトを取得
		/// </summary>
		/// <returns></returns>
		private ushort Get2B()
		{
			int low = Get1B();
			// The low byte comes first: 0x34 then 0x12 gives 0x12 * 256 + 0x34 = 0x1234.
			return (ushort)(Get1B() * 256 + low);
		}

		/// <summary>
		/// バッファから1バイトを取得
		/// </summary>
		/// <returns></returns>
		private byte Get1B()
		{
			return (byte)GetBits(8);
		}

		/// <summary>
		/// バッファからnビットを取得
		/// </summary>
		/// <param name="length"></param>
		/// <returns></returns>
		private int GetBits(int length)
		{
			int ret = 0;
			for (int i = 0; i < length; i++)
			{
				// Bits accumulate most significant first, so reading 1, 0, 1 gives 5.
				ret = ret * 2 + GetBit();
			}
			return ret;
		}

		/// <summary>
		/// バッファから1ビット取得
		/// </summary>
		/// <returns></returns>
		private int GetBit()
		{
			// `Pos / 8` selects the byte and `7 - Pos % 8` selects the bit, high bit first. At
			// `Pos` 10 this is byte 1 shifted by 5, and `Pos` advances after the read.
			return (RelObj[Pos / 8] >> (7 - Pos++ % 8)) & 1;
		}

		/// <summary>
		/// エラー登録
		/// </summary>
		private void AddLinkErr(int type, int code, string message)
		{
			// An identical type, code and message is recorded once, however often the object
			// repeats the problem.
			foreach (ErrorInfo info in Err)
			{
				if (info.Type == type && info.Code == code && info.Message.Equals(message)) return;
			}
			Err.Add(new ErrorInfo(LKey, type, code, message, "", -1));
		}

		/// <summary>
		/// ラベル名取得
		/// </summary>
		/// <param name="label"></param>
		/// <returns></returns>
		private string GetLabelName(string label)
		{
			// gasm仕様
			label = (IsCase ? label : label.ToUpper()).Replace("$", "");
			// Names starting with `@` are scoped to the innermost procedure number, so `@LOOP`
			// inside procedure 3 becomes `@LOOP,3`.
			if (label.StartsWith("@") && procstack.Count > 0)
			{
				label += "," + procstack.Peek();
			}
			return label;
		}

		/// <summary>
		/// ラベル名取得
		/// </summary>
		/// <param name="label"></param>
		/// <returns></returns>
		private string GetLocalLabel(string label)
		{
			// gasm仕様
			label = (IsCase ? label : label.ToUpper()).Replace("$", "");
			if (!label.StartsWith("@")) return label;
			// The stack array lists the innermost procedure first, so the nearest enclosing
			// definition wins; the bare name is the fallback.
			foreach (int count in procstack.ToArray())
			{
				if (LabelTable.ContainsKey(label + "," + count)) return label + "," + count;
			}
			return label;
		}

		/// <summary>
		/// プロシージャ処理
		/// </summary>
		private bool PROC(AsmText[] asmText, ref int line)
		{
			// Returning false lets `_Pass` try the next handler; this one only claims PROC lines
			// while assembling.
			if (!IsAssemble || !IsOpcode("PROC")) return false;

			int cntProc = 0;

			// 使われていないプロシージャなら処理中断
			if (RemoveUnused && !Label.Equals("") && !ProcList.Contains(GetLocalLabel(Label)))
			{
				// 続く行を全て飛ばす
				for (line = line + 1; line < asmText.Length; line++)
				{
					LineAnalysis(asmText[line]);
					if (IsOpcode("PROC")) cntProc++;
					if (IsOpcode("ENDP"))
					{
						// `cntProc` counts nested PROC lines. With PROC, PROC, ENDP, ENDP, the
						// count goes to 1, then back to 0 at the first ENDP, and the test `0 <= 0`
						// breaks at the second ENDP.
						if (cntProc-- <= 0) break;
					}
				}
				return true;
			}

			List<AsmText> procText = new List<AsmText>();

			// 処理記録
			if (IsLastPass) WriteAsmList(new Dictionary<int, Binary>(), beforePC, false);

			// 終了行まで継続
			for (cntProc = 0, line = line + 1; line < asmText.Length; line++)
			{
				LineAnalysis(asmText[line]);

				// エンジン部に流し込む行(ENDPまで)
				if (IsOpcode("PROC")) cntProc++;
				// The closing ENDP is included in the body, so the recursive pass also sees it.
				// `line` is left on it, so the caller's loop moves past it.
				procText.Add(asmText[line]);
				if (IsOpcode("ENDP"))
				{
					if (cntProc-- <= 0) break;	// ESC
				}
			}

			// プロシージャ処理開始
			// スタックに現状のIFステータスを記録しておく(プロシージャ内の終了でスタックが欠けた場合の補修)
			int cntIf = ifstack.Count();
			// Each expansion gets a new procedure number, which `GetLabelName` uses to make `@`
			// labels local to it.
			procstack.Push(CntProc++);
			_Pass(procText.ToArray());
			procstack.Pop();
			// スタックの補修
			if (cntIf < ifstack.Count())
			{
				do
				{
					ifstack.Pop();
				}
				while (cntIf < ifstack.Count());
				if (ifstack.Count == 0 || ifstack.Peek().IsAssemble) IsAssemble = true;
				else IsAssemble = false;
			}

			return true;
		}

		/// <summary>
		/// マクロ展開
		/// </summary>
		private bool ExpandMacro(AsmText[] asmText, ref int line)
		{
			if (!IsAssemble) return false;
			// ENDM lines are claimed here so `CntMacro` is decremented even inside an expansion.
			if (IsOpcode("ENDM")) return ENDM();

			List<AsmText> macroText = new List<AsmText>();
			TABLE<string, string>[] paramTable = new TABLE<string, string>[0];
			string label = Label;
			string opcode = Opcode.ToUpper();
			int cnt = 0;
			int cntEndm = 0;

			// パラメータ展開
			if (!GetMacroParam(ref cnt, ref paramTable)) return false;

			// 処理記録
			if (IsLastPass) WriteAsmList(new Dictionary<int, Binary>(), beforePC, true);

			// A macro call reuses the stored body; REPT, IRP, IRPC and MACRO collect their body up
			// to the matching ENDM, counting nested block openers.
			if (!MacroTable.ContainsKey(Opcode))
			{
				// 終了行まで継続
				for (cntEndm = 0, line = line + 1; line < asmText.Length; line++)
				{
					LineAnalysis(asmText[line]);

					// マクロ処理の場合はマクロにも登録
					// REPT、IRP、IRPCは展開数のみ異なる処理
					if (IsOpcode("MACRO") || IsOpcode("REPT") || IsOpcode("IRP") || IsOpcode("IRPC")) cntEndm++;

					// マクロエンジン部に流し込む行(ENDMまで)
					macroText.Add(asmText[line]);
					if (IsLastPass) WriteAsmList(new Dictionary<int, Binary>(), beforePC, true);

					if (IsOpcode("ENDM"))
					{
						if (cntEndm-- <= 0) break;	// ESC
					}
				}

				// A redefinition of the same macro name replaces the stored body.
				if (opcode.Equals("MACRO"))
				{
					// マクロ本文をマクロテーブルに登録する。
					if (MacroTable.ContainsKey(label)) MacroTable[label] = macroText;
					else MacroTable.Add(label, macroText); 
				}
			}
			else macroText = MacroTable[Opcode];

			if (!opcode.Equals("MACRO"))
			{
				// マクロエンジン部をパス1の再帰的呼出で処理
				for (int i = 0; i < cnt; i++)
				{
					int cntIf = ifstack.Count();
					// `CntMacro` rises per expansion and falls at each ENDM, including the one
					// ending the body, so more than 256 open expansions is a nesting error.
					if (CntMacro++ > 255)
					{
						AddErrorInfo(ERROR, マクロ不正, AsmMsg.NestingOverflowMacro);
						return false;
					}
					// The parameter table is on top of `paramstack` only for this expansion, and
					// `ConvertParam` reads it for substitution.
					paramstack.Push(paramTable[i]);
					_Pass(macroText.ToArray());
					paramstack.Pop();
					if (cntIf < ifstack.Count())
					{
						do
						{
							ifstack.Pop();
						}
						while (cntIf < ifstack.Count());
						if (ifstack.Count == 0 || ifstack.Peek().IsAssemble) IsAssemble = true;
						else IsAssemble = false;
					}
					// The last line processed decides: EXITM or END in the body stops the
					// remaining repetitions.
					if (IsOpcode("EXITM") || IsOpcode("END")) break;
				}
			}
			return true;
		}

		/// <summary>
		/// マクロのパラメータ処理
		/// </summary>
		/// <param name="cnt">展開回数</param>
		/// <param name="ptable"></param>
		private bool GetMacroParam(ref int cnt, ref TABLE<string, string>[] ptable)
		{
			// オペランド区切り
			string[] ope = Split(Operand.ToString(), new char[] { ',' }, true);

			// マクロ呼出
			if (MacroTable.ContainsKey(Opcode))
			{
				// A call to a defined macro expands exactly once.
				cnt = 1;
				Array.Resize<TABLE<string, string>>(ref ptable, cnt);
				ptable[0] = new TABLE<string, string>(IsCase);

				// 既定のパラメータと異なる数のパラメータが渡された場合は通知
				if (MacroParam[Opcode].Count() != ope.Length) AddErrorInfo(WARNING, マクロ不正, AsmMsg.MacroParamUnmatch);

				// マクロに渡すパラメータの設定
				// オペランドのパラメータ個数で回すのではなくて、存在する引数の数で回して、
				// 足りない場合は空文字を渡す
				for (int i = 0; i < MacroParam[Opcode].Count(); i++)
				{
					// Parameters are filled by declared name, not by argument count; missing
					// arguments become empty strings and extra ones are only warned about.
					string param = i < ope.Length ? ope[i] : "";
					// 長さが1以上で先頭が%のパラメータは数式です
					// パラメータ展開時に算出すると影響が大きいので、この予処理で実施
					if (param.StartsWith("%") && param.Length > 1)
					{
						// `%expr` is evaluated once here, so `%2+3` passes `5`.
						param = Calc(param.Substring(1)).Value.ToString();
					}
					if (ptable[0].ContainsKey(MacroParam[Opcode][i]))
					{
						ptable[0][MacroParam[Opcode][i]] = param;
					}
					else
					{
						ptable[0].Add(MacroParam[Opcode][i], param);
					}
				}
				return true;
			}

			// マクロエンジン
			switch (Opcode.ToUpper())
			{
				// SPAN指定による展開
				case "REPT":
					// The REPT count wraps as 16 bits, so `-1` gives 65535 repetitions.
					cnt = Calc(Operand).Value;
					if (cnt < 0) cnt = 65536 + cnt;
					Array.Resize<TABLE<string, string>>(ref ptable, cnt);
					for (int i = 0; i < cnt; i++) ptable[i] = new TABLE<string, string>(IsCase);
					break;
				case "IRPC":
					// パラメータが指定形式を満たしていない場合はエラー
					if (ope.Length != 2)
					{
						AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
						cnt = 0;
						break;
					}
					CheckMacroName(ope[0]);
					// パラメータを1文字毎に分割
					cnt = ope[1].Length;
					Array.Resize<TABLE<string, string>>(ref ptable, cnt);
					for (int i = 0; i < cnt; i++)
					{
						ptable[i] = new TABLE<string, string>(IsCase);
						ptable[i].Add(ope[0], ope[1][i].ToString());
					}
					break;
				case "IRP":
					// パラメータが指定形式を満たしていない場合はエラー
					if (ope.Length != 2)
					{
						AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand));
						cnt = 0;
						break;
					}
					CheckMacroName(ope[0]);
					// パラメータを分割
					string[] param = Split(ope[1], new char[] { ',' }, false);
					cnt = param.Length;
					Array.Resize<TABLE<string, string>>(ref ptable, cnt);
					for (int i = 0; i < cnt; i++)
					{
						ptable[i] = new TABLE<string, string>(IsCase);
						ptable[i].Add(ope[0], param[i]);
					}
					break;
				// マクロ定義
				case "MACRO":
					// マクロ名が無い場合
					if (Label.Equals(""))
					{
						AddErrorInfo(ERROR, マクロ不正, string.Format(AsmMsg.InvalidMacroName, Label));
						break;
					}

					// 名称チェック
					CheckMacroName(Label);

					// オペランドの数と内容を控える
					List<string> list = new List<string>();
					// `list` is only used to find duplicate names; the stored parameter list below
					// is the raw operand list.
					foreach (string t in ope)
					{
						if (t.Equals("")) continue;

						CheckMacroName(t);		// 名称重複はここをチェックする
						string s = IsCase ? t : t.ToUpper();
						if (list.Contains(s)) AddErrorInfo(WARNING, マクロ不正, string.Format(AsmMsg.MultiplyDefinedParameter, t));
						else list.Add(s);
					}

					if (MacroParam.ContainsKey(Label))
					{
						MacroParam[Label] = ope.ToList<string>();
					}
					else
					{
						MacroParam.Add(Label, ope.ToList<string>());
					}
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// ENDMマクロの終了
		/// </summary>
		private bool ENDM()
		{
			// A count below zero means ENDM with no open expansion; it is reset to 0 so later
			// lines are not affected.
			if (--CntMacro < 0)
			{
				AddErrorInfo(ERROR, マクロ不正, AsmMsg.EndmWithoutMacro);
				CntMacro = 0;
				return false;
			}
			// A labelled ENDM reports "not handled", so the line continues through the remaining
			// steps of `_Pass`.
			if (!Label.Equals("")) return false;
			return true;
		}

		/// <summary>
		/// ローカル変数
		/// </summary>
		private void LOCAL()
		{
			// LOCAL works only during an expansion, because names are added to the current
			// parameter table.
			if (paramstack.Count == 0)
			{
				AddErrorInfo(ERROR, マクロ不正, AsmMsg.LocalOutsideMacro);
				return;
			}
			string[] ope = Split(Operand.ToString(), new char[] { ',' }, true);
			foreach (string local in ope)
			{
				if (paramstack.Peek().ContainsKey(local))
				{
					AddErrorInfo(WARNING, マクロ不正, string.Format(AsmMsg.MultiplyDefinedParameter, local));
					// The counter still advances on a duplicate, so numbering after it is
					// unchanged.
					CntLocal++;
					continue;
				}
				// Each local becomes `??` plus a 4-digit counter, for example `??0001`. `CntLocal`
				// is reset at the start of every pass, so each pass assigns the same names in the
				// same order.
				paramstack.Peek().Add(local, "??" + (++CntLocal).ToString("D4"));
			}
		}

		/// <summary>
		/// 引数置換
		/// </summary>
		/// <param name="list"></param>
		/// <returns></returns>
		private string ConvertParam(Tokens list)
		{
			for (int i = 0; i < list.Count(); i++)
			{
				string param = "";
				// 文字列ならそれに対しても再帰的に探査を行う。
				if (list[i].Type == Type.String)
				{
					// Quoted strings are re-lexed and substituted recursively; `InnerText` then
					// removes every occurrence of the opening quote character.
					Tokens tokens = LexAnalysis(list[i].Text, false, false);
					list[i].Text = ConvertParam(tokens);
					list[i].InnerText = list[i].Text.Replace(list[i].Text[0].ToString(), "");
					continue;
				}
				// マクロ用引数
				if (TryGetMacroParam(list[i].Text, out param))
				{
					list[i].Text = param;
					// An `&` next to a substituted parameter becomes a prefix token and is dropped
					// on rejoin, so `A&X` with X=1 becomes `A1`.
					if (i > 0 && list[i - 1].Text.Equals("&")) list[i - 1].Type = Type.Prifix;
					if (i < list.Count() - 1 && list[i + 1].Text.Equals("&")) list[i + 1].Type = Type.Prifix;
				}
			}
			StringBuilder builder = new StringBuilder();
			foreach (Token token in list) if (token.Type != Type.Prifix) builder.Append(token.Text);
			return builder.ToString().Trim();
		}

		/// <summary>
		/// マクロ用引数取得
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		private bool TryGetMacroParam(string text, out string param)
		{
			param = "";
			if (paramstack.Count <= 0) return false;
			TABLE<string, string>[] p = paramstack.ToArray();
			// Stack.ToArray puts the innermost table first, so this forward scan prefers the
			// innermost macro's parameter when a name is shadowed.
			for (int i = 0; i < p.Length; i++)
			{
				if (p[i].ContainsKey(text))
				{
					param = p[i][text];
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// パス１は不確定要素を除いてラベルテーブルを生成する
		/// </summary>
		/// <param name="asmText"></param>
		private void Pass1(AsmText[] asmText)
		{
			// `Pass` counts passes. `LabelTable` is deliberately not cleared in the loop, so each
			// pass resolves labels using the addresses from the previous one.
			Pass = 0;
			IsLastPass = false;
			Relocatable = false;
			AsmList.Clear();
			Err.Clear();

			do
			{
				// `DefineLabel` sets `IsContinue` whenever a label is new or moves. The loop
				// repeats until no label moves, a fatal error occurs, or `MaxPass` is reached.
				IsContinue = IsFatal = false;
				Pass++;

				// 共通変数初期値
				PC = 0;
				CntLib = CntProc = CntMacro = CntLocal = 0;
				CntSIf = CntSWhile = CntSRepeat = 0;

				// その他初期値
				IsAssemble = true;
				// Per-pass collections are cleared so that duplicate detection and output restart
				// cleanly on every pass.
				DefLabel.Clear();
				DupLabel.Clear();
				PubLabel.Clear();
				ExtLabel.Clear();
				Obj.Clear();
				ifstack.Clear();
				paramstack.Clear();
				procstack.Clear();

				// パス実行
				_Pass(asmText);

				// コールバック
				if (EnableCallBack)
				{
					// ユーザに継続か中止かを問い合わせる
					if (!SendMessage("Pass" + Pass.ToString()))
					{
						// A refused callback ends assembly with a fatal abort error.
						IsFatal = true;
						IsLastPass = true;
						AddErrorInfo(-1, ERROR, 処理不正, AsmMsg.PassAborted);
						return;
					}
				}
			} while (Pass < MaxPass && (IsContinue && !IsFatal));
		}

		/// <summary>
		/// パス２はパス１で決定されたオブジェクトと
		/// 機械語を出力する
		/// </summary>
		/// <param name="asmText"></param>
		private void Pass2(AsmText[] asmText)
		{
			// This extra pass continues the count started by `Pass1` and relies on the label
			// addresses it settled.
			Pass++;

			// 共通変数初期値
			Seg = Segment.Aseg;
			PC = 0;
			Line = 0;
			// 65536 is outside the 16-bit range and marks "no END address", which `SetAddress`
			// later replaces with the start address.
			EntryAddr = 65536;
			CntLib = CntProc = CntMacro = CntLocal = 0;
			CntSIf = CntSWhile = CntSRepeat = 0;

			// その他初期値
			IsAssemble = true;
			IsLastPass = true;
			AsmList.Clear();
			DefLabel.Clear();
			PubLabel.Clear();
			// Addresses of labels named as external are reset to 0 before output.
			ClearExtLabel();
			Obj.Clear();
			ifstack.Clear();
			paramstack.Clear();
			procstack.Clear();

			// パス実行
			_Pass(asmText);

			// 開始番地の修正
			SetAddress();
			return;
		}

		/// <summary>
		/// Pass1/Pass2共通処理
		/// </summary>
		/// <param name="asmText"></param>
		private void _Pass(AsmText[] asmText)
		{
			// 一つずつ解析
			for (int line = 0; line < asmText.Length; line++)
			{
				// 空行、行コメント
				if (asmText[line].Text.Trim().Equals("") || asmText[line].Text.StartsWith("*") || asmText[line].Text.Trim().StartsWith(";"))
				{
					// リスト出力
					if (CntMacro > 0 && asmText[line].Text.Trim().StartsWith(";;")) continue;
					if (IsLastPass)
					{
						string text = LineNo + new string(' ', 24) + Common.COLOR.Comment + asmText[line].Text.Trim() + Common.COLOR.Fore;
						AsmList.Add(new KeyValuePair<int, string>(asmText[line].SeqNo, text));
					}
				}
				else
				{
					// 行解析
					beforePC = PC;
					// A copy is made so parameter substitution never rewrites the stored macro or
					// procedure body.
					AsmText text = new AsmText(asmText[line]);	// 明示的にマクロ内部合成処理を残すため、参照を断つ
					text.Text = ConvertParam(LexAnalysis(text.Text, true, true));	// 引数変換
					LineAnalysis(text);
					// The label is defined before the conditional state is updated, so a label on
					// an IF line follows the state before it.
					DefineLabel();

					// 条件アセンブル制御
					ConditionalAssemble();

					// ソースファイル取り込み
					if (IncludeSource()) continue;

					// マクロ展開
					if (ExpandMacro(asmText, ref line)) continue;

					// プロシージャ展開
					if (PROC(asmText, ref line)) continue;

					// SMACRO定義
					if (SMacro(asmText, ref line)) continue;

					// 機械語生成
					Dictionary<int, Binary> obj = BinaryGenerate();

					// Object output and listing happen only on the last pass, because earlier
					// passes may still move labels.
					if (IsLastPass)
					{
						// オブジェクト出力
						UpdateObject(obj);

						// リスト出力
						WriteAsmList(obj, beforePC, false);
					}

					// プログラム終了判定
					if (IsOpcode("EXITM") && IsAssemble)
					{
						// EXITM ends only the current recursive `_Pass`; `ExpandMacro` then sees
						// it and stops repeating.
						if (CntMacro > 0) break;
						AddErrorInfo(ERROR, マクロ不正, AsmMsg.ExitmOutsideMacro);
					}
					if (IsOpcode("END") && IsAssemble) break;
				}
			}
		}

		/// <summary>
		/// オブジェクト配布の更新
		/// </summary>
		/// <param name="obj">変更データ</param>
		private void UpdateObject(Dictionary<int, Binary> obj)
		{
			foreach (KeyValuePair<int, Binary> item in obj)
			{
				// A later write to the same address replaces the earlier byte.
				if (Obj.ContainsKey(item.Key)) Obj[item.Key] = item.Value;
				else Obj.Add(item.Key, item.Value);
			}
		}

		/// <summary>
		/// 開始アドレス・終了アドレス取得
		/// </summary>
		/// <returns></returns>
		private void SetAddress()
		{
			// 初期化
			StartAddr = 65536;
			// With no object bytes, `StartAddr` stays 65536 and `EndAddr` stays 0.
			EndAddr = 0;
			foreach (KeyValuePair<int, Binary> item in Obj.OrderBy(x => x.Key))
			{
				if (StartAddr > item.Key) StartAddr = item.Key;
				if (EndAddr < item.Key) EndAddr = item.Key;
			}

			// エントリポイント
			if (EntryAddr == 65536) EntryAddr = StartAddr;
		}

		/// <summary>
		/// バイナリ取得
		/// </summary>
		/// <returns></returns>
		private byte[] GetBinary()
		{
			byte[] buff = new byte[0];
			// Gaps are filled with 0x00 from `StartAddr` up to the highest address, so keys 0x100
			// and 0x103 give 4 bytes: code, 0, 0, code.
			int cntAddr = StartAddr;
			foreach (KeyValuePair<int, Binary> item in Obj.OrderBy(x => x.Key))
			{
				for (; cntAddr < item.Key; cntAddr++)
				{
					Array.Resize<byte>(ref buff, buff.Length + 1);
					buff[buff.Length - 1] = 0x00;
				}
				Array.Resize<byte>(ref buff, buff.Length + 1);
				buff[buff.Length - 1] = item.Value.Code;
				cntAddr++;
			}
			return buff;
		}

		/// <summary>
		/// 外部変数の割当解除（リンカだと使われない場合があるので）
		/// </summary>
		private void ClearExtLabel()
		{
			foreach (KeyValuePair<string, string> ext in ExtLabel)
			{
				// Each `ExtLabel` value is used as a key into `LabelTable`.
				if (LabelTable.ContainsKey(ext.Value)) LabelTable[ext.Value].Address = 0;
			}
			ExtLabel.Clear();
		}

		/// <summary>
		/// ラベル定義
		/// </summary>
		private void DefineLabel()
		{
			// Labels on MACRO lines name the macro, and labels in skipped IF regions are ignored.
			if (Label.Equals("") || IsOpcode("MACRO") || !IsAssemble) return;

			// プロシージャのラベルは有効でなければつけない。
			if (RemoveUnused && IsOpcode("PROC"))
			{
				// An unused procedure's label is not defined, which matches the skipping done in
				// `PROC`.
				if (!ProcList.Contains(IsCase ? Label : Label.ToUpper()))
				{
					if (IsLastPass) AddErrorInfo(-1, MESSAGE, 未使用PROC除去, string.Format(AsmMsg.RemoveProc, Label));
					return;
				}
			}

			// ラベルテーブルに値を入れる
			string label = GetLabelName(Label);
			// The first definition in a pass goes to `DefLabel`; a repeat that is not SET is
			// marked as a duplicate.
			if (!DefLabel.Contains(label)) DefLabel.Add(label);
			else if (!IsOpcode("SET")) DupLabel.Add(label);

			// ラベルが重複していたらエラー
			if (DupLabel.Contains(label) && !IsOpcode("EQU") && !IsOpcode("SET") && !IsOpcode("MACRO") && !IsOpcode("PUBLIC") && !IsOpcode("EXT") && !IsOpcode("EXTRN"))
			{
				// 前に定義したラベルと同じ位置なら警告に留める
				if (LabelTable[label].Address == beforePC && MultiLabel)
				{
					AddErrorInfo(WARNING, ラベル重複定義, string.Format(AsmMsg.MultiplyDefinedLabel, Label));
				}
				else
				{
					AddErrorInfo(ERROR, ラベル重複定義, string.Format(AsmMsg.MultiplyDefinedLabel, Label));
				}
			}

			// ラベル名のチェック
			CheckLabelName(Label);

			// ラベルテーブルに追加
			if (!IsOpcode("EQU") && !IsOpcode("SET") && !IsOpcode("ORG"))
			{
				if (!LabelTable.ContainsKey(label))
				{
					LabelTable.Add(label, new SegAddress(Seg, PC));
					// A new or moved label requests another pass. On the last pass a move means
					// the address never settled, which is an error.
					IsContinue = true;	// パス2で割り当てが変わる可能性がある時はパス繰り返し
				}
				else if (PC != LabelTable[label].Address)
				{
					LabelTable[label].Address = PC;
					LabelTable[label].Segment = Seg;
					IsContinue = true;	// パス2で割り当てが変わる可能性がある時はパス繰り返し
					if (IsLastPass) AddErrorInfo(ERROR, ラベル不正, string.Format(AsmMsg.UndecidedLavelValue, Label));
				}
			}

		}

		/// <summary>
		/// ラベル名チェック
		/// </summary>
		/// <param name="label"></param>
		/// <returns></returns>
		private bool CheckLabelName(string label)
		{
			// After the first character, only letters, digits, `_`, `@` and `?` are allowed.
			if (label.Length > 1 && Regex.IsMatch(label.Substring(1), @"[^A-Za-z0-9_@\?]"))
			{
				AddErrorInfo(ERROR, ラベル不正, string.Format(AsmMsg.IllegalLabelName, label));
				return false;
			}
			// A name made of only `@`, `_` or `?` is rejected.
			if (label.Equals("@") || label.Equals("_") || label.Equals("?"))
			{
				AddErrorInfo(ERROR, ラベル不正, string.Format(AsmMsg.InvalidLabelName, label));
				return false;
			}
			if (Regex.IsMatch(label[0].ToString(), @"[^A-Za-z_@\?]"))
			{
				AddErrorInfo(ERROR, ラベル不正, string.Format(AsmMsg.IllegalTopOfLabelName, label));
				return false;
			}
			// Reserved-word clashes are only warnings, and are not checked when `IsZ80` is set.
			if (!IsZ80 && ResvTable.ContainsKey(Label))
			{
				AddErrorInfo(WARNING, ラベル不正, string.Format(AsmMsg.LabelReserved, Label));
				return false;
			}
			return true;
		}

		/// <summary>
		/// マクロ名チェック
		/// </summary>
		/// <param name="label"></param>
		private void CheckMacroName(string label)
		{
			// Every check runs, so one bad name can report several errors; unlike labels, a macro
			// name may not start with `@`.
			if (Regex.IsMatch(label, @"[^A-Za-z0-9_@\?]"))
			{
				AddErrorInfo(ERROR, マクロ不正, string.Format(AsmMsg.IllegalMacroName, label));
			}
			if (label.Equals("@") || label.Equals("_") || label.Equals("?"))
			{
				AddErrorInfo(ERROR, マクロ不正, string.Format(AsmMsg.InvalidMacroName, label));
			}
			if (Regex.IsMatch(label[0].ToString(), @"[^A-Za-z_\?]"))
			{
				AddErrorInfo(ERROR, マクロ不正, string.Format(AsmMsg.IllegalTopOfMacroName, label));
			}
			if (!IsZ80 && ResvTable.ContainsKey(label))
			{
				AddErrorInfo(WARNING, マクロ不正, string.Format(AsmMsg.MacroReserved, label));
			}
		}

		/// <summary>
		/// 条件アセンブル
		/// </summary>
		private void ConditionalAssemble()
		{
			// IFは自分で計算する
			// 計算結果が1または-1の場合(true)はアセンブルを実行する。それ以外(false)は無効。
			if (IsOpcode("IF"))
			{
				IfCondition condition = new IfCondition();
				// Inside a false region, nested IF, IFDEF and IFNDEF push false without evaluating
				// their operand, so the matching ENDIF still pops the right entry.
				if (ifstack.Count == 0 || ifstack.Peek().IsAssemble)
				{
					int value = Calc(Operand).Value;
					// Only 1 or -1 counts as true; any other value, such as 2, disables the block.
					condition.IsAssemble = (value == 1 || value == -1);
				}
				else condition.IsAssemble = false;
				ifstack.Push(condition);
			}

			// IFDEFはラベル登録されているかの確認(プロシージャ内のラベルは念のためスコープを有効にして調べる)
			if (IsOpcode("IFDEF"))
			{
				IfCondition condition = new IfCondition();
				if (ifstack.Count == 0 || ifstack.Peek().IsAssemble) condition.IsAssemble = LabelTable.ContainsKey(GetLocalLabel(Operand.ToString()));
				else condition.IsAssemble = false;
				ifstack.Push(condition);
			}

			// IFNDEFはラベル登録されているかの否定形確認(プロシージャ内のラベルは念のためスコープを有効にして調べる)
			if (IsOpcode("IFNDEF"))
			{
				IfCondition condition = new IfCondition();
				if (ifstack.Count == 0 || ifstack.Peek().IsAssemble) condition.IsAssemble = !LabelTable.ContainsKey(GetLocalLabel(Operand.ToString()));
				else condition.IsAssemble = false;
				ifstack.Push(condition);
			}

			// ELSE 逆転、ネスト時の考慮が必要(true)
			if (IsOpcode("ELSE"))
			{
				// エラーチェック
				if (ifstack.Count == 0 || ifstack.Peek().IsElse)
				{
					AddErrorInfo(ERROR, 条件命令不正, AsmMsg.ElseOrEndifWithoutIf);
					return;
				}
				// 反転
				if (ifstack.Count == 1)
				{
					// 反転
					ifstack.Peek().IsAssemble = !ifstack.Peek().IsAssemble;

					// ELSE区間に入ったことを記録
					ifstack.Peek().IsElse = true;
				}
				else
				{
					// In a nested block, ELSE toggles only when the enclosing block is assembling,
					// so an inner block inside a false region stays off.
					IfCondition peek = ifstack.Pop();
					// 外側が有効な場合のみ反転
					if (ifstack.Peek().IsAssemble)
					{
						peek.IsAssemble = !peek.IsAssemble;

						// ELSE区間に入ったことを記録
						peek.IsElse = true;
					}
					ifstack.Push(peek);
				}
			}

			// ENDIF(true)
			if (IsOpcode("ENDIF"))
			{
				if (ifstack.Count == 0) AddErrorInfo(ERROR, 条件命令不正, AsmMsg.ElseOrEndifWithoutIf);
				else ifstack.Pop();
			}

			// スタックに有効な要素がなく実行状態(true)
			if (ifstack.Count == 0 || ifstack.Peek().IsAssemble) IsAssemble = true;
			else IsAssemble = false;
		}
	}
}
