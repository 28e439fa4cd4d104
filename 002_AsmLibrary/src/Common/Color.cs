/*
 * Assigns each display role, such as label, opcode, comment, error or cursor, its own character.
 * Fore is 0 and the rest run from 0x10 to 0x1F, all below printable text. The fields are not
 * readonly, so they can be reassigned.
 */
using System;

namespace Common
{
    public static class COLOR
    {
        public static char Fore = '\x0';
        public static char Back = '\x10';
        public static char Line = '\x11';
        public static char Addr = '\x12';
        public static char Label = '\x13';
        public static char Opcode = '\x14';
        public static char Directive = '\x15';
        public static char String = '\x16';
        public static char Macro = '\x17';
        public static char Comment = '\x18';
        public static char Error = '\x19';
        public static char Warning = '\x1A';
        public static char Control = '\x1B';
        public static char Selected = '\x1C';
        public static char Hilite = '\x1D';
        public static char Cursor = '\x1E';
        public static char Asm = '\x1F';
    }
}
