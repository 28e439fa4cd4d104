/*
 * Assembles MC6809 source into an address-to-byte map, a colored listing and an error list,
 * optionally with 6309 opcodes, undocumented opcodes and OS-9 module directives. Execute resets
 * the tables and builds the mnemonic table. It can prune unreferenced PROC blocks, then runs Pass1
 * until no label changes or MaxPass is hit. Pass2 is the last pass and the only one that records
 * errors, object bytes and listing rows. LineAnalysis splits each line into shared fields, then
 * DefineLabel, ConditionalAssemble and one handler run. Include, macro, PROC and structured-block
 * handlers reassemble lines through _Pass recursively, sharing PC, Operand and the stacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Common;
namespace AsmLibrary
{
    public class Asm09Lib:AsmLib
    {
        #region *** 公開プロパティ ***
        /// <summary>
        /// Reports OS9 when OS-9 mode is on and MC6809 otherwise; Is6309 does not change the value.
        /// </summary>
        public override int AsmMode { get { return IsOS9 ? OS9 : MC6809; } }
        /// <summary>
        /// Copy of the listing rows, each keyed by the sequence number (LKey) of the source line it
        /// came from; rows are only added during the last pass.
        /// </summary>
        public override KeyValuePair<int, string>[] AssembleList { get { return AsmList.ToArray(); } }
        /// <summary>
        /// Copy of the diagnostics; AddErrorInfo fills the list only in the last pass, so it stays
        /// empty until Pass2 or an abort has run.
        /// </summary>
        public override ErrorInfo[] ErrorInformation { get { return Err.ToArray(); } }
        public override Dictionary<string, int> LabelInformation { get { return LabelTable.Where(kvp => !kvp.Key.Contains(",")).ToDictionary(kvp => kvp.Key, kvp => kvp.Value); } }
        /// <summary>
        /// Rebuilt on every read by GetBinary as a contiguous image starting at StartAddr, with
        /// unused addresses in between set to zero.
        /// </summary>
        public override byte[] Object { get { return GetBinary(); } }
        public override string SourceName { get; internal set; } = "";
        public bool IsOS9 { get; set; }
        public bool Is6309 { get; set; }
        /// <summary>
        /// Lets ShortBranch and LongBranch swap branch lengths to fit the distance. When false,
        /// GetLabelValue flags forward references as unsettled, so operands using them keep
        /// extended addressing in every pass.
        /// </summary>
        public bool IsOptimize { get; set; } = true;
        /// <summary>
        /// 空白でオペランドとコメントを区切る
        /// </summary>
        public bool SeparateOperand { get; set; } = true;
        /// <summary>
        /// When true, an ORG onto an address that already holds object bytes is reported as a
        /// warning instead of an error.
        /// </summary>
        public bool OverlapORG { get; set; }
        /// <summary>
        /// When true, EXG/TFR between registers of different sizes is reported as a warning instead
        /// of an error.
        /// </summary>
        public bool UnmatchRegs { get; set; }
        #endregion
        #region *** 構造体 ***
        /// <summary>
        /// One entry per open IF. IsAssemble tells whether lines in the current branch are
        /// assembled, IsElse is set once ELSE is seen so a second ELSE is rejected, and IsP1 marks
        /// an IFP1 block.
        /// </summary>
        class IfCondition
        {
            internal bool IsElse;
            internal bool IsP1;
            internal bool IsAssemble = true;
        }
        /// <summary>
        /// Kind of the right-hand side of a structured condition, as decided by ParamAnalysis.
        /// </summary>
        enum P { Err, Reg, Imm, Ext, Idx }                              //オペランドタイプ用Enum
        /// <summary>
        /// Result of ParamAnalysis: Operand holds the side rewritten into 6809 operand text, and
        /// Value holds the computed number for immediates.
        /// </summary>
        class Param
        {
            internal P Type;
            internal int Value;
            internal string Operand = "";
        }
        /// <summary>
        /// Indexed operand forms found by IndexAnalysis; AutoInc2 and AutoDec2 are the two-step
        /// ,R++ and ,--R forms.
        /// </summary>
        enum IndexMode { ZeroOffset, ConstantOffset, AccumuOffset, AutoInc, AutoInc2, AutoDec, AutoDec2, PCR }//インデックスオペランドタイプ用Enum
        /// <summary>
        /// Param1 holds the tokens before the comma (offset or accumulator) and Param2 the base
        /// register. offset is 0x8 when '&lt;' forced an 8-bit offset, EXT (0x10) when '&gt;'
        /// forced 16 bits, and 0 otherwise.
        /// </summary>
        class IndexInfo {
            public IndexMode Mode;
            public bool Indirect;
            public int offset;
            public Tokens Param1 = new Tokens();
            public Tokens Param2 = new Tokens();
        }

        /// <summary>
        /// Overlays A on byte 1 and B on byte 0 of the 16-bit D, so on a little-endian host D reads
        /// as A*256+B like the 6809 D register. CalcCRC uses this to shift the A:B pair as one
        /// value.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
        struct Accumulator             //アキュムレータ構造体
        {
            [System.Runtime.InteropServices.FieldOffset(1)]
            public byte A;
            [System.Runtime.InteropServices.FieldOffset(0)]
            public byte B;
            [System.Runtime.InteropServices.FieldOffset(0)]
            public UInt16 D; 
        }
        #endregion
        #region *** 内部変数 ***
        /// <summary>
        /// Listing rows in the order written, keyed by the source line's LKey; Pass1 clears the
        /// list and only last-pass code adds to it.
        /// </summary>
        private List<KeyValuePair<int, string>> AsmList = new List<KeyValuePair<int, string>>();
        /// <summary>
        /// Labels seen defined a second time in a pass without SET. Pass2 does not clear this list,
        /// so in the last pass the first definition of a duplicated label is flagged as well, not
        /// only the later ones.
        /// </summary>
        private List<string> DupLabel = new List<string>();
        /// <summary>
        /// Labels defined so far in the current pass, cleared at the start of each pass.
        /// GetLabelValue treats a label known from an earlier pass but missing here as a forward
        /// reference.
        /// </summary>
        private List<string> DefLabel = new List<string>();
        /// <summary>
        /// Diagnostics; AddErrorInfo adds entries only during the last pass and drops exact
        /// repeats.
        /// </summary>
        private List<ErrorInfo> Err = new List<ErrorInfo>();
        /// <summary>
        /// Nesting of IF blocks; ELSE and ENDIF act on the top entry, and IsAssemble follows the
        /// top entry.
        /// </summary>
        private Stack<IfCondition> ifstack = new Stack<IfCondition>();
        /// <summary>
        /// One name-to-text table per running macro, REPT, IRP or IRPC repetition, pushed by
        /// ExpandMacro; LOCAL adds generated names to the top table.
        /// </summary>
        private Stack<TABLE<string, string>> paramstack = new Stack<TABLE<string, string>>();
        /// <summary>
        /// Instance numbers of the enclosing PROC and structured blocks, innermost on top;
        /// GetLabelName and GetLocalLabel append them to '@' labels.
        /// </summary>
        private Stack<int> procstack = new Stack<int>();
        /// <summary>
        /// Final object image keyed by address. UpdateObject writes into it only in the last pass,
        /// and ORG, Rmb and EMOD read it.
        /// </summary>
        private Dictionary<int, byte> Obj = new Dictionary<int, byte>();
        /// <summary>
        /// Built by SetMnemonic. Element 0 is the opcode or a directive marker: 254 for IF-family,
        /// ELSE, ENDIF, ENDC and IMPORT, 255 for the other directives. Element 1 holds the allowed
        /// addressing bits, or 0 for directives.
        /// </summary>
        private TABLE<string, int[]> Mnemonic;
        private TABLE<string, int> LabelTable;
        /// <summary>
        /// Formal parameter names of each macro, stored by its MACRO line and read when the macro
        /// is called.
        /// </summary>
        private TABLE<string, List<string>> MacroParam;
        /// <summary>
        /// Body lines of each defined macro, without the MACRO line but including the closing ENDM.
        /// </summary>
        private TABLE<string, List<AsmText>> MacroTable;
        /// <summary>
        /// For each numeric label, the number of times it has been defined in this pass, counting
        /// from 0; the k-th definition of label 3 is stored as "__3.k".
        /// </summary>
        private Dictionary<int, int> NLabelTable;
        /// <summary>
        /// Names of labelled PROCs still referenced after GetProcList pruning; built only when
        /// RemoveUnused is on.
        /// </summary>
        private HashSet<string> ProcList;
        /// <summary>
        /// Number of passes run so far, the last one included; ShortBranch and LongBranch set it to
        /// 0 for the length of a nested call.
        /// </summary>
        private int Pass;
        /// <summary>
        /// Listing line counter, advanced by every read of LineNo.
        /// </summary>
        private int Line;
        private int PC;
        /// <summary>
        /// PC at the start of the current line. '*' in expressions and branch offsets use it
        /// because PC moves while bytes are emitted.
        /// </summary>
        private int beforePC;
        /// <summary>
        /// Page assumed for direct addressing, set by SETDP. An address whose high byte equals it
        /// may use the one-byte direct form.
        /// </summary>
        private int DP;
        /// <summary>
        /// OS-9 data counter, advanced by RMB and set by ORG in OS-9 mode; '.' evaluates to its
        /// value at the start of the line (beforeDC).
        /// </summary>
        private int DC;
        private int beforeDC;
        /// <summary>
        /// Number of LIB/USE inclusions in the current pass, capped at 255.
        /// </summary>
        private int CntLib;
        /// <summary>
        /// Next PROC instance number; each PROC and each structured block takes one.
        /// </summary>
        private int CntProc;
        /// <summary>
        /// Count of open macro repetitions: each repetition adds one and the ENDM at the end of its
        /// body takes one away.
        /// </summary>
        private int CntMacro;
        /// <summary>
        /// Running number for the names made by LOCAL.
        /// </summary>
        private int CntLocal;
        /// <summary>
        /// Number of open IFP1 blocks; IsP1 ends when it drops to zero.
        /// </summary>
        private int CntP1;
        /// <summary>
        /// Open $IF, $WHILE and $REPEAT blocks, used to detect closers without an opener and
        /// nesting beyond 255.
        /// </summary>
        private int CntSIf;
        private int CntSWhile;
        private int CntSRepeat;
        /// <summary>
        /// Source file, line and sequence key of the line being processed, set by LineAnalysis and
        /// stored in each ErrorInfo.
        /// </summary>
        private string SFile;
        private int SLine;
        private int LKey;
        /// <summary>
        /// Set by GetLabelValue when an expression used a label whose value is not settled; the
        /// addressing code then chooses the longer encoding.
        /// </summary>
        private bool IsUndefLabel;
        /// <summary>
        /// Set when a label is added or changes value; Pass1 then runs another pass.
        /// </summary>
        private bool IsContinue;
        /// <summary>
        /// Set when an include or IMPORT fails; it ends the Pass1 loop.
        /// </summary>
        private bool IsFatal;
        /// <summary>
        /// False inside an IF branch that is not taken; most handlers do nothing then.
        /// </summary>
        private bool IsAssemble;
        /// <summary>
        /// True inside IFP1 blocks. Lines there are not listed and their errors, other than file
        /// errors, are dropped. EQU acts as SET, and in OS-9 mode no bytes are emitted.
        /// </summary>
        private bool IsP1;
        /// <summary>
        /// True only during the final pass, or after an abort; gates the recording of errors,
        /// listing rows and object bytes.
        /// </summary>
        private bool IsLastPass;
        /// <summary>
        /// Parts of the current line, filled by LineAnalysis and read by nearly every other method.
        /// </summary>
        private string Label = "";
        private string Opcode = "";
        private string Comment = "";
        private Tokens Operand = new Tokens();
        /// <summary>
        /// Registers are the names LexAnalysis tags as Register tokens. Accms lists the registers
        /// allowed as accumulator offsets in indexed operands. SetMnemonic adds the 6309 registers
        /// to both.
        /// </summary>
        private LIST<string> Registers = new LIST<string>(false);
        private LIST<string> Accms = new LIST<string>(false);
        #endregion
        #region *** 定数 ***
        /// <summary>
        /// Type values for ErrorInfo, matching the RCode results 0, -1 and -2.
        /// </summary>
        const int MESSAGE = 0, WARNING = -1, ERROR = -2;
        /// <summary>
        /// Labels emitted by the structured blocks. Their '@' makes them local to the PROC each
        /// block generates, so nested loops and ifs get separate copies.
        /// </summary>
        const string ContLabel = "@$$CONT", BrkLabel = "@$$BRK", TrueLabel = "@$$TRUE", ElseLabel = "@$$ELSE", ExitLabel = "@$$EXIT";
        /// <summary>エラーコード</summary>
        const int
            未定義命令 = 10,
            ラベル重複定義 = 21,
            ラベル不正 = 22,
            マクロ不正 = 24,
            ORG不正 = 60,
            命令不正 = 62,
            処理不正 = 64,
            条件命令不正 = 66,
            ファイル処理不正 = 68,
            ブランチ不正 = 70,
            ブランチ警告 = 72,
            ブランチ最適化 = 74,
            式不正 = 80,
            未使用PROC除去 = 80,
            アドレッシング不正 = 12,
            値不正 = 82,
            レジスタ不正 = 40, 
            オペランド不正 = 30,
            インデックス不正 = 32;
        /// <summary>アドレッシングコード</summary>
        private const int
            INH = 0x0001,
            IMM = 0x0002,
            DIR = 0x0004,
            IDX = 0x0008,
            EXT = 0x0010,
            SREL = 0x0020,
            LREL = 0x0040,
            REG = 0x0080,
            ExtInDir = 256,
            ExtOrDir = 512,
            MEM = 0x0400,
            DIR63 = 0x0800,
            IM63 = 0x1000;
        /// <summary>ディレクティブ登録内容</summary>
        Dictionary<string, int[]> Directives = new Dictionary<string, int[]>() {
                {"BSZ"  , new int[2] { 255, 0 }},
                {"ELSE" , new int[2] { 254, 0 }},
                {"EMOD" , new int[2] { 255, 0 }},
                {"ENDC" , new int[2] { 254, 0 }},
                {"ENDIF", new int[2] { 254, 0 }},
                {"ENDM" , new int[2] { 255, 0 }},
                {"ENDP" , new int[2] { 255, 0 }},
                {"END"  , new int[2] { 255, 0 }},
                {"EQU"  , new int[2] { 255, 0 }},
                {"EXITM", new int[2] { 255, 0 }},
                {"FCB"  , new int[2] { 255, 0 }},
                {"FCC"  , new int[2] { 255, 0 }},
                {"FCN"  , new int[2] { 255, 0 }},
                {"FCS"  , new int[2] { 255, 0 }},
                {"FDB"  , new int[2] { 255, 0 }},
                {"FQB"  , new int[2] { 255, 0 }},
                {"IF"   , new int[2] { 254, 0 }},
                {"IFEQ" , new int[2] { 254, 0 }},
                {"IFGE" , new int[2] { 254, 0 }},
                {"IFGT" , new int[2] { 254, 0 }},
                {"IFLE" , new int[2] { 254, 0 }},
                {"IFLT" , new int[2] { 254, 0 }},
                {"IFNE" , new int[2] { 254, 0 }},
                {"IFP1" , new int[2] { 254, 0 }},
                {"IFDEF", new int[2] { 254, 0 }},
                {"IFNDEF", new int[2] { 254, 0 }},
                {"IMPORT",new int[2] { 254, 0 }},
                {"IRPC" , new int[2] { 255, 0 }},
                {"IRP"  , new int[2] { 255, 0 }},
                {"LIB"  , new int[2] { 255, 0 }},
                {"LOCAL", new int[2] { 255, 0 }},
                {"MACRO", new int[2] { 255, 0 }},
                {"MOD"  , new int[2] { 255, 0 }},
                {"NAM"  , new int[2] { 255, 0 }},
                {"OPT"  , new int[2] { 255, 0 }},
                {"ORG"  , new int[2] { 255, 0 }},
                {"OS9"  , new int[2] { 255, 0 }},
                {"PAG"  , new int[2] { 255, 0 }},
                {"PROC" , new int[2] { 255, 0 }},
                {"REPT" , new int[2] { 255, 0 }},
                {"RMB"  , new int[2] { 255, 0 }},
                {"RZB"  , new int[2] { 255, 0 }},
                {"SETDP", new int[2] { 255, 0 }},
                {"SET"  , new int[2] { 255, 0 }},
                {"SPC"  , new int[2] { 255, 0 }},
                {"TTL"  , new int[2] { 255, 0 }},
                {"USE"  , new int[2] { 255, 0 }},
                {"ZMB"  , new int[2] { 255, 0 }},
                {"$IF"  , new int[2] { 255, 0 }},
                {"$ELIF" , new int[2] { 255, 0 }},
                {"$ELSE", new int[2] { 255, 0 }},
                {"$ENDIF" , new int[2] { 255, 0 }},
                {"$WHILE" , new int[2] { 255, 0 }},
                {"$WEND" , new int[2] { 255, 0 }},
                {"$REPEAT" , new int[2] { 255, 0 }},
                {"$UNTIL" , new int[2] { 255, 0 }},
                {"$CONTINUE" , new int[2] { 255, 0 }},
                {"$BREAK" , new int[2] { 255, 0 }},
            };
            
        /// <summary>標準命令登録内容</summary>
        Dictionary<string, int[]> Standard = new Dictionary<string, int[]>() {
                {"ABX"  , new int[2] { 0x3A, INH }},
                {"ADCA" , new int[2] { 0x89, IMM | DIR | IDX | EXT }},
                {"ADCB" , new int[2] { 0xC9, IMM | DIR | IDX | EXT }},
                {"ADDA" , new int[2] { 0x8B, IMM | DIR | IDX | EXT }},
                {"ADDB" , new int[2] { 0xCB, IMM | DIR | IDX | EXT }},
                {"ADDD" , new int[2] { 0xC3, IMM | DIR | IDX | EXT }},
                {"ANDA" , new int[2] { 0x84, IMM | DIR | IDX | EXT }},
                {"ANDB" , new int[2] { 0xC4, IMM | DIR | IDX | EXT }},
                {"ANDCC", new int[2] { 0x1C, IMM }},
                {"ASLA" , new int[2] { 0x48, INH }},
                {"ASLB" , new int[2] { 0x58, INH }},
                {"ASL"  , new int[2] { 0x08, MEM }},
                {"ASRA" , new int[2] { 0x47, INH }},
                {"ASRB" , new int[2] { 0x57, INH }},
                {"ASR"  , new int[2] { 0x07, MEM }},
                {"BCC"  , new int[2] { 0x24, SREL }},
                {"LBCC" , new int[2] { 0x1024, LREL }},
                {"BCS"  , new int[2] { 0x25, SREL }},
                {"LBCS" , new int[2] { 0x1025, LREL }},
                {"BEQ"  , new int[2] { 0x27, SREL }},
                {"LBEQ" , new int[2] { 0x1027, LREL }},
                {"BGE"  , new int[2] { 0x2c, SREL }},
                {"LBGE" , new int[2] { 0x102c, LREL }},
                {"BGT"  , new int[2] { 0x2e, SREL }},
                {"LBGT" , new int[2] { 0x102e, LREL }},
                {"BHI"  , new int[2] { 0x22, SREL }},
                {"LBHI" , new int[2] { 0x1022, LREL }},
                {"BHS"  , new int[2] { 0x24, SREL }},
                {"LBHS" , new int[2] { 0x1024, LREL }},
                {"BITA" , new int[2] { 0x85, IMM | DIR | IDX | EXT }},
                {"BITB" , new int[2] { 0xC5, IMM | DIR | IDX | EXT }},
                {"BLE"  , new int[2] { 0x2f, SREL }},
                {"LBLE" , new int[2] { 0x102f, LREL }},
                {"BLO"  , new int[2] { 0x25, SREL }},
                {"LBLO" , new int[2] { 0x1025, LREL }},
                {"BLS"  , new int[2] { 0x23, SREL }},
                {"LBLS" , new int[2] { 0x1023, LREL }},
                {"BLT"  , new int[2] { 0x2d, SREL }},
                {"LBLT" , new int[2] { 0x102d, LREL }},
                {"BMI"  , new int[2] { 0x2b, SREL }},
                {"LBMI" , new int[2] { 0x102b, LREL }},
                {"BNE"  , new int[2] { 0x26, SREL }},
                {"LBNE" , new int[2] { 0x1026, LREL }},
                {"BPL"  , new int[2] { 0x2a, SREL }},
                {"LBPL" , new int[2] { 0x102a, LREL }},
                {"BRA"  , new int[2] { 0x20, SREL }},
                {"LBRA" , new int[2] { 0x16, LREL }},
                {"BRN"  , new int[2] { 0x21, SREL }},
                {"LBRN" , new int[2] { 0x1021, LREL }},
                {"BSR"  , new int[2] { 0x8d, SREL }},
                {"LBSR" , new int[2] { 0x17, LREL }},
                {"BVC"  , new int[2] { 0x28, SREL }},
                {"LBVC" , new int[2] { 0x1028, LREL }},
                {"BVS"  , new int[2] { 0x29, SREL }},
                {"LBVS" , new int[2] { 0x1029, LREL }},
                {"CLRA" , new int[2] { 0x4f, INH }},
                {"CLRB" , new int[2] { 0x5f, INH }},
                {"CLR"  , new int[2] { 0x0f, MEM }},
                {"CMPA" , new int[2] { 0x81, IMM | DIR | IDX | EXT }},
                {"CMPB" , new int[2] { 0xc1, IMM | DIR | IDX | EXT }},
                {"CMPD" , new int[2] { 0x1083, IMM | DIR | IDX | EXT }},
                {"CMPS" , new int[2] { 0x118c, IMM | DIR | IDX | EXT }},
                {"CMPU" , new int[2] { 0x1183, IMM | DIR | IDX | EXT }},
                {"CMPX" , new int[2] { 0x008c, IMM | DIR | IDX | EXT }},
                {"CMPY" , new int[2] { 0x108c, IMM | DIR | IDX | EXT }},
                {"COMA" , new int[2] { 0x43, INH }},
                {"COMB" , new int[2] { 0x53, INH }},
                {"COM"  , new int[2] { 0x03, MEM }},
                {"CWAI" , new int[2] { 0x3C, IMM }},
                {"DAA"  , new int[2] { 0x19, INH }},
                {"DECA" , new int[2] { 0x4A, INH }},
                {"DECB" , new int[2] { 0x5A, INH }},
                {"DEC"  , new int[2] { 0x0A, MEM }},
                {"EORA" , new int[2] { 0x88, IMM | DIR | IDX | EXT }},
                {"EORB" , new int[2] { 0xC8, IMM | DIR | IDX | EXT }},
                {"EXG"  , new int[2] { 0x1E, REG }},
                {"INCA" , new int[2] { 0x4C, INH }},
                {"INCB" , new int[2] { 0x5C, INH }},
                {"INC"  , new int[2] { 0x0C, MEM }},
                {"JMP"  , new int[2] { 0x0E, MEM }},
                {"JSR"  , new int[2] { 0x8d, DIR | IDX | EXT }},
                {"LDA"  , new int[2] { 0x86, IMM | DIR | IDX | EXT }},
                {"LDB"  , new int[2] { 0xc6, IMM | DIR | IDX | EXT }},
                {"LDD"  , new int[2] { 0xCC, IMM | DIR | IDX | EXT }},
                {"LDS"  , new int[2] { 0x10CE, IMM | DIR | IDX | EXT }},
                {"LDU"  , new int[2] { 0xCE, IMM | DIR | IDX | EXT }},
                {"LDX"  , new int[2] { 0x8e, IMM | DIR | IDX | EXT }},
                {"LDY"  , new int[2] { 0x108E, IMM | DIR | IDX | EXT }},
                {"LEAS" , new int[2] { 0x12, IDX }},
                {"LEAU" , new int[2] { 0x13, IDX }},
                {"LEAX" , new int[2] { 0x10, IDX }},
                {"LEAY" , new int[2] { 0x11, IDX }},
                {"LSLA" , new int[2] { 0x48, INH }},
                {"LSLB" , new int[2] { 0x58, INH }},
                {"LSL"  , new int[2] { 0x08, MEM }},
                {"LSRA" , new int[2] { 0x44, INH }},
                {"LSRB" , new int[2] { 0x54, INH }},
                {"LSR"  , new int[2] { 0x04, MEM }},
                {"MUL"  , new int[2] { 0x3d, INH }},
                {"NEGA" , new int[2] { 0x40, INH }},
                {"NEGB" , new int[2] { 0x50, INH }},
                {"NEG"  , new int[2] { 0x00, MEM }},
                {"NOP"  , new int[2] { 0x12, INH }},
                {"ORA"  , new int[2] { 0x8A, IMM | DIR | IDX | EXT }},
                {"ORB"  , new int[2] { 0xCA, IMM | DIR | IDX | EXT }},
                {"ORCC" , new int[2] { 0x1A, IMM }},
                {"PSHS" , new int[2] { 0x34, REG }},
                {"PSHU" , new int[2] { 0x36, REG }},
                {"PULS" , new int[2] { 0x35, REG }},
                {"PULU" , new int[2] { 0x37, REG }},
                {"ROLA" , new int[2] { 0x49, INH }},
                {"ROLB" , new int[2] { 0x59, INH }},
                {"ROL"  , new int[2] { 0x09, MEM }},
                {"RORA" , new int[2] { 0x46, INH }},
                {"RORB" , new int[2] { 0x56, INH }},
                {"ROR"  , new int[2] { 0x06, MEM }},
                {"RTI"  , new int[2] { 0x3b, INH }},
                {"RTS"  , new int[2] { 0x39, INH }},
                {"SBCA" , new int[2] { 0x82, IMM | DIR | IDX | EXT }},
                {"SBCB" , new int[2] { 0xc2, IMM | DIR | IDX | EXT }},
                {"SEX"  , new int[2] { 0x1d, INH }},
                {"STA"  , new int[2] { 0x87, DIR | IDX | EXT }},
                {"STB"  , new int[2] { 0xc7, DIR | IDX | EXT }},
                {"STD"  , new int[2] { 0xcd, DIR | IDX | EXT }},
                {"STS"  , new int[2] { 0x10cF, DIR | IDX | EXT }},
                {"STU"  , new int[2] { 0xCF, DIR | IDX | EXT }},
                {"STX"  , new int[2] { 0x8f, DIR | IDX | EXT }},
                {"STY"  , new int[2] { 0x108F, DIR | IDX | EXT }},
                {"SUBA" , new int[2] { 0x80, IMM | DIR | IDX | EXT }},
                {"SUBB" , new int[2] { 0xc0, IMM | DIR | IDX | EXT }},
                {"SUBD" , new int[2] { 0x83, IMM | DIR | IDX | EXT }},
                {"SWI"  , new int[2] { 0x3F, INH }},
                {"SWI2" , new int[2] { 0x103F, INH }},
                {"SWI3" , new int[2] { 0x113F, INH }},
                {"SYNC" , new int[2] { 0x13, INH }},
                {"TFR"  , new int[2] { 0x1F, REG }},
                {"TSTA" , new int[2] { 0x4d, INH }},
                {"TSTB" , new int[2] { 0x5d, INH }},
                {"TST"  , new int[2] { 0x0d, MEM }}
            };
        /// <summary>未定義命令登録内容</summary>
        Dictionary<string, int[]> Undefined = new Dictionary<string, int[]>() {
                {"ANDCC2", new int[2] { 0x38, IMM }},
                {"ASLCC", new int[2] { 0x18, INH }},
                {"CLCA" , new int[2] { 0x4e, INH }},
                {"CLCB" , new int[2] { 0x5e, INH }},
                {"DCC"  , new int[2] { 0x0B, MEM }},
                {"DCCA" , new int[2] { 0x4B, INH }},
                {"DCCB" , new int[2] { 0x5B, INH }},
                {"FLAG" , new int[2] { 0x87, IMM }},
                {"FLAG2" , new int[2] { 0xc7, IMM }},
                {"FLAG3" , new int[2] { 0x8f, IMM }},
                {"FLAG4" , new int[2] { 0xcf, IMM }},
                {"HCF"  , new int[2] { 0x14, INH }},
                {"HCF2" , new int[2] { 0x15, INH }},
                {"HCF3" , new int[2] { 0xcd, INH }},
                {"LSRA2", new int[2] { 0x45, INH }},
                {"LSRB2", new int[2] { 0x55, INH }},
                {"LSR2" , new int[2] { 0x05, MEM }},
                {"NEGA2", new int[2] { 0x41, INH }},
                {"NEGB2", new int[2] { 0x51, INH }},
                {"NEG2" , new int[2] { 0x01, MEM }},
                {"NGCA" , new int[2] { 0x42, INH }},
                {"NGCB" , new int[2] { 0x52, INH }},
                {"NGC"  , new int[2] { 0x02, MEM }},
                {"NOP2" , new int[2] { 0x1b, INH }},
                {"RST"  , new int[2] { 0x3E, INH }}
            };
        /// <summary>6309命令登録内容</summary>
        Dictionary<string, int[]> Code6309 = new Dictionary<string, int[]>() {
                {"ADCD" , new int[2] { 0x1089, IMM | DIR | IDX | EXT }},
                {"ADCR" , new int[2] { 0x1031, REG }},
                {"ADDE" , new int[2] { 0x118B, IMM | DIR | IDX | EXT }},
                {"ADDF" , new int[2] { 0x11CB, IMM | DIR | IDX | EXT }},
                {"ADDW" , new int[2] { 0x108B, IMM | DIR | IDX | EXT }},
                {"AIM" , new int[2] { 0x02, IM63 }},
                {"ANDD" , new int[2] { 0x1084, IMM | DIR | IDX | EXT }},
                {"ANDR" , new int[2] { 0x1034, REG }},
                {"ASLD" , new int[2] { 0x1048, INH }},
                {"ASRD" , new int[2] { 0x1047, INH }},
                {"BAND" , new int[2] { 0x1130, DIR63 }},
                {"BEOR" , new int[2] { 0x1134, DIR63 }},
                {"BIAND" , new int[2] { 0x1131, DIR63 }},
                {"BIEOR" , new int[2] { 0x1135, DIR63 }},
                {"BIOR" , new int[2] { 0x1133, DIR63 }},
                {"BITD" , new int[2] { 0x1085, IMM | DIR | IDX | EXT }},
                {"BITMD" , new int[2] { 0x113C, IMM }},
                {"BOR" , new int[2] { 0x1132, DIR63 }},
                {"CLRE" , new int[2] { 0x114F, INH }},
                {"CLRF" , new int[2] { 0x115F, INH }},
                {"CLRD" , new int[2] { 0x104F, INH }},
                {"CLRW" , new int[2] { 0x105F, INH }},
                {"CMPE" , new int[2] { 0x1181, IMM | DIR | IDX | EXT }},
                {"CMPF" , new int[2] { 0x11C1, IMM | DIR | IDX | EXT }},
                {"CMPW" , new int[2] { 0x1081, IMM | DIR | IDX | EXT }},
                {"CMPR" , new int[2] { 0x1037, REG }},
                {"COME" , new int[2] { 0x1143, INH }},
                {"COMF" , new int[2] { 0x1153, INH }},
                {"COMD" , new int[2] { 0x1043, INH }},
                {"COMW" , new int[2] { 0x1053, INH }},
                {"DECE" , new int[2] { 0x114A, INH }},
                {"DECF" , new int[2] { 0x115A, INH }},
                {"DECD" , new int[2] { 0x104A, INH }},
                {"DECW" , new int[2] { 0x105A, INH }},
                {"DIVD" , new int[2] { 0x118D, IMM | DIR | IDX | EXT }},
                {"DIVQ" , new int[2] { 0x118E, IMM | DIR | IDX | EXT }},
                {"EIM" , new int[2] { 0x05, IM63 }},
                {"EORD" , new int[2] { 0x1088, IMM | DIR | IDX | EXT }},
                {"EORR" , new int[2] { 0x1036, REG }},
                {"INCE" , new int[2] { 0x114C, INH }},
                {"INCF" , new int[2] { 0x115C, INH }},
                {"INCD" , new int[2] { 0x104C, INH }},
                {"INCW" , new int[2] { 0x105C, INH }},
                {"LDBT" , new int[2] { 0x1136, DIR63 }},
                {"LDE" , new int[2] { 0x1186, IMM | DIR | IDX | EXT }},
                {"LDF" , new int[2] { 0x11C6, IMM | DIR | IDX | EXT }},
                {"LDW" , new int[2] { 0x1086, IMM | DIR | IDX | EXT }},
                {"LDQ" , new int[2] { 0x10CC, IMM | DIR | IDX | EXT }},
                {"LDMD" , new int[2] { 0x113D, IMM }},
                {"LSRD" , new int[2] { 0x1044, INH }},
                {"LSRW" , new int[2] { 0x1054, INH }},
                {"MULD" , new int[2] { 0x118F, IMM | DIR | IDX | EXT }},
                {"NEGD" , new int[2] { 0x1040, INH }},
                {"OIM" , new int[2] { 0x01, IM63 }},
                {"ORD" , new int[2] { 0x108a, IMM | DIR | IDX | EXT }},
                {"ORR" , new int[2] { 0x1035, REG }},
                {"PSHSW" , new int[2] { 0x1038, INH }},
                {"PSHUW" , new int[2] { 0x103a, INH }},
                {"PULSW" , new int[2] { 0x1039, INH }},
                {"PULUW" , new int[2] { 0x103b, INH }},
                {"ROLD" , new int[2] { 0x1049, INH }},
                {"ROLW" , new int[2] { 0x1059, INH }},
                {"RORD" , new int[2] { 0x1046, INH }},
                {"RORW" , new int[2] { 0x1056, INH }},
                {"SBCD" , new int[2] { 0x1082, IMM | DIR | IDX | EXT }},
                {"SBCR" , new int[2] { 0x1033, REG }},
                {"SEXW" , new int[2] { 0x14, INH }},
                {"STBT" , new int[2] { 0x1137, DIR63 }},
                {"STE" , new int[2] { 0x1187, DIR | IDX | EXT }},
                {"STF" , new int[2] { 0x11C7, DIR | IDX | EXT }},
                {"STW" , new int[2] { 0x1087, DIR | IDX | EXT }},
                {"STQ" , new int[2] { 0x10CD, DIR | IDX | EXT }},
                {"SUBE" , new int[2] { 0x1180, IMM | DIR | IDX | EXT }},
                {"SUBF" , new int[2] { 0x11C0, IMM | DIR | IDX | EXT }},
                {"SUBW" , new int[2] { 0x1080, IMM | DIR | IDX | EXT }},
                {"SUBR" , new int[2] { 0x1032, REG }},
                {"TFM" , new int[2] { 0x00, REG }},
                {"TIM" , new int[2] { 0x0B, IM63 }},
                {"TSTE" , new int[2] {  0x114D, INH }},
                {"TSTF" , new int[2] {  0x115D, INH }},
                {"TSTD" , new int[2] {  0x104D, INH }},
                {"TSTW" , new int[2] { 0x105D, INH }},
                {"TSTMD" , new int[2] { 0x113C, IMM }}
            };
        #endregion
        #region *** コンストラクタ ***
        /// <summary>
        /// MC6809アセンブラライブラリ
        /// </summary>
        public Asm09Lib()
        {
            // Plain MC6809: no OS-9 directives and no 6309 opcodes.
            IsOS9 = false;
            Is6309 = false;
        }
        /// <summary>
        /// MC6809アセンブラライブラリ
        /// </summary>
        /// <param name="isos9">OS9モードのとき真</param>
        public Asm09Lib(bool isos9)
        {
            IsOS9 = isos9;
            Is6309 = false;
        }
        /// <summary>
        /// MC6809アセンブラライブラリ
        /// </summary>
        /// <param name="isos9">OS9モードのとき真</param>
        /// <param name="is6309">6309対応のとき真</param>
        public Asm09Lib(bool isos9, bool is6309)
        {
            IsOS9 = isos9;
            Is6309 = is6309;
        }
        #endregion

        /// <summary>
        /// アセンブラ実行
        /// </summary>
        /// <param name="fname">ファイル名</param>
        /// <param name="source">ソースファイル内容</param>
        /// <returns>0: 正常終了, -1: 警告あり, -2: エラー終了</returns>
        public override int Execute(string fname, string[] source)
        {
            // The source file's directory is appended to LibPath once, so LIB/USE files next to
            // the source are found; whole ';'-separated entries are compared, ignoring case.
            if (!"".Equals(fname))
            {
                var path = Path.GetDirectoryName(fname);
                if (!LibPath.ToUpper().Split(';').Any(s => s.Trim().Equals(path.ToUpper()))) LibPath += ";" + path;
            }

            // Fresh tables on every run, so labels and macros from a previous Execute are not
            // reused. NLabelTable is created here because LexAnalysis reads it.
            MacroTable = new TABLE<string, List<AsmText>>(IsCase);
            MacroParam = new TABLE<string, List<string>>(IsCase);
            LabelTable = new TABLE<string, int>(IsCase);
            NLabelTable = new Dictionary<int, int>();
            StartAddr = EntryAddr = EndAddr = 0;
            AsmText.Counter = 0;

            // Each line becomes an AsmText carrying the file name and its zero-based line index.
            AsmText[] SourceText = GetAsmText(fname, source);
            SourceName = fname;
            // Must run before GetProcList, whose reference scan checks names against Mnemonic.
            SetMnemonic();
            GetProcList(SourceText);
            // Pass1 repeats until label values settle; Pass2 is the single final pass that
            // produces the errors, listing and object.
            Pass1(SourceText);
            Pass2(SourceText);

            // Pass also counts the final pass, so this error appears whenever Pass1 used MaxPass-1
            // or more passes; with MaxPass 255, 254 Pass1 passes plus Pass2 reach 255.
            if (Pass >= MaxPass)
            {
                AddErrorInfo(-1, ERROR, 処理不正, AsmMsg.PassAborted);
            }
            // RCode is derived from the types of the recorded errors.
            return RCode;
        }
        /// <summary>
        /// アセンブルソース行リスト
        /// </summary>
        public override string[] GetIncludedSource(string fname, string path, bool remove, bool kanji)
        {
            // Running Execute on empty source creates the tables that LineAnalysis and LexAnalysis
            // read, without assembling anything.
            Execute(fname, new string[] { });
            return _GetIncludedSource(fname, path, remove, kanji, 0);
        }
        /// GetIncludedSourceの内部関数
        private string[] _GetIncludedSource(string fname, string path, bool remove, bool kanji, int nest)
        {
            // Nesting beyond 255 levels throws, which also ends circular inclusion.
            if ((++nest) > 255) throw new Exception(AsmMsg.NestingOverflowInLib);
            // The name is resolved against the given path and upper-cased; kanji selects Shift JIS
            // for reading.
            fname = FileUtility.GetFilePath(fname, path).ToUpper();
            var SourceText = GetAsmText(fname, FileUtility.ReadText(fname, kanji ? Encode.Encoding.SJIS : Encode.Encoding.Default));
            var resSource = new List<string>();
            for (int i = 0; i < SourceText.Length; i++)
            {
                LineAnalysis(SourceText[i]);
                // INCLUDE is matched by name here even though it is not in the mnemonic table.
                if (IsOpcode("LIB") || IsOpcode("USE") || Opcode.ToUpper().Equals("INCLUDE"))
                {
                    // The included file's lines replace the including line, recursively.
                    var ret = _GetIncludedSource(Operand.ToString(), path, remove, kanji, nest);
                    resSource.AddRange(ret);
                }
                else if (remove)
                {
                    // With remove set, each line is rebuilt from label, opcode and operand joined
                    // by single spaces, and comments are dropped. Text after a no-operand
                    // instruction was stored as Comment and is dropped as well. Lines that end up
                    // empty are omitted.
                    var res = (Label + " " + Opcode + " " + Operand.ToString()).TrimEnd();
                    if (!res.Equals("")) resSource.Add(res);
                }
                else { resSource.Add(SourceText[i].Text); }
            }
            return resSource.ToArray();
        }

        /// <summary>
        /// Returns the upper-cased paths of the file and of every file reachable through LIB, USE
        /// or INCLUDE.
        /// </summary>
        public override HashSet<string> GetFileNames(string fname)
        {
            // Creates the tables LineAnalysis needs.
            Execute(fname, new string[] { });
            var fnames = new HashSet<string>();
            fname = FileUtility.GetFilePath(fname, LibPath).ToUpper();
            GetFileNames(fname, ref fnames);
            return fnames;
        }
        /// GetFileNamesの内部関数
        private void GetFileNames(string fname, ref HashSet<string> fnames)
        {
            try
            {
                // Always read as Shift JIS here.
                var SourceText = GetAsmText(fname, FileUtility.ReadText(fname, Encode.Encoding.SJIS));
                fnames.Add(fname);
                for (int i = 0; i < SourceText.Length; i++)
                {
                    LineAnalysis(SourceText[i]);
                    if (IsOpcode("LIB") || IsOpcode("USE") || Opcode.ToUpper().Equals("INCLUDE"))
                    {
                        var path = FileUtility.GetFilePath(Operand.ToString(), LibPath).ToUpper();
                        if (!fnames.Contains(path)) GetFileNames(path, ref fnames);
                    }
                }
            }
            catch { }
        }

        #region *** アセンブル処理関数 ***
        /// <summary>
        /// Builds ProcList, then removes PROCs nobody references, repeating until a round removes
        /// nothing. Example: if only PROC A calls B and nothing calls A, the first round drops A.
        /// The second round drops B, because references inside dropped PROCs no longer count.
        /// </summary>
        private void GetProcList(AsmText[] source)
        {
            // Without RemoveUnused, ProcList is left as it is.
            if (!RemoveUnused) return;
            try
            {
                var labelList = new HashSet<string>();
                var proc = new Stack<string>();

                ProcList = new HashSet<string>();
                _GetProcList(source, 0);
                int cnt;
                do
                {
                    cnt = ProcList.Count;
                    labelList.Clear();
                    proc.Clear();
                    // An empty bottom entry lets Peek work at top level; a Count above 1 means the
                    // scan is inside a PROC.
                    proc.Push("");
                    _GetLabelList(source, ref labelList, ref proc, 0);
                    foreach (var item in ProcList.ToArray())
                    {
                        if (!labelList.Contains(item))
                        {
                            ProcList.Remove(item);
                            if (EnableCallBack)
                                SendMessage("proc'" + item + "' removed");
                        }
                    }

                } while (ProcList.Count != cnt);
                // Sends an empty message after the list of removals.
                if (EnableCallBack) SendMessage("");
            }
            catch { }
        }

        /// <summary>
        /// Collects the label of every PROC line, following LIB and USE into included files up to
        /// 256 levels deep.
        /// </summary>
        private void _GetProcList(AsmText[] source, int nest)
        {
            if ((++nest) > 256) throw new IOException(AsmMsg.NestingOverflowInLib);
            for (int i = 0; i < source.Length; i++)
            {
                LineAnalysis(source[i]);
                if (!Label.Equals("") && IsOpcode("PROC"))
                {
                    // Names are upper-cased unless IsCase, the same way references are recorded.
                    ProcList.Add(IsCase ? Label : Label.ToUpper());
                    continue;
                }
                if (IsOpcode("LIB") || IsOpcode("USE"))
                {
                    var fname = FileUtility.GetFilePath(Operand.ToString(), LibPath);
                    Encode.Encoding Encode;
                    AsmText[] iSource = GetAsmText(fname, FileUtility.ReadTextEncode(fname, out Encode));
                    _GetProcList(iSource, nest);
                }
            }
        }

        /// <summary>
        /// Records every name the code refers to: opcodes missing from Mnemonic and Label tokens in
        /// operands. Lines inside PROCs already dropped are skipped. A PROC's references to its own
        /// name are ignored, so a recursive PROC does not keep itself alive.
        /// </summary>
        private void _GetLabelList(AsmText[] source, ref HashSet<string> labelList, ref Stack<string> proc, int nest)
        {
            if ((++nest) > 256) throw new IOException(AsmMsg.NestingOverflowInLib);
            for (int i = 0; i < source.Length; i++)
            {
                LineAnalysis(source[i]);
                if (!Label.Equals("") && IsOpcode("PROC"))
                {
                    proc.Push(IsCase ? Label : Label.ToUpper());
                    continue;
                }
                // The empty bottom entry is never popped, so an unmatched ENDP cannot empty the
                // stack.
                if (IsOpcode("ENDP") && proc.Count > 1)
                {
                    proc.Pop();
                    continue;
                }
                // Body of a PROC already removed from ProcList: its references do not count.
                if (proc.Count > 1 && !ProcList.Contains(proc.Peek())) continue;
                // An opcode missing from Mnemonic, such as a macro call, counts as a reference.
                if (!Opcode.Equals("") && !Mnemonic.ContainsKey(Opcode))
                {
                    if (!proc.Peek().Equals(IsCase ? Opcode : Opcode.ToUpper()))
                    {
                        labelList.Add(IsCase ? Opcode : Opcode.ToUpper());
                        continue;
                    }
                }
                // Included files are scanned with the same PROC stack, so a PROC opened before a
                // LIB line still encloses the included lines.
                if (IsOpcode("LIB") || IsOpcode("USE"))
                {
                    var fname = FileUtility.GetFilePath(Operand.ToString(), LibPath);
                    Encode.Encoding Encode;
                    AsmText[] iSource = GetAsmText(fname, FileUtility.ReadTextEncode(fname, out Encode));
                    _GetLabelList(iSource, ref labelList, ref proc, nest);
                    continue;
                }
                // Every Label token in the operand counts as a reference, except one naming the
                // enclosing PROC.
                foreach (Token item in Operand)
                {
                    if (item.Type == Type.Label)
                    {
                        if (!proc.Peek().Equals(IsCase ? item.Text : item.Text.ToUpper()))
                            labelList.Add(IsCase ? item.Text : item.Text.ToUpper());
                    }
                }
            }
        }

        /// <summary>
        /// Merges the directive and standard tables, adding the undocumented and 6309 tables when
        /// IsUndefined and Is6309 are set. Execute calls it on every run, so flag changes take
        /// effect on the next Execute.
        /// </summary>
        private void SetMnemonic()
        {
            Mnemonic = new TABLE<string, int[]>(false);
            foreach (var item in Directives) Mnemonic.Add(item.Key, item.Value);
            foreach (var item in Standard) Mnemonic.Add(item.Key, item.Value);
            if (IsUndefined) foreach (var item in Undefined) Mnemonic.Add(item.Key, item.Value);
            if (Is6309) foreach (var item in Code6309) Mnemonic.Add(item.Key, item.Value);
            // Register names recognized by LexAnalysis; PCR is included so it lexes as a register
            // in PC-relative operands.
            Registers = new LIST<string>(false) { "A", "B", "D", "CC", "DP", "X", "Y", "S", "U", "PC", "PCR" };
            Accms = new LIST<string>(false) { "A", "B", "D" };
            // 6309 adds E, F, W and V as registers; E, F and W also become accumulator offsets.
            if (Is6309)
            {
                Registers.Add("E"); Registers.Add("F"); Registers.Add("W"); Registers.Add("V");
                Accms.Add("E"); Accms.Add("F"); Accms.Add("W");
            }
        }

        /// <summary>
        /// Splits on any of the sep characters. Double-quoted text stays whole with its quotes. The
        /// outer &lt;...&gt; of a bracketed group is removed and its content kept, with nested
        /// brackets counted. Example: a,&lt;b,c&gt;,"x,y" gives a, then b,c, then "x,y". An empty
        /// string gives no items.
        /// </summary>
        private string[] Split(string str, char[] sep, bool trim)
        {
            var items = new string[] { };
            string substr = "";
            int ip = 0;

            if (str.Equals("")) return items;

            while (ip < str.Length)
            {
                if (str[ip].Equals('"'))
                {
                    char ch = str[ip];
                    substr += ch.ToString();
                    while ((++ip) < str.Length && !str[ip].Equals(ch)) substr += str[ip].ToString();
                    substr += ch.ToString();
                    ip++;
                    continue;
                }
                if (str[ip].Equals('<'))
                {
                    // nest goes below zero only at the '>' matching the opening bracket.
                    int nest = 0;
                    while ((++ip) < str.Length)
                    {
                        if (str[ip].Equals('<')) nest++;
                        if (str[ip].Equals('>') && (--nest) < 0) break;
                        substr += str[ip].ToString();
                    }
                    ip++;
                    continue;
                }
                if (sep.Contains(str[ip]))
                {
                    Array.Resize(ref items, items.Length + 1);
                    items[items.Length - 1] = trim ? substr.Trim() : substr;
                    substr = "";
                    ip++;
                    continue;
                }
                substr += str[ip++];
            }
            // A trailing separator yields a final empty item: "a," gives "a" and "".
            if (!substr.Equals("") || sep.Contains(str[str.Length - 1]))
            {
                Array.Resize(ref items, items.Length + 1);
                items[items.Length - 1] = trim ? substr.Trim() : substr;
            }
            return items;
        }

        /// <summary>
        /// Records a diagnostic only in the last pass. Inside IFP1 only file errors pass, and in
        /// skipped IF branches only conditional-assembly errors pass. An identical entry for the
        /// same line is not added twice, which matters because macro and REPT bodies reassemble the
        /// same source line.
        /// </summary>
        private void AddErrorInfo(int lkey, int type, int code, string message)
        {
            if (!IsLastPass || (IsP1 && code != ファイル処理不正)) return;
            if (!IsAssemble && code != 条件命令不正) return;
            foreach (var item in Err)
            {
                if (item.LKey == lkey && item.Type == type && item.Code == code && item.Message == message) return;
            }
            Err.Add(new ErrorInfo(lkey, type, code, message, SFile, SLine));
        }
        /// <summary>
        /// Uses the key of the current line.
        /// </summary>
        private void AddErrorInfo(int type, int code, string message) { AddErrorInfo(LKey, type, code, message); }

        /// <summary>
        /// If Execute has not run yet, an empty run creates the label table; otherwise the labels
        /// of the last run are used. The result keeps all 32 bits.
        /// </summary>
        public override int Calc32(string exp)
        {
            if (LabelTable == null) Execute("", new string[] {});
            return Calc32(LexAnalysis(exp, true), ExtOrDir);
        }

        /// <summary>
        /// Evaluates a whole expression. It returns 0 with an error when tokens are left over or
        /// evaluation throws, for example on division by zero or a malformed number.
        /// </summary>
        private int Calc32(Tokens exp, int mode)
        {
            try
            {
                // Cleared for each evaluation, so callers read it right after Calc.
                IsUndefLabel = false;
                // The mode says how many prefix tokens to skip: one for '#', '<' or '>', one or
                // two for '[' or '>[' in extended indirect, none otherwise.
                switch (mode)
                {
                    case DIR: case EXT: case IMM:
                        exp.Pos = 1;
                        break;
                    case ExtInDir:
                        exp.Pos = exp[0].Text.Equals(">") ? 2 : 1;
                        break;
                    default:
                        exp.Pos = 0;
                        break;
                }
                int i = CalcSub(ref exp);
                // In extended indirect the closing ']' may remain after the expression.
                if (!exp.IsToken(Type.Eof) && !(mode == ExtInDir && exp.Text.Equals("]")))
                {
                    AddErrorInfo(ERROR, 式不正, string.Format(AsmMsg.IncorrectFormula, exp.ToString()));
                    return 0;
                }
                return i;
            }
            catch (Exception ex)
            {
                AddErrorInfo(ERROR, 式不正, ex.Message);
                return 0;
            }
        }
        /// <summary>
        /// Narrows the result to 16 bits signed: $FFFF gives -1 and $12345 gives $2345. Callers
        /// check ranges such as -128..255 on this value.
        /// </summary>
        private int Calc(string exp) { return (short)Calc32(LexAnalysis(exp, true), ExtOrDir); }
        private int Calc(Tokens exp) { return (short)Calc32(exp, ExtOrDir); }
        private int Calc(Tokens exp, int mode) { return (short)Calc32(exp, mode); }
        /// <summary>
        /// Precedence from lowest to highest: |, ^, &amp;, = and &lt;&gt;, comparisons, &lt;&lt;
        /// and &gt;&gt;, + and -, * / %, unary sign, then the primaries in Num. Operators of one
        /// level group from left to right.
        /// </summary>
        private int CalcSub(ref Tokens list) { return LogicalOr(ref list); }
        
        private int LogicalOr(ref Tokens list)
        {
            int i, j;
            i = LogicalXor(ref list);
            while (list.Text.Equals("|"))
            {
                list.MoveNext(); j = LogicalXor(ref list);
                i |= j;
            }
            return i;
        }
        private int LogicalXor(ref Tokens list)
        {
            int i, j;
            i = LogicalAnd(ref list);
            while (list.Text.Equals("^"))
            {
                list.MoveNext(); j = LogicalAnd(ref list);
                i ^= j;
            }
            return i;
        }
        private int LogicalAnd(ref Tokens list)
        {
            int i, j;
            i = Equal(ref list);
            while (list.Text.Equals("&"))
            {
                list.MoveNext(); j = Equal(ref list);
                i &= j;
            }
            return i;
        }
        /// <summary>
        /// Equality yields -1 for true and 0 for false, so results combine with &amp; and |; 3=3
        /// gives -1.
        /// </summary>
        private int Equal(ref Tokens list)
        {
            int i, j;
            i = Comparison(ref list);
            while (true)
            {
                if (list.Text.Equals("="))
                {
                    list.MoveNext(); j = Comparison(ref list);
                    i = i == j ? -1 : 0;
                    continue;
                }
                if (list.Text.Equals("<>"))
                {
                    list.MoveNext(); j = Comparison(ref list);
                    i = i != j ? -1 : 0;
                    continue;
                }
                break;
            }
            return i;
        }
        /// <summary>
        /// Comparisons are signed 32-bit: 2&gt;1 gives -1 and 1&gt;2 gives 0.
        /// </summary>
        private int Comparison(ref Tokens list)
        {
            int i, j;
            i = Shift(ref list);
            while (true)
            {
                if (list.Text.Equals(">"))
                {
                    list.MoveNext(); j = Shift(ref list);
                    i = i > j ? -1 : 0;
                    continue;
                }
                if (list.Text.Equals("<"))
                {
                    list.MoveNext(); j = Shift(ref list);
                    i = i < j ? -1 : 0;
                    continue;
                }
                if (list.Text.Equals(">="))
                {
                    list.MoveNext(); j = Shift(ref list);
                    i = i >= j ? -1 : 0;
                    continue;
                }
                if (list.Text.Equals("<="))
                {
                    list.MoveNext(); j = Shift(ref list);
                    i = i <= j ? -1 : 0;
                    continue;
                }
                break;
            }
            return i;
        }
        /// <summary>
        /// The shift count is the next additive term, so 1&lt;&lt;2+1 is 1&lt;&lt;3 = 8.
        /// </summary>
        private int Shift(ref Tokens list)
        {
            int i, j;
            i = AddSub(ref list);
            while (true)
            {
                if (list.Text.Equals("<<")) { list.MoveNext(); j = AddSub(ref list); i <<= j; continue; }
                if (list.Text.Equals(">>")) { list.MoveNext(); j = AddSub(ref list); i >>= j; continue; }
                break;
            }
            return i;
        }
        private int AddSub(ref Tokens list)
        {
            int i, j;
            i = MulDiv(ref list);
            while (true)
            {
                if (list.Text.Equals("+")) { list.MoveNext(); j = MulDiv(ref list); i += j; continue; }
                if (list.Text.Equals("-")) { list.MoveNext(); j = MulDiv(ref list); i -= j; continue; }
                break;
            }
            return i;
        }
        /// <summary>
        /// * / % bind tighter than + and -, so 2+3*4 gives 14.
        /// </summary>
        private int MulDiv(ref Tokens list)
        {
            int i, j;
            i = Sign(ref list);
            while (true)
            {
                if (list.Text.Equals("*")) { list.MoveNext(); j = Sign(ref list); i *= j; continue; }
                // Integer division truncates toward zero; a zero divisor throws and Calc32 reports
                // it.
                if (list.Text.Equals("/")) { list.MoveNext(); j = Sign(ref list); i /= j; continue; }
                if (list.Text.Equals("%")) { list.MoveNext(); j = Sign(ref list); i %= j; continue; }
                break;
            }
            return i;
        }
        /// <summary>
        /// A unary sign applies to a single primary, so -2*3 is (-2)*3.
        /// </summary>
        private int Sign(ref Tokens list)
        {
            int i;
            switch (list.Text)
            {
                case "+":
                    list.MoveNext();
                    i = Num(ref list);
                    break;
                case "-":
                    list.MoveNext();
                    i = -(Num(ref list));
                    break;
                default:
                    i = Num(ref list);
                    break;
            }
            return i;
        }

        /// <summary>
        /// Reads one primary and then steps past it.
        /// </summary>
        private int Num(ref Tokens list)
        {
            int i = 0;
            switch (list.Type)
            {
                case Type.Value:
                    // The prefix chooses the base: $ hex, % binary, @ octal, none decimal.
                    switch (list.Text[0])
                    {
                        case '$': i = Convert.ToInt32(list.Text.Substring(1), 16); break;
                        case '%': i = Convert.ToInt32(list.Text.Substring(1), 2); break;
                        case '@': i = Convert.ToInt32(list.Text.Substring(1), 8); break;
                        default: i = Convert.ToInt32(list.Text); break;
                    }
                    break;
                case Type.String:
                    try
                    {
                        var str = Encode.Str2Bin(list.InnerText, Encoding);
                        // A single-quoted constant, or any string of one byte, is its last byte.
                        if (list.Text[0].Equals('\'') || str.Length == 1) // キャラクタ
                        { i = str[str.Length - 1]; break; }
                        // A double-quoted string packs its last two bytes high byte first, so a
                        // two-character string gives first*256+second.
                        if (list.Text[0].Equals('"')) // ダブルキャラクタ
                        { i = str[str.Length - 2] * 256 + str[str.Length - 1]; break; }
                    }
                    catch (Exception) { throw new Exception(string.Format(AsmMsg.IncorrectFormula, list.Text)); }
                    break;
                case Type.Other:
                    // '*' is the address where the current line started.
                    if (list.Text.Equals("*")) { i = beforePC; break; }
                    // In OS-9 mode '.' is the data counter at the start of the line.
                    if (list.Text.Equals(".") && IsOS9) { i = beforeDC; break; }
                    // '!' is the bitwise NOT of the following signed primary. It returns at once
                    // because Sign has already moved past that primary.
                    if (list.Text.Equals("!"))
                    { list.MoveNext(); return ~(Sign(ref list)); }
                    // Parentheses evaluate a nested full expression; without ')' an error is
                    // recorded and 0 returned without advancing.
                    if (list.Text.Equals("("))
                    {
                        list.MoveNext(); i = CalcSub(ref list);
                        if (!list.Text.Equals(")"))
                        {
                            AddErrorInfo(ERROR, 式不正, AsmMsg.IncorrectParentheses);
                            return 0;
                        }
                        break;
                    }
                    // Any other symbol goes to the error branch.
                    goto default;
                case Type.Label:
                case Type.Register:
                    // A register name in an expression is looked up as a label, and its token is
                    // retyped as Label.
                    list.Type = Type.Label;
                    i = GetLabelValue(list.Text);
                    break;
                default:
                    AddErrorInfo(ERROR, 式不正, string.Format(AsmMsg.IncorrectFormula, list.Text));
                    break;
            }
            list.MoveNext();
            return i;
        }

        /// <summary>
        /// Looks up a possibly local name. An unknown label gives 0 and sets IsUndefLabel, and in
        /// the last pass also adds an error. With IsOptimize off, a label known from an earlier
        /// pass but not yet defined in this one is flagged too, so operands using it stay long in
        /// every pass.
        /// </summary>
        private int GetLabelValue(string label)
        {
            int val;
            var llabel = GetLocalLabel(label);
            if (!LabelTable.TryGetValue(llabel, out val))
            {
                if (IsLastPass) { AddErrorInfo(ERROR, 式不正, string.Format(AsmMsg.UndefinedLabel, label)); IsUndefLabel = true; return 0; }
                IsUndefLabel = true;
            }
            else { if (Pass > 1 && !DefLabel.Contains(IsCase ? llabel : llabel.ToUpper()) && !IsOptimize) IsUndefLabel = true; }
            return val;
        }

        /// <summary>
        /// Folds one byte into a 24-bit CRC held in three bytes, following 8-bit A/B register steps
        /// through the Accumulator overlay; EMOD starts it at FF FF FF.
        /// </summary>
        private void CalcCRC(byte b, ref byte[] crc)
        {
            byte cr;
            Accumulator a = new Accumulator();
            // cr is the input byte XORed with the top CRC byte; the CRC bytes then move up one
            // place.
            cr = (byte)(b ^ crc[0]);
            crc[0] = crc[1];
            crc[1] = crc[2];
            a.A = 0;
            a.B = cr;
            // Shifting D left by one moves cr's top bit into A, which is then XORed into the
            // middle byte.
            a.D *= 2;
            a.A ^= crc[1];
            crc[1] = a.A;
            crc[2] = a.B;
            a.B = 0;
            a.A = cr;
            // With cr in A and B cleared, dividing D by four shifts cr right by two across both
            // bytes: A gets cr>>2 and B the two bits shifted out, both XORed into the lower CRC
            // bytes.
            a.D /= 4;
            a.A ^= crc[1];
            a.B ^= crc[2];
            crc[1] = a.A;
            crc[2] = a.B;
            // The three XOR-with-shift steps leave in bit 7 of A the XOR of all eight bits of cr,
            // that is, its parity.
            a.A = (byte)(cr * 2);
            a.A ^= cr;
            cr = a.A;
            a.A *= 4;
            a.A ^= cr;
            cr = a.A;
            a.A *= 16;
            a.A ^= cr;
            // For odd parity, 0x80 is XORed into the top byte and 0x21 into the low byte.
            if (a.A >= 0x80) 
            {
                a.A = 0x80;
                a.B = 0x21;
                a.A ^= crc[0];
                crc[0] = a.A;
                a.B ^= crc[2];
                crc[2] = a.B;
            }
        }
        /// <summary>
        /// アドレッシングモードの解析
        /// </summary>
        /// <param name="token">字句解析済みオペランドリスト</param>
        /// <returns>パラメータ情報</returns>
        private Param ParamAnalysis(Tokens token)
        {
            // Turns the right side of a structured condition into 6809 operand text. A register
            // name stays a register and text not starting with '(' or '[' becomes immediate.
            // "(...)" becomes an extended or indexed operand and "[...]" an indirect one.
            Param param = new Param();
            token.Pos = 0;
            string ope = token.ToString().ToUpper();
            
            // An empty right side gets the error type, for which ControlCondition generates no
            // code.
            if (ope.Equals("")) { param.Type = P.Err; return param; }
            if (ope.Equals("A") || ope.Equals("B") || ope.Equals("D") || 
                ope.Equals("X") || ope.Equals("Y") || ope.Equals("U")) { 
                param.Type = P.Reg; param.Operand = ope; return param; 
            }
            // Immediate: "5" becomes "#5"; ControlCondition computes its value separately.
            if (!token.Text.Equals("(") && !token.Text.Equals("[")) { param.Type = P.Imm; param.Operand = "#" + token.ToString(); return param; }

            string kakko = token.Text;
            string str = token.ToString().Substring(1);
            // The closing bracket is removed only when it matches the opening one.
            if (kakko.Equals("(") && str[str.Length - 1].Equals(')') || kakko.Equals("[") && str[str.Length - 1].Equals(']'))
                str = str.Substring(0, str.Length - 1);
            
            ope = str.ToUpper();
            // (X) or (,X) becomes ",X"; [X] becomes "[,X]".
            if (Regex.IsMatch(ope, "^,?[XYUS]$"))
            {
                param.Type = P.Idx;
                str = str.StartsWith(",") ? str : "," + str;
                param.Operand = kakko.Equals("(") ? str : "[" + str + "]"; return param;
            }
            // Pre-decrement forms such as (-X) or (,--Y).
            if (Regex.IsMatch(ope, "^,?(-|--)[XYUS]$"))
            {
                param.Type = P.Idx;
                str = str.StartsWith(",") ? str : "," + str;
                param.Operand = kakko.Equals("(") ? str : "[" + str + "]"; return param;
            }
            // Post-increment forms such as (X+) or (,U++).
            if (Regex.IsMatch(ope, "^,?[XYUS](\\+|\\+\\+)$"))
            {
                param.Type = P.Idx;
                str = str.StartsWith(",") ? str : "," + str;
                param.Operand = kakko.Equals("(") ? str : "[" + str + "]"; return param;
            }
            // Register first: (X+5) becomes "5,X".
            if (Regex.IsMatch(ope, "^(X|Y|U|S|PC|PCR)\\+.+$"))
            {
                param.Type = P.Idx;
                var loc = str.IndexOf('+');
                var left = str.Substring(0, loc);
                var right = str.Substring(loc + 1);
                param.Operand = kakko.Equals("(") ? right + "," + left : "[" + right + "," + left + "]"; return param;
            }
            // Register minus value keeps the sign: (X-2) becomes "-2,X".
            if (Regex.IsMatch(ope, "^(X|Y|U|S|PC|PCR)-.+$"))
            {
                param.Type = P.Idx;
                var loc = str.IndexOf('-');
                var left = str.Substring(0, loc);
                var right = str.Substring(loc);
                param.Operand = kakko.Equals("(") ? right + "," + left : "[" + right + "," + left + "]"; return param;
            }
            // Value first: (5+X) becomes "5,X"; the last '+' splits, so (A+B+X) gives "A+B,X".
            if (Regex.IsMatch(ope, "^.+\\+(X|Y|U|S|PC|PCR)$"))
            {
                param.Type = P.Idx;
                var loc = str.LastIndexOf('+');
                var left = str.Substring(loc + 1);
                var right = str.Substring(0, loc);
                param.Operand = kakko.Equals("(") ? right + "," + left : "[" + right + "," + left + "]"; return param;
            }
            // Already in 6809 form, such as (5,X).
            if (Regex.IsMatch(ope, "^.+,(X|Y|U|S|PC|PCR)$"))
            { 
                param.Type = P.Idx;
                param.Operand = kakko.Equals("(") ? str : "[" + str + "]"; return param;
            }
            // Anything else: (LABEL) is an extended address and [LABEL] stays as indirect text.
            param.Type = kakko.Equals("(") ? P.Ext : P.Idx;
            param.Operand = kakko.Equals("(") ? str : token.ToString();
            return param;
        }
        
        /// <summary>
        /// Tokenizes from the start of text.
        /// </summary>
        private Tokens LexAnalysis(string text, bool operand)
        {
            int i = 0;
            return LexAnalysis(text, ref i, operand);
        }

        /// <summary>
        /// Splits text into tokens from position i and advances i, so LineAnalysis can take the
        /// rest as comment. In operand mode it stops at ';' and, with SeparateOperand, at the first
        /// blank. Several rules read the current Opcode, so LineAnalysis must set it first.
        /// </summary>
        private Tokens LexAnalysis(string text, ref int i, bool operand)
        {
            var res = new Tokens();
            // sep is true at the start and after each comma; FCC-style delimiters are recognized
            // only there.
            bool sep = true;
            while (i < text.Length)
            {
                if (operand)
                {
                    if (SeparateOperand)
                    {
                        if (text[i].Equals(' ') || text[i].Equals('\t')) break;
                    }
                    if (text[i].Equals(';')) break;
                }
                // A run of spaces and tabs becomes one Blank token.
                if ((text[i].Equals(' ') || text[i].Equals('\t')))
                {
                    var blank = text[i++].ToString();
                    while (i < text.Length && (text[i].Equals(' ') || text[i].Equals('\t')))
                        blank += text[i++].ToString();
                    res.Add(blank, Type.Blank);
                    continue;
                }
                // Decimal digits followed by B or F refer to numeric local labels.
                if (char.IsDigit(text[i]))
                {
                    var num = text[i++].ToString();
                    while (i < text.Length && char.IsDigit(text[i]))
                        num += text[i++].ToString();
                    if (i < text.Length)
                    {
                        // nB is the latest definition: after two definitions of 3, NLabelTable[3]
                        // is 1, so 3B becomes "__3.1". Without any definition it stays as label
                        // "3B".
                        if (text[i].ToString().ToUpper().Equals("B"))
                        {
                            if (NLabelTable.ContainsKey(int.Parse(num)))
                                num = "__" + num + "." + NLabelTable[int.Parse(num)];
                            else num += text[i];
                            res.Add(num, Type.Label);
                            sep = false;
                            i++;
                            continue;
                        }
                        // nF is the next definition: with NLabelTable[3] at 1, 3F becomes "__3.2",
                        // and before any definition it is "__3.0".
                        if (text[i].ToString().ToUpper().Equals("F"))
                        {
                            if (NLabelTable.ContainsKey(int.Parse(num)))
                                num = "__" + num + "." + (NLabelTable[int.Parse(num)] + 1);
                            else num = "__" + num + ".0";
                            res.Add(num, Type.Label);
                            sep = false;
                            i++;
                            continue;
                        }
                    }
                    // A plain decimal number keeps its numeric value in the token.
                    res.Add(num, Type.Value, Convert.ToInt32(num));
                    sep = false;
                    continue;
                }
                // '$' begins hex only when a hex digit follows.
                if (text[i].Equals('$') && i + 1 < text.Length && Regex.IsMatch(text[i + 1].ToString(), "[0-9A-Fa-f]"))
                {
                    var num = text[i++].ToString();
                    while (i < text.Length && Regex.IsMatch(text[i].ToString(), "[0-9A-Fa-f]"))
                        num += text[i++].ToString();
                    res.Add(num, Type.Value);
                    sep = false;
                    continue;
                }
                // '@' followed by 0-7 is octal; otherwise '@' starts a local label name below.
                if (text[i].Equals('@') && i + 1 < text.Length && text[i + 1] >= '0' && text[i + 1] <= '7')
                {
                    var num = text[i++].ToString();
                    while (i < text.Length && text[i] >= '0' && text[i] <= '7')
                        num += text[i++].ToString();
                    res.Add(num, Type.Value);
                    sep = false;
                    continue;
                }
                // '%' followed by 0 or 1 is binary; otherwise '%' stays a single symbol, the
                // modulo operator.
                if (text[i].Equals('%') && i + 1 < text.Length && (text[i + 1].Equals('0') || text[i + 1].Equals('1')))
                {
                    var num = text[i++].ToString();
                    while (i < text.Length && (text[i].Equals('0') || text[i].Equals('1')))
                        num += text[i++].ToString();
                    res.Add(num, Type.Value);
                    sep = false;
                    continue;
                }
                // Names start with a letter, '_', '.' or '@' and continue with letters, digits,
                // '_', '.' or '$'.
                if (char.IsLetter(text[i]) || text[i].Equals('_') || text[i].Equals('.') || text[i].Equals('@'))
                {
                    var str = text[i++].ToString();
                    while (i < text.Length)
                    {
                        if (char.IsLetterOrDigit(text[i]) || text[i].Equals('_') || text[i].Equals('.') || text[i].Equals('$')) str += text[i++].ToString();
                        else break;
                    }
                    // A lone _, . or @ is a symbol, so '.' can stand for the data counter.
                    if (str.Equals("_") || str.Equals(".") || str.Equals("@"))
                    {
                        res.Add(str, Type.Other);
                        sep = false;
                        continue;
                    }
                    // Register names are tagged so the listing can color them; Num still looks
                    // them up as labels.
                    res.Add(str, Registers.Contains(str) ? Type.Register : Type.Label);
                    sep = false;
                    continue;
                }

                if (operand)
                {
                    // FCC, FCN and FCS accept any delimiter outside the allowed set at the start
                    // of an item. FCC /AB/ yields a String token with inner text AB, and '<' is
                    // closed by '>'.
                    if (IsOpcode("FCC") || IsOpcode("FCN") || IsOpcode("FCS"))
                    {
                        if (sep && Regex.IsMatch(text[i].ToString(), "[^A-Za-z0-9,.$@%_!\\-&]"))
                        {
                            var ch = text[i].Equals('<') ? '>' : text[i];
                            var str = text[i++].ToString();
                            var sub = "";
                            while (i < text.Length)
                            {
                                char c;
                                str += (c = text[i]).ToString();
                                if (text[i++].Equals(ch)) break;
                                sub += c.ToString();
                            }
                            res.Add(str, Type.String, sub);
                            continue;
                        }
                    }
                    else if (!Mnemonic.ContainsKey(Opcode) || Opcode.Equals("IRP") || Opcode.Equals("IRPC"))
                    {
                        // For macro calls and IRP/IRPC, quoted or <...> text stays one String
                        // token, so commas inside it are not split later.
                        if (i < text.Length && (text[i].Equals('"') || text[i].Equals('\'') || text[i].Equals('<')))
                        {
                            var ch = text[i].Equals('<') ? '>' : text[i];
                            var str = text[i++].ToString();
                            var sub = "";
                            while (i < text.Length)
                            {
                                char c;
                                str += (c = text[i]).ToString();
                                if (text[i++].Equals(ch)) break;
                                sub += c.ToString();
                            }
                            res.Add(str, Type.String, sub);
                            continue;
                        }
                    }
                    else
                    {
                        // For instructions, 'c is a character constant with an optional closing
                        // quote.
                        if (i < text.Length && text[i].Equals('\''))
                        {
                            var str = text[i++].ToString();
                            var sub = "";
                            if (i < text.Length)
                            {
                                str += sub = text[i++].ToString();
                                if (i < text.Length && text[i].Equals('\'')) str += text[i++].ToString();
                            }
                            res.Add(str, Type.String, sub);
                            continue;
                        }
                        // Double-quoted text runs to the next double quote.
                        if (i < text.Length && (text[i].Equals('"')))
                        {
                            var ch = text[i];
                            var str = text[i++].ToString();
                            var sub = "";
                            while (i < text.Length)
                            {
                                char c;
                                str += (c = text[i]).ToString();
                                if (text[i++].Equals(ch)) break;
                                sub += c.ToString();
                            }
                            res.Add(str, Type.String, sub);
                            continue;
                        }
                    }
                }
                // '<' may pair with '>', '=' or '<' to form <>, <= or <<.
                if (text[i].Equals('<'))
                {
                    var str = text[i++].ToString();
                    if (i < text.Length && (text[i].Equals('>') || text[i].Equals('=') || text[i].Equals('<'))) str += text[i++].ToString();
                    res.Add(str, Type.Other);
                    sep = false;
                    continue;
                }
                // '>' may pair with '=' or '>' to form >= or >>.
                if (text[i].Equals('>'))
                {
                    var str = text[i++].ToString();
                    if (i < text.Length && (text[i].Equals('=') || text[i].Equals('>'))) str += text[i++].ToString();
                    res.Add(str, Type.Other);
                    sep = false;
                    continue;
                }
                // A comma sets sep again, so the next item may start a delimited string.
                if (text[i].Equals(',')) { res.Add(text[i++].ToString(), Type.Other); sep = true; continue; }
                res.Add(text[i++].ToString(), Type.Other);
                sep = false;
            }
            return res;
        }
        
        /// <summary>
        /// Splits one source line into Label, Opcode, Operand and Comment and records its file,
        /// line and key; most later steps read these fields.
        /// </summary>
        private void LineAnalysis(AsmText asmText)
        {
            int i = 0;
            string text = asmText.Text;
            Label = Opcode = Comment = "";
            SFile = asmText.FileName;
            SLine = asmText.Line;
            LKey = asmText.SeqNo;
            Operand.Clear();

            // Blank lines and lines starting with '*' are pure comments.
            if (text.Trim().Equals("") || text.StartsWith("*"))
            {
                Comment = text;
                return;
            }

            // The label is everything before the first blank or ';', so a line beginning with a
            // blank has no label.
            while (i < text.Length && !text[i].Equals(' ') && !text[i].Equals('\t') && !text[i].Equals(';'))
                Label += text[i++].ToString();
            while (i < text.Length && (text[i].Equals(' ') || text[i].Equals('\t'))) i++;
            while (i < text.Length && !text[i].Equals(' ') && !text[i].Equals('\t') && !text[i].Equals(';'))
                Opcode += text[i++].ToString();
            while (i < text.Length && (text[i].Equals(' ') || text[i].Equals('\t'))) i++;

            int[] p;
            if (Mnemonic.TryGetValue(Opcode, out p))
            {
                // No-operand instructions and ELSE, ENDIF and PROC take the rest of the line as
                // comment, so text after RTS needs no ';'.
                if (p[1] == INH || IsOpcode("ELSE") || IsOpcode("ENDIF") || IsOpcode("PROC"))
                {
                    Comment = text.Substring(i);
                    return;
                }
            }
            // Blank tokens inside the operand are removed.
            Operand = LexAnalysis(text, ref i, true).Trim();
            while (i < text.Length && (text[i].Equals(' ') || text[i].Equals('\t'))) i++;
            // Whatever follows the operand is the comment.
            Comment = text.Substring(i);
        }
        
        /// <summary>
        /// インデックス解析
        /// </summary>
        /// <param name="operand">オペランドのTokens</param>
        private IndexInfo IndexAnalysis(Tokens operand)
        {
            // Splits an indexed operand into mode, forced size and indirection, plus two token
            // groups: Param1 for the offset or accumulator, Param2 for the base register.
            IndexInfo index = new IndexInfo();
            operand.Pos = 0;

            // '<' forces an 8-bit offset (stored as 0x8) and '>' a 16-bit one (stored as EXT,
            // 0x10).
            if (operand.Text.Equals("<") || operand.Text.Equals(">"))
            {
                index.offset = operand.Text.Equals("<") ? 0x8 : EXT;
                operand.MoveNext();
            }
            // Indirect only when the operand also ends with ']'.
            if (operand.Text.Equals("[") && operand[operand.Count() - 1].Text.Equals("]"))
            {
                index.Indirect = true; operand.MoveNext();
            }
            // A leading comma means zero offset, possibly with auto increment or decrement; ,--X
            // is AutoDec2 and ,X+ is AutoInc.
            if (operand.Text.Equals(","))
            {
                index.Mode = IndexMode.ZeroOffset;
                operand.MoveNext();
                while (!operand.IsToken(Type.Eof) && !(index.Indirect && operand.Text.Equals("]")))
                {
                    if (operand.Text.Equals("-"))
                    {
                        index.Mode = IndexMode.AutoDec;
                        operand.MoveNext();
                        if (operand.Text.Equals("-")) 
                        {
                            index.Mode = IndexMode.AutoDec2;
                            operand.MoveNext();
                        }
                        continue;
                    }
                    if (operand.Text.Equals("+"))
                    {
                        index.Mode = IndexMode.AutoInc;
                        operand.MoveNext();
                        if (operand.Text.Equals("+"))
                        {
                            index.Mode = IndexMode.AutoInc2;
                            operand.MoveNext();
                        }
                        continue;
                    }
                    // The remaining tokens name the register.
                    index.Param2.Add(operand.Current());
                    operand.MoveNext();
                }
                return index;
            }
            // A,X style: an accumulator name directly followed by a comma.
            if (Accms.Contains(operand.Text.ToUpper()) && operand.NextToken().Text.Equals(","))
            {
                index.Mode = IndexMode.AccumuOffset;
                index.Param1.Add(operand.Current());
                operand.MoveNext();
                operand.MoveNext();
                while (!operand.IsToken(Type.Eof) && !(index.Indirect && operand.Text.Equals("]")))
                {
                    index.Param2.Add(operand.Current());
                    operand.MoveNext();
                }
                return index;
            }
            // Otherwise a constant offset: tokens before the comma form the offset, tokens after
            // it the register.
            index.Mode = IndexMode.ConstantOffset;
            while (!operand.IsToken(Type.Eof) && !operand.Text.Equals(","))
            {
                index.Param1.Add(operand.Current());
                operand.MoveNext();
            }
            // Steps past the comma.
            operand.MoveNext();
            while (!operand.IsToken(Type.Eof) && !(index.Indirect && operand.Text.Equals("]")))
            {
                index.Param2.Add(operand.Current());
                operand.MoveNext();
            }
            // PC or PCR as base gives the program-counter-relative mode.
            if (index.Param2.ToString().ToUpper().Equals("PC") || index.Param2.ToString().ToUpper().Equals("PCR"))
                index.Mode = IndexMode.PCR;
            return index;
        }
        
        /// <summary>
        /// アドレッシングモードの解析
        /// </summary>
        /// <param name="operand">字句解析済みオペランドリスト</param>
        /// <returns>アドレッシングコード</returns>
        private int GetAddressing(Tokens operand)
        {
            // Classifies by shape only, and an empty operand is inherent.
            if (operand.Count() == 0) return INH;
            // Any comma means indexed, including the indirect form [n,X].
            if (operand.Contains(",")) return IDX;

            // A leading '<' forces direct.
            if (operand[0].Text.Equals("<")) return DIR;
            // A leading '>' forces extended, or extended indirect when brackets follow.
            if (operand[0].Text.Equals(">"))
            {
                if (operand[1].Text.Equals("[") && operand[operand.Count()-1].Text.Equals("]")) return ExtInDir;
                return EXT;
            }
            if (operand[0].Text.Equals("#")) return IMM;
            // A bracket pair without a comma is extended indirect.
            if (operand[0].Text.Equals("[") && operand[operand.Count()-1].Text.Equals("]")) return ExtInDir;

            // Anything else is chosen later from the value, as direct or extended.
            return ExtOrDir;
        }
        
        private string GetLabelName(string label)
        {
            label = IsCase ? label : label.ToUpper();
            if (label.StartsWith("@") && procstack.Count > 0)
                label = label + "," + procstack.Peek().ToString();
            return label;
        }

        private string GetLocalLabel(string label)
        {
            label = IsCase ? label : label.ToUpper();
            if (!label.StartsWith("@")) return label;
            // Stack.ToArray lists the top of the stack first.
            foreach (var item in procstack.ToArray())
            {
                if (LabelTable.ContainsKey(label + "," + item.ToString()))
                    return label + "," + item.ToString();
            }
            return label;
        }

        /// <summary>
        /// PROC処理
        /// </summary>
        /// <param name="asmText">アセンブル対象ソース</param>
        /// <param name="line">処理対象行位置</param>
        /// <returns>処理を行ったとき真</returns>
        private bool PROC(AsmText[] asmText, ref int line)
        {
            // Handles PROC lines in assembled code only; DefineLabel has already given the PROC
            // label the current PC.
            if (!IsAssemble || !IsOpcode("PROC")) return false;

            var nCntProc = 0;
            // Only with RemoveUnused is an unused labelled PROC skipped; ProcList is not built
            // (null, or left from an earlier run) when RemoveUnused is off.
            if (RemoveUnused && !Label.Equals("") && !ProcList.Contains(GetLocalLabel(Label)))
            {
                // Skips the body up to its matching ENDP, counting nested PROCs, without
                // assembling it; the caller's loop then steps past the ENDP.
                line++;
                while (line < asmText.Length)
                {
                    LineAnalysis(asmText[line]);
                    if (IsOpcode("PROC")) nCntProc++;
                    SLine++;
                    if (IsOpcode("ENDP"))
                    {
                        if (nCntProc-- <= 0) break;
                    }
                    line++;
                }
                return true;
            }
            // Collects the body through the matching ENDP. The ENDP stays in the body, so it and
            // any label on it are processed inside the new scope.
            var src = new List<AsmText>();
            // The PROC line is listed before its body.
            if (IsLastPass) WriteAsmList(new Dictionary<int, byte>(), beforePC, false);
            nCntProc = 0;
            line++;
            while (line < asmText.Length)
            {
                LineAnalysis(asmText[line]);
                if (IsOpcode("PROC")) nCntProc++;
                src.Add(asmText[line]);
                if (IsOpcode("ENDP"))
                {
                    if (nCntProc-- <= 0) break;
                }
                line++;
            }
            var ifcount = ifstack.Count();
            // A new instance number scopes the '@' labels of the body. CntProc restarts every
            // pass, so the same PROC gets the same number in each pass and its qualified keys keep
            // matching.
            procstack.Push(CntProc++);
            _Pass(src.ToArray());
            procstack.Pop();
            // IF blocks left open inside the body are discarded, and IsAssemble is restored from
            // the enclosing block.
            if (ifcount < ifstack.Count())
            {
                do { ifstack.Pop(); } while (ifcount < ifstack.Count());
                if (ifstack.Count == 0 || ifstack.Peek().IsAssemble) IsAssemble = true; else IsAssemble = false;
            }
            return true;
        }
        /// <summary>
        /// マクロ展開処理
        /// </summary>
        /// <param name="asmText">アセンブル対象ソース</param>
        /// <param name="line">処理対象行位置</param>
        /// <returns>処理を行ったとき真</returns>
        private bool ExpandMacro(AsmText[] asmText, ref int line)
        {
            // Handles MACRO definitions, REPT, IRP, IRPC and calls of defined macros; returns
            // false for other lines.
            if (!IsAssemble) return false;
            // An ENDM reached here closes one macro repetition.
            if (IsOpcode("ENDM")) return ENDM();

            var src = new List<AsmText>();
            var ptable = new TABLE<string, string>[] { };
            var label = Label;
            var opcode = Opcode.ToUpper();
            int cnt = 0, nest = 0;
            // GetMacroParam returns false for ordinary opcodes; otherwise it gives the repetition
            // count and one parameter table per repetition.
            if (!GetMacroParam(out cnt, ref ptable)) return false;
            // The opening line is listed with the macro marker.
            if (IsLastPass) WriteAsmList(new Dictionary<int, byte>(), beforePC, true);
            // Not a stored macro name, so this is MACRO, REPT, IRP or IRPC. The body is read from
            // the following lines up to the matching ENDM, counting nested openers.
            if (!MacroTable.ContainsKey(Opcode))
            {
                line++;
                while (line < asmText.Length)
                {
                    LineAnalysis(asmText[line]);
                    if (IsOpcode("MACRO") || IsOpcode("REPT") || IsOpcode("IRP") || IsOpcode("IRPC")) nest++;
                    src.Add(asmText[line]);
                    // Body lines are listed as they are read, before any expansion.
                    if (IsLastPass) WriteAsmList(new Dictionary<int, byte>(), beforePC, true);
                    if (IsOpcode("ENDM"))
                    {
                        if (nest-- <= 0) break;
                    }
                    line++;
                }
                // A definition stores the body under the label, replacing one of the same name,
                // and assembles nothing.
                if (opcode.Equals("MACRO"))
                {
                    if (MacroTable.ContainsKey(label)) MacroTable[label] = src; else MacroTable.Add(label, src);
                    return true;
                }
            }
            else src = MacroTable[Opcode];
            if (opcode.Equals("MACRO")) return true;

            // Each repetition pushes its table, reassembles the body and pops the table.
            for (int i = 0; i < cnt; i++)
            {
                int ifcount = ifstack.Count();
                // More than 255 repetitions open at the same time are treated as runaway nesting.
                if (CntMacro++ > 255) {
                    AddErrorInfo(ERROR, マクロ不正, AsmMsg.NestingOverflowMacro);
                    return false;
                }
                paramstack.Push(ptable[i]);
                _Pass(src.ToArray());
                paramstack.Pop();
                // IF blocks left open by the body are discarded.
                if (ifcount < ifstack.Count())
                {
                    do { ifstack.Pop(); } while (ifcount < ifstack.Count());
                    if (ifstack.Count == 0 || ifstack.Peek().IsAssemble) IsAssemble = true; else IsAssemble = false;
                }
                // Opcode holds the last line the body processed, so EXITM or END there stops the
                // remaining repetitions.
                if (IsOpcode("EXITM") || IsOpcode("END")) break;
            }
            return true;
        }
        
        /// <summary>
        /// Builds parameter tables for a macro call, REPT, IRP or IRPC and checks MACRO headers;
        /// returns false for any other opcode.
        /// </summary>
        private bool GetMacroParam(out int cnt, ref TABLE<string, string>[] ptable)
        {
            // Arguments are split on commas, with quotes kept and <...> brackets removed.
            var param = Split(Operand.ToString(), new char[] { ',' }, true);
            cnt = 0;

            // Macro call: one repetition whose table maps each formal name to the argument in the
            // same position.
            if (MacroTable.ContainsKey(Opcode))
            {
                cnt = 1;
                Array.Resize(ref ptable, cnt);
                ptable[0] = new TABLE<string, string>(IsCase);
                // A count mismatch is only a warning: missing arguments become empty text and
                // extra ones are ignored.
                if (MacroParam[Opcode].Count() != param.Length)
                    AddErrorInfo(WARNING, マクロ不正, AsmMsg.MacroParamUnmatch);
                for (int i = 0; i < MacroParam[Opcode].Count(); i++)
                {
                    var str = i < param.Length ? param[i] : "";
                    // An argument %expr is replaced by its decimal value, so %2*8 becomes 16.
                    if (str.StartsWith("%") && str.Length > 1)
                    {
                        var val = Calc(str.Substring(1));
                        str = val.ToString();
                    }
                    if (ptable[0].ContainsKey(MacroParam[Opcode][i])) ptable[0][MacroParam[Opcode][i]] = str;
                    else ptable[0].Add(MacroParam[Opcode][i], str);
                }
                return true;
            }

            switch (Opcode.ToUpper())
            {
                // REPT n gives n empty tables.
                case "REPT":
                    cnt = Calc(Operand.ToString());
                    // Calc is 16-bit signed, so REPT $FFFF first gives -1, which is turned back
                    // into 65535.
                    if (cnt < 0) cnt = 65536 + cnt;
                    Array.Resize(ref ptable, cnt);
                    for (int i = 0; i < cnt; i++) ptable[i] = new TABLE<string, string>(IsCase);
                    break;
                // IRPC name,text repeats once per character, binding name to that character; IRPC
                // C,XYZ gives three repetitions.
                case "IRPC":
                    if (param.Length == 2)
                    {
                        CheckMacroName(param[0]);
                        cnt = param[1].Length;
                        Array.Resize(ref ptable, cnt);
                        for (int i = 0; i < cnt; i++)
                        {
                            ptable[i] = new TABLE<string, string>(IsCase);
                            ptable[i].Add(param[0], param[1][i].ToString());
                        }
                    }
                    else
                    {
                        AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand));
                        cnt = 0;
                    }
                    break;
                // For IRP name,<a,b,c> the first split already removed the brackets, so the list
                // is split again, untrimmed, into one repetition per item.
                case "IRP":
                    if (param.Length == 2)
                    {
                        CheckMacroName(param[0]);
                        var arg = Split(param[1], new char[] { ',' }, false);
                        cnt = arg.Length;
                        Array.Resize(ref ptable, cnt);
                        for (int i = 0; i < cnt; i++)
                        {
                            ptable[i] = new TABLE<string, string>(IsCase);
                            ptable[i].Add(param[0], arg[i]);
                        }
                    }
                    else
                    {
                        AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand));
                        cnt = 0;
                    }
                    break;
                // MACRO needs a label as its name. Parameter names are checked and duplicates
                // warned about, but the full list, including empty entries, is stored.
                case "MACRO":
                    if (Label.Equals(""))
                    {
                        AddErrorInfo(ERROR, マクロ不正, string.Format(AsmMsg.InvalidMacroName, Label));
                        break;
                    }
                    CheckMacroName(Label);
                    var plist = new List<string>();
                    foreach (var p in param)
                    {
                        if (p.Equals("")) continue;
                        CheckMacroName(p);
                        var pn = IsCase ? p : p.ToUpper();
                        if (plist.Contains(pn)) AddErrorInfo(WARNING, マクロ不正, string.Format(AsmMsg.MultiplyDefinedParameter, p));
                        else plist.Add(pn);
                    }
                    if (MacroParam.ContainsKey(Label)) MacroParam[Label] = param.ToList();
                    else MacroParam.Add(Label, param.ToList());
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Closes one macro repetition; an ENDM with no repetition open is an error, and the
        /// counter is kept at zero.
        /// </summary>
        private bool ENDM()
        {
            if (--CntMacro < 0)
            {
                AddErrorInfo(ERROR, マクロ不正, AsmMsg.EndmWithoutMacro);
                CntMacro = 0;
                return false;
            }
            // With a label, false is returned so the line goes on through _Pass and gets listed.
            if (!Label.Equals("")) return false;
            return true;
        }
        /// <summary>
        /// LOCAL命令処理
        /// </summary>
        private void LOCAL()
        {
            // Only valid inside a macro body.
            if (paramstack.Count == 0)
            {
                AddErrorInfo(ERROR, マクロ不正, AsmMsg.LocalOutsideMacro);
                return;
            }
            // Each name maps to "__" plus a four-digit running number in the current repetition's
            // table, so every expansion gets different labels; the first in a pass is "__0001". A
            // name already in the table is warned about but still uses up a number.
            foreach (var lbl in Split(Operand.ToString(), new char[] { ',' }, true))
            {
                if (paramstack.Peek().ContainsKey(lbl))
                {
                    AddErrorInfo(WARNING, マクロ不正, string.Format(AsmMsg.MultiplyDefinedParameter, lbl));
                    CntLocal++;
                }
                else paramstack.Peek().Add(lbl, "__" + (++CntLocal).ToString("D4"));
            }
        }
        /// <summary>
        /// マクロパラメータ置換
        /// </summary>
        private string ConvertParam(string text)
        {
            // Substitutes macro parameters that touch an '&' and drops those '&' tokens: with N
            // bound to 3, LBL&N becomes LBL3. A parameter not next to '&' is left as written.
            var tokens = LexAnalysis(text, false);
            for (int i = 0; i < tokens.Count(); i++)
            {
                string param;
                if (TryGetMacroParam(tokens[i].Text, out param))
                {
                    if ((i != 0 && tokens[i - 1].Text.Equals("&")) || (i < tokens.Count() - 1 && tokens[i + 1].Text.Equals("&")))
                    {
                        tokens[i].Text = param;
                        if (i > 0 && tokens[i - 1].Text.Equals("&")) tokens[i - 1].Type = Type.Prifix;
                        if (i < tokens.Count() - 1 && tokens[i + 1].Text.Equals("&")) tokens[i + 1].Type = Type.Prifix;
                    }
                }
            }
            // Rebuilds the text from all tokens except the marked '&' ones.
            var str = new StringBuilder(); foreach (Token item in tokens) if (item.Type != Type.Prifix) str.Append(item.Text);
            return str.ToString().Trim();
        }

        /// <summary>
        /// Searches every active parameter table, so names from enclosing expansions can also be
        /// used. Stack.ToArray puts the innermost table first, so its names win when shadowed.
        /// </summary>
        private bool TryGetMacroParam(string text, out string param)
        {
            param = "";
            if (paramstack.Count <= 0) return false;
            var list = paramstack.ToArray();
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i].ContainsKey(text))
                {
                    param = list[i][text];
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region *** アドレッシング関数 ***
        /// <summary>
        /// 6809バイナリ生成
        /// </summary>
        private Dictionary<int, byte> BinaryGenerate6809(int[] p)
        {
            // Encodes an instruction from its table entry. Fixed-mode groups go straight to their
            // encoder; the rest take their mode from the operand shape. The base opcode is the
            // immediate form, and direct, indexed and extended add 0x10, 0x20 and 0x30: LDA (0x86)
            // gives 0x96, 0xA6 and 0xB6.
            var obj = new Dictionary<int, byte>();
            if (p[1] == INH) { OutputCode(ref obj, p[0]); return obj; }
            if (p[1] == MEM) { obj = AddrMEM(p[0]); return obj; }
            if (p[1] == SREL) { obj = ShortBranch(p[0]); return obj; }
            if (p[1] == LREL) { obj = LongBranch(p[0]); return obj; }
            if (p[1] == REG) { obj = AddrREG(p[0]); return obj; }
            if (p[1] == DIR63) { obj = AddrDIR63(p[0]); return obj; }
            // IM63 is tested as a bit, while the other groups compare exactly.
            if ((p[1] & IM63) != 0) { obj = AddrIM63(p[0]); return obj; }
            
            int addressing = GetAddressing(Operand);
            // The operand's mode must be one the instruction allows.
            if (!IsAddr(addressing, p[1]))
            {
                AddErrorInfo(ERROR, アドレッシング不正, string.Format(AsmMsg.IllegalAddressingMode, Operand.ToString()));
                return obj;
            }
            switch (addressing)
            {
                case IMM: obj = AddrIMM(p); break;
                case DIR: obj = AddrDIR(p); break;
                case IDX: obj = AddrIDX(p); break;
                case EXT: obj = AddrEXT(p); break;
                case ExtInDir: obj = AddrExtInDir(p); break;
                case ExtOrDir: obj = AddrExtOrDir(p); break;
            }
            return obj;
        }

        /// <summary>
        /// ExtOrDir is checked as direct and ExtInDir as indexed, because extended indirect is
        /// encoded through an indexed post byte.
        /// </summary>
        private bool IsAddr(int amode, int aptn)
        {
            amode  = amode == ExtOrDir ? DIR : amode == ExtInDir ? IDX : amode;
            return (aptn & amode) != 0;
        }
        
        /// <summary>
        /// 3bit Data, DP offset, 3bit Address
        /// </summary>
        private Dictionary<int, byte> AddrDIR63(int code)
        {
            // Operand register,bit,bit,address; Divide(3) splits at the first three commas.
            var obj = new Dictionary<int, byte>();
            Tokens[] list = Operand.Divide(3);
            if (list.Length != 4)
            {
                AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
                return obj;
            }

            var reg = list[0].ToString().ToUpper();
            var databit = Calc(list[1]);
            var regbit = Calc(list[2]);
            var mode = GetAddressing(list[3]);
            
            int op = 0;
            // Register field: CC 0x00, A 0x40, B 0x80.
            switch (reg)
            {
                case "CC": op = 0; break;
                case "A": op = 0x40; break;
                case "B": op = 0x80; break;
                default: AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IncorrectRegister, list[0].ToString())); break;
            }
            if (databit < 0 || databit > 7) AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IncorrectBit, list[1].ToString()));
            if (regbit < 0 || regbit > 7) AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IncorrectBit, list[2].ToString()));
            OutputCode(ref obj, code);
            // Post byte = register + first bit*8 + second bit: BAND A,3,5,$40 with DP 0 gives 11
            // 30 5D 40.
            Output1Byte(ref obj, op + databit * 8 + regbit);
            // Only a direct-page address is accepted; a page other than DP is a warning.
            if (mode == DIR || mode == ExtOrDir)
            {
                op = Calc(list[3], mode);
                if ((UInt16)op / 256 != (UInt16)DP) AddErrorInfo(WARNING, 値不正, string.Format(AsmMsg.NotMatchDP, ((UInt16)DP).ToString("X2")));
            }
            else AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalAddressingMode, list[3].ToString()));
            Output1Byte(ref obj, op);

            return obj;
        }
        
        /// <summary>
        /// Memory-immediate instructions '#value,address'. The base opcode is the direct form;
        /// indexed adds 0x60 and extended 0x70, and the immediate byte comes right after the
        /// opcode.
        /// </summary>
        private Dictionary<int, byte> AddrIM63(int code)
        {
            var obj = new Dictionary<int, byte>();
            // Divide(1) splits at the first comma only, so an indexed address like 5,X stays
            // whole.
            Tokens[] list = Operand.Divide(1);
            if (list.Length != 2)
            {
                AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
                return obj;
            }

            var dmode = GetAddressing(list[0]);
            var mode = GetAddressing(list[1]);
            if (dmode != IMM || !IsAddr(mode, DIR | IDX | EXT))
            {
                AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
                return obj;
            }
            switch (mode)
            {
                case DIR:
                    OutputCode(ref obj, code);
                    Output1Byte(ref obj, Calc(list[0], IMM));
                    var dir = Calc(list[1], mode);
                    if ((UInt16)dir / 256 != (UInt16)DP) AddErrorInfo(WARNING, 値不正, string.Format(AsmMsg.NotMatchDP, ((UInt16)DP).ToString("X2")));
                    Output1Byte(ref obj, dir);
                    break;
                case IDX:
                    OutputCode(ref obj, code + 0x60);
                    Output1Byte(ref obj, Calc(list[0], IMM));
                    OutputPostBytes(ref obj, list[1]);
                    break;
                // Extended indirect uses the indexed opcode with post byte 0x9F and a 16-bit
                // address.
                case ExtInDir:
                    OutputCode(ref obj, code + 0x60);
                    Output1Byte(ref obj, Calc(list[0], IMM));
                    var eInD = Calc(list[1], mode);
                    Output1Byte(ref obj, 0x9f);
                    Output2Bytes(ref obj, eInD);
                    break;
                case EXT:
                    OutputCode(ref obj, code + 0x70);
                    Output1Byte(ref obj, Calc(list[0], IMM));
                    var ext = Calc(list[1], mode);
                    Output2Bytes(ref obj, ext);
                    break;
                // OIM #$80,$1234 gives 71 80 12 34 with DP 0, and 01 80 34 with DP $12.
                case ExtOrDir:
                    var addr = Calc(list[1]);
                    if ((UInt16)addr / 256 == (UInt16)DP && !IsUndefLabel)
                    {
                        OutputCode(ref obj, code);
                        Output1Byte(ref obj, Calc(list[0], IMM));
                        Output1Byte(ref obj, addr);
                    }
                    else
                    {
                        OutputCode(ref obj, code + 0x70);
                        Output1Byte(ref obj, Calc(list[0], IMM));
                        Output2Bytes(ref obj, addr);
                    }
                    break;
                default: AddErrorInfo(ERROR, アドレッシング不正, string.Format(AsmMsg.IllegalAddressingMode, Operand.ToString())); break;
            }
            return obj;
        }
        /// <summary>
        /// 即値(IMM)アドレッシング
        /// </summary>
        private Dictionary<int, byte> AddrIMM(int[] p)
        {
            Dictionary<int, byte> obj = new Dictionary<int, byte>();
            int val;
            // Chooses the immediate width by instruction.
            switch (Opcode.ToUpper())
            {
                // Condition-code and mode-register instructions take one byte; values from -128 to
                // 255 are accepted.
                case "ANDCC": case "CWAI": case "ORCC":
                case "ANDCC2": case "FLAG": case "FLAG1": case "FLAG2":
                case "BITMD": case "DIVD": case "LDMD": case "TSTMD":
                    OutputCode(ref obj, p[0]);
                    val = Calc(Operand, IMM);
                    if (val > 255 || val < -128) AddErrorInfo(ERROR, 値不正, AsmMsg.DataLengthUnmatch);
                    Output1Byte(ref obj, val);
                    break;
                // These take a 16-bit immediate.
                case "FLAG3": case "FLAG4": case "DIVQ":
                    OutputCode(ref obj, p[0]);
                    val = Calc(Operand, IMM);
                    Output2Bytes(ref obj, val);
                    break;
                // LDQ takes a 32-bit value, emitted after opcode 0xCD high half first: LDQ
                // #$12345678 gives CD 12 34 56 78.
                case "LDQ":
                    OutputCode(ref obj, 0xCD);
                    val = Calc32(Operand, IMM);
                    Output2Bytes(ref obj, val >> 16);
                    Output2Bytes(ref obj, val);
                    break;
                // Otherwise the width comes from the register letter ending the mnemonic: LDA #1
                // gives 86 01 and LDX #1 gives 8E 00 01.
                default:
                    OutputCode(ref obj, p[0]);
                    val = Calc(Operand, IMM);
                    // A GetRegLeng result of 0 falls through to two bytes.
                    if (GetRegLeng() == 1)
                    {
                        if (val > 255 || val < -128) AddErrorInfo(ERROR, 値不正, AsmMsg.DataLengthUnmatch);
                        Output1Byte(ref obj, val);
                    }
                    else Output2Bytes(ref obj, val);
                    break;
            }
            return obj;
        }
        /// <summary>
        /// ダイレクトページ(DIRECT)アドレッシング
        /// </summary>
        private Dictionary<int, byte> AddrDIR(int[] p)
        {
            Dictionary<int, byte> obj = new Dictionary<int, byte>();

            // Forced direct ('<'): only the low byte is emitted, and a page other than DP gives a
            // warning, not an error.
            OutputCode(ref obj, p[0] + 0x10);
            int addr = Calc(Operand, DIR);
            if ((UInt16)addr / 256 != (UInt16)DP) AddErrorInfo(WARNING, 値不正, string.Format(AsmMsg.NotMatchDP, ((UInt16)DP).ToString("X2")));
            Output1Byte(ref obj, addr);
            return obj;
        }
        /// <summary>
        /// インデックス(INDEX)アドレッシング
        /// </summary>
        private Dictionary<int, byte> AddrIDX(int[] p)
        {
            Dictionary<int, byte> obj = new Dictionary<int, byte>();

            // Indexed opcode followed by the post bytes from OutputPostBytes.
            OutputCode(ref obj, p[0] + 0x20);
            OutputPostBytes(ref obj, Operand);
            return obj;
        }
        /// <summary>
        /// 標準拡張(EXTENDED)アドレッシング
        /// </summary>
        private Dictionary<int, byte> AddrEXT(int[] p)
        {
            Dictionary<int, byte> obj = new Dictionary<int, byte>();

            // Forced extended ('>'): the full 16-bit address, high byte first.
            OutputCode(ref obj, p[0] + 0x30);
            int addr = Calc(Operand, EXT);
            Output2Bytes(ref obj, addr);
            return obj;
        }
        /// <summary>
        /// 拡張/ダイレクト(EXTENDED/DIRECT)
        /// </summary>
        private Dictionary<int, byte> AddrExtOrDir(int[] p)
        {
            Dictionary<int, byte> obj = new Dictionary<int, byte>();

            // Direct when the address's high byte equals DP and every label in it is settled,
            // otherwise extended. With DP 0, LDA $40 gives 96 40 and LDA $1234 gives B6 12 34.
            int addr = Calc(Operand);
            if ((UInt16)addr / 256 == (UInt16)DP && !IsUndefLabel)
            {
                OutputCode(ref obj, p[0] + 0x10);
                Output1Byte(ref obj, addr);
            }
            else
            {
                OutputCode(ref obj, p[0] + 0x30);
                Output2Bytes(ref obj, addr);
            }
            return obj;
        }
        /// <summary>
        /// 拡張(EXTENDED INDIRECT)アドレッシング
        /// </summary>
        private Dictionary<int, byte> AddrExtInDir(int[] p)
        {
            Dictionary<int, byte> obj = new Dictionary<int, byte>();

            // [addr] uses the indexed opcode with post byte 0x9F: LDA [$1234] gives A6 9F 12 34.
            OutputCode(ref obj, p[0] + 0x20);
            int addr = Calc(Operand, ExtInDir);
            Output1Byte(ref obj, 0x9F);
            Output2Bytes(ref obj, addr);

            return obj;
        }

        /// <summary>
        /// Register-pair and register-list instructions.
        /// </summary>
        private Dictionary<int, byte> AddrREG(int code)
        {
            Dictionary<int, byte> obj = new Dictionary<int, byte>();

            switch(Opcode.ToUpper())
            {
                case "TFM":
                    obj = TFM();
                    break;
                case "PSHS": case "PSHU": case "PULS": case "PULU":
                    obj = PshPul(code);
                    break;
                default:
                    obj = ExgTfr(code);
                    break;
            }
            return obj;
        }

        /// <summary>
        /// Read-modify-write group and JMP. The base is the direct opcode; indexed adds 0x60 and
        /// extended 0x70, so CLR $1234 with DP 0 gives 7F 12 34.
        /// </summary>
        private Dictionary<int, byte> AddrMEM(int code)
        {
            Dictionary<int, byte> obj = new Dictionary<int, byte>();

            int addr;
            int mode = GetAddressing(Operand);
            switch (mode)
            {
                case DIR:
                    OutputCode(ref obj, code);
                    addr = Calc(Operand, mode);
                    if ((UInt16)addr / 256 != (UInt16)DP) AddErrorInfo(WARNING, 値不正, string.Format(AsmMsg.NotMatchDP, ((UInt16)DP).ToString("X2")));
                    Output1Byte(ref obj, addr);
                    break;
                case IDX:
                    OutputCode(ref obj, code + 0x60);
                    OutputPostBytes(ref obj, Operand);
                    break;
                case ExtInDir:
                    OutputCode(ref obj, code + 0x60);
                    addr = Calc(Operand, mode);
                    Output1Byte(ref obj, 0x9F);
                    Output2Bytes(ref obj, addr);
                    break;
                case EXT:
                    OutputCode(ref obj, code + 0x70);
                    addr = Calc(Operand, mode);
                    Output2Bytes(ref obj, addr);
                    break;
                case ExtOrDir:
                    addr = Calc(Operand);
                    if ((UInt16)addr / 256 == (UInt16)DP && !IsUndefLabel)
                    {
                        OutputCode(ref obj, code);
                        Output1Byte(ref obj, addr);
                    }
                    else 
                    {
                        OutputCode(ref obj, code + 0x70);
                        Output2Bytes(ref obj, addr);
                    }
                    break;
                default:
                    AddErrorInfo(ERROR, アドレッシング不正, string.Format(AsmMsg.IllegalAddressingMode, Operand.ToString()));
                    break;
            }
            return obj;
        }
        /// <summary>
        /// 短距離相対(SHROT RELATIVE)アドレッシング分岐命令
        /// </summary>
        private Dictionary<int, byte> ShortBranch(int code)
        {
            Dictionary<int, byte> obj = new Dictionary<int, byte>();

            // The offset is relative to the end of the two-byte instruction: BRA $1010 at $1000
            // gives 0x1010-0x1000-2 = 14, so 20 0E.
            int val = ((UInt16)Calc(Operand) - (UInt16)beforePC - 2);
            int bakPass = Pass;
            // An out-of-range offset is acted on only from the second pass on, since unknown
            // labels read as 0 in the first.
            if (val > 127 || val < -128)
            {
                if (Pass > 1)
                {
                    if (!IsOptimize)
                        AddErrorInfo(ERROR, ブランチ不正, AsmMsg.ShortBranchTooFar);
                    else
                    {
                        AddErrorInfo(MESSAGE, ブランチ最適化, AsmMsg.ReplacedLongBranch);
                        int[] p;
                        // The long form is found by prefixing L, so BNE becomes LBNE.
                        Mnemonic.TryGetValue("L" + Opcode.ToUpper(), out p);
                        // Pass is set to 0 during the nested call so that LongBranch does not
                        // convert straight back.
                        Pass = 0;
                        obj = LongBranch(p[0]);
                        Pass = bakPass;
                        return obj;
                    }
                }
            }
            OutputCode(ref obj, code);
            Output1Byte(ref obj, val);
            return obj;
        }

        private Dictionary<int, byte> LongBranch(int code)
        {
            Dictionary<int, byte> obj = new Dictionary<int, byte>();

            // Opcodes above 0xFF carry a prefix and make a four-byte instruction; LBRA and LBSR
            // take three. The offset is relative to the end of the instruction.
            int val = ((UInt16)(Calc(Operand)) - (UInt16)beforePC - (code > 255 ? 4 : 3));
            int bakPass = Pass;
            // Tests whether the short form would reach. Its offset is val+2 (or val+1 for the
            // three-byte forms), so the window -130..125 (or -129..126) equals -128..127 for the
            // short offset.
            if (val < (code > 255 ? 126 : 127) && val > (code > 255 ? -131 : -130))
            {
                if (Pass > 1)
                {
                    if (!IsOptimize)
                        AddErrorInfo(WARNING, ブランチ警告, AsmMsg.ShortBranchReachable);
                    else
                    {
                        AddErrorInfo(MESSAGE, ブランチ最適化, AsmMsg.ReplacedShortBranch);
                        int[] p;
                        // The short form drops the leading L. At $1000, LBEQ $1010 gives 10 27 00
                        // 0C, or 27 0E when shortened.
                        Mnemonic.TryGetValue(Opcode.Substring(1).ToUpper(), out p);
                        Pass = 0;
                        obj = ShortBranch(p[0]);
                        Pass = bakPass;
                        return obj;
                    }
                }
            }
            OutputCode(ref obj, code);
            Output2Bytes(ref obj, val);
            return obj;
        }


        /// <summary>
        /// EXG/TFR命令用
        /// </summary>
        private Dictionary<int, byte> ExgTfr(int code)
        {
            Dictionary<int, byte> obj = new Dictionary<int, byte>();

            // Two register names, encoded as first*16+second with GetRR: TFR A,B gives 1F 89 and
            // EXG X,Y gives 1E 12.
            string[] regs = Operand.ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            int reg1, reg2;
            if (regs.Length != 2) AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
            else
            {
                reg1 = GetRR(regs[0]);
                reg2 = GetRR(regs[1]);
                // Bit 3 marks 8-bit registers, so TFR A,X differs in it; UnmatchRegs turns this
                // error into a warning.
                if ((reg1 & 0b1000) != (reg2 & 0b1000))
                    AddErrorInfo(UnmatchRegs ? WARNING : ERROR, レジスタ不正, AsmMsg.RegisterLengthUnmatch);

                OutputCode(ref obj, code);
                Output1Byte(ref obj, reg1 * 0x10 + reg2);
            }
            return obj;
        }

        /// <summary>
        /// 6309 block transfer. X+,Y+ uses 0x1138, X-,Y- uses 0x1139, X+,Y uses 0x113A and X,Y+
        /// uses 0x113B, so TFM X+,Y+ gives 11 38 12.
        /// </summary>
        private Dictionary<int, byte> TFM()
        {
            Dictionary<int, byte> obj = new Dictionary<int, byte>();

            int code, reg1, reg2;
            string[] regs = Operand.ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (regs.Length != 2) AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
            else
            {
                if (regs[0].EndsWith("+"))
                {
                    reg1 = GetRR(regs[0].Substring(0, regs[0].Length - 1));
                    if (regs[1].EndsWith("+"))
                    {
                        reg2 = GetRR(regs[1].Substring(0, regs[1].Length - 1));
                        code = 0x1138;
                    }
                    else
                    {
                        reg2 = GetRR(regs[1]);
                        code = 0x113A;
                    }
                }
                else if (regs[0].EndsWith("-"))
                {
                    reg1 = GetRR(regs[0].Substring(0, regs[0].Length - 1));
                    if (regs[1].EndsWith("-"))
                    {
                        reg2 = GetRR(regs[1].Substring(0, regs[1].Length - 1));
                        code = 0x1139;
                    }
                    else { AddErrorInfo(ERROR, レジスタ不正, string.Format(AsmMsg.IncorrectRegister, regs[1])); reg2 = code = 0; }
                }
                else
                { 
                    reg1 = GetRR(regs[0]);
                    if (regs[1].EndsWith("+")) 
                    {
                        reg2 = GetRR(regs[1].Substring(0, regs[1].Length - 1));
                        code = 0x113B;
                    }
                    else { AddErrorInfo(ERROR, レジスタ不正, string.Format(AsmMsg.IncorrectRegister, regs[1])); reg2 = code = 0; }
                }
                // Only D, X, Y, U and S (numbers 0 to 4) are valid.
                if (reg1 > 4) AddErrorInfo(ERROR, レジスタ不正, string.Format(AsmMsg.IncorrectRegister, regs[0])); 
                if (reg2 > 4) AddErrorInfo(ERROR, レジスタ不正, string.Format(AsmMsg.IncorrectRegister, regs[1]));
                OutputCode(ref obj, code);
                Output1Byte(ref obj, reg1 * 0x10 + reg2);
            }
            return obj;
        }

        /// <summary>
        /// ORs one bit per listed register into the post byte, so PSHS A,B,X gives 34 16.
        /// </summary>
        private Dictionary<int, byte> PshPul(int code)
        {
            Dictionary<int, byte> obj = new Dictionary<int, byte>();

            int reg, val = 0;
            foreach (var item in Operand.ToString().Split(new char[] { ',' }))
            {
                switch (item.ToUpper())
                {
                    case "PC":
                        reg = 0x80;
                        break;
                    // U and S share bit 0x40, which stands for the other stack pointer, so a stack
                    // cannot push or pull its own pointer.
                    case "U":
                        reg = 0x40;
                        if (IsOpcode("PSHU") || IsOpcode("PULU")) AddErrorInfo(ERROR, レジスタ不正, string.Format(AsmMsg.IncorrectRegister, item));
                        break;
                    case "S":
                        reg = 0x40;
                        if (IsOpcode("PSHS") || IsOpcode("PULS")) AddErrorInfo(ERROR, レジスタ不正, string.Format(AsmMsg.IncorrectRegister, item));
                        break;
                    case "Y":
                        reg = 0x20;
                        break;
                    case "X":
                        reg = 0x10;
                        break;
                    case "DP":
                        reg = 0x08;
                        break;
                    case "B":
                        reg = 0x04;
                        break;
                    case "A":
                        reg = 0x02;
                        break;
                    case "CC":
                        reg = 0x01;
                        break;
                    case "D":
                        // D sets both the A and B bits.
                        reg = 0x06;
                        break;
                    default:
                        AddErrorInfo(ERROR, レジスタ不正, string.Format(AsmMsg.IncorrectRegister, item));
                        reg = 0x100;
                        break;
                }
                // A bit already set means a repeated register, including A after D.
                if ((val & reg) != 0) AddErrorInfo(ERROR, レジスタ不正, string.Format(AsmMsg.IncorrectRegister, item));
                val |= reg;
            }
            OutputCode(ref obj, code);
            Output1Byte(ref obj, val);

            return obj;
        }

        #endregion
        #region *** アセンブル処理 ***
        /// <summary>
        /// アセンブル第1パス処理
        /// </summary>
        /// <param name="asmText">アセンブル対象ソース</param>
        private void Pass1(AsmText[] asmText)
        {
            // Passes repeat from scratch until no label is added or changed, a fatal error occurs
            // or MaxPass is reached; nothing is recorded in these passes.
            Pass = 0;
            IsLastPass = false;
            AsmList.Clear();
            Obj.Clear();
            Err.Clear();
            do
            {
                IsContinue = IsFatal = false;
                Pass++;
                PC = DC = DP = 0;
                // Per-pass counters restart at zero, so PROC numbers, LOCAL names and
                // numeric-label suffixes come out the same in every pass. Qualified keys such as
                // "@L,2" therefore keep matching the entries stored by earlier passes.
                CntLib = CntProc = CntMacro = CntLocal = CntProc = CntP1 = 0;
                IsAssemble = true;
                IsP1 = false;
                // NLabelTable is cleared so numeric labels are renumbered from 0 each pass.
                DefLabel.Clear(); DupLabel.Clear(); ifstack.Clear(); paramstack.Clear(); procstack.Clear(); NLabelTable.Clear();
                _Pass(asmText);
                // The callback gets the pass number; false aborts with an error. Pass2 still runs
                // afterwards, and Err keeps the abort error because Pass2 does not clear it.
                if (EnableCallBack && !SendMessage("Pass" + Pass)) { IsFatal = true; IsLastPass = true; AddErrorInfo(-1, ERROR, 処理不正, AsmMsg.PassAborted); return; }
            } while (Pass < MaxPass && IsContinue && !IsFatal);
        }

        /// <summary>
        /// アセンブル第2パス処理
        /// </summary>
        /// <param name="asmText">アセンブル対象ソース</param>
        private void Pass2(AsmText[] asmText)
        {
            // The final pass runs once with IsLastPass set, so errors, listing rows and object
            // bytes are recorded; DupLabel and Err carry over from before.
            Pass++;
            PC = DC = DP = 0;
            Line = 0;
            SLine = 0;
            // 0x10000 marks "no END address"; SetAddress then uses the lowest assembled address
            // instead.
            EntryAddr = 0x10000;
            CntLib = CntProc = CntMacro = CntLocal = CntProc = CntP1 = 0;
            IsAssemble = true;
            IsP1 = false;
            IsLastPass = true;
            DefLabel.Clear(); ifstack.Clear(); paramstack.Clear(); procstack.Clear(); NLabelTable.Clear();
            _Pass(asmText);
            // Computes StartAddr, EndAddr and the default EntryAddr from Obj.
            SetAddress();
        }

        /// <summary>
        /// アセンブル処理
        /// </summary>
        /// <param name="asmText">アセンブル対象ソース</param>
        private void _Pass(AsmText[] asmText)
        {
            // Assembles an array of lines. Includes, macros, PROCs and structured blocks call it
            // recursively with their own line arrays, sharing all state.
            for (int i = 0; i < asmText.Length; i++)
            {
                // Blank lines, '*' lines and ';' lines are comments.
                if (asmText[i].Text.Trim().Equals("") || asmText[i].Text.StartsWith("*") || asmText[i].Text.Trim().StartsWith(";"))
                {
                    // Inside a macro, ';;' comments are left out of the listing.
                    if (CntMacro <= 0 || !asmText[i].Text.Trim().StartsWith(";;"))
                    {
                        if (IsLastPass && !IsP1)
                        {
                            string wstr = LineNo + new string(' ', 24) + COLOR.Comment + asmText[i].Text.Trim() + COLOR.Fore;
                            AsmList.Add(new KeyValuePair<int, string>(asmText[i].SeqNo, wstr));
                        }
                    }
                    continue;
                }
                // Saved before processing so '*', '.' and the listing see the line's starting
                // address.
                beforePC = PC;
                beforeDC = DC;
                LineAnalysis(asmText[i]);
                // '&' substitution is only tried when the raw line contains '&', and it runs
                // before the label is defined.
                if (asmText[i].Text.Contains('&'))
                {
                    Label = ConvertParam(Label);
                    Opcode = ConvertParam(Opcode);
                    Operand = LexAnalysis(ConvertParam(Operand.ToString()), true);
                }
                // DefineLabel runs before ConditionalAssemble, so a label on an IF or ELSE line is
                // defined according to the state before that line.
                DefineLabel();
                ConditionalAssemble();
                // Each handler returns true when it has consumed the line; it may also advance i
                // past a whole block.
                if (IncludeSource()) continue;
                if (ExpandMacro(asmText, ref i)) continue;
                if (PROC(asmText, ref i)) continue;
                if (SMacro(asmText, ref i)) continue;
                // Only the last pass keeps the bytes and lists the line; earlier passes just
                // advance PC.
                Dictionary<int, byte> obj = BinaryGenerate();
                if (IsLastPass)
                {
                    UpdateObject(obj);
                    WriteAsmList(obj, beforePC, false);
                }
                // EXITM leaves the current macro body; outside a macro it is an error.
                if (IsOpcode("EXITM") && IsAssemble) if (CntMacro > 0) break; else AddErrorInfo(ERROR, マクロ不正, AsmMsg.ExitmOutsideMacro);
                // END stops this level only: in an included file the including file continues, and
                // inside IFP1 END is ignored.
                if (IsOpcode("END") && IsAssemble && !IsP1) break;
            }
        }

        /// <summary>
        /// Copies bytes into Obj; a later write to the same address replaces the earlier byte.
        /// </summary>
        private void UpdateObject(Dictionary<int, byte> obj)
        {
            foreach (var item in obj)
            {
                if (Obj.ContainsKey(item.Key)) Obj[item.Key] = item.Value; else Obj.Add(item.Key, item.Value);
            }
        }
        /// <summary>
        /// With no bytes, StartAddr stays 0x10000 and EndAddr 0.
        /// </summary>
        private void SetAddress()
        {
            StartAddr = 0x10000;
            EndAddr = 0;
            foreach (var item in Obj.OrderBy(x => x.Key))
            {
                if (StartAddr > item.Key) StartAddr = item.Key;
                if (EndAddr < item.Key) EndAddr = item.Key;
            }
            // Without an END address, the entry is the lowest assembled address.
            if (EntryAddr == 0x10000) EntryAddr = StartAddr;
        }

        /// <summary>
        /// Builds a contiguous array from StartAddr to the highest used address with gaps set to 0,
        /// so bytes at $1000 and $1003 give four bytes. During EMOD StartAddr is still the 0 set by
        /// Execute, so the image then starts at address 0.
        /// </summary>
        private byte[] GetBinary()
        {
            var bin = new byte[] { };
            int adr = StartAddr;
            foreach (var item in Obj.OrderBy(x => x.Key))
            {
                for (; adr < item.Key; adr++)
                {
                    Array.Resize(ref bin, bin.Length + 1);
                    bin[bin.Length - 1] = 0x00;
                }
                Array.Resize(ref bin, bin.Length + 1);
                bin[bin.Length - 1] = item.Value;
                adr++;
            }
            return bin;
        }

        /// <summary>
        /// ラベル登録
        /// </summary>
        private void DefineLabel()
        {
            // MACRO lines name a macro rather than an address, and labels in skipped branches are
            // not defined.
            if (Label.Equals("") || IsOpcode("MACRO") || !IsAssemble) return;
            // A labelled PROC pruned by GetProcList gets no label; the removal message is recorded
            // in the last pass.
            if (RemoveUnused && IsOpcode("PROC") && !ProcList.Contains(IsCase ? Label : Label.ToUpper()))
            {
                if (IsLastPass && !IsP1) AddErrorInfo(-1, MESSAGE, 未使用PROC除去, string.Format(AsmMsg.RemoveProc, Label));
                return;
            }
            int n;
            // A numeric label becomes "__n.k", where k counts its definitions in this pass from 0;
            // these are the names LexAnalysis produces for nB and nF.
            if (int.TryParse(Label, out n))
            {
                if (NLabelTable.ContainsKey(n)) NLabelTable[n]++; else NLabelTable.Add(n, 0);
                Label = "__" + n + "." + NLabelTable[n];
            }
            string lbl = GetLabelName(Label);
            // Inside IFP1, EQU is treated as SET, so evaluating it again later does not count as a
            // redefinition.
            if (IsP1 && IsOpcode("EQU")) Opcode = "SET";
            // A second definition without SET is recorded as a duplicate.
            if (!DefLabel.Contains(lbl)) DefLabel.Add(lbl);
            else if (!IsOpcode("SET")) DupLabel.Add(lbl);
            if (DupLabel.Contains(lbl) && !IsOpcode("SET"))
                AddErrorInfo(ERROR, ラベル重複定義, string.Format(AsmMsg.MultiplyDefinedLabel, Label));

            CheckLabelName(Label);
            // EQU, SET and ORG assign their own values in BinaryGenerate.
            if (!IsOpcode("EQU") && !IsOpcode("SET") && !IsOpcode("ORG"))
            {
                // In OS-9 mode an RMB label gets the data offset rather than the code address.
                int val = ( IsOS9 && IsOpcode("RMB")) ? DC : PC;
                if (!LabelTable.ContainsKey(lbl))
                {
                    LabelTable.Add(lbl, val);
                    IsContinue = true;
                }
                else if (LabelTable[lbl] != val)
                {
                    // A changed value forces another pass; if it still changes in the last pass,
                    // the label is reported as unsettled.
                    LabelTable[lbl] = val;
                    IsContinue = true;
                    if (IsLastPass)
                        AddErrorInfo(ERROR, ラベル不正, string.Format(AsmMsg.UndecidedLavelValue, Label));
                }
            }
        }
        /// <summary>
        /// ラベル名チェック
        /// </summary>
        /// <param name="label">ラベル名</param>
        /// <returns>正常なら真</returns>
        private bool CheckLabelName(string label)
        {
            // After the first character only letters, digits, '_', '.' and '$' are allowed.
            if (label.Length > 1 && Regex.IsMatch(label.Substring(1), @"[^A-Za-z0-9_.$]"))
            {
                AddErrorInfo(ERROR, ラベル不正, string.Format(AsmMsg.IllegalLabelName, label));
                return false;
            }
            // A lone @, _ or . is rejected.
            if (label.Equals("@") || label.Equals("_") || label.Equals("."))
            {
                AddErrorInfo(ERROR, ラベル不正, string.Format(AsmMsg.InvalidLabelName, label));
                return false;
            }
            // The first character must be a letter, '_', '.' or '@'.
            if (Regex.IsMatch(label[0].ToString(), @"[^A-Za-z_.@]"))
            {
                AddErrorInfo(ERROR, ラベル不正, string.Format(AsmMsg.IllegalTopOfLabelName, label));
                return false;
            }
            return true;
        }

        /// <summary>
        /// マクロ名チェック
        /// </summary>
        /// <param name="label">ラベル名</param>
        private void CheckMacroName(string label)
        {
            // Macro and parameter names follow the label rules, except that '@' is not allowed
            // anywhere.
            if (Regex.IsMatch(label, @"[^A-Za-z0-9_.$]")) AddErrorInfo(ERROR, マクロ不正, string.Format(AsmMsg.IllegalMacroName, label));
            if (label.Equals("@") || label.Equals("_") || label.Equals(".")) AddErrorInfo(ERROR, マクロ不正, string.Format(AsmMsg.InvalidMacroName, label));
            if (Regex.IsMatch(label[0].ToString(), @"[^A-Za-z_.]")) AddErrorInfo(ERROR, マクロ不正, string.Format(AsmMsg.IllegalTopOfMacroName, label));
        }       
        
        /// <summary>
        /// 条件アセンブル
        /// </summary>
        private void ConditionalAssemble()
        {
            // Maintains ifstack and IsAssemble for IF-family, ELSE and ENDIF/ENDC lines, and
            // recomputes IsAssemble for every line.
            string opc = Opcode.ToUpper();
            if (opc.Equals("IF") || opc.Equals("IFNE") || opc.Equals("IFEQ") || opc.Equals("IFP1") || opc.Equals("IFLT") || opc.Equals("IFLE") || opc.Equals("IFGT") || opc.Equals("IFGE") || opc.Equals("IFDEF") || opc.Equals("IFNDEF"))
            {
                IfCondition ifcond = new IfCondition();
                // A condition is evaluated only when the enclosing level is active. Inside a
                // skipped branch the new level is simply false and its expression is never
                // evaluated.
                if (ifstack.Count == 0 || ifstack.Peek().IsAssemble)
                {
                    switch (opc)
                    {
                        case "IF": case "IFNE":
                            ifcond.IsAssemble = (Calc(Operand) != 0);
                            break;
                        case "IFEQ":
                            ifcond.IsAssemble = (Calc(Operand) == 0);
                            break;
                        // IFP1 always assembles its body and marks the block as pass-1 only.
                        case "IFP1":
                            ifcond.IsAssemble = true;
                            IsP1 = true; ifcond.IsP1 = true; CntP1++;
                            break;
                        case "IFLT":
                            ifcond.IsAssemble = (Calc(Operand) < 0);
                            break;
                        case "IFLE":
                            ifcond.IsAssemble = (Calc(Operand) <= 0);
                            break;
                        case "IFGT":
                            ifcond.IsAssemble = (Calc(Operand) > 0);
                            break;
                        case "IFGE":
                            ifcond.IsAssemble = (Calc(Operand) >= 0);
                            break;
                        // LabelTable persists across passes, so a label defined later in the
                        // source counts as defined from the second pass on.
                        case "IFDEF":
                            ifcond.IsAssemble = LabelTable.ContainsKey(GetLocalLabel(Operand.ToString()));
                            break;
                        case "IFNDEF":
                            ifcond.IsAssemble = !LabelTable.ContainsKey(GetLocalLabel(Operand.ToString()));
                            break;
                    }
                }
                else ifcond.IsAssemble = false;
                ifstack.Push(ifcond);
            }
            // A second ELSE on the same level is an error.
            if (IsOpcode("ELSE"))
            {
                if (ifstack.Count == 0 || ifstack.Peek().IsElse)
                {
                    AddErrorInfo(ERROR, 条件命令不正, AsmMsg.ElseOrEndifWithoutIf);
                    return;
                }
                // At top level ELSE flips the branch. When nested, it flips only if the enclosing
                // level is active, so both branches stay off inside a skipped block.
                if (ifstack.Count == 1)
                {
                    ifstack.Peek().IsAssemble = !ifstack.Peek().IsAssemble;
                    ifstack.Peek().IsElse = true;
                }
                else
                {
                    var ifcond = ifstack.Pop();
                    if (ifstack.Peek().IsAssemble) 
                    {
                        ifcond.IsAssemble = !ifcond.IsAssemble;
                        ifcond.IsElse = true;
                    }
                    ifstack.Push(ifcond);
                }
            }
            if (IsOpcode("ENDIF") || IsOpcode("ENDC"))
            {
                if (ifstack.Count == 0) AddErrorInfo(ERROR, 条件命令不正, AsmMsg.ElseOrEndifWithoutIf);
                else
                {
                    // Closing the last IFP1 ends IsP1 and resets DC to 0.
                    if (ifstack.Peek().IsP1)
                    { if (--CntP1 <= 0) { IsP1 = false; DC = 0; } }
                    ifstack.Pop();
                }
            }
            // Recomputed on every line so the state always follows the top of ifstack.
            if (ifstack.Count == 0 || ifstack.Peek().IsAssemble) IsAssemble = true; else IsAssemble = false;
        }

        /// <summary>
        /// インクルード命令対象ソース取り込み
        /// </summary>
        private bool IncludeSource()
        {
            // LIB and USE assemble another file in place, using the current state.
            if (!IsAssemble || !(IsOpcode("LIB") || IsOpcode("USE"))) return false;
            // The counter counts every inclusion in the pass, not only open ones; beyond 255,
            // further inclusions are refused.
            if (++CntLib > 255)
            {
                AddErrorInfo(ERROR, ファイル処理不正, AsmMsg.NestingOverflowInLib);
                return false;
            }

            var fname = Operand.ToString();
            try
            {
                // The name is resolved against LibPath and the file's encoding is detected.
                fname = FileUtility.GetFilePath(fname, LibPath);
                Encode.Encoding Encode;
                var src = FileUtility.ReadTextEncode(fname, out Encode);
                var asm = GetAsmText(fname, src);
                _Pass(asm);
            }
            catch (Exception ex)
            {
                // Inside IFP1 the error uses key -1 so it is not tied to a line; either way
                // IsFatal ends the Pass1 loop.
                if (IsP1) AddErrorInfo(-1, ERROR, ファイル処理不正, ex.Message); else AddErrorInfo(ERROR, ファイル処理不正, ex.Message);
                IsFatal = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Produces the bytes for one line at PC, or carries out a directive.
        /// </summary>
        private Dictionary<int, byte> BinaryGenerate()
        {
            var res = new Dictionary<int, byte>();
            if (!IsAssemble || Opcode.Equals("")) return res;

            int[] p;
            if (!Mnemonic.TryGetValue(Opcode, out p))
            {
                AddErrorInfo(ERROR, 未定義命令, string.Format(AsmMsg.UnrecognizableMnemonic, Opcode));
                return res;
            }
            // An element 1 of 0 marks a directive. Those without a case below, such as IF, ELSE,
            // MACRO and PROC, are handled elsewhere and produce nothing here.
            if (p[1] == 0)
            {
                switch (Opcode.ToUpper())
                {
                    case "ORG": ORG(); break;
                    case "FCC": case "FCN": case "FCS": res = FCC(); break;
                    case "FCB": res = FCB(); break;
                    case "FDB": res = FDB(); break;
                    case "FQB": res = FQB(); break;
                    case "RMB": res = Rmb(); break;
                    case "BSZ": case "RZB": case "ZMB": res = BSZ(); break;
                    // SETDP accepts -128..255; DP then decides when direct addressing is used.
                    case "SETDP":
                        int dp = Calc(Operand);
                        if (dp > 255 || dp < -128) { AddErrorInfo(ERROR, 値不正, string.Format(AsmMsg.ValueOutOfRange, Operand)); break; }
                        DP = dp;
                        break;
                    // END's operand sets the entry address, masked to 16 bits; it is ignored
                    // inside IFP1.
                    case "END":
                        if (Operand.Count() > 0 && !IsP1) EntryAddr = (UInt16)Calc(Operand);
                        break;
                    case "EQU": case "SET":
                        EQUSET();
                        break;
                    case "IMPORT":
                        IMPORT();
                        break;
                    case "LOCAL":
                        LOCAL();
                        break;
                    // The OS9 directive emits prefix 10 3F followed by one function byte.
                    case "OS9":
                        if (IsOS9) { Output2Bytes(ref res, 0x103F); Output1Byte(ref res, Calc(Operand)); }
                        else AddErrorInfo(ERROR, 未定義命令, string.Format(AsmMsg.UnimplementedOpcode, Opcode));
                        break;
                    case "MOD":
                        res = MOD();
                        break;
                    case "EMOD":
                        res = EMOD();
                        break;
                    case "ENDP":
                        if (procstack.Count == 0) AddErrorInfo(ERROR, 命令不正, AsmMsg.EndpWithoutProc);
                        break;
                    // Closers of structured blocks that reach here only balance their counters and
                    // report extra closers.
                    case "$WEND":
                        if (--CntSWhile < 0) { 
                            AddErrorInfo(ERROR, マクロ不正, AsmMsg.WEndWithoutSWhile);
                            CntSWhile = 0; break;
                        }
                        break;
                    case "$UNTIL":
                        if (--CntSRepeat < 0)
                        {
                            AddErrorInfo(ERROR, マクロ不正, AsmMsg.WEndWithoutSWhile);
                            CntSRepeat = 0; break;
                        }
                        break;
                    case "$ELIF": case "$ELSE":
                        if (CntSIf <= 0) AddErrorInfo(ERROR, マクロ不正, AsmMsg.ElseOrEndifWithoutSIf);
                        break;
                    case "$ENDIF":
                        if (--CntSIf < 0)
                        {
                            AddErrorInfo(ERROR, マクロ不正, AsmMsg.ElseOrEndifWithoutSIf);
                            CntSIf = 0; break;
                        }
                        break;
                }
                return res;
            }
            res = BinaryGenerate6809(p);
            return res;
        }

        /// <summary>
        /// Outside OS-9 mode ORG sets PC; in OS-9 mode it sets DC and leaves code addresses
        /// unchanged.
        /// </summary>
        private void ORG()
        {
            // The value is masked to 16 bits.
            int val = (UInt16)Calc(Operand);
            if (!IsOS9)
            {
                PC = val;
                // Obj holds bytes only in the last pass, so overlap is detected there.
                if (Obj.ContainsKey(PC)) AddErrorInfo(OverlapORG ? WARNING : ERROR, ORG不正, AsmMsg.OverlappedAddress);
                // DefineLabel skips ORG, so a label here gets the new PC.
                if (!Label.Equals(""))
                {
                    var label = GetLocalLabel(Label);
                    if (!LabelTable.ContainsKey(label)) 
                    {
                        LabelTable.Add(label, PC); IsContinue = true;
                    }
                    else if (LabelTable[label] != PC) { LabelTable[label] = PC; IsContinue = true; }
                }
            }
            else DC = val;
        }

        /// <summary>
        /// Each comma-separated item is either a string, emitted through the configured encoding,
        /// or an expression giving one byte in -128..255.
        /// </summary>
        private Dictionary<int, byte> FCC()
        {
            Dictionary<int, byte> obj = new Dictionary<int, byte>();

            foreach (var item in Operand.Split())
            {
                if (item.Count() == 0) { AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString())); break; }
                if (item.Type == Type.String)
                {
                    // A string item must be a single token.
                    if (item.Count() > 1) { AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, item.ToString())); break; }
                    var str = Encode.Str2Bin(item.InnerText, Encoding);
                    for (int i = 0; i < str.Length; i++) Output1Byte(ref obj, str[i]);
                }
                else
                {
                    int num = Calc(item);
                    if (num > 255 || num < -128) { AddErrorInfo(ERROR, 値不正, string.Format(AsmMsg.ValueOutOfRange, item.ToString())); break; }
                    Output1Byte(ref obj, num);
                }
            }
            // FCN adds a terminating 0 byte.
            if (IsOpcode("FCN")) Output1Byte(ref obj, 0);
            // FCS sets bit 7 of the last byte; PC-1 is the address of the last byte written.
            if (IsOpcode("FCS") && obj.Count > 0) obj[PC - 1] |= 0x80;

            return obj;
        }

        /// <summary>
        /// One byte per comma item in -128..255; an empty item, as in 1,,2, is an error and ends
        /// the line.
        /// </summary>
        private Dictionary<int, byte> FCB()
        {
            Dictionary<int, byte> obj = new Dictionary<int, byte>();

            foreach (var item in Operand.Split())
            {
                if (item.Count() == 0)  { AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString())); break; }
                int num = Calc(item);
                if (num > 255 || num < -128) { AddErrorInfo(ERROR, 値不正, string.Format(AsmMsg.ValueOutOfRange, item.ToString())); break; }
                Output1Byte(ref obj, num);
            }
            return obj;
        }

        /// <summary>
        /// 16-bit words, high byte first.
        /// </summary>
        private Dictionary<int, byte> FDB()
        {
            Dictionary<int, byte> obj = new Dictionary<int, byte>();

            foreach (var item in Operand.Split())
            {
                if (item.Count() == 0) { AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString())); break; }
                int num = Calc(item);
                Output2Bytes(ref obj, num);
            }
            return obj;
        }

        /// <summary>
        /// 32-bit values as two 16-bit halves, high half first: $12345678 gives 12 34 56 78 and -1
        /// gives FF FF FF FF.
        /// </summary>
        private Dictionary<int, byte> FQB()
        {
            Dictionary<int, byte> obj = new Dictionary<int, byte>();

            foreach (var item in Operand.Split())
            {
                if (item.Count() == 0) { AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString())); break; }
                int num = Calc32(item, ExtOrDir);
                Output2Bytes(ref obj, Convert.ToInt32(num.ToString("X8").Substring(0, 4), 16));
                Output2Bytes(ref obj, Convert.ToInt32(num.ToString("X8").Substring(4, 4), 16));
            }
            return obj;
        }

        /// <summary>
        /// In OS-9 mode only DC advances. Otherwise one byte is emitted per reserved address,
        /// keeping any byte Obj already holds there and 0 elsewhere. Reserving over earlier data
        /// therefore does not erase it. Inside IFP1 nothing is emitted and PC does not move.
        /// </summary>
        private Dictionary<int, byte> Rmb()
        {
            Dictionary<int, byte> obj = new Dictionary<int, byte>();
            var num = Calc(Operand);
            if (IsOS9) DC += num;
            else if (!IsP1)
            {
                for (int i = 0; i < num; i++)
                {
                    int data;
                    if (!Obj.ContainsKey(PC)) data = 0;
                    else data = Obj[PC];
                    Output1Byte(ref obj, data);
                }
            }
            return obj;
        }

        /// <summary>
        /// Emits num zero bytes; a count of 0 or less emits nothing.
        /// </summary>
        private Dictionary<int, byte> BSZ()
        {
            Dictionary<int, byte> obj = new Dictionary<int, byte>();
            var num = Calc(Operand);
            for (int i = 0; i < num; i++) Output1Byte(ref obj, 0);
            return obj;
        }

        /// <summary>
        /// EQU and SET need a label; the value is masked to 16 bits, so -1 is stored as 65535.
        /// </summary>
        private void EQUSET()
        {
            if (Label.Equals("")) { AddErrorInfo(ERROR, ラベル不正, AsmMsg.LackOfLabel); return; }
            var label = GetLabelName(Label);
            int val = (UInt16)Calc(Operand);
            // A new label forces another pass.
            if (!LabelTable.ContainsKey(label))
            {
                LabelTable.Add(label, val);
                IsContinue = true;
            }
            else if (val != LabelTable[label])
            {
                LabelTable[label] = val;
                // SET may change a value silently; a changed EQU forces another pass and is an
                // error in the last pass.
                if (IsOpcode("EQU"))
                {
                    IsContinue = true;
                    if (IsLastPass)
                        AddErrorInfo(ERROR, ラベル不正, string.Format(AsmMsg.UndecidedLavelValue, Label));
                }
            }
        }

        /// <summary>
        /// Operand "file[,prefix]". Assembles the file with a new Asm09Lib using the same options,
        /// then copies its global labels, with the prefix, into this label table.
        /// </summary>
        private void IMPORT()
        {
            var opcode = Opcode;
            var comment = Comment;
            string fname = Operand.ToString();
            string prefix = "";
            var operand = new Tokens(Operand);
            if (Operand.Contains(","))
            {
                fname = Operand.ToString().Substring(0, Operand.ToString().IndexOf(","));
                prefix = Operand.ToString().Substring(Operand.ToString().IndexOf(",") + 1);
            }
            try
            {
                fname = FileUtility.GetFilePath(fname, LibPath);
                Encode.Encoding Encode;
                var src = FileUtility.ReadTextEncode(fname, out Encode);
                var asmlib = new Asm09Lib(IsOS9, Is6309) { LibPath = LibPath, IsCase = IsCase, IsOptimize = IsOptimize, Encoding = Encoding, IsUndefined = IsUndefined };
                // Only an ERROR result aborts; warnings are ignored.
                if (asmlib.Execute(fname, src) == ERROR)
                {
                    throw new Exception(string.Format(AsmMsg.ErrorOccurred, fname));
                }
                foreach (var item in asmlib.LabelInformation)
                {
                    // Names already present are not overwritten.
                    if (!LabelTable.ContainsKey(prefix + item.Key)) LabelTable.Add(prefix + item.Key, item.Value);
                }
            }
            catch (Exception ex)
            {
                // A failure is recorded without a line key and ends the Pass1 loop.
                AddErrorInfo(-1, ERROR, ファイル処理不正, ex.Message);
                IsFatal = true;
            }
            // The current line's fields are restored from the saved copies.
            Opcode = opcode;
            Operand = operand;
            Comment = comment;
        }
                
        /// <summary>
        /// OS-9 module header from six operands: sync bytes 87 CD, two 16-bit values, two single
        /// bytes, a header check byte, then two more 16-bit values.
        /// </summary>
        private Dictionary<int, byte> MOD()
        {
            Dictionary<int, byte> obj = new Dictionary<int, byte>();

            if (IsOS9)
            {
                byte crc;
                string[] list = Operand.ToString().Split(new char[] { ',' });
                if (list.Length != 6)
                    AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand));
                else
                {
                    Output2Bytes(ref obj, 0x87CD);
                    Output2Bytes(ref obj, Calc(list[0]));
                    Output2Bytes(ref obj, Calc(list[1]));
                    Output1Byte(ref obj, Calc(list[2]));
                    Output1Byte(ref obj, Calc(list[3]));
                    crc = 0x00;
                    var data = new byte[obj.Count];
                    obj.Values.CopyTo(data, 0);
                    // The check byte is the complement of the XOR of the eight bytes before it. It
                    // is computed only in the last pass; earlier passes write FF, and the size
                    // stays the same.
                    if (IsLastPass) for (int i = 0; i < 8; i++) crc ^= data[i];
                    Output1Byte(ref obj, crc ^ 0xFF);
                    Output2Bytes(ref obj, Calc(list[4]));
                    Output2Bytes(ref obj, Calc(list[5]));
                }
            }
            else AddErrorInfo(ERROR, 未定義命令, string.Format(AsmMsg.UnimplementedOpcode, Opcode));
            return obj;
        }

        /// <summary>
        /// Appends the module CRC: three bytes, started at FF FF FF, taken over every byte
        /// assembled so far and then complemented. Obj is filled only in the last pass, so earlier
        /// passes emit a placeholder of the same size.
        /// </summary>
        private Dictionary<int, byte> EMOD()
        {
            Dictionary<int, byte> obj = new Dictionary<int, byte>();

            if (IsOS9)
            {
                var crc = new byte[] { 0xff, 0xff, 0xff };
                foreach (byte b in GetBinary()) CalcCRC(b, ref crc);
                crc[0] = (byte)~crc[0];
                crc[1] = (byte)~crc[1];
                crc[2] = (byte)~crc[2];
                Output1Byte(ref obj, crc[0]);
                Output1Byte(ref obj, crc[1]);
                Output1Byte(ref obj, crc[2]);
            }
            else AddErrorInfo(ERROR, 未定義命令, string.Format(AsmMsg.UnimplementedOpcode, Opcode));
            return obj;
        }

        

        /// <summary>
        /// Emits the post byte and any offset bytes for an indexed operand. The base register goes
        /// into bits 5-6 through GetIdxRR (X 0x00, Y 0x20, U 0x40, S 0x60), and indirect forms add
        /// 0x10.
        /// </summary>
        private void OutputPostBytes(ref Dictionary<int, byte> obj, Tokens operand)
        {
            int val = 0;
            IndexInfo index = IndexAnalysis(operand);

            if (index.Mode == IndexMode.ZeroOffset)
            {
                // The 6309 W register forms use fixed post bytes.
                if (Is6309 && index.Param2.ToString().ToUpper().Equals("W")) Output1Byte(ref obj, index.Indirect ? 0x90 : 0x8F);
                else
                {
                    // ,X gives 84 and [,Y] gives B4.
                    val = index.Indirect ? 0x94 : 0x84;
                    Output1Byte(ref obj, val | GetIdxRR(index.Param2.ToString()));
                }
            }
            if (index.Mode == IndexMode.AutoInc || index.Mode == IndexMode.AutoInc2)
            {
                if (Is6309 && index.Param2.ToString().ToUpper().Equals("W"))
                {
                    Output1Byte(ref obj, index.Indirect ? 0xd0 : 0xcf);
                    if (index.Mode == IndexMode.AutoInc) AddErrorInfo(ERROR, インデックス不正, string.Format(AsmMsg.IllegalIndexRegister, "W+"));
                }
                else
                {
                    // ,R+ is 0x80 and ,R++ 0x81; only the double form may be indirect.
                    val = index.Indirect ? 0x90 : 0x80;
                    if (index.Mode == IndexMode.AutoInc2) val += 1;
                    Output1Byte(ref obj, val | GetIdxRR(index.Param2.ToString()));
                    if (index.Indirect && index.Mode == IndexMode.AutoInc) AddErrorInfo(ERROR, インデックス不正, AsmMsg.IllegalIndirectAutoIncDec);
                }
            }
            if (index.Mode == IndexMode.AutoDec || index.Mode == IndexMode.AutoDec2)
            {
                if (Is6309 && index.Param2.ToString().ToUpper().Equals("W"))
                {
                    Output1Byte(ref obj, index.Indirect ? 0xf0 : 0xef);
                    if (index.Mode == IndexMode.AutoDec) AddErrorInfo(ERROR, インデックス不正, string.Format(AsmMsg.IllegalIndexRegister, "-W"));
                }
                else
                {
                    // ,-R is 0x82 and ,--R 0x83; only the double form may be indirect.
                    val = index.Indirect ? 0x92 : 0x82;
                    if (index.Mode == IndexMode.AutoDec2) val += 1;
                    Output1Byte(ref obj, val | GetIdxRR(index.Param2.ToString()));
                    if (index.Indirect && index.Mode == IndexMode.AutoDec) AddErrorInfo(ERROR, インデックス不正, AsmMsg.IllegalIndirectAutoIncDec);
                }
            }
            // Accumulator offsets: A,X gives 86 and D,Y gives AB.
            if (index.Mode == IndexMode.AccumuOffset)
            {
                switch (index.Param1.ToString().ToUpper())
                {
                    case "A": val = 0x86; break;
                    case "B": val = 0x85; break;
                    case "D": val = 0x8B; break;
                    case "E": val = 0x87; break;
                    case "F": val = 0x8A; break;
                    case "W": val = 0x8E; break;
                    default: AddErrorInfo(ERROR, インデックス不正, string.Format(AsmMsg.IllegalOperand, operand.ToString())); break;
                }
                if (index.Indirect) val += 0x10;
                Output1Byte(ref obj, val | GetIdxRR(index.Param2.ToString()));
            }
            if (index.Mode == IndexMode.ConstantOffset || index.Mode == IndexMode.PCR)
            {
                // The offset is evaluated as a 16-bit signed value.
                int offset = Calc(index.Param1);
                if (Is6309 && index.Param2.ToString().ToUpper().Equals("W"))
                {
                    Output1Byte(ref obj, index.Indirect ? 0xb0 : 0xaf);
                    Output2Bytes(ref obj, offset);
                }
                else
                {
                    // Example: LEAX lbl,PCR at $1000 has its post byte at $1001, so lbl at $1010
                    // gives $1010-$1003 = 13 and the bytes 30 8C 0D.
                    if (index.Mode == IndexMode.PCR && index.Param2.ToString().ToUpper().Equals("PCR"))
                    {
                        // PCR offset is relative to the end of an instruction using an 8-bit
                        // offset; when 16 bits is chosen, one is subtracted for the extra byte.
                        // '<' forces 8 bits, even for a label not yet known.
                        offset = (UInt16)offset - ((UInt16)PC + 2);
                        if (index.offset != 0x8 && (index.offset == EXT || IsUndefLabel || offset > 127 || offset < -128))
                        { offset -= 1; IsUndefLabel = true; }
                    }
                    // A 5-bit offset inside the post byte is used for -16..15 when not indirect,
                    // not forced and settled: 5,X gives 05 and -3,Y gives 3D.
                    if (offset >= -16 && offset <= 15 && !index.Indirect && !IsUndefLabel && index.offset == 0 && index.Mode != IndexMode.PCR)
                    {
                        if (offset < 0) val = 0x10 + (0x10 + offset); else val = offset;
                        Output1Byte(ref obj, val | GetIdxRR(index.Param2.ToString()));
                    }
                    else if ((offset >= -128 && offset <= 127 && !IsUndefLabel) || index.offset == 0x8)
                    {
                        // 8-bit offset: 88 (or 8C for PC-relative) plus one byte, so 100,X gives
                        // 88 64; a '<'-forced offset outside -128..255 is reported.
                        if (index.offset != EXT)
                        {
                            if (offset > 255 || offset < -128) AddErrorInfo(ERROR, 値不正, string.Format(AsmMsg.ValueOutOfRange, index.Param1.ToString()));
                            if (index.Mode == IndexMode.ConstantOffset) val = index.Indirect ? 0x98 : 0x88; else val = index.Indirect ? 0x9c : 0x8c;
                            if (index.Mode == IndexMode.ConstantOffset) Output1Byte(ref obj, val | GetIdxRR(index.Param2.ToString()));
                            else Output1Byte(ref obj, val);
                            Output1Byte(ref obj, offset);
                        }
                        else
                        {
                            // With '>' forcing 16 bits: 89 (or 8D for PC-relative) plus a word.
                            if (index.Mode == IndexMode.ConstantOffset) val = index.Indirect ? 0x99 : 0x89; else val = index.Indirect ? 0x9d : 0x8d;
                            if (index.Mode == IndexMode.ConstantOffset) Output1Byte(ref obj, val | GetIdxRR(index.Param2.ToString()));
                            else Output1Byte(ref obj, val);
                            Output2Bytes(ref obj, offset);
                        }
                    }
                    else
                    {
                        // Larger or unsettled offsets: 89 (or 8D) plus a 16-bit word.
                        if (index.Mode == IndexMode.ConstantOffset) val = index.Indirect ? 0x99 : 0x89; else val = index.Indirect ? 0x9d : 0x8d;
                        if (index.Mode == IndexMode.ConstantOffset) Output1Byte(ref obj, val | GetIdxRR(index.Param2.ToString()));
                        else Output1Byte(ref obj, val);
                        Output2Bytes(ref obj, offset);
                    }
                }
            }
        }

        /// <summary>
        /// Base-register bits; any other name is an error and gives X's value 0.
        /// </summary>
        private int GetIdxRR(string reg)
        {
            int res = 0;
            switch (reg.ToUpper())
            {
                case "X": res = 0x00; break;
                case "Y": res = 0x20; break;
                case "U": res = 0x40; break;
                case "S": res = 0x60; break;
                default:
                    AddErrorInfo(ERROR, インデックス不正, string.Format(AsmMsg.IllegalIndexRegister, reg));
                    break;
            }
            return res;
        }

        /// <summary>
        /// Register numbers for EXG, TFR and TFM: 16-bit registers take 0-7 and 8-bit ones 8 and
        /// up, so bit 3 tells the size. 6309 adds W 6, V 7, E 14 and F 15.
        /// </summary>
        private int GetRR(string reg)
        {
            int res = 0;
            if (Is6309)
            {
                switch (reg.ToUpper())
                {
                    case "W": res = 6; return res;
                    case "V": res = 7; return res;
                    case "E": res = 14; return res;
                    case "F": res = 15; return res;
                }
            }
            switch (reg.ToUpper())
            {
                case "D": res = 0; break;
                case "X": res = 1; break;
                case "Y": res = 2; break;
                case "U": res = 3; break;
                case "S": res = 4; break;
                case "PC": res = 5; break;
                case "A": res = 8; break;
                case "B": res = 9; break;
                case "CC": res = 10; break;
                case "DP": res = 11; break;
                default:
                    AddErrorInfo(ERROR, レジスタ不正, string.Format(AsmMsg.IncorrectRegister, reg));
                    break;
            }
            return res;
        }

        /// <summary>
        /// Immediate width from the last letter of the mnemonic: A, B, E or F give 1; D, X, Y, U, S
        /// or W give 2; anything else gives 0.
        /// </summary>
        private int GetRegLeng()
        {
            if (Opcode.Equals("")) return 0;
            switch (Opcode[Opcode.Length - 1].ToString().ToUpper())
            {
                case "A": case "B": case "E": case "F":
                    return 1;
                case "D": case "X": case "Y": case "U": case "S": case "W":
                    return 2;
                default: return 0;
            }
        }

        /// <summary>
        /// Case-insensitive comparison with the current line's opcode.
        /// </summary>
        private bool IsOpcode(string opcode) { return Opcode.ToUpper().Equals(opcode.ToUpper()); }

        /// <summary>
        /// Prefixed opcodes above 0xFF are emitted as two bytes, so 0x10CE gives 10 CE.
        /// </summary>
        private void OutputCode(ref Dictionary<int, byte> obj, int val)
        {
            if (val > 0xff) Output2Bytes(ref obj, val); else Output1Byte(ref obj, val);
        }

        /// <summary>
        /// Writes at PC and advances it.
        /// </summary>
        private void Output1Byte(ref Dictionary<int, byte> obj, int val)
        {
            // In OS-9 mode nothing is emitted inside IFP1 and PC stays put.
            if (IsP1 && IsOS9) return;
            // Reduced to a byte through 16 bits: -1 becomes 0xFFFF and then 0xFF.
            val = (UInt16)val % 256;
            if (obj.ContainsKey(PC)) obj[PC] = (byte)val;
            else obj.Add(PC, (byte)val);
            PC++;
        }

        /// <summary>
        /// High byte first.
        /// </summary>
        private void Output2Bytes(ref Dictionary<int, byte> obj, int val)
        {
            Output1Byte(ref obj, (UInt16)val / 256);
            Output1Byte(ref obj, (UInt16)val % 256);
        }

        /// <summary>
        /// アセンブルリスト作成
        /// </summary>
        /// <param name="obj">オブジェクトデータ</param>
        /// <param name="pc">プログラムカウンタ</param>
        /// <param name="ismacro">マクロ命令フラグ</param>
        private void WriteAsmList(Dictionary<int, byte> obj, int pc, bool ismacro)
        {
            // Adds listing rows for the current line with its bytes starting at pc. LineNo
            // advances the line counter on every read, so each row that shows a line number uses
            // one.
            int[] p;
            string label = GetLocalLabel(Label);
            string wstr = "";
            bool iError = false;
            // Structured-macro lines ($...) are marked like macro lines.
            if (Opcode.StartsWith("$")) ismacro = true;
            // iError means the line already has a diagnostic, which forces it into the listing.
            foreach (var item in Err) { if (item.LKey == LKey) { iError = true; break; } }

            // Names missing from the table get a marker that never matches a conditional
            // directive.
            if (!Mnemonic.TryGetValue(Opcode, out p)) { Array.Resize(ref p, 2); p[0] = 255; p[1] = 99; }
            // In skipped branches only conditional directives can be listed.
            if (!IsAssemble) if (p[0] != 254 || p[1] != 0) return;
            // Conditional directives are listed only when they have a diagnostic or carry the
            // macro flag.
            if (!ismacro && !iError && p[0] == 254 && p[1] == 0) return;
            // IFP1 lines without errors are not listed.
            if (IsP1 && !iError) return;
            // LOCAL lines inside macros are not listed unless they have errors.
            if (CntMacro > 0 && IsOpcode("LOCAL") && !iError) return;
            // ';;' comments inside macros are blanked.
            if (CntMacro > 0 && Comment.Trim().StartsWith(";;")) Comment = "";

            var s1 = "";
            var est = GetListString();
            // Lines that produced no bytes.
            if (obj.Count == 0)
            {
                // EQU, SET, labelled PROC/ENDP and label-only lines show the label's value as four
                // hex digits, or 0000 without a label.
                if (!ismacro && (IsOpcode("EQU") || IsOpcode("SET") || (!Label.Equals("") && (IsOpcode("PROC") || IsOpcode("ENDP")) || IsOpcode(""))))
                {
                    if (!Label.Equals(""))
                        wstr = string.Format("{0, -23}{1,-10}", LineNo, COLOR.Addr + ((short)LabelTable[label]).ToString("X4") + COLOR.Fore) + est;
                    else
                        wstr = string.Format("{0,-23}{1,-10}", LineNo, COLOR.Addr + "0000" + COLOR.Fore) + est;
                    AsmList.Add(new KeyValuePair<int, string>(LKey, wstr));
                    return;
                }
                // OS-9 RMB shows the label's data offset.
                if (!ismacro && IsOpcode("RMB") && IsOS9 && !Label.Equals(""))
                {
                    wstr = string.Format("{0,-23}{1,-8}", LineNo, ((short)LabelTable[label]).ToString("X4")) + est;
                    AsmList.Add(new KeyValuePair<int, string>(LKey, wstr));
                    return;
                }
                // A non-OS-9 RMB that emitted nothing shows its address and a count of 0000.
                if (!ismacro && IsOpcode("RMB") && !IsOS9)
                {
                    s1 = (CntMacro > 0 ? "+" : " ") + new string(' ', 9);
                    wstr = string.Format("{0}  {1}{2}{3}    {4}", LineNo, ((Int16)pc).ToString("X4"), s1, ((Int16)obj.Count).ToString("X4"), est);
                    AsmList.Add(new KeyValuePair<int, string>(LKey, wstr));
                    return;
                }
                // Macro lines get an M after the line number.
                if (ismacro)
                {
                    wstr = LineNo + "M" + new string(' ', 23) + est;
                    AsmList.Add(new KeyValuePair<int, string>(LKey, wstr));
                    return;
                }
                wstr = LineNo + new string(' ', 24) + est;
                AsmList.Add(new KeyValuePair<int, string>(LKey, wstr));
                return;
            }

            var strB = new string[] { };
            // A '+' after the address marks code produced inside a macro.
            s1 = (CntMacro > 0 ? "+" : " ") + " ";
            foreach (var item in obj.OrderBy(x => x.Key))
            {
                Array.Resize(ref strB, strB.Length + 1);
                strB[strB.Length - 1] = item.Value.ToString("X2");
            }

            // Data directives may span several rows; each further row shows its own address and no
            // line number.
            if (IsOpcode("FCB") || IsOpcode("FDB") || IsOpcode("FQB") || IsOpcode("FCC") || IsOpcode("FCN") || IsOpcode("FCS") || IsOpcode("BSZ") || IsOpcode("RMB") || IsOpcode("MOD") || IsOpcode("EMOD"))
            {
                switch (Opcode.ToUpper())
                {
                    // FDB: three words per row, so six words take two rows, at pc and pc+6.
                    case "FDB":
                        for (int i = 0; i < obj.Count; i += 6)
                        {
                            s1 = (CntMacro > 0 ? "+" : " ") + " ";
                            for (int j = 0; j < 3; j++)
                            {
                                if (i + j * 2 < obj.Count)
                                    s1 += strB[i + j * 2] + strB[i + j * 2 + 1] + " ";
                                else s1 += "     ";
                            }
                            if (i == 0)
                            {
                                wstr = string.Format("{0}  {1}{2} {3}", LineNo, COLOR.Addr + ((Int16)pc).ToString("X4") + COLOR.Fore, s1, est);
                                AsmList.Add(new KeyValuePair<int, string>(LKey, wstr));
                            }
                            else
                            {
                                wstr = string.Format("       {0}{1}", COLOR.Addr + ((Int16)(pc + i)).ToString("X4") + COLOR.Fore, s1);
                                AsmList.Add(new KeyValuePair<int, string>(LKey, wstr));
                            }
                        }
                        break;
                    // FQB: one 32-bit value per row.
                    case "FQB":
                        for (int i = 0; i < obj.Count; i += 4)
                        {
                            s1 = (CntMacro > 0 ? "+" : " ") + " ";
                            for (int j = 0; j < 1; j++)
                            {
                                if (i + j * 4 < obj.Count)
                                    s1 += strB[i + j * 4] + strB[i + j * 4 + 1] + " " + strB[i + j * 4 + 2] + strB[i + j * 4 + 3] + " ";
                                else s1 += "          ";
                            }
                            if (i == 0)
                            {
                                wstr = string.Format("{0}  {1}{2}      {3}", LineNo, COLOR.Addr + ((Int16)pc).ToString("X4") + COLOR.Fore, s1, est);
                                AsmList.Add(new KeyValuePair<int, string>(LKey, wstr));
                            }
                            else
                            {
                                wstr = string.Format("       {0}{1}", COLOR.Addr + ((Int16)(pc + i)).ToString("X4") + COLOR.Fore, s1);
                                AsmList.Add(new KeyValuePair<int, string>(LKey, wstr));
                            }
                        }
                        break;
                    // RMB and BSZ show the address and byte count instead of the bytes.
                    case "RMB": case "BSZ":
                        s1 = (CntMacro > 0 ? "+" : " ") + new string(' ', 9);
                        wstr = string.Format("{0}  {1}{2}{3}    {4}", LineNo, COLOR.Addr + ((Int16)pc).ToString("X4") + COLOR.Fore, s1, ((Int16)obj.Count).ToString("X4"), est);
                        AsmList.Add(new KeyValuePair<int, string>(LKey, wstr));
                        break;
                    // Other data: five bytes per row.
                    default:
                        for (int i = 0; i < obj.Count; i += 5)
                        {
                            s1 = (CntMacro > 0 ? "+" : " ") + " ";
                            for (int j = 0; j < 5; j++)
                            {
                                if (i + j < obj.Count)
                                    s1 += strB[i + j] + " ";
                                else s1 += "   ";
                            }
                            if (i == 0)
                            {
                                wstr = string.Format("{0}  {1}{2} {3}", LineNo, COLOR.Addr + ((Int16)pc).ToString("X4") + COLOR.Fore, s1, est);
                                AsmList.Add(new KeyValuePair<int, string>(LKey, wstr));
                            }
                            else
                            {
                                wstr = string.Format("       {0}{1}", COLOR.Addr + ((Int16)(pc + i)).ToString("X4") + COLOR.Fore, s1);
                                AsmList.Add(new KeyValuePair<int, string>(LKey, wstr));
                            }
                        }
                        break;
                }
                return;
            }

            // Instructions fit on one row; the spacing separates opcode bytes from operand bytes.
            if (obj.Count == 1) s1 += string.Format("{0,-16}", strB[0]);
            if (obj.Count == 2) s1 += string.Format("{0,-5}{1,-11}", strB[0], strB[1]);
            if (obj.Count == 3)
            {
                // A 10 or 11 prefix is printed joined to the opcode byte that follows it.
                if (strB[0].Equals("10") || strB[0].Equals("11")) s1 += string.Format("{0}{1} {2,-11}", strB[0], strB[1], strB[2]);
                else if (Operand.Contains(",")) s1 += string.Format("{0,-5}{1} {2,-8}", strB[0], strB[1], strB[2]);
                else s1 += string.Format("{0,-5}{1}{2,-9}", strB[0], strB[1], strB[2]);
            }
            if (obj.Count == 4)
            {
                if (strB[0].Equals("10") || strB[0].Equals("11")) s1 += string.Format("{0}{1} {2}{3,-9}", strB[0], strB[1], strB[2], strB[3]);
                else s1 += string.Format("{0,-5}{1} {2}{3,-6}", strB[0], strB[1], strB[2], strB[3]);
            }
            if (obj.Count == 5) s1 += string.Format("{0}{1} {2} {3}{4,-6}", strB[0], strB[1], strB[2], strB[3], strB[4]);

            wstr = LineNo + "  " + COLOR.Addr + ((Int16)pc).ToString("X4") + COLOR.Fore + s1 + est;
            AsmList.Add(new KeyValuePair<int, string>(LKey, wstr));
        }
        /// <summary>
        /// アセンブルリスト文字出力用文字列取得
        /// </summary>
        private string GetListString()
        {
            // Builds the colored label, opcode, operand and comment columns for a listing row.
            string label, opcode, operand = "", comment = "";
            // Each colored piece widens its column by two, so the padding counts only visible
            // characters.
            int nMargin=0, nMargin2=0;

            if (!Label.Equals(""))
            {
                label = COLOR.Label + Label + COLOR.Fore;
                nMargin = 2;
            }
            else
            {
                label = "";
                nMargin = 0;
            }
            // Opcode colors distinguish $-structured directives, other directives, macro names,
            // instructions and unknown names.
            if (Directives.ContainsKey(Opcode.ToUpper())) opcode = (Opcode.StartsWith("$") ? COLOR.Macro : COLOR.Directive) + Opcode + COLOR.Fore;
            else if (MacroTable.ContainsKey(Opcode)) opcode = COLOR.Label + Opcode + COLOR.Fore;
            else if (Mnemonic.ContainsKey(Opcode)) opcode = COLOR.Opcode + Opcode + COLOR.Fore;
            else opcode = COLOR.Error + Opcode + COLOR.Fore;

            operand = GetColorOperand(ref nMargin2);
            nMargin += nMargin2;
            comment = COLOR.Comment + Comment + COLOR.Fore;
            // Column widths come from LabelWidth, OpcodeWidth and OperandWidth plus the color
            // margins.
            var str =  string.Format("{0,-" + (LabelWidth - 1 + nMargin).ToString() + "} " +
                                   "{1,-" + (OpcodeWidth + 1).ToString() + "} " +
                                   "{2,-" + (OperandWidth - 1 + nMargin2).ToString() + "} " +
                                   "{3}",
                                   label, opcode, operand, comment);
            return str;
        }
        /// <summary>
        /// 行番号カウンタ
        /// </summary>
        private string LineNo { get { return COLOR.Line + (++Line).ToString("D5") + COLOR.Fore; } }

        /// <summary>
        /// Colors label, string and register tokens, counting two extra characters for each one.
        /// </summary>
        private string GetColorOperand(ref int colorMargin)
        {
            var str = "";
            colorMargin = 0;
            foreach (Token item in Operand)
            {
                if (item.Type == Type.Label)
                {
                    str += COLOR.Label + item.Text + COLOR.Fore;
                    colorMargin += 2;
                }
                else if (item.Type == Type.String)
                {
                    str += COLOR.String + item.Text + COLOR.Fore;
                    colorMargin += 2;
                }
                else if (item.Type == Type.Register)
                {
                    str += COLOR.Directive + item.Text + COLOR.Fore;
                    colorMargin += 2;
                }
                else str += item.Text;
            }
            return str;
        }


        #endregion
        /// <summary>
        /// 形態素法式(疑似命令)の解析処理
        /// </summary>
        /// <param name="asmText">アセンブル対象ソース</param>
        /// <param name="line">処理対象行位置</param>
        /// <returns>処理を行ったとき真</returns>
        private bool SMacro(AsmText[] asmText, ref int line)
        {
            // Dispatches the structured-programming directives; each expands into ordinary lines
            // assembled through _Pass.
            switch (Opcode.ToUpper())
            {
                case "$IF": return SIf(asmText, ref line);
                case "$WHILE": return SWhile(asmText, ref line);
                case "$REPEAT": return SRepeat(asmText, ref line);
                case "$CONTINUE": return SContinue(asmText, ref line);
                case "$BREAK": return SBreak(asmText, ref line);
            }
            return false;
        }
        /// <summary>
        /// $IF～$ENDIFの処理
        /// </summary>
        /// <param name="asmText">アセンブル対象ソース</param>
        /// <param name="line">処理対象行位置</param>
        /// <returns>処理を行ったとき真</returns>
        private bool SIf(AsmText[] asmText, ref int line)
        {
            Operand.Trim();
            var src = new List<AsmText>();
            // i numbers the false-branch labels @$$ELSE0, @$$ELSE1 and so on within this block.
            int i = 0;
            if (CntSIf++ > 255) 
            {
                AddErrorInfo(ERROR, マクロ不正, AsmMsg.NestingOverflowMacro);
                return false;
            }
            // The $IF line is listed with the macro marker.
            if (IsLastPass) WriteAsmList(new Dictionary<int, byte>(), beforePC, true);
            
            // The generated block starts with PROC, so its labels are local to this $IF; its
            // closing ENDP carries @$$EXIT.
            src.Add(new AsmText(" PROC", asmText[line].FileName, asmText[line].Line));
            string sLabel;
            bool isEnd = false;
            do
            {
                sLabel = ElseLabel + (i++).ToString();
                // More than one token means a comparison such as A = 0; a single token is a
                // condition code such as CS.
                if (Operand.Trim().Count() > 1)
                {
                    var s1 = ControlCondition(sLabel);
                    src.AddRange(s1, SFile, SLine);
                }
                else
                {
                    var s1 = FlagCondition(sLabel);
                    src.AddRange(s1, SFile, SLine);
                }
                // Collects the branch body up to the $ELIF, $ELSE or $ENDIF of this level,
                // counting nested $IF.
                int lastnest = 0;
                line++;
                while (line < asmText.Length)
                {
                    LineAnalysis(asmText[line]);
                    if (IsOpcode("$IF")) lastnest++;
                    // Scanning stops with the fields set from that $ELIF line, whose operand the
                    // next iteration reads as its condition.
                    if ((IsOpcode("$ELIF") || IsOpcode("$ELSE")) && lastnest <= 0) break;
                    if (IsOpcode("$ENDIF"))
                    {
                        if (lastnest-- <= 0) break;
                    }
                    src.Add(asmText[line]);
                    line++;
                }
                // At $ENDIF or end of input, the last false label goes just before the exit.
                if (line >= asmText.Length || IsOpcode("$ENDIF"))
                {
                    src.Add(new AsmText(sLabel, SFile, SLine));
                    isEnd = true;
                    break;
                }
                // A finished branch jumps past the rest. The false label and the $ELIF/$ELSE line
                // follow; the line is kept so its counter check in BinaryGenerate runs.
                src.Add(new AsmText(string.Format(" LBRA {0}", ExitLabel), SFile, SLine));
                src.Add(new AsmText(sLabel, SFile, SLine));
                src.Add(asmText[line]);
            } while (IsOpcode("$ELIF"));
            // After $ELSE, the rest up to $ENDIF forms the final branch; another $ELIF or $ELSE
            // there is an error.
            if (!isEnd)
            {
                int lastnest = 0;
                line++;
                while (line < asmText.Length)
                {
                    LineAnalysis(asmText[line]);
                    if (IsOpcode("$IF")) lastnest++;
                    if (IsOpcode("$ELIF") || IsOpcode("$ELSE"))
                    {
                        if (lastnest <= 0) AddErrorInfo(ERROR, 条件命令不正, AsmMsg.SElseAlreadyExist);
                    }
                    if (IsOpcode("$ENDIF"))
                    {
                        if (lastnest-- <= 0) break;
                    }
                    src.Add(asmText[line]);
                    line++;
                }
            }
            // Example: $IF A = 0, body, $ENDIF becomes PROC, TSTA, LBNE @$$ELSE0, body, @$$ELSE0,
            // @$$EXIT ENDP, $ENDIF.
            src.Add(new AsmText(ExitLabel + " ENDP", SFile, SLine));
            // The $ENDIF line is assembled as well, closing the counter opened above.
            if (line < asmText.Length) src.Add(asmText[line]);
            _Pass(src.ToArray());
            return true;
        }
        /// <summary>
        /// $WHILE～$WENDの処理
        /// </summary>
        /// <param name="asmText">アセンブル対象ソース</param>
        /// <param name="line">処理対象行位置</param>
        /// <returns>処理を行ったとき真</returns>
        private bool SWhile(AsmText[] asmText, ref int line)
        {
            // Expands to PROC, @$$CONT, a long branch to @$$BRK when the condition fails, the
            // body, LBRA @$$CONT, and @$$BRK ENDP.
            var src = new List<AsmText>();
            if (CntSWhile++ > 255)
            {
                AddErrorInfo(ERROR, マクロ不正, AsmMsg.NestingOverflowMacro);
                return false;
            }
            if (IsLastPass) WriteAsmList(new Dictionary<int, byte>(), beforePC, true);
            
            src.Add(new AsmText(" PROC", asmText[line].FileName, asmText[line].Line));
            src.Add(new AsmText(ContLabel, SFile, SLine));
            if (Operand.Trim().Count() > 1)
            {
                var s1 = ControlCondition(BrkLabel);
                src.AddRange(s1, SFile, SLine);
            }
            else
            {
                var s1 = FlagCondition(BrkLabel);
                src.AddRange(s1, SFile, SLine);
            }
            int lnest = 0;
            line++;
            while (line < asmText.Length)
            {
                LineAnalysis(asmText[line]);
                // Nested $WHILE blocks are counted so that the matching $WEND ends the body.
                if (IsOpcode("$WHILE")) lnest++;
                if (IsOpcode("$WEND"))
                {
                    if (lnest-- <= 0) break;
                }
                src.Add(asmText[line]);
                line++;
            }
            src.Add(new AsmText(" LBRA @$$CONT", SFile, SLine));
            src.Add(new AsmText(BrkLabel+ " ENDP", SFile, SLine));
            // The $WEND line is assembled to balance the counter.
            if (line < asmText.Length) src.Add(asmText[line]);
            _Pass(src.ToArray());
            return true;
        }
        /// <summary>
        /// $REPT～$UNTILの処理
        /// </summary>
        /// <param name="asmText">アセンブル対象ソース</param>
        /// <param name="line">処理対象行位置</param>
        /// <returns>処理を行ったとき真</returns>
        private bool SRepeat(AsmText[] asmText, ref int line)
        {
            // Expands to PROC, @$$TRUE, the body, the $UNTIL line, @$$CONT, a branch back to
            // @$$TRUE while the condition is false, and @$$BRK ENDP.
            var src = new List<AsmText>();
            if (CntSRepeat++ > 255)
            {
                AddErrorInfo(ERROR, マクロ不正, AsmMsg.NestingOverflowMacro);
                return false;
            }
            if (IsLastPass) WriteAsmList(new Dictionary<int, byte>(), beforePC, true);
            src.Add(new AsmText(" PROC", asmText[line].FileName, asmText[line].Line));
            src.Add(new AsmText(TrueLabel, SFile, SLine));
            int lnest = 0;
            line++;
            while (line < asmText.Length)
            {
                LineAnalysis(asmText[line]);
                if (IsOpcode("$REPEAT")) lnest++;
                if (IsOpcode("$UNTIL"))
                {
                    if (lnest-- <= 0) break;
                }
                src.Add(asmText[line]);
                line++;
            }
            // Without a matching $UNTIL, no loop-back branch is generated.
            if (line < asmText.Length)
            {
                src.Add(asmText[line]);
                src.Add(new AsmText(ContLabel, SFile, SLine));
                // The fields still hold the $UNTIL line, so its operand is the loop condition.
                if (Operand.Trim().Count() > 1)
                {
                    var s1 = ControlCondition(TrueLabel);
                    src.AddRange(s1, SFile, SLine);
                }
                else
                {
                    var s1 = FlagCondition(TrueLabel);
                    src.AddRange(s1, SFile, SLine);
                }
            }
            src.Add(new AsmText(BrkLabel + " ENDP", SFile, SLine));
            _Pass(src.ToArray());
            return true;
        }
        /// <summary>
        /// $CONTINUEの処理
        /// </summary>
        /// <param name="asmText">アセンブル対象ソース</param>
        /// <param name="line">処理対象行位置</param>
        /// <returns>処理を行ったとき真</returns>
        private bool SContinue(AsmText[] asmText, ref int line)
        {
            // Jumps to @$$CONT of the innermost enclosing loop. $IF blocks are PROCs too but do
            // not define it, so the local-label search passes through them.
            var src = new List<AsmText>();
            if (IsLastPass) WriteAsmList(new Dictionary<int, byte>(), beforePC, true);
            src.Add(new AsmText(" LBRA @$$CONT", asmText[line].FileName, asmText[line].Line));
            _Pass(src.ToArray());
            return true;
        }
        /// <summary>
        /// $BREAKの処理
        /// </summary>
        /// <param name="asmText">アセンブル対象ソース</param>
        /// <param name="line">処理対象行位置</param>
        /// <returns>処理を行ったとき真</returns>
        private bool SBreak(AsmText[] asmText, ref int line)
        {
            // Jumps to @$$BRK, the label on the loop's closing ENDP line.
            var src = new List<AsmText>();
            if (IsLastPass) WriteAsmList(new Dictionary<int, byte>(), beforePC, true);
            src.Add(new AsmText(" LBRA @$$BRK", asmText[line].FileName, asmText[line].Line));
            _Pass(src.ToArray());
            return true;
        }
        
        /// <summary>
        /// A single condition code: $WHILE CS gives LBCC to the false label.
        /// </summary>
        private List<string> FlagCondition(string falseLabel)
        {
            var asmText = new List<string>();
            string cond = Operand.Trim().ToString().ToUpper();
            // An unknown code produces no branch; Get09Condition records the error.
            if (Get09Condition(cond).Equals("")) return asmText;
            cond = Get09Condition(InvertCondition(cond));
            asmText.Add(" LB" + cond + " " + falseLabel);
            return asmText;
        }

        /// <summary>
        /// Parses "register operator value". The operator is the second token and the left side
        /// must be A, B, D, X, Y or U; the inverted operator branches to falseLabel.
        /// </summary>
        private List<string> ControlCondition(string falseLabel)
        {
            var asmText = new List<string>();
            var op = Operand.Trim();
            string cond = op[1].Text;
            // Splitting on the operator text gives the two sides; any other count is an error.
            var param = op.Split(cond);
            cond = InvertCondition(cond);
            if (param.Length != 2)
            {
                AddErrorInfo(ERROR, オペランド不正, string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
                return asmText;
            }

            var reg = param[0].ToString().ToUpper();
            // ParamAnalysis rewrites the right side; an immediate's value is computed for the zero
            // shortcuts.
            var p = ParamAnalysis(param[1]);
            if (p.Type == P.Imm)
                p.Value = Calc(param[1], ExtOrDir);
            if (!reg.Equals("A") && !reg.Equals("B") && !reg.Equals("D") && !reg.Equals("X") && !reg.Equals("Y") && !reg.Equals("U"))
            {
                AddErrorInfo(ERROR, レジスタ不正, string.Format(AsmMsg.IncorrectRegister, param[0].ToString()));
                return asmText;
            }
            // Register against register needs equal sizes, judged by the 8-bit flag in GetRR's
            // numbers.
            if (p.Type == P.Reg)
            {
                int rr1 = GetRR(reg);
                int rr2 = GetRR(p.Operand);
                if ((rr1 & 0b1000) != (rr2 & 0b1000))
                {
                    AddErrorInfo(ERROR, レジスタ不正, AsmMsg.RegisterLengthUnmatch);
                    return asmText;
                }
            }
            if (p.Type == P.Reg) return RegisterCondition(reg, cond, p, falseLabel);
            if (p.Type == P.Imm) return ImmediateCondition(reg, cond, p, falseLabel);
            if (p.Type == P.Ext || p.Type == P.Idx) return AddrCondition(reg, cond, p, falseLabel);
            
            return asmText;
        }

        /// <summary>
        /// Pushes the right-hand register and compares against it on the stack, popping it with ,S+
        /// for 8-bit and ,S++ for 16-bit. A &lt; B gives PSHS B, CMPA ,S+, LBHS label.
        /// </summary>
        private List<string> RegisterCondition(string r1, string opr, Param p, string label)
        {
            return new List<string> { " PSHS " + p.Operand,
                                      " CMP" + r1 + " ,S+" + (p.Operand.Equals("X") || p.Operand.Equals("Y") || p.Operand.Equals("U") || p.Operand.Equals("D") ? "+" : ""),
                                      " LB" + opr + " " + label
                                    };
        }

        /// <summary>
        /// Equality tests against 0 use shorter instructions that set Z; other cases use CMP with
        /// the immediate.
        /// </summary>
        private List<string> ImmediateCondition(string r1, string opr, Param p, string label)
        {
            var res = new List<string>();
            if ((r1.Equals("A") || r1.Equals("B")) && (opr.Equals("EQ") || opr.Equals("NE")) && (p.Value == 0))
            {
                res.Add(" TST" + r1); 
                res.Add(" LB" + opr + " " + label);
                return res;
            }
            // STD just below the stack pointer sets Z from D without moving S.
            if (r1.Equals("D") && (opr.Equals("EQ") || opr.Equals("NE")) && (p.Value == 0))
            {
                res.Add(" STD -2,S");
                res.Add(" LB" + opr + " " + label);
                return res;
            }
            // LEAX ,X or LEAY ,Y sets Z from the register.
            if ((r1.Equals("X") || r1.Equals("Y")) && (opr.Equals("EQ") || opr.Equals("NE")) && (p.Value == 0))
            {
                res.Add(" LEA" + r1 + " ," + r1);
                res.Add(" LB" + opr + " " + label);
                return res;
            }
            // Example: X >= $100 gives CMPX #$100 and LBLO label.
            res.Add(" CMP" + r1 + " " + p.Operand);
            res.Add(" LB" + Get09Condition(opr) + " " + label);
            return res;
        }

        /// <summary>
        /// Memory operand: X = (TABLE) gives CMPX TABLE and LBNE label.
        /// </summary>
        private List<string> AddrCondition(string r1, string opr, Param p, string label)
        {
            return new List<string> { " CMP" + r1 + " " + p.Operand,
                                      " LB" + opr + " " + label
                                    };
        }

        /// <summary>
        /// Returns the branch code for the opposite condition. Symbols map to unsigned codes, so
        /// &lt; means LO and its opposite is HS. Unknown text is returned unchanged after an error.
        /// </summary>
        private string InvertCondition(string opr)
        {
            switch (opr)
            {
                case "=": case "EQ": return "NE";
                case "<>": case "NE": return "EQ";
                case "HS": case ">=": return "LO";
                case "LO": case "<": return "HS";
                case "HI": case ">": return "LS";
                case "LS": case "<=": return "HI";
                case "PL": case "+": return "MI";
                case "MI": case "-": return "PL";
                case "CC": return "CS";
                case "CS": return "CC";
                case "GE": return "LT";
                case "LT": return "GE";
                case "GT": return "LE";
                case "LE": return "GT";
                case "VS": return "VC";
                case "VC": return "VS";
                default: AddErrorInfo(ERROR, 条件命令不正, string.Format(AsmMsg.IncorrectCC, opr)); break;
            }
            return opr;
        }

        /// <summary>
        /// Normalizes symbols and codes to a branch suffix, or returns "" with an error.
        /// </summary>
        private string Get09Condition(string opr)
        {
            switch (opr)
            {
                case "=": case "EQ": return "EQ";
                case "<>": case "NE": return "NE";
                case "HS": case ">=": return "HS";
                case "LO": case "<": return "LO";
                case "HI": case ">": return "HI";
                case "LS": case "<=": return "LS";
                case "PL": case "+": return "PL";
                case "MI": case "-": return "MI";
                case "CC": return "CC";
                case "CS": return "CS";
                case "GE": return "GE";
                case "LT": return "LT";
                case "GT": return "GT";
                case "LE": return "LE";
                case "VS": return "VS";
                case "VC": return "VC";
                default: AddErrorInfo(ERROR, 条件命令不正, string.Format(AsmMsg.IncorrectCC, opr)); break;
            }
            return "";
        }
    }
}
