/*
 * Assembles 8080 or Z80 source and answers queries about it. Execute rebuilds every symbol table,
 * splits physical lines on '!' into logical lines and loads the mnemonic and reserved-word tables.
 * It can prune unused PROC blocks, then runs Pass1 and Pass2 and, in relocatable mode, builds the
 * relocatable object. The scanning helpers call LineAnalysis on each line and then read the
 * instance fields Label, Opcode and Operand. Expressions go through a recursive-descent chain from
 * HIGH/LOW down to numbers, labels, '$' and parentheses; each value carries a segment, so every
 * operator can check relocatable and external operands. Errors are kept only on the last pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Common;
using AsmLibrary;

namespace AsmLibrary
{
    public partial class Asm80Lib : AsmLib
    {
        private LIST<string> Registers;
        private LIST<string> DefLabel;
        private LIST<string> DupLabel;
        private HashSet<string> ProcList;

        /// <summary>
        /// CodeTable and ResvTable are built with a fixed false flag, while the label, macro and
        /// public/external tables follow IsCase.
        /// </summary>
        private TABLE<string,int> CodeTable;
        private TABLE<string,int> ResvTable;
        /// <summary>
        /// Maps a symbol to its address and segment. LabelInformation skips keys that contain a
        /// comma, and GetLabelValue writes the current PC back into Extrn entries.
        /// </summary>
        private TABLE<string,SegAddress> LabelTable;
        private TABLE<string,List<string>> MacroParam;
        private TABLE<string,List<AsmText>> MacroTable;
        private TABLE<string,string> PubLabel;
        private TABLE<string,string> ExtLabel;

        /// <summary>
        /// Execute compares this against MaxPass to report an aborted assembly, and GetLabelValue
        /// reports undefined labels only once it is at least 2.
        /// </summary>
        private int Pass;
        private int PC;
        /// <summary>
        /// A '$' in an expression evaluates to this value, in the current Seg.
        /// </summary>
        private int beforePC;
        private int Line;
        private int Pos;
        private int Location;

        private int CntLib;
        private int CntProc;
        private int CntMacro;
        private int CntLocal;
        private int CntSIf;
        private int CntSWhile;
        private int CntSRepeat;
        
        private string SFile;
        private int SLine;
        /// <summary>
        /// The line key that the three-argument AddErrorInfo attaches to each error it records.
        /// </summary>
        private int LKey;

        private bool IsContinue;
        private bool IsFatal;
        /// <summary>
        /// While false, AddErrorInfo drops every error except 条件命令不正.
        /// </summary>
        private bool IsAssemble;
        /// <summary>
        /// AddErrorInfo records nothing until this is true, so earlier passes never report the same
        /// fault twice.
        /// </summary>
        private bool IsLastPass;

        private List<KeyValuePair<int,string>> AsmList = new List<KeyValuePair<int,string>>();
        private List<AsmLib.ErrorInfo> Err = new List<AsmLib.ErrorInfo>();
        private LIST<string> Directives = new LIST<string>(false);
        private LIST<string> Mnemonic = new LIST<string>(false);
        private LIST<string> Operators = new LIST<string>(false){
                                        "MOD", "NOT", "AND", "OR", "XOR", 
                                        "EQ", "NE", "GT", "GE", "LT", "LE", 
                                        "SHL", "SHR", "HIGH", "LOW" , "NULL"};
        private Dictionary<int,Binary> Obj = new Dictionary<int,Binary>();
        private List<byte> RelObj = new List<byte>();
        private List<RelocatableObject> LinkObj = new List<RelocatableObject>();
        private Stack<IfCondition> ifstack = new Stack<IfCondition>();
        private Stack<TABLE<string,string>> paramstack = new Stack<TABLE<string,string>>();
        private Stack<int> procstack = new Stack<int>();

        /// <summary>
        /// Gives '$' its segment, so a '$' inside Cseg or Dseg is relocatable rather than absolute.
        /// </summary>
        private Segment Seg = Segment.Aseg;

        // 現在処理中の区画
        private string Label = "";
        private string PLabel = "";
        private string Opcode = "";
        private string Comment = "";
        /// <summary>
        /// The tokens of the current operand, filled by LineAnalysis. The file scans, PROC pruning
        /// and include flattening all read this field.
        /// </summary>
        private Tokens Operand = new Tokens();
        private string operand = "";

        public override string SourceName { get; internal set; } = "";

        // マクロ命令処理中の一時ラベル用
        private const string ContLabel = "@??CONT";
        private const string BrkLabel = "@??BRK";
        private const string TrueLabel = "@??TRUE";
        private const string ElseLabel = "@??ELSE";
        private const string ExitLabel = "@??EXIT";

        // エラー種別
        private const int NORMAL = 0, WARNING = -1, ERROR = -2, MESSAGE = 0;
        // エラーコード
        private const int
            未定義命令 = 10,
            ラベル重複定義 = 21,
            ラベル不正 = 22,
            マクロ不正 = 24,
            オペランド不正 = 30,
            式不正 = 80,
            値不正 = 82,
            レジスタ不正 = 40,
            ORG不正 = 60,
            命令不正 = 62,
            処理不正 = 64,
            条件命令不正 = 66,
            ファイル処理不正 = 68,
            ブランチ不正 = 70,
            リンク不正 = 50,
            未使用PROC除去 = 80;

        // アセンブラモード
        public override int AsmMode
        {
            // Read each time, so it follows any later change to IsZ80, including the one
            // Convert80toZ makes.
            get { return IsZ80 ? Z80 : I8080; }
        }

        // アセンブリリスト
        public override KeyValuePair<int, string>[] AssembleList
        {
            // ToArray hands callers a new array, so they cannot change the internal list.
            get { return AsmList.ToArray(); }
        }

        // エラー情報
        public override ErrorInfo[] ErrorInformation
        {
            get { return Err.ToArray(); }
        }

        // ラベル情報
        public override Dictionary<string, int> LabelInformation
        {
            // Builds a fresh dictionary on each read. A name gets '*' when it is external and an
            // apostrophe when it is in any other non-absolute segment. For example, an external
            // PUTC is listed as "PUTC*" and a Cseg label MAIN as "MAIN'".
            get {
                var list = new Dictionary<string,int>();
                foreach (var item in LabelTable)
                {
                    var label = item.Key;

                    // Keys containing a comma are left out of the result.
                    if (label.Contains(",")) continue;

                    if (item.Value.Segment==Segment.Extrn) label += "*";
                    else if (item.Value.Segment!=Segment.Aseg) label += "'";

                    list.Add(label, item.Value.Address);
                }

                return list;
            }
        }

        // オブジェクト
        public override byte[] Object
        {
            // In relocatable mode this returns the bytes CreateRelBinary built; otherwise
            // GetBinary produces the absolute image.
            get { return Relocatable ? RelObj.ToArray() : GetBinary(); }
        }

        // 再配置可能アセンブル
        public bool Relocatable { get; private set; }

        // Z80命令有効化
        public bool IsZ80 { get; set; }

        public bool OverlapORG { get; set; }
        
        public bool MultiLabel { get; set; }

        public Asm80Lib()
        {
            // Without an argument the assembler starts in Z80 mode.
            IsZ80 = true;
        }

        public Asm80Lib(bool isz80)
        {
            IsZ80 = isz80;
        }

        /// <summary>
        /// Call order matters. The tables are rebuilt first, so nothing from an earlier run
        /// survives. SetMnemonic must run before GetProcList, because _GetLabelList tests Opcode
        /// against Mnemonic. Pass1 must run before Pass2. When fname is empty, LibPath is left
        /// unchanged.
        /// </summary>
        public override int Execute(string fname, string[] source)
        {
            if (!fname.Equals(""))
            {
                var path = Path.GetDirectoryName(fname);
                // The source's directory is appended to the search path once, compared
                // case-insensitively entry by entry, so included files next to it are found.
                if (!LibPath.ToUpper().Split(';').Any(s => s.Trim().Equals(path.ToUpper()))) LibPath += ";" + path;
            }

            CodeTable = new TABLE<string, int>(false);
            ResvTable = new TABLE<string, int>(false);
            MacroTable = new TABLE<string, List<AsmText>>(IsCase); 
            MacroParam = new TABLE<string, List<string>>(IsCase);
            LabelTable = new TABLE<string, SegAddress>(IsCase);
            DefLabel = new LIST<string>(IsCase);
            DupLabel = new LIST<string>(IsCase);
            PubLabel = new TABLE<string, string>(IsCase);
            ExtLabel = new TABLE<string, string>(IsCase);
            // The AsmText counter restarts at zero for each run.
            AsmText.Counter = 0;

            var asmText = SplitLogicalLine(GetAsmText(fname, source));
   
            SourceName = fname;
            SetMnemonic();
            SetCodeTable();
            SetResvTable();
            GetProcList(asmText);
            Pass1(asmText);
            Pass2(asmText);

            // Reaching MaxPass is reported with key -1, so the error is not tied to any source
            // line.
            if (Pass >= MaxPass) AddErrorInfo(-1, ERROR, 処理不正, AsmMsg.PassAborted);

            // The relocatable object is built only when the result code is not ERROR.
            if (Relocatable && RCode!=ERROR)
            {
                CreateRelBinary(Path.GetFileNameWithoutExtension(fname));
            }

            return RCode;
        }

        /// <summary>
        /// Resets only the label table, the public-label table and the collected objects before a
        /// new set of AddLink calls. ExtLabel and the other tables are kept.
        /// </summary>
        public void ClearLink()
        {
            LabelTable = new TABLE<string, SegAddress>(IsCase);
            PubLabel = new TABLE<string, string>(IsCase);
            LinkObj = new List<RelocatableObject>();
        }

        public int AddLink(byte[] relbin, out string name, out Segment segment, out int start, out int end)
        {
            return _AddLink(relbin, out name, out segment, out start, out end);
        }

        /// <summary>
        /// Same as the five-argument overload, but the name, segment and address range are thrown
        /// away.
        /// </summary>
        public int AddLink(byte[] relbin)
        {
            string dmy_name;
            Segment dmy_seg;
            int dmy_start, dmy_end;
            return _AddLink(relbin, out dmy_name, out dmy_seg, out dmy_start, out dmy_end);
        }

        public int Link(out byte[] binary, int location)
        {
            return _Link(out binary, location);
        }

        // Convert 8080 to Z80
        public string[] Convert80toZ(string[] text)
        {
            // Leaves the assembler in 8080 mode once it returns; IsZ80 stays false for any later
            // Execute. Only the 8080 and directive lists are loaded, and the macro table is
            // emptied before conversion.
            CntLib = 0;
            IsZ80 = false;
            SetDirectiveList();
            Set8080List();
            SetResvTable();
            MacroTable = new TABLE<string, List<AsmText>>(IsCase);
            return _Convert80toZ(text);
        }

        public override string[] GetIncludedSource(string fname, string path, bool remove, bool kanji)
        {
            // Running Execute with an empty source first adds fname's directory to LibPath and
            // sets up the mnemonic tables that LineAnalysis needs.
            Execute(fname, new string[0]);
            return _GetIncludedSource(fname, path, remove, kanji, 0);
        }

        private string[] _GetIncludedSource(string fname, string path, bool remove, bool kanji, int nest)
        {
            // A chain of more than 255 nested LIB/USE/INCLUDE/MACLIB files throws rather than
            // recursing forever, which also ends a file that includes itself.
            if (++nest > 255) throw new Exception(AsmMsg.NestingOverflowInLib);

            fname = FileUtility.GetFilePath(fname, path).ToUpper();
            var asmText = GetAsmText(fname, FileUtility.ReadText(fname, kanji ? Encode.Encoding.SJIS : Encode.Encoding.Latin1));
            var list = new List<string>();

            for (int i = 0; i < asmText.Length; i++)
            {
                LineAnalysis(asmText[i]);

                // Each include-type line is replaced by the flattened text of the file it names.
                // Nested includes are expanded depth-first, at the point where they appear.
                if (IsOpcode("LIB") || IsOpcode("USE") || (Opcode.ToUpper().Equals("INCLUDE")) || IsOpcode("MACLIB"))
                {
                    // MACLIB takes a default .lib extension, as in assembly.
                    var name = Operand.ToString().Trim('"', '\'');
                    if (Path.GetExtension(name).Equals("") && IsOpcode("MACLIB")) name += ".lib";
                    var libsource = _GetIncludedSource(name, path, remove, kanji, nest);
                    list.AddRange(libsource);
                }
                else if (remove)
                {
                    // With remove set, each line is rebuilt from its label, opcode and operand
                    // only. Comments disappear, and lines that end up empty are dropped.
                    var str = ((Label + " " + Opcode + " " + Operand.ToString()).TrimEnd());
                    if (!str.Equals("")) list.Add(str);
                }
                else
                {
                    // Without remove, the line's text is copied as it stands.
                    list.Add(asmText[i].Text);
                }
            }

            return list.ToArray();
        }

        public override HashSet<string> GetFileNames(string fname)
        {
            // Execute runs first so that LibPath includes the source's directory before names are
            // resolved against it.
            Execute(fname, new string[0]);
            HashSet<string> fnames = new HashSet<string>();
            fname = FileUtility.GetFilePath(fname, LibPath).ToUpper();
            GetFileNames(fname, ref fnames);

            return fnames;
        }

        /// <summary>
        /// The set doubles as the visited list, so a file already collected is not read again and
        /// include cycles end. Files are always read as Shift-JIS. Any failure silently ends that
        /// branch and keeps the names found so far.
        /// </summary>
        private void GetFileNames(string fname, ref HashSet<string> fnames)
        {
            try
            {
                AsmText[] asmText = GetAsmText(fname, FileUtility.ReadText(fname, Encode.Encoding.SJIS));
                fnames.Add(fname);

                foreach (var text in asmText)
                {
                    LineAnalysis(text);
                    if (IsOpcode("INCLUDE") || IsOpcode("LIB") || IsOpcode("USE") || IsOpcode("MACLIB"))
                    {
                        var name = Operand.ToString().Trim('"', '\'');
                        if (Path.GetExtension(name).Equals("") && IsOpcode("MACLIB")) name += ".lib";
                        name = FileUtility.GetFilePath(name, LibPath).ToUpper();
                        if(!fnames.Contains(name)) GetFileNames(name, ref fnames);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs only when RemoveUnused is set. It repeats until a round removes nothing, because
        /// dropping a PROC also removes the references made from inside its body. For example, if
        /// only A calls B and nothing calls A, round one removes A, round two removes B, and round
        /// three changes nothing and stops.
        /// </summary>
        void GetProcList(AsmText[] source)
        {
            if (!RemoveUnused) return;

            try
            {
                var labelList = new HashSet<string>();
                var proc = new Stack<string>();
                ProcList = new HashSet<string>();

                // Collects every PROC name in the source and its INCLUDE files once, before
                // pruning starts.
                _GetProcList(source, 0);

                // 生存する限りLabelListを取得し直す
                int count;
                do
                {
                    count = ProcList.Count;
                    labelList.Clear();
                    proc.Clear();
                    // The empty-name sentinel lets Peek work outside any PROC; a stack count of 1
                    // means top level.
                    proc.Push("");
                    _GetLabelList(source, ref labelList, ref proc, 0);

                    foreach (var name in ProcList.ToArray())
                    {
                        if (!labelList.Contains(name))
                        {
                            ProcList.Remove(name);
                            if(EnableCallBack) SendMessage.Invoke(string.Format("proc'{0}' removed", name));
                        }
                    }
                }
                while (ProcList.Count != count);

            }
            catch
            {
            }
        }

        void _GetProcList(AsmText[] source, int nest)
        {
            // More than 256 nested INCLUDE levels throws, and GetProcList catches that and ends
            // the pruning.
            if (++nest > 256) throw new IOException(AsmMsg.NestingOverflowInLib);
            
            foreach (var item in source)
            {
                LineAnalysis(item);

                // PROCラベルを取得する
                if (!Label.Equals("") && IsOpcode("PROC"))
                {
                    // Names are stored uppercased unless IsCase, matching how _GetLabelList
                    // records references.
                    ProcList.Add(IsCase ? Label : Label.ToUpper());
                }
                // INCLUDE
                else if (IsOpcode("INCLUDE"))
                {
                    String fname = FileUtility.GetFilePath(Operand.ToString(), LibPath);
                    Encode.Encoding encoding;
                    var asmText = GetAsmText(fname, FileUtility.ReadTextEncode(fname, out encoding));
                    _GetProcList(asmText, nest);
                }
            }
        }

        /// <summary>
        /// Gathers the names that live code refers to. Lines at top level, or inside a PROC still
        /// in ProcList, count. Lines inside a pruned PROC are skipped, but PROC and ENDP lines are
        /// always handled, so nesting stays correct.
        /// </summary>
        void _GetLabelList(AsmText[] source, ref HashSet<string> labelList, ref Stack<string> proc, int nest)
        {
            if (++nest>256) throw new IOException(AsmMsg.NestingOverflowInLib);

            foreach (var item in source)
            {
                LineAnalysis(item);

                // proc(外部プロシジャ)を取得する
                if (!Label.Equals("") && IsOpcode("PROC"))
                {
                    proc.Push(IsCase ? Label : Label.ToUpper());
                }
                // endpを処理する
                else if (IsOpcode("ENDP") && proc.Count > 1)
                {
                    proc.Pop();
                }
                // procの中のみ参照確認を行う
                else if (proc.Count <= 1 || ProcList.Contains(proc.Peek()))
                {
                    // 命令の参照を取得する
                    if (!Opcode.Equals("") && !Mnemonic.Contains(Opcode) && !proc.Peek().Equals(IsCase ? Opcode : Opcode.ToUpper()))
                    {
                        labelList.Add(IsCase ? Opcode : Opcode.ToUpper());
                    }
                    // INCLUDE
                    else if (IsOpcode("INCLUDE"))
                    {
                        String fname = FileUtility.GetFilePath(Operand.ToString(), LibPath);
                        Encode.Encoding encoding;
                        var asmText = GetAsmText(fname, FileUtility.ReadTextEncode(fname, out encoding));
                        _GetLabelList(asmText, ref labelList, ref proc, nest);
                    }
                    // オペランドからラベルを取り出す
                    else
                    {
                        foreach (Token token in Operand)
                        {
                            if (token.Type == Type.Label)
                            {
                                // Label tokens in the operand count as references, except the
                                // enclosing PROC's own name.
                                if (!proc.Peek().Equals(IsCase ? token.Text : token.Text.ToUpper())) labelList.Add(IsCase ? token.Text : token.Text.ToUpper());
                            }
                        }
                    }
                }
            }
        }

        // MULTまたはREPTで分割されたソースを連結した論理行を作る
        AsmText[] SplitLogicalLine(AsmText[] asmText)
        {
            // Each piece keeps the file name and line number of its physical line. For example,
            // "LD A,1!LD B,2" becomes two entries with the same line number. A line with no '!' is
            // copied as it is; so is an empty one, since Split returns no pieces for it.
            List<AsmText> list = new List<AsmText>();
            for (int j = 0; j < asmText.Length; j++)
            {
                var text = Split(asmText[j].Text, new []{ '!' }, false);

                if (text.Length > 1)
                {
                    foreach (var item in text)
                    {
                        list.Add(new AsmText(item, asmText[j].FileName, asmText[j].Line));
                    }
                }
                else
                {
                    list.Add(new AsmText(asmText[j]));
                }
            }
            return list.ToArray();
        }

        // スペース区切りの文列を':'も区切り文字として扱うためにAsm用にカスタマイズしたSplit
        protected string[] Split(string str, char[] sep, bool trim)
        {
            // Quoted text is kept whole, quotes included, so separators inside it do not split. If
            // the closing quote is missing, one is still appended at the end. A <...> group is
            // copied without its outer brackets, with nesting tracked, so "<<x>>" yields "<x>".
            string[] text = new string[] { };
            string word = "";
            int pos = 0;

            // An empty input yields no pieces at all, not one empty piece.
            if (str.Equals("")) return text;

            while (pos < str.Length)
            {
                // 文字列処理し文字列を抜き出す (途中に改行あってもとにかく次の"までを除外する)
                if (str[pos].Equals('\'') || str[pos].Equals('\"'))
                {
                    char quote = str[pos];
                    word += quote;

                    while ((++pos < str.Length) && !str[pos].Equals(quote))
                    {
                        word += str[pos];
                    }

                    word += quote;
                    pos++;
                }
                // <>で括られた文字列を抜き出す
                else if (str[pos].Equals('<'))
                {
                    int level = 0;

                    while (++pos < str.Length)
                    {
                        if (str[pos].Equals('<')) level++;
                        if (str[pos].Equals('>') && --level < 0) break;
                        word += str[pos];
                    }
                    pos++;
                }
                // 区切り文字を切り出す
                else if (sep.Contains(str[pos]))
                {
                    Array.Resize(ref text, text.Length + 1);
                    text[text.Length - 1] = (trim ? word.Trim() : word);
                    word = "";
                    pos++;
                }
                // 区切り以外の文字が一文字ずつ増えていく
                else
                {
                    word += str[pos++];
                }
            }

            // 最後の文字列を切り出し
            if (!word.Equals("") || sep.Contains(str[str.Length - 1]))
            {
                Array.Resize(ref text, text.Length + 1);
                text[text.Length - 1] = (trim ? word.Trim() : word);
            }

            return text;
        }

        /// <summary>
        /// The directive list is loaded first, then the CPU list chosen by IsZ80.
        /// </summary>
        void SetMnemonic()
        {
            SetDirectiveList();
            if (IsZ80) SetZ80List(); else Set8080List();
        }

        /// <summary>
        /// An error is dropped before the last pass, and when assembly is switched off by a
        /// conditional (except 条件命令不正). It is also dropped if the same key, type, code and message
        /// are already recorded. Otherwise it is stored with the current SFile and SLine.
        /// </summary>
        void AddErrorInfo(int lkey, int type, int code, string message)
        {
            // 2パス以降のアセンブルで発生するエラー
            if (!IsLastPass) return;

            // THENまたはELSEブロック内ではアセンブルしない判定の時はエラー発生を抑止
            if (!IsAssemble && code != 条件命令不正) return;

            // 同一行の同一内容エラーを省く
            foreach (var item in Err)
            {
                if (item.LKey == lkey && item.Type == type && item.Code == code && item.Message == message) return;
            }

            Err.Add(new ErrorInfo(lkey, type, code, message, SFile, SLine));
        }

        void AddErrorInfo(int type, int code, string message)
        {
            AddErrorInfo(LKey, type, code, message);
        }

        // Calculate 32bit val
        public override int Calc32(string exp)
        {
            // Sets up the tables with an empty run if nothing has been assembled yet. The result
            // keeps all 32 bits.
            if (LabelTable == null) Execute("", new string[0]);
            return _Calc32(LexAnalysis(exp, true, false)).Value;
        }

        // Calculate Short
        CalcValue Calc(string exp)
        {
            return Calc(LexAnalysis(exp, true, false));
        }

        /// <summary>
        /// Truncates the result to a signed 16-bit value: 0FFFFH becomes -1, and 12345H becomes
        /// 2345H.
        /// </summary>
        CalcValue Calc(Tokens exp)
        {
            CalcValue val = _Calc32(exp);
            val.Value = (short)val.Value;
            return val;
        }

        // Calculate 32bit val
        CalcValue _Calc32(Tokens exp)
        {
            // Tokens left over after a complete expression make it an error. Any exception raised
            // while evaluating, such as a malformed number or a division by zero, is turned into a
            // 式不正 error. In both cases the result is an absolute zero.
            try
            {
                var list = exp.Trim();
                list.Pos = 0;
                var result = CalcSub(ref list);

                if (!list.IsToken(Type.Eof))
                {
                    AddErrorInfo(ERROR, 式不正, string.Format(AsmMsg.IncorrectFormula, exp.ToString()));
                    return new CalcValue(0, Segment.Aseg, 0);
                }

                return result;
            }
            catch (Exception e)
            {
                AddErrorInfo(ERROR, 式不正, e.Message);
                return new CalcValue(0, Segment.Aseg, 0);
            }
        }

        CalcValue CalcSub(ref Tokens list)
        {
            // Precedence runs from lowest to highest: HIGH/LOW prefix, OR/XOR, AND, NOT,
            // comparisons, + and -, then * / MOD SHL SHR, unary sign, and finally a primary.
            return HighLow(ref list);
        }

        /// <summary>
        /// HIGH and LOW are recognised only at the start of a whole or parenthesised expression,
        /// and apply to everything after them. HIGH shifts without masking, so HIGH 1234H gives 12H
        /// but HIGH 12345H gives 123H. Both flag a non-absolute operand.
        /// </summary>
        CalcValue HighLow(ref Tokens list)
        {
            if (list.Text.ToUpper().Equals("HIGH"))
            {
                list.MoveNext();
                CalcValue val = CheckSeg( LogicalOrXor(ref list) );
                val.Value = val.Value >> 8;
                return val;
            }
            else if (list.Text.ToUpper().Equals("LOW"))
            {
                list.MoveNext();
                CalcValue val = CheckSeg( LogicalOrXor(ref list) );
                val.Value = val.Value & 0xff;
                return val;
            }

            return LogicalOrXor(ref list);
        }

        /// <summary>
        /// OR and XOR have equal precedence and are applied left to right.
        /// </summary>
        CalcValue LogicalOrXor(ref Tokens list)
        {
            CalcValue val1 = LogicalAnd(ref list);

            while (true)
            {
                if (list.Text.ToUpper().Equals("OR"))
                {
                    CheckSeg(val1);
                    list.MoveNext();
                    val1.Value |= CheckSeg( LogicalAnd(ref list) ).Value;
                }
                else if (list.Text.ToUpper().Equals("XOR"))
                {
                    CheckSeg(val1);
                    list.MoveNext();
                    val1.Value ^= CheckSeg( LogicalAnd(ref list) ).Value;
                }
                else
                {
                    break;
                }
            }

            return val1;
        }

        /// <summary>
        /// Every AND operand must be absolute; otherwise CheckSeg records an error.
        /// </summary>
        CalcValue LogicalAnd(ref Tokens list)
        {
            CalcValue val1 = NOT(ref list);

            while (list.Text.ToUpper().Equals("AND"))
            {
                CheckSeg(val1);
                list.MoveNext();
                val1.Value &= CheckSeg( NOT(ref list) ).Value;
            }

            return val1;
        }

        /// <summary>
        /// NOT complements all bits of the int, so NOT 0 gives -1.
        /// </summary>
        CalcValue NOT(ref Tokens list)
        {
            if (list.Text.ToUpper().Equals("NOT"))
            {
                list.MoveNext();
                CalcValue val1 = CheckSeg( Comparison(ref list) );
                val1.Value = ~val1.Value;
                return val1;
            }
            else
            {
                return Comparison(ref list);
            }
        }

        /// <summary>
        /// True is -1 (all bits set) and false is 0. The word forms GT, LT, GE and LE compare as
        /// unsigned, while &gt;, &lt;, &gt;= and &lt;= compare as signed. So -1 GT 1 is true, but
        /// -1 &gt; 1 is false.
        /// </summary>
        CalcValue Comparison(ref Tokens list)
        {
            CalcValue val1 = AddSub(ref list);

            while (true)
            {
                string ope = list.Text.ToUpper();

                if (ope.Equals("EQ") || ope.Equals("="))
                {
                    CheckSeg(val1);
                    list.MoveNext();
                    val1.Value = (val1.Value == CheckSeg( AddSub(ref list) ).Value) ? -1 : 0;
                }
                else if (ope.Equals("NE") || ope.Equals("<>"))
                {
                    CheckSeg(val1);
                    list.MoveNext();
                    val1.Value = (val1.Value != CheckSeg( AddSub(ref list) ).Value) ? -1 : 0;
                }
                else if (ope.Equals("GT"))
                {
                    CheckSeg(val1);
                    list.MoveNext();
                    val1.Value = ((uint)val1.Value > (uint)CheckSeg( AddSub(ref list) ).Value) ? -1 : 0;
                }
                else if (ope.Equals("LT"))
                {
                    CheckSeg(val1);
                    list.MoveNext();
                    val1.Value = ((uint)val1.Value < (uint)CheckSeg( AddSub(ref list) ).Value) ? -1 : 0;
                }
                else if (ope.Equals("GE"))
                {
                    CheckSeg(val1);
                    list.MoveNext();
                    val1.Value = ((uint)val1.Value >= (uint)CheckSeg( AddSub(ref list) ).Value) ? -1 : 0;
                }
                else if (ope.Equals("LE"))
                {
                    CheckSeg(val1);
                    list.MoveNext();
                    val1.Value = ((uint)val1.Value <= (uint)CheckSeg( AddSub(ref list) ).Value) ? -1 : 0;
                }
                else if (ope.Equals(">"))
                {
                    CheckSeg(val1);
                    list.MoveNext();
                    val1.Value = (val1.Value > CheckSeg( AddSub(ref list) ).Value) ? -1 : 0;
                }
                else if (ope.Equals("<"))
                {
                    CheckSeg(val1);
                    list.MoveNext();
                    val1.Value = (val1.Value < CheckSeg( AddSub(ref list) ).Value) ? -1 : 0;
                }
                else if (ope.Equals(">="))
                {
                    CheckSeg(val1);
                    list.MoveNext();
                    val1.Value = (val1.Value >= CheckSeg( AddSub(ref list) ).Value) ? -1 : 0;
                }
                else if (ope.Equals("<="))
                {
                    CheckSeg(val1);
                    list.MoveNext();
                    val1.Value = (val1.Value <= CheckSeg( AddSub(ref list) ).Value) ? -1 : 0;
                }
                else
                {
                    break;
                }
            }

            return val1;
        }

        /// <summary>
        /// The result takes the segment of the first non-absolute operand. With an external
        /// operand, the displacement builds up in Offset while Value keeps the symbol's value.
        /// EXT+3 adds 3 to Offset; 3+EXT sets Offset to 3 plus EXT's Offset and takes EXT's Value.
        /// </summary>
        CalcValue AddSub(ref Tokens list)
        {
            CalcValue val1 = MulDivShift(ref list);

            while (true)
            {
                // Add
                if (list.Text.Equals("+"))
                {
                    list.MoveNext();
                    CalcValue val2 = MulDivShift(ref list);
                    if (val1.Segment != Segment.Aseg && val2.Segment != Segment.Aseg) AddErrorInfo(ERROR, 式不正, AsmMsg.IncollectExtRel);

                    if(val1.Segment==Segment.Extrn) val1.Offset += val2.Value;
                    else if (val2.Segment == Segment.Extrn) { val1.Offset = val1.Value + val2.Offset; val1.Value = val2.Value; }
                    else val1.Value += val2.Value;

                    val1.Segment = (val1.Segment != Segment.Aseg) ? val1.Segment : val2.Segment;
                }
                // Sub
                else if (list.Text.Equals("-"))
                {
                    list.MoveNext();
                    CalcValue val2 = MulDivShift(ref list);
                    // When both operands are in Cseg or Dseg, the difference becomes an absolute
                    // value. For example, END-START in one code segment gives the plain length.
                    if ((val1.Segment == Segment.Cseg || val1.Segment == Segment.Dseg) && (val2.Segment == Segment.Cseg || val2.Segment == Segment.Dseg))
                    {
                        val1.Value = val1.Value - val2.Value;
                        val1.Segment = Segment.Aseg;
                    }
                    else
                    {
                        // Otherwise only an absolute value may be subtracted. Subtracting it from
                        // an external symbol lowers the Offset instead of the Value.
                        if (val2.Segment != Segment.Aseg) AddErrorInfo(ERROR, 式不正, AsmMsg.IncollectExtRel);

                        if (val1.Segment == Segment.Extrn) val1.Offset -= val2.Value;
                        else val1.Value -= val2.Value;

                        val1.Segment = (val1.Segment != Segment.Aseg) ? val1.Segment : Segment.Aseg;
                    }
                }
                else
                {
                    break;
                }
            }

            return val1;
        }

        /// <summary>
        /// Every operand here must be absolute. Division truncates toward zero, and a zero divisor
        /// throws, which _Calc32 turns into an error.
        /// </summary>
        CalcValue MulDivShift(ref Tokens list)
        {
            CalcValue val1 = Sign(ref list);

            while (true)
            {
                string ope = list.Text.ToUpper();

                // Multiply
                if (ope.Equals("*"))
                {
                    CheckSeg(val1);
                    list.MoveNext();
                    val1.Value *= CheckSeg( Sign(ref list) ).Value;
                }
                // Divide
                else if (ope.Equals("/"))
                {
                    CheckSeg(val1);
                    list.MoveNext();
                    val1.Value /= CheckSeg( Sign(ref list) ).Value;
                }
                // Modulo
                else if (ope.Equals("MOD"))
                {
                    CheckSeg(val1);
                    list.MoveNext();
                    val1.Value %= CheckSeg( Sign(ref list) ).Value;
                }
                // Binary Shift Left
                else if (ope.Equals("SHL") || ope.Equals("<<"))
                {
                    CheckSeg(val1);
                    list.MoveNext();
                    val1.Value <<= CheckSeg( Sign(ref list) ).Value;
                }
                // Binary Shift Right
                else if (ope.Equals("SHR") || ope.Equals(">>"))
                {
                    CheckSeg(val1);
                    list.MoveNext();
                    val1.Value >>= CheckSeg( Sign(ref list) ).Value;
                }
                else
                {
                    break;
                }
            }

            return val1;
        }

        /// <summary>
        /// A unary minus needs an absolute operand; a unary plus passes its operand through
        /// unchecked.
        /// </summary>
        CalcValue Sign(ref Tokens list)
        {
            // nothing
            if (list.Text.Equals("+"))
            {
                list.MoveNext();
                return Num(ref list);
            }
            // Sign
            else if (list.Text.Equals("-"))
            {
                list.MoveNext();
                CalcValue val1 = CheckSeg( Num(ref list) );
                val1.Value = val1.Value * -1;
                return val1;
            }

            return Num(ref list);
        }

        /// <summary>
        /// A numeric suffix picks the radix: H is hex, B is binary, O or Q is octal, and anything
        /// else is decimal. Any '$' among the digits is removed first, so 0FFH gives 255 and
        /// 1111$0000B gives 240.
        /// </summary>
        CalcValue Num(ref Tokens list)
        {
            CalcValue val = new CalcValue(0, Segment.Aseg, 0);

            switch (list.Type)
            {
                // NUM値
                case Type.Value:
                    switch (list.Text[list.Text.Length - 1].ToString().ToUpper())
                    {
                        case "H": val.Value = Convert.ToInt32(list.Text.Substring(0, list.Text.Length - 1).Replace("$", ""), 16); break;
                        case "B": val.Value = Convert.ToInt32(list.Text.Substring(0, list.Text.Length - 1).Replace("$", ""), 2); break;
                        case "O": 
                        case "Q": val.Value = Convert.ToInt32(list.Text.Substring(0, list.Text.Length - 1).Replace("$", ""), 8); break;
                        default: val.Value = Convert.ToInt32(list.Text); break;
                    }
                    val.Segment = Segment.Aseg;
                    break;

                // 文字定数
                case Type.String:
                    try
                    {
                        var bin = Encode.Str2Bin(list.InnerText, Encoding);
                        // A character constant takes its last two encoded bytes, the last one as
                        // the high byte: 'AB' gives 4241H and 'A' gives 41H.
                        val.Value = (bin.Length > 1) ? bin[bin.Length - 1] * 256 + bin[bin.Length - 2] : bin[bin.Length - 1];
                        val.Segment = Segment.Aseg;
                    }
                    catch (Exception)
                    {
                        throw new Exception(string.Format(AsmMsg.IncorrectFormula, list.Text));
                    }
                    break;

                case Type.Other:
                    // location counter
                    if (list.Text.Equals("$"))
                    {
                        // '$' is relocatable in the current segment, not absolute.
                        val.Value = beforePC;
                        val.Segment = Seg;
                        break;
                    }
                    // left parentheses
                    else if (list.Current().Text.Equals("("))
                    {
                        list.MoveNext();
                        val = CalcSub(ref list);

                        // right parentheses
                        if (!list.Text.Equals(")"))
                        {
                            AddErrorInfo(ERROR, 式不正, AsmMsg.IncorrectParentheses);
                            return val;
                        }
                    }
                    else AddErrorInfo(ERROR, 式不正, string.Format(AsmMsg.IncorrectFormula, list.Text));
                    break;

                // レジスタがラベルに使われている時にレジスタに戻る
                case Type.Register:
                case Type.Label:
                    // NULL
                    if (list.Text.ToUpper().Equals("NUL"))
                    {
                        // NUL is 1 when nothing follows it and 0 otherwise. The position then
                        // jumps to the end, so the rest of the operand is used up instead of being
                        // parsed.
                        val.Value = (list.NextToken().Type == Type.Eof) ? 1 : 0;
                        val.Segment = Segment.Aseg;
                        list.Pos = list.Count();    // 最後までチェック
                    }
                    else val = GetLabelValue(list.Text);
                    break;

                default:
                    AddErrorInfo(ERROR, 式不正, string.Format(AsmMsg.IncorrectFormula, list.Text));
                    break;
            }

            // Moves past the primary token (or the closing parenthesis) for the caller.
            list.MoveNext();
            return val;
        }

        /// <summary>
        /// The name goes through GetLocalLabel before lookup. An undefined name yields absolute
        /// zero; it is reported only from pass 2 on, so forward references evaluate silently to
        /// zero in pass 1.
        /// </summary>
        CalcValue GetLabelValue(string label)
        {
            var result = new CalcValue(0, Segment.Aseg, 0);
            var name = GetLocalLabel(label);

            if (LabelTable.ContainsKey(name))
            {
                result.Value = LabelTable[name].Address;
                result.Segment = LabelTable[name].Segment;

                // 外部シンボル
                if (result.Segment == Segment.Extrn)
                {
                    // For an external symbol, the returned value is the address stored by the
                    // previous reference, and the current PC is then stored in its place.
                    LabelTable[name].Address = PC;
                }
            }
            else if (!IsZ80 && ResvTable.ContainsKey(name))
            {
                result.Value = ResvTable[name];
                result.Segment = Segment.Aseg;
            }
            else if (Pass>=2)
            {
                AddErrorInfo(ERROR, 式不正, string.Format(AsmMsg.UndefinedLabel, label));
            }

            return result;
        }

        /// <summary>
        /// seg値を演算対象としていないseg値両替対象式の有無判定
        /// </summary>
        /// <param name="val">判定対象値</param>
        /// <returns>判定対象値</returns>
        CalcValue CheckSeg(CalcValue val)
        {
            // seg値検査
            if ( val.Segment != Segment.Aseg )
            {
                // 本メソッドでは演算対象値以外使われていないため，
                // 演算子に対するエラーとする
                AddErrorInfo(ERROR, 式不正, AsmMsg.IncollectExtRel);
            }

            return val;
        }
    }
}
