/*
 * Disassembles a 6809 or 6309 binary, or an OS-9 module, into a list of colour-marked listing
 * lines with labels, data directives and comments. Execute rebuilds the opcode table, drops the
 * automatically made labels and works, and then runs Dasm twice over the same bytes. Pass 0 only
 * counts lines, records each listed address in Addr and creates labels through GetLabel; pass 1
 * writes the lines and adds EQU lines for labels that pass 0 never reached. In each pass, Dasml
 * decodes one item at pc into the shared code, label, opcode, operand, comment and bytes fields,
 * helpers such as Index and Registers extend the operand and the length, AddList splits and
 * formats the item, and AddText stores it. Every byte read goes through Get1B, which throws
 * DasmException at the binary's end, at the execution entry or at an OS-9 CRC, and Dasm turns
 * those cases into FCB or ??? lines.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

/***		6809/6309逆アセンブラ ライブラリ		***/
namespace DasmLibrary
{
	/// <summary>
	/// An instance keeps state between calls: the option fields are read on each Execute, and the
	/// tables passed by ref are replaced and then handed back to the caller.
	/// </summary>
	class Dasm09Lib				// 6809/6309 逆アセンブラ クラス
	{
		/// <summary>
		/// Sized at the start of each pass from the line count of the pass before, so pass 1 starts
		/// with exactly as many slots as pass 0 counted; AddText keeps one spare slot and Dasm
		/// trims the array at the end.
		/// </summary>
		private DasmLib.DasmText[] dasmList = new DasmLib.DasmText[0];					// OUTPUT:ディスアセンブルリスト
		/// <summary>
		/// Keyed by opcode value: one-byte opcodes as 0x00-0xFF, and prefixed ones as the 0x10xx or
		/// 0x11xx word that Get2B reads; SetCodeTable rebuilds it on every Execute.
		/// </summary>
		private Dictionary<int, Mnemonic> codeTable = new Dictionary<int, Mnemonic>();	// ニーモニック テーブル
		private Dictionary<int, String> os9Func = new Dictionary<int, String>();		// OS-9 システムコール テーブル
		/// <summary>
		/// Addresses that received at least one listing line in pass 0; in pass 1 AddLabel uses it
		/// to find the labels that need an EQU line.
		/// </summary>
		private HashSet<int> Addr = new HashSet<int>();									// マップテーブル
		/// <summary>
		/// Every mnemonic name in codeTable, so GetCommandColor can tell instructions apart from
		/// directives such as FCB, ORG or OS9.
		/// </summary>
		private HashSet<string> Opcodes = new HashSet<string>();						// オペコードリスト

		/// <summary>
		/// Maximum number of hex rows (5 bytes or 3 words each) shown for one data item in AddList;
		/// the operand still lists every byte.
		/// </summary>
		internal int WorkLine = 2;		// ワーク:行数
		/// <summary>
		/// Minimum run of zero bytes that Dasml turns into an automatic RMB work; 0 or less turns
		/// this off.
		/// </summary>
		internal int AutoWork = 3;		// ワーク:自動出力
		/// <summary>
		/// When false, AddList skips the hex code column and the data rows, so each item becomes a
		/// single line with an empty code field.
		/// </summary>
		internal bool IsCode = true;	// コード付加
		internal bool IsLabel = true;	// ラベル付加
		internal bool IsComment = true;	// コメント出力
		/// <summary>
		/// Adds the &lt; and &gt; prefixes that mark the 8-bit and 16-bit forms of direct, extended
		/// and indexed-offset operands.
		/// </summary>
		internal bool IsOffset = true;	// オフセット付加
		/// <summary>
		/// Execute clears this whenever EnableUndef is set, because the two instruction sets share
		/// several opcode keys.
		/// </summary>
		internal bool Enable6309 = true;// 命令:6309

		/// <summary>
		/// Holds the bytes from start onward: address a is read from Binary[a - start].
		/// </summary>
		byte[] Binary = new byte[0];	// パラメータ
		int start;						// パラメータ:解析開始番地
		/// <summary>
		/// Execution start; Get1B ends any item before it, and the END line names it.
		/// </summary>
		int entry;						// パラメータ:実行開始番地
		/// <summary>
		/// Length of the current item; Index and Inherent grow it as they read more bytes, and
		/// after AddList the caller moves pc on by this amount.
		/// </summary>
		int bytes;						// パラメータ:解析バイト数
		int pc;							// アドレス
		/// <summary>
		/// 0 for the counting pass and 1 for the output pass; AddText and the AddLabel call depend
		/// on it.
		/// </summary>
		int pass;						// パス
		/// <summary>
		/// In pass 0 this is the number of lines counted so far; in pass 1 it is the next free slot
		/// in dasmList.
		/// </summary>
		int lines;						// 解析済行数
		/// <summary>
		/// These fields hold the listing line being built and are shared by Dasml, the operand
		/// helpers, AddList, FCC and AddText; each step overwrites them.
		/// </summary>
		string code;					// コード
		string label;					// ラベル
		string opcode;					// ニーモニック
		string operand;					// オペランド
		string comment;					// コメント
		/// <summary>
		/// Set from the BinType and cleared again when the module header is missing or unreadable;
		/// it turns on the MOD/EMOD lines, the OS9 form of SWI2 and the CRC guard in Get1B.
		/// </summary>
		bool isOs9;						// OS-9解析フラグ
		/// <summary>
		/// Addressing mode of the last opcode found in codeTable; AddList reads it to lay out
		/// three-byte indexed instructions.
		/// </summary>
		Addressing mode;				// アドレッシングモード

		/// <summary>
		/// The three tables come from the caller through Execute and go back through its ref
		/// parameters.
		/// </summary>
		Dictionary<int, DasmLib.Label> labelTable;		// ラベルテーブル
		Dictionary<int, DasmLib.Work> workTable;		// ワークテーブル
		Dictionary<int, DasmLib.Comment> commentTable;	// コメントテーブル
		/// <summary>
		/// Operand bytes of direct-page, immediate-direct and bit-direct instructions; for OS-9,
		/// these addresses get EQU lines instead of labels on code lines.
		/// </summary>
		List<int> directLabel = new List<int>();	// ダイレクトページラベルリスト
		internal bool IsLower;						// ラベル/ニーモニック 小文字(true) 大文字(false)
		internal bool IsUndef;						// 未定義 ??? 出力(true) FCB出力(false)
		/// <summary>
		/// Chooses the BCC/BCS/LBCC/LBCS names instead of BHS/BLO/LBHS/LBLO for the same opcodes in
		/// SetCodeTable.
		/// </summary>
		internal bool IsBCC;						// BCC使用(true) BHS/BLO使用(false)
		/// <summary>
		/// Adds the undocumented 6809 opcodes to the table and, through Execute, turns off the 6309
		/// set.
		/// </summary>
		internal bool EnableUndef;					// 未定義ニーモニック 使用(true) 未使用(false)

		// メイン
		public DasmLib.DasmText[] Execute(DasmLib.BinType type, byte[] binary, int start, int entry, ref Dictionary<int, DasmLib.Label> label, ref Dictionary<int, DasmLib.Work> work, ref Dictionary<int, DasmLib.Comment> comment)
		{
			// The undocumented 6809 entries and the 6309 entries use some of the same keys (0x02,
			// 0x14 and 0xcd, for example), and Dictionary.Add throws on a duplicate key, so the
			// two sets must not be loaded together.
			Enable6309 = !EnableUndef && Enable6309;		// 6309セット

			// 初期化
			isOs9 = type == DasmLib.BinType.OS9;		// OS-9
			labelTable = label;							// ラベルテーブル
			workTable = work;							// ワークテーブル
			commentTable = comment;						// コメントテーブル
			this.start = start;							// 解析開始番地
			this.entry = entry;							// 実行開始番地
			Binary = binary;							// バイナリ
			// The table depends on IsBCC, EnableUndef and Enable6309, so it is rebuilt on every
			// call.
			SetCodeTable();								// ニーモニックテーブルセット

			// ClearTable replaces labelTable and workTable with filtered copies; the caller gets
			// those new dictionaries back through the ref parameters at the end.
			ClearTable();								// テーブルクリア
			Addr.Clear();								// マップ クリア

			// パス:0
			pass = 0;									// パス:0
			// Pass 0 writes no text, but it creates every automatic label and work and fills Addr,
			// which pass 1 needs for forward references and EQU lines.
			Dasm();										// ディスアセンブル

			// パス:1
			pass = 1;									// パス:1
			// Pass 1 decodes the same bytes again and writes the lines; the tables are not cleared
			// in between, so the labels made in pass 0 are printed at their addresses here.
			Dasm();										// ディスアセンブル

			// 作成リストをrefにセット
			label = labelTable;
			work = workTable;
			comment = commentTable;
			return dasmList;
		}

		// 6809/6309ディスアセンブル
		private void Dasm()
		{
			// 初期化
			Array.Resize(ref dasmList, lines);
			// The resize above runs before lines is reset, so it uses the count left by the
			// previous pass.
			pc = start;
			lines = 0;				// 解析済行数
			// Each pass starts with an ORG line of zero bytes at the start address.
			opcode = "ORG";			// ニーモニック:ORG
			operand = "$" + Hex4(pc);
			bytes = 0;

			// リストに追加
			AddList();

			// ラベル自動付加
			if (IsLabel && pass == 1)
			{
				// Runs right after ORG in pass 1, when Addr and labelTable from pass 0 are
				// complete.
				AddLabel();
			}

			// 解析開始
			// OS9 MODヘッダチェック
			try
			{
				// A module is recognised only when OS-9 was requested, the binary has more than 16
				// bytes and the first word matches the header mark; any read failure below also
				// falls back to plain decoding.
				if (isOs9 && Binary.Length > 16 && Get2B(pc) == 0x87cd)	// OS9 & サイズ && Header
				{
					opcode = "MOD";
					// The MOD operand is built from fixed offsets of the 13-byte header; the name
					// and entry words become labels, and the entry word also replaces the entry
					// field used by END and Get1B.
					operand = "$" + Hex4(Get2B(pc + 0x02)) + ",";		// Size
					operand += GetLabel(Get2B(pc + 0x04)) + ",";		// Name
					operand += "$" + Hex2(Get1B(pc + 0x06)) + ",";		// Type + Lang
					operand += "$" + Hex2(Get1B(pc + 0x07)) + ",";		// Attr + Ver
					operand += GetLabel(entry = Get2B(pc + 0x09)) + ",";// Entry
					// The word at offset 0x0b is printed in decimal, here and again as the RMB
					// count below.
					operand += Get2B(pc + 0x0b);
					bytes = 0x0d;
					AddList();

					// The RMB line has zero bytes, so it takes no address space and carries no
					// label or comment.
					opcode = "RMB";
					operand = Get2B(pc + 0x0b).ToString();
					bytes = 0;
					AddList();

					// pc skips the header only after both lines are listed, because AddList reads
					// bytes at pc.
					pc += 0x0d;

					// マーク
					int cnt = 0;
					while ((Get1B(pc + cnt++) & 0x80) == 0) ;
					// cnt counts the bytes from pc up to and including the first one with bit 7
					// set; for 41 42 C3 it ends at 3. That run becomes a String work, overriding
					// any work already at pc, so it is listed as FCC or FCS.
					if (workTable.ContainsKey(pc))
					{
						workTable[pc].Type = (int)DasmLib.DataType.String;
						workTable[pc].Bytes = cnt;
					}
					else
					{
						workTable.Add(pc, new DasmLib.Work((int)DasmLib.DataType.String, cnt));
					}
				}
				else
				{
					// Without a valid header the binary is decoded as plain 6809 code, and no CRC
					// bytes are held back.
					isOs9 = false;
				}
			}
			catch
			{
				// A read past the end of a short binary also lands here and gives plain decoding.
				isOs9 = false;
			}

			// コード解析
			while (pc < start + (isOs9 ? Binary.Length - 3 : Binary.Length))	// CRCを除く
			{
				// エラーチェック
				try
				{
					// Dasml decodes and lists one item and moves pc past it; for OS-9 the loop
					// bound stops three bytes short of the end, leaving the CRC for EMOD.
					Dasml();		// ディスアセンブル
				}
				catch (DasmLib.DasmException ex)	// Binary or Address Error
				{
					// Get1B threw at an address past pc (end of binary, execution entry or OS-9
					// CRC), and the bytes before that address become the item: a three-byte
					// instruction at $1000 with the entry at $1002 gives bytes = 2.
					bytes = ex.Code - pc;
					if (IsUndef)
					{
						// With IsUndef set, the shortened item is listed as ??? with no operand.
						opcode = "???";
						operand = "";
					}
					else
					{
						// 文字列
						if (opcode.Equals("FCC") || opcode.Equals("FCS"))
						{
							// The exception came from a string item: FCC re-splits only the bytes
							// before the failing address and moves pc itself, so the AddList and
							// pc update below are skipped.
							FCC();
							continue;
						}

						// The bytes read so far are shown as FCB bytes, however many there
						// are, so the listing assembles back to the same binary.
						opcode = "FCB";
						operand = "$" + Hex2(Get1B(pc));
						for (int i = 1; i < bytes; i++)
						{
							operand += ",$" + Hex2(Get1B(pc + i));
						}
					}
					// AddList may shorten bytes further at an entry label, and pc then moves by
					// the length it leaves.
					AddList();
					pc += bytes;
				}
			}
			// EOFファイル出力
			try
			{
				if (isOs9)
				{
					// EMOD covers the three CRC bytes that the loop bound held back.
					opcode = "EMOD";
					operand = "";
					bytes = 0x03;
					AddList();
					pc += 0x03;
				}
			}
			catch
			{
				isOs9 = false;
			}

			// END
			opcode = "END";
			// END names the execution entry, which the OS-9 header may have replaced.
			operand = GetLabel(entry);
			bytes = 0;
			// pc now points just past the last byte, so stepping back one makes END show the last
			// address.
			pc--;							// 最終アドレス
			AddList();

			// 不要分を削除
			Array.Resize(ref dasmList, lines);

		}

