/*
 * Shows completion candidates for the editor. Each item is a word with its color character
 * appended; drawing strips that character and paints the word with the editor's brush for it.
 * Typed characters go to the editor and extend Label, the prefix HasWords filters Words by. Return
 * or Tab inserts the rest of the selected word, while Back, Escape or Delete can hide the list and
 * return focus. Code, Words and Label must be set before use.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Drawing;
namespace Common
{
	internal class ListBoxEx : ListBox
	{
		public int Csr { get; set; }
		public CodeEditor Code { get; set; }
        public Dictionary<string, char> Words { get; set; }
        public string Label { get; set; }="";
        /// <summary>
        /// An unselected item uses a clone of the editor's brush for its trailing color character,
        /// so disposing it here leaves the editor's brush intact.
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index >= 0)
            {
                string item = Items[e.Index].ToString();
                e.DrawBackground();
                if (e.Index > -1)
                {
                    Brush brush = null;
                    if ((e.State & DrawItemState.Selected) != DrawItemState.Selected)
                        brush = (Brush)Code.PaintBrush[item[item.Length - 1]].Clone();
                    else
                        brush = new SolidBrush(e.ForeColor);
                    string s = item.Substring(0, item.Length - 1);
                    e.Graphics.DrawString(s, e.Font, brush, e.Bounds);
                    brush.Dispose();
                }
                e.DrawFocusRectangle();
            }
        }
        /// <summary>
        /// Tab is claimed as input so it reaches OnKeyDown instead of moving focus.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Tab:
                    return true;
            }
            return base.IsInputKey(keyData);
        }
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            e.Handled = true;
            // Control characters and character 128 are swallowed without being inserted.
            if (e.KeyChar < ' ' || (e.KeyChar==128))
                return;
            Code.Insert(e.KeyChar.ToString());
            Label += e.KeyChar;
            if (!HasWords())
            { 
				Visible = false;
				Code.Focus();
			}
            
            base.OnKeyPress(e);
         }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                case Keys.Tab:
                    string item = Items[SelectedIndex].ToString();
					Visible = false;
                    // Only the part past the typed prefix is inserted, without the color
                    // character: with Label "wh" and item "while" plus its color, "ile" is
                    // inserted. When it fits, the word on ScreenText at Csr is then respelled as
                    // the list shows it.
                    Code.Insert(item.Substring(Label.Length, item.Length-Label.Length-1));
                    if (Csr + item.Length - 1 <= Code.ScreenText.Length)
                        Code.ScreenText = Code.ScreenText.Remove(Csr, item.Length - 1).Insert(Csr, item.Substring(0, item.Length - 1));
					Code.Focus();
                    break;
                case Keys.Back:
                    // Assumes Label holds at least one character; once the prefix is empty the
                    // list hides.
                    Label = Label.Substring(0, Label.Length - 1);
                    Code.BsKey();
                    if (Label.Length > 0)
                        HasWords();
                    else
                    {
                        Visible = false;
						Code.Focus();
					}
                    break;
                case Keys.Escape:
                case Keys.Delete:
                    Visible = false;
					Code.Focus();
					break;
            }
            base.OnKeyDown(e);
        }
        /// <summary>
        /// Fills the list with each word starting with Label, ignoring case, selects the first, and
        /// returns whether any matched.
        /// </summary>
        public bool HasWords()
        {
            SuspendLayout();
            Items.Clear();
            bool result = false;
            HashSet<string> words = new HashSet<string>();
            foreach (var i in Words)
                if (i.Key.ToUpper().StartsWith(Label.ToUpper()))
                {
                    words.Add(i.Key + i.Value);
                    result = true;
                }
            Items.AddRange(words.ToArray());
            if (result)
                SelectedIndex = 0;
            ResumeLayout();
            return result;
        }
    }
}
