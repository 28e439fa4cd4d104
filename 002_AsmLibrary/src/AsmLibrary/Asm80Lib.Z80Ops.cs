/*
 * Encodes Z80 and 8080 instructions (arithmetic, logic, bit, jump, call, return, restart,
 * interrupt-mode and port I/O) into output bytes. Each handler reads the shared Operand and Opcode
 * state, splits the operand into comma-separated parts, and classifies each part with
 * ParamAnalysis into a Param. It then tests the encodings in a fixed order and appends bytes
 * through Output1Byte, Output2Bytes, OutputRByte or OutputIdxHeader to a fresh Dictionary<int,
 * Binary>, which it returns. Base opcodes come either from CodeTable, keyed by Opcode plus a
 * suffix such as "M", "N", "HL", "R" or "RP", or from constants. When no form matches, the handler
 * calls AddErrorInfo and returns the buffer as it stands, usually empty.
 */
using System;
using System.Collections.Generic;
using Common;

namespace AsmLibrary
{
  /// <summary>
  /// Z80/8080 アセンブラクラス
  /// </summary>
  public partial class Asm80Lib : AsmLib
  {

    /// <summary>
    /// Result of classifying one operand; a new instance is Err with empty text, which BitSetRes
    /// uses to mean that an operand is absent.
    /// </summary>
    class Param
    {
      /// <summary>
      /// Kind of operand; the branch order in each handler is written against these kinds.
      /// </summary>
      internal P Type = P.Err;
      /// <summary>
      /// Whether the operand was written in parentheses, which selects the (C) and (port) forms in
      /// IN and OUT.
      /// </summary>
      internal bool Paren = false;
      /// <summary>
      /// Operand text used for expression evaluation, such as the displacement of an indexed
      /// operand or a port number.
      /// </summary>
      internal string Text = "";
      /// <summary>
      /// Register or register-pair number, which the handlers add into opcode bit fields.
      /// </summary>
      internal int Value = 0;
    }

    /// <summary>
    /// 出力コード
    /// </summary>
    class Binary
    {
      /// <summary>
      /// The byte to emit for one output position.
      /// </summary>
      public byte Code;
      /// <summary>
      /// Offset paired with the byte, stored as given by the caller.
      /// </summary>
      public int ExtOffset;
      /// <summary>
      /// Segment the byte belongs to, absolute (Aseg) unless the constructor supplies another.
      /// </summary>
      public Segment Segment = Segment.Aseg;
      public Binary(byte value, Segment seg, int offset)
      {
        Code = value;
        Segment = seg;
        ExtOffset = offset;
      }
    }

    /// <summary>
    /// リロケータブルオブジェクト
    /// </summary>
    class RelocatableObject
    {
      /// <summary>
      /// Values held per relocatable object; Start begins at -1 and the default segment is Extrn
      /// until assigned.
      /// </summary>
      public int End;
      public int Entry;
      public TABLE<string, SegAddress> ExtLabel;
      public string Name = "";
      public Segment Segment = Segment.Extrn;
      public int Start = -1;
      /// <summary>
      /// Emitted bytes keyed by integer position, in the same shape as the buffers the instruction
      /// handlers return.
      /// </summary>
      public Dictionary<int, Binary> Code = new Dictionary<int, Binary>();
      public List<string> PubLabel = new List<string>();
    }

    /// <summary>
    /// セグメント付きアドレス
    /// </summary>
    public class SegAddress
    {
      /// <summary>
      /// An address value together with the segment it is relative to.
      /// </summary>
      public int Address;
      public Segment Segment = Segment.Aseg;
      public SegAddress(Segment seg, int addr)
      {
        Segment = seg;
        Address = addr;
      }
    }

    /// <summary>
    /// 計算結果
    /// </summary>
    class CalcValue
    {
      /// <summary>
      /// Result of evaluating an expression: the value, its segment and an offset. RST and IM read
      /// only Value.
      /// </summary>
      public int Value;
      public int Offset;
      public Segment Segment = Segment.Aseg;
      public CalcValue(int val, Segment seg, int offset)
      {
        Value = val;
        Segment = seg;
        Offset = offset;
      }
    }