		// テーブルクリア
		private void ClearTable()
		{
			// 自動生成クリア
			labelTable = labelTable.Where(kvp => !kvp.Value.Auto).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
			// Only entries flagged Auto are dropped, so labels and works set by the user survive;
			// comments are kept as they are.
			workTable = workTable.Where(kvp => !kvp.Value.Auto).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
			// directLabel is rebuilt from scratch by the decoding passes.
			directLabel.Clear();
		}

		// OUTPUT:ラベルリスト
		private void AddLabel()
		{
			// Labels are visited in address order. A label gets an EQU line when pass 0 gave its
			// address no line, such as a target outside the binary, inside a multi-byte item or in
			// the part of a data block hidden by WorkLine, or, for OS-9, when it names a
			// direct-page address.
			foreach (KeyValuePair<int, DasmLib.Label> kvp in new SortedDictionary<int, DasmLib.Label>(labelTable))	// アドレス順
			{
				if (!Addr.Contains(kvp.Key) ||								// マップ外(ExtDP)
					(isOs9 && directLabel.Contains(kvp.Key)))				// directラベル(OS-9)
				{
					comment = AddComment(kvp.Key);
					// The EQU line has zero bytes; any line comments for that address are placed
					// before it by AddComment.
					AddText(kvp.Key, "", kvp.Value.Name, "EQU", "$" + Hex4(kvp.Key), comment, 0);
				}
			}
		}

		// ディスアセンブル処理
		private void Dasml()
		{
			// Operand and length are reset for each item; the branches below set the opcode.
			operand = "";
			bytes = 0;

			// 自動出力 0以外
			if (AutoWork > 0)
			{
				int cnt;
				// With AutoWork 3, the bytes 00 00 00 00 12 give cnt 4 and an automatic RMB 4; a
				// run shorter than AutoWork, or an address that already has a work, is decoded as
				// code.
				if (GetZeroCount(pc, out cnt) >= AutoWork && !workTable.ContainsKey(pc))
				{
					// Added during pass 0, so in pass 1 the same work is already present at this
					// address.
					workTable.Add(pc, new DasmLib.Work((int)DasmLib.DataType.Zero, cnt, true));
				}
			}

			// データ or コード
			if (workTable.ContainsKey(pc))
			{
				// A work at pc overrides instruction decoding, and its Bytes gives the item
				// length.
				bytes = workTable[pc].Bytes;
				int type = workTable[pc].Type;
				switch ((DasmLib.DataType)type)
				{
					case DasmLib.DataType.Byte:
						{
							opcode = "FCB";
							// FCB lists each byte, so the three bytes 01 02 03 give $01,$02,$03.
							operand = "$" + Hex2(Get1B(pc));
							for (int i = 1; i < bytes; i++)
							{
								operand += ",$" + Hex2(Get1B(pc + i));
							}
						}
						break;
					case DasmLib.DataType.Word:
						{
							opcode = "FDB";
							// FDB reads bytes / 2 big-endian words, so the four bytes 12 34 56 78
							// give $1234,$5678.
							operand = "$" + Hex4(Get2B(pc));
							for (int i = 1; i < bytes / 2; i++)
							{
								operand += ",$" + Hex4(Get2B(pc + i * 2));
							}
						}
						break;
					case DasmLib.DataType.String:
						// FCC lists the string and advances pc by itself, so this path returns
						// before the common AddList.
						FCC();
						return;
					case DasmLib.DataType.Zero:
						// Zero runs are shown as RMB with the byte count, not with their contents.
						opcode = "RMB";
						operand = workTable[pc].Bytes.ToString();
						break;
					default:
						break;
				}
			}
			else
			{
				// 1Byte Opcode
				int opc = Get1B(pc);
				// One-byte opcodes are tried first; 0x10 and 0x11 have no one-byte entry, so
				// prefixed instructions fall through to the two-byte lookup.
				if (codeTable.ContainsKey(opc))
				{
					opcode = codeTable[opc].Opcode;						// OPCODE
					mode = codeTable[opc].Mode;							// Addressing mode
					// The table length counts the opcode and any postbyte; Index adds offset
					// bytes, and Inherent may raise it for OS9.
					bytes = codeTable[opc].Bytes;						// Bytes
					switch (mode)										// Set calc Bytes
					{
						case Addressing.Immediate:						// #imm
							{
								// Copies bytes - 1 operand bytes in order, so 8E 12 34 gives
								// #$1234 and a five-byte LDQ gives eight hex digits.
								for (int i = 0; i < bytes - 1; i++)
								{
									operand += Hex2(Get1B(pc + i + 1));
								}
								operand = "#$" + operand;
							}
							break;
						case Addressing.Extend:							// Extended
                            // The 16-bit address follows the opcode; the > prefix marks the
                            // operand as extended.
                            operand = (IsOffset ? ">" : "") + GetLabel(Get2B(pc + 1));
							break;
						case Addressing.Direct:							// Direct
							{
								// The direct operand is a single byte, so the label is made for an
								// address from 0x00 to 0xFF; it is also recorded in directLabel
								// for the OS-9 EQU handling.
								int dp = Get1B(pc + 1);
								if (!directLabel.Contains(dp))
								{
									directLabel.Add(dp);
								}
								operand = "<" + GetLabel(dp);
							}
							break;
						case Addressing.Inherent:						// Inherent
							Inherent();
							break;
						case Addressing.Registers:						// Registers
							Registers();
							break;
						case Addressing.Index:							// Index(Imm, Index)
							Index();
							break;
						case Addressing.Relative:						// rel
							{
								// Short branches add a signed byte to the address after the 2-byte
								// instruction, and the 3-byte LBRA/LBSR add a signed word to the
								// address after 3 bytes; at $1000, 20 FE targets $1000 and 16 00
								// 10 targets $1013.
								int	adr = (bytes == 2) ? pc + 2 + (sbyte)Get1B(pc + 1) : pc + 3 + (Int16)Get2B(pc + 1);
								operand = GetLabel(adr);
							}
							break;
						case Addressing.ImmDir:							// #imm, <dir
							{
								// Direct form of AIM/EIM/OIM/TIM: the immediate byte is at pc+1
								// and the direct address at pc+2.
								operand = "#$" + Hex2(Get1B(pc + 1)) + ",";
								// Direct
								int dp = Get1B(pc + 2);
								if (!directLabel.Contains(dp))
								{
									directLabel.Add(dp);
								}
								operand += "<" + GetLabel(dp);
							}
							break;
						case Addressing.ImmIdx:							// #imm, X
							{
								// The immediate text is kept aside because Index overwrites
								// operand; Index reads the postbyte at pc + bytes - 1, here pc+2,
								// after the immediate byte.
								String immStr = "#$" + Hex2(Get1B(pc + 1)) + ",";
								Index();
								operand = immStr + operand;
							}
							break;
						case Addressing.ImmExt:							// #imm, >ext
							// The immediate byte is at pc+1 and the 16-bit address at pc+2 and
							// pc+3.
							operand = "#$" + Hex2(Get1B(pc + 1)) + "," +  (IsOffset ? ">" : "") + GetLabel(Get2B(pc + 2));
							break;
						default:
							break;
					}
				}
				else
				{
					// 2B Opcode
					if (codeTable.ContainsKey(opc = Get2B(pc)))
					{
						// The key is the prefix byte and the next byte read as one word, so 10 8E
						// looks up 0x108E.
						opcode = codeTable[opc].Opcode;						// OPCODE
						mode = codeTable[opc].Mode;							// Addressing mode
						bytes = codeTable[opc].Bytes;						// Bytes
						switch (mode)										// Set calc Bytes
						{
							case Addressing.Immediate:						// #imm
								// Four-byte entries carry a 16-bit immediate after the two opcode
								// bytes, and three-byte entries an 8-bit one.
								operand = "#$" + ((bytes > 3) ? Hex4(Get2B(pc + 2)) : Hex2(Get1B(pc + 2)));
								break;
							case Addressing.Extend:							// Extended
                                operand = (IsOffset ? ">" : "") + GetLabel(Get2B(pc + 2));
								break;
							case Addressing.Direct:							// Direct
								// The direct address is the byte after the two opcode bytes and is
								// recorded in directLabel like the one-byte form.
								int dp = Get1B(pc + 2);
								if (!directLabel.Contains(dp))
								{
									directLabel.Add(dp);
								}
								operand = "<" + GetLabel(dp);
								break;
							case Addressing.Relative:						// rel
								// Long conditional branches are 4 bytes long; at $2000, 10 27 00
								// 10 targets $2014.
								int adr = pc + 4 + (Int16)Get2B(pc + 2);
								operand = GetLabel(adr);
								break;
							case Addressing.Index:							// Index(Imm, Index)
								Index();
								break;
							case Addressing.Inherent:						// Inherent
								Inherent();
								break;
							case Addressing.Registers:						// Registers
								Registers();
								break;
							case Addressing.BitDir:							// Bit,<dir
								int post = Get1B(pc + 2);
								// The postbyte holds a register in its top two bits and two 3-bit
								// bit numbers below it, so post $4B gives A,1,3; the direct
								// address follows at pc+3.
								operand = GetBitReg(post) + "," + ((post & 0x38) >> 3) + "," + (post & 0x07) + ",";
								int addr = Get1B(pc + 3);
								if (!directLabel.Contains(addr))
								{
									directLabel.Add(addr);
								}
								operand += "<" + GetLabel(addr);
								break;
							default:
								break;
						}
					}
					else
					{
						// cc not OP code
						opcode = IsUndef ? "???" : "FCB";
						// Neither key matched, so one byte is listed on its own, as ??? or FCB,
						// and decoding resumes at the next byte.
						operand = IsUndef ? "" : ("$" + Hex2(Get1B(pc)));
						bytes = 1;
					}
				}
			}
			// AddList may shorten bytes at an entry label; pc then moves only past the part that
			// was listed.
			AddList();
			pc += bytes;
		}

