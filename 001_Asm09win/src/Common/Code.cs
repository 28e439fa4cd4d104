/*
 * Holds one text buffer with per-character display widths, per-character color codes and two line
 * tables. Setting Text normalizes line breaks to '\n', takes each width from the character's SJIS
 * byte count and calls CreateTextIndex. CreateTextIndex then fixes tab and 0x0E widths, rebuilds
 * FileIndex for every line and rebuilds TextIndex for lines not starting with 0x0F. ColorText
 * converts between a string with embedded color characters and Text plus CharColor. Insert and
 * Remove update only text and CharWidth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Common
{
    /// <summary>
    /// プログラムコード
    /// </summary>
    internal class Code
    {
        /// <summary>
        /// テキスト
        /// </summary>
        private string text = "";

        //------------------------------------------------------

        /// <summary>
        /// 表示文字幅格納テーブル
        /// </summary>
        public byte[] CharWidth = new byte[0];

        /// <summary>
        /// 表示行->オブジェクト行変換テーブル
        /// </summary>
        public TextLine[] TextIndex = new TextLine[0];

        /// <summary>
        /// オブジェクト行 -> 表示行変換テーブル
        /// </summary>
        public FileLine[] FileIndex = new FileLine[0];

        /// <summary>
        /// シンタックスハイライト用カラー
        /// </summary>
        public char[] CharColor = new char[0];

        /// <summary>
        /// コード幅
        /// </summary>
        public int Width;

        /// <summary>
        /// 読み取り専用
        /// </summary>
        public bool ReadOnly;

        /// <summary>
        /// TAB表示幅
        /// </summary>
        public int Tab1 = 10;
        /// <summary>
        /// Tab stops used by CreateTextIndex: the first is at column Tab1, the next Tab2 columns
        /// later, then one every Tab3 columns; with these values the stops are 10, 18, 30, 42 and
        /// so on.
        /// </summary>
        public int Tab2 = 8;
        public int Tab3 = 12;

        //----------------------------------------------------------

        /// <summary>
        /// シンタックスハイライト用コード取得/設定
        /// </summary>
        public string ColorText
        {
            // Whenever a character's color differs from the previous one, starting from
            // COLOR.Fore, the pair COLOR.Fore plus the new color is written before it, and a final
            // COLOR.Fore ends the string. Example: "ab" colored X, X with X not Fore gives Fore,
            // X, a, b, Fore.
            get
            {
                StringBuilder sb = new StringBuilder();
                char prev = COLOR.Fore;

                for (int i = 0; i < text.Length; i++)
                {
                    if (CharColor[i] != prev)
                    {
                        prev = CharColor[i];
                        sb.Append(COLOR.Fore.ToString());
                        sb.Append(prev.ToString());
                    }

                    sb.Append(text[i]);
                }
                sb.Append(COLOR.Fore.ToString());

                return sb.ToString();
            }

            set
            {
                string[] lines = value.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
                string s = string.Join("\n", lines);
                StringBuilder sb = new StringBuilder(s);

                // 制御文字除外
                sb.Replace(((char)0).ToString(), "");

                // Removes NUL and 0x10 to 0x1F, the characters the loop below reads as color
                // changes; line breaks are already normalized, so s and Text differ only by these
                // removals.
                for (int i = 0x10; i < 0x20; i++)
                {
                    sb.Replace(((char)i).ToString(), "");
                }

                Text = sb.ToString();

                ReadOnly = true;

                Array.Resize<char>(ref CharColor, Text.Length);

                char Color = COLOR.Fore;
                int index = 0;

                // Each kept character takes the current color and advances index; each removed one
                // becomes the current color, so in a pair of removed characters the second one
                // applies.
                for (int i = 0; i < s.Length; i++)
                {
                    if (s[i] != '\0' && (s[i] < (char)0x10 || s[i] >= ' '))
                    {
                        CharColor[index++] = Color;
                    }
                    else
                    {
                        Color = s[i];
                    }
                }
            }
        }

        /// <summary>
        /// テキスト取得/設定
        /// </summary>
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                string[] lines = value.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
                text = string.Join("\n", lines);

                // Each width starts as the character's SJIS byte count; CreateTextIndex then
                // overwrites the widths of tabs and 0x0E.
                CharWidth = new byte[text.Length];
                for (int i = 0; i < text.Length; i++)
                {
                    CharWidth[i] = (byte)Encode.GetByteCount(
                        text[i].ToString(),
                        Encode.Encoding.SJIS);
                }
                CreateTextIndex();
            }
        }

        /// <summary>
        /// テキスト挿入
        /// </summary>
        public void Insert(int start, string s)
        {
            // The array grows by s.Length and the tail from start shifts right by s.Length before
            // the new widths are filled. Example: length 5, inserting 2 at 3 moves 2 bytes from 3
            // to 5. TextIndex, FileIndex and CharColor are not updated, and an inserted tab keeps
            // its byte-count width until CreateTextIndex runs.
            text = text.Insert(start, s);
            Array.Resize(ref CharWidth, CharWidth.Length + s.Length);
            Buffer.BlockCopy(CharWidth, start, CharWidth, start + s.Length, CharWidth.Length - start - s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                CharWidth[start + i] = (byte)Encode.GetByteCount(
                    text[start + i].ToString(),
                    Encode.Encoding.SJIS);
            }
        }

        /// <summary>
        /// テキスト削除
        /// </summary>
        public void Remove(int start, int count)
        {
            // Widths after the removed range shift left by count before the array shrinks, keeping
            // one width per character.
            text = text.Remove(start, count);
            Buffer.BlockCopy(CharWidth, start + count, CharWidth, start, CharWidth.Length - start - count);
            Array.Resize(ref CharWidth, CharWidth.Length - count);
        }

        /// <summary>
        /// 行インデックス構築
        /// </summary>
        public void CreateTextIndex()
        {
            //-----------------------------

            int LineCount = Text.Count(c => c.Equals('\n')) + 1;

            //-----------------------------
            //  初期化

            Array.Resize<FileLine>(ref FileIndex, LineCount);
            // Sized for one entry per line; TextIndex is trimmed at the end to the lines actually
            // displayed.
            Array.Resize<TextLine>(ref TextIndex, LineCount);

            TextIndex[0].Start = TextIndex[0].Line = TextIndex[0].Length = 0;
            TextIndex[0].HasNewline = false;

            FileIndex[0].Start = FileIndex[0].Length = 0;

            int p = 0;      //  テキスト位置
            int t = 0;      //  表示行
            int f = 0;      //  オブジェクト行

            //-----------------------------

            string s = Text;

            while (p < s.Length)
            {
                int X = 0;
                char c = '\0';
                char a = s[p];

                while (p < s.Length && (c = s[p]) != '\n')
                {
                    if (c.Equals('\t'))
                    {
                        // A tab reaches the next stop. With the defaults: X=3 gives 7, X=12 gives
                        // 6, X=20 gives 12-(2%12)=10, ending at column 30.
                        if (X < Tab1)
                        {
                            CharWidth[p] = (byte)(Tab1 - X);
                        }
                        else
                            if (X < Tab1 + Tab2)
                        {
                            CharWidth[p] = (byte)(Tab1 + Tab2 - X);
                        }
                        else
                        {
                            CharWidth[p] = (byte)(Tab3 - (X - Tab1 - Tab2) % Tab3);
                        }
                    }

                    if (c.Equals('\x0e'))
                    {
                        CharWidth[p] = 2;
                    }

                    X += CharWidth[p++];
                }

                FileIndex[f].Length = p - FileIndex[f].Start;

                // A line starting with 0x0F gets no TextIndex entry: t stays, so the next line
                // reuses the slot. Width only grows and is never reset here.
                if (!a.Equals('\x0f'))
                {
                    TextIndex[t].Length = p - TextIndex[t].Start;
                    TextIndex[t].HasNewline = c.Equals('\n');

                    if (Width < X)
                    {
                        Width = X;
                    }
                    t++;
                }

                // Each new TextIndex slot records its FileIndex line in Line, mapping display
                // lines back to object lines.
                if (c.Equals('\n'))
                {
                    TextIndex[t].Start = ++p;
                    FileIndex[++f].Start = p;

                    TextIndex[t].Line = f;

                    TextIndex[t].Length = 0;
                    FileIndex[f].Length = 0;
                    TextIndex[t].HasNewline = false;
                }
                else
                {
                    // Text without a final newline leaves t one past the last displayed line, so
                    // it steps back. Text ending in a newline keeps an empty last entry. Empty
                    // text keeps one entry, and a lone hidden line leaves none.
                    t--;
                    break;
                }
            }
            Array.Resize(ref TextIndex, t + 1);
        }
    }
}
