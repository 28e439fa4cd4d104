using System;
using System.Collections.Generic;
using System.Linq;

namespace Common {
  public class Lex09 : Lex {
    private const char FoldS = '\x0e';
    private const char FoldE = '\x0f';
    private List<string> Mnemonics = new ();
    private List<string> Directives = new ();
    private List<string> Registers;
    /// <summary>
    /// Opcodes that take no operand; the assembler reads the rest of their line as a comment.
    /// </summary>
    private HashSet<string> NoOperands = new ();
    private string Label;
    private string Opcode;
    private bool OS9 = false;
    private bool Undef = false;
    private bool H6309 = false;

    /// <summary>
    /// 空白でオペランドとコメントを区切る
    /// </summary>
    internal bool SeparateOP { get; set; } = true;

    /// <summary>
    /// When true every identifier in the label, opcode-call and operand fields takes the label
    /// colour, known or not; LexYC sets it for inline assembler, whose names are defined in C.
    /// </summary>
    internal bool IsColoredId { get; set; } = false;

    internal override string CommentString { get { return "*"; } }

    internal override string FoldString { get { return "***"; } }
    /// <summary>
    /// SetDirectiveList clears and refills Mnemonics, so it has to run before the CPU lists are
    /// appended.
    /// </summary>
    private void SetMnemonic() {
      SetDirectiveList();
      Set6809List();
      if (Undef) {
        SetUndefList();
      }
      if (H6309) {
        Set6309List();
      }
    }
    private void SetDirectiveList() {
      Directives.Clear();
      Directives.AddRange(new string[] { "BSZ", "ELSE", "ENDC", "ENDIF", "ENDM", "ENDP", "END", "EQU", "EXITM" });
      Directives.AddRange(new string[] { "FCB", "FCC", "FCN", "FCS", "FDB", "FQB" });
      Directives.AddRange(new string[] { "IF", "IFEQ", "IFGE", "IFGT", "IFLE", "IFLT", "IFNE", "IFP1", "IFDEF", "IFNDEF" });
      Directives.AddRange(new string[] { "IMPORT", "IRPC", "IRP", "LIB", "LOCAL", "MACRO", "NAM", "OPT", "ORG", "PAG" });
      Directives.AddRange(new string[] { "PROC", "REPT", "RMB", "RZB", "SETDP", "SET", "SPC", "TTL", "USE", "ZMB" });
      Directives.AddRange(new string[] { "$IF", "$ELIF", "$ELSE", "$ENDIF", "$WHILE", "$WEND", "$REPEAT", "$UNTIL", "$CONTINUE", "$BREAK" });
      // OS-9 のモジュール用疑似命令
      if (OS9) {
        Directives.AddRange(new string[] { "OS9", "MOD", "EMOD" });
      }
      Mnemonics.Clear();
      Mnemonics.AddRange(Directives);
      NoOperands.Clear();
      NoOperands.UnionWith(new string[] { "ELSE", "ENDIF", "PROC" });
      Registers = new List<string> { "A", "B", "D", "CC", "DP", "X", "Y", "S", "U", "PC", "PCR" };
    }
    private void Set6809List() {
      Mnemonics.AddRange(new string[] { "ABX", "ADCA", "ADCB", "ADDA", "ADDB", "ADDD", "ANDA", "ANDB", "ANDCC" });
      Mnemonics.AddRange(new string[] { "ASLA", "ASLB", "ASL", "ASRA", "ASRB", "ASR" });
      Mnemonics.AddRange(new string[] { "BCC", "LBCC", "BCS", "LBCS", "BEQ", "LBEQ", "BGE", "LBGE", "BGT", "LBGT" });
      Mnemonics.AddRange(new string[] { "BHI", "LBHI", "BHS", "LBHS", "BITA", "BITB", "BLE", "LBLE", "BLO", "LBLO" });
      Mnemonics.AddRange(new string[] { "BLS", "LBLS", "BLT", "LBLT", "BMI", "LBMI", "BNE", "LBNE", "BPL", "LBPL" });
      Mnemonics.AddRange(new string[] { "BRA", "LBRA", "BRN", "LBRN", "BSR", "LBSR", "BVC", "LBVC", "BVS", "LBVS" });
      Mnemonics.AddRange(new string[] { "CLRA", "CLRB", "CLR", "CMPA", "CMPB", "CMPD", "CMPS", "CMPU", "CMPX", "CMPY" });
      Mnemonics.AddRange(new string[] { "COMA", "COMB", "COM", "CWAI", "DAA", "DECA", "DECB", "DEC", "EORA", "EORB", "EXG" });
      Mnemonics.AddRange(new string[] { "INCA", "INCB", "INC", "JMP", "JSR", "LDA", "LDB", "LDD", "LDS", "LDU", "LDX", "LDY" });
      Mnemonics.AddRange(new string[] { "LEAS", "LEAU", "LEAX", "LEAY", "LSLA", "LSLB", "LSL", "LSRA", "LSRB", "LSR" });
      Mnemonics.AddRange(new string[] { "MUL", "NEGA", "NEGB", "NEG", "NOP", "ORA", "ORB", "ORCC", "PSHS", "PSHU", "PULS", "PULU" });
      Mnemonics.AddRange(new string[] { "ROLA", "ROLB", "ROL", "RORA", "RORB", "ROR", "RTI", "RTS", "SBCA", "SBCB", "SEX" });
      Mnemonics.AddRange(new string[] { "STA", "STB", "STD", "STS", "STU", "STX", "STY", "SUBA", "SUBB", "SUBD" });
      Mnemonics.AddRange(new string[] { "SWI", "SWI2", "SWI3", "SYNC", "TFR", "TSTA", "TSTB", "TST" });
      NoOperands.UnionWith(new string[] { "ABX", "ASLA", "ASLB", "ASRA", "ASRB", "CLRA", "CLRB", "COMA", "COMB", "DAA" });
      NoOperands.UnionWith(new string[] { "DECA", "DECB", "INCA", "INCB", "LSLA", "LSLB", "LSRA", "LSRB", "MUL", "NEGA", "NEGB" });
      NoOperands.UnionWith(new string[] { "NOP", "ROLA", "ROLB", "RORA", "RORB", "RTI", "RTS", "SEX", "SWI", "SWI2", "SWI3" });
      NoOperands.UnionWith(new string[] { "SYNC", "TSTA", "TSTB" });
    }
    private void SetUndefList() {
      Mnemonics.AddRange(new string[] { "ANDCC2", "ASLCC", "CLCA", "CLCB", "DCC", "DCCA", "DCCB", "FLAG", "FLAG2", "FLAG3", "FLAG4" });
      Mnemonics.AddRange(new string[] { "HCF", "HCF2", "HCF3", "LSRA2", "LSRB2", "LSR2", "NEGA2", "NEGB2", "NEG2" });
      Mnemonics.AddRange(new string[] { "NGCA", "NGCB", "NGC", "NOP2", "RST" });
      NoOperands.UnionWith(new string[] { "ASLCC", "CLCA", "CLCB", "DCCA", "DCCB", "HCF", "HCF2", "HCF3", "LSRA2", "LSRB2" });
      NoOperands.UnionWith(new string[] { "NEGA2", "NEGB2", "NGCA", "NGCB", "NOP2", "RST" });
    }
    private void Set6309List() {
      Mnemonics.AddRange(new string[] { "ADCD", "ADCR", "ADDE", "ADDF", "ADDW", "AIM", "ANDD", "ANDR", "ASLD", "ASRD" });
      Mnemonics.AddRange(new string[] { "BAND", "BEOR", "BIAND", "BIEOR", "BIOR", "BITD", "BITMD", "BOR" });
      Mnemonics.AddRange(new string[] { "CLRE", "CLRF", "CLRD", "CLRW", "CMPE", "CMPF", "CMPW", "CMPR" });
      Mnemonics.AddRange(new string[] { "COME", "COMF", "COMD", "COMW", "DECE", "DECF", "DECD", "DECW", "DIVD", "DIVQ" });
      Mnemonics.AddRange(new string[] { "EIM", "EORD", "EORR", "INCE", "INCF", "INCD", "INCW", "LDBT", "LDE", "LDF", "LDW", "LDQ", "LDMD" });
      Mnemonics.AddRange(new string[] { "LSRD", "LSRW", "MULD", "NEGD", "OIM", "ORD", "ORR", "PSHSW", "PSHUW", "PULSW", "PULUW" });
      Mnemonics.AddRange(new string[] { "ROLD", "ROLW", "RORD", "RORW", "SBCD", "SBCR", "SEXW", "STBT", "STE", "STF", "STW", "STQ" });
      Mnemonics.AddRange(new string[] { "SUBE", "SUBF", "SUBW", "SUBR", "TFM", "TIM", "TSTE", "TSTF", "TSTD", "TSTW", "TSTMD" });
      NoOperands.UnionWith(new string[] { "ASLD", "ASRD", "CLRE", "CLRF", "CLRD", "CLRW", "COME", "COMF", "COMD", "COMW" });
      NoOperands.UnionWith(new string[] { "DECE", "DECF", "DECD", "DECW", "INCE", "INCF", "INCD", "INCW", "LSRD", "LSRW", "NEGD" });
      NoOperands.UnionWith(new string[] { "PSHSW", "PSHUW", "PULSW", "PULUW", "ROLD", "ROLW", "RORD", "RORW", "SEXW" });
      NoOperands.UnionWith(new string[] { "TSTE", "TSTF", "TSTD", "TSTW" });
      // The 6309 adds the E, F, W and V registers.
      Registers.AddRange(new string[] { "E", "F", "W", "V" });
    }
    internal override Dictionary<string, int> Labels { get; set; } = new ();
    internal override HashSet<string> ExtLabels { get; set; } = new ();
    internal override List<Position> Ranges { get; set; } = new ();
    internal override bool IsCase { get; set; } = true;
    internal override Dictionary<string, char> Hilites { get; set; } = new ();

