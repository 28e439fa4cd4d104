/*
 * Holds the color for each kind of listing text and turns each color into a one-character marker,
 * 16 plus the color's index in TABLE, that is embedded in row strings to switch color. Setting any
 * color property rebuilds TABLE, so a marker made before the change may name a different color
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace DasmLibrary
{
    public static class COLOR
    {
        public static Color ADR { get => adr; set { adr = value; SetTable(); } }
        public static Color LBL { get => lbl; set { lbl = value; SetTable(); } }
        public static Color OPC { get => opc; set { opc = value; SetTable(); } }
        public static Color DIR { get => dir; set { dir = value; SetTable(); } }
        public static Color STR { get => str; set { str = value; SetTable(); } }
        public static Color CMT { get => cmt; set { cmt = value; SetTable(); } }

        /// <summary>
        /// Equal colors share one TABLE slot and so share a marker; e.g. after a rebuild with LBL
        /// set to Purple, TABLE is Black, Sienna, Purple, Blue, IndianRed, Green, Red, and xLBL and
        /// xOPC are both (char)18.
        /// </summary>
        public static char xBAC { get => (char)(16 + TABLE.IndexOf(bac)); }
        public static char xADR { get => (char)(16 + TABLE.IndexOf(adr)); }
        public static char xLBL { get => (char)(16 + TABLE.IndexOf(lbl)); }
        public static char xOPC { get => (char)(16 + TABLE.IndexOf(opc)); }
        public static char xDIR { get => (char)(16 + TABLE.IndexOf(dir)); }
        public static char xSTR { get => (char)(16 + TABLE.IndexOf(str)); }
        public static char xCMT { get => (char)(16 + TABLE.IndexOf(cmt)); }
        public static char xERR { get => (char)(16 + TABLE.IndexOf(err)); }
        public static List<Color> TABLE = new List<Color> { Color.Black, Color.DarkCyan, Color.Purple, Color.Blue, Color.IndianRed, Color.Green, Color.Red };

        private static Color bac = Color.Black, adr = Color.Sienna, lbl = Color.DarkCyan, opc = Color.Purple, dir = Color.Blue, str = Color.IndianRed, cmt = Color.Green, err = Color.Red;
        /// <summary>
        /// The background goes in first, so xBAC is (char)16 after every rebuild; the other colors
        /// follow in a fixed order, and a color already present is skipped.
        /// </summary>
        private static void SetTable()
        {
            TABLE.Clear();
            TABLE.Add(bac);
            if(!TABLE.Contains(adr))TABLE.Add(adr);
            if (!TABLE.Contains(lbl)) TABLE.Add(lbl);
            if (!TABLE.Contains(opc)) TABLE.Add(opc);
            if (!TABLE.Contains(dir)) TABLE.Add(dir);
            if (!TABLE.Contains(str)) TABLE.Add(str);
            if (!TABLE.Contains(cmt)) TABLE.Add(cmt);
            if (!TABLE.Contains(err)) TABLE.Add(err);
        }
    }
}
