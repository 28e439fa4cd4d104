/*
 * Converts 8080 assembly source into Z80-syntax source, and holds the mnemonic lists, code tables
 * and byte generator used when 8080 code is assembled directly. _Convert80toZ reads logical lines,
 * parses each one with LineAnalysis into the shared Opcode, Operand, PLabel and Comment fields,
 * rewrites the opcode and the private operand string through the Cnv helpers, and then rebuilds a
 * column-aligned line. INCLUDE and MACLIB recurse into the named file, and its converted lines are
 * spliced in at that point. The Cnv helpers share state only through Opcode and operand, and they
 * leave both untouched when the operand shape is not recognised. SetDirectiveList must run before
 * Set8080List or SetZ80List, because it clears Mnemonic and the other two only append to it.
 */
namespace AsmLibrary {
	/// <summary>
	/// アセンブラ8080用のアセンブル ライブラリ クラスです。
	/// </summary>
	public partial class Asm80Lib: AsmLib {
		#region Convert

		/// <summary>
		/// アセンブラ上の変換を実行します。
		/// </summary>
		/// <param name="itext">変換を適用するテキスト。</param>
		/// <returns>変換後のテキスト。</returns>
		private string[] _Convert80toZ(string[] itext) {
			// Output lines collect here in source order, with included files expanded inline, so
			// the returned array can be longer than the input.
			System.Collections.Generic.List<string> statements = new System.Collections.Generic.List<string>( );
			// Physical lines are first wrapped as AsmText and then joined into logical lines, so
			// each iteration handles one complete statement.
			foreach ( AsmText txt in this.SplitLogicalLine( this.GetAsmText( "", itext ) ) ) {
				// Blank lines, lines whose first character is '*', and lines whose first non-blank
				// character is ';' are copied through unchanged and never parsed. A '*' is only
				// tested at column one, while ';' may follow leading spaces.
				if ( txt.Text.Trim( ).Equals( "" ) || txt.Text.StartsWith( "*" ) || txt.Text.Trim( ).StartsWith( ";" ) ) {
					statements.Add( txt.Text );
					continue;
				}
				// LineAnalysis fills the shared Opcode, Operand, PLabel and Comment fields from
				// this line, and every conversion below reads and writes those fields.
				this.LineAnalysis( txt );
				// Conversions edit this lowercase string copy of Operand, and the output line is
				// built from it rather than from Operand.
				this.operand = this.Operand.ToString( );
				// インクルードファイル
				if ( this.Opcode.ToUpper( ).Equals( "INCLUDE" ) || this.Opcode.ToUpper( ).Equals( "MACLIB" ) ) {
					// CntLib is incremented on every INCLUDE or MACLIB reached through this path,
					// including nested ones. Once the count passes 255, conversion stops with an
					// exception instead of recursing further.
					if ( ++this.CntLib > 255 ) {
						throw new System.Exception( AsmMsg.NestingOverflowInLib );
					} else {
						// Surrounding double or single quotes are removed, so INCLUDE "x.asm" and
						// INCLUDE x.asm name the same file.
						System.String incFile = this.Operand.ToString( ).Trim( '"', '\'' );
						// Only MACLIB gets a default ".lib" extension, and only when the name has
						// no extension at all. For example, MACLIB MYMACS reads MYMACS.lib, while
						// INCLUDE MYMACS is used as written.
						if ( System.IO.Path.GetExtension( incFile ).Equals( "" ) && this.IsOpcode( "MACLIB" ) ) {
							incFile += ".lib";
						}
						// The bare name is resolved against LibPath before reading.
						incFile = Common.FileUtility.GetFilePath( incFile, this.LibPath );
						Common.Encode.Encoding encoding;
						// The included text is converted by the same method, so its own includes,
						// comment lines and mnemonics follow the same rules. The encoding that was
						// detected is read but not used.
						statements.AddRange( this._Convert80toZ( Common.FileUtility.ReadTextEncode( incFile, out encoding ) ) );
						continue;
					}
				}
				// ニーモニック
				switch ( this.Opcode.ToUpper( ) ) {
					// The mode directive is switched as well, so a converted file declares Z80
					// syntax.
					case ".8080":
						this.Opcode = ".Z80";
						break;
					// MOV, MVI, LDAX, STAX, LXI, PUSH/POP and the arithmetic group depend on what
					// the operand is, so they go to helpers. The simple one-to-one renames are
					// written inline.
					case "MOV":
						this.CnvMOV( );
						break;
					case "MVI":
						this.CnvMVI( );
						break;
					case "LDAX":
						this.CnvLDAX( );
						break;
					case "STAX":
						this.CnvSTAX( );
						break;
					// Direct memory loads and stores wrap the address in parentheses. For example,
					// LDA BUF becomes LD A,(BUF), and STA BUF becomes LD (BUF),A.
					case "LDA":
						this.Opcode = "LD";
						this.operand = System.String.Format( "A,({0})", this.operand );
						break;
					case "STA":
						this.Opcode = "LD";
						this.operand = System.String.Format( "({0}),A", this.operand );
						break;
					case "LXI":
						this.CnvLXI( );
						break;
					case "LHLD":
						this.Opcode = "LD";
						this.operand = System.String.Format( "HL,({0})", this.operand );
						break;
					case "SHLD":
						this.Opcode = "LD";
						this.operand = System.String.Format( "({0}),HL", this.operand );
						break;
					// Instructions with implied operands receive their Z80 operands written out in
					// full, for example XCHG becomes EX DE,HL.
					case "SPHL":
						this.Opcode = "LD";
						this.operand = "SP,HL";
						break;
					case "XCHG":
						this.Opcode = "EX";
						this.operand = "DE,HL";
						break;
					case "XTHL":
						this.Opcode = "EX";
						this.operand = "(SP),HL";
						break;
					case "PUSH":
					case "POP":
						this.CnvPushPop( );
						break;
					case "RLC":
						this.Opcode = "RLCA";
						break;
					case "RAL":
						this.Opcode = "RLA";
						break;
					case "RRC":
						this.Opcode = "RRCA";
						break;
					case "RAR":
						this.Opcode = "RRA";
						break;
					// ADD and ADC pass their own opcode through, while SBB passes "SBC" below, so
					// the helper sets the Z80 opcode that corresponds to each one.
					case "ADD":
					case "ADC":
						this.CnvAddAdcSbb( this.Opcode );
						break;
					// Immediate add forms get an explicit accumulator. For example, ADI 5 becomes
					// ADD A,5.
					case "ADI":
						this.Opcode = "ADD";
						this.operand = "A," + this.operand;
						break;
					case "ACI":
						this.Opcode = "ADC";
						this.operand = "A," + this.operand;
						break;
					case "INR":
						this.CnvInrDcrAnaOraXraCmp( "INC" );
						break;
					case "SUB":
						this.CnvSUB( );
						break;
					// SUI 5 becomes SUB 5, and the operand is kept as is.
					case "SUI":
						this.Opcode = "SUB";
						break;
					case "SBB":
						this.CnvAddAdcSbb( "SBC" );
						break;
					case "SBI":
						this.Opcode = "SBC";
						this.operand = "A," + this.operand;
						break;
					case "DCR":
						this.CnvInrDcrAnaOraXraCmp( "DEC" );
						break;
					case "ANA":
						this.CnvInrDcrAnaOraXraCmp( "AND" );
						break;
					case "ORA":
						this.CnvInrDcrAnaOraXraCmp( "OR" );
						break;
					case "XRA":
						this.CnvInrDcrAnaOraXraCmp( "XOR" );
						break;
					// DAD, INX and DCX take a register-pair letter that must be widened to its Z80
					// pair name, which is why they go to helpers.
					case "DAD":
						this.CnvDAD( );
						break;
					case "INX":
						this.CnvInxDcx( "INC" );
						break;
					case "DCX":
						this.CnvInxDcx( "DEC" );
						break;
					case "ANI":
						this.Opcode = "AND";
						break;
					case "ORI":
						this.Opcode = "OR";
						break;
					case "XRI":
						this.Opcode = "XOR";
						break;
					case "CMA":
						this.Opcode = "CPL";
						break;
					case "CMC":
						this.Opcode = "CCF";
						break;
					case "STC":
						this.Opcode = "SCF";
						break;
					case "CMP":
						this.CnvInrDcrAnaOraXraCmp( "CP" );
						break;
					case "CPI":
						this.Opcode = "CP";
						break;
					// An unconditional jump only needs a rename, since its operand is already the
					// target address.
					case "JMP":
						this.Opcode = "JP";
						break;
					case "JNZ":
					case "JZ":
					case "JNC":
					case "JC":
					case "JPO":
					case "JPE":
					case "JP":
					case "JM":
						// The first letter of the 8080 mnemonic is dropped to get the condition,
						// and the condition is put in front of the target. For example, JNZ LOOP
						// becomes JP NZ,LOOP, and the 8080 JP (jump if positive) becomes JP
						// P,LOOP.
						this.operand = this.Opcode.Substring( 1 ) + "," + this.operand;
						this.Opcode = "JP";
						break;
					case "PCHL":
						this.Opcode = "JP";
						this.operand = "(HL)";
						break;
					case "CNZ":
					case "CZ":
					case "CNC":
					case "CC":
					case "CPO":
					case "CPE":
					case "CP":
					case "CM":
						// Conditional calls use the same stripping as the jumps. For example, CPE
						// SUB1 becomes CALL PE,SUB1, and the 8080 CP becomes CALL P,... rather
						// than a compare.
						this.operand = this.Opcode.Substring( 1 ) + "," + this.operand;
						this.Opcode = "CALL";
						break;
					case "RNZ":
					case "RZ":
					case "RNC":
					case "RC":
					case "RPO":
					case "RPE":
					case "RP":
					case "RM":
						// A conditional return has no address, so the condition alone becomes the
						// operand. For example, RNZ becomes RET NZ.
						this.operand = this.Opcode.Substring( 1 );
						this.Opcode = "RET";
						break;
					// RST takes a restart number on the 8080 but an address on the Z80, so the
					// operand is rescaled.
					case "RST":
						this.CnvRST( );
						break;
					case "HLT":
						this.Opcode = "HALT";
						break;
					// The opcode stays IN and only the operand is rewritten. For example, IN 10H
					// becomes IN A,(10H).
					case "IN":
						this.operand = System.String.Format( "A,({0})", this.operand );
						break;
					case "OUT":
						this.operand = System.String.Format( "({0}),A", this.operand );
						break;
					default:
						// Any other opcode is parsed a second time with the directive and Z80
						// mnemonic lists in place, and its fields are kept as they come out of
						// that pass. The directive and 8080 lists are then rebuilt so that the
						// next line is analysed against 8080 mnemonics again. The order matters,
						// because SetDirectiveList clears Mnemonic.
						this.SetDirectiveList( );
						this.SetZ80List( );
						this.LineAnalysis( txt );
						this.operand = this.Operand.ToString( );
						this.SetDirectiveList( );
						this.Set8080List( );
						break;
				}
				// Each field is left-aligned in a column one narrower than its width, with a
				// single space between fields, so the fields start at positions that add up from
				// the widths. For example, with LabelWidth 8, the label is padded to 7 characters
				// and the opcode starts at column 8. TrimEnd with an empty array removes trailing
				// whitespace left behind when the operand or comment is empty.
				string line = System.String.Format(
					"{0,-" + ( this.LabelWidth - 1 ) + "} {1,-" + ( this.OpcodeWidth - 1 ) + "} {2,-" + ( this.OperandWidth - 1 ) + "} {3}",
					this.PLabel,
					this.Opcode,
					this.operand,
					this.Comment
				).TrimEnd( new char[0] );
				statements.Add( line );
			}
			// The result holds one entry per logical line, with included files expanded inline.
			return statements.ToArray( );
		}

