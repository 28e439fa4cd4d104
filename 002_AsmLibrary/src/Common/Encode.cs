/*
 * Converts between strings and bytes for the code pages in the enum and guesses the encoding of a
 * raw byte buffer. Detection tries byte order marks, then JIS escape sequences, then pure 7-bit
 * ASCII. Only after that does it run the Shift_JIS, EUC and UTF-8 scanners, each of which
 * validates the whole buffer and counts the bytes it took as multi-byte characters. Escape and
 * UnEscape turn control characters into backslash sequences and back, both driven by the esc
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Common
{
    public static class Encode
    {
        /// <summary>
        /// Values are code page numbers passed to Encoding.GetEncoding; UNKNOWN and Default share
        /// 0, so a failed detection compares equal to Default.
        /// </summary>
        public enum Encoding
        {
            UNKNOWN  = 0,
            Default  = 0,     //UNKNOWNと同値: FileUtilityはSJIS(CP932)として読み書きする
            SJIS     = 932, //CP932
            UTF16    = 1200,
            UTF16BE  = 1201,
            ASCII    = 1252, //CP1252
            JMAC     = 10001,
            UTF32    = 12000,
            UTF32BE  = 12001,
            EBCDIC   = 20290,
            JIS      = 50220, //CP50220
            KANA     = 50221, //CP50221
            KANASISO = 50222, //CP50222
            Latin1   = 28591, //ISO-8859-1
            EUC      = 51932, //CP51932
            UTF7     = 65000,

            UTF8     = 65001,
            /// <summary>
            /// Not a code page: each conversion method maps it to 65001 before calling GetEncoding,
            /// and DetectEncoding returns it when an EF BB BF sequence was seen.
            /// </summary>
            UTF8BOM  = -65001, //for BOM option
        }
        public static byte[] Str2Bin(string s, Encoding encode)
        {
            return System.Text.Encoding.GetEncoding(encode == Encoding.UTF8BOM ? (int)Encoding.UTF8 : (int)encode).GetBytes(s); //.NET framework 以降
        }
        public static string Bin2Str(byte[] bin, int start, int length, Encoding encode)
        {
            // The range is checked before copying, so a window past the end throws instead of
            // yielding a partial slice; e.g. a 10-byte bin with start 8 and length 4 throws.
            if (start < 0 || start + length > bin.Length)
                throw new IndexOutOfRangeException();
            byte[] b = new byte[length];
            Buffer.BlockCopy(bin, start, b, 0, length);
            return System.Text.Encoding.GetEncoding(encode == Encoding.UTF8BOM ? (int)Encoding.UTF8 : (int)encode).GetString(b); //.NET framework 以降
        }
        public static string Bin2Str(byte[] bin, Encoding encode)
        {
            return Bin2Str(bin, 0, bin.Length, encode);
        }
        public static int GetByteCount(string s, Encoding encode)
        {
            return System.Text.Encoding.GetEncoding(encode == Encoding.UTF8BOM ? (int)Encoding.UTF8 : (int)encode).GetByteCount(s);
        }
        public static Encoding DetectEncoding(byte[] bin)
        {
            // The UTF-32 little-endian mark FF FE 00 00 is tested before the UTF-16 mark FF FE,
            // since it begins with that mark and would otherwise be read as UTF-16.
            if (bin.Length >= 4 && bin[0] == 0xFF && bin[1] == 0xFE && bin[2] == 0x00 && bin[3] == 0x00)
                return Encoding.UTF32; //UTF32のやつ
            else if (bin.Length >= 4 && bin[0] == 0x00 && bin[1] == 0x00 && bin[2] == 0xFE && bin[3] == 0xFF)
                return Encoding.UTF32BE; //UTF32のやつ
            else if (bin.Length >= 2 && bin[0] == 0xFF && bin[1] == 0xFE)
                return Encoding.UTF16; //UTF16のやつ
            else if (bin.Length >= 2 && bin[0] == 0xFE && bin[1] == 0xFF)
                return Encoding.UTF16BE; //UTF16BEのやつ
            else if (IsJis(bin))
                return Encoding.JIS;  //JISの特殊なエスケープシーケンス使ってる
            else if (IsAscii(bin))
                return Encoding.ASCII;//全部7bit asciiなのでASCIIとみなす
            else
            {
                //~ascii and ~JIS に確定
                int sjis = 0; //SJISとみなして変換できたchar数
                int euc = 0;  //EUCとみなして変換できたchar数
                int utf8 = 0; //UTF8とみなして変換できたchar数
                bool utf8bom = false; // UTF8+BOM?

                bool isUTF8 = IsUTF8(bin, ref utf8, ref utf8bom);
                bool isSJIS = IsSJIS(bin, ref sjis);
                bool isEUC  = IsEUC(bin, ref euc);
                // A rejected candidate scores -1, so it cannot beat one that passed, even one with
                // a count of 0.
                if (!isUTF8) utf8 = -1;
                if (!isSJIS) sjis = -1;
                if (!isEUC) euc = -1;
                if (isUTF8 || isSJIS || isEUC)
                {
                    // Only a strictly highest score wins; a tie falls through to UNKNOWN. E.g. for
                    // E3 81 82, UTF-8 takes one 3-byte character (utf8 = 3), SJIS fails on the
                    // lone trailing 82, and EUC fails because 81 is no valid second byte, so UTF8
                    // is returned.
                    if (euc > sjis && euc > utf8)
                        return Encoding.EUC;
                    else if (sjis > euc && sjis > utf8)
                        return Encoding.SJIS;
                    else if (utf8 > euc && utf8 > sjis)
                        return utf8bom ? Encoding.UTF8BOM : Encoding.UTF8;
                }
            }
            return Encoding.UNKNOWN;
        }
        /// <summary>
        /// Returns false at the first byte above 0x7F, since JIS text is 7-bit, and true once an
        /// ESC-prefixed charset designation is found; a 7-bit buffer without one yields false and
        /// is left to the ASCII test.
        /// </summary>
        private static bool IsJis(byte[] bs)
        {
            int LENGTH = bs.Length;
            for (int i = 0; i < LENGTH; i++)
            {
                byte b1 = bs[i];
                if (b1 > 0x7f)
                    return false;
                else if (i < LENGTH - 2)
                {
                    byte b2 = bs[i + 1];
                    byte b3 = bs[i + 2];
                    if (b1 == 0x1b && b2 == 0x28 && b3 == 0x42) // ESC + "(B"  ( ASCII / CP10000 / english )
                        return true;
                    else if (b1 == 0x1b && b2 == 0x28 && b3 == 0x4a) // ESC + "(J"  ( JIS X 0201-1976 Roman )
                        return true;
                    else if (b1 == 0x1b && b2 == 0x28 && b3 == 0x49) // ESC + "(I"  ( JIS X 0201 Katakana )
                        return true;
                    else if (b1 == 0x1b && b2 == 0x24 && b3 == 0x40) // ESC + "$@"  ( JIS X 0208-1978 )
                        return true;
                    else if (b1 == 0x1b && b2 == 0x24 && b3 == 0x42) // ESC + "$B"  ( JIS X 0208 )
                        return true;
                }
                else if (i < LENGTH - 3)
                {
                    byte b2 = bs[i + 1];
                    byte b3 = bs[i + 2];
                    byte b4 = bs[i + 3];
                    if (b1 == 0x1b && b2 == 0x24 && b3 == 0x28 && b4 == 0x44) // ESC + "$(D"  ( JIS X 0212-1990 Hojo-Kanji )
                        return true;
                }
                else if (i < LENGTH - 5)
                {
                    byte b2 = bs[i + 1];
                    byte b3 = bs[i + 2];
                    byte b4 = bs[i + 3];
                    byte b5 = bs[i + 4];
                    byte b6 = bs[i + 5];
                    if (b1 == 0x1b && b2 == 0x26 && b3 == 0x40 && b4 == 0x1b && b5 == 0x24 && b6 == 0x42) //ESC + "&@" ESC + "$B"  ( JISX0208 1990 ) 
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Any byte above 0x7F makes it false; an empty buffer counts as ASCII, so DetectEncoding
        /// reports ASCII for it.
        /// </summary>
        private static bool IsAscii(byte[] bs)
        {
            for (int i = 0; i < bs.Length; i++)
            {
                if (bs[i] < 0x00 || bs[i] > 0x7f)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Accepts ASCII and single-byte katakana A1-DF without scoring them, and scores 2 for each
        /// lead byte 81-9F or E0-FC followed by a trail byte 40-7E or 80-FC. Any other byte, or a
        /// lead byte at the very end, rejects the whole buffer.
        /// </summary>
        private static bool IsSJIS(byte[] bs, ref int sjis)
        {
            int LENGTH = bs.Length;
            for (int i = 0; i < LENGTH; i++)
            {
                byte b = bs[i];
                if (b >= 0x00 && b <= 0x7f)
                    continue; // one byte is ASCII
                else if (b >= 0xa1 && b <= 0xDF)
                    continue; // one byte is katakana
                else
                {
                    if (i < LENGTH - 1)
                    {
                        byte b1 = b;
                        byte b2 = bs[i + 1];
                        if (((b1 >= 0x81 && b1 <= 0x9f) || (b1 >= 0xe0 && b1 <= 0xfc)) &&
                            ((b2 >= 0x40 && b2 <= 0x7e) || (b2 >= 0x80 && b2 <= 0xfc)))
                        {   //4062 Shift_JIS対応漢字
                            i++;
                            sjis += 2;
                            continue;
                        }
                    }
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Scores 2 for a pair of A1-FE bytes or for 8E followed by A1-DF, and 3 for 8F followed by
        /// two A1-FE bytes. ASCII scores nothing and any other sequence rejects the buffer.
        /// </summary>
        private static bool IsEUC(byte[] bs, ref int euc)
        {
            int LENGTH = bs.Length;
            for (int i = 0; i < LENGTH; i++)
            {
                byte b = bs[i];
                if (b >= 0x00 && b <= 0x7f)
                {
                    continue;  // 1 octet is ASCII
                }
                else if (i < LENGTH - 1)
                {
                    byte b1 = b;
                    byte b2 = bs[i + 1];
                    if ((b1 >= 0xa1 && b1 <= 0xfe) && (b2 >= 0xa1 && b2 <= 0xfe))
                    { //all of 7,168 Hankaku and Zenkaku kanzi
                        i++;
                        euc += 2;
                        continue;
                    }
                    else if ((b1 == 0x8e) && (b2 >= 0xa1 && b2 <= 0xdf))
                    { //halfwidth katakana
                        i++;
                        euc += 2;
                        continue;
                    }
                    else if (i < LENGTH - 2)
                    {
                        byte b3 = bs[i + 2];
                        if (((b1 == 0x8f) && (b2 >= 0xa1 && b2 <= 0xfe) && (b3 >= 0xa1 && b3 <= 0xfe)))
                        { //fullwidth kanji with 1 octet is superfluos
                            i += 2;
                            euc += 3;
                            continue;
                        }
                    }
                }
                return false;
            }
            return true;
        }
        /// <summary>
        /// Scores the byte length of each valid 2-, 3- or 4-byte sequence, chosen by lead byte
        /// C0-DF, E0-EF or F0-F7 with 80-BF continuation bytes. ASCII scores nothing and anything
        /// else rejects the buffer.
        /// </summary>
        private static bool IsUTF8(byte[] bs, ref int utf8, ref bool bomFlag)
        {
            int LENGTH = bs.Length;
            for (int i = 0; i < LENGTH; i++)
            {
                byte b = bs[i];
                if (b >= 0x00 && b <= 0x7f)
                {
                    continue; // when 10000000(0xxxxxxx) in Binary , it is ASCII
                }
                else if (i < LENGTH - 1)
                {
                    byte b1 = b;
                    byte b2 = bs[i + 1];
                    if ((b1 >= 0xc0 && b1 <= 0xdf) && (b2 >= 0x80 && b2 <= 0xbf))
                    { // when 110datar 10datar (110xxxxx 10xxxxxx) in Binary , 2 bytes character
                        i++;
                        utf8 += 2;
                        continue;
                    }
                }
                if (i < LENGTH - 2)
                {
                    byte b1 = b;
                    byte b2 = bs[i + 1];
                    byte b3 = bs[i + 2];
                    // The BOM EF BB BF also fits the general three-byte pattern, so it is tested
                    // first to set bomFlag; it is recognised wherever it occurs in the buffer.
                    if (b1 == 0xef && b2 == 0xbb && b3 == 0xbf)
                    {  //skip UTF8+BOM
                        bomFlag = true;
                        i += 2;
                        utf8 += 3;
                        continue;
                    }
                    if (b1 >= 0xe0 && b1 <= 0xef && (b2 >= 0x80 && b2 <= 0xbf) && (b3 >= 0x80 && b3 <= 0xbf))
                    { // when 1110datar 10datar 10datar (1110xxxx 10xxxxxx 10xxxxxx) in Binary , 3 bytes character
                        i += 2;
                        utf8 += 3;
                        continue;
                    }
                }
                if (i < LENGTH - 3)
                {
                    byte b1 = b;
                    byte b2 = bs[i + 1];
                    byte b3 = bs[i + 2];
                    byte b4 = bs[i + 3];
                    if (b1 >= 0xf0 && b1 <= 0xf7 && (b2 >= 0x80 && b2 <= 0xbf) && (b3 >= 0x80 && b3 <= 0xbf)
                        && (b4 >= 0x80 && b4 <= 0xbf))
                    { // when 11110datar 10datar 10datar 10datar  4 bytes character
                        i += 3;
                        utf8 += 4;
                        continue;
                    }
                }
                return false;
            }
            return true;
        }
        /// <summary>
        /// Maps each control character to its two-character backslash form; Escape reads it key to
        /// value and UnEscape value to key.
        /// </summary>
        private static Dictionary<string, string> esc = new Dictionary<string, string>
        {
            { "\0", "\\0"},
            { "\r", "\\r"},
            { "\n", "\\n"},
            { "\t", "\\t"},
            { "\b", "\\b"},
            { "\f", "\\f"},
            { "\v", "\\v"},
            { "\a", "\\a"},
        };
        public static string Escape(string s)
        {
            // Existing backslashes are doubled first, because doing it after inserting sequences
            // would double their backslashes too. A literal backslash-t in the input thus becomes
            // backslash-backslash-t, which UnEscape does not turn into a tab.
            s = s.Replace("\\", "\\\\"); // C#では後で\記号を表示する処理を実施するのでタイミング要注意
            StringBuilder sb = new StringBuilder();
            // One full pass per table entry. Each key is one character, so a matching character is
            // replaced by its two-character form, e.g. a tab becomes backslash-t.
            foreach (var item in esc)
            {
                sb.Clear();
                for (int i = 0; i < s.Length; i++)
                {
                    if (s.Substring(i).StartsWith(item.Key, StringComparison.Ordinal))
                        sb.Append(item.Value);
                    else
                        sb.Append(s[i]);
                }
                s = sb.ToString();
            }
            sb.Clear();
            for (int i = 0; i < s.Length; i++)
            {
                // Control characters left after the table passes, and DEL, become \x plus two
                // lowercase hex digits, e.g. 0x1B becomes \x1b.
                if (s[i] < 0x20 || s[i] == 0x7f)
                    sb.Append("\\x" + ((int)s[i]).ToString("x2"));
                else
                    sb.Append(s[i]);
            }
            s = sb.ToString();
            return s;
        }
        /// <summary>
        /// Reverses Escape: table sequences first, then \xNN and \cNN sequences, and finally
        /// doubled backslashes collapse to one.
        /// </summary>
        public static string UnEscape(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var item in esc)
            {
                sb.Clear();
                for (int i = 0; i < s.Length; i++)
                {
                    if (s.Substring(i).StartsWith(item.Value))
                    {
                        // A sequence preceded by a backslash belongs to an escaped backslash and
                        // is left alone, so backslash-backslash-n stays text.
                        if (i == 0 || !s[i - 1].Equals('\\'))
                        {
                            sb.Append(item.Key);
                            i++; // 余分に進める
                            continue;
                        }
                    }
                    sb.Append(s[i]);
                }
                s = sb.ToString();
            }
            sb.Clear();
            for (int i = 0; i < s.Length; i++)
            {
                // The bound ensures both hex digits exist. For \x41 (length 4), i = 0 passes, "41"
                // parses to 65 and 'A' is appended, and i += 3 plus the loop step moves past all
                // four characters.
                if ((i < s.Length - 3) && s.Substring(i).StartsWith("\\x"))
                {
                    if (i == 0 || !s[i - 1].Equals('\\'))
                    {
                        try
                        {
                            // If the two characters are not hex, the parse throws, the catch
                            // swallows it, and the backslash is copied as plain text.
                            int chr = int.Parse(s.Substring(i + 2, 2), System.Globalization.NumberStyles.HexNumber);
                            sb.Append((char)chr);
                            i += 3;
                            continue;
                        }
                        catch { }
                    }
                }
                // \cNN takes two decimal digits and emits '\x11', the same value as COLOR.Line,
                // followed by the character with that code; e.g. \c12 gives '\x11' then (char)12.
                if ((i < s.Length - 3) && s.Substring(i).StartsWith("\\c"))
                {
                    if (i == 0 || !s[i - 1].Equals('\\'))
                    {
                        int chr;
                        if (int.TryParse(s.Substring(i + 2, 2), out chr))
                        {
                            sb.Append('\x11');
                            sb.Append((char)chr);
                            i += 3;
                            continue;
                        }
                    }
                }
                sb.Append(s[i]);
            }
            s = sb.ToString();
            // Done last, after every sequence has been decoded, so an escaped backslash is never
            // taken as the start of a sequence.
            return s.Replace("\\\\", "\\");
        }
    }
}
