/*
 * Repeatable search in one of two modes: through the text of a RichTextBox, or through a
 * caller-supplied callback for binary data. Before each repeat that follows a hit, Search moves
 * StartIndex one step in the search direction so the same hit is not found again, then hands the
 * work to the text search or the callback. The text search selects and scrolls to the match and
 * makes its position the new StartIndex; in callback mode, isFound takes the callback's result.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Dasm09win {
    public class Find {
        public delegate bool CallBack(bool next);

        public string TargetString { get; set; }
        public byte[] TargetBytes { get; set; }
        public RichTextBox TextBox { get; }
        public int StartIndex { get; set; }

        public bool IsTextBox { get; }

        private bool isFound;
        private CallBack SearchBinary;

        public Find(RichTextBox textbox) {
            TextBox = textbox;
            TargetString = TextBox.Text.Substring(TextBox.SelectionStart, TextBox.SelectionLength);
            // With a selection, the start is one character past its beginning, so the first
            // forward search does not report the selected text again.
            StartIndex = TextBox.SelectionStart + (TextBox.SelectionLength > 0 ? 1 : 0);

            IsTextBox = true;
        }

        public Find(CallBack callback, string target, int start) {
            SearchBinary = callback;
            TargetString = target;
            TargetBytes = new byte[0];
            StartIndex = start;

            IsTextBox = false;
        }

        public bool Search(bool next) {
            if (isFound && next) {
                StartIndex++;
            }

            if (isFound && !next && StartIndex > 0) {
                StartIndex--;
            }

            if (IsTextBox) {
                return SearchTextBox(next);
            }
            else {
                return isFound = SearchBinary(next);
            }
        }

        private bool SearchTextBox(bool next) {
            // A forward search looks from StartIndex toward the end, and a backward search looks
            // from StartIndex toward the start of the text.
            int pos = next ? TextBox.Text.IndexOf(TargetString, StartIndex) :
                                TextBox.Text.LastIndexOf(TargetString, StartIndex);
            if (pos != -1) {
                TextBox.Select(pos, TargetString.Length);
                TextBox.ScrollToCaret();
                StartIndex = pos;
                TextBox.Focus();

                return isFound = true;
            }
            else {
                TextBox.Focus();
                return isFound = false;
            }
        }
    }
}