		// INDEX 条件分岐
		private void Index()
		{
			// The postbyte is the last byte counted by the table entry, so this works for
			// one-byte, prefixed and immediate-indexed opcodes alike; any offset bytes follow at
			// pc + bytes and are added to bytes.
			Int32 post = Get1B(pc + bytes - 1);												// postbyte

			// オフセットレジスターインデックス
			if (Enable6309 && (post == 0x8F || post == 0x90 ))			// 8f, 90:,W
			{
				// The 6309 W forms are tested first because their postbytes would otherwise match
				// the 6809 branches below ($8F, for example, has low nibble $F); the second value
				// of each pair has bit 4 set and is put in brackets by Indirect.
				operand = Indirect(post, "," + GetReg("W"));
				return;
			}
			if (Enable6309 && (post == 0xAF || post == 0xB0))			// af, b0:n,W
			{
				// 16-bit offset from W: two offset bytes follow the postbyte.
				operand = (IsOffset ? ">" : "") + Indirect(post, "$" + Hex4(Get2B(pc + bytes)) + "," + GetReg("W"));
				bytes += 2;
				return;
			}
			if (Enable6309 && (post & 0x80) != 0 && ((post & 0x0f) == 0x07))	// x7 (z.E)
			{
				// The accumulator offsets E, F and W use low nibbles 7, A and E, which have no
				// 6809 meaning and fall through to ?? when 6309 is off.
				operand = Indirect(post, GetReg("E") + "," + GetIndex(post));
				return;
			}
			if (Enable6309 && (post & 0x80) != 0 && ((post & 0x0f) == 0x0a))	// xa (z.F)
			{
				operand = Indirect(post, GetReg("F") + "," + GetIndex(post));
				return;
			}
			if (Enable6309 && (post & 0x80) != 0 && ((post & 0x0f) == 0x0e))	// xe (z.W)
			{
				operand = Indirect(post, GetReg("W") + "," + GetIndex(post));
				return;
			}
			if (Enable6309 && (post == 0xCF || post == 0xD0 ))			// cf, d0: ,W++
			{
				operand = Indirect(post, "," + GetReg("W") + "++");
				return;
			}
			if (Enable6309 && (post == 0xEF || post == 0xF0))			// ef, f0: ,--W
			{
				operand = Indirect(post, ",--" + GetReg("W"));
				return;
			}

			if ((post & 0x80) == 0)													// 0bbb 0bbb (5bit)
			{
				// Bit 7 clear means a 5-bit signed offset in bits 0-4 with the register in bits
				// 5-6; post $1F gives 31 - 32 = -1,X. Bit 4 is the sign here, so no brackets are
				// added.
				Int16 dd = (Int16)(post & 0x1f);
				operand = ((dd < 0x10) ? dd : dd - 0x20) + "," + GetIndex(post);
			}
			else if ((post & 0x0f) == 0x00)											// post1000 ,r+
			{
				// The single increment and decrement forms are not passed to Indirect.
				operand = "," + GetIndex(post) + "+";
			}
			else if ((post & 0x0f) == 0x01)											// post1001 ,r++
			{
				operand = Indirect(post, "," + GetIndex(post) + "++");
			}
			else if ((post & 0x0f) == 0x02)											// post1010 ,-r
			{
				operand = ",-" + GetIndex(post);
			}
			else if ((post & 0x0f) == 0x03)											// post1011 ,--r
			{
				operand = Indirect(post, ",--" + GetIndex(post));
			}
			else if ((post & 0x0f) == 0x04)											// post1100 ,r
			{
				operand = Indirect(post, "," + GetIndex(post));
			}
			else if ((post & 0x0f) == 0x05)											// post1101 B,r
			{
				operand = Indirect(post, GetReg("B") + "," + GetIndex(post));
			}
			else if ((post & 0x0f) == 0x06)											// post1110 A,r
			{
				operand = Indirect(post, GetReg("A") + "," + GetIndex(post));
			}
			else if ((post & 0x0f) == 0x0b)											// post1111 D,r
			{
				operand = Indirect(post, GetReg("D") + "," + GetIndex(post));
			}
			else if ((post & 0x0f) == 0x08)											// post1000 1byte,r
			{
				// One signed offset byte follows, and bytes grows by one so that pc skips it
				// later.
				operand = (IsOffset ? "<" : "") + Indirect(post, "$" + Hex2(Get1B(pc + bytes)) + "," + GetIndex(post));
				bytes++;
			}
			else if ((post & 0x0f) == 0x09)											// post1001 2byte,r
			{
				operand = (IsOffset ? ">" : "") + Indirect(post, "$" + Hex4(Get2B(pc + bytes)) + "," + GetIndex(post));
				bytes += 2;
			}
			else if ((post & 0x0f) == 0x0c)											// post1100 1byte,PC
			{
				// PC-relative offsets count from the address after the offset byte: at $1000, A6
				// 8C 10 has bytes 2, so the target is $1000 + 2 + 1 + $10 = $1013.
				int adr = pc + bytes + 1 + (sbyte)Get1B(pc + bytes);
				operand = (IsOffset ? "<" : "") + Indirect(post, GetLabel(adr) + "," + GetReg("PCR"));
				bytes++;
			}
			else if ((post & 0x0f) == 0x0d)											// post1101 2byte,PC
			{
				// The same with a 16-bit offset: at $1000, A6 8D FF F0 gives $1000 + 2 + 2 - 16 =
				// $0FF4, and GetLabel masks the result to 16 bits.
				int adr = (Int16)(pc + bytes + 2 + (Int16)Get2B(pc + bytes));
				operand = (IsOffset ? ">" : "") + Indirect(post, GetLabel(adr) + "," + GetReg("PCR"));
				bytes += 2;
			}
			else if ((post & 0x0f) == 0x0f)											// post1111 2byte
			{
				// Postbyte low nibble $F holds a bare 16-bit address, shown as a label.
				operand = Indirect(post, GetLabel(Get2B(pc + bytes)));
				bytes += 2;
			}
			else
			{
				// Postbytes that match no branch, such as the 6309-only nibbles when 6309 is off,
				// print ??.
				operand = "??";
			}
		}

		// Indirect
		private string Indirect(int post, string operand)
		{
			// Bit 4 of an indexed postbyte selects the indirect form, so $94 gives [,X] while $84
			// gives ,X.
			if ((post & 0x10) != 0)
			{
				operand = "[" + operand + "]";
			}
			return operand;
		}

		// Get Indexed
		private string GetIndex(int post)
		{
			String index;
			// Bits 5-6 of the postbyte select X, Y, U or S, and all four values of post & 0x60
			// have a case.
			switch (post & 0x60)
			{
				case 0x00:	// X
					index = "X";
					break;
				case 0x20:	// Y
					index = "Y";
					break;
				case 0x40:	// U
					index = "U";
					break;
				case 0x60:	// S
					index = "S";
					break;
				default:
					return COLOR.xERR + "??" + COLOR.xBAC;
			}
			return GetReg(index);
		}

		// Inherent
		private void Inherent()
		{
			// Under OS-9, SWI2 (two opcode bytes) is followed by a call-number byte and is listed
			// as OS9 $nn, with bytes raised to 3.
			if (isOs9 && opcode.Equals("SWI2"))
			{
				opcode = "OS9";
				operand = "$" + Hex2(Get1B(pc + 2));
				bytes = 3;
			}
			else
			{
				// Plain inherent instructions have no operand.
				operand = "";
			}
		}

		// register
		private void Registers()
		{
			switch (opcode)
			{
				case "PSHU":
				case "PULU":
				case "PSHS":
				case "PULS":
					{
						// Postbyte bits 0-7 select CC, A, B, DP, X, Y, the other stack pointer and
						// PC, listed in that order, so post $16 gives A,B,X.
						int post = Get1B(pc + 1);
						String r = "";
						r += ((post & 0x01) == 0) ? "" : GetReg("CC");
						r += ((post & 0x02) == 0) ? "" : (r.Equals("") ? "" : ",") + GetReg("A");
						r += ((post & 0x04) == 0) ? "" : (r.Equals("") ? "" : ",") + GetReg("B");
						r += ((post & 0x08) == 0) ? "" : (r.Equals("") ? "" : ",") + GetReg("DP");
						r += ((post & 0x10) == 0) ? "" : (r.Equals("") ? "" : ",") + GetReg("X");
						r += ((post & 0x20) == 0) ? "" : (r.Equals("") ? "" : ",") + GetReg("Y");
						// Bit 6 names the stack that is not in use, read from the fourth letter: U
						// for PSHS/PULS and S for PSHU/PULU.
						r += ((post & 0x40) == 0) ? "" : (r.Equals("") ? "" : ",") + GetReg((opcode[3] == 'S') ? "U" : "S");
						r += ((post & 0x80) == 0) ? "" : (r.Equals("") ? "" : ",") + GetReg("PC");
						operand = r;
					}
					break;
				case "TFM":
					{
						// For TFM, the second opcode byte ($38-$3B) picks the increment form, and
						// the postbyte holds the source and destination register codes.
						int con = Get1B(pc + 1);
						int post = Get1B(pc + 2);
						String r0, r1;
						r0 = GetTfrReg(((post & 0xf0) >> 4));
						r1 = GetTfrReg((post & 0x0f));
						switch (con)
						{
							case 0x38:	// R0+,R1+
								operand = r0 + "+," + r1 + "+";
								break;
							case 0x39:	// R0-,R1-
								operand = r0 + "-," + r1 + "-";
								break;
							case 0x3a:	// R0+,R1
								operand = r0 + "+," + r1;
								break;
							case 0x3b:	// R0,R1+
								operand = r0 + "," + r1 + "+";
								break;
							default:
								break;
						}
					}
					break;
				default:
					{
						// For TFR, EXG and the 6309 register-to-register ops, the postbyte is the
						// last table byte: pc+1 for one-byte opcodes and pc+2 after a prefix. Its
						// high nibble is the first register and its low nibble the second.
						int post = Get1B(pc + bytes - 1);
						operand = GetTfrReg(((post & 0xf0) >> 4)) + "," + GetTfrReg((post & 0x0f));
					}
					break;
			}
		}

		// TFR Registers
		private string GetTfrReg(int post)
		{
			// Codes 0-5 are 16-bit registers and codes 8-B are 8-bit ones; 6, 7, E and F exist
			// only with 6309, and every other code prints ? in the error colour.
			switch (post)
			{
				case 0x00:
					return GetReg("D");
				case 0x01:
					return GetReg("X");
				case 0x02:
					return GetReg("Y");
				case 0x03:
					return GetReg("U");
				case 0x04:
					return GetReg("S");
				case 0x05:
					return GetReg("PC");
				case 0x08:
					return GetReg("A");
				case 0x09:
					return GetReg("B");
				case 0x0a:
					return GetReg("CC");
				case 0x0b:
					return GetReg("DP");
				case 0x06:
					return (Enable6309) ? GetReg("W") : COLOR.xERR + "?" + COLOR.xBAC;
				case 0x07:
					return (Enable6309) ? GetReg("V") : COLOR.xERR + "?" + COLOR.xBAC;
				case 0x0e:
					return (Enable6309) ? GetReg("E") : COLOR.xERR + "?" + COLOR.xBAC;
				case 0x0f:
					return (Enable6309) ? GetReg("F") : COLOR.xERR + "?" + COLOR.xBAC;
				default:
					return COLOR.xERR + "?" + COLOR.xBAC;
			}
		}

		// BIT Register
		private string GetBitReg(int post)
		{
			// The top two bits pick CC, A or B; $C0 has no register and prints ?.
			switch (post & 0xc0)
			{
				case 0x00:
					return GetReg("CC");
				case 0x40:
					return GetReg("A");
				case 0x80:
					return GetReg("B");
				default:
					return COLOR.xERR + "?" + COLOR.xBAC;
			}
		}

		// COMMENTセット
		private string AddComment(int pc)
		{
			string buf = "";
			// Each line comment becomes its own line, starting with *, placed before the item's
			// line, and the code comment is returned for the item's own line. In pass 0 these
			// lines are only counted, so the line counts of the two passes match.
			if (IsComment && commentTable.ContainsKey(pc))
			{
				foreach (string str in commentTable[pc].LineComment)
				{
					AddText(pc, "", "", "", "", str.StartsWith("*") ? str : "*" + str, 0);
				}
				buf = commentTable[pc].CodeComment;
			}
			return buf;
		}

		// テキスト作成
		private void AddText(int pc, string code, string label, string opcode, string operand, string comment, int bytes)
		{
			// パスゼロ
			if (pass == 0)
			{
				// Pass 0 only records the address and counts the line; that count sizes dasmList
				// for pass 1.
				Addr.Add(pc);
				lines++;
				return;
			}

			// The code column starts with the four-digit address, then * when a work is defined
			// there, which marks data items, and then the hex bytes.
			code = COLOR.xADR + pc.ToString("X4") + COLOR.xBAC + (workTable.ContainsKey(pc) ? "* " : "  ") + code;
			label = COLOR.xLBL + label + COLOR.xBAC;
			opcode = opcode.Equals("") ? "" : (GetCommandColor(opcode) + opcode + COLOR.xBAC);
			// IsLower lower-cases the code and opcode fields here, while labels, registers and hex
			// digits are cased where they are made. The array is grown whenever it becomes full,
			// so the next write has a slot.
			comment = comment.Equals("") ? comment : (COLOR.xCMT + comment + COLOR.xBAC);

			// 大文字・小文字
			dasmList[lines++] = new DasmLib.DasmText(pc, IsLower ? code.ToLower() : code, label, IsLower ? opcode.ToLower() : opcode, operand, comment, bytes);

			// 配列サイズが不足したら拡張
			if (lines >= dasmList.Length)
				Array.Resize(ref dasmList, lines + 1);
		}

