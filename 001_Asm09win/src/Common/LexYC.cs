/*
 * Colors C-style source text for the editor and gathers the names it defines. LexAnalysis makes
 * one pass over the whole text. It colors block comments, quoted literals and #include arguments
 * into code.CharColor, records goto labels, #define names, struct names and function names with a
 * text index in Labels, collects variable and parameter names in vars, and flags each character
 * between #asm and #endasm in inline. LineAnalysis then colors one line from those results,
 * handing inline runs to a Lex09 instance. GetWordList merges the collected names with the keyword
 * list, or with Lex09's list inside an #asm block, for completion.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
namespace Common
{
    public class LexYC : Lex
    {
        override internal string CommentString { get { return "//"; } }
        override internal string FoldString { get { return "///"; } }
        /// <summary>
        /// Filled by LexAnalysis with each defined name and a text index for it; a repeated name
        /// keeps its first entry, and LineAnalysis colors any identifier found here as a label.
        /// </summary>
        override internal Dictionary<string, int> Labels { get; set; } = new Dictionary<string, int>();
        /// <summary>
        /// Read here but not filled; its names are colored and offered for completion like those in
        /// Labels.
        /// </summary>
        override internal HashSet<string> ExtLabels { get; set; } = new HashSet<string>();
		/// <summary>
		/// Spans of identifiers equal to the hilight word on the most recently analyzed line;
		/// cleared at the start of each LineAnalysis.
		/// </summary>
		override internal List<Position> Ranges { get; set; } = new List<Position>();
		override internal bool IsCase { get; set; } = true;
        override internal Dictionary<string, char> Hilites { get; set; } = new Dictionary<string, char>();

        /// <summary>
        /// Matched case-sensitively in LineAnalysis and colored as Directive.
        /// </summary>
        string[] DataType = new string[]
        {
            "byte", "char", "float", "int", "long", "string", "struct",
            "uchar", "uint", "ulong", "void", "bool", "funcptr", "true", "false",
            "extern","ref"
        };
        /// <summary>
        /// Matched case-sensitively in LineAnalysis and colored as Opcode.
        /// </summary>
        string[] Keywords = new string[]
        {
            "break", "case","continue", "default", "do", "else",
            "for", "goto", "if", "return", "sizeof", "switch",
            "while", "debug"
        };
        /// <summary>
        /// LineAnalysis compares a lowercased directive against these, so "#Define" is colored as
        /// well.
        /// </summary>
        string[] Processes = new string[]
        {
            "#include", "#define", "#undef", "#if","#ifdef", "#ifndef","#elif", "#else", "#endif",
            "#asm", "#endasm", "#line","#error","#warning","#option"
        };
        string Label;
        string Opcode;
        /// <summary>
        /// One flag per character of the last analyzed text, true inside an #asm block; it stays
        /// null until LexAnalysis runs on editable code, and LineAnalysis reads it.
        /// </summary>
        bool[] inline;

        /// <summary>
        /// Completion words for ordinary code, each with the color it is shown in.
        /// </summary>
        Dictionary<string, char> words;
        /// <summary>
        /// Dictionary.Add throws on a repeated key, so no word may appear twice across the three
        /// arrays.
        /// </summary>
        public LexYC()
        {
            words = new Dictionary<string, char>();
            foreach (string i in DataType)
                words.Add(i, COLOR.Directive);
            foreach (string i in Keywords)
                words.Add(i, COLOR.Opcode);
            foreach (string i in Processes)
                words.Add(i, COLOR.Directive);
        }
		/// <summary>
		/// asm and lex are reused to color each inline #asm run as standalone text.
		/// </summary>
		Code asm = new Code();
        Lex09 lex = new Lex09(false, false, false);
		/// <summary>
		/// Rebuilds colors, labels, variables and #asm flags from scratch for the whole text, then
		/// rebuilds the text index.
		/// </summary>
		internal override void LexAnalysis(Code code)
		{
            // Read-only text only gets its index rebuilt; colors, Labels, vars and inline keep
            // their previous values.
            if (code.ReadOnly)
            {
                code.CreateTextIndex();
                return;
            }
            // Both arrays are sized to the current text so LineAnalysis can index them by text
            // position.
            code.CharColor = new char[code.Text.Length];
            inline = new bool[code.Text.Length];
            Labels.Clear();
            vars.Clear();
            int ci = 0;
            int li = 0;
            string text = code.Text;
            bool top = true;
            while (ci < text.Length)
            {
                if (ci < text.Length - 2 &&
                    text[ci] == '/' && text[ci + 1] == '*')
                {
                    // コメント
                    int cmt = 0;
                    code.CharColor[ci + 1] = code.CharColor[ci++] = COLOR.Comment;
                    ci++;
                    while (ci < text.Length)
                    {
                        if (ci < text.Length - 2 &&
                            text[ci] == '/' && text[ci + 1] == '*')
                        {
                            cmt++;
                            code.CharColor[ci + 1] = code.CharColor[ci] = COLOR.Comment;
                            ci += 2;
                            continue;
                        }
                        if (ci < text.Length - 2 &&
                            text[ci] == '*' && text[ci + 1] == '/')
                        {
                            code.CharColor[ci + 1] = code.CharColor[ci] = COLOR.Comment;
                            ci += 2;
                            if (cmt-- <= 0)
                                break;
                            continue;
                        }
                        code.CharColor[ci++] = COLOR.Comment;
                    }
                    // A declaration right after a block comment, even on the same line, is still
                    // recognized.
                    top = true;
                    continue;
                }
                // A quoted literal ends at the first matching quote or at the line end, whichever
                // comes first; its characters stay String so LineAnalysis skips them.
                if (ci < text.Length && (text[ci] == '"' || text[ci] == '\''))
                {
                    // 文字列
                    char quote = text[ci];
                    code.CharColor[ci++] = COLOR.String;
                    top = false;
                    while (ci < text.Length && text[ci] != '\n')
                    {
                        code.CharColor[ci] = COLOR.String;
                        if (text[ci++] == quote)
                            break;
                    }
                    continue;
                }
                if (top && ci < text.Length && text[ci] == '#')
                {
                    // 疑似命令
                    Opcode = "";
                    // Opcode becomes '#' plus the letters after it, so "#ifdef X" yields "#ifdef".
                    do
                        Opcode += text[ci++];
                    while (ci < text.Length && char.IsLetter(text[ci]));
                    // Everything after #include up to the line end is colored String except angle
                    // brackets, double quotes and blanks.
                    if (Opcode.Equals("#include"))
                    {
                        // #include は別処理
                        while (ci < text.Length && text[ci] != '\n')
                        {
                            switch (text[ci])
                            {
                                case '<':
                                case '>':
                                case '"':
                                case ' ':
                                case '\t':
                                    break;
                                default:
                                    code.CharColor[ci] = COLOR.String;
                                    break;
                            }
                            ci++;
                        }
                    }
                    if (Opcode.Equals("#define"))
                    {
                        // #define で定義ラベルを登録
                        SkipSpc(text, ref ci);
                        // li is the name's first character because blanks were skipped; the rest
                        // of the line is not scanned.
                        li = ci;
                        string label = GetId(text, ref ci);
                        if (!label.Equals("") && !Labels.ContainsKey(label))
                            Labels.Add(label, li);
                        while (ci < text.Length && text[ci] != '\n')
                            ci++;
                    }
                    // Each character from here up to the next "#endasm" is flagged inline,
                    // including the rest of this line and any other '#' words; "#endasm" itself is
                    // not flagged. Without "#endasm" the block runs to the end of the text.
                    if (Opcode.Equals("#asm"))
                    {
                        // #asmはENDASMまでインライン
                        while (ci < text.Length)
                        {
                            if (text[ci] == '#')
                            {
                                Opcode = "";
                                do
                                    Opcode += text[ci++];
                                while (ci < text.Length && char.IsLetter(text[ci]));
                                if (Opcode.Equals("#endasm"))
                                    break;
                                // ci is just past the word, so positions ci-1 down to
                                // ci-Opcode.Length are flagged; for "#if" that is ci-1, ci-2 and
                                // ci-3.
                                for (int i = 0; i < Opcode.Length; i++)
                                    inline[ci - i - 1] = true;
                            }
                            else
                                inline[ci++] = true;
                        }
                    }
                    top = false;
                    continue;
                }
                // An identifier starting a statement is tried as a goto label, a struct name, a
                // function and then a variable declaration, in that order.
                if (top && ci < text.Length && IsLabelTopChar(text[ci]))
                {
                    // ラベルとして登録
                    Label = GetId(text, ref ci);
                    li = ci;
                    // GetId skipped the blanks after the name, so a ':' here makes it a goto
                    // label, stored at ci minus the name length.
                    if (ci < text.Length && text[ci] == ':')
                    {
                        if (!Labels.ContainsKey(Label))
                            Labels.Add(Label, ci - Label.Length);
                        ci++;
                        top = false;
                        continue;
                    }
                    // GetId consumed the blanks after "struct", so li is where the struct name
                    // starts, such as the 'p' in "struct pt {".
                    if (Label.Equals("struct"))
                    {
                        Label = GetId(text, ref ci);
                        if (!Label.Equals("") && !Labels.ContainsKey(Label))
                            Labels.Add(Label, li);
                        top = false;
                        continue;
                    }
                    // After "extern" the type word is consumed too, and li moves to the
                    // declarator.
                    if (Label.Equals("extern"))
                    {
                        Label = GetId(text, ref ci);
                        li = ci;
                    }
                    // A name followed by '(' is registered as a function at its own index; ParseId
                    // has already put its parameters into vars.
                    ID id = ParseId(code, ref ci);
                    if (id.Type == Type.Func && !id.Name.Equals("") && !Labels.ContainsKey(id.Name))
                    {
                        Labels.Add(id.Name, id.Index);
                        top = false;
                        continue;
                    }
                    // Otherwise parsing restarts at li and each comma-separated declarator becomes
                    // a variable: "int a, b[4];" adds a and b, while "x = 1;" adds nothing because
                    // '=' is not a name.
                    ci = li;
                    foreach(ID i in ParseIds(code,ref ci))
                    {
                        if (!i.Name.Equals(""))
                            vars.Add(i.Name);
                        top = false;
                    }
                    top = false;
                    continue;
                }
                // Leading blanks keep top true only when it already was, so indentation does not
                // end a statement start.
                if (ci < text.Length && (text[ci] == ';' || text[ci] == '\n' || text[ci]=='\u000F' || top && (text[ci] == ' ' || text[ci] == '\t')))
                    top = true;
                else
                    top = false;
                ci++;
            }
            code.CreateTextIndex();
		}
        /// <summary>
        /// Variable and parameter names from the last LexAnalysis, offered for completion with the
        /// Fore color.
        /// </summary>
        HashSet<string> vars = new HashSet<string>();
        /// <summary>
        /// Skips blanks, reads an identifier only if it starts with a letter or '_', then skips
        /// trailing blanks. On "  _a1 (" it returns "_a1" and leaves i at '('; with no identifier
        /// there it returns "".
        /// </summary>
        private string GetId(string text,ref int i)
        {
            string label = "";
            SkipSpc(text, ref i);
            if (i < text.Length && IsLabelTopChar(text[i]))
                while (i < text.Length && IsLabelChar(text[i]))
                    label += text[i++];
            SkipSpc(text, ref i);
            return label;
        }
        /// <summary>
        /// Advances i to the first character in c that lies outside nested brackets, or to a ';' or
        /// newline, whichever comes first. An opening bracket recurses, and the closing bracket the
        /// inner call stops on is then stepped over; double-quoted text is colored String. After
        /// '[' in "[n+(2)]" with c = ']', the '(' recurses to ')', which is skipped, and i stops at
        /// ']'.
        /// </summary>
        void SkipToChars(Code code, ref int i, char[] c)
        {
            string s = code.Text;
            while (i < s.Length && s[i] != ';' && s[i] != '\n')
            {
                if (s[i] == '{')
                {
                    i++;
                    SkipToChars(code, ref i, new char[] { '}' });
                }
                else
                if (s[i] == '(')
                {
                    i++;
                    SkipToChars(code, ref i, new char[] { ')' });
                }
                else
                if (s[i] == '[')
                {
                    i++;
                    SkipToChars(code, ref i, new char[] { ']' });
                }
                else
                if (s[i] == '"')
                {
                    code.CharColor[i++] = COLOR.String;
                    while (i < s.Length && s[i] != '\n')
                    {
                        code.CharColor[i] = COLOR.String;
                        if (s[i++] == '"')
                            break;
                    }
                }
                else
                if (c.Contains(s[i]))
                    break;
                else
                    i++;
            }
        }
        private void SkipSpc(string text, ref int i)
        {
            while (i < text.Length && (text[i] == ' ' || text[i] == '\t'))
                i++;
        }
        /// <summary>
        /// Returns the bracket at start and its partner as (open, close), or (-1, -1) for a
        /// non-bracket or no partner. Only brackets of the same kind count for nesting, and
        /// brackets inside strings or comments count as well. For "a(b(c))" with start 1, the inner
        /// '(' raises count to 1, the first ')' lowers it to 0 and the second returns (1, 6).
        /// </summary>
        internal override Point GetPairedCharIndex(Code code, int start)
        {
            char a = start < code.Text.Length ? code.Text[start] : '\0';
            char b;
            int count = 0;
            switch (a)
            {
                case '(': b = ')'; break;
                case '[': b = ']'; break;
                case '{': b = '}'; break;
                case ')': b = '('; break;
                case ']': b = '['; break;
                case '}': b = '{'; break;
                default: return new Point(-1, -1);
            }
            if (a == '(' || a == '[' || a == '{')
                for (int i = start + 1; i < code.Text.Length; i++)
                {
                    if (code.Text[i] == a)
                        count++;
                    if (code.Text[i] == b)
                        if (count > 0)
                            count--;
                        else
                            return new Point(start, i);
                }
            // Closing brackets scan backward; the ')' case and the ']' or '}' case count the same
            // way.
            if (a == ')')
                for (int i = start - 1; i > 0; i--)
                {
                    if (code.Text[i] == ')')
                        count++;
                    if (code.Text[i] == '(')
                        if (count > 0)
                            count--;
                        else
                            return new Point(i, start);
                }
            else
            if (a == ']' || a == '}')
                for (int i = start - 1; i > 0; i--)
                {
                    if (code.Text[i] == a)
                        count++;
                    if (code.Text[i] == b)
                        if (count > 0)
                            count--;
                        else
                            return new Point(i, start);
                }
            return new Point(-1, -1);
        }
        /// <summary>
        /// Returns the span of the token holding absolute index idx. It walks from the start of the
        /// file line that display line belongs to, taking an identifier or one other character per
        /// step, until a token passes idx. For "ab cd" at 0 with idx 3 it reads "ab", " ", then
        /// "cd" and returns (3, 5).
        /// </summary>
        internal override Position GetSelectedWord(Code code, int line, int idx)
        {
            int i = code.FileIndex[code.TextIndex[line].Line].Start;
            string label = "";
            while (i <= idx)
            {
                label = code.Text[i++].ToString();
                if (IsLabelTopChar(label[0]))
                    while (i < code.Text.Length && IsLabelChar(code.Text[i]))
                        label += code.Text[i++];
            }
            return new Position(i - label.Length, i);
        }
        /// <summary>
        /// Colors one line from index i, relying on the colors and inline flags left by
        /// LexAnalysis, and records where identifiers equal to hilight occur. hilight must not be
        /// null; "" turns highlighting off.
        /// </summary>
        internal override void LineAnalysis(Code code, int i, string hilight)
        {
            string text = code.Text;
            Label = "";
            Opcode = "";
            Ranges.Clear();
            while (i < text.Length && text[i] != '\n')
            {
                // A run of flagged characters on this line is colored by Lex09 as its own text,
                // and the colors are copied back one to one, advancing i by the run length.
                if (inline[i] && text[i] != '\n')
                {
                    string src = "";
                    int j;
                    for (j = i; j < text.Length && inline[j] && text[j] != '\n'; j++)
                        src += text[j];
                    asm.Text = src;
                    lex.IsColoredId = true;
                    lex.LexAnalysis(asm);
                    lex.LineAnalysis(asm, 0, "");
                    for (j = 0; j < src.Length; j++)
                        code.CharColor[i++] = asm.CharColor[j];
                    continue;
                }
                // Comments and literals were already colored by LexAnalysis and are skipped.
                if (code.CharColor[i] == COLOR.Comment ||
                    code.CharColor[i] == COLOR.String)
                {
                    i++;
                    continue;
                }
                // Line comments are colored only here; LexAnalysis does not treat them as
                // comments.
                if (i < text.Length - 1 && text[i] == '/' && text[i + 1] == '/')
                {
                    while (i < text.Length && text[i] != '\n')
                        code.CharColor[i++] = COLOR.Comment;
                    continue;
                }
                if (i < text.Length && text[i] == '#')
                {
                    // 疑似命令
                    Opcode = "#";
                    int k=i++;
                    while (i < text.Length && char.IsLetter(text[i]))
                        Opcode += text[i++];
                    // Unknown '#' words are left uncolored but still skipped.
                    if (!Processes.Contains(Opcode.ToLower()))
                        continue;
                    for (int j = 0; j < Opcode.Length; j++)
                        code.CharColor[k + j] = COLOR.Directive;
                    continue;
                }
                if (i < text.Length && IsLabelTopChar(text[i]))
                {
                    // ラベル
                    Label = "";
                    int j = i;
                    while (i < text.Length && IsLabelChar(text[i]))
                        Label += text[i++];
                    // Types and keywords take priority; only other identifiers can be colored as
                    // labels or highlighted.
                    if (DataType.Contains(Label))
                        for (int k = 0; k < Label.Length; k++)
                            code.CharColor[j + k] = COLOR.Directive;
                    else if (Keywords.Contains(Label))
                        for (int k = 0; k < Label.Length; k++)
                            code.CharColor[j + k] = COLOR.Opcode;
                    else
                    {
                        if (Labels.ContainsKey(Label) || ExtLabels.Contains(Label))
                            for (int k = 0; k < Label.Length; k++)
                                code.CharColor[j + k] = COLOR.Label;
                        if (!hilight.Equals("") && Label.Equals(hilight))
                            Ranges.Add(new Position(j, j + hilight.Length));
                    }
                    continue;
                }
                i++;
            }
        }
        
        /// <summary>
        /// True when name is nonempty, made only of letters, digits and '_', and does not start
        /// with a digit; "_x1" passes, "1x" does not.
        /// </summary>
        internal override bool CheckLabelName(string name)
        {
            if (name.Equals("") || !name.All(c => IsLabelChar(c)))
                return false;
            return IsLabelTopChar(name[0]);
        }
        private bool IsLabelTopChar(char c)
        {
            return char.IsLetter(c) || c.Equals('_');
        }
        private bool IsLabelChar(char c)
        {
            return char.IsLetterOrDigit(c) || c.Equals('_');
        }
        /// <summary>
        /// '#' and '$' are accepted so completion can start on directive words.
        /// </summary>
        internal override bool IsAssistTopChar(char c)
        {
            return IsLabelTopChar(c) || c.Equals('#') || c.Equals('$');
        }
        internal override bool IsAssistChar(char c)
        {
            return IsLabelChar(c) || c.Equals('#')||c.Equals('$');
        }
        /// <summary>
        /// The same dictionary is returned by every GetWordList call, so a returned list is cleared
        /// and refilled by the next call.
        /// </summary>
        Dictionary<string, char> labels = new Dictionary<string, char>();
        /// <summary>
        /// Builds the completion list. Labels and ExtLabels get the Label color and vars the Fore
        /// color, and an earlier entry wins on a duplicate name. For word lists, tocase 2
        /// upper-cases and 1 lower-cases the words; other values keep them.
        /// </summary>
        internal override Dictionary<string, char> GetWordList(Code code, int csr, int tocase)
        {
            labels.Clear();
            foreach (KeyValuePair<string, int> i in Labels)
                labels.Add(i.Key, COLOR.Label);
            foreach (string i in ExtLabels)
                if (!labels.ContainsKey(i))
                    labels.Add(i, COLOR.Label);
            foreach (string i in vars)
                if (!labels.ContainsKey(i))
                    labels.Add(i, COLOR.Fore);

            // The names above come from the previous analysis; this call refreshes inline so the
            // cursor test below uses the current text.
            LexAnalysis(code);
            // When the character before the cursor lies in an #asm block, Lex09's word list is
            // merged instead of the C keywords; csr must not exceed the text length.
            if (csr > 0 && inline[csr - 1])
            {
                foreach (KeyValuePair<string, char> i in lex.GetWordList(code, csr, 1))
                {
                    string s = tocase == 2 ? i.Key.ToUpper() : tocase == 1 ? i.Key.ToLower() : i.Key;

                    if (!labels.ContainsKey(s))
                        labels.Add(s, i.Value);
                }
            }
            else
                foreach (KeyValuePair<string, char> i in words)
                {
                    // With tocase 2, "while" becomes "WHILE"; it is left out if that spelling is
                    // already a collected name.
                    string s = tocase == 2 ? i.Key.ToUpper() : tocase == 1 ? i.Key.ToLower() : i.Key;

                    if (!labels.ContainsKey(s))
                        labels.Add(s, i.Value);
                }

            return labels;
        }
        /// <summary>
        /// Parses comma-separated declarators until one has no name or is not followed by ','; "a,
        /// *p, b[2];" yields a, p and b.
        /// </summary>
        private ID[] ParseIds(Code code, ref int i)
        {
            List<ID> list = new List<ID>();
            for (ID id = ParseId(code, ref i); !id.Name.Equals(""); id = ParseId(code, ref i))
            {
                list.Add(id);
                if (i >= code.Text.Length)
                    break;
                if (code.Text[i] != ',')
                    break;
                i++;
                SkipSpc(code.Text, ref i);
            }
            return list.ToArray();
        }
        /// <summary>
        /// Parses one declarator at i: an optional single '*', a name, an optional [..] part, and
        /// an optional parameter list that makes it a function. With no name it returns an ID whose
        /// Name is empty.
        /// </summary>
        private ID ParseId(Code code, ref int i)
        {
            ID id = new ID();
            // GetToken only peeks, so i moves only where it is assigned here.
            string s = GetToken(code.Text, i);
            if (s.Equals("*"))
            {
                s= GetToken(code.Text, ++i);
            }
            if (s.Equals("") || !IsLabelTopChar(s[0]))
                return id;
            id.Type = Type.Var;
            id.Name = s;
            // Index is where the name starts, after any '*'.
            id.Index = i;
            i += s.Length;
            if (GetToken(code.Text, i).Equals("["))
            {
                // 配列
                i++;
                SkipToChars(code, ref i, new char[] { ']' });
                i++;
            }
            // A parameter list puts the parameter names into vars and turns the ID into a
            // function.
            if (GetToken(code.Text, i).Equals("("))
            {
                // 引数
                i++;
                RegistFuncParams(code, ref i);
                i++;
                // 関数
                id.Type = Type.Func;
            }
            SkipSpc(code.Text, ref i);
            return id;
        }
        /// <summary>
        /// Reads parameters as a type word then a name, taking the name after a '*' when the name
        /// is missing: "char *s" adds s. Each name goes to vars. It stops when a name is missing or
        /// when the character consumed after it is not ','; a lone "void" adds nothing.
        /// </summary>
        private void RegistFuncParams(Code code, ref int i)
        {
            string s;
            char ch;
            for (; ; )
            {
                GetId(code.Text, ref i);// データタイプ
                s = GetId(code.Text, ref i);// 引数名
                // 数ポインター
                if (s.Equals("") && i < code.Text.Length)
                {
                    ch = code.Text[i];
                    if (ch.Equals('*'))
                    {
                        i++;
                        s = GetId(code.Text, ref i);
                    }
                }
                if (s.Equals(""))
                    break;
                vars.Add(s);
                if (i >= code.Text.Length)
                    break;
                ch = code.Text[i++];
                if (!ch.Equals(','))
                    break;
            }
        }
        /// <summary>
        /// Peeks the token at i without moving the caller's index: an identifier, a single other
        /// character, or "" at the end of the text.
        /// </summary>
        private string GetToken(string text, int i)
        {
            int idx = i;
            if (i >= text.Length)
                return "";
            if (IsLabelTopChar(text[idx]))
                return GetId(text, ref idx);
            return text[idx].ToString();
        }

        class ID
        {
            public Type Type;
            public string Name = "";
            public int Index;
        }
        enum Type
        {
            Var,
            Func,
            FuncPtr,
        }
    }
}