    /// <summary>
    /// The fields are set directly so the lists are built once.
    /// </summary>
    public Lex09(bool os9, bool undef, bool is6309) {
      OS9 = os9;
      Undef = undef;
      H6309 = is6309;
      SetMnemonic();
    }
    internal override void LexAnalysis(Code code) {
      if (!code.ReadOnly) {
        // CharColor is rebuilt to the text length only here. LineAnalysis writes to it by text
        // index, so it must be at least as long as the current Text.
        code.CharColor = new char[code.Text.Length];
        Labels.Clear();

        string txt = code.Text;
        int i = 0;
        while (i < txt.Length) {
          //折りたたみをスキップ
          if (txt[i].Equals(FoldS) || txt[i].Equals(FoldE)) {
            i++;
          }
          //ラベルの解析
          // Only a word in the first column is a label; a line starting with a blank, '*' or ';'
          // defines nothing.
          if (i < txt.Length && IsLabelTopChar(txt[i])) {
            Label = "";
            int index = i;
            while (!IsEOL(txt, i) && !IsBlank(txt[i]) && !txt[i].Equals(';')) {
              Label += txt[i++];
            }
            // A trailing colon is not part of the name, so "LOOP:" defines "LOOP".
            Label = (IsCase ? Label : Label.ToUpper()).TrimEnd(':');
            // Only the first definition is kept, with its text offset.
            if (!Label.Equals("") && !Labels.ContainsKey(Label)) {
              Labels.Add(Label, index);
            }
          }
          while (!IsEOL(txt, i)) {
            i++;
          }
          i++;
        }
      }
      code.CreateTextIndex();
    }
    internal override void LineAnalysis(Code code, int i, string hilite) {
      Ranges.Clear();
      string txt = code.Text;
      // The highlighted word is compared the same way label keys are stored.
      hilite = IsCase ? hilite : hilite.ToUpper();

      if (IsEOL(txt, i)) {
        return;
      }
      // '*' or ';' in the first column makes the whole line a comment.
      if (txt[i].Equals('*') || txt[i].Equals(';')) {
        while (!IsEOL(txt, i)) {
          code.CharColor[i++] = COLOR.Comment;
        }
        return;
      }
      //ラベル
      int index = i;
      Label = "";
      while (!IsEOL(txt, i) && !IsBlank(txt[i]) && !txt[i].Equals(';')) {
        Label += txt[i++];
      }
      if (!Label.Equals("")) {
        ColorWord(code, index, Label.TrimEnd(':'), hilite);
      }
      SkipBlank(code, ref i);
      //オペコード
      index = i;
      Opcode = "";
      while (!IsEOL(txt, i) && !IsBlank(txt[i]) && !txt[i].Equals(';')) {
        Opcode += txt[i++];
      }
      string op = Opcode.ToUpper();
      // Mnemonics also holds every directive, so Directives must be tested first. Names starting
      // with '$' ($IF, $WHILE and so on) get the macro colour; any other word is a macro call.
      if (Directives.Contains(op)) {
        for (int c = index; c < i; c++) {
          code.CharColor[c] = op.StartsWith("$") ? COLOR.Macro : COLOR.Directive;
        }
      }
      else if (Mnemonics.Contains(op)) {
        for (int c = index; c < i; c++) {
          code.CharColor[c] = COLOR.Opcode;
        }
      }
      else if (!Opcode.Equals("")) {
        ColorWord(code, index, Opcode, hilite);
      }
      SkipBlank(code, ref i);
      //オペランド
      if (!NoOperands.Contains(op)) {
        bool fcc = op.Equals("FCC") || op.Equals("FCN") || op.Equals("FCS");
        // top is true at the start of the operand and after a comma, where FCC takes a delimiter.
        bool top = true;
        while (!IsEOL(txt, i) && !txt[i].Equals(';') && !(SeparateOP && IsBlank(txt[i]))) {
          char ch = txt[i];
          //文字列の解析
          if (fcc && top && !char.IsLetterOrDigit(ch) && !",.$@%_!-&".Contains(ch) && !IsBlank(ch)) {
            // FCC takes any other character as the delimiter; "<" pairs with ">".
            char stopper = ch.Equals('<') ? '>' : ch;
            code.CharColor[i++] = COLOR.String;
            while (!IsEOL(txt, i)) {
              code.CharColor[i] = COLOR.String;
              if (txt[i++].Equals(stopper)) {
                break;
              }
            }
          }
          else if (ch.Equals('"') || ch.Equals('\'') && (!Mnemonics.Contains(op) || op.Equals("IRP") || op.Equals("IRPC"))) {
            code.CharColor[i++] = COLOR.String;
            while (!IsEOL(txt, i)) {
              code.CharColor[i] = COLOR.String;
              if (txt[i++].Equals(ch)) {
                break;
              }
            }
          }
          else if (ch.Equals('\'')) {
            // For instructions a single quote takes one character, and the closing quote is
            // optional, so 'A and 'A' are the same.
            code.CharColor[i++] = COLOR.String;
            if (!IsEOL(txt, i)) {
              code.CharColor[i++] = COLOR.String;
              if (!IsEOL(txt, i) && txt[i].Equals('\'')) {
                code.CharColor[i++] = COLOR.String;
              }
            }
          }
          //数値の解析
          else if (char.IsDigit(ch) || (ch.Equals('$') || ch.Equals('@') || ch.Equals('%')) && i + 1 < txt.Length && char.IsLetterOrDigit(txt[i + 1]) && !IsLabelTopChar(ch)) {
            i++;
            while (i < txt.Length && char.IsLetterOrDigit(txt[i])) {
              i++;
            }
          }
          //ラベルの解析
          else if (IsLabelTopChar(ch) && !(ch.Equals('@') && i + 1 < txt.Length && txt[i + 1] >= '0' && txt[i + 1] <= '7')) {
            index = i;
            Label = "";
            while (i < txt.Length && IsLabelChar(txt[i])) {
              Label += txt[i++];
            }
            // Register names are matched case-insensitively and take the directive colour.
            if (Registers.Contains(Label.ToUpper())) {
              for (int c = index; c < i; c++) {
                code.CharColor[c] = COLOR.Directive;
              }
            }
            else {
              ColorWord(code, index, Label, hilite);
            }
          }
          else {
            i++;
          }
          top = ch.Equals(',');
        }
      }
      // Whatever follows the operand up to the end of the line is the comment.
      SkipBlank(code, ref i);
      while (!IsEOL(txt, i)) {
        code.CharColor[i++] = COLOR.Comment;
      }
    }
    /// <summary>
    /// Colours a name as a label when it is defined here or in another file, and adds it to the
    /// highlight ranges when it equals the highlighted word.
    /// </summary>
    private void ColorWord(Code code, int index, string word, string hilite) {
      string key = IsCase ? word : word.ToUpper();
      if (IsColoredId || Labels.ContainsKey(key) || ExtLabels.Contains(key)) {
        for (int c = index; c < index + word.Length; c++) {
          code.CharColor[c] = COLOR.Label;
        }
      }
      if (!hilite.Equals("") && key.Equals(hilite)) {
        Ranges.Add(new Position(index, index + word.Length));
      }
    }
    private void SkipBlank(Code code, ref int i) {
      while (i < code.Text.Length && IsBlank(code.Text[i])) {
        code.CharColor[i++] = COLOR.Control;
      }
    }
    private bool IsEOL(string text, int i) {
      return (i >= text.Length || text[i].Equals('\n'));
    }
    internal override Position GetSelectedWord(Code code, int line, int idx) {
      // Tokens are scanned from the start of the line, one character or one whole identifier at
      // a time; the result is the last token that starts at or before idx.
      int s = code.FileIndex[code.TextIndex[line].Line].Start;
      string word = "";
      while (s <= idx) {
        word = code.Text[s++].ToString();
        if (IsLabelTopChar(word[0])) {
          while (s < code.Text.Length && IsLabelChar(code.Text[s])) {
            word += code.Text[s++];
          }
        }
      }
      return new Position(s - word.Length, s);
    }
    internal override bool CheckLabelName(string name) {
      // A valid name starts with a letter, '_', '.' or '@', goes on with label characters and is
      // not a lone '_', '.' or '@'.
      if (name.Equals("") || !name.Skip(1).All(c => IsLabelChar(c))) {
        return false;
      }
      if (name.Equals("_") || name.Equals(".") || name.Equals("@")) {
        return false;
      }
      if (!IsLabelTopChar(name[0])) {
        return false;
      }
      return true;
    }
    private bool IsLabelTopChar(char c) {
      return (char.IsLetter(c) || c.Equals('_') || c.Equals('.') || c.Equals('@'));
    }
    private bool IsLabelChar(char c) {
      return (char.IsLetterOrDigit(c) || c.Equals('_') || c.Equals('.') || c.Equals('$'));
    }
    internal override bool IsAssistTopChar(char c) {
      return IsLabelTopChar(c) || c.Equals('$');
    }
    internal override bool IsAssistChar(char c) {
      return IsLabelChar(c);
    }