		/// <summary>
		/// MOV命令の変換を行います。
		/// </summary>
		private void CnvMOV( ) {
			// MOV needs exactly two comma-separated operands. Any other count leaves the line as
			// it was written.
			System.String[] operands = this.Split( this.operand, new char[] { ',' }, true );
			if ( operands.Length != 2 ) {
				return;
			}
			// When both operands are registers, only the opcode changes. For example, MOV A,B
			// becomes LD A,B.
			if ( this.IsReg( operands[0] ) >= 0 && this.IsReg( operands[1] ) >= 0 ) {
				this.Opcode = "LD";
				return;
			}
			// M as the source means memory at HL. For example, MOV C,M becomes LD C,(HL).
			if ( this.IsReg( operands[0] ) >= 0 && operands[1].ToUpper( ).Equals( "M" ) ) {
				this.Opcode = "LD";
				this.operand = operands[0] + ",(HL)";
				return;
			}
			// M as the destination is rewritten the same way. For example, MOV M,E becomes LD
			// (HL),E. The pair MOV M,M matches none of these checks and is left unchanged.
			if ( operands[0].ToUpper( ).Equals( "M" ) && this.IsReg( operands[1] ) >= 0 ) {
				this.Opcode = "LD";
				this.operand = "(HL)," + operands[1];
				return;
			}
			return;
		}

