/*
 * Runs the settings dialog. On Load, each control and the five font fields are filled from
 * Properties.Settings.Default. The user edits them, and btnOK_Click writes them back and saves.
 * Fonts pass only through SetFont, which shows a FontDialog and replaces one field. Colors are
 * chosen by name in combo boxes, whose handlers repaint the matching picture box, and OK stores
 * the picture box BackColor rather than the combo text. Cancel writes nothing, so every edit made
 * in the dialog, fonts included, is dropped.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Dasm09win
{
	public partial class frmSettingDialog : Form
	{
		/// <summary>
		/// Working copies of the stored fonts. Load fills them, SetFont is the only code that
		/// changes them, and they reach the settings only when OK is pressed.
		/// </summary>
		Font mainfont;
		Font dumpfont;
		Font labelfont;
		Font workfont;
		Font commentfont;
		
		public frmSettingDialog()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}
		
		#region Event
		void frmSettingDialog_Load(object sender, EventArgs e)
		{
			#region General
			ckbAutoLoad.Checked = Properties.Settings.Default.IsLoadDef;
			ckbUndef.Checked    = Properties.Settings.Default.IsUndef;
			// Numeric settings are shown as text here and only turned back into numbers, with a
			// parse check, in btnOK_Click.
			txtAutoWork.Text    = Properties.Settings.Default.AutoWorkCount.ToString();
			
			ckbOffset.Checked  = Properties.Settings.Default.IsOffset;
			ckbBCC.Checked     = Properties.Settings.Default.IsBCC;
			ckbSep09.Checked   = Properties.Settings.Default.IsSep09;
			ckbUndef09.Checked = Properties.Settings.Default.Undef09;
			// Order matters with the mutual-exclusion handlers. If both Undef09 and Is6309 are
			// stored true, setting ckbUndef09 first and then ckb6309 makes ckb6309_CheckedChanged
			// clear ckbUndef09, so Is6309 wins on display.
			ckb6309.Checked    = Properties.Settings.Default.Is6309;
			
			ckbZ80.Checked     = Properties.Settings.Default.IsZ80;
			ckbSep80.Checked   = Properties.Settings.Default.IsSep80;
			ckbUndef80.Checked = Properties.Settings.Default.Undef80;
			#endregion
			
			#region List
			ckbCode.Checked    = Properties.Settings.Default.IsCode;
			ckbLabel.Checked   = Properties.Settings.Default.IsLabel;
			ckbComment.Checked = Properties.Settings.Default.IsComment;
			ckbLower.Checked   = Properties.Settings.Default.IsLower;
			
			txtMaxWork.Text       = Properties.Settings.Default.MaxWorkLine.ToString();
			txtLabelWidth.Text    = Properties.Settings.Default.ListLabelWidth.ToString();
			txtOpcodeWidth.Text   = Properties.Settings.Default.ListOpcodeWidth.ToString();
			txtOperandWidth.Text  = Properties.Settings.Default.ListOperandWidth.ToString();
			#endregion
			
			#region Font
			mainfont    = Properties.Settings.Default.MainFont;
			dumpfont    = Properties.Settings.Default.DumpFont;
			labelfont   = Properties.Settings.Default.LabelFont;
			workfont    = Properties.Settings.Default.WorkFont;
			commentfont = Properties.Settings.Default.CommentFont;
			#endregion

			#region Color
			// すべてのKnownColorを各色のコンボボックスに追加する
			string[] color = typeof(System.Drawing.Color).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).Select(propertyInfo => System.Drawing.Color.FromName(propertyInfo.Name)).Select(s => s.Name).ToArray();
			// The same name array is added to all six color combo boxes. Because they are
			// DropDownList style, a selection can only be one of these names.
			cmbAddr.Items.AddRange(color);
			cmbOpcode.Items.AddRange(color);
			cmbDirective.Items.AddRange(color);
			cmbLabel.Items.AddRange(color);
			cmbString.Items.AddRange(color);
			cmbComment.Items.AddRange(color);
			
			// 現在の色を設定する
			cmbAddr.Text = Properties.Settings.Default.ColorAddr.Name;
			// Setting the combo Text can fire its SelectedIndexChanged handler, which rebuilds the
			// color from its name. Assigning BackColor straight from the stored Color afterwards
			// makes the picture box hold the stored value itself.
			picAddr.BackColor = Properties.Settings.Default.ColorAddr;
			cmbOpcode.Text = Properties.Settings.Default.ColorOpcode.Name;
			picOpcode.BackColor  = Properties.Settings.Default.ColorOpcode;
			cmbDirective.Text    = Properties.Settings.Default.ColorDirective.Name;
			picDirective.BackColor = Properties.Settings.Default.ColorDirective;
			cmbLabel.Text = Properties.Settings.Default.ColorLabel.Name;
			picLabel.BackColor = Properties.Settings.Default.ColorLabel;
			cmbString.Text = Properties.Settings.Default.ColorString.Name;
			picString.BackColor = Properties.Settings.Default.ColorString;
			cmbComment.Text = Properties.Settings.Default.ColorComment.Name;
			picComment.BackColor = Properties.Settings.Default.ColorComment;
			#endregion
		}
		
		/// <summary>
		/// Check boxes and fonts are copied unconditionally. Each numeric text box is written only
		/// if int.TryParse succeeds after trimming. For example, "12a" in txtLabelWidth fails to
		/// parse and leaves ListLabelWidth at its previous value.
		/// </summary>
		void btnOK_Click(object sender, EventArgs e)
		{
			#region Config.supにキャッシュを登録する
			Properties.Settings.Default["IsLoadDef"]     = ckbAutoLoad.Checked;
			Properties.Settings.Default["IsUndef"]       = ckbUndef.Checked;
			int autoWorkCount;
			if (int.TryParse(txtAutoWork.Text.Trim(), out autoWorkCount)) {
				Properties.Settings.Default["AutoWorkCount"] = autoWorkCount;
			}
			
			Properties.Settings.Default["IsOffset"]      = ckbOffset.Checked;
			Properties.Settings.Default["IsBCC"]         = ckbBCC.Checked;
			Properties.Settings.Default["IsSep09"]       = ckbSep09.Checked;
			Properties.Settings.Default["Undef09"]       = ckbUndef09.Checked;
			Properties.Settings.Default.Is6309           = ckb6309.Checked;
			
			Properties.Settings.Default["IsZ80"]         = ckbZ80.Checked;
			Properties.Settings.Default["IsSep80"]       = ckbSep80.Checked;
			Properties.Settings.Default["Undef80"]       = ckbUndef80.Checked;
			
			Properties.Settings.Default["IsCode"]        = ckbCode.Checked;
			Properties.Settings.Default["IsLabel"]       = ckbLabel.Checked;
			Properties.Settings.Default["IsComment"]     = ckbComment.Checked;
			Properties.Settings.Default["IsLower"]       = ckbLower.Checked;
			
			Properties.Settings.Default["MainFont"]      = mainfont;
			Properties.Settings.Default["DumpFont"]      = dumpfont;
			Properties.Settings.Default["LabelFont"]     = labelfont;
			Properties.Settings.Default["WorkFont"]      = workfont;
			Properties.Settings.Default["CommentFont"]   = commentfont;
			
			int maxWorkLine;
			if (int.TryParse(txtMaxWork.Text.Trim(), out maxWorkLine)) {
				Properties.Settings.Default["MaxWorkLine"]   = maxWorkLine;
			}
			
			int listwidth;
			if (int.TryParse(txtLabelWidth.Text.Trim(), out listwidth)) {
				Properties.Settings.Default["ListLabelWidth"]   = listwidth;
			}
			if (int.TryParse(txtOpcodeWidth.Text.Trim(), out listwidth)) {
				Properties.Settings.Default["ListOpcodeWidth"]   = listwidth;
			}
			if (int.TryParse(txtOperandWidth.Text.Trim(), out listwidth)) {
				Properties.Settings.Default["ListOperandWidth"]   = listwidth;
			}
			
			// Colors come from the picture boxes, which the combo handlers keep in step with the
			// selection, so the saved value is whatever swatch is showing.
			Properties.Settings.Default["ColorAddr"]   = picAddr.BackColor;
			Properties.Settings.Default["ColorOpcode"] = picOpcode.BackColor;
			Properties.Settings.Default["ColorDirective"] = picDirective.BackColor;
			Properties.Settings.Default["ColorLabel"] = picLabel.BackColor;
			Properties.Settings.Default["ColorString"] = picString.BackColor;
			Properties.Settings.Default["ColorComment"] = picComment.BackColor;
			
			// Save persists every value assigned above. Without it the changes would last only for
			// the running session.
			Properties.Settings.Default.Save();
			#endregion
			// DialogResult is set before closing so the code that showed the dialog sees OK.
			DialogResult = DialogResult.OK;
			Close();
            Dispose(); // リソース開放
		}
		
		/// <summary>
		/// Nothing is written to the settings here. The designer also sets this button's
		/// DialogResult to Cancel and makes it the form's CancelButton, so Escape takes this path
		/// too.
		/// </summary>
		void btnCancel_Click(object sender, EventArgs e)
		{
			Close();
            Dispose(); // リソース開放
		}
		
		void ckbUndef09_CheckedChanged(object sender, EventArgs e)
		{
			// Clearing the other box fires its handler, but that handler only acts when its box
			// becomes checked, so the two handlers cannot loop.
			if (ckbUndef09.Checked) ckb6309.Checked = false;
		}
		
		void ckb6309_CheckedChanged(object sender, EventArgs e)
		{
			if (ckb6309.Checked) ckbUndef09.Checked = false;
		}
		
		void cmbAddr_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The combo only offers names taken from Color's static properties, so FromName gets a
			// name it can look up.
			picAddr.BackColor = Color.FromName(cmbAddr.Text);
		}
		
		/// <summary>
		/// Wired to cmbOpcode in the designer despite its name. It updates picOpcode, which OK
		/// saves as ColorOpcode.
		/// </summary>
		void cmbMnemonic_SelectedIndexChanged(object sender, EventArgs e)
		{
			picOpcode.BackColor = Color.FromName(cmbOpcode.Text);
		}

		void cmbDirective_SelectedIndexChanged(object sender, EventArgs e)
		{
			picDirective.BackColor = Color.FromName(cmbDirective.Text);
		}

		void cmbLabel_SelectedIndexChanged(object sender, EventArgs e)
		{
			picLabel.BackColor = Color.FromName(cmbLabel.Text);
		}

		void cmbString_SelectedIndexChanged(object sender, EventArgs e)
		{
			picString.BackColor = Color.FromName(cmbString.Text);
		}

		void cmbComment_SelectedIndexChanged(object sender, EventArgs e)
		{
			picComment.BackColor = Color.FromName(cmbComment.Text);
		}
		
		void btnListFont_Click(object sender, EventArgs e)
		{
			// The list-font button edits the field keyed "main", which OK saves as MainFont.
			SetFont("main");
		}
		
		void btnDumpFont_Click(object sender, EventArgs e)
		{
			SetFont("dump");
		}

		void btnLabelFont_Click(object sender, EventArgs e)
		{
			SetFont("label");
		}

		void btnWorkFont_Click(object sender, EventArgs e)
		{
			SetFont("work");
		}
		
		void button1_Click(object sender, EventArgs e)
		{
			// button1 is the comment-font button. It edits commentfont, which OK saves as
			// CommentFont.
			SetFont("comment");
		}
		#endregion
		
		#region Method
		/// <summary>
		/// The first switch seeds the dialog with the current font for the key. An unknown key
		/// returns before any dialog is shown. If the user cancels the FontDialog, the field is
		/// left unchanged. Otherwise the second switch stores the chosen font in the same field.
		/// </summary>
		void SetFont(string key)
		{
			var dlg = new FontDialog();
			switch (key) {
				case "main":    dlg.Font = mainfont;
				                break;
				case "dump":    dlg.Font = dumpfont;
				                break;
				case "label":   dlg.Font = labelfont;
				                break;
				case "work":    dlg.Font = workfont;
				                break;
				case "comment": dlg.Font = commentfont;
				                break;
				default:        return;
			}
			dlg.FontMustExist = true;
			dlg.AllowVerticalFonts = false;
			// With ShowEffects off, the dialog offers no underline, strikeout or color options, so
			// only face, style and size can change.
			dlg.ShowEffects = false;
			if (dlg.ShowDialog() == DialogResult.Cancel) return;
			switch (key) {
				case "main":    mainfont = dlg.Font;
				                break;
				case "dump":    dumpfont = dlg.Font;
				                break;
				case "label":   labelfont = dlg.Font;
				                break;
				case "work":    workfont = dlg.Font;
				                break;
				case "comment": commentfont = dlg.Font;
				                break;
				default:        return;
			}
		}
		#endregion
	}
}