		// ニーモニックの色分け
		private char GetCommandColor(string opcode)
		{
			// ??? gets the error colour, and names outside Opcodes, such as FCB, ORG, EQU, MOD or
			// OS9, get the directive colour; the lookup upper-cases because Opcodes holds the
			// names in capitals.
			if (opcode.Equals("???"))
				return COLOR.xERR;		// Err
			if (!Opcodes.Contains(opcode.ToUpper()))
				return COLOR.xDIR;		// Assemble Directive
			return COLOR.xOPC;			// Opcode
		}

		// ディスアセンブルテキストをリストに追加
		private bool AddList()
		{
			// Returns false when an entry label inside the item cut it short and a nested call
			// listed the shortened item; FCC relies on this to stop. Otherwise it lists the item
			// in pass 1, or counts it in pass 0, and returns true.
			code = "";					// コード

			// Entry
			if (IsEntry())
			{
				// IsEntry has already reduced bytes to the part before the label. That part is
				// listed again as ???, as a shorter string through FCC, as RMB for a zero run of
				// more than one byte, or as FCB, so the label starts its own line.
				if (IsUndef)
				{
					opcode = "???";
					operand = "";
				}
				else if (opcode.Equals("FCC") || opcode.Equals("FCS"))
				{
					FCC();
					return false;
				}
				else
				{
					// Only a zero run (RMB) stays RMB; cut-off code or data keeps its bytes.
					opcode = (opcode.Equals("RMB") && bytes > 1) ? "RMB" : "FCB";
					if (opcode.Equals("FCB"))
					{
						operand = "$" + Hex2(Get1B(pc));
						for (int i = 1; i < bytes; i++)
						{
							operand += ",$" + Hex2(Get1B(pc + i));
						}
					}
					else
					{
						operand = bytes.ToString();
					}
				}
				// The nested call finds no entry label inside the shortened item and lists it
				// normally.
				AddList();

				return false;
			}

			// 解析データ
			if (IsCode)
			{
				// データ列
				if (opcode.Equals("FCB") || opcode.Equals("FCC") || opcode.Equals("FCS") || opcode.Equals("RMB") || opcode.Equals("???"))
				{
					// Data items are shown 5 bytes per row, with the opcode and operand on the
					// first row only, and each row gets its own address, label and comment. With
					// WorkLine 2, a 12-byte FCB shows rows at pc and pc+5, and the last two bytes
					// get no row although the operand lists them all.
					if (bytes > 0)
					{
						for (int i = 0; i < bytes; i += 5)
						{
							if (i / 5 >= WorkLine)
								break;

							code = "";
							int i2 = 0;
							for (int i3 = 0; i3 < 5; i3++)
							{
								if (i + i3 < bytes)
								{
									code += (Hex2(Get1B(pc + i + i3)) + " ");
									i2++;
								}
								else
								{
									code += "   ";
								}
							}
							// Labels for OS-9 direct-page addresses are left off here because
							// AddLabel has already listed them as EQU.
							label = (labelTable.ContainsKey(pc + i) && bytes > 0 && !(IsLabel && isOs9 && directLabel.Contains(pc + i))) ? labelTable[pc + i].Name : "";
							comment = AddComment(pc + i);
							// The last argument is the number of bytes in this row.
							AddText(pc + i, code, label, (i == 0 ? opcode : ""), (i == 0 ? operand : ""), comment, i2);
						}
						return true;
					}
				}
				else if (opcode.Equals("FDB"))
				{
					// Words are shown three per row, stepping 6 bytes at a time, under the same
					// WorkLine limit.
					for (int i = 0; i < bytes; i += 6)
					{
						if (i / 6 >= WorkLine)
							break;

						code = "";
						int i2 = 0;
						for (int i3 = 0; i3 < 3; i3++)
						{
							if (i + i3 * 2 < bytes)
							{
								code += (Hex4(Get2B(pc + i + i3 * 2)) + " ");
								i2++;
							}
							else
							{
								code += "     ";
							}
						}
						label = (labelTable.ContainsKey(pc + i) && bytes > 0 && !(IsLabel && isOs9 && directLabel.Contains(pc + i))) ? labelTable[pc + i].Name : "";
						comment = AddComment(pc + i);
						AddText(pc + i, code, label, (i == 0 ? opcode : ""), (i == 0 ? operand : ""), comment, i2);
					}
					return true;
				}

				// その他
				switch (bytes)
				{
					// Instructions get one code field laid out by length: the opcode, three spaces
					// and then the operand bytes, with a prefixed opcode shown as one word.
					case 0:
						code = "";
						break;
					case 1:
						code = Hex2(Get1B(pc));
						break;
					case 2:
						code = Hex2(Get1B(pc)) + "   " + Hex2(Get1B(pc + 1));
						break;
					case 3:
						// Three bytes are a prefix pair plus one byte, an indexed opcode with
						// postbyte and offset byte, or an opcode with a 16-bit operand.
						if (Get1B(pc) == 0x10 || Get1B(pc) == 0x11)	// 10/11
						{
							code = Hex4(Get2B(pc)) + " " + Hex2(Get1B(pc + 2));
						}
						else if (mode == Addressing.Index)			// Index Mode
						{
							code = Hex2(Get1B(pc)) + "   " + Hex2(Get1B(pc + 1)) + " " + Hex2(Get1B(pc + 2));
						}
						else
						{
							code = Hex2(Get1B(pc)) + "   " + Hex4(Get2B(pc + 1));
						}
						break;
					case 4:
						// Four bytes are a prefix pair and a word, or an opcode, one byte and a
						// word.
						if (Get1B(pc) == 0x10 || Get1B(pc) == 0x11)	// 10/11
						{
							code = Hex4(Get2B(pc)) + " " + Hex4(Get2B(pc + 2));		// 10 8e
						}
						else
						{
							code = Hex2(Get1B(pc)) + "   " + Hex2(Get1B(pc + 1)) + " " + Hex4(Get2B(pc + 2));
						}
						break;
					case 5:
						// Five bytes are shown as a word, a byte and a word.
						code = Hex4(Get2B(pc)) + " " + Hex2(Get1B(pc + 2)) + " " + Hex4(Get2B(pc + 3));
						break;
					default:
						// Longer items are split into rows of 5 bytes.
						ListLineString();
						return true;
				}
			}

			// テキストリストに追加
			label = labelTable.ContainsKey(pc) && bytes > 0 && !(IsLabel && isOs9 && directLabel.Contains(pc)) ? labelTable[pc].Name : "";
			// Zero-byte lines such as ORG, the RMB after MOD and END get no label and no comment,
			// so those stay on the line that holds the bytes.
			comment = bytes > 0 ? AddComment(pc) : "";
			AddText(pc, code, label, opcode, operand, comment, bytes);

			return true;
		}

		// 行コード複数行化
		private void ListLineString()
		{
			// Works like the data rows in AddList but with no WorkLine limit and no labels; only
			// the first row carries the opcode and operand.
			for (int i = 0; i < bytes; i += 5)
			{
				code = "";
				int i2 = 0;
				for (int i3 = 0; i3 < 5; i3++)
				{
					if (i + i3 < bytes)
					{
						code += (Hex2(Get1B(pc + i + i3)) + " ");
						i2++;
					}
					else
					{
						code += "   ";
					}
				}
				comment = AddComment(pc + i);
				AddText(pc + i, code, "", (i == 0 ? opcode : ""), (i == 0 ? operand : ""), comment, i2);
			}
		}

		// FCC文字列出力
		private void FCC()
		{
			// DasmLib.GetWorks splits the bytes from pc into pieces; a piece of length 1 is listed
			// as FCB and longer pieces as text decoded as Shift JIS.
			DasmLib.BinType type = isOs9 ? DasmLib.BinType.OS9 : DasmLib.BinType.M6809;
			foreach (int i in DasmLib.GetWorks(Binary, pc - start, bytes, type))
			{
				if (i == 1)
				{
					// FCBで出力
					opcode = "FCB";
					operand = "$" + Hex2(Get1B(pc));
					bytes = 1;
					AddList();
					pc++;
				}
				else
				{
					// FCC/FCSで出力
					opcode = "FCC";
					// Each piece is listed, and pc moves past it before the next piece.
					bytes = i;
					operand = Common.Encode.Bin2Str(Binary, pc - start, i, Common.Encode.Encoding.SJIS);

					// FCSか? (the last byte is tested, not its decoded character, and only the
					// bytes before it are decoded: Mono reads a lone lead byte as two characters)
					if (DasmLib.GetCharBytes(new byte[] { Binary[(pc - start) + i - 2], Binary[(pc - start) + i - 1] }, 0) != 2)
					{
						// When the last two bytes do not form one double-byte character and the
						// last byte has bit 7 set, the string ends FCS style: that byte is shown
						// with bit 7 cleared, so 41 42 C3 lists as FCS /ABC/.
						if (Binary[(pc - start) + i - 1] >= 128)
						{
							opcode = "FCS";
							string end = Common.Encode.Bin2Str(new byte[] { (byte)(Binary[(pc - start) + i - 1] & 0x7f) }, Common.Encode.Encoding.SJIS);
							operand = Common.Encode.Bin2Str(Binary, pc - start, i - 1, Common.Encode.Encoding.SJIS) + end;
						}
					}

					// 区切り文字を選択
					string quo = !operand.Contains("/") ? "/" : "'";
					// The delimiter is / unless the text contains one; then a single quote is
					// used.
					operand = quo + operand + quo;
					operand = COLOR.xSTR + operand + COLOR.xBAC;

					// False means an entry label cut this piece and a nested FCC has already
					// listed the shortened part and moved pc, so this loop stops and Dasm decodes
					// on from the new pc.
					if (!AddList())
						return;
					pc += bytes;
				}
			}
		}

		// ラベル割込み
		private bool IsEntry()
		{
			// Checks offsets 1 to bytes - 1, so a label at pc itself never cuts the item; with
			// bytes 3 at $1000 and an entry label at $1002, bytes becomes 2.
			for (int i = 1; i < bytes; i++)
			{
				if (labelTable.ContainsKey(pc + i) && labelTable[pc + i].Entry)
				{
					// Dataサイズ変更
					bytes = i;
					return true;
				}
			}
			return false;
		}

		// 内部ラベルを生成
		private string GetLabel(int addr)
		{
			// With labels turned off, the operand is the plain hex address.
			if (!IsLabel)
				return "$" + Hex4(addr & 0xffff);

			// Addresses are masked to 16 bits, so relative targets that wrap past $FFFF or below 0
			// name addresses in the 64K space.
			addr &= 0xffff;
			if (labelTable.ContainsKey(addr))
				return COLOR.xLBL + labelTable[addr].Name + COLOR.xBAC;

			// New names are L or l plus four hex digits, so $1234 gives L1234. They are added in
			// pass 0, so pass 1 finds them at their addresses, and the second argument is true
			// when the address is the execution start.
			String name = (IsLower ? "l" : "L") + Hex4(addr);
			labelTable.Add(addr, new DasmLib.Label(name, addr == entry, true));

			return COLOR.xLBL + name + COLOR.xBAC;
		}

		// 2桁ヘックス出力
		private String Hex2(Int32 val)
		{
			// Formats with at least two digits, in lower case when IsLower is set.
			return val.ToString(IsLower ? "x2" : "X2");
		}

		// 4桁ヘックス出力
		private String Hex4(Int32 val)
		{
			// Formats with at least four digits, in lower case when IsLower is set.
			return val.ToString(IsLower ? "x4" : "X4");
		}

		// 1Byte取得
		private int Get1B(int addr)
		{
			// Throws with the failing address when it lies outside the binary or, for any byte
			// after pc, when it is the execution entry, so no item swallows the entry point;
			// reading at pc itself is allowed.
			int n = addr - start;
			if (n < 0 || n >= Binary.Length || (addr > pc && addr == entry))
				throw new DasmLib.DasmException("Binary Type Incorrect", addr);
			// For OS-9, a byte after pc that is the first CRC byte also throws, which ends the
			// item before the CRC.
			if (isOs9 && addr > pc && n == (Binary.Length - 3))
				throw new DasmLib.DasmException("OS-9 CRC Error", addr);
			return Binary[n];
		}
		// 2Byte取得
		private int Get2B(int addr)
		{
			// Big-endian, so 12 34 reads as $1234; either byte read can throw.
			return Get1B(addr) * 0x100 + Get1B(addr + 1);
		}

