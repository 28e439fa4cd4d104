/*
 * Serializable container for title lines and for labels, work areas and comments keyed by address.
 */
using System;
using System.Collections.Generic;

using Label = DasmLibrary.DasmLib.Label;
using Work = DasmLibrary.DasmLib.Work;
using Comment = DasmLibrary.DasmLib.Comment;

namespace Dasm09win {
    [Serializable]
    public class DefFile {
        public string[] Title;
        public Dictionary<int, Label> Label;
        public Dictionary<int, Work> Work;
        public Dictionary<int, Comment> Comment;
    }
}