		/// <summary>
		/// MVI命令の変換を行います。
		/// </summary>
		private void CnvMVI( ) {
			// MVI also needs a destination and a value. Any other number of operands leaves the
			// line unchanged.
			System.String[] operands = this.Split( this.operand, new char[] { ',' }, true );
			if ( operands.Length != 2 ) {
				return;
			}
			// When the destination is a register, the operand text is already in Z80 form. For
			// example, MVI A,10 becomes LD A,10.
			if ( this.IsReg( operands[0] ) >= 0 ) {
				this.Opcode = "LD";
				return;
			}
			// For example, MVI M,0FFH becomes LD (HL),0FFH.
			if ( operands[0].ToUpper( ).Equals( "M" ) ) {
				this.Opcode = "LD";
				this.operand = "(HL)," + operands[1];
				return;
			}
			return;
		}

		/// <summary>
		/// LDAX命令の変換を行います。
		/// </summary>
		private void CnvLDAX( ) {
			// Only B and D are recognised, and they map to BC and DE. Any other operand leaves
			// both the opcode and the operand unchanged.
			switch ( this.operand.Trim( ).ToUpper( ) ) {
				case "B":
					this.Opcode = "LD";
					this.operand = "A,(BC)";
					break;
				case "D":
					this.Opcode = "LD";
					this.operand = "A,(DE)";
					break;
			}
			return;
		}

		/// <summary>
		/// STAX命令の変換を行います。
		/// </summary>
		private void CnvSTAX( ) {
			// This mirrors CnvLDAX with the accumulator as the source. For example, STAX D becomes
			// LD (DE),A.
			switch ( this.operand.Trim( ).ToUpper( ) ) {
				case "B":
					this.Opcode = "LD";
					this.operand = "(BC),A";
					break;
				case "D":
					this.Opcode = "LD";
					this.operand = "(DE),A";
					break;
			}
			return;
		}

		/// <summary>
		/// LXI命令の変換を行います。
		/// </summary>
		private void CnvLXI( ) {
			// LXI must have a pair and a value. Any other operand count leaves the line unchanged.
			System.String[] operands = this.Split( this.operand, new char[] { ',' }, true );
			if ( operands.Length != 2 ) {
				return;
			}
			// The pair letter is widened and the value is kept. For example, LXI H,1234H becomes
			// LD HL,1234H. A name that GetRegisterPair does not map is written back as it was
			// given.
			if ( this.IsRegPair( operands[0], false ) >= 0 ) {
				this.Opcode = "LD";
				this.operand = this.GetRegisterPair( operands[0] ) + "," + operands[1];
			}
			return;
		}

		/// <summary>
		/// PUSH/POP命令の変換を行います。
		/// </summary>
		private void CnvPushPop( ) {
			// B, D and H are widened to BC, DE and HL, and PSW becomes AF. Any other operand is
			// left as written, and the opcode stays PUSH or POP in every case.
			switch ( this.operand.Trim( ).ToUpper( ) ) {
				case "B":
				case "D":
				case "H":
					this.operand = this.GetRegisterPair( this.operand );
					break;
				case "PSW":
					this.operand = "AF";
					break;
			}
			return;
		}

		/// <summary>
		/// ADD/ADC/SBB命令の変換を行います。
		/// </summary>
		private void CnvAddAdcSbb( System.String op ) {
			// M is compared case-insensitively but without trimming. For example, ADD M becomes
			// ADD A,(HL), and SBB M becomes SBC A,(HL).
			if ( this.operand.ToUpper( ).Equals( "M" ) ) {
				this.Opcode = op;
				this.operand = "A,(HL)";
				return;
			}
			// A single register gets an explicit accumulator, for example ADC C becomes ADC A,C.
			// Any operand that is neither M nor a register leaves the opcode unchanged as well.
			if ( this.IsReg( this.operand ) >= 0 ) {
				this.Opcode = op;
				this.operand = "A," + this.operand;
				return;
			}
			return;
		}

		/// <summary>
		/// INR/DCR/ANA/ORA/XRA/CMP命令の変換を行います。
		/// </summary>
		private void CnvInrDcrAnaOraXraCmp( System.String op ) {
			// These Z80 forms take a single operand, so M becomes (HL) without an accumulator
			// prefix. For example, INR M becomes INC (HL), and CMP M becomes CP (HL).
			if ( this.operand.ToUpper( ).Equals( "M" ) ) {
				this.Opcode = op;
				this.operand = "(HL)";
				return;
			}
			// A register operand only needs the opcode renamed. For example, ANA C becomes AND C.
			if ( this.IsReg( this.operand ) >= 0 ) {
				this.Opcode = op;
				return;
			}
			return;
		}

		/// <summary>
		/// SUB命令の変換を行います。
		/// </summary>
		private void CnvSUB( ) {
			// SUB keeps its opcode. Only the memory form changes, so SUB M becomes SUB (HL), while
			// SUB B is emitted as written.
			if ( this.operand.ToUpper( ).Equals( "M" ) ) {
				this.operand = "(HL)";
				return;
			}
		}

		/// <summary>
		/// DAD命令の変換を行います。
		/// </summary>
		private void CnvDAD( ) {
			// The pair is always added into HL. For example, DAD D becomes ADD HL,DE.
			if ( this.IsRegPair( this.operand, false ) >= 0 ) {
				this.Opcode = "ADD";
				this.operand = "HL," + this.GetRegisterPair( this.operand );
			}
			return;
		}

		/// <summary>
		/// INX/DCX命令の変換を行います。
		/// </summary>
		private void CnvInxDcx( System.String op ) {
			// For example, INX H becomes INC HL, and DCX B becomes DEC BC. An operand that is not
			// a register pair leaves the line unchanged.
			if ( this.IsRegPair( this.operand, false ) >= 0 ) {
				this.Opcode = op;
				this.operand = this.GetRegisterPair( this.operand );
			}
			return;
		}

