/*
 * Shows the script assigned to each event, loads it into the edit box, lets the user insert macros
 * and writes it back. Load binds two DataTables to owner-drawn combo boxes, one row for each event
 * script and one for each macro. Choosing a script reads its file and records that file's encoding
 * in the encode field. Save writes the text back with that encoding.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Asm09win.Properties;
using Common;

namespace Asm09win
{
    /// <summary>イベントスクリプト制御ダイアログです。</summary>
    public partial class frmEventDialog : Form
    {
        /// <summary>編集中のスクリプトの文字コード。</summary>
        private Encode.Encoding encode;

        /// <summary>コンストラクタ。</summary>
        public frmEventDialog()
        {
            InitializeComponent();
        }

        /// <summary>フォームのロード。設定のイベントに割り当てたスクリプトとマクロを一覧にする。</summary>
        private void frmEventDialog_Load(object sender, EventArgs e)
        {
            txtScript.Font = Settings.Default.EventFont;

            // スクリプト一覧(設定ダイアログのイベントタブと同じ並び)
            DataTable dt = new DataTable();
            dt.Columns.Add("name");
            dt.Columns.Add("file");
            // Row order must match the combo indexes, because ScriptFile finds the file by
            // SelectedIndex.
            dt.Rows.Add(Asm09msg.After09, Settings.Default.EventAsm09);
            dt.Rows.Add(Asm09msg.AfterOs9, Settings.Default.EventAsmOs9);
            dt.Rows.Add(Asm09msg.After80A, Settings.Default.EventAsm80A);
            dt.Rows.Add(Asm09msg.After80R, Settings.Default.EventAsm80R);
            dt.Rows.Add("Event1", Settings.Default.Event1);
            dt.Rows.Add("Event2", Settings.Default.Event2);
            dt.Rows.Add("Event3", Settings.Default.Event3);
            dt.Rows.Add("Event4", Settings.Default.Event4);
            dt.Rows.Add("Event5", Settings.Default.Event5);
            cmbScript.DataSource = dt;

            // マクロ一覧
            DataTable mt = new DataTable();
            mt.Columns.Add("macro");
            foreach (string macro in CommonCode.Macro)
                mt.Rows.Add(macro);
            cmbMacro.DataSource = mt;
        }

        /// <summary>選択したスクリプトのファイル名。</summary>
        private string ScriptFile
        {
            // Convert.ToString turns a null or DBNull cell into an empty string, which the
            // selection handler then treats as an unassigned event.
            get { return Convert.ToString(((DataTable)cmbScript.DataSource).Rows[cmbScript.SelectedIndex]["file"]); }
        }

        /// <summary>スクリプトを選択したときファイルを読み込む。</summary>
        private void cmbScript_SelectedIndexChanged(object sender, EventArgs e)
        {
            // ファイルが無い場合は空から書き始め、設定の文字コードで保存する
            encode = (Encode.Encoding)Settings.Default.Encoding;
            // The default encoding is set first because only an existing file overwrites it
            // through the out argument. A missing file opens as empty text and is saved in the
            // configured encoding.
            txtScript.Lines = File.Exists(ScriptFile) ? FileUtility.ReadTextEncode(ScriptFile, out encode) : new string[0];
            // 割り当てのないイベントは保存先が無い
            btnSave.Enabled = txtScript.Enabled = !ScriptFile.Trim().Equals("");
        }

        /// <summary>スクリプト一覧の描画。</summary>
        private void cmbScript_DrawItem(object sender, DrawItemEventArgs e)
        {
            // An index of -1 means there is no item to draw, so the handler skips drawing.
            if (e.Index < 0) return;
            // The widths pair by position with the column names, 140 for name and 400 for file.
            CommonCode.SetEventCombo(cmbScript, e, new int[] { 140, 400 }, new string[] { "name", "file" });
        }

        /// <summary>マクロ一覧の描画。</summary>
        private void cmbMacro_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0) return;
            CommonCode.SetEventCombo(cmbMacro, e, new int[] { 200 }, new string[] { "macro" });
        }

        /// <summary>挿入ボタン。選択したマクロをカーソル位置に挿入する。</summary>
        private void btnInsert_Click(object sender, EventArgs e)
        {
            // The mt rows follow the order of CommonCode.Macro, so SelectedIndex maps straight
            // back to the macro string. Any selected text is replaced.
            txtScript.SelectedText = CommonCode.Macro[cmbMacro.SelectedIndex];
            txtScript.Focus();
        }

        /// <summary>保存ボタン。読み込んだときの文字コードで書き出す。</summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // The encoding comes from the most recent script selection.
            FileUtility.WriteText(ScriptFile, txtScript.Lines, encode);
        }

        /// <summary>閉じるボタン。</summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
            // Dispose releases the form after closing, so this instance can't be shown again.
            Dispose();
        }
    }
}