    /// <summary>
    /// 条件アセンブルの状態
    /// </summary>
    class IfCondition
    {
      /// <summary>
      /// Conditional-assembly state; a new instance assembles (IsAssemble true) and is not yet in
      /// an else part.
      /// </summary>
      internal bool IsElse = false;
      internal bool IsAssemble = true;
    }

    /// <summary>
    /// パラメータの種別
    /// </summary>
    enum P
    {
      /// <summary>
      /// Empty shares value 0 with Err, so "no operand" and "not recognised" cannot be told apart
      /// by Type.
      /// </summary>
      Err = 0,
      Empty = Err,        // オペランドなし
      Reg = 1,
      RegPair = 2,
      /// <summary>
      /// IX and IY are 4 and 5; no member uses 3.
      /// </summary>
      IX = 4,
      IY = 5,
      Exp = 6,
      IXHL = 7,
      IYHL = 8,
    }

    /// <summary>
    /// Segment kinds; the comments mark Aseg as fixed absolute addresses and the other relocatable
    /// ones as starting from 0.
    /// </summary>
    public enum Segment
    {
      Aseg = 1,     // 絶対番地で固定、PHASE ～DEPHASE
      Cseg = 2,     // 相対番地（0～） プログラム領域
      Dseg = 3,     // 相対番地（0～） データ領域
      Common = 4,   // 相対番地（0～） COMMON領域
      Extrn = 5,
    }

