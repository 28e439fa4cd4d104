/*
 * Line records: a file line's span, and a display line whose Line indexes the file lines.
 */
namespace Common
{
    internal struct FileLine
    {
        public int Start;
        public int Length;
    }
    internal struct TextLine
    {
        public int Start;
        public int Length;
        public bool HasNewline;
        public int Line;
    }
}