    /// <summary>
    /// The same dictionary instance is cleared and returned on every call, so a caller must copy it
    /// to keep its contents.
    /// </summary>
    private Dictionary<string, char> words = new ();
    internal override Dictionary<string, char> GetWordList(Code code, int csr, int tocase) {
      words.Clear();
      // At the very start of a line, where a label is defined, an empty list is returned.
      if (csr > 0 && !code.Text[csr - 1].Equals('\n') && !code.Text[csr - 1].Equals(FoldS)) {
        foreach (var l in Labels) {
          words.Add(l.Key, COLOR.Label);
        }
        foreach (var l in ExtLabels) {
          if (!words.ContainsKey(l)) {
            words.Add(l, COLOR.Label);
          }
        }
        foreach (var d in Directives) {
          // tocase 2 gives upper case, 1 gives lower case, and any other value keeps the stored
          // spelling.
          var t = tocase == 2 ? d.ToUpper() : tocase == 1 ? d.ToLower() : d;
          if (!words.ContainsKey(t)) {
            words.Add(t, t[0].Equals('$') ? COLOR.Macro : COLOR.Directive);
          }
        }
        foreach (var m in Mnemonics) {
          var t = tocase == 2 ? m.ToUpper() : tocase == 1 ? m.ToLower() : m;
          if (!words.ContainsKey(t)) {
            words.Add(t, COLOR.Opcode);
          }
        }
        foreach (var r in Registers) {
          var t = tocase == 2 ? r.ToUpper() : tocase == 1 ? r.ToLower() : r;
          if (!words.ContainsKey(t)) {
            words.Add(t, COLOR.Directive);
          }
        }
      }
      return words;
    }
  }
}