    /// <summary>
    /// 加算(ADD)/ADC命令の場合
    /// </summary>
    private Dictionary<int, Binary> AddAdc()
    {
      // Operand must split into exactly two parts (destination, source); any other count is
      // reported as an illegal operand with nothing emitted.
      Dictionary<int, Binary> bbuf = new Dictionary<int, Binary>();
      Tokens[] Ope = Operand.Trim().Split();
      if (Ope.Length != 2)
      {
        AddErrorInfo(ERROR, オペランド不正,
          string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
        return bbuf;
      }
      string str1 = Ope[0].ToString().ToUpper();
      Param param = ParamAnalysis(Ope[1]);

      // The IXHL and IYHL checks come before the plain Reg check, so an index-register half gets
      // its DD or FD prefix instead of being encoded as an ordinary register.
      if (str1.Equals("A") && param.Type == P.IXHL)
      {
        Output1Byte(ref bbuf, 0xDD);
        Output1Byte(ref bbuf, CodeTable[Opcode] + param.Value); //ADD A,r=10000rrr							 			
        return bbuf;
      }
      else if (str1.Equals("A") && param.Type == P.IYHL)
      {
        Output1Byte(ref bbuf, 0xFD);
        Output1Byte(ref bbuf, CodeTable[Opcode] + param.Value); //ADD A,r=10000rrr							 			
        return bbuf;
      }
      else if (str1.Equals("A") && IsHL(param, true))
      { // ADD A,(HL)  ADC A,M
        Output1Byte(ref bbuf, CodeTable[Opcode + "M"]);				// コードの出力
        return bbuf;
      }
      else if (str1.Equals("A") && IsIdx(param))
      {
        OutputIdxHeader(ref bbuf, param);
        Output1Byte(ref bbuf, CodeTable[Opcode + "M"]);				// コードの出力
        Output1Byte(ref bbuf, Byte(Calc(param.Text)));		// Byteの出力
        return bbuf;
      }
      else if (str1.Equals("A") && param.Type == P.Reg)
      { // ADD A,r  ADC A,r
        Output1Byte(ref bbuf, CodeTable[Opcode] + param.Value);			// コードの出力
        return bbuf;
      }
      else if (str1.Equals("HL") && IsRegPair(param, false))
      {
        if (IsOpcode("ADC")) { Output1Byte(ref bbuf, 0xED); }
        Output1Byte(ref bbuf, CodeTable[Opcode + "HL"] + (param.Value << 4));
        return bbuf;
      }
      else if (IsOpcode("ADD") && IsIdx(str1) && IsRegPair(param, false))
      {
        OutputIdxHeader(ref bbuf, str1);
        Output1Byte(ref bbuf, CodeTable["ADDHL"] + (param.Value << 4));	// ADD ixy,ss
        return bbuf;
      }
      else if (str1.Equals("A"))
      {  // A+n
        Output1Byte(ref bbuf, CodeTable[Opcode + "N"]);			// コードの出力
        Output1Byte(ref bbuf, Byte(Calc(param.Text)));
        return bbuf;
      }
      // Reached only when the destination is not A, or HL/index with an unacceptable source.
      AddErrorInfo(ERROR, レジスタ不正,
        string.Format(AsmMsg.IncorrectRegister, Ope[0].ToString()));
      return bbuf;
    }

    /// <summary>
    /// 減算命令の場合
    /// </summary>
    /// <returns></returns>
    private Dictionary<int, Binary> SBC()
    {
      Dictionary<int, Binary> bbuf = new Dictionary<int, Binary>();
      Tokens[] Ope = Operand.Trim().Split();
      if (Ope.Length != 2)
      {
        AddErrorInfo(ERROR, オペランド不正,
          string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
        return bbuf;
      }
      string str1 = Ope[0].ToString().ToUpper();
      Param param = ParamAnalysis(Ope[1]);

      // SBC uses constant opcodes (0x98 register base, 0x9E memory, 0xDE immediate) and not
      // CodeTable, but keeps the same branch order as AddAdc.
      if (str1.Equals("A") && (param.Type == P.IXHL || param.Type == P.IYHL))
      {					// SBC A,ixy
        OutputIdxHeader(ref bbuf, param);
        Output1Byte(ref bbuf, 0x98 + param.Value);			// SBC A,r=10011rrr 
        return bbuf;
      }
      if (str1.Equals("A") && IsHL(param, true))
      { 			// SBC A,(HL)
        Output1Byte(ref bbuf, 0x9E);				// コードの出力
        return bbuf;
      }
      if (str1.Equals("A") && IsIdx(param))
      { 			// SBC A,(ixy+n)
        OutputIdxHeader(ref bbuf, param);
        Output1Byte(ref bbuf, 0x9E);				// コードの出力
        Output1Byte(ref bbuf, Byte(Calc(param.Text)));		// Byteの出力
        return bbuf;
      }
      if (str1.Equals("A") && param.Type == P.Reg)
      { 			// SBC A,r
        Output1Byte(ref bbuf, 0x98 + param.Value);			// コードの出力
        return bbuf;
      }
      // Accepts any P.RegPair; pair 3 gives 0x42 + 0x30 = 0x72 after the 0xED prefix.
      if (str1.Equals("HL") && param.Type == P.RegPair)
      { 		// SBC HL,ss
        Output1Byte(ref bbuf, 0xED);
        Output1Byte(ref bbuf, 0x42 + (param.Value << 4));
        return bbuf;
      }
      // Like AddAdc, any unmatched source with destination A becomes an immediate byte.
      if (str1.Equals("A"))
      {  				// SBC A,n
        Output1Byte(ref bbuf, 0xDE);			// コードの出力
        Output1Byte(ref bbuf, Byte(Calc(param.Text)));
        return bbuf;
      }
      AddErrorInfo(ERROR, レジスタ不正,
        string.Format(AsmMsg.IncorrectRegister, Ope[0].ToString()));
      return bbuf;
    }

    /// <summary>
    /// INC/DEC命令の場合
    /// </summary>
    /// <returns></returns>
    private Dictionary<int, Binary> IncDec()
    {
      Dictionary<int, Binary> bbuf = new Dictionary<int, Binary>();
      // Takes the whole operand as one parameter; there is no operand-count check.
      Param param = ParamAnalysis(Operand.Trim());

      // Index-register halves use the "R" opcode with the register number in bits 3-5; a value of
      // 5 adds 0x28.
      if (param.Type == P.IXHL || param.Type == P.IYHL)
      {			   // INC ixy or INC r
        OutputIdxHeader(ref bbuf, param);
        Output1Byte(ref bbuf, CodeTable[Opcode + "R"] + (param.Value << 3)); // INC r=00rrr100
        return bbuf;
      }
      // A bare index register (a 16-bit INC/DEC of IX or IY) is tested on the raw operand text
      // before the memory forms.
      if (IsIdx(Operand.Trim().ToString()))
      {	  // INC IX
        OutputIdxHeader(ref bbuf, Operand.Trim().ToString());
        Output1Byte(ref bbuf, CodeTable[Opcode + "IX"]); // コードの出力
        return bbuf;
      }
      if (IsHL(param, true))
      {				  // INC (HL)  DEC M
        Output1Byte(ref bbuf, CodeTable[Opcode + "HL"]);	// コードの出力
        return bbuf;
      }
      // Indexed memory reuses the "HL" opcode behind the index prefix, followed by the
      // displacement byte.
      if (IsIdx(param))
      {				  // INC (ix+n)  DEC (iy+n)
        OutputIdxHeader(ref bbuf, param);
        Output1Byte(ref bbuf, CodeTable[Opcode + "HL"]);	// コードの出力
        Output1Byte(ref bbuf, Byte(Calc(param.Text)));	// Byteの出力
        return bbuf;
      }
      if (param.Type == P.Reg)
      {				  // INC r  DEC r
        Output1Byte(ref bbuf, CodeTable[Opcode + "R"] + (param.Value << 3));	// コードの出力
        return bbuf;
      }
      // Register pairs shift by 4 into bits 4-5, unlike single registers, which shift by 3.
      if (IsRegPair(param, false))
      {				  // INC ss DEC ss
        Output1Byte(ref bbuf, CodeTable[Opcode + "RP"] + (param.Value << 4));	// コードの出力
        return bbuf;
      }
      AddErrorInfo(ERROR, レジスタ不正,
        string.Format(AsmMsg.IncorrectRegister, Operand.ToString()));

      return bbuf;
    }


    /// <summary>
    /// 減算・論理演算(SUB, AND, OR, XOR, CP)命令の場合
    /// </summary>
    /// <returns></returns>
    private Dictionary<int, Binary> SubAndOrXorCp()
    {
      Dictionary<int, Binary> bbuf = new Dictionary<int, Binary>();
      // These instructions take a single source; A is implied, so the whole operand is analysed as
      // one parameter.
      Param param1 = ParamAnalysis(Operand.Trim());

      // Index-register halves are checked before plain registers so the prefix is emitted.
      if (param1.Type == P.IXHL || param1.Type == P.IYHL)
      {		// SUB ixy
        OutputIdxHeader(ref bbuf, param1);
        Output1Byte(ref bbuf, CodeTable[Opcode + "R"] + param1.Value);				// SUB r=10010rrr
        return bbuf;
      }
      if (IsHL(param1, true))
      {				// SUB (HL)
        Output1Byte(ref bbuf, CodeTable[Opcode + "HL"]);					// コードの出力
        return bbuf;
      }
      if (IsIdx(param1))
      {				// SUB (ix+n)
        OutputIdxHeader(ref bbuf, param1);
        Output1Byte(ref bbuf, CodeTable[Opcode + "HL"]);					// コードの出力
        Output1Byte(ref bbuf, Byte(Calc(param1.Text)));		// Byteの出力
        return bbuf;
      }
      if (param1.Type == P.Reg)
      {				// SUB r
        Output1Byte(ref bbuf, CodeTable[Opcode + "R"] + param1.Value);				// コードの出力
        return bbuf;
      }
      //Reg,ixh,ixl以外は即値のみ
      Output1Byte(ref bbuf, CodeTable[Opcode + "N"]);						// SUB n
      Output1Byte(ref bbuf, Byte(Calc(param1.Text)));		// Byteの出力
      return bbuf;
    }


    /// <summary>
    /// BIT(SET, RES)命令の場合
    /// </summary>
    /// <returns></returns>
    private Dictionary<int, Binary> BitSetRes()
    {
      Dictionary<int, Binary> bbuf = new Dictionary<int, Binary>();
      Tokens[] Ope = Operand.Trim().Split();
      // A one-operand SET is not the bit instruction; EQUSET handles it and no bytes are emitted
      // here.
      if (Ope.Length == 1 && IsOpcode("SET"))
      { // SETをLXIでEQUに変える
        EQUSET();
        return bbuf;
      }
      // A third operand (the register in SET/RES n,(IX+d),r) is accepted only when IsUndefined is
      // set.
      if (Ope.Length != 2 && !(IsUndefined && Ope.Length == 3))
      {
        AddErrorInfo(ERROR, オペランド不正,
          string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
        return bbuf;
      }

      Param param1 = ParamAnalysis(Ope[0]);
      Param param2 = ParamAnalysis(Ope[1]);
      // With two operands param3 stays Err, which the branches below read as "no third operand".
      Param param3 = Ope.Length == 2 ? new Param() : ParamAnalysis(Ope[2]);
      // Bit number goes into bits 3-5 of the second opcode byte; bit 7 adds 0x38.
      int n = Bit(Calc(param1.Text));
      if (IsHL(param2, true) && param3.Type == P.Err)
      {						// BIT/SET/RES n,(HL)
        Output1Byte(ref bbuf, 0xCB);
        Output1Byte(ref bbuf, CodeTable[Opcode + "HL"] + (n << 3));
        return bbuf;
      }
      // Indexed form: the order is prefix, 0xCB, displacement, then opcode, with the displacement
      // before the final opcode byte.
      if (IsIdx(param2) && (param3.Type == P.Err || param3.Type == P.Reg))
      {
        int bit = CodeTable[Opcode + "HL"] + (n << 3);
        if (param3.Type == P.Reg)
        {													// SET/RES  n,(i+n),r
          // Masking with 0xF8 clears the low three bits before the register is added; for example
          // 0xFE becomes 0xF8 plus the register number.
          bit = (bit & 0xF8) + param3.Value;				// 下位３ビットにレジスタ
        }
        OutputIdxHeader(ref bbuf, param2);
        Output1Byte(ref bbuf, 0xCB);					// コードの出力
        Output1Byte(ref bbuf, Byte(Calc(param2.Text)));	// BYTE値 ixyへのオフセット
        Output1Byte(ref bbuf, bit);
        return bbuf;
      }
      // Register form: the bit number and register share the second byte, for example bit 1 of
      // register 2 adds 0x08 + 2.
      if (param2.Type == P.Reg && param3.Type == P.Err)
      {						// BIT/SET/RES n,r
        Output1Byte(ref bbuf, 0xCB);
        Output1Byte(ref bbuf, CodeTable[Opcode] + (n << 3) + param2.Value);
        return bbuf;
      }
      AddErrorInfo(ERROR, レジスタ不正,
        string.Format(AsmMsg.IncorrectRegister, Ope[1].ToString()));
      return bbuf;
    }

    /// <summary>
    /// JP命令の場合
    /// </summary>
    /// <returns></returns>
    private Dictionary<int, Binary> JP()
    {
      Dictionary<int, Binary> bbuf = new Dictionary<int, Binary>();
      Tokens[] Ope = Operand.Trim().Split();
      // An empty operand or more than two parts is rejected before any condition or target is
      // looked at.
      if (Operand.Equals("") || Ope.Length > 2)
      {
        AddErrorInfo(ERROR, オペランド不正,
           string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
        return bbuf;
      }
      // Two parts mean condition and target. The condition index goes into bits 3-5, so cond 2
      // gives 0xC2 + 0x10 = 0xD2, followed by the two-byte target.
      if (Ope.Length == 2)
      {
        int cond = IsCC(Ope[0].ToString());			// 条件コード
        if (cond >= 0)
        {
          Output1Byte(ref bbuf, 0xC2 + (cond << 3));		// コードの出力
          Output2Bytes(ref bbuf, Calc(Ope[1]));
          return bbuf;
        }
        AddErrorInfo(ERROR, 条件命令不正,
           string.Format(AsmMsg.IncorrectCC, Ope[0].ToString()));
        return bbuf;
      }
      {
        // A single operand is first tried as an indirect jump.
        Param param = ParamAnalysis(Ope[0]);
        if (IsHL(param, true))
        {				// JP  (HL)
          Output1Byte(ref bbuf, 0xE9);				// コードの出力
          return bbuf;
        }
        // An indexed indirect jump is encoded only when the displacement text is exactly "0"; any
        // other single operand reaches the absolute JP nn below.
        if (IsIdx(param) && param.Text.Equals("0"))
        {			// JP (ixy+0)
          OutputIdxHeader(ref bbuf, param);
          Output1Byte(ref bbuf, 0xE9);				// コードの出力
          return bbuf;
        }
      }
      // Absolute jump: the whole operand string is evaluated as the target.
      Output1Byte(ref bbuf, 0xC3);						// JP nn
      Output2Bytes(ref bbuf, Calc(Operand));			// Byteの出力
      return bbuf;
    }

    /// <summary>
    /// JR命令の場合
    /// </summary>
    /// <returns></returns>
    private Dictionary<int, Binary> JR()
    {
      Dictionary<int, Binary> bbuf = new Dictionary<int, Binary>();
      Tokens[] Ope = Operand.Trim().Split();
      if (Operand.Equals("") || Ope.Length > 2)
      {
        AddErrorInfo(ERROR, オペランド不正,
           string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
        return bbuf;
      }
      if (Ope.Length == 2)
      {
        int cond = IsCC(Ope[0].ToString());			// 条件コード
        // Only condition indices 0-3 are accepted for JR; a higher index from IsCC is reported as
        // an illegal condition. Cond 3 gives 0x20 + 0x18 = 0x38.
        if (cond >= 0 && cond < 4)
        {
          Output1Byte(ref bbuf, 0x20 + (cond << 3));		// コードの出力
          // The target goes through OutputRByte instead of Output2Bytes, unlike JP and CALL.
          OutputRByte(ref bbuf, Calc(Ope[1]));
          return bbuf;
        }
        AddErrorInfo(ERROR, 条件命令不正,
           string.Format(AsmMsg.IncorrectCC, Ope[0].ToString()));
        return bbuf;
      }
      Output1Byte(ref bbuf, 0x18);							// JR
      OutputRByte(ref bbuf, Calc(Operand));			// Byteの出力
      return bbuf;
    }

    /// <summary>
    /// call命令の場合
    /// </summary>
    /// <returns></returns>
    private Dictionary<int, Binary> CALL()
    {
      Dictionary<int, Binary> bbuf = new Dictionary<int, Binary>();

      Tokens[] Ope = Operand.Trim().Split();
      // Same operand-count rules as JP, but CALL has no indirect form.
      if (Operand.Equals("") || Ope.Length > 2)
      {
        AddErrorInfo(ERROR, オペランド不正,
           string.Format(AsmMsg.IllegalOperand, Operand));
        return bbuf;
      }
      if (Ope.Length == 2)
      {
        // Conditional call: cond 7 gives 0xC4 + 0x38 = 0xFC, followed by the two-byte target.
        int cond = IsCC(Ope[0].ToString());			// 条件コード
        if (cond >= 0)
        {
          Output1Byte(ref bbuf, 0xC4 + (cond << 3));		// コードの出力
          Output2Bytes(ref bbuf, Calc(Ope[1]));
          return bbuf;
        }
        AddErrorInfo(ERROR, 条件命令不正,
           string.Format(AsmMsg.IncorrectCC, Ope[0].ToString()));
        return bbuf;
      }
      Output1Byte(ref bbuf, 0xCD);						// call nn
      Output2Bytes(ref bbuf, Calc(Operand));			// Byteの出力
      return bbuf;
    }

    /// <summary>
    /// RET命令の場合
    /// </summary>
    /// <returns></returns>
    private Dictionary<int, Binary> RET()
    {
      Dictionary<int, Binary> bbuf = new Dictionary<int, Binary>();
      // No operand gives the unconditional return.
      if (Operand.Trim().ToString().Equals(""))
      {
        Output1Byte(ref bbuf, 0xC9);
        return bbuf;
      }
      // Otherwise the whole operand must be a condition; cond 1 gives 0xC0 + 0x08 = 0xC8.
      int cond = IsCC(Operand.Trim().ToString());	// 条件コード
      if (cond >= 0)
      {
        Output1Byte(ref bbuf, 0xC0 + (cond << 3));		// コードの出力
        return bbuf;
      }
      AddErrorInfo(ERROR, 条件命令不正,
         string.Format(AsmMsg.IncorrectCC, Operand.ToString()));
      return bbuf;
    }

    /// <summary>
    /// RST命令の場合
    /// </summary>
    /// <returns></returns>
    private Dictionary<int, Binary> RST()
    {
      Dictionary<int, Binary> bbuf = new Dictionary<int, Binary>();
      // Restart targets allowed by the check below: multiples of 8 from 0 to 0x38.
      int[] value = new int[] { 0, 8, 0x10, 0x18, 0x20, 0x28, 0x30, 0x38 };
      int n1 = Calc(Operand).Value;
      if (Array.IndexOf(value, n1) < 0)
      {
        AddErrorInfo(ERROR, オペランド不正,
           string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
      }
      // For each allowed target, (n1 / 8) << 3 equals n1, so 0x28 gives 0xC7 + 0x28 = 0xEF.
      Output1Byte(ref bbuf, 0xC7 + ((n1 / 8) << 3));		// コードの出力
      return bbuf;
    }

    /// <summary>
    /// IM命令の場合
    /// </summary>
    /// <returns></returns>
    private Dictionary<int, Binary> IM()
    {
      Dictionary<int, Binary> bbuf = new Dictionary<int, Binary>();
      if (!Operand.Trim().ToString().Equals(""))
      {
        // Only modes 0, 1 and 2 emit code; the decimal 86 and 94 are 0x56 and 0x5E. Any other
        // value, or an empty operand, reaches the error below.
        switch (Calc(Operand).Value)
        {
          case 0:
            Output1Byte(ref bbuf, 0xED);
            Output1Byte(ref bbuf, 0x46);
            return bbuf;
          case 1:
            Output1Byte(ref bbuf, 0xED);
            Output1Byte(ref bbuf, 86);
            return bbuf;
          case 2:
            Output1Byte(ref bbuf, 0xED);
            Output1Byte(ref bbuf, 94);
            return bbuf;
        }
      }
      AddErrorInfo(ERROR, オペランド不正,
         string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
      return bbuf;

    }

    /// <summary>
    /// IN命令の場合
    /// </summary>
    /// <returns></returns>
    private Dictionary<int, Binary> IN()
    {
      Dictionary<int, Binary> bbuf = new Dictionary<int, Binary>();
      Tokens[] Ope = Operand.Trim().Split();
      if (Ope.Length != 2)
      {
        AddErrorInfo(ERROR, オペランド不正,
          string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
        return bbuf;
      }
      Param param1 = ParamAnalysis(Ope[0]);
      Param param2 = ParamAnalysis(Ope[1]);

      // The F,(C) form is accepted only with IsUndefined; F is matched as a P.Exp operand with
      // text "F", not as a register.
      if (IsUndefined && param1.Type == P.Exp && param1.Text.ToUpper().Equals("F")
         && param2.Paren && param2.Text.ToUpper().Equals("C"))
      {
        Output1Byte(ref bbuf, 0xED);
        Output1Byte(ref bbuf, 0x70);						// IN	F,(C)
        return bbuf;
      }
      // The (C) test comes before the (port) test, so "(C)" is never evaluated as a port number.
      // Register 7 gives 0x40 + 0x38 = 0x78.
      if (param1.Type == P.Reg && param2.Paren && param2.Text.ToUpper().Equals("C"))
      {
        Output1Byte(ref bbuf, 0xED);
        Output1Byte(ref bbuf, 0x40 + (param1.Value << 3));	// IN	r,(C)
        return bbuf;
      }
      // Port form: only A is allowed, and the parenthesised text is evaluated as an 8-bit port.
      if (param1.Type == P.Reg && param1.Text.Equals("A") && param2.Paren)
      {
        Output1Byte(ref bbuf, 0xDB);
        Output1Byte(ref bbuf, Byte(Calc(param2.Text)));	// IN	A,(port)
        return bbuf;
      }
      // Errors are split: a non-register destination gives a register error, while any other
      // unmatched combination gives an illegal-operand error.
      if (param1.Type != P.Reg)
      {
        AddErrorInfo(ERROR, レジスタ不正,
          string.Format(AsmMsg.IncorrectRegister, Ope[0].ToString()));
        return bbuf;
      }
      AddErrorInfo(ERROR, オペランド不正,
        string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
      return bbuf;
    }

    /// <summary>
    /// OUT命令の場合
    /// </summary>
    /// <returns></returns>
    private Dictionary<int, Binary> OUT()
    {
      Dictionary<int, Binary> bbuf = new Dictionary<int, Binary>();

      Tokens[] Ope = Operand.Trim().Split();
      if (Ope.Length != 2)
      {
        AddErrorInfo(ERROR, オペランド不正,
          string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
        return bbuf;
      }
      Param param1 = ParamAnalysis(Ope[0]);
      Param param2 = ParamAnalysis(Ope[1]);

      // The (C),0 form needs IsUndefined and the literal text "0" as the second operand.
      if (IsUndefined && param1.Paren && param1.Text.ToUpper().Equals("C")
         && param2.Type == P.Exp && param2.Text.Equals("0"))
      {
        Output1Byte(ref bbuf, 0xED);
        Output1Byte(ref bbuf, 0x71);						// OUT	(C),0
        return bbuf;
      }
      // As in IN, (C) is matched before (port); register 7 gives 0x41 + 0x38 = 0x79.
      if (param1.Paren && param1.Text.ToUpper().Equals("C") && param2.Type == P.Reg)
      {
        Output1Byte(ref bbuf, 0xED);
        Output1Byte(ref bbuf, 0x41 + (param2.Value << 3));	// OUT	(C),r
        return bbuf;
      }
      // Port form: only A may be written, and the parenthesised destination is the port
      // expression.
      if (param1.Paren && param2.Type == P.Reg && param2.Text.Equals("A"))
      {
        Output1Byte(ref bbuf, 0xD3);
        Output1Byte(ref bbuf, Byte(Calc(param1.Text)));	// OUT 	(port),A
        return bbuf;
      }
      // Error selection mirrors IN, but here it tests the source register, which is the second
      // operand.
      if (param2.Type != P.Reg)
      {
        AddErrorInfo(ERROR, レジスタ不正,
          string.Format(AsmMsg.IncorrectRegister, Ope[1].ToString()));
        return bbuf;
      }
      AddErrorInfo(ERROR, オペランド不正,
        string.Format(AsmMsg.IllegalOperand, Operand.ToString()));
      return bbuf;
    }

  }
}
