/*
 * Evaluates an arithmetic expression string to a double. LineAnalysis turns the text into a
 * TokenList of blanks, numbers, quoted characters, label names resolved to addresses, operators
 * and parentheses. A recursive-descent chain then consumes that list by moving its Pos cursor:
 * Calc → CalcOr → CalcXor → CalcAnd → CalcShift → CalcAddSub → CalcMulDiv → CalcBeforeOperator →
 * CalcValue, one precedence tier per method, from lowest to highest. The public Calc stores the
 * label dictionary in a field before tokenizing, because symbol lookup during LineAnalysis reads
 * that field. Bitwise and shift tiers truncate their operands to int, while the other tiers use
 * double arithmetic.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using DasmLibrary;
using Common;
using Label = DasmLibrary.DasmLib.Label;

namespace Dasm09win {
    public class CalcLib {
        /// <summary>
        /// Token kinds. The parser only checks which kind a token is. Null is the kind of the
        /// placeholder token returned when a position lies outside the list.
        /// </summary>
        enum Type {
            Val = 10,
            Char = 12,
            Operator = 40,
            Logical = 42,
            Shift = 44,
            LParen = 60,
            RParen = 61,
            Blank = 92,
            Null = 96,
            Other = 98
        }

        /// <summary>
        /// One lexical token. Key is a sequence number assigned by TokenList, and equality, hashing
        /// and ordering use only Key, so two tokens with the same text but different keys are
        /// unequal. Value holds the number for Val and Char tokens.
        /// </summary>
        private class Token : IComparable, IComparable<Token> {
            public int Key;
            public string Text;
            public Type Type;
            public double Value;

            /// <summary>
            /// Produces the Null placeholder that TokenList returns for out-of-range positions,
            /// which lets callers detect the end of input by its type.
            /// </summary>
            public Token() {
                Key = 0;
                Text = "";
                Type = Type.Null;
                Value = 0.0;
            }

            public Token(int key, string text, Type type, double val) {
                Key = key;
                Text = text;
                Type = type;
                Value = val;
            }

            /// <summary>
            /// Copies all four fields, including Key, so the copy compares equal to the source.
            /// </summary>
            public Token(Token other) {
                Key = other.Key;
                Text = other.Text;
                Type = other.Type;
                Value = other.Value;
            }

            public bool IsToken(Type type, string text) {
                if (Type == type && Text.Equals(text)) {
                    return true;
                }

                return false;
            }

            public bool IsToken(Type type) {
                if (Type == type) {
                    return true;
                }

                return false;
            }

            public override bool Equals(object obj) {
                if (obj == null || GetType() != obj.GetType()) {
                    return false;
                }

                Token other = (Token)obj;
                return Key.Equals(other.Key);
            }

            public override int GetHashCode() {
                return Key;
            }

            public int CompareTo(Token other) {
                if (other == null) return 1;

                return Key.CompareTo(other.Key);
            }

            /// <summary>
            /// A null argument ranks below this token, and any non-Token argument raises
            /// ArgumentException.
            /// </summary>
            public int CompareTo(object obj) {
                if (obj == null) return 1;

                if (GetType() != obj.GetType()) {
                    throw new ArgumentException("TypeUnmatch", obj.GetType().ToString());
                }

                return CompareTo((Token)obj);
            }
        }

        /// <summary>
        /// Minimal non-generic enumerator used when a TokenList is walked with foreach. The list
        /// constructor starts the cursor at -1, before the first element.
        /// </summary>
        private class Enumerator<T> : IEnumerator {
            private int _cursor;
            private List<T> _list = new List<T>();

            object IEnumerator.Current {
                get {
                    // Current is valid only after MoveNext has returned true and before the cursor
                    // reaches Count.
                    if (_cursor < 0 || _cursor == _list.Count) {
                        throw new InvalidOperationException();
                    }

                    return _list[_cursor];
                }
            }

            public Enumerator() {
            }

            public Enumerator(List<T> list) {
                _cursor = -1;
                _list = list;
            }

            void IEnumerator.Reset() {
                _cursor = -1;
            }

            /// <summary>
            /// The cursor advances up to Count and then stays there. With two items, successive
            /// calls move it -1→0 (true), 0→1 (true), 1→2 (false), and any further call leaves it
            /// at 2 and returns false.
            /// </summary>
            bool IEnumerator.MoveNext() {
                if (_cursor < _list.Count) _cursor++;
                return (_cursor != _list.Count);
            }
        }

        /// <summary>
        /// Token sequence with a read cursor, Pos, that skips Blank tokens. indexkey gives each
        /// added token a new Key, and commit stores a position for RollBack.
        /// </summary>
        private class TokenList : ICollection, IEnumerable {
            public int Pos { get; set; }

            /// <summary>
            /// Text, Type and Value read through Current(), so reading them also advances Pos past
            /// any blanks.
            /// </summary>
            public string Text { get {
                return Current().Text;
            } }

            public Type Type { get {
                return Current().Type;
            } }

            public double Value { get {
                return Current().Value;
            } }

            private List<Token> _list = new List<Token>();
            private int indexkey;
            private int commit;

            int ICollection.Count { get {
                return _list.Count;
            } }

            object ICollection.SyncRoot { get {
                return this;
            } }

            bool ICollection.IsSynchronized { get {
                return false;
            } }

            public TokenList() {
                _list = new List<Token>();
            }

            /// <summary>
            /// Copies the cursor state and builds a new list over the same Token objects, so later
            /// adds or removes on one list do not affect the other.
            /// </summary>
            public TokenList(TokenList other) {
                indexkey = other.indexkey;
                Pos = other.Pos;
                commit = other.commit;
                _list = new List<Token>(other._list);
            }

            /// <summary>
            /// Writes tokens into the array in list order, starting at index.
            /// </summary>
            void ICollection.CopyTo(Array list, int index) {
                foreach (Token token in _list) {
                    list.SetValue(token, index);
                    index++;
                }
            }

            IEnumerator IEnumerable.GetEnumerator() {
                return new Enumerator<Token>(_list);
            }

            /// <summary>
            /// An out-of-range index returns a new Null token instead of throwing.
            /// </summary>
            public Token this[int index] { get {
                if (index >= _list.Count || index < 0) {
                    return new Token();
                }

                return _list[index];
            } }

            /// <summary>
            /// Every Add overload stamps the token with this list's next key and then increments
            /// the counter.
            /// </summary>
            public void Add(string text, Type type, double val) {
                Token token = new Token(indexkey++, text, type, val);
                _list.Add(token);
            }

            public void Add(string text, Type type) {
                Token token = new Token(indexkey++, text, type, 0.0);
                _list.Add(token);
            }

            /// <summary>
            /// Builds a new token instead of storing t, so the copy gets this list's next key
            /// rather than the key it had in its source list.
            /// </summary>
            public void Add(Token t) {
                Token token = new Token(indexkey++, t.Text, t.Type, t.Value);
                _list.Add(token);
            }

            /// <summary>
            /// Walks the other list through its IEnumerable enumerator and re-keys each token on
            /// the way in.
            /// </summary>
            public void Add(TokenList list) {
                foreach (Token token in list) {
                    Add(token);
                }
            }

            /// <summary>
            /// Only the tokens and Pos are reset. indexkey keeps counting and commit keeps its
            /// value.
            /// </summary>
            public void Clear() {
                _list.Clear();
                Pos = 0;
            }

            public int Count() {
                return _list.Count;
            }

            /// <summary>
            /// Drops the last token; an empty list is left unchanged.
            /// </summary>
            public void Remove() {
                if (_list.Count > 0) {
                    _list.RemoveAt(_list.Count - 1);
                }
            }

            /// <summary>
            /// Keeps every token whose index lies outside the inclusive range start..end. With five
            /// tokens, Remove(1, 2) keeps indexes 0, 3 and 4. Pos is not adjusted.
            /// </summary>
            public void Remove(int start, int end) {
                List<Token> list = new List<Token>();
                for (int i = 0; i < _list.Count(); i++) {
                    if (i < start || i > end) {
                        list.Add(_list[i]);
                    }
                }

                _list = list;
            }

            /// <summary>
            /// Moves Pos forward over blanks and keeps the new position, then returns the token
            /// there, or the Null placeholder once Pos reaches Count.
            /// </summary>
            public Token Current() {
                Pos = SkipBlank(Pos);

                if (Pos < 0 || Pos >= _list.Count) {
                    return new Token();
                }

                return _list[Pos];
            }

            /// <summary>
            /// Looks backward from Pos over blanks without moving Pos.
            /// </summary>
            public Token PrevToken() {
                int i = Pos - 1;
                for (; i >= 0 && i < _list.Count && _list[i].Type == Type.Blank; i--) ;

                if (i < 0 || i >= _list.Count) {
                    return new Token();
                }

                return _list[i];
            }

            /// <summary>
            /// Peeks at the first non-blank token after Pos without moving Pos.
            /// </summary>
            public Token NextToken() {
                int next = SkipBlank(Pos + 1);

                if (next < 0 || next >= _list.Count) {
                    return new Token();
                }

                return _list[next];
            }

            /// <summary>
            /// Steps one token forward, skips blanks, and clamps Pos to Count so the cursor never
            /// passes the end.
            /// </summary>
            public int MoveNext() {
                Pos = SkipBlank(Pos + 1);
                if (Pos >= _list.Count) {
                    Pos = _list.Count;
                }

                return Pos;
            }

            /// <summary>
            /// Commit saves Pos and RollBack restores it; each returns the resulting position.
            /// </summary>
            public int Commit() {
                return commit = Pos;
            }

            public int RollBack() {
                return Pos = commit;
            }

            /// <summary>
            /// Removes trailing blanks, then pulls Pos back to Count if the list became shorter.
            /// </summary>
            public void Trim() {
                while (Count() > 0 && _list[Count() - 1].Type == Type.Blank) {
                    Remove();
                }

                if (Pos >= _list.Count) {
                    Pos = _list.Count;
                }
            }

            /// <summary>
            /// Returns the first non-blank index at or after p, or p itself when p is already at or
            /// beyond Count.
            /// </summary>
            private int SkipBlank(int p) {
                for (; p < _list.Count && _list[p].Type == Type.Blank; p++) ;
                return p;
            }

            public bool IsToken(Type type, string text) {
                if (Current().Type == type && Current().Text.Equals(text)) {
                    return true;
                }

                return false;
            }

            public bool IsToken(Type type) {
                if (Current().Type == type) {
                    return true;
                }

                return false;
            }

            public bool Contains(Type type, string text) {
                foreach (Token token in _list) {
                    if (token.Type == type && token.Text.Equals(text)) {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Reuses TryGetValue and discards the token it finds.
            /// </summary>
            public bool Contains(Type type) {
                Token token = new Token();
                return TryGetValue(type, ref token);
            }

            /// <summary>
            /// Returns the first token of the given type in list order. When no token matches,
            /// token keeps its incoming value.
            /// </summary>
            public bool TryGetValue(Type type, ref Token token) {
                foreach (Token t in _list) {
                    if (t.Type == type) {
                        token = t;
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Compares Type, Text and Value position by position; keys are ignored, and blank
            /// tokens count toward the length.
            /// </summary>
            public bool Compare(TokenList list) {
                if (list.Count() != _list.Count) {
                    return false;
                }

                for (int i = 0; i < _list.Count; i++) {
                    if (list[i].Type != _list[i].Type ||
                            !list[i].Text.Equals(_list[i].Text) ||
                            list[i].Value != _list[i].Value) {
                        return false;
                    }
                }

                return true;
            }
        }

        //演算部
        Dictionary<int, Label> label;

        /// <summary>
        /// Entry point of the descent. Precedence from lowest to highest is |, ^, &amp;, &lt;&lt;
        /// and &gt;&gt;, + and -, then * / %, then unary ~ + -.
        /// </summary>
        private double Calc(ref TokenList list) {
            return CalcOr(ref list);
        }

        /// <summary>
        /// Every binary tier loops, so operators of equal precedence group to the left. For
        /// "1|2^3", CalcXor first returns 1 because it stops at "|"; the next CalcXor evaluates 2^3
        /// = 1; the result is 1|1 = 1.
        /// </summary>
        private double CalcOr(ref TokenList list) {
            double res = CalcXor(ref list);
            while (list.IsToken(Type.Logical, "|")) {
                list.MoveNext();
                // Both sides are cast to int, which truncates toward zero (2.7 becomes 2), and the
                // int result is widened back to double.
                res = (int)res | (int)CalcXor(ref list);
            }

            return res;
        }

        private double CalcXor(ref TokenList list) {
            double res = CalcAnd(ref list);
            while (list.IsToken(Type.Logical, "^")) {
                list.MoveNext();
                res = (int)res ^ (int)CalcAnd(ref list);
            }

            return res;
        }

        private double CalcAnd(ref TokenList list) {
            double res = CalcShift(ref list);
            while (list.IsToken(Type.Logical, "&")) {
                list.MoveNext();
                res = (int)res & (int)CalcShift(ref list);
            }

            return res;
        }

        /// <summary>
        /// Any Shift token keeps the loop going, and the switch picks the direction. Both operands
        /// are truncated to int, so "1&lt;&lt;4" gives 16, and C# masks the shift count to its low
        /// five bits.
        /// </summary>
        private double CalcShift(ref TokenList list) {
            double res = CalcAddSub(ref list);
            while (list.IsToken(Type.Shift)) {
                switch (list.Text) {
                    case "<<":
                        list.MoveNext();
                        res = ((int)res) << (int)CalcAddSub(ref list);
                        break;
                    case ">>":
                        list.MoveNext();
                        res = ((int)res) >> (int)CalcAddSub(ref list);
                        break;
                }
            }

            return res;
        }

        /// <summary>
        /// Left-associative, so "10-3-2" evaluates as (10-3)-2 = 5.
        /// </summary>
        private double CalcAddSub(ref TokenList list) {
            double res = CalcMulDiv(ref list);
            while (list.IsToken(Type.Operator, "+") || list.IsToken(Type.Operator, "-")) {
                switch (list.Text) {
                    case "+":
                        list.MoveNext();
                        res += CalcMulDiv(ref list);
                        break;
                    case "-":
                        list.MoveNext();
                        res -= CalcMulDiv(ref list);
                        break;
                }
            }

            return res;
        }

        /// <summary>
        /// Operands stay double here, so "7/2" gives 3.5, and division by zero yields infinity or
        /// NaN instead of throwing. "%" is the floating remainder, so "7%3" gives 1.
        /// </summary>
        private double CalcMulDiv(ref TokenList list) {
            double res = CalcBeforeOperator(ref list);
            while (list.IsToken(Type.Operator, "*") || list.IsToken(Type.Operator, "/") || list.IsToken(Type.Operator, "%")) {
                switch (list.Text) {
                    case "*":
                        list.MoveNext();
                        res *= CalcBeforeOperator(ref list);
                        break;
                    case "/":
                        list.MoveNext();
                        res /= CalcBeforeOperator(ref list);
                        break;
                    case "%":
                        list.MoveNext();
                        res %= CalcBeforeOperator(ref list);
                        break;
                }
            }

            return res;
        }

        /// <summary>
        /// Unary operators recurse on themselves, so they can be stacked: "--5" gives 5, and "~5"
        /// gives -6 after truncation to int.
        /// </summary>
        private double CalcBeforeOperator(ref TokenList list) {
            if (list.IsToken(Type.Logical, "~")) {
                list.MoveNext();
                return ~(int)CalcBeforeOperator(ref list);
            }
            else if (list.IsToken(Type.Operator, "+")) {
                list.MoveNext();
                return CalcBeforeOperator(ref list);
            }
            else if (list.IsToken(Type.Operator, "-")) {
                list.MoveNext();
                return CalcBeforeOperator(ref list) * -1.0;
            }
            else {
                return CalcValue(ref list);
            }
        }

        /// <summary>
        /// Primary operands. Val and Char tokens supply their Value. "(" starts a full nested
        /// expression that must end with ")". Any other token, including the Null placeholder at
        /// the end of input, is an invalid-expression error.
        /// </summary>
        private double CalcValue(ref TokenList list) {
            double res;
            switch (list.Type) {
                case Type.Val:
                case Type.Char:
                    res = list.Value;
                    list.MoveNext();
                    break;
                case Type.LParen:
                    list.MoveNext();
                    res = Calc(ref list);

                    if (!list.IsToken(Type.RParen)) {
                        throw new Exception("かっこの対応が不正です。");
                    }

                    list.MoveNext();
                    break;
                default:
                    throw new Exception("演算式が不正です。");
            }

            return res;
        }

        /// <summary>
        /// le selects byte-swapped reading of hex literals during tokenizing. After parsing, Pos
        /// must be at the end of the list, so input such as "1 2" throws because "2" is left over.
        /// </summary>
        public double Calc(string exp, bool le, Dictionary<int, Label> label) {
            this.label = label;
            TokenList list = LineAnalysis(exp, le);

            double res = Calc(ref list);
            if (!list.IsToken(Type.Null)) {
                throw new Exception("演算式が不正です。");
            }

            return res;
        }

        //解析部
        private TokenList LineAnalysis(string text, bool le) {
            // The branch order matters. Blanks, quoted characters, binary, hex, float, decimal and
            // symbols are tried before single-character operators, so "%" and digit-led forms
            // reach the number rules first. Characters that no rule matches become Other tokens,
            // which CalcValue later rejects.
            TokenList list = new TokenList();
            for (int pos = 0; pos < text.Length; ) {
                // A run of spaces and tabs becomes one Blank token, which the cursor and IsOperand
                // skip.
                if (text[pos].Equals(' ') || text[pos].Equals('\t')) {
                    string sp = "";
                    while (pos < text.Length && (text[pos].Equals(' ') || text[pos].Equals('\t'))) {
                        sp += text[pos++].ToString();
                    }

                    list.Add(sp, Type.Blank);
                    continue;
                }

                Match m;
                #region 文字列
                // Quoted character literal. Text is collected up to the closing quote; a backslash
                // keeps its escaped pair for UnEscape. If there is no closing quote, the literal
                // takes the rest of the text.
                if (Regex.IsMatch(text[pos].ToString(), @"[\']")) {
                    string s = "";
                    int i = 0;
                    while (pos++ < text.Length - 1) {
                        if (text[pos].Equals('\\') && pos < text.Length - 2) {
                            s += "\\" + text[pos + 1].ToString();
                            pos++;
                            continue;
                        }

                        if (text[pos].Equals('\'')) {
                            pos++;
                            break;
                        }

                        s += text[pos].ToString();
                    }

                    s = Common.Encode.UnEscape(s);

                    s = s.Replace("\\'", "'");

                    // The literal's value comes from its Shift-JIS bytes. One byte is used as is;
                    // two or more give first*256+second cast to short, so bytes 0x82,0xA0 give
                    // 0x82A0, stored as -32096. An empty literal gives 0.
                    byte[] c = Common.Encode.Str2Bin(s, Common.Encode.Encoding.SJIS);
                    if (c.Length == 1) {
                        i = c[0];
                    }
                    else if (c.Length >= 2) {
                        i = (short)(c[0] * 256 + c[1]);
                    }

                    list.Add(s, Type.Char, i);
                    continue;
                }
                #endregion
                #region 二進数
                // The "%" prefix counts as binary only when the previous non-blank token is not an
                // operand, so "5 %101" is a modulo and a leading "%101" is 5. The "101b" suffix
                // form is rejected when hex digits and "h" follow, so "101bh" goes to the hex
                // branch as 0x101B.
                if ((!IsOperand(list) && (m = Regex.Match(text.Substring(pos), @"^%[01]+")).Success) ||
                    (m = Regex.Match(text.Substring(pos), @"^[01]+b(?![0-9a-fA-F]*[hH])")).Success) {
                    string s = m.Value;
                    pos += s.Length;

                    s = s.StartsWith("%") ? s.Substring(1) : s.Substring(0, s.Length - 1);

                    // Parsed as 64-bit and then cast to int.
                    int i = (int)Convert.ToInt64(s, 2);

                    list.Add(m.Value, Type.Val, i);
                    continue;
                }
                #endregion
                #region 16進数
                // Hex literals take three forms: "0x" prefix, "$" prefix, or an "h" suffix after a
                // leading decimal digit. The leading digit requirement is why a word such as "ffh"
                // is read as a symbol.
                if ((m = Regex.Match(text.Substring(pos), @"^0x[0-9a-f]+", RegexOptions.IgnoreCase)).Success ||
                    (m = Regex.Match(text.Substring(pos), @"^\$[0-9a-f]+", RegexOptions.IgnoreCase)).Success ||
                    (m = Regex.Match(text.Substring(pos), @"^[0-9][0-9a-f]+h", RegexOptions.IgnoreCase)).Success) {
                    string s = m.Value;
                    pos += s.Length;

                    if (s.StartsWith("$")) {
                        s = s.Substring(1);
                    }
                    else if (s.ToLower().StartsWith("0x")) {
                        s = s.Substring(2);
                    }
                    else {
                        s = s.Substring(0, s.Length - 1);
                    }

                    // With le set, GetLE reverses the byte order before parsing, so "$1234" gives
                    // 0x3412 instead of 0x1234.
                    int i = (int)Convert.ToInt64(le ? GetLE(s) : s, 16);

                    list.Add(m.Value, Type.Val, i);
                    continue;
                }
                #endregion
                #region 浮動小数点
                // The exponent form is tried before the plain decimal-point forms, so "1.5e2"
                // stays one token with value 150.
                if ((m = Regex.Match(text.Substring(pos), @"^[0-9]*\.[0-9]+[Ee][-|+]?[0-9]+")).Success) {
                    pos += m.Value.Length;

                    list.Add(m.Value, Type.Val, double.Parse(m.Value, NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent));
                    continue;
                }

                // Accepts a missing integer part (".5") or a missing fraction (like "3.").
                if ((m = Regex.Match(text.Substring(pos), @"^[0-9]*\.[0-9]+")).Success ||
                    (m = Regex.Match(text.Substring(pos), @"^[0-9]+\.[0-9]*")).Success) {
                    pos += m.Value.Length;

                    list.Add(m.Value, Type.Val, double.Parse(m.Value));
                    continue;
                }
                #endregion
                #region 10進数
                // Parsed as long and then cast to int.
                if ((m = Regex.Match(text.Substring(pos), @"^[0-9][0-9]*")).Success) {
                    pos += m.Value.Length;

                    int i = (int)long.Parse(m.Value);

                    list.Add(m.Value, Type.Val, i);
                    continue;
                }
                #endregion
                #region シンボル
                // Names are resolved at once to the address of a matching label, and an unknown
                // name aborts tokenizing with the DasmMsg.UndefSymbol message.
                if ((m = Regex.Match(text.Substring(pos), @"^[_a-z][_0-9a-z]*", RegexOptions.IgnoreCase)).Success) {
                    string s = m.Value;

                    pos += s.Length;
                    int address;
                    if (TryGet(s, out address)) {
                        list.Add(s, Type.Val, address);
                        continue;
                    }
                    else {
                        throw new Exception(string.Format(DasmMsg.UndefSymbol, s));
                    }
                }
                #endregion
                #region 演算子
                // A "%" reaches this point only when the binary branch did not claim it.
                if (Regex.IsMatch(text[pos].ToString(), @"[+\-*/%]")) {
                    list.Add(text[pos++].ToString(), Type.Operator);
                    continue;
                }
                if (Regex.IsMatch(text[pos].ToString(), @"[&|^~]")) {
                    list.Add(text[pos++].ToString(), Type.Logical);
                    continue;
                }
                // Only the doubled forms are shift operators; a single "<" or ">" becomes an Other
                // token.
                if (text.Substring(pos).StartsWith("<<") || text.Substring(pos).StartsWith(">>")) {
                    list.Add(text.Substring(pos, 2), Type.Shift);
                    pos += 2;
                    continue;
                }
                #region かっこ
                if (text.Substring(pos).StartsWith("(")) {
                    list.Add(text[pos++].ToString(), Type.LParen);
                    continue;
                }
                if (text.Substring(pos).StartsWith(")")) {
                    list.Add(text[pos++].ToString(), Type.RParen);
                    continue;
                }
                #endregion
                list.Add(text[pos++].ToString(), Type.Other);
                #endregion
            }

            return list;
        }

        /// <summary>
        /// Reports whether the last non-blank token can end an operand (a value, a character or
        /// ")"). An empty or all-blank list returns false, so a leading "%" is read as a binary
        /// prefix.
        /// </summary>
        private static bool IsOperand(TokenList list) {
            for (int i = list.Count() - 1; i >= 0; i--) {
                if (list[i].Type != Type.Blank) {
                    return list[i].Type == Type.Val || list[i].Type == Type.Char || list[i].Type == Type.RParen;
                }
            }

            return false;
        }

        /// <summary>
        /// Reverses byte order in a hex digit string. Up to two digits are returned unchanged.
        /// Three or four digits are zero-padded to four and their halves swapped ("123" → "0123" →
        /// "2301"). Longer strings are padded to eight and all four byte pairs reversed ("12345" →
        /// "00012345" → "45230100").
        /// </summary>
        private string GetLE(string s) {
            if (s.Length <= 2) {
                return s;
            }
            else if (s.Length <= 4) {
                s = s.PadLeft(4).Replace(" ", "0");
                return s.Substring(2, 2) + s.Substring(0, 2);
            }
            else {
                s = s.PadLeft(8).Replace(" ", "0");
                return s.Substring(6, 2) + s.Substring(4, 2) + s.Substring(2, 2) + s.Substring(0, 2);
            }
        }

        /// <summary>
        /// Linear search over the label values with exact, case-sensitive name matching. The first
        /// match in dictionary enumeration order supplies its key as the address; with no match the
        /// address is 0 and the result is false.
        /// </summary>
        private bool TryGet(string name, out int addr) {
            foreach (KeyValuePair<int, Label> kvp in label) {
                if (kvp.Value.Name.Equals(name)) {
                    addr = kvp.Key;
                    return true;
                }
            }

            addr = 0;
            return false;
        }
    }
}
