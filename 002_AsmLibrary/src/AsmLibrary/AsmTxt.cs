/*
 * Wraps one assembler source line with its file name and line number, and numbers each new
 * instance from a shared static counter. The list extension turns a batch of strings into records
 * that all share one origin.
 */
using System.Collections.Generic;

namespace AsmLibrary
{
    public class AsmText
    {
        public string Text = "";
        public string FileName = "";
        public int Line;
        public static int Counter;
        public int SeqNo;
        public AsmText(string text, string fname, int line)
        {
            Text = text;
            FileName = fname;
            Line = line;
            SeqNo = Counter++;
        }
        /// <summary>
        /// Copying keeps the source's SeqNo and does not advance Counter.
        /// </summary>
        public AsmText(AsmText asmText)
        {
            Text = asmText.Text;
            FileName = asmText.FileName;
            Line = asmText.Line;
            SeqNo = asmText.SeqNo;
        }
    }
    public static class ListExtension
    {
        public static void AddRange(this List<AsmText> self, List<string> value, string fname, int line)
        {
            foreach (string s in value)
            {
                self.Add(new AsmText(s, fname, line));
            }
        }
    }
}