		// 0x00の個数カウント
		private int GetZeroCount(int addr, out int cnt)
		{
			// Counts zeros from addr and stops at an entry label, an existing work, a nonzero
			// byte, a read error or the end (the CRC for OS-9), so a work or entry label at addr
			// itself gives 0. The count is both returned and given out through cnt.
			cnt = 0;
			while (addr < start + (isOs9 ? Binary.Length - 3 : Binary.Length))
			{
				// インクリメント
				try
				{
					if (labelTable.ContainsKey(addr) && labelTable[addr].Entry) break;		// ラベルがあれば終了
					if (workTable.ContainsKey(addr)) break;									// ワークが既に定義済なら終了
					if (Get1B(addr++) != 0) break;											// 0x00じゃなければ終了
					++cnt;
				}
				catch (DasmLib.DasmException) { break; }
			}
			return cnt;
		}

		// レジスタ名のフォーマット
		private String GetReg(String r)
		{
			// Register names carry the directive colour and follow IsLower.
			return COLOR.xDIR + (IsLower ? r.ToLower() : r.ToUpper()) + COLOR.xBAC;
		}

		// ニーモニックテーブルセット
		private void SetCodeTable()
		{
			// The length in each entry counts the opcode bytes plus any postbyte or operand bytes,
			// but not indexed offsets, which Index adds.
			codeTable.Clear();

			// 6809
			codeTable.Add(0x3a, new Mnemonic("ABX", Addressing.Inherent, 1));
			codeTable.Add(0x99, new Mnemonic("ADCA", Addressing.Direct, 2));
			codeTable.Add(0xb9, new Mnemonic("ADCA", Addressing.Extend, 3));
			codeTable.Add(0x89, new Mnemonic("ADCA", Addressing.Immediate, 2));
			codeTable.Add(0xa9, new Mnemonic("ADCA", Addressing.Index, 2));
			codeTable.Add(0xd9, new Mnemonic("ADCB", Addressing.Direct, 2));
			codeTable.Add(0xf9, new Mnemonic("ADCB", Addressing.Extend, 3));
			codeTable.Add(0xc9, new Mnemonic("ADCB", Addressing.Immediate, 2));
			codeTable.Add(0xe9, new Mnemonic("ADCB", Addressing.Index, 2));
			codeTable.Add(0x9b, new Mnemonic("ADDA", Addressing.Direct, 2));
			codeTable.Add(0xbb, new Mnemonic("ADDA", Addressing.Extend, 3));
			codeTable.Add(0x8b, new Mnemonic("ADDA", Addressing.Immediate, 2));
			codeTable.Add(0xab, new Mnemonic("ADDA", Addressing.Index, 2));
			codeTable.Add(0xdb, new Mnemonic("ADDB", Addressing.Direct, 2));
			codeTable.Add(0xfb, new Mnemonic("ADDB", Addressing.Extend, 3));
			codeTable.Add(0xcb, new Mnemonic("ADDB", Addressing.Immediate, 2));
			codeTable.Add(0xeb, new Mnemonic("ADDB", Addressing.Index, 2));
			codeTable.Add(0xd3, new Mnemonic("ADDD", Addressing.Direct, 2));
			codeTable.Add(0xf3, new Mnemonic("ADDD", Addressing.Extend, 3));
			codeTable.Add(0xc3, new Mnemonic("ADDD", Addressing.Immediate, 3));
			codeTable.Add(0xe3, new Mnemonic("ADDD", Addressing.Index, 2));
			codeTable.Add(0x94, new Mnemonic("ANDA", Addressing.Direct, 2));
			codeTable.Add(0xb4, new Mnemonic("ANDA", Addressing.Extend, 3));
			codeTable.Add(0x84, new Mnemonic("ANDA", Addressing.Immediate, 2));
			codeTable.Add(0xa4, new Mnemonic("ANDA", Addressing.Index, 2));
			codeTable.Add(0xd4, new Mnemonic("ANDB", Addressing.Direct, 2));
			codeTable.Add(0xf4, new Mnemonic("ANDB", Addressing.Extend, 3));
			codeTable.Add(0xc4, new Mnemonic("ANDB", Addressing.Immediate, 2));
			codeTable.Add(0xe4, new Mnemonic("ANDB", Addressing.Index, 2));
			codeTable.Add(0x1c, new Mnemonic("ANDCC", Addressing.Immediate, 2));
			codeTable.Add(0x48, new Mnemonic("ASLA", Addressing.Inherent, 1));
			codeTable.Add(0x58, new Mnemonic("ASLB", Addressing.Inherent, 1));
			codeTable.Add(0x08, new Mnemonic("ASL", Addressing.Direct, 2));
			codeTable.Add(0x78, new Mnemonic("ASL", Addressing.Extend, 3));
			codeTable.Add(0x68, new Mnemonic("ASL", Addressing.Index, 2));
			codeTable.Add(0x47, new Mnemonic("ASRA", Addressing.Inherent, 1));
			codeTable.Add(0x57, new Mnemonic("ASRB", Addressing.Inherent, 1));
			codeTable.Add(0x07, new Mnemonic("ASR", Addressing.Direct, 2));
			codeTable.Add(0x77, new Mnemonic("ASR", Addressing.Extend, 3));
			codeTable.Add(0x67, new Mnemonic("ASR", Addressing.Index, 2));
			// IsBCC picks one of two names for opcodes $24 and $25 and their long forms; exactly
			// one of the two blocks adds them.
			if (IsBCC)
			{
				codeTable.Add(0x24, new Mnemonic("BCC", Addressing.Relative, 2));
				codeTable.Add(0x1024, new Mnemonic("LBCC", Addressing.Relative, 4));
				codeTable.Add(0x25, new Mnemonic("BCS", Addressing.Relative, 2));
				codeTable.Add(0x1025, new Mnemonic("LBCS", Addressing.Relative, 4));
			}
			codeTable.Add(0x27, new Mnemonic("BEQ", Addressing.Relative, 2));
			codeTable.Add(0x1027, new Mnemonic("LBEQ", Addressing.Relative, 4));
			codeTable.Add(0x2c, new Mnemonic("BGE", Addressing.Relative, 2));
			codeTable.Add(0x102c, new Mnemonic("LBGE", Addressing.Relative, 4));
			codeTable.Add(0x2e, new Mnemonic("BGT", Addressing.Relative, 2));
			codeTable.Add(0x102e, new Mnemonic("LBGT", Addressing.Relative, 4));
			codeTable.Add(0x22, new Mnemonic("BHI", Addressing.Relative, 2));
			codeTable.Add(0x1022, new Mnemonic("LBHI", Addressing.Relative, 4));
			if (!IsBCC)
			{
				codeTable.Add(0x24, new Mnemonic("BHS", Addressing.Relative, 2));
				codeTable.Add(0x1024, new Mnemonic("LBHS", Addressing.Relative, 4));
			}
			codeTable.Add(0x95, new Mnemonic("BITA", Addressing.Direct, 2));
			codeTable.Add(0xb5, new Mnemonic("BITA", Addressing.Extend, 3));
			codeTable.Add(0x85, new Mnemonic("BITA", Addressing.Immediate, 2));
			codeTable.Add(0xa5, new Mnemonic("BITA", Addressing.Index, 2));
			codeTable.Add(0xd5, new Mnemonic("BITB", Addressing.Direct, 2));
			codeTable.Add(0xf5, new Mnemonic("BITB", Addressing.Extend, 3));
			codeTable.Add(0xc5, new Mnemonic("BITB", Addressing.Immediate, 2));
			codeTable.Add(0xe5, new Mnemonic("BITB", Addressing.Index, 2));
			codeTable.Add(0x2f, new Mnemonic("BLE", Addressing.Relative, 2));
			codeTable.Add(0x102f, new Mnemonic("LBLE", Addressing.Relative, 4));
			if (!IsBCC)
			{
				codeTable.Add(0x25, new Mnemonic("BLO", Addressing.Relative, 2));
				codeTable.Add(0x1025, new Mnemonic("LBLO", Addressing.Relative, 4));
			}
			codeTable.Add(0x23, new Mnemonic("BLS", Addressing.Relative, 2));
			codeTable.Add(0x1023, new Mnemonic("LBLS", Addressing.Relative, 4));
			codeTable.Add(0x2d, new Mnemonic("BLT", Addressing.Relative, 2));
			codeTable.Add(0x102d, new Mnemonic("LBLT", Addressing.Relative, 4));
			codeTable.Add(0x2b, new Mnemonic("BMI", Addressing.Relative, 2));
			codeTable.Add(0x102b, new Mnemonic("LBMI", Addressing.Relative, 4));
			codeTable.Add(0x26, new Mnemonic("BNE", Addressing.Relative, 2));
			codeTable.Add(0x1026, new Mnemonic("LBNE", Addressing.Relative, 4));
			codeTable.Add(0x2a, new Mnemonic("BPL", Addressing.Relative, 2));
			codeTable.Add(0x102a, new Mnemonic("LBPL", Addressing.Relative, 4));
			codeTable.Add(0x20, new Mnemonic("BRA", Addressing.Relative, 2));
			codeTable.Add(0x16, new Mnemonic("LBRA", Addressing.Relative, 3));
			codeTable.Add(0x21, new Mnemonic("BRN", Addressing.Relative, 2));
			codeTable.Add(0x1021, new Mnemonic("LBRN", Addressing.Relative, 4));
			codeTable.Add(0x8d, new Mnemonic("BSR", Addressing.Relative, 2));
			codeTable.Add(0x17, new Mnemonic("LBSR", Addressing.Relative, 3));
			codeTable.Add(0x28, new Mnemonic("BVC", Addressing.Relative, 2));
			codeTable.Add(0x1028, new Mnemonic("LBVC", Addressing.Relative, 4));
			codeTable.Add(0x29, new Mnemonic("BVS", Addressing.Relative, 2));
			codeTable.Add(0x1029, new Mnemonic("LBVS", Addressing.Relative, 4));
			codeTable.Add(0x4f, new Mnemonic("CLRA", Addressing.Inherent, 1));
			codeTable.Add(0x5f, new Mnemonic("CLRB", Addressing.Inherent, 1));
			codeTable.Add(0x0f, new Mnemonic("CLR", Addressing.Direct, 2));
			codeTable.Add(0x7f, new Mnemonic("CLR", Addressing.Extend, 3));
			codeTable.Add(0x6f, new Mnemonic("CLR", Addressing.Index, 2));
			codeTable.Add(0x91, new Mnemonic("CMPA", Addressing.Direct, 2));
			codeTable.Add(0xb1, new Mnemonic("CMPA", Addressing.Extend, 3));
			codeTable.Add(0x81, new Mnemonic("CMPA", Addressing.Immediate, 2));
			codeTable.Add(0xa1, new Mnemonic("CMPA", Addressing.Index, 2));
			codeTable.Add(0xd1, new Mnemonic("CMPB", Addressing.Direct, 2));
			codeTable.Add(0xf1, new Mnemonic("CMPB", Addressing.Extend, 3));
			codeTable.Add(0xc1, new Mnemonic("CMPB", Addressing.Immediate, 2));
			codeTable.Add(0xe1, new Mnemonic("CMPB", Addressing.Index, 2));
			codeTable.Add(0x1093, new Mnemonic("CMPD", Addressing.Direct, 3));
			codeTable.Add(0x10b3, new Mnemonic("CMPD", Addressing.Extend, 4));
			codeTable.Add(0x1083, new Mnemonic("CMPD", Addressing.Immediate, 4));
			codeTable.Add(0x10a3, new Mnemonic("CMPD", Addressing.Index, 3));
			codeTable.Add(0x119c, new Mnemonic("CMPS", Addressing.Direct, 3));
			codeTable.Add(0x11bc, new Mnemonic("CMPS", Addressing.Extend, 4));
			codeTable.Add(0x118c, new Mnemonic("CMPS", Addressing.Immediate, 4));
			codeTable.Add(0x11ac, new Mnemonic("CMPS", Addressing.Index, 3));
			codeTable.Add(0x1193, new Mnemonic("CMPU", Addressing.Direct, 3));
			codeTable.Add(0x11b3, new Mnemonic("CMPU", Addressing.Extend, 4));
			codeTable.Add(0x1183, new Mnemonic("CMPU", Addressing.Immediate, 4));
			codeTable.Add(0x11a3, new Mnemonic("CMPU", Addressing.Index, 3));
			codeTable.Add(0x9c, new Mnemonic("CMPX", Addressing.Direct, 2));
			codeTable.Add(0xbc, new Mnemonic("CMPX", Addressing.Extend, 3));
			codeTable.Add(0x8c, new Mnemonic("CMPX", Addressing.Immediate, 3));
			codeTable.Add(0xac, new Mnemonic("CMPX", Addressing.Index, 2));
			codeTable.Add(0x109c, new Mnemonic("CMPY", Addressing.Direct, 3));
			codeTable.Add(0x10bc, new Mnemonic("CMPY", Addressing.Extend, 4));
			codeTable.Add(0x108c, new Mnemonic("CMPY", Addressing.Immediate, 4));
			codeTable.Add(0x10ac, new Mnemonic("CMPY", Addressing.Index, 3));
			codeTable.Add(0x43, new Mnemonic("COMA", Addressing.Inherent, 1));
			codeTable.Add(0x53, new Mnemonic("COMB", Addressing.Inherent, 1));
			codeTable.Add(0x03, new Mnemonic("COM", Addressing.Direct, 2));
			codeTable.Add(0x73, new Mnemonic("COM", Addressing.Extend, 3));
			codeTable.Add(0x63, new Mnemonic("COM", Addressing.Index, 2));
			codeTable.Add(0x3c, new Mnemonic("CWAI", Addressing.Immediate, 2));
			codeTable.Add(0x19, new Mnemonic("DAA", Addressing.Inherent, 1));
			codeTable.Add(0x4a, new Mnemonic("DECA", Addressing.Inherent, 1));
			codeTable.Add(0x5a, new Mnemonic("DECB", Addressing.Inherent, 1));
			codeTable.Add(0x0a, new Mnemonic("DEC", Addressing.Direct, 2));
			codeTable.Add(0x7a, new Mnemonic("DEC", Addressing.Extend, 3));
			codeTable.Add(0x6a, new Mnemonic("DEC", Addressing.Index, 2));
			codeTable.Add(0x98, new Mnemonic("EORA", Addressing.Direct, 2));
			codeTable.Add(0xb8, new Mnemonic("EORA", Addressing.Extend, 3));
			codeTable.Add(0x88, new Mnemonic("EORA", Addressing.Immediate, 2));
			codeTable.Add(0xa8, new Mnemonic("EORA", Addressing.Index, 2));
			codeTable.Add(0xd8, new Mnemonic("EORB", Addressing.Direct, 2));
			codeTable.Add(0xf8, new Mnemonic("EORB", Addressing.Extend, 3));
			codeTable.Add(0xc8, new Mnemonic("EORB", Addressing.Immediate, 2));
			codeTable.Add(0xe8, new Mnemonic("EORB", Addressing.Index, 2));
			codeTable.Add(0x1e, new Mnemonic("EXG", Addressing.Registers, 2));
			codeTable.Add(0x4c, new Mnemonic("INCA", Addressing.Inherent, 1));
			codeTable.Add(0x5c, new Mnemonic("INCB", Addressing.Inherent, 1));
			codeTable.Add(0x0c, new Mnemonic("INC", Addressing.Direct, 2));
			codeTable.Add(0x7c, new Mnemonic("INC", Addressing.Extend, 3));
			codeTable.Add(0x6c, new Mnemonic("INC", Addressing.Index, 2));
			codeTable.Add(0x0e, new Mnemonic("JMP", Addressing.Direct, 2));
			codeTable.Add(0x7e, new Mnemonic("JMP", Addressing.Extend, 3));
			codeTable.Add(0x6e, new Mnemonic("JMP", Addressing.Index, 2));
			codeTable.Add(0x9d, new Mnemonic("JSR", Addressing.Direct, 2));
			codeTable.Add(0xbd, new Mnemonic("JSR", Addressing.Extend, 3));
			codeTable.Add(0xad, new Mnemonic("JSR", Addressing.Index, 2));
			codeTable.Add(0x96, new Mnemonic("LDA", Addressing.Direct, 2));
			codeTable.Add(0xb6, new Mnemonic("LDA", Addressing.Extend, 3));
			codeTable.Add(0x86, new Mnemonic("LDA", Addressing.Immediate, 2));
			codeTable.Add(0xa6, new Mnemonic("LDA", Addressing.Index, 2));
			codeTable.Add(0xd6, new Mnemonic("LDB", Addressing.Direct, 2));
			codeTable.Add(0xf6, new Mnemonic("LDB", Addressing.Extend, 3));
			codeTable.Add(0xc6, new Mnemonic("LDB", Addressing.Immediate, 2));
			codeTable.Add(0xe6, new Mnemonic("LDB", Addressing.Index, 2));
			codeTable.Add(0xdc, new Mnemonic("LDD", Addressing.Direct, 2));
			codeTable.Add(0xfc, new Mnemonic("LDD", Addressing.Extend, 3));
			codeTable.Add(0xcc, new Mnemonic("LDD", Addressing.Immediate, 3));
			codeTable.Add(0xec, new Mnemonic("LDD", Addressing.Index, 2));
			codeTable.Add(0x10de, new Mnemonic("LDS", Addressing.Direct, 3));
			codeTable.Add(0x10fe, new Mnemonic("LDS", Addressing.Extend, 4));
			codeTable.Add(0x10ce, new Mnemonic("LDS", Addressing.Immediate, 4));
			codeTable.Add(0x10ee, new Mnemonic("LDS", Addressing.Index, 3));
			codeTable.Add(0xde, new Mnemonic("LDU", Addressing.Direct, 2));
			codeTable.Add(0xfe, new Mnemonic("LDU", Addressing.Extend, 3));
			codeTable.Add(0xce, new Mnemonic("LDU", Addressing.Immediate, 3));
			codeTable.Add(0xee, new Mnemonic("LDU", Addressing.Index, 2));
			codeTable.Add(0x9e, new Mnemonic("LDX", Addressing.Direct, 2));
			codeTable.Add(0xbe, new Mnemonic("LDX", Addressing.Extend, 3));
			codeTable.Add(0x8e, new Mnemonic("LDX", Addressing.Immediate, 3));
			codeTable.Add(0xae, new Mnemonic("LDX", Addressing.Index, 2));
			codeTable.Add(0x109e, new Mnemonic("LDY", Addressing.Direct, 3));
			codeTable.Add(0x10be, new Mnemonic("LDY", Addressing.Extend, 4));
			codeTable.Add(0x108e, new Mnemonic("LDY", Addressing.Immediate, 4));
			codeTable.Add(0x10ae, new Mnemonic("LDY", Addressing.Index, 3));
			codeTable.Add(0x32, new Mnemonic("LEAS", Addressing.Index, 2));
			codeTable.Add(0x33, new Mnemonic("LEAU", Addressing.Index, 2));
			codeTable.Add(0x30, new Mnemonic("LEAX", Addressing.Index, 2));
			codeTable.Add(0x31, new Mnemonic("LEAY", Addressing.Index, 2));
			codeTable.Add(0x44, new Mnemonic("LSRA", Addressing.Inherent, 1));
			codeTable.Add(0x54, new Mnemonic("LSRB", Addressing.Inherent, 1));
			codeTable.Add(0x04, new Mnemonic("LSR", Addressing.Direct, 2));
			codeTable.Add(0x74, new Mnemonic("LSR", Addressing.Extend, 3));
			codeTable.Add(0x64, new Mnemonic("LSR", Addressing.Index, 2));
			codeTable.Add(0x3d, new Mnemonic("MUL", Addressing.Inherent, 1));
			codeTable.Add(0x40, new Mnemonic("NEGA", Addressing.Inherent, 1));
			codeTable.Add(0x50, new Mnemonic("NEGB", Addressing.Inherent, 1));
			codeTable.Add(0x00, new Mnemonic("NEG", Addressing.Direct, 2));
			codeTable.Add(0x70, new Mnemonic("NEG", Addressing.Extend, 3));
			codeTable.Add(0x60, new Mnemonic("NEG", Addressing.Index, 2));
			codeTable.Add(0x12, new Mnemonic("NOP", Addressing.Inherent, 1));
			codeTable.Add(0x9a, new Mnemonic("ORA", Addressing.Direct, 2));
			codeTable.Add(0xba, new Mnemonic("ORA", Addressing.Extend, 3));
			codeTable.Add(0x8a, new Mnemonic("ORA", Addressing.Immediate, 2));
			codeTable.Add(0xaa, new Mnemonic("ORA", Addressing.Index, 2));
			codeTable.Add(0xda, new Mnemonic("ORB", Addressing.Direct, 2));
			codeTable.Add(0xfa, new Mnemonic("ORB", Addressing.Extend, 3));
			codeTable.Add(0xca, new Mnemonic("ORB", Addressing.Immediate, 2));
			codeTable.Add(0xea, new Mnemonic("ORB", Addressing.Index, 2));
			codeTable.Add(0x1a, new Mnemonic("ORCC", Addressing.Immediate, 2));
			codeTable.Add(0x34, new Mnemonic("PSHS", Addressing.Registers, 2));
			codeTable.Add(0x36, new Mnemonic("PSHU", Addressing.Registers, 2));
			codeTable.Add(0x35, new Mnemonic("PULS", Addressing.Registers, 2));
			codeTable.Add(0x37, new Mnemonic("PULU", Addressing.Registers, 2));
			codeTable.Add(0x49, new Mnemonic("ROLA", Addressing.Inherent, 1));
			codeTable.Add(0x59, new Mnemonic("ROLB", Addressing.Inherent, 1));
			codeTable.Add(0x09, new Mnemonic("ROL", Addressing.Direct, 2));
			codeTable.Add(0x79, new Mnemonic("ROL", Addressing.Extend, 3));
			codeTable.Add(0x69, new Mnemonic("ROL", Addressing.Index, 2));
			codeTable.Add(0x46, new Mnemonic("RORA", Addressing.Inherent, 1));
			codeTable.Add(0x56, new Mnemonic("RORB", Addressing.Inherent, 1));
			codeTable.Add(0x06, new Mnemonic("ROR", Addressing.Direct, 2));
			codeTable.Add(0x76, new Mnemonic("ROR", Addressing.Extend, 3));
			codeTable.Add(0x66, new Mnemonic("ROR", Addressing.Index, 2));
			codeTable.Add(0x3b, new Mnemonic("RTI", Addressing.Inherent, 1));
			codeTable.Add(0x39, new Mnemonic("RTS", Addressing.Inherent, 1));
			codeTable.Add(0x92, new Mnemonic("SBCA", Addressing.Direct, 2));
			codeTable.Add(0xb2, new Mnemonic("SBCA", Addressing.Extend, 3));
			codeTable.Add(0x82, new Mnemonic("SBCA", Addressing.Immediate, 2));
			codeTable.Add(0xa2, new Mnemonic("SBCA", Addressing.Index, 2));
			codeTable.Add(0xd2, new Mnemonic("SBCB", Addressing.Direct, 2));
			codeTable.Add(0xf2, new Mnemonic("SBCB", Addressing.Extend, 3));
			codeTable.Add(0xc2, new Mnemonic("SBCB", Addressing.Immediate, 2));
			codeTable.Add(0xe2, new Mnemonic("SBCB", Addressing.Index, 2));
			codeTable.Add(0x1d, new Mnemonic("SEX", Addressing.Inherent, 1));
			codeTable.Add(0x97, new Mnemonic("STA", Addressing.Direct, 2));
			codeTable.Add(0xb7, new Mnemonic("STA", Addressing.Extend, 3));
			codeTable.Add(0xa7, new Mnemonic("STA", Addressing.Index, 2));
			codeTable.Add(0xd7, new Mnemonic("STB", Addressing.Direct, 2));
			codeTable.Add(0xf7, new Mnemonic("STB", Addressing.Extend, 3));
			codeTable.Add(0xe7, new Mnemonic("STB", Addressing.Index, 2));
			codeTable.Add(0xdd, new Mnemonic("STD", Addressing.Direct, 2));
			codeTable.Add(0xfd, new Mnemonic("STD", Addressing.Extend, 3));
			codeTable.Add(0xed, new Mnemonic("STD", Addressing.Index, 2));
			codeTable.Add(0x10df, new Mnemonic("STS", Addressing.Direct, 3));
			codeTable.Add(0x10ff, new Mnemonic("STS", Addressing.Extend, 4));
			codeTable.Add(0x10ef, new Mnemonic("STS", Addressing.Index, 3));
			codeTable.Add(0xdf, new Mnemonic("STU", Addressing.Direct, 2));
			codeTable.Add(0xff, new Mnemonic("STU", Addressing.Extend, 3));
			codeTable.Add(0xef, new Mnemonic("STU", Addressing.Index, 2));
			codeTable.Add(0x9f, new Mnemonic("STX", Addressing.Direct, 2));
			codeTable.Add(0xbf, new Mnemonic("STX", Addressing.Extend, 3));
			codeTable.Add(0xaf, new Mnemonic("STX", Addressing.Index, 2));
			codeTable.Add(0x109f, new Mnemonic("STY", Addressing.Direct, 3));
			codeTable.Add(0x10bf, new Mnemonic("STY", Addressing.Extend, 4));
			codeTable.Add(0x10af, new Mnemonic("STY", Addressing.Index, 3));
			codeTable.Add(0x90, new Mnemonic("SUBA", Addressing.Direct, 2));
			codeTable.Add(0xb0, new Mnemonic("SUBA", Addressing.Extend, 3));
			codeTable.Add(0x80, new Mnemonic("SUBA", Addressing.Immediate, 2));
			codeTable.Add(0xa0, new Mnemonic("SUBA", Addressing.Index, 2));
			codeTable.Add(0xd0, new Mnemonic("SUBB", Addressing.Direct, 2));
			codeTable.Add(0xf0, new Mnemonic("SUBB", Addressing.Extend, 3));
			codeTable.Add(0xc0, new Mnemonic("SUBB", Addressing.Immediate, 2));
			codeTable.Add(0xe0, new Mnemonic("SUBB", Addressing.Index, 2));
			codeTable.Add(0x93, new Mnemonic("SUBD", Addressing.Direct, 2));
			codeTable.Add(0xb3, new Mnemonic("SUBD", Addressing.Extend, 3));
			codeTable.Add(0x83, new Mnemonic("SUBD", Addressing.Immediate, 3));
			codeTable.Add(0xa3, new Mnemonic("SUBD", Addressing.Index, 2));
			codeTable.Add(0x3f, new Mnemonic("SWI", Addressing.Inherent, 1));
			codeTable.Add(0x103f, new Mnemonic("SWI2", Addressing.Inherent, 2));
			codeTable.Add(0x113f, new Mnemonic("SWI3", Addressing.Inherent, 2));
			codeTable.Add(0x13, new Mnemonic("SYNC", Addressing.Inherent, 1));
			codeTable.Add(0x1f, new Mnemonic("TFR", Addressing.Registers, 2));
			codeTable.Add(0x4d, new Mnemonic("TSTA", Addressing.Inherent, 1));
			codeTable.Add(0x5d, new Mnemonic("TSTB", Addressing.Inherent, 1));
			codeTable.Add(0x0d, new Mnemonic("TST", Addressing.Direct, 2));
			codeTable.Add(0x7d, new Mnemonic("TST", Addressing.Extend, 3));
			codeTable.Add(0x6d, new Mnemonic("TST", Addressing.Index, 2));

			// 6809 未定義命令
			if (EnableUndef)
			{
				// Undocumented 6809 opcodes; several of these keys are reused by 6309 entries,
				// which is why Execute never loads both sets.
				codeTable.Add(0x38, new Mnemonic("ANDCC2", Addressing.Immediate, 2, true));
				codeTable.Add(0x18, new Mnemonic("ASLCC", Addressing.Inherent, 1, true));
				codeTable.Add(0x4e, new Mnemonic("CLCA", Addressing.Inherent, 1, true));
				codeTable.Add(0x5e, new Mnemonic("CLCB", Addressing.Inherent, 1, true));
				codeTable.Add(0x4b, new Mnemonic("DCCA", Addressing.Inherent, 1, true));
				codeTable.Add(0x5b, new Mnemonic("DCCB", Addressing.Inherent, 1, true));
				codeTable.Add(0x0b, new Mnemonic("DCC", Addressing.Direct, 2, true));
				codeTable.Add(0x7b, new Mnemonic("DCC", Addressing.Extend, 3, true));
				codeTable.Add(0x6b, new Mnemonic("DCC", Addressing.Index, 2, true));
				codeTable.Add(0x87, new Mnemonic("FLAG", Addressing.Immediate, 2, true));
				codeTable.Add(0xc7, new Mnemonic("FLAG2", Addressing.Immediate, 2, true));
				codeTable.Add(0x8f, new Mnemonic("FLAG3", Addressing.Immediate, 3, true));
				codeTable.Add(0xcf, new Mnemonic("FLAG4", Addressing.Immediate, 3, true));
				codeTable.Add(0x14, new Mnemonic("HCF", Addressing.Inherent, 1, true));
				codeTable.Add(0x15, new Mnemonic("HCF2", Addressing.Inherent, 1, true));
				codeTable.Add(0xcd, new Mnemonic("HCF3", Addressing.Inherent, 1, true));
				codeTable.Add(0x45, new Mnemonic("LSRA2", Addressing.Inherent, 1, true));
				codeTable.Add(0x55, new Mnemonic("LSRB2", Addressing.Inherent, 1, true));
				codeTable.Add(0x05, new Mnemonic("LSR2", Addressing.Direct, 2, true));
				codeTable.Add(0x75, new Mnemonic("LSR2", Addressing.Extend, 3, true));
				codeTable.Add(0x65, new Mnemonic("LSR2", Addressing.Index, 2, true));
				codeTable.Add(0x41, new Mnemonic("NEGA2", Addressing.Inherent, 1, true));
				codeTable.Add(0x51, new Mnemonic("NEGB2", Addressing.Inherent, 1, true));
				codeTable.Add(0x01, new Mnemonic("NEG2", Addressing.Direct, 2, true));
				codeTable.Add(0x71, new Mnemonic("NEG2", Addressing.Extend, 3, true));
				codeTable.Add(0x61, new Mnemonic("NEG2", Addressing.Index, 2, true));
				codeTable.Add(0x42, new Mnemonic("NGCA", Addressing.Inherent, 1, true));
				codeTable.Add(0x52, new Mnemonic("NGCB", Addressing.Inherent, 1, true));
				codeTable.Add(0x02, new Mnemonic("NGC", Addressing.Direct, 2, true));
				codeTable.Add(0x72, new Mnemonic("NGC", Addressing.Extend, 3, true));
				codeTable.Add(0x62, new Mnemonic("NGC", Addressing.Index, 2, true));
				codeTable.Add(0x1b, new Mnemonic("NOP2", Addressing.Inherent, 1, true));
				codeTable.Add(0x3e, new Mnemonic("RST", Addressing.Inherent, 1, true));
			}

			// 6309
			if (Enable6309)
			{
				// 6309 additions, most behind the $10 and $11 prefixes, plus some one-byte codes.
				codeTable.Add(0x1089, new Mnemonic("ADCD", Addressing.Immediate, 4));
				codeTable.Add(0x1099, new Mnemonic("ADCD", Addressing.Direct, 3));
				codeTable.Add(0x10a9, new Mnemonic("ADCD", Addressing.Index, 3));
				codeTable.Add(0x10b9, new Mnemonic("ADCD", Addressing.Extend, 4));
				codeTable.Add(0x1031, new Mnemonic("ADCR", Addressing.Registers, 3));
				codeTable.Add(0x1030, new Mnemonic("ADDR", Addressing.Registers, 3));
				codeTable.Add(0x118b, new Mnemonic("ADDE", Addressing.Immediate, 3));
				codeTable.Add(0x119b, new Mnemonic("ADDE", Addressing.Direct, 3));
				codeTable.Add(0x11ab, new Mnemonic("ADDE", Addressing.Index, 3));
				codeTable.Add(0x11bb, new Mnemonic("ADDE", Addressing.Extend, 4));
				codeTable.Add(0x11cb, new Mnemonic("ADDF", Addressing.Immediate, 3));
				codeTable.Add(0x11db, new Mnemonic("ADDF", Addressing.Direct, 3));
				codeTable.Add(0x11eb, new Mnemonic("ADDF", Addressing.Index, 3));
				codeTable.Add(0x11fb, new Mnemonic("ADDF", Addressing.Extend, 4));
				codeTable.Add(0x108b, new Mnemonic("ADDW", Addressing.Immediate, 4));
				codeTable.Add(0x109b, new Mnemonic("ADDW", Addressing.Direct, 3));
				codeTable.Add(0x10ab, new Mnemonic("ADDW", Addressing.Index, 3));
				codeTable.Add(0x10bb, new Mnemonic("ADDW", Addressing.Extend, 4));
				codeTable.Add(0x02, new Mnemonic("AIM", Addressing.ImmDir, 3));
				codeTable.Add(0x62, new Mnemonic("AIM", Addressing.ImmIdx, 3));
				codeTable.Add(0x72, new Mnemonic("AIM", Addressing.ImmExt, 4));
				codeTable.Add(0x1084, new Mnemonic("ANDD", Addressing.Immediate, 4));
				codeTable.Add(0x1094, new Mnemonic("ANDD", Addressing.Direct, 3));
				codeTable.Add(0x10a4, new Mnemonic("ANDD", Addressing.Index, 3));
				codeTable.Add(0x10b4, new Mnemonic("ANDD", Addressing.Extend, 4));
				codeTable.Add(0x1034, new Mnemonic("ANDR", Addressing.Registers, 3));
				codeTable.Add(0x1048, new Mnemonic("ASLD", Addressing.Inherent, 2));
				codeTable.Add(0x1047, new Mnemonic("ASRD", Addressing.Inherent, 2));
				codeTable.Add(0x1130, new Mnemonic("BAND", Addressing.BitDir, 4));
				codeTable.Add(0x1134, new Mnemonic("BEOR", Addressing.BitDir, 4));
				codeTable.Add(0x1131, new Mnemonic("BIAND", Addressing.BitDir, 4));
				codeTable.Add(0x1135, new Mnemonic("BIEOR", Addressing.BitDir, 4));
				codeTable.Add(0x1133, new Mnemonic("BIOR", Addressing.BitDir, 4));
				codeTable.Add(0x1085, new Mnemonic("BITD", Addressing.Immediate, 4));
				codeTable.Add(0x1095, new Mnemonic("BITD", Addressing.Direct, 3));
				codeTable.Add(0x10a5, new Mnemonic("BITD", Addressing.Index, 3));
				codeTable.Add(0x10b5, new Mnemonic("BITD", Addressing.Extend, 4));
				codeTable.Add(0x113c, new Mnemonic("BITMD", Addressing.Immediate, 3));
				codeTable.Add(0x1132, new Mnemonic("BOR", Addressing.BitDir, 4));
				codeTable.Add(0x114f, new Mnemonic("CLRE", Addressing.Inherent, 2));
				codeTable.Add(0x115f, new Mnemonic("CLRF", Addressing.Inherent, 2));
				codeTable.Add(0x104f, new Mnemonic("CLRD", Addressing.Inherent, 2));
				codeTable.Add(0x105f, new Mnemonic("CLRW", Addressing.Inherent, 2));
				codeTable.Add(0x1181, new Mnemonic("CMPE", Addressing.Immediate, 3));
				codeTable.Add(0x1191, new Mnemonic("CMPE", Addressing.Direct, 3));
				codeTable.Add(0x11a1, new Mnemonic("CMPE", Addressing.Index, 3));
				codeTable.Add(0x11b1, new Mnemonic("CMPE", Addressing.Extend, 4));
				codeTable.Add(0x11c1, new Mnemonic("CMPF", Addressing.Immediate, 3));
				codeTable.Add(0x11d1, new Mnemonic("CMPF", Addressing.Direct, 3));
				codeTable.Add(0x11e1, new Mnemonic("CMPF", Addressing.Index, 3));
				codeTable.Add(0x11f1, new Mnemonic("CMPF", Addressing.Extend, 4));
				codeTable.Add(0x1081, new Mnemonic("CMPW", Addressing.Immediate, 4));
				codeTable.Add(0x1091, new Mnemonic("CMPW", Addressing.Direct, 3));
				codeTable.Add(0x10a1, new Mnemonic("CMPW", Addressing.Index, 3));
				codeTable.Add(0x10b1, new Mnemonic("CMPW", Addressing.Extend, 4));
				codeTable.Add(0x1037, new Mnemonic("CMPR", Addressing.Registers, 3));
				codeTable.Add(0x1143, new Mnemonic("COME", Addressing.Inherent, 2));
				codeTable.Add(0x1153, new Mnemonic("COMF", Addressing.Inherent, 2));
				codeTable.Add(0x1043, new Mnemonic("COMD", Addressing.Inherent, 2));
				codeTable.Add(0x1053, new Mnemonic("COMW", Addressing.Inherent, 2));
				codeTable.Add(0x114a, new Mnemonic("DECE", Addressing.Inherent, 2));
				codeTable.Add(0x115a, new Mnemonic("DECF", Addressing.Inherent, 2));
				codeTable.Add(0x104a, new Mnemonic("DECD", Addressing.Inherent, 2));
				codeTable.Add(0x105a, new Mnemonic("DECW", Addressing.Inherent, 2));
				codeTable.Add(0x118d, new Mnemonic("DIVD", Addressing.Immediate, 3));
				codeTable.Add(0x119d, new Mnemonic("DIVD", Addressing.Direct, 3));
				codeTable.Add(0x11ad, new Mnemonic("DIVD", Addressing.Index, 3));
				codeTable.Add(0x11bd, new Mnemonic("DIVD", Addressing.Extend, 4));
				codeTable.Add(0x118e, new Mnemonic("DIVQ", Addressing.Immediate, 4));
				codeTable.Add(0x119e, new Mnemonic("DIVQ", Addressing.Direct, 3));
				codeTable.Add(0x11ae, new Mnemonic("DIVQ", Addressing.Index, 3));
				codeTable.Add(0x11be, new Mnemonic("DIVQ", Addressing.Extend, 4));
				codeTable.Add(0x05, new Mnemonic("EIM", Addressing.ImmDir, 3));
				codeTable.Add(0x65, new Mnemonic("EIM", Addressing.ImmIdx, 3));
				codeTable.Add(0x75, new Mnemonic("EIM", Addressing.ImmExt, 4));
				codeTable.Add(0x1088, new Mnemonic("EORD", Addressing.Immediate, 4));
				codeTable.Add(0x1098, new Mnemonic("EORD", Addressing.Direct, 3));
				codeTable.Add(0x10a8, new Mnemonic("EORD", Addressing.Index, 3));
				codeTable.Add(0x10b8, new Mnemonic("EORD", Addressing.Extend, 4));
				codeTable.Add(0x1036, new Mnemonic("EORR", Addressing.Registers, 3));
				codeTable.Add(0x114c, new Mnemonic("INCE", Addressing.Inherent, 2));
				codeTable.Add(0x115c, new Mnemonic("INCF", Addressing.Inherent, 2));
				codeTable.Add(0x104c, new Mnemonic("INCD", Addressing.Inherent, 2));
				codeTable.Add(0x105c, new Mnemonic("INCW", Addressing.Inherent, 2));
				codeTable.Add(0x1136, new Mnemonic("LDBT", Addressing.BitDir, 4));
				codeTable.Add(0x1186, new Mnemonic("LDE", Addressing.Immediate, 3));
				codeTable.Add(0x1196, new Mnemonic("LDE", Addressing.Direct, 3));
				codeTable.Add(0x11a6, new Mnemonic("LDE", Addressing.Index, 3));
				codeTable.Add(0x11b6, new Mnemonic("LDE", Addressing.Extend, 4));
				codeTable.Add(0x11c6, new Mnemonic("LDF", Addressing.Immediate, 3));
				codeTable.Add(0x11d6, new Mnemonic("LDF", Addressing.Direct, 3));
				codeTable.Add(0x11e6, new Mnemonic("LDF", Addressing.Index, 3));
				codeTable.Add(0x11f6, new Mnemonic("LDF", Addressing.Extend, 4));
				codeTable.Add(0x1086, new Mnemonic("LDW", Addressing.Immediate, 4));
				codeTable.Add(0x1096, new Mnemonic("LDW", Addressing.Direct, 3));
				codeTable.Add(0x10a6, new Mnemonic("LDW", Addressing.Index, 3));
				codeTable.Add(0x10b6, new Mnemonic("LDW", Addressing.Extend, 4));
				codeTable.Add(0xcd, new Mnemonic("LDQ", Addressing.Immediate, 5));
				codeTable.Add(0x10dc, new Mnemonic("LDQ", Addressing.Direct, 3));
				codeTable.Add(0x10ec, new Mnemonic("LDQ", Addressing.Index, 3));
				codeTable.Add(0x10fc, new Mnemonic("LDQ", Addressing.Extend, 4));
				codeTable.Add(0x113d, new Mnemonic("LDMD", Addressing.Immediate, 3));
				codeTable.Add(0x1044, new Mnemonic("LSRD", Addressing.Inherent, 2));
				codeTable.Add(0x1054, new Mnemonic("LSRW", Addressing.Inherent, 2));
				codeTable.Add(0x118f, new Mnemonic("MULD", Addressing.Immediate, 4));
				codeTable.Add(0x119f, new Mnemonic("MULD", Addressing.Direct, 3));
				codeTable.Add(0x11af, new Mnemonic("MULD", Addressing.Index, 3));
				codeTable.Add(0x11bf, new Mnemonic("MULD", Addressing.Extend, 4));
				codeTable.Add(0x1040, new Mnemonic("NEGD", Addressing.Inherent, 2));
				codeTable.Add(0x01, new Mnemonic("OIM", Addressing.ImmDir, 3));
				codeTable.Add(0x61, new Mnemonic("OIM", Addressing.ImmIdx, 3));
				codeTable.Add(0x71, new Mnemonic("OIM", Addressing.ImmExt, 4));
				codeTable.Add(0x108a, new Mnemonic("ORD", Addressing.Immediate, 4));
				codeTable.Add(0x109a, new Mnemonic("ORD", Addressing.Direct, 3));
				codeTable.Add(0x10aa, new Mnemonic("ORD", Addressing.Index, 3));
				codeTable.Add(0x10ba, new Mnemonic("ORD", Addressing.Extend, 4));
				codeTable.Add(0x1035, new Mnemonic("ORR", Addressing.Registers, 3));
				codeTable.Add(0x1038, new Mnemonic("PSHSW", Addressing.Inherent, 2));
				codeTable.Add(0x103a, new Mnemonic("PSHUW", Addressing.Inherent, 2));
				codeTable.Add(0x1039, new Mnemonic("PULSW", Addressing.Inherent, 2));
				codeTable.Add(0x103b, new Mnemonic("PULUW", Addressing.Inherent, 2));
				codeTable.Add(0x1049, new Mnemonic("ROLD", Addressing.Inherent, 2));
				codeTable.Add(0x1059, new Mnemonic("ROLW", Addressing.Inherent, 2));
				codeTable.Add(0x1046, new Mnemonic("RORD", Addressing.Inherent, 2));
				codeTable.Add(0x1056, new Mnemonic("RORW", Addressing.Inherent, 2));
				codeTable.Add(0x1082, new Mnemonic("SBCD", Addressing.Immediate, 4));
				codeTable.Add(0x1092, new Mnemonic("SBCD", Addressing.Direct, 3));
				codeTable.Add(0x10a2, new Mnemonic("SBCD", Addressing.Index, 3));
				codeTable.Add(0x10b2, new Mnemonic("SBCD", Addressing.Extend, 4));
				codeTable.Add(0x1033, new Mnemonic("SBCR", Addressing.Registers, 3));
				codeTable.Add(0x14, new Mnemonic("SEXW", Addressing.Inherent, 1));
				codeTable.Add(0x1137, new Mnemonic("STBT", Addressing.BitDir, 4));
				codeTable.Add(0x1197, new Mnemonic("STE", Addressing.Direct, 3));
				codeTable.Add(0x11a7, new Mnemonic("STE", Addressing.Index, 3));
				codeTable.Add(0x11b7, new Mnemonic("STE", Addressing.Extend, 4));
				codeTable.Add(0x11d7, new Mnemonic("STF", Addressing.Direct, 3));
				codeTable.Add(0x11e7, new Mnemonic("STF", Addressing.Index, 3));
				codeTable.Add(0x11f7, new Mnemonic("STF", Addressing.Extend, 4));
				codeTable.Add(0x1097, new Mnemonic("STW", Addressing.Direct, 3));
				codeTable.Add(0x10a7, new Mnemonic("STW", Addressing.Index, 3));
				codeTable.Add(0x10b7, new Mnemonic("STW", Addressing.Extend, 4));
				codeTable.Add(0x10dd, new Mnemonic("STQ", Addressing.Direct, 3));
				codeTable.Add(0x10ed, new Mnemonic("STQ", Addressing.Index, 3));
				codeTable.Add(0x10fd, new Mnemonic("STQ", Addressing.Extend, 4));
				codeTable.Add(0x1180, new Mnemonic("SUBE", Addressing.Immediate, 3));
				codeTable.Add(0x1190, new Mnemonic("SUBE", Addressing.Direct, 3));
				codeTable.Add(0x11a0, new Mnemonic("SUBE", Addressing.Index, 3));
				codeTable.Add(0x11b0, new Mnemonic("SUBE", Addressing.Extend, 4));
				codeTable.Add(0x11c0, new Mnemonic("SUBF", Addressing.Immediate, 3));
				codeTable.Add(0x11d0, new Mnemonic("SUBF", Addressing.Direct, 3));
				codeTable.Add(0x11e0, new Mnemonic("SUBF", Addressing.Index, 3));
				codeTable.Add(0x11f0, new Mnemonic("SUBF", Addressing.Extend, 4));
				codeTable.Add(0x1080, new Mnemonic("SUBW", Addressing.Immediate, 4));
				codeTable.Add(0x1090, new Mnemonic("SUBW", Addressing.Direct, 3));
				codeTable.Add(0x10a0, new Mnemonic("SUBW", Addressing.Index, 3));
				codeTable.Add(0x10b0, new Mnemonic("SUBW", Addressing.Extend, 4));
				codeTable.Add(0x1032, new Mnemonic("SUBR", Addressing.Registers, 3));
				// The four TFM keys differ only in the second byte, which Registers reads to pick
				// the increment form.
				codeTable.Add(0x1138, new Mnemonic("TFM", Addressing.Registers, 3));
				codeTable.Add(0x1139, new Mnemonic("TFM", Addressing.Registers, 3));
				codeTable.Add(0x113a, new Mnemonic("TFM", Addressing.Registers, 3));
				codeTable.Add(0x113b, new Mnemonic("TFM", Addressing.Registers, 3));
				codeTable.Add(0x0b, new Mnemonic("TIM", Addressing.ImmDir, 3));
				codeTable.Add(0x6b, new Mnemonic("TIM", Addressing.ImmIdx, 3));
				codeTable.Add(0x7b, new Mnemonic("TIM", Addressing.ImmExt, 4));
				codeTable.Add(0x114d, new Mnemonic("TSTE", Addressing.Inherent, 2));
				codeTable.Add(0x115d, new Mnemonic("TSTF", Addressing.Inherent, 2));
				codeTable.Add(0x104d, new Mnemonic("TSTD", Addressing.Inherent, 2));
				codeTable.Add(0x105d, new Mnemonic("TSTW", Addressing.Inherent, 2));
			}

			// オペコードリスト作成
			Opcodes.Clear();
			// Opcodes is built from the finished table, so GetCommandColor follows the current
			// options.
			foreach (KeyValuePair<int, Mnemonic> kvp in codeTable)
			{
				Opcodes.Add(kvp.Value.Opcode);
			}
		}