		/// <summary>
		/// RST命令の変換を行います。
		/// </summary>
		private void CnvRST( ) {
			try {
				// Convert.ToInt32 on a string accepts only a plain decimal integer. Anything else,
				// such as a symbol or an expression, throws and takes the catch path.
				System.Int32 rstno = System.Convert.ToInt32( this.operand );
				// Numbers from 0 to 7 become a two-digit hex address. For example, RST 3 gives 3*8
				// = 24, written as 18H, and RST 7 gives 38H. A number outside 0 to 7 is left
				// unchanged.
				if ( rstno >= 0 && rstno < 8 ) {
					this.operand = ( rstno * 8 ).ToString( "X2" ) + "H";
				}
			} catch ( System.Exception ) {
				// A non-numeric operand is kept as an expression scaled at assembly time. For
				// example, RST N becomes RST (N)*8.
				this.operand = System.String.Format( "({0})*8", this.operand );
			}
			return;
		}

		#endregion
		#region Utilities

		/// <summary>
		/// レジスタ ペア名から Z80 形式の名前を返します。
		/// </summary>
		/// <param name="rp">レジスタ ペア。</param>
		/// <returns>Z80 形式のレジスタ ペア。</returns>
		private System.String GetRegisterPair( System.String rp ) {
			// The lookup trims and ignores case, so " h" also maps to HL.
			switch ( rp.Trim( ).ToUpper( ) ) {
				case "B":
					return "BC";
				case "D":
					return "DE";
				case "H":
					return "HL";
			}
			// Anything else, including SP, PSW or an already widened pair, is returned exactly as
			// it was passed in, untrimmed.
			return rp;
		}

		/// <summary>
		/// アセンブラ ディレクティブの一覧を設定します。
		/// </summary>
		private void SetDirectiveList( ) {
			// Directives is rebuilt from scratch on every call, so repeated calls do not pile up
			// entries.
			this.Directives.Clear( );
			// ディレクティブ
			this.Directives.Add( "ORG" );
			this.Directives.Add( "END" );
			this.Directives.Add( "EQU" );
			this.Directives.Add( "SET" );
			this.Directives.Add( "DB" );
			this.Directives.Add( "DEFB" );
			this.Directives.Add( "DW" );
			this.Directives.Add( "DEFW" );
			this.Directives.Add( "DS" );
			this.Directives.Add( "DEFS" );
			this.Directives.Add( "INCLUDE" );
			this.Directives.Add( "MACLIB" );
			this.Directives.Add( "IF" );
			this.Directives.Add( "IFDEF" );
			this.Directives.Add( "IFNDEF" );
			this.Directives.Add( "ELSE" );
			this.Directives.Add( "ENDIF" );
			this.Directives.Add( "MACRO" );
			this.Directives.Add( "LOCAL" );
			this.Directives.Add( "REPT" );
			this.Directives.Add( "IRPC" );
			this.Directives.Add( "IRP" );
			this.Directives.Add( "ENDM" );
			this.Directives.Add( "EXITM" );
			this.Directives.Add( ".Z80" );
			this.Directives.Add( ".8080" );
			this.Directives.Add( "ASEG" );
			this.Directives.Add( "PAGE" );
			this.Directives.Add( "TITLE" );
			this.Directives.Add( "CSEG" );
			this.Directives.Add( "DSEG" );
			this.Directives.Add( "PUBLIC" );
			this.Directives.Add( "EXT" );
			this.Directives.Add( "EXTRN" );
			this.Directives.Add( "PROC" );
			this.Directives.Add( "ENDP" );
			this.Directives.Add( "GOTO" );
			// 制御構文
			this.Directives.Add( "$IF" );
			this.Directives.Add( "$ELIF" );
			this.Directives.Add( "$ELSE" );
			this.Directives.Add( "$ENDIF" );
			this.Directives.Add( "$WHILE" );
			this.Directives.Add( "$WEND" );
			this.Directives.Add( "$REPEAT" );
			this.Directives.Add( "$UNTIL" );
			this.Directives.Add( "$CONTINUE" );
			this.Directives.Add( "$BREAK" );
			// ニーモニック
			this.Mnemonic.Clear( );
			this.Mnemonic.AddRange( this.Directives );
			return;
		}

