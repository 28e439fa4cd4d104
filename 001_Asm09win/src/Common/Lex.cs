/*
 * Defines position structs and an abstract lexer base. A concrete lexer supplies its fold and
 * comment strings, highlight patterns, label tables, Ranges, case rule and analysis methods, all
 * working on a Code object. The base adds three helpers. HilitesText recolors one line of
 * CharColor from the regular expressions in Hilites. GetPairedCharIndex finds the matching bracket
 * across the whole text, and IsBlank classifies spacing characters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;

namespace Common
{
    /// <summary>
    /// カーソル位置
    /// </summary>
    internal struct Position
    {
        public int Start;      //  開始位置
        public int End;        //  終了位置
        public Position(int Start, int End)
        {
            this.Start = Start;
            this.End = End;
        }
    }

    internal struct FilePosition
    {
        public string FileName; //  ファイル名
        public int Index;       //  テキスト位置
        public FilePosition(string FileName, int Index)
        {
            this.FileName = FileName;
            this.Index = Index;
        }
    }

    //-------------------------------------------------------------

    /// <summary>
    /// 字句解析
    /// </summary>
    public abstract class Lex
    {
        /// <summary>
        /// 開始マクロ文字
        /// </summary>
        internal abstract string FoldString { get; }

        /// <summary>
        /// コメント文字
        /// </summary>
        internal abstract string CommentString { get; }

        /// <summary>
        /// ハイライト単語
        /// </summary>
        internal abstract Dictionary<string, char> Hilites { get; set; }

        /// <summary>
        /// ラベル一覧
        /// </summary>
        internal abstract Dictionary<string, int> Labels { get; set; }

        /// <summary>
        /// 外部シンボル参照
        /// </summary>
        internal abstract HashSet<string> ExtLabels { get; set; }

        /// <summary>
        /// マクロ定義領域一覧
        /// </summary>
        internal abstract List<Position> Ranges { get; set; }

        /// <summary>
        /// 大文字/小文字の区別
        /// </summary>
        internal abstract bool IsCase { get; set; }

        /// <summary>
        /// 指定の文字がラベルとして妥当か
        /// </summary>
        internal abstract bool CheckLabelName(string name);

        /// <summary>
        /// 命令語入力支援文字(先頭)
        /// </summary>
        internal abstract bool IsAssistTopChar(char c);

        /// <summary>
        /// 命令語入力支援文字
        /// </summary>
        internal abstract bool IsAssistChar(char c);

        /// <summary>
        /// 字句解析して構文情報を作成
        /// </summary>
        internal abstract void LexAnalysis(Code code);

        internal abstract Position GetSelectedWord(Code code, int line, int idx);

        /// <summary>
        /// 単一行解析
        /// </summary>
        internal abstract void LineAnalysis(Code code, int i, string hilight);

        /// <summary>
        /// 入力支援リストビューへ表示する命令語の一覧を作る
        /// </summary>
        internal abstract Dictionary<string, char> GetWordList(Code code,int csr, int tocase);

        /// <summary>
        /// 文字列をハイライトする
        /// </summary>
        internal void HilitesText(Code code, int start)
        {
            // Only the line holding start is searched, from start up to the next '\n' or the end
            // of the text; match indexes are relative to that substring, so start is added back
            // when writing CharColor.
            string source = code.Text;

            int n = source.IndexOf('\n', start);

            source = (n < 0) ? source.Substring(start) : source.Substring(start, n - start);

            foreach (var item in Hilites)
            {
                // Each key is used as a regular expression, not a literal word, so characters such
                // as '.' or '(' act as regex syntax. Where matches overlap, the entry processed
                // later wins, and zero-length matches color nothing.
                MatchCollection collection = Regex.Matches(source, item.Key);

                for (int i = 0; i < collection.Count; i++)
                {
                    // マッチした各文字列に対する処理
                    for (int j = 0; j < collection[i].Length; j++)
                    {
                        code.CharColor[start + collection[i].Index + j] = item.Value;
                    }
                }
            }
        }

        /// <summary>
        /// カーソル位置に対応のカッコ位置を返す
        /// </summary>
        internal virtual Point GetPairedCharIndex(Code code, int start)
        {
            //  カーソル位置の括弧文字取得
            char open = ((start < code.Text.Length) ? code.Text[start] : '\0');
            // A start past the end reads as '\0' and, like any non-bracket character, returns (-1,
            // -1).
            char close;

            // Counts nested brackets of the same kind as open; other bracket kinds are ignored,
            // and brackets inside strings or comments count too.
            int n_nest = 0;

            switch (open)
            {
                case '(': close = ')'; break;
                case '[': close = ']'; break;
                case '{': close = '}'; break;
                case ')': close = '('; break;
                case ']': close = '['; break;
                case '}': close = '{'; break;
                default:
                    return new Point(-1, -1);
            }

            if (open.Equals('(') || open.Equals('[') || open.Equals('{'))
            {
                // Scans forward to the end of the whole text. Example: in "(a(b)c)" from 0, the
                // '(' at 2 raises the count, the ')' at 4 lowers it, and the ')' at 6 gives (0,
                // 6).
                for (int i = start + 1; i < code.Text.Length; i++)
                {
                    if (code.Text[i].Equals(open))
                    {
                        n_nest++;
                    }
                    if (code.Text[i].Equals(close))
                    {
                        if (n_nest > 0)
                        {
                            n_nest--;
                        }
                        else
                        {
                            return new Point(start, i);
                        }
                    }
                }
            }

            if (open.Equals(')') || open.Equals(']') || open.Equals('}'))
            {
                // Scans backward; the result is still ordered as (opening index, closing index).
                for (int i = start - 1; i >= 0; i--)
                {
                    if (code.Text[i].Equals(open))
                    {
                        n_nest++;
                    }
                    if (code.Text[i].Equals(close))
                    {
                        if (n_nest > 0)
                        {
                            n_nest--;
                        }
                        else
                        {
                            return new Point(i, start);
                        }
                    }
                }
            }
            return new Point(-1, -1);
        }

        /// <summary>
        /// 空白か否かを判定
        /// </summary>
        internal bool IsBlank(char c)
        {
            // Half-width space, full-width space U+3000 and tab count as blank; newline does not.
            return c.Equals(' ') || c.Equals('　') || c.Equals('\t');
        }
    }
}