		// opcodeリスト
		internal class Mnemonic
		{
			/// <summary>
			/// Opcode is the name shown, Mode selects the operand decoding in Dasml, and Bytes is
			/// the base length before any indexed offset.
			/// </summary>
			internal string Opcode;
			internal Addressing Mode;
			internal int Bytes;
			/// <summary>
			/// True only for entries from the undocumented-opcode block.
			/// </summary>
			internal bool xUndef;

			// create enable undef
			public Mnemonic(string opcode, Addressing mode, int bytes, bool undef)
			{
				Opcode = opcode;
				Mode = mode;
				Bytes = bytes;
				this.xUndef = undef;
			}

			// create disable undef
			public Mnemonic(string opcode, Addressing mode, int bytes)
			{
				Opcode = opcode;
				Mode = mode;
				Bytes = bytes;
				this.xUndef = false;
			}
		}

		// Addressing Mode
		internal enum Addressing
		{
			/// <summary>
			/// Each table entry names one of these modes, and Dasml switches on it to build the
			/// operand.
			/// </summary>
			Inherent,			// Inherent
			Direct,				// Direct
			Extend,				// Extended
			Immediate,			// #imm
			Index,				// index
			Relative,			// rel
			ExtInDirect,		// ExtInDirect
			ExtOrDirect,		// ExtOrDirect
			Registers,			// Registers
			ImmDir,				// #imm, dir
			ImmIdx,				// #imm, idx
			ImmExt,				// #imm, ext
			BitDir				// bit, dir
		}

	}

}