		/// <summary>
		/// 8080ニーモニックの一覧を取得します。
		/// </summary>
		private void Set8080List( ) {
			// ニーモニック
			this.Mnemonic.Add( "MOV" );
			// 8080 instruction names are appended to whatever SetDirectiveList left in Mnemonic.
			// Registers is then replaced with a list that includes the 8080 operand names M and
			// PSW.
			this.Mnemonic.Add( "MVI" );
			this.Mnemonic.Add( "LDAX" );
			this.Mnemonic.Add( "LDA" );
			this.Mnemonic.Add( "STAX" );
			this.Mnemonic.Add( "STA" );
			this.Mnemonic.Add( "LXI" );
			this.Mnemonic.Add( "LHLD" );
			this.Mnemonic.Add( "SHLD" );
			this.Mnemonic.Add( "SPHL" );
			this.Mnemonic.Add( "XCHG" );
			this.Mnemonic.Add( "XTHL" );
			this.Mnemonic.Add( "PUSH" );
			this.Mnemonic.Add( "POP" );
			this.Mnemonic.Add( "RLC" );
			this.Mnemonic.Add( "RAL" );
			this.Mnemonic.Add( "RRC" );
			this.Mnemonic.Add( "RAR" );
			this.Mnemonic.Add( "ADD" );
			this.Mnemonic.Add( "ADI" );
			this.Mnemonic.Add( "ADC" );
			this.Mnemonic.Add( "ACI" );
			this.Mnemonic.Add( "INR" );
			this.Mnemonic.Add( "SUB" );
			this.Mnemonic.Add( "SUI" );
			this.Mnemonic.Add( "SBB" );
			this.Mnemonic.Add( "SBI" );
			this.Mnemonic.Add( "DCR" );
			this.Mnemonic.Add( "DAD" );
			this.Mnemonic.Add( "INX" );
			this.Mnemonic.Add( "DCX" );
			this.Mnemonic.Add( "ANA" );
			this.Mnemonic.Add( "ANI" );
			this.Mnemonic.Add( "ORA" );
			this.Mnemonic.Add( "ORI" );
			this.Mnemonic.Add( "XRA" );
			this.Mnemonic.Add( "XRI" );
			this.Mnemonic.Add( "CMA" );
			this.Mnemonic.Add( "CMC" );
			this.Mnemonic.Add( "STC" );
			this.Mnemonic.Add( "CMP" );
			this.Mnemonic.Add( "CPI" );
			this.Mnemonic.Add( "JMP" );
			this.Mnemonic.Add( "JNZ" );
			this.Mnemonic.Add( "JZ" );
			this.Mnemonic.Add( "JNC" );
			this.Mnemonic.Add( "JC" );
			this.Mnemonic.Add( "JPO" );
			this.Mnemonic.Add( "JPE" );
			this.Mnemonic.Add( "JP" );
			this.Mnemonic.Add( "JM" );
			this.Mnemonic.Add( "PCHL" );
			this.Mnemonic.Add( "CALL" );
			this.Mnemonic.Add( "CNZ" );
			this.Mnemonic.Add( "CZ" );
			this.Mnemonic.Add( "CNC" );
			this.Mnemonic.Add( "CC" );
			this.Mnemonic.Add( "CPO" );
			this.Mnemonic.Add( "CPE" );
			this.Mnemonic.Add( "CP" );
			this.Mnemonic.Add( "CM" );
			this.Mnemonic.Add( "RET" );
			this.Mnemonic.Add( "RNZ" );
			this.Mnemonic.Add( "RZ" );
			this.Mnemonic.Add( "RNC" );
			this.Mnemonic.Add( "RC" );
			this.Mnemonic.Add( "RPO" );
			this.Mnemonic.Add( "RPE" );
			this.Mnemonic.Add( "RP" );
			this.Mnemonic.Add( "RM" );
			this.Mnemonic.Add( "RST" );
			this.Mnemonic.Add( "NOP" );
			this.Mnemonic.Add( "HLT" );
			this.Mnemonic.Add( "DI" );
			this.Mnemonic.Add( "EI" );
			this.Mnemonic.Add( "IN" );
			this.Mnemonic.Add( "OUT" );
			this.Mnemonic.Add( "DAA" );
			// レジスタ
			this.Registers = new LIST<System.String>( false ) {
				"A","B","C","D","E","H","L","M","AF","BC","DE","HL","SP","PSW"
			};
			return;
		}

		/// <summary>
		/// Z80ニーモニックの一覧を取得します。
		/// </summary>
		private void SetZ80List( ) {
			// Z80 instruction names are appended after the directives. Some names, such as PUSH,
			// RLC and CP, also appear in the 8080 list.
			this.Mnemonic.Add( "LD" );
			this.Mnemonic.Add( "LDI" );
			this.Mnemonic.Add( "LDIR" );
			this.Mnemonic.Add( "LDD" );
			this.Mnemonic.Add( "LDDR" );
			this.Mnemonic.Add( "EX" );
			this.Mnemonic.Add( "EXX" );
			this.Mnemonic.Add( "PUSH" );
			this.Mnemonic.Add( "POP" );
			this.Mnemonic.Add( "RLCA" );
			this.Mnemonic.Add( "RLA" );
			this.Mnemonic.Add( "RLC" );
			this.Mnemonic.Add( "RL" );
			this.Mnemonic.Add( "RRCA" );
			this.Mnemonic.Add( "RRA" );
			this.Mnemonic.Add( "RRC" );
			this.Mnemonic.Add( "RR" );
			this.Mnemonic.Add( "SLA" );
			this.Mnemonic.Add( "SRA" );
			this.Mnemonic.Add( "SRL" );
			this.Mnemonic.Add( "ADD" );
			this.Mnemonic.Add( "ADC" );
			this.Mnemonic.Add( "INC" );
			this.Mnemonic.Add( "SUB" );
			this.Mnemonic.Add( "SBC" );
			this.Mnemonic.Add( "DEC" );
			this.Mnemonic.Add( "AND" );
			this.Mnemonic.Add( "OR" );
			this.Mnemonic.Add( "XOR" );
			this.Mnemonic.Add( "CPL" );
			this.Mnemonic.Add( "NEG" );
			this.Mnemonic.Add( "CCF" );
			this.Mnemonic.Add( "SCF" );
			this.Mnemonic.Add( "BIT" );
			this.Mnemonic.Add( "SET" );
			this.Mnemonic.Add( "RES" );
			this.Mnemonic.Add( "CPI" );
			this.Mnemonic.Add( "CPIR" );
			this.Mnemonic.Add( "CPD" );
			this.Mnemonic.Add( "CPDR" );
			this.Mnemonic.Add( "CP" );
			this.Mnemonic.Add( "JP" );
			this.Mnemonic.Add( "JR" );
			this.Mnemonic.Add( "DJNZ" );
			this.Mnemonic.Add( "CALL" );
			this.Mnemonic.Add( "RET" );
			this.Mnemonic.Add( "RETI" );
			this.Mnemonic.Add( "RETN" );
			this.Mnemonic.Add( "RST" );
			this.Mnemonic.Add( "NOP" );
			this.Mnemonic.Add( "HALT" );
			this.Mnemonic.Add( "DI" );
			this.Mnemonic.Add( "EI" );
			this.Mnemonic.Add( "IM" );
			this.Mnemonic.Add( "IN" );
			this.Mnemonic.Add( "INI" );
			this.Mnemonic.Add( "INIR" );
			this.Mnemonic.Add( "IND" );
			this.Mnemonic.Add( "INDR" );
			this.Mnemonic.Add( "OUT" );
			this.Mnemonic.Add( "OUTI" );
			this.Mnemonic.Add( "OTIR" );
			this.Mnemonic.Add( "OUTD" );
			this.Mnemonic.Add( "OTDR" );
			this.Mnemonic.Add( "DAA" );
			this.Mnemonic.Add( "RLD" );
			this.Mnemonic.Add( "RRD" );

			// SLL is recognised only when IsUndefined is set.
			if ( this.IsUndefined )
				this.Mnemonic.Add( "SLL" );
			// レジスタ
			this.Registers = new LIST<System.String>( false ) {
				"A","B","C","D","E","H","L","AF","BC","DE","HL","SP","IX","IY"
			};
			// Registers is replaced rather than extended, so M and PSW are not valid here. The IX
			// and IY half registers are added only when IsUndefined is set.
			if ( this.IsUndefined ) {
				this.Registers.Add( "IXH" );
				this.Registers.Add( "IXL" );
				this.Registers.Add( "IYH" );
				this.Registers.Add( "IYL" );
			}
			return;
		}

