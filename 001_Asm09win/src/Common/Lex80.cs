/*
 * Lexes 8080/Z80 assembler source for an editor: it builds keyword tables, finds label
 * definitions, colors characters, highlights matches and supplies completion words. The
 * constructor and the IsZ80/IsUndef setters rebuild Directives, Mnemonics and Registers through
 * SetMnemonic. LexAnalysis scans the whole text once to fill Labels and allocate CharColor.
 * LineAnalysis then reads those tables to write colors into code.CharColor and collect Ranges for
 * the hilite word, so it depends on LexAnalysis having allocated CharColor for the current text.
 * Label and Opcode are scratch fields shared between the steps of LineAnalysis.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common {
  public class Lex80 : Lex {
    /// <summary>
    /// Fold marker characters embedded in the text; LexAnalysis skips them like line breaks.
    /// </summary>
    private const char FoldS = '\x0e';
    private const char FoldE = '\x0f';
    /// <summary>
    /// Holds the directives followed by the CPU instructions, and may contain duplicates such as
    /// SET. LineAnalysis tests Directives first, so a name in both lists is colored as a directive.
    /// </summary>
    private List<string> Mnemonics = new ();
    private List<string> Directives = new ();
    /// <summary>
    /// Replaced as a whole by Set8080List or SetZ80List; it stays null until SetMnemonic has run
    /// once.
    /// </summary>
    private List<string> Registers;
    private string Label;
    private string Opcode;
    private bool Z80 = true;
    private bool Undef = false;

    /// <summary>
    /// Setting either flag rebuilds every keyword list at once, so lexing afterwards uses the new
    /// CPU mode.
    /// </summary>
    internal bool IsZ80 {
      set {
        Z80 = value;
        SetMnemonic();
      }
    }

    internal bool IsUndef {
      set {
        Undef = value;
        SetMnemonic();
      }
    }

    internal override string CommentString { get { return ";"; } }

    internal override string FoldString { get { return "***"; } }
    private void SetMnemonic() {
      SetDirectiveList();
      if (Z80) {
        SetZ80List();
      }
      else {
        Set8080List();
      }
    }
    /// <summary>
    /// Must run before the CPU list methods, because it clears Mnemonics and seeds it with the
    /// directives, and those methods only append.
    /// </summary>
    private void SetDirectiveList() {
      Directives.Clear();
      Directives.Add("ORG");
      Directives.Add("END");
      Directives.Add("EQU");
      Directives.Add("SET");
      Directives.Add("DB");
      Directives.Add("DEFB");
      Directives.Add("DW");
      Directives.Add("DEFW");
      Directives.Add("DS");
      Directives.Add("DEFS");
      Directives.Add("INCLUDE");
      Directives.Add("MACLIB");
      Directives.Add("IF");
      Directives.Add("IFDEF");
      Directives.Add("IFNDEF");
      Directives.Add("ELSE");
      Directives.Add("ENDIF");
      Directives.Add("MACRO");
      Directives.Add("LOCAL");
      Directives.Add("REPT");
      Directives.Add("IRPC");
      Directives.Add("IRP");
      Directives.Add("ENDM");
      Directives.Add("EXITM");
      Directives.Add(".Z80");
      Directives.Add(".8080");
      Directives.Add("ASEG");
      Directives.Add("PAGE");
      Directives.Add("TITLE");
      Directives.Add("CSEG");
      Directives.Add("DSEG");
      Directives.Add("PUBLIC");
      Directives.Add("EXT");
      Directives.Add("EXTRN");
      Directives.Add("PROC");
      Directives.Add("ENDP");
      Directives.Add("GOTO");
      Directives.Add("$IF");
      Directives.Add("$ELIF");
      Directives.Add("$ELSE");
      Directives.Add("$ENDIF");
      Directives.Add("$WHILE");
      Directives.Add("$WEND");
      Directives.Add("$REPEAT");
      Directives.Add("$UNTIL");
      Directives.Add("$CONTINUE");
      Directives.Add("$BREAK");
      Mnemonics.Clear();
      Mnemonics.AddRange(Directives);
    }
    private void Set8080List() {
      Mnemonics.Add("MOV");
      Mnemonics.Add("MVI");
      Mnemonics.Add("LDAX");
      Mnemonics.Add("LDA");
      Mnemonics.Add("STAX");
      Mnemonics.Add("STA");
      Mnemonics.Add("LXI");
      Mnemonics.Add("LHLD");
      Mnemonics.Add("SHLD");
      Mnemonics.Add("SPHL");
      Mnemonics.Add("XCHG");
      Mnemonics.Add("XTHL");
      Mnemonics.Add("PUSH");
      Mnemonics.Add("POP");
      Mnemonics.Add("RLC");
      Mnemonics.Add("RAL");
      Mnemonics.Add("RRC");
      Mnemonics.Add("RAR");
      Mnemonics.Add("ADD");
      Mnemonics.Add("ADI");
      Mnemonics.Add("ADC");
      Mnemonics.Add("ACI");
      Mnemonics.Add("INR");
      Mnemonics.Add("SUB");
      Mnemonics.Add("SUI");
      Mnemonics.Add("SBB");
      Mnemonics.Add("SBI");
      Mnemonics.Add("DCR");
      Mnemonics.Add("DAD");
      Mnemonics.Add("INX");
      Mnemonics.Add("DCX");
      Mnemonics.Add("ANA");
      Mnemonics.Add("ANI");
      Mnemonics.Add("ORA");
      Mnemonics.Add("ORI");
      Mnemonics.Add("XRA");
      Mnemonics.Add("XRI");
      Mnemonics.Add("CMA");
      Mnemonics.Add("CMC");
      Mnemonics.Add("STC");
      Mnemonics.Add("CMP");
      Mnemonics.Add("CPI");
      Mnemonics.Add("JMP");
      Mnemonics.Add("JNZ");
      Mnemonics.Add("JZ");
      Mnemonics.Add("JNC");
      Mnemonics.Add("JC");
      Mnemonics.Add("JPO");
      Mnemonics.Add("JPE");
      Mnemonics.Add("JP");
      Mnemonics.Add("JM");
      Mnemonics.Add("PCHL");
      Mnemonics.Add("CALL");
      Mnemonics.Add("CNZ");
      Mnemonics.Add("CZ");
      Mnemonics.Add("CNC");
      Mnemonics.Add("CC");
      Mnemonics.Add("CPO");
      Mnemonics.Add("CPE");
      Mnemonics.Add("CP");
      Mnemonics.Add("CM");
      Mnemonics.Add("RET");
      Mnemonics.Add("RNZ");
      Mnemonics.Add("RZ");
      Mnemonics.Add("RNC");
      Mnemonics.Add("RC");
      Mnemonics.Add("RPO");
      Mnemonics.Add("RPE");
      Mnemonics.Add("RP");
      Mnemonics.Add("RM");
      Mnemonics.Add("RST");
      Mnemonics.Add("NOP");
      Mnemonics.Add("HLT");
      Mnemonics.Add("DI");
      Mnemonics.Add("EI");
      Mnemonics.Add("IN");
      Mnemonics.Add("OUT");
      Mnemonics.Add("DAA");
      // The 8080 register set includes M and PSW, which the Z80 set lacks.
      Registers = new List<string> { "A", "B", "C", "D", "E", "H", "L", "M", "AF", "BC", "DE", "HL", "SP", "PSW" };
    }
    private void SetZ80List() {
      Mnemonics.Add("LD");
      Mnemonics.Add("LDI");
      Mnemonics.Add("LDIR");
      Mnemonics.Add("LDD");
      Mnemonics.Add("LDDR");
      Mnemonics.Add("EX");
      Mnemonics.Add("EXX");
      Mnemonics.Add("PUSH");
      Mnemonics.Add("POP");
      Mnemonics.Add("RLCA");
      Mnemonics.Add("RLA");
      Mnemonics.Add("RLC");
      Mnemonics.Add("RL");
      Mnemonics.Add("RRCA");
      Mnemonics.Add("RRA");
      Mnemonics.Add("RRC");
      Mnemonics.Add("RR");
      Mnemonics.Add("SLA");
      Mnemonics.Add("SRA");
      Mnemonics.Add("SRL");
      Mnemonics.Add("ADD");
      Mnemonics.Add("ADC");
      Mnemonics.Add("INC");
      Mnemonics.Add("SUB");
      Mnemonics.Add("SBC");
      Mnemonics.Add("DEC");
      Mnemonics.Add("AND");
      Mnemonics.Add("OR");
      Mnemonics.Add("XOR");
      Mnemonics.Add("CPL");
      Mnemonics.Add("NEG");
      Mnemonics.Add("CCF");
      Mnemonics.Add("SCF");
      Mnemonics.Add("BIT");
      Mnemonics.Add("SET");
      Mnemonics.Add("RES");
      Mnemonics.Add("CPI");
      Mnemonics.Add("CPIR");
      Mnemonics.Add("CPD");
      Mnemonics.Add("CPDR");
      Mnemonics.Add("CP");
      Mnemonics.Add("JP");
      Mnemonics.Add("JR");
      Mnemonics.Add("DJNZ");
      Mnemonics.Add("CALL");
      Mnemonics.Add("RET");
      Mnemonics.Add("RETI");
      Mnemonics.Add("RETN");
      Mnemonics.Add("RST");
      Mnemonics.Add("NOP");
      Mnemonics.Add("HALT");
      Mnemonics.Add("DI");
      Mnemonics.Add("EI");
      Mnemonics.Add("IM");
      Mnemonics.Add("IN");
      Mnemonics.Add("INI");
      Mnemonics.Add("INIR");
      Mnemonics.Add("IND");
      Mnemonics.Add("INDR");
      Mnemonics.Add("OUT");
      Mnemonics.Add("OUTI");
      Mnemonics.Add("OTIR");
      Mnemonics.Add("OUTD");
      Mnemonics.Add("OTDR");
      Mnemonics.Add("DAA");
      Mnemonics.Add("RLD");
      Mnemonics.Add("RRD");
      // SLL and the IX/IY half registers are recognized only when undocumented instructions are
      // enabled.
      if (Undef) {
        Mnemonics.Add("SLL");
      }
      Registers = new List<string> { "A", "B", "C", "D", "E", "H", "L", "AF", "BC", "DE", "HL", "SP", "IX", "IY" };
      if (Undef) {
        Registers.Add("IXH");
        Registers.Add("IXL");
        Registers.Add("IYH");
        Registers.Add("IYL");
      }
    }
    internal override Dictionary<string, int> Labels { get; set; } = new ();
    internal override HashSet<string> ExtLabels { get; set; } = new ();
    internal override List<Position> Ranges { get; set; } = new ();
    internal override bool IsCase { get; set; } = true;
    internal override Dictionary<string, char> Hilites { get; set; } = new ();

    /// <summary>
    /// Assigning the fields directly and calling SetMnemonic once builds the lists a single time;
    /// the setters would rebuild them twice.
    /// </summary>
    public Lex80(bool z80, bool undef) {
      Z80 = z80;
      Undef = undef;
      SetMnemonic();
    }
    /// <summary>
    /// Collects label definitions: for each statement it skips blanks and takes a leading
    /// identifier as a label, keyed by its name with '$' removed, at the offset of its first
    /// character. Only the first definition of a name is kept. For example "  loop$1: ld a,b"
    /// stores "loop1". When the text is read-only, nothing is recomputed, but the text index is
    /// still rebuilt.
    /// </summary>
    internal override void LexAnalysis(Code code) {
      if (!code.ReadOnly) {
        code.CharColor = new char[code.Text.Length];
        Labels.Clear();

        int i = 0;
        while (i < code.Text.Length) {
          //改行・折りたたみをスキップ
          if (code.Text[i].Equals('\n') || code.Text[i].Equals('!') || code.Text[i].Equals(FoldS) || code.Text[i].Equals(FoldE)) {
            i++;
            continue;
          }
          while (i < code.Text.Length && IsBlank(code.Text[i])) {
            i++;
          }
          //文字列をスキップ
          if (i < code.Text.Length && (code.Text[i].Equals('"') || code.Text[i].Equals('\''))) {
            char sc = code.Text[i++];
            while (i < code.Text.Length && !code.Text[i].Equals('\n')) {
              if (code.Text[i++].Equals(sc)) {
                break;
              }
            }
            continue;
          }
          //ラベルの解析
          if (i < code.Text.Length && (IsLabelTopChar(code.Text[i]) || code.Text[i].Equals('$'))) {
            Label = "";
            int index = i;
            do {
              Label += code.Text[i++];
            } while (i < code.Text.Length && (IsLabelChar(code.Text[i]) || code.Text[i].Equals('$')));
            // A mnemonic or directive counts as a label only when a colon follows it, so an
            // indented "ld a,b" adds nothing but "nop:" adds "nop".
            if (Mnemonics.Contains(Label.ToUpper()) && i < code.Text.Length) {
              if (!code.Text[i].Equals(':')) {
                Label = "";
              }
            }
            if (!Label.Equals("")) {
              // With IsCase off, names are stored upper-cased, so lookups must normalize the same
              // way.
              Label = (IsCase ? Label : Label.ToUpper()).Replace("$","");
              if (!Labels.ContainsKey(Label)) {
                Labels.Add(Label, index);
              }
            } 
          }
          while (!IsEOL(code.Text, i)) {
            i++;
          }
        }
      }
      code.CreateTextIndex();
    }
    /// <summary>
    /// Colors one text line starting at i, which may hold several statements separated by '!'. Each
    /// statement runs through up to two leading fields (label, then opcode), then operands, then a
    /// trailing comment. Ranges is cleared on each call and receives every occurrence of hilite.
    /// </summary>
    internal override void LineAnalysis(Code code, int i, string hilite) {
      Ranges.Clear();
      string txt = code.Text;

      while (i < txt.Length && !txt[i].Equals('\n')) {
        // Skips the '!' that ended the previous statement; that character itself is left
        // uncolored.
        if (txt[i].Equals('!')) {
          i++;
        }
        if (i < txt.Length) {
          if (txt[i].Equals('*') || txt[i].Equals(';')) {
            while (!IsEOL(txt, i)) {
              code.CharColor[i++] = COLOR.Comment;
            }
          }
          else {
            // sw counts fields. Field 0 may be a label ending in ':'; the loop stops at the first
            // directive or mnemonic, at an empty field, or after two fields. For "start: ld a,1",
            // field 0 is "start", and field 1 is "ld", which sets Opcode to "LD".
            int sw = 0;
            while (sw < 2) {
              while (i < txt.Length && IsBlank(txt[i])) {
                code.CharColor[i++] = COLOR.Control;
              }
              Label = "";
              Opcode = "";
              int index = i;
              if (i < txt.Length && (txt[i].Equals('\'') || txt[i].Equals('"') || txt[i].Equals('<'))) {
                break;
              }
              // In the first field a colon ends the name, while in a later field it is kept as
              // part of the text.
              while (!IsEOL(txt, i) && !IsBlank(txt[i]) && !txt[i].Equals(';') && (!txt[i].Equals(':') || sw>0)) {
                Label += txt[i++];
              }
              if (!Label.Equals("")) {
                if (i < txt.Length && txt[i].Equals(':') && sw==0) {
                  // Appending '$' keeps a colon-terminated name such as "nop:" from matching a
                  // directive or mnemonic; chkLabel strips the '$' again before the label lookup.
                  // A second colon ("::") is consumed as well.
                  Label += "$";
                  if (++i < txt.Length && txt[i].Equals(':')) {
                    i++;
                  }
                }
                string chkLabel = (IsCase ? Label : Label.ToUpper()).Replace("$", "");
                if (Directives.Contains(Label.ToUpper())) {
                  for (int c = index; c < i; c++) {
                    // Directives beginning with '$', such as $IF, get the Macro color instead of
                    // Directive.
                    code.CharColor[c] = Label.StartsWith("$") ? COLOR.Macro : COLOR.Directive;
                  }
                  Opcode = Label.ToUpper();
                  break;
                }
                if (Mnemonics.Contains(Label.ToUpper())) {
                  for (int c = index; c < i; c++) {
                    code.CharColor[c] = COLOR.Opcode;
                  }
                  Opcode = Label.ToUpper();
                  break;
                }
                if (Labels.ContainsKey(chkLabel) || ExtLabels.Contains(chkLabel)) {
                  for (int c = index; c < i; c++) {
                    code.CharColor[c] = COLOR.Label;
                  }
                }
                // hilite is normalized here so that the operand comparisons further down use the
                // same case and '$' rules as the labels.
                hilite = (IsCase ? hilite : hilite.ToUpper()).Replace("$","");
                if (!hilite.Equals("") && chkLabel.Equals(hilite)) {
                  // The range runs up to i, so it includes any trailing colons.
                  Ranges.Add(new Position(index, i));
                }
              }
              else {
                break;
              }
              sw++;
            }
            while (i < txt.Length && IsBlank(txt[i])) {
              code.CharColor[i++] = COLOR.Control;
            }
            if (i < txt.Length && txt[i].Equals(';')) {
              while (!IsEOL(txt, i)) {
                code.CharColor[i++] = COLOR.Comment;
              }
            }
          }
          while (!IsEOL(txt, i)) {
            //数値の解析
            if (char.IsDigit(txt[i])) {
              i++;
              while (i < txt.Length && (char.IsDigit(txt[i]) || txt[i] >= 'A' && txt[i] <= 'F' || txt[i] >= 'a' && txt[i] <= 'f')) {
                i++;
              }
              string point = i >= txt.Length ? "" : txt[i].ToString().ToUpper();
              if (point.Equals("B") || point.Equals("H") || point.Equals("D") || point.Equals("O") || point.Equals("Q")) {
                i++;
              }
            }
            //ラベルの解析
            else if (IsLabelTopChar(txt[i]) || txt[i].Equals('$')) {
              int index = i;
              Label = txt[i++].ToString();
              while (i < txt.Length && (IsLabelChar(txt[i]) || txt[i].Equals('$'))) {
                Label += txt[i++];
              }
              // Registers are tested before labels, so a label that shares a register's name is
              // colored as a register.
              if (Registers.Contains(Label.ToUpper())) {
                while (index < i) {
                  code.CharColor[index++] = COLOR.Directive;
                }
              }
              else {
                Label = (IsCase ? Label : Label.ToUpper()).Replace("$","");
                if (!hilite.Equals("") && Label.Equals(hilite.Replace("$",""))) {
                  Ranges.Add(new Position(index, index + hilite.Length));
                }
                if (Labels.ContainsKey(Label) || ExtLabels.Contains(Label)) {
                  while (index < i) {
                    code.CharColor[index++] = COLOR.Label;
                  }
                }
              }
            }
            //文字列の解析
            else if (!Mnemonics.Contains(Opcode) || Opcode.Equals("IRP") || Opcode.Equals("IRPC")) {
              if (i < txt.Length && (txt[i].Equals('"') || txt[i].Equals('\'') || txt[i].Equals('<'))) {
                char stopper = txt[i].Equals('<') ? '>' : txt[i];
                code.CharColor[i++] = COLOR.String;
                while (i < txt.Length && !txt[i].Equals('\n')) {
                  code.CharColor[i] = COLOR.String;
                  if (txt[i++].Equals(stopper)) {
                    break;
                  }
                }
              }
              else {
                i++;
              }
            }
            else {
              if (i < txt.Length && (txt[i].Equals('\'') || txt[i].Equals('"'))) {
                char stopper = txt[i];
                code.CharColor[i++] = COLOR.String;
                while (i < txt.Length && !txt[i].Equals('\n')) {
                  code.CharColor[i] = COLOR.String;
                  if (i < txt.Length && txt[i++].Equals(stopper)) {
                    break;
                  }
                }
              }
              else {
                i++;
              }
            }
            // Stops at ';' so the trailing-comment code below colors the comment.
            if (IsEOL(txt, i) || txt[i].Equals(';')) {
              break;
            }
          }
          // Blanks after the operands get the Control color, and whatever remains up to the
          // statement end is colored as a comment.
          while (i < txt.Length && IsBlank(txt[i])) {
            code.CharColor[i++] = COLOR.Control;
          }
          while (!IsEOL(txt, i)) {
            code.CharColor[i++] = COLOR.Comment;
          }
        }
      }
    }
    /// <summary>
    /// '!' ends a statement just as a newline does.
    /// </summary>
    private bool IsEOL(string text, int i) {
      return (i >= text.Length || text[i].Equals('\n') || text[i].Equals('!'));
    }
    /// <summary>
    /// Walks forward from the start of the source line containing the display line, taking
    /// identifiers whole and any other character alone, until it passes idx. It returns the span of
    /// the last token. For "ld hl,foo" with idx 7, the tokens end at 2, 3, 5, 6 and 9, giving
    /// (6,9). If idx lies before the line start, an empty span is returned.
    /// </summary>
    internal override Position GetSelectedWord(Code code, int line, int idx) {
      int s = code.FileIndex[code.TextIndex[line].Line].Start;
      string word = "";
      while (s <= idx) {
        word = code.Text[s++].ToString();
        if (IsLabelTopChar(word[0]) || word[0].Equals('$')) {
          while (s < code.Text.Length && (IsLabelChar(code.Text[s]) || code.Text[s].Equals('$'))) {
            word += code.Text[s++];
          }
        }
      }
      return new Position(s - word.Length, s);
    }
    /// <summary>
    /// Rejects empty names, names containing a non-label character (including '$'), the single
    /// characters "@", "_" and "?", and names starting with a digit. For example "1abc" fails and
    /// "_x" passes.
    /// </summary>
    internal override bool CheckLabelName(string name) {
      if (name.Equals("") || !name.All(c => IsLabelChar(c))) {
        return false;
      }
      if (name.Equals("@") || name.Equals("_") || name.Equals("?")) {
        return false;
      }
      if (!IsLabelTopChar(name[0])) {
        return false;
      }
      return true;
    }
    private bool IsLabelTopChar(char c) {
      return (char.IsLetter(c) || c.Equals('_') || c.Equals('?') || c.Equals('@'));
    }
    private bool IsLabelChar(char c) {
      return (char.IsLetterOrDigit(c) || c.Equals('_') || c.Equals('?') || c.Equals('@'));
    }
    /// <summary>
    /// Completion may start at '$', but '$' does not continue a completion word.
    /// </summary>
    internal override bool IsAssistTopChar(char c) {
      return IsLabelTopChar(c) || c.Equals('$');
    }
    internal override bool IsAssistChar(char c) {
      return IsLabelChar(c);
    }

    /// <summary>
    /// Reused on each call; the returned dictionary is the same instance and is cleared by the next
    /// call.
    /// </summary>
    private Dictionary<string, char> words = new ();
    /// <summary>
    /// Returns nothing when the cursor is at the start of a line. Otherwise labels are added first,
    /// so a name that is both a label and a keyword keeps the Label color, and later duplicates are
    /// skipped. A tocase of 2 upper-cases keywords, 1 lower-cases them, and any other value leaves
    /// them as stored.
    /// </summary>
    internal override Dictionary<string, char> GetWordList(Code code, int csr, int tocase) {
      words.Clear();
      if (csr>0 && !code.Text[csr - 1].Equals('\n')) {
        // Labels needs no duplicate check: its keys are unique and the dictionary is empty at this
        // point.
        foreach (var l in Labels) {
          words.Add(l.Key, COLOR.Label);
        }
        foreach (var l in ExtLabels) {
          if (!words.ContainsKey(l)) {
            words.Add(l, COLOR.Label);
          }
        }
        foreach (var d in Directives) {
          var t = tocase == 2 ? d.ToUpper() : tocase == 1 ? d.ToLower() : d;
          if (!words.ContainsKey(t)) {
            words.Add(t, t[0].Equals('$')? COLOR.Macro : COLOR.Directive);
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
