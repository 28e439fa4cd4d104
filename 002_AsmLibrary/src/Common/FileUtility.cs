/*
 * Finds files along a semicolon-separated search path, matching names case-insensitively, and
 * reads and writes text and memory images. Images are written as Motorola S-records (S0/S1/S9) or
 * Intel HEX in records of up to 16 bytes. Reading parses each record, checks its length and
 * checksum, and collects bytes by address in a sorted map. ToImage then turns that map into one
 * array running from the lowest to the highest address, and also yields the start and entry
 * addresses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Common
{
    /// <summary>
    /// ソース・オブジェクトファイルの入出力
    /// </summary>
    public static class FileUtility
    {
        /// <summary>
        /// ライブラリパス(;区切り)から最初に見つかったファイルのパスを返す
        /// </summary>
        public static string GetFilePath(string name, string libPath)
        {
            // Strips whitespace, then any quote characters at either end, so a quoted name
            // resolves the same as a bare one.
            name = name.Trim().Trim('"', '\'');
            if (Path.IsPathRooted(name)) return FindPath(name);
            // A null list acts as empty and blank entries are skipped; directories are tried in
            // order, so the first hit wins.
            foreach (var dir in (libPath ?? "").Split(';').Where(s => !s.Trim().Equals("")))
            {
                var path = FindPath(Path.Combine(dir.Trim(), name));
                if (File.Exists(path)) return path;
            }
            // With no hit, the name resolves against the current directory, and the returned path
            // may not exist.
            return FindPath(name);
        }

        /// <summary>
        /// 大文字小文字を区別するファイルシステムでも、大文字化されたパスのファイルを探す
        /// </summary>
        private static string FindPath(string path)
        {
            // An exact match is returned as is, so case-folding runs only when needed.
            if (File.Exists(path) || Directory.Exists(path)) return path;
            var full = Path.GetFullPath(path);
            var dir = Path.GetDirectoryName(full);
            if (dir == null) return path;
            // Resolves the parent first, recursively, so a case mismatch at any directory level is
            // corrected before the last name is matched.
            dir = FindPath(dir);
            if (!Directory.Exists(dir)) return path;
            // Takes the first entry whose name matches ignoring case; with none, the path is
            // returned unchanged.
            var found = Directory.GetFileSystemEntries(dir)
                .FirstOrDefault(f => string.Equals(Path.GetFileName(f), Path.GetFileName(full), StringComparison.OrdinalIgnoreCase));
            return found ?? path;
        }

        /// <summary>
        /// UNKNOWN becomes SJIS, and UTF-8 is chosen with or without a BOM. Any other value is used
        /// as a code page number.
        /// </summary>
        private static System.Text.Encoding GetEncoding(Encode.Encoding encode)
        {
            if (encode == Encode.Encoding.UNKNOWN) encode = Encode.Encoding.SJIS;
            if (encode == Encode.Encoding.UTF8BOM) return new UTF8Encoding(true);
            if (encode == Encode.Encoding.UTF8) return new UTF8Encoding(false);
            return System.Text.Encoding.GetEncoding((int)encode);
        }

        public static string[] ReadText(string file, Encode.Encoding encode)
        {
            var lines = new List<string>();
            // The true flag lets a byte order mark in the file override the given encoding.
            using (var reader = new StreamReader(FindPath(file), GetEncoding(encode), true))
            {
                string line;
                while ((line = reader.ReadLine()) != null) lines.Add(line);
            }
            return lines.ToArray();
        }

        /// <summary>
        /// 文字コードを判定して読み込む(判定できない場合はSJIS)
        /// </summary>
        public static string[] ReadTextEncode(string file, out Encode.Encoding encode)
        {
            // The file is read once here for detection, then again by ReadText.
            encode = Encode.DetectEncoding(File.ReadAllBytes(FindPath(file)));
            if (encode == Encode.Encoding.UNKNOWN) encode = Encode.Encoding.SJIS;
            return ReadText(file, encode);
        }

        public static void WriteText(string file, string[] lines, Encode.Encoding encode)
        {
            File.WriteAllLines(file, lines, GetEncoding(encode));
        }

        /// <summary>
        /// モトローラS形式(S1/S9)で書き出す
        /// </summary>
        public static void WriteMotorolaS(string file, byte[] image, int start, int entry, string s0name)
        {
            var text = new List<string>();
            text.Add(SRecord('0', 0, Encoding.ASCII.GetBytes(Path.GetFileName(s0name ?? ""))));
            for (int i = 0; i < image.Length; i += 16)
            {
                text.Add(SRecord('1', start + i, image.Skip(i).Take(16).ToArray()));
            }
            text.Add(SRecord('9', entry, new byte[0]));
            File.WriteAllLines(file, text);
        }

        private static string SRecord(char type, int addr, byte[] data)
        {
            // The count byte covers two address bytes, the data and the checksum, hence +3; only
            // the low 16 bits of addr are written.
            var rec = new List<byte> { (byte)(data.Length + 3), (byte)(addr >> 8), (byte)addr };
            rec.AddRange(data);
            // Ones' complement of the sum's low byte. For example, S9 with entry 0 has bytes 03 00
            // 00, which sum to 3, giving checksum FC and the record "S9030000FC".
            rec.Add((byte)~rec.Sum(b => b));
            return "S" + type + string.Concat(rec.Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// モトローラS形式を読み込む(形式が違う場合は例外)
        /// </summary>
        public static byte[] ReadMotorolaS(string file, out int start, out int entry, out string symbol)
        {
            var data = new SortedDictionary<int, byte>();
            symbol = "";
            entry = -1;
            foreach (var line in File.ReadAllLines(FindPath(file)).Select(s => s.Trim()).Where(s => !s.Equals("")))
            {
                if (line[0] != 'S' && line[0] != 's') throw new FormatException(line);
                var rec = ToBytes(line.Substring(2));
                // The count must equal the bytes after it, and all bytes, checksum included, must
                // sum to FF in the low byte.
                if (rec[0] != rec.Length - 1 || (byte)rec.Sum(b => b) != 0xFF) throw new FormatException(line);
                // Address width by type: 0, 1, 5 and 9 use 2 bytes; 2 and 8 use 3; 3 and 7 use 4.
                // Other types are skipped.
                int alen = "0159".Contains(line[1]) ? 2 : "28".Contains(line[1]) ? 3 : "37".Contains(line[1]) ? 4 : 0;
                if (alen == 0) continue;
                int addr = rec.Skip(1).Take(alen).Aggregate(0, (a, b) => (a << 8) + b);
                var bytes = rec.Skip(1 + alen).Take(rec.Length - 2 - alen).ToArray();
                // S1–S3 store bytes per address, and a later byte overwrites an earlier one at the
                // same address; types 5, 7, 8 and 9 set entry.
                if (line[1] == '0') symbol = Encoding.ASCII.GetString(bytes);
                else if ("123".Contains(line[1])) for (int i = 0; i < bytes.Length; i++) data[addr + i] = bytes[i];
                else entry = addr;
            }
            // entry stays -1 when no such record appeared, and ToImage then uses the lowest
            // address.
            return ToImage(data, out start, ref entry);
        }

        /// <summary>
        /// インテルHEX形式で書き出す
        /// </summary>
        public static void WriteIntelHex(string file, byte[] image, int start, int entry)
        {
            var text = new List<string>();
            for (int i = 0; i < image.Length; i += 16)
            {
                text.Add(HexRecord(0, start + i, image.Skip(i).Take(16).ToArray()));
            }
            text.Add(HexRecord(5, 0, new byte[] { (byte)(entry >> 24), (byte)(entry >> 16), (byte)(entry >> 8), (byte)entry }));
            text.Add(HexRecord(1, 0, new byte[0]));
            File.WriteAllLines(file, text);
        }

        private static string HexRecord(int type, int addr, byte[] data)
        {
            var rec = new List<byte> { (byte)data.Length, (byte)(addr >> 8), (byte)addr, (byte)type };
            rec.AddRange(data);
            // Two's complement of the sum's low byte, so a whole record sums to 0. For example,
            // the end record 00 00 00 01 gets FF, giving ":00000001FF".
            rec.Add((byte)-rec.Sum(b => b));
            return ":" + string.Concat(rec.Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// インテルHEX形式を読み込む(形式が違う場合は例外)
        /// </summary>
        public static byte[] ReadIntelHex(string file, out int start, out int entry)
        {
            var data = new SortedDictionary<int, byte>();
            int offset = 0;
            entry = -1;
            foreach (var line in File.ReadAllLines(FindPath(file)).Select(s => s.Trim()).Where(s => !s.Equals("")))
            {
                if (line[0] != ':') throw new FormatException(line);
                var rec = ToBytes(line.Substring(1));
                // The count must equal the length minus the count, the two address bytes, the type
                // and the checksum.
                if (rec[0] != rec.Length - 5 || (byte)rec.Sum(b => b) != 0) throw new FormatException(line);
                int addr = (rec[1] << 8) + rec[2];
                var bytes = rec.Skip(4).Take(rec[0]).ToArray();
                int value = bytes.Aggregate(0, (a, b) => (a << 8) + b);
                switch (rec[3])
                {
                    // Data lands at the base set by the latest type 2 or 4 record plus the 16-bit
                    // address.
                    case 0: for (int i = 0; i < bytes.Length; i++) data[offset + addr + i] = bytes[i]; break;
                    // Segment base: for example, 1000 gives offset 0x10000.
                    case 2: offset = value << 4; break;
                    // CS:IP: for example, 1234 0010 gives 0x12340 + 0x10 = 0x12350.
                    case 3: entry = ((value >> 16) << 4) + (value & 0xFFFF); break;
                    case 4: offset = value << 16; break;
                    case 5: entry = value; break;
                }
                // Type 1 stops reading, so later lines are ignored; unlisted types are skipped.
                if (rec[3] == 1) break;
            }
            return ToImage(data, out start, ref entry);
        }

        private static byte[] ToBytes(string hex)
        {
            // Odd or too-short text fails here; a non-hex digit makes Convert.ToByte throw a
            // FormatException.
            if (hex.Length < 2 || hex.Length % 2 != 0) throw new FormatException(hex);
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }

        /// <summary>
        /// 最小アドレスから最大アドレスまでのイメージ(隙間は0)
        /// </summary>
        private static byte[] ToImage(SortedDictionary<int, byte> data, out int start, ref int entry)
        {
            if (data.Count == 0) throw new FormatException();
            start = data.Keys.First();
            // Keys are sorted, so First and Last are the lowest and highest addresses. For
            // example, bytes at 0x1000 and 0x1003 give 4 bytes, with zeros at indexes 1 and 2.
            var image = new byte[data.Keys.Last() - start + 1];
            foreach (var item in data) image[item.Key - start] = item.Value;
            if (entry < 0) entry = start;
            return image;
        }
    }
}