		/// <summary>
		/// コードテーブルを取得します。
		/// </summary>
		private void SetCodeTable( ) {
			// A new table replaces any earlier one on each call. Its keys are strings mapped to
			// integer codes.
			this.CodeTable = new TABLE<System.String, System.Int32>( false );
			this.CodeTable.Add( "LDAXB", 0x0a );
			this.CodeTable.Add( "LDAXD", 0x1a );
			this.CodeTable.Add( "STAXB", 0x02 );
			this.CodeTable.Add( "STAXD", 0x12 );
			this.CodeTable.Add( "LDAI", 0x57 );
			this.CodeTable.Add( "LDAR", 0x5f );
			this.CodeTable.Add( "LDIA", 0x47 );
			this.CodeTable.Add( "LDRA", 0x4f );
			this.CodeTable.Add( "PUSH", 0xc5 );
			this.CodeTable.Add( "POP", 0xc1 );
			this.CodeTable.Add( "PUSHAF", 0xf5 );
			this.CodeTable.Add( "POPAF", 0xf1 );
			this.CodeTable.Add( "PUSHIX", 0xe5 );
			this.CodeTable.Add( "POPIX", 0xe1 );
			this.CodeTable.Add( "RLC", 0x06 );
			this.CodeTable.Add( "RRC", 0x0e );
			this.CodeTable.Add( "RL", 0x16 );
			this.CodeTable.Add( "RR", 0x1e );
			this.CodeTable.Add( "SLA", 0x26 );
			this.CodeTable.Add( "SRA", 0x2e );
			this.CodeTable.Add( "SRL", 0x3e );
			this.CodeTable.Add( "ADDM", 0x86 );
			this.CodeTable.Add( "ADCM", 0x8e );
			this.CodeTable.Add( "ADD", 0x80 );
			this.CodeTable.Add( "ADC", 0x88 );
			this.CodeTable.Add( "ADDN", 0xc6 );
			this.CodeTable.Add( "ADCN", 0xce );
			this.CodeTable.Add( "ADDHL", 0x09 );
			this.CodeTable.Add( "ADCHL", 0x4a );
			this.CodeTable.Add( "SUBM", 0x96 );
			this.CodeTable.Add( "SBBM", 0x9e );
			this.CodeTable.Add( "SUB", 0x90 );
			this.CodeTable.Add( "SBB", 0x98 );
			this.CodeTable.Add( "SUBR", 0x90 );
			this.CodeTable.Add( "SUBN", 0xd6 );
			this.CodeTable.Add( "SUBHL", 0x96 );
			this.CodeTable.Add( "INRM", 0x34 );
			this.CodeTable.Add( "DCRM", 0x35 );
			this.CodeTable.Add( "INR", 0x04 );
			this.CodeTable.Add( "DCR", 0x05 );
			this.CodeTable.Add( "INCIX", 0x23 );
			this.CodeTable.Add( "DECIX", 0x2b );
			this.CodeTable.Add( "INCR", 0x04 );
			this.CodeTable.Add( "DECR", 0x05 );
			this.CodeTable.Add( "INCRP", 0x03 );
			this.CodeTable.Add( "DECRP", 0x0b );
			this.CodeTable.Add( "INCHL", 0x34 );
			this.CodeTable.Add( "DECHL", 0x35 );
			this.CodeTable.Add( "DAD", 0x09 );
			this.CodeTable.Add( "INX", 0x03 );
			this.CodeTable.Add( "DCX", 0x0b );
			this.CodeTable.Add( "ANAM", 0xa6 );
			this.CodeTable.Add( "ORAM", 0xb6 );
			this.CodeTable.Add( "XRAM", 0xae );
			this.CodeTable.Add( "ANA", 0xa0 );
			this.CodeTable.Add( "ORA", 0xb0 );
			this.CodeTable.Add( "XRA", 0xa8 );
			this.CodeTable.Add( "ANDR", 0xa0 );
			this.CodeTable.Add( "ANDN", 0xe6 );
			this.CodeTable.Add( "ANDHL", 0xa6 );
			this.CodeTable.Add( "ORR", 0xb0 );
			this.CodeTable.Add( "ORN", 0xf6 );
			this.CodeTable.Add( "ORHL", 0xb6 );
			this.CodeTable.Add( "XORR", 0xa8 );
			this.CodeTable.Add( "XORN", 0xee );
			this.CodeTable.Add( "XORHL", 0xae );
			this.CodeTable.Add( "BIT", 0x40 );
			this.CodeTable.Add( "BITHL", 0x46 );
			this.CodeTable.Add( "SET", 0xc0 );
			this.CodeTable.Add( "SETHL", 0xc6 );
			this.CodeTable.Add( "RES", 0x80 );
			this.CodeTable.Add( "RESHL", 0x86 );
			this.CodeTable.Add( "CMPM", 0xbe );
			this.CodeTable.Add( "CMP", 0xb8 );
			this.CodeTable.Add( "CPR", 0xb8 );
			this.CodeTable.Add( "CPN", 0xfe );
			this.CodeTable.Add( "CPHL", 0xbe );
			// This adds one more key only when IsUndefined is set.
			if ( this.IsUndefined )
				this.CodeTable.Add( "SLL", 0x36 );
		}

		/// <summary>
		/// 予約語テーブルを取得します。
		/// </summary>
		private void SetResvTable( ) {
			// Case sensitivity of this table follows IsCase. Register names map to small integers,
			// and 8080 mnemonic names map to integer codes.
			this.ResvTable = new TABLE<System.String, System.Int32>( this.IsCase );
			// レジスタ名
			this.ResvTable.Add( "A", 7 );
			this.ResvTable.Add( "B", 0 );
			this.ResvTable.Add( "C", 1 );
			this.ResvTable.Add( "D", 2 );
			this.ResvTable.Add( "E", 3 );
			this.ResvTable.Add( "H", 4 );
			this.ResvTable.Add( "L", 5 );
			this.ResvTable.Add( "M", 6 );
			this.ResvTable.Add( "SP", 6 );
			this.ResvTable.Add( "PSW", 6 );
			// ニーモニック
			this.ResvTable.Add( "MOV", 0x40 );
			this.ResvTable.Add( "MVI", 6 );
			this.ResvTable.Add( "LDAX", 0x0a );
			this.ResvTable.Add( "LDA", 0x3a );
			this.ResvTable.Add( "STAX", 0x02 );
			this.ResvTable.Add( "STA", 0x32 );
			this.ResvTable.Add( "LXI", 1 );
			this.ResvTable.Add( "LHLD", 0x2a );
			this.ResvTable.Add( "SHLD", 0x22 );
			this.ResvTable.Add( "SPHL", 0xf9 );
			this.ResvTable.Add( "XCHG", 0xeb );
			this.ResvTable.Add( "XTHL", 0xe3 );
			this.ResvTable.Add( "PUSH", 0xc5 );
			this.ResvTable.Add( "POP", 0xc1 );
			this.ResvTable.Add( "RLC", 0x07 );
			this.ResvTable.Add( "RAL", 0x17 );
			this.ResvTable.Add( "RRC", 0x0f );
			this.ResvTable.Add( "RAR", 0x1f );
			this.ResvTable.Add( "ADD", 0x80 );
			this.ResvTable.Add( "ADI", 0xc6 );
			this.ResvTable.Add( "ADC", 0x88 );
			this.ResvTable.Add( "ACI", 0xce );
			this.ResvTable.Add( "INR", 0x04 );
			this.ResvTable.Add( "SUB", 0x90 );
			this.ResvTable.Add( "SUI", 0xd6 );
			this.ResvTable.Add( "SBB", 0x98 );
			this.ResvTable.Add( "SBI", 0xde );
			this.ResvTable.Add( "DCR", 0x05 );
			this.ResvTable.Add( "DAD", 0x09 );
			this.ResvTable.Add( "INX", 0x03 );
			this.ResvTable.Add( "DCX", 0x0b );
			this.ResvTable.Add( "ANA", 0xa0 );
			this.ResvTable.Add( "ANI", 0xe6 );
			this.ResvTable.Add( "ORA", 0xb0 );
			this.ResvTable.Add( "ORI", 0xf6 );
			this.ResvTable.Add( "XRA", 0xa8 );
			this.ResvTable.Add( "XRI", 0xee );
			this.ResvTable.Add( "CMA", 0x2f );
			this.ResvTable.Add( "CMC", 0x3f );
			this.ResvTable.Add( "STC", 0x37 );
			this.ResvTable.Add( "CMP", 0xb8 );
			this.ResvTable.Add( "CPI", 0xfe );
			this.ResvTable.Add( "JMP", 0xc3 );
			this.ResvTable.Add( "JNZ", 0xc2 );
			this.ResvTable.Add( "JZ", 0xca );
			this.ResvTable.Add( "JNC", 0xd2 );
			this.ResvTable.Add( "JC", 0xda );
			this.ResvTable.Add( "JPO", 0xe2 );
			this.ResvTable.Add( "JPE", 0xea );
			this.ResvTable.Add( "JP", 0xf2 );
			this.ResvTable.Add( "JM", 0xfa );
			this.ResvTable.Add( "PCHL", 0xe9 );
			this.ResvTable.Add( "CALL", 0xcd );
			this.ResvTable.Add( "CNZ", 0xc4 );
			this.ResvTable.Add( "CZ", 0xcc );
			this.ResvTable.Add( "CNC", 0xd4 );
			this.ResvTable.Add( "CC", 0xdc );
			this.ResvTable.Add( "CPO", 0xe4 );
			this.ResvTable.Add( "CPE", 0xec );
			this.ResvTable.Add( "CP", 0xf4 );
			this.ResvTable.Add( "CM", 0xfc );
			this.ResvTable.Add( "RET", 0xc9 );
			this.ResvTable.Add( "RNZ", 0xc0 );
			this.ResvTable.Add( "RZ", 0xc8 );
			this.ResvTable.Add( "RNC", 0xd0 );
			this.ResvTable.Add( "RC", 0xd8 );
			this.ResvTable.Add( "RPO", 0xe0 );
			this.ResvTable.Add( "RPE", 0xe8 );
			this.ResvTable.Add( "RP", 0xf0 );
			this.ResvTable.Add( "RM", 0xf8 );
			this.ResvTable.Add( "RST", 0xc7 );
			this.ResvTable.Add( "NOP", 0x00 );
			this.ResvTable.Add( "HLT", 0x76 );
			this.ResvTable.Add( "DI", 0xf3 );
			this.ResvTable.Add( "EI", 0xfb );
			this.ResvTable.Add( "IN", 0xdb );
			this.ResvTable.Add( "OUT", 0xd3 );
			this.ResvTable.Add( "DAA", 0x27 );
		}

		/// <summary>
		/// 8080 ニーモニックのバイナリを生成します。
		/// </summary>
		/// <returns>生成したバイナリ。</returns>
		private System.Collections.Generic.Dictionary<int, Binary> BinaryGenerate8080( ) {
			// bin starts empty. Cases that call a helper replace it with the helper's dictionary,
			// while inline cases append to it through Output1Byte and Output2Bytes.
			System.Collections.Generic.Dictionary<int, Binary> bin = new System.Collections.Generic.Dictionary<int, Binary>( );
			// Dispatch uses the 8080 mnemonic in upper case, so any opcode that reaches here is
			// assembled without the Z80 conversion above.
			switch ( this.Opcode.ToUpper( ) ) {
				case "MOV":
					bin = this.MOV( );
					break;
				case "MVI":
					bin = this.MVI( );
					break;
				case "LDAX":
				case "STAX":
					bin = this.LdaxStax( );
					break;
				case "LDA":
					// Absolute-address forms emit the opcode byte followed by the value of the
					// operand expression as a two-byte field.
					this.Output1Byte( ref bin, 0x3a );
					this.Output2Bytes( ref bin, this.Calc( this.Operand ) );
					break;
				case "STA":
					this.Output1Byte( ref bin, 0x32 );
					this.Output2Bytes( ref bin, this.Calc( this.Operand ) );
					break;
				case "LXI":
					bin = this.LXI( );
					break;
				case "LHLD":
					this.Output1Byte( ref bin, 0x2a );
					this.Output2Bytes( ref bin, this.Calc( this.Operand ) );
					break;
				case "SHLD":
					this.Output1Byte( ref bin, 0x22 );
					this.Output2Bytes( ref bin, this.Calc( this.Operand ) );
					break;
				case "SPHL":
					// Each fixed single-byte instruction passes its code through NOP before it is
					// output.
					this.Output1Byte( ref bin, this.NOP( 0xf9 ) );
					break;
				case "XCHG":
					this.Output1Byte( ref bin, this.NOP( 0xeb ) );
					break;
				case "XTHL":
					this.Output1Byte( ref bin, this.NOP( 0xe3 ) );
					break;
				case "PUSH":
				case "POP":
					bin = this.PushPop8080( );
					break;
				case "RLC":
					this.Output1Byte( ref bin, this.NOP( 0x07 ) );
					break;
				case "RAL":
					this.Output1Byte( ref bin, this.NOP( 0x17 ) );
					break;
				case "RRC":
					this.Output1Byte( ref bin, this.NOP( 0x0f ) );
					break;
				case "RAR":
					this.Output1Byte( ref bin, this.NOP( 0x1f ) );
					break;
				case "ADD":
				case "ADC":
				case "SUB":
				case "SBB":
					// All register-or-M arithmetic and logic forms share one helper, which works
					// out the register part of the encoding from the operand.
					bin = this.AddAdcSubSbbAnaOraXraCmp( );
					break;
				case "ADI":
					this.Output1Byte( ref bin, 0xc6 );
					// Immediate forms emit the opcode followed by one byte taken from the
					// evaluated operand through Byte.
					this.Output1Byte( ref bin, this.Byte( this.Calc( this.Operand ) ) );
					break;
				case "ACI":
					this.Output1Byte( ref bin, 0xce );
					this.Output1Byte( ref bin, this.Byte( this.Calc( this.Operand ) ) );
					break;
				case "SUI":
					this.Output1Byte( ref bin, 0xd6 );
					this.Output1Byte( ref bin, this.Byte( this.Calc( this.Operand ) ) );
					break;
				case "SBI":
					this.Output1Byte( ref bin, 0xde );
					this.Output1Byte( ref bin, this.Byte( this.Calc( this.Operand ) ) );
					break;
				case "INR":
				case "DCR":
					bin = this.InrDcr( );
					break;
				case "DAD":
				case "INX":
				case "DCX":
					bin = this.DadInxDcx( );
					break;
				case "ANA":
				case "ORA":
				case "XRA":
					bin = this.AddAdcSubSbbAnaOraXraCmp( );
					break;
				case "ANI":
					this.Output1Byte( ref bin, 0xe6 );
					this.Output1Byte( ref bin, this.Byte( this.Calc( this.Operand ) ) );
					break;
				case "ORI":
					this.Output1Byte( ref bin, 0xf6 );
					this.Output1Byte( ref bin, this.Byte( this.Calc( this.Operand ) ) );
					break;
				case "XRI":
					this.Output1Byte( ref bin, 0xee );
					this.Output1Byte( ref bin, this.Byte( this.Calc( this.Operand ) ) );
					break;
				case "CMA":
					this.Output1Byte( ref bin, this.NOP( 0x2f ) );
					break;
				case "CMC":
					this.Output1Byte( ref bin, this.NOP( 0x3f ) );
					break;
				case "STC":
					this.Output1Byte( ref bin, this.NOP( 0x37 ) );
					break;
				case "CMP":
					bin = this.AddAdcSubSbbAnaOraXraCmp( );
					break;
				case "CPI":
					this.Output1Byte( ref bin, 0xfe );
					this.Output1Byte( ref bin, this.Byte( this.Calc( this.Operand ) ) );
					break;
				case "JMP":
					this.Output1Byte( ref bin, 0xc3 );
					this.Output2Bytes( ref bin, this.Calc( this.Operand ) );
					break;
				case "JNZ":
				case "JZ":
				case "JNC":
				case "JC":
				case "JPO":
				case "JPE":
				case "JP":
				case "JM":
					bin = this.Jcc( );
					break;
				case "PCHL":
					this.Output1Byte( ref bin, this.NOP( 0xe9 ) );
					break;
				case "CALL":
					this.Output1Byte( ref bin, 0xcd );
					this.Output2Bytes( ref bin, this.Calc( this.Operand ) );
					break;
				case "CNZ":
				case "CZ":
				case "CNC":
				case "CC":
				case "CPO":
				case "CPE":
				case "CP":
				case "CM":
					bin = this.Ccc( );
					break;
				case "RET":
					this.Output1Byte( ref bin, this.NOP( 0xc9 ) );
					break;
				case "RNZ":
				case "RZ":
				case "RNC":
				case "RC":
				case "RPO":
				case "RPE":
				case "RP":
				case "RM":
					bin = this.Rcc( );
					break;
				case "RST":
					// The operand value, passed through Bit, is shifted left three places and
					// added to 0xC7. For example, a value of 2 adds 2<<3 = 16.
					this.Output1Byte( ref bin, 0xc7 + ( this.Bit( this.Calc( this.Operand ) ) << 3 ) );
					break;
				case "NOP":
					this.Output1Byte( ref bin, this.NOP( 0x00 ) );
					break;
				case "HLT":
					this.Output1Byte( ref bin, this.NOP( 0x76 ) );
					break;
				case "DI":
					this.Output1Byte( ref bin, this.NOP( 0xf3 ) );
					break;
				case "EI":
					this.Output1Byte( ref bin, this.NOP( 0xfb ) );
					break;
				case "IN":
					this.Output1Byte( ref bin, 0xdb );
					this.Output1Byte( ref bin, this.Byte( this.Calc( this.Operand ) ) );
					break;
				case "OUT":
					this.Output1Byte( ref bin, 0xd3 );
					this.Output1Byte( ref bin, this.Byte( this.Calc( this.Operand ) ) );
					break;
				case "DAA":
					this.Output1Byte( ref bin, this.NOP( 0x27 ) );
					break;
				default:
					// An opcode with no case records an error carrying code -2 and 未定義命令, and the
					// dictionary returned stays empty.
					this.AddErrorInfo( -2, 未定義命令, System.String.Format( AsmMsg.UnimplementedOpcode, this.Opcode ) );
					break;
			}
			return bin;
		}

		#endregion
	} // クラスの終点
} // 名前空間の終点
