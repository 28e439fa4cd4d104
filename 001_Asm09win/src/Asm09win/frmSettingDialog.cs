/*
 * A settings dialog that copies each Settings.Default value into its controls on load. On OK it
 * writes the controls back, pushes the editor options into main.Tabs so the open editor changes at
 * once, and saves. Syntax colors and the seven fonts are edited in private fields (the colors
 * array and the *Font fields), not directly in controls. The color and font pickers only change
 * those fields, and only the OK handler copies them out. Cancel closes without writing anything,
 * so every edit held in controls or fields is dropped. The folder, script-file and font buttons
 * open standard pickers and put the chosen value back into the matching box or field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Linq;
using Asm09win.Properties;
using Common;



namespace Asm09win
{
    /// <summary>設定ダイアログです。</summary>
    public class frmSettingDialog : Form
    {
        /// <summary>メインフォーム。</summary>
        private frmMain main;

        private string event09 = "", eventOS9 = "", event80A = "", event80R = "";

        /// <summary>メインフォームのFont。</summary>
        private Font mainFont;

        /// <summary>EditorのFont。</summary>
        private Font asmFont;

        /// <summary>DumpListのFont。</summary>
        private Font dumpFont;

        /// <summary>ListのFont。</summary>
        private Font listFont;

        /// <summary>計算機のFont。</summary>
        private Font calcFont;

        /// <summary>リンクのFont。</summary>
        private Font linkFont;

        /// <summary>スクリプトのFont。</summary>
        private Font eventFont;

        /// <summary>構文要素の色。</summary>
        private Color[] colors = new Color[8];

        /// <summary>コンストラクタ。</summary>
        public frmSettingDialog(frmMain main)
        {
            // Builds the controls and hooks every handler, including frmSettingDialog_Load, so the
            // values are filled in when the form is first shown rather than here in the
            // constructor.
            InitializeComponent();
            // Kept for btnSettingOK_Click, which reads the current edit tab's mode and writes
            // editor options into main.Tabs; it must not be null by the time OK is pressed.
            this.main = main;
        }

        /// <summary>フォームのロード。</summary>
        private void frmSettingDialog_Load(object sender, EventArgs e)
        {
            #region 全般
            // モード
            cmbMode.SelectedIndex = Settings.Default.AsmMode;
            // サブフォルダ自動更新
            ckbShowTree.Checked = Settings.Default.ShowTree;
            // タブバー
            ckbShowTabName.Checked = Settings.Default.ShowTabName;
            // ソースフォルダ
            txtSourcePath.Text = Settings.Default.SourcePath;
            // バックアップフォルダ
            txtBackup.Text = Settings.Default.BackupPath;
            // ソース拡張子
            txtExtension.Text = Settings.Default.SourceExtension;
            // バイナリ拡張子
            txtBinaryExtension.Text = Settings.Default.BinaryExtension;
            // アセンブル後、自動保存を行う
            ckbAutoSave.Checked = Settings.Default.AutoSave;
            // エラー発生時、自動でエラー一覧を表示
            ckbAutoErrList.Checked = Settings.Default.AutoTabError;
            // 未使用ラベルを削除
            ckbRemoveUnused.Checked = Settings.Default.RemoveUnused;
            // 文字コード
            cmbEncode.SelectedIndex = CommonCode.GetEncodeIdx((Encode.Encoding)Settings.Default.Encoding);
            // パス数の上限
            txtMaxCnt.Text = Settings.Default.MaxPass.ToString();
            #endregion

            #region 6809
            // 未定義ラベルを警告にする
            ckbUndefined09.Checked = Settings.Default.Undefined09;
            // 6309命令セットを使用する
            ckbIs6309.Checked = Settings.Default.Is6309;
            // 最適化を行う
            ckbOptimize09.Checked = Settings.Default.Optimize09;
            // 大文字小文字を区別する
            ckbIsCase09.Checked = Settings.Default.IsCase09;
            // 2項演算子の前後にスペースを挿入
            ckbSepOP09.Checked = Settings.Default.SeparateOP09;
            // オーバーラップするORGが存在する
            ckbOverlapORG09.Checked = Settings.Default.OverlapORG09;
            // レジスタの不一致
            ckbUnmatchRegs09.Checked = Settings.Default.UnmatchRegs09;
            #endregion

            #region 8080/Z80
            // 未定義ラベルを警告にする
            ckbUndefined80.Checked = Settings.Default.Undefined80;
            // 大文字小文字を区別する
            ckbIsCase80.Checked = Settings.Default.IsCase80;
            // 同じラベルが存在する
            ckbMultLabel80.Checked = Settings.Default.MultiLabel80;
            // オーバーラップするORGが存在する
            ckbOverlapORG80.Checked = Settings.Default.OverlapORG80;
            // リンクアドレスの初期値
            numLinkAddr.Value = Settings.Default.LinkStartAddr;
            #endregion

            #region エディタ
            // Tab1の設定
            txtTab1.Text = Settings.Default.Tab1.ToString();
            // Tab2の設定
            txtTab2.Text = Settings.Default.Tab2.ToString();
            // Tab3の設定
            txtTab3.Text = Settings.Default.Tab3.ToString();
            // tabキーで半角スペースを挿入する
            ckbTabSpace.Checked = Settings.Default.TabSpace;
            // インデント機能を使用する
            ckbIndent.Checked = Settings.Default.Indent;
            // タグ補完機能の使用
            ckbAutoComplete.Checked = ckbToUpper.Enabled = (Settings.Default.AutoComplete >= 0);
            // AutoComplete has three states: -1 is off, 0 checks the upper-case box and 1 clears
            // it. btnSettingOK_Click rebuilds the same number from the two boxes. With -1 the
            // upper-case box shows checked but disabled, so turning completion back on and
            // pressing OK gives 0.
            ckbToUpper.Checked = (Settings.Default.AutoComplete == 1 ? false : true);
            // 色の設定
            colors[0] = Settings.Default.ColorLine;
            colors[1] = Settings.Default.ColorAddr;
            colors[2] = Settings.Default.ColorLabel;
            colors[3] = Settings.Default.ColorOpcode;
            colors[4] = Settings.Default.ColorDirective;
            colors[5] = Settings.Default.ColorMacro;
            colors[6] = Settings.Default.ColorString;
            colors[7] = Settings.Default.ColorComment;
            // Fills cmbColor with every named color before anything is selected. cmbColor is a
            // drop-down list, so the Text assignment below can only pick one of its items.
            SetColorBox();
            // Moving from no selection to element 0 raises cmbType_SelectedIndexChanged, which
            // shows slot 0's name and color. The next two lines set that same state directly.
            cmbType.SelectedIndex = 0;
            cmbColor.Text = colors[0].Name;
            picColor.BackColor = colors[0];
            // 制御記号
            txtTabChar.Text = Settings.Default.TabChar;
            txtWSpcChar.Text = Settings.Default.WSpcChar;
            txtNLChar.Text = Settings.Default.NLChar;
            txtEOFChar.Text = Settings.Default.EOFChar;
            #endregion

            #region アセンブルリスト
            // 自動でアセンブルリストを表示する
            ckbAutoAsmList.Checked = Settings.Default.AutoAsmList;
            // リスト出力デフォルト
            ckbAsmList.Checked = Settings.Default.SwAsmList;
            // The error, warning and message switches are plain booleans mirrored one to one. They
            // are only saved by OK and are not pushed into main.Tabs.
            ckbError.Checked = Settings.Default.SwError;
            ckbWarning.Checked = Settings.Default.SwWarning;
            ckbMessage.Checked = Settings.Default.SwMessage;
            // マクロ命令のソースを表示
            ckbMacro.Checked = Settings.Default.SwMacro;
            // シンボルの表示
            cmbSymbol.SelectedIndex = Settings.Default.SwLabel;
            // ラベル領域の幅
            txtLabelWidth.Text = Settings.Default.LabelWidth.ToString();
            // オペコード領域の幅
            txtOpcodeWidth.Text = Settings.Default.OpcodeWidth.ToString();
            // オペランド領域の幅
            txtOperandWidth.Text = Settings.Default.OperandWidth.ToString();
            #endregion

            #region フォント
            // The fonts are copied into fields because no control holds them. SetFont replaces a
            // field when the user confirms a choice, and btnSettingOK_Click writes all seven back,
            // so Cancel drops any font change.
            mainFont = Settings.Default.MainFont;
            asmFont = Settings.Default.AsmFont;
            dumpFont = Settings.Default.DumpFont;
            listFont = Settings.Default.ListFont;
            calcFont = Settings.Default.CalcFont;
            linkFont = Settings.Default.LinkFont;
            eventFont = Settings.Default.EventFont;
            #endregion

            #region イベント
            // The first four boxes are per-mode script paths and the last five are general event
            // slots. All are plain text, filled by hand or by the matching browse button through
            // OpenScriptDialog.
            txtAsm09.Text = Settings.Default.EventAsm09;
            txtAsmOs9.Text = Settings.Default.EventAsmOs9;
            txtAsm80A.Text = Settings.Default.EventAsm80A;
            txtAsm80R.Text = Settings.Default.EventAsm80R;
            txtEvent1.Text = Settings.Default.Event1;
            txtEvent2.Text = Settings.Default.Event2;
            txtEvent3.Text = Settings.Default.Event3;
            txtEvent4.Text = Settings.Default.Event4;
            txtEvent5.Text = Settings.Default.Event5;
            #endregion
        }

        /// <summary>OKボタン。設定を反映させてダイアログを閉じる。</summary>
        private void btnSettingOK_Click(object sender, EventArgs e)
        {
            #region 全般
            // モード
            Settings.Default.AsmMode = cmbMode.SelectedIndex;
            // サブフォルダ自動更新
            Settings.Default.ShowTree = ckbShowTree.Checked;
            // タブバー
            Settings.Default.ShowTabName = ckbShowTabName.Checked;
            // ソースフォルダ
            Settings.Default.SourcePath = txtSourcePath.Text.Trim();
            // バックアップフォルダ
            Settings.Default.BackupPath = txtBackup.Text.Trim();
            // ソース拡張子
            Settings.Default.SourceExtension = txtExtension.Text.Trim();
            // バイナリ拡張子
            Settings.Default.BinaryExtension = txtBinaryExtension.Text.Trim();
            // アセンブル後、自動保存を行う
            Settings.Default.AutoSave = ckbAutoSave.Checked;
            // エラー発生時、自動でエラー一覧を表示
            Settings.Default.AutoTabError = ckbAutoErrList.Checked;
            // 未使用ラベルを削除
            Settings.Default.RemoveUnused = ckbRemoveUnused.Checked;
            // 文字コード
            Settings.Default.Encoding = (int)CommonCode.Encodes[cmbEncode.SelectedIndex];
            // パス数の上限
            int val;
            // Text that does not parse as an int, such as an empty box or "12a", leaves MaxPass at
            // its old value. Any integer that parses, including 0 or a negative number, is stored
            // as is.
            if (int.TryParse(txtMaxCnt.Text, out val))
            {
                // Only the setting changes here; main.Tabs is not given the new pass limit.
                Settings.Default.MaxPass = val;
            }
            #endregion

            #region 6809
            // 未定義ラベルを警告にする
            Settings.Default.Undefined09 = ckbUndefined09.Checked;
            // 6309命令セットを使用する
            Settings.Default.Is6309 = ckbIs6309.Checked;
            // 6809/OS-9用ソースの場合のみ反映
            if (main.Tabs.Edit.EditMode == EditMode.MC6809 || main.Tabs.Edit.EditMode == EditMode.OS9)
            {
                // These two options are pushed into the current edit tab only when that tab is in
                // 6809 or OS-9 mode. In Z80 mode the undefined-label flag comes from the 8080/Z80
                // box further down instead. Other tabs are not touched; only the settings change
                // for them.
                main.Tabs.Edit.IsUndef = ckbUndefined09.Checked;
                main.Tabs.Edit.Is6309 = ckbIs6309.Checked;
            }
            // 最適化を行う
            Settings.Default.Optimize09 = ckbOptimize09.Checked;
            // 大文字小文字を区別する
            Settings.Default.IsCase09 = ckbIsCase09.Checked;
            // 2項演算子の前後にスペースを挿入
            Settings.Default.SeparateOP09 = main.Tabs.SeparateOP = ckbSepOP09.Checked;
            // オーバーラップするORGが存在する
            Settings.Default.OverlapORG09 = ckbOverlapORG09.Checked;
            // レジスタの不一致
            Settings.Default.UnmatchRegs09 = ckbUnmatchRegs09.Checked;
            #endregion

            #region 8080/Z80
            // 未定義ラベルを警告にする
            Settings.Default.Undefined80 = ckbUndefined80.Checked;
            // 大文字小文字を区別する
            Settings.Default.IsCase80 = ckbIsCase80.Checked;
            // Z80用ソースの場合のみ未定義ラベル反映
            if (main.Tabs.Edit.EditMode == EditMode.Z80)
                main.Tabs.Edit.IsUndef = ckbUndefined80.Checked;
            // オーバーラップするORGが存在する
            Settings.Default.OverlapORG80 = ckbOverlapORG80.Checked;
            // 同じラベルが存在する
            Settings.Default.MultiLabel80 = ckbMultLabel80.Checked;
            // リンクアドレスの初期値
            Settings.Default.LinkStartAddr = (int)numLinkAddr.Value;
            #endregion

            #region エディタ
            // Tab1の設定
            if (int.TryParse(txtTab1.Text, out val)) Settings.Default.Tab1 = main.Tabs.Tab1 = val;
            // Tab2の設定
            if (int.TryParse(txtTab2.Text, out val)) Settings.Default.Tab2 = main.Tabs.Tab2 = val;
            // Tab3の設定
            if (int.TryParse(txtTab3.Text, out val)) Settings.Default.Tab3 = main.Tabs.Tab3 = val;
            // tabキーで半角スペースを挿入する
            Settings.Default.TabSpace = main.Tabs.TabSpace = ckbTabSpace.Checked;
            // インデント機能を使用する
            Settings.Default.Indent = main.Tabs.Indent = ckbIndent.Checked;
            // タグ補完機能の使用
            Settings.Default.AutoComplete = main.Tabs.AutoComplete = (!ckbAutoComplete.Checked) ? -1 : (ckbToUpper.Checked ? 0 : 1);
            // 色の設定
            Settings.Default.ColorLine = colors[0];
            // Slot order 0..7 is line, address, label, opcode, directive, macro, string, comment,
            // the same order used on load and in the brush table below.
            Settings.Default.ColorAddr = colors[1];
            Settings.Default.ColorLabel = colors[2];
            Settings.Default.ColorOpcode = colors[3];
            Settings.Default.ColorDirective = colors[4];
            Settings.Default.ColorMacro = colors[5];
            Settings.Default.ColorString = colors[6];
            Settings.Default.ColorComment = colors[7];
            // This is the live brush table used to paint the editor, keyed by the COLOR
            // characters. Replacing its entries makes new colors show without reopening files.
            Dictionary<Char, Brush> dic = main.Tabs.PaintBrush;
            // Each key gets a new SolidBrush built from the matching colors slot. For example,
            // slot 2 chosen as "Blue" becomes the brush for COLOR.Label.
            dic[COLOR.Line] = new SolidBrush(colors[0]);
            dic[COLOR.Addr] = new SolidBrush(colors[1]);
            dic[COLOR.Label] = new SolidBrush(colors[2]);
            dic[COLOR.Opcode] = new SolidBrush(colors[3]);
            dic[COLOR.Directive] = new SolidBrush(colors[4]);
            dic[COLOR.Macro] = new SolidBrush(colors[5]);
            dic[COLOR.String] = new SolidBrush(colors[6]);
            dic[COLOR.Comment] = new SolidBrush(colors[7]);
            // 制御記号
            if (IsUnicode(txtTabChar.Text))
            {
                main.Tabs.TabChar = Regex.Unescape(txtTabChar.Text.Trim());
                Settings.Default.TabChar = txtTabChar.Text.Trim();
            }
            // The same rule applies to each of the other three symbol boxes, each updating its own
            // main.Tabs property and setting.
            if (IsUnicode(txtWSpcChar.Text))
            {
                main.Tabs.WSpcChar = Regex.Unescape(txtWSpcChar.Text.Trim());
                Settings.Default.WSpcChar = txtWSpcChar.Text.Trim();
            }
            if (IsUnicode(txtNLChar.Text))
            {
                main.Tabs.NLChar = Regex.Unescape(txtNLChar.Text.Trim());
                Settings.Default.NLChar = txtNLChar.Text.Trim();
            }
            if (IsUnicode(txtEOFChar.Text))
            {
                main.Tabs.EOFChar = Regex.Unescape(txtEOFChar.Text.Trim());
                Settings.Default.EOFChar = txtEOFChar.Text.Trim();
            }
            #endregion

            #region アセンブルリスト
            // 自動でアセンブルリストを表示する
            Settings.Default.AutoAsmList = ckbAutoAsmList.Checked;
            // リスト出力デフォルトを設定
            Settings.Default.SwAsmList = ckbAsmList.Checked;
            // The list switches are stored only; the code here does not change an already produced
            // list.
            Settings.Default.SwError = ckbError.Checked;
            Settings.Default.SwWarning = ckbWarning.Checked;
            Settings.Default.SwMessage = ckbMessage.Checked;
            // マクロ命令のソースを表示
            Settings.Default.SwMacro = ckbMacro.Checked;
            // シンボルの表示
            Settings.Default.SwLabel = cmbSymbol.SelectedIndex;
            // ラベル領域の幅
            if (int.TryParse(txtLabelWidth.Text, out val))
            {
                // Each column width follows the MaxPass rule: unparsable text keeps the old width,
                // and any parsed int is stored without a range check.
                Settings.Default.LabelWidth = val;
            }
            if (int.TryParse(txtOpcodeWidth.Text, out val))
            {
                Settings.Default.OpcodeWidth = val;
            }
            // オペランド領域の幅
            if (int.TryParse(txtOperandWidth.Text, out val))
            {
                Settings.Default.OperandWidth = val;
            }
            #endregion

            #region フォント
            // These are the fields last set by SetFont, or the loaded values if no font button was
            // confirmed. Unlike colors and tab settings, fonts are only written to Settings here
            // and not applied to the main form.
            Settings.Default.MainFont = mainFont;
            Settings.Default.AsmFont = asmFont;
            Settings.Default.DumpFont = dumpFont;
            Settings.Default.ListFont = listFont;
            Settings.Default.CalcFont = calcFont;
            Settings.Default.LinkFont = linkFont;
            Settings.Default.EventFont = eventFont;
            #endregion

            #region イベント
            // Unlike the folder and extension boxes, script paths are stored without Trim, so any
            // surrounding spaces are kept.
            Settings.Default.EventAsm09 = txtAsm09.Text;
            Settings.Default.EventAsmOs9 = txtAsmOs9.Text;
            Settings.Default.EventAsm80A = txtAsm80A.Text;
            Settings.Default.EventAsm80R = txtAsm80R.Text;
            Settings.Default.Event1 = txtEvent1.Text;
            Settings.Default.Event2 = txtEvent2.Text;
            Settings.Default.Event3 = txtEvent3.Text;
            Settings.Default.Event4 = txtEvent4.Text;
            Settings.Default.Event5 = txtEvent5.Text;
            #endregion

            // Everything above only changed Settings.Default in memory (and main.Tabs). Save
            // persists all the values at once, so if it is not reached nothing is written to the
            // settings store.
            Settings.Default.Save();

            // Close ends the dialog and Dispose then releases its controls, so the form cannot be
            // shown again afterwards.
            Close();
            Dispose();
        }

        /// <summary>Cancelボタン。何もしないでダイアログを閉じる。</summary>
        private void btnSettingCancel_Click(object sender, EventArgs e)
        {
            // Nothing is copied back: colors, fonts and control values edited in this session are
            // dropped with the form.
            Close();
            Dispose();
        }

        /// <summary>ソースフォルダのパスを指定するフォルダ参照ダイアログを開く。</summary>
        private void btnSourcePath_Click(object sender, EventArgs e)
        {
            // The picker opens on the path currently in the box and cannot create folders.
            FolderBrowserDialog fb = new FolderBrowserDialog();
            fb.Description = Asm09msg.SourceFolder;
            fb.ShowNewFolderButton = false;

            fb.SelectedPath = txtSourcePath.Text;

            // Any result other than Cancel takes the selected path; Cancel leaves the box as it
            // was.
            if (fb.ShowDialog() != DialogResult.Cancel)
            {
                txtSourcePath.Text = fb.SelectedPath;
            }
        }

        /// <summary>バックアップフォルダのパスを指定するフォルダ参照ダイアログを開く。</summary>
        private void btnBackup_Click(object sender, EventArgs e)
        {
            // This is the same flow as the source folder button, applied to the backup folder box.
            FolderBrowserDialog fb = new FolderBrowserDialog();
            fb.Description = Asm09msg.BackupFolder;
            fb.ShowNewFolderButton = false;

            fb.SelectedPath = txtBackup.Text;

            if (fb.ShowDialog() != DialogResult.Cancel)
            {
                txtBackup.Text = fb.SelectedPath;
            }
        }

        /// <summary>タグの自動入力にチェックが入っているときのみコンポーネントを有効にする。</summary>
        private void ckbAutoComplete_CheckedChanged(object sender, EventArgs e)
        {
            // The upper-case option only matters while completion is on, so it is greyed out
            // otherwise. Load's assignment to ckbAutoComplete also raises this handler.
            ckbToUpper.Enabled = ckbAutoComplete.Checked;
        }

        /// <summary>要素選択コンボボックスで項目が選択されたときPictureBoxの色を変更。</summary>
        private void cmbType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // cmbType's eight items index straight into colors, so its item order must match the
            // slot order used in load and OK.
            cmbColor.Text = colors[cmbType.SelectedIndex].Name;
            picColor.BackColor = colors[cmbType.SelectedIndex];
        }

        /// <summary>色コンボボックスで項目が選択されたときPictureBoxの色を変更。</summary>
        private void cmbColor_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This writes only the dialog's working array; main.Tabs and Settings see it only if
            // OK is pressed. The slot changed is whichever element cmbType shows at that moment.
            colors[cmbType.SelectedIndex] = Color.FromName(cmbColor.Text);
            picColor.BackColor = colors[cmbType.SelectedIndex];
        }

        //以下、フォント変更ボタン群

        /// <summary>メインフォームのフォント：変更</summary>
        private void btnMainFont_Click(object sender, EventArgs e)
        {
            // The key strings passed by these buttons must match the case labels in both switches
            // of SetFont; an unknown key makes SetFont return without opening a dialog.
            SetFont("main");
        }

        /// <summary>Editorのフォント：変更</summary>
        private void btnAsmListFont_Click(object sender, EventArgs e)
        {
            SetFont("asm");
        }

        /// <summary>DumpListのフォント：変更</summary>
        private void btnDumpListFont_Click(object sender, EventArgs e)
        {
            SetFont("dump");
        }

        /// <summary>Eventのフォント：変更</summary>
        private void btnEventFont_Click(object sender, EventArgs e)
        {
            SetFont("event");
        }

        /// <summary>Listのフォント：変更</summary>
        private void btnListFont_Click(object sender, EventArgs e)
        {
            SetFont("list");
        }

        /// <summary>Linkのフォント：変更</summary>
        private void btnLinkFont_Click(object sender, EventArgs e)
        {
            SetFont("link");
        }

        /// <summary>Calcのフォント：変更</summary>
        private void btnCalcFont_Click(object sender, EventArgs e)
        {
            SetFont("calc");
        }

        /// <summary>イベントスクリプト制御ダイアログ</summary>
        private void btnEditScript_Click(object sender, EventArgs e)
        {
            // Opens the script editor modally and waits for it to close. It shares no fields with
            // this dialog, so nothing here is refreshed afterwards.
            frmEventDialog eventDialog = new frmEventDialog();
            eventDialog.ShowDialog();
        }

        /// <summary>ボタンでパス名を変更する処理</summary>
        private void btnAsm09_Click(object sender, EventArgs e)
        {
            // OpenScriptDialog returns "" when the user does not press OK. An empty result keeps
            // the current text, so this button can change a path but never clear it.
            string fileName = OpenScriptDialog(txtAsm09.Text);

            if (!fileName.Equals(""))
                txtAsm09.Text = fileName;
        }

        /// <summary>ボタンでパス名を変更する処理</summary>
        private void btnAsmOs9_Click(object sender, EventArgs e)
        {
            string fileName = OpenScriptDialog(txtAsmOs9.Text);

            if (!fileName.Equals(""))
                txtAsmOs9.Text = fileName;
        }

        /// <summary>ボタンでパス名を変更する処理</summary>
        private void btnAsm80A_Click(object sender, EventArgs e)
        {
            string fileName = OpenScriptDialog(txtAsm80A.Text);

            if (!fileName.Equals(""))
                txtAsm80A.Text = fileName;
        }

        /// <summary>ボタンでパス名を変更する処理</summary>
        private void btnAsm80R_Click(object sender, EventArgs e)
        {
            string fileName = OpenScriptDialog(txtAsm80R.Text);

            if (!fileName.Equals(""))
                txtAsm80R.Text = fileName;
        }

        /// <summary>ボタンでパス名を変更する処理</summary>
        private void btnEvent1_Click(object sender, EventArgs e)
        {
            string fileName = OpenScriptDialog(txtEvent1.Text);

            if (!fileName.Equals(""))
                txtEvent1.Text = fileName;
        }

        /// <summary>ボタンでパス名を変更する処理</summary>
        private void btnEvent2_Click(object sender, EventArgs e)
        {
            string fileName = OpenScriptDialog(txtEvent2.Text);

            if (!fileName.Equals(""))
                txtEvent2.Text = fileName;
        }

        /// <summary>ボタンでパス名を変更する処理</summary>
        private void btnEvent3_Click(object sender, EventArgs e)
        {
            string fileName = OpenScriptDialog(txtEvent3.Text);

            if (!fileName.Equals(""))
                txtEvent3.Text = fileName;
        }

        /// <summary>ボタンでパス名を変更する処理</summary>
        private void btnEvent4_Click(object sender, EventArgs e)
        {
            string fileName = OpenScriptDialog(txtEvent4.Text);

            if (!fileName.Equals(""))
                txtEvent4.Text = fileName;
        }

        /// <summary>ボタンでパス名を変更する処理</summary>
        private void btnEvent5_Click(object sender, EventArgs e)
        {
            string fileName = OpenScriptDialog(txtEvent5.Text);

            if (!fileName.Equals(""))
                txtEvent5.Text = fileName;
        }

        /// <summary>OpenFileDlg：スクリプト用(.evs,.bat,.exe/.*)でダイアログを開いて返す</summary>
        /// <param name="fn">初期ファイル名</param>
        private string OpenScriptDialog(string fn)
        {
            // Builds a single-file open dialog whose starting name is the box's current text.
            // RestoreDirectory sets the process current directory back after the dialog closes.
            OpenFileDialog ofd = new OpenFileDialog();

            ofd.RestoreDirectory = true;
            ofd.Multiselect = false;
            ofd.FileName = fn;
            // With the placeholders filled this gives two filter entries: "<evtfiles text>
            // (*.evs;*.bat;*.exe)" matching *.evs;*.bat;*.exe, and "<AllFiles text> (*.*)"
            // matching *.*.
            ofd.Filter = String.Format("{0} ({1})|{1}|{2} (*.*)|*.*",
                Asm09msg.evtfiles, "*.evs;*.bat;*.exe", Asm09msg.AllFiles);
            ofd.ShowHelp = true;
            // Only an OK result returns the chosen path; every other result falls through to the
            // empty string.
            if (ofd.ShowDialog() == DialogResult.OK)
                return ofd.FileName;

            // The callers treat the empty string as "no choice made".
            return "";
        }

        /// <summary>文字列がUnicodeエスケープ(\uXXXX)の形式になっているかを返す</summary>
        private bool IsUnicode(string s)
        {
            return Regex.IsMatch(s.Trim(), @"^\\u[0-9A-Fa-f]{4}$");
        }

        /// <summary>色一覧コンボボックスの項目を設定する。</summary>
        private void SetColorBox()
        {
            // Reads the public static properties of Color (the named colors such as Red or
            // AliceBlue) and turns each into its Color.Name. Taking the name through
            // Color.FromName keeps each item in the exact form that Color.Name gives on load, so
            // the selection there can find it.
            string[] colorNames = typeof(Color)
                .GetProperties(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
                .Select(propertyInfo => Color.FromName(propertyInfo.Name))
                .Select(color => color.Name)
                .ToArray();

            cmbColor.Items.AddRange(colorNames);
        }

        /// <summary>フォント変更に共通するフォント選択ダイアログの設定。</summary>
        private void SetFont(string key)
        {
            // First loads the dialog with the font currently held for the key, then stores the
            // user's choice back into the same field.
            FontDialog fd = new FontDialog();

            // 現在のフォント
            switch (key)
            {
                // Each case preloads the picker with the matching field, so it opens on the font
                // being edited.
                case "main":
                    fd.Font = mainFont;
                    break;
                case "asm":
                    fd.Font = asmFont;
                    break;
                case "dump":
                    fd.Font = dumpFont;
                    break;
                case "list":
                    fd.Font = listFont;
                    break;
                case "event":
                    fd.Font = eventFont;
                    break;
                case "calc":
                    fd.Font = calcFont;
                    break;
                case "link":
                    fd.Font = linkFont;
                    break;
                default:
                    // An unknown key returns before any dialog is shown, leaving all font fields
                    // unchanged.
                    return;
            }
            // しなくていいGUIを削除
            fd.FontMustExist = true;
            // Vertical fonts and the effects options (underline, strikeout, color) are hidden, and
            // only existing fonts can be picked. The result is therefore just family, style and
            // size.
            fd.AllowVerticalFonts = false;
            fd.ShowEffects = false;

            // Any result other than Cancel accepts the picked font; Cancel leaves the field
            // holding its previous font.
            if (fd.ShowDialog() != DialogResult.Cancel)
            {
                switch (key)
                {
                    // This switch repeats the first one's keys so the picked font goes back to the
                    // same field it was loaded from.
                    case "main":
                        mainFont = fd.Font;
                        break;
                    case "asm":
                        asmFont = fd.Font;
                        break;
                    case "dump":
                        dumpFont = fd.Font;
                        break;
                    case "list":
                        listFont = fd.Font;
                        break;
                    case "event":
                        eventFont = fd.Font;
                        break;
                    case "calc":
                        calcFont = fd.Font;
                        break;
                    case "link":
                        linkFont = fd.Font;
                        break;
                }
            }
        }

        /// <summary>オーバーライド</summary>
        protected override void Dispose(bool disposing)
        {
            // This is the designer disposal pattern: the component container is released only when
            // disposing is true, and only if it was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイン サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSettingDialog));
            this.tabSetting = new System.Windows.Forms.TabControl();
            this.tabGeneral = new System.Windows.Forms.TabPage();
            this.lblBackup = new System.Windows.Forms.Label();
            this.btnBackup = new System.Windows.Forms.Button();
            this.txtBackup = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ckbAutoErrList = new System.Windows.Forms.CheckBox();
            this.ckbAutoSave = new System.Windows.Forms.CheckBox();
            this.lblEncode = new System.Windows.Forms.Label();
            this.ckbRemoveUnused = new System.Windows.Forms.CheckBox();
            this.cmbEncode = new System.Windows.Forms.ComboBox();
            this.lblMaxCnt = new System.Windows.Forms.Label();
            this.txtMaxCnt = new System.Windows.Forms.TextBox();
            this.ckbShowTabName = new System.Windows.Forms.CheckBox();
            this.ckbShowTree = new System.Windows.Forms.CheckBox();
            this.lblMode = new System.Windows.Forms.Label();
            this.cmbMode = new System.Windows.Forms.ComboBox();
            this.txtBinaryExtension = new System.Windows.Forms.TextBox();
            this.lblBinaryExtension = new System.Windows.Forms.Label();
            this.txtExtension = new System.Windows.Forms.TextBox();
            this.lblExtension = new System.Windows.Forms.Label();
            this.lblSourcePath = new System.Windows.Forms.Label();
            this.btnSourcePath = new System.Windows.Forms.Button();
            this.txtSourcePath = new System.Windows.Forms.TextBox();
            this.tab6809 = new System.Windows.Forms.TabPage();
            this.grpError09 = new System.Windows.Forms.GroupBox();
            this.ckbOverlapORG09 = new System.Windows.Forms.CheckBox();
            this.ckbUnmatchRegs09 = new System.Windows.Forms.CheckBox();
            this.grpExtension = new System.Windows.Forms.GroupBox();
            this.ckbIs6309 = new System.Windows.Forms.CheckBox();
            this.ckbUndefined09 = new System.Windows.Forms.CheckBox();
            this.ckbOptimize09 = new System.Windows.Forms.CheckBox();
            this.ckbSepOP09 = new System.Windows.Forms.CheckBox();
            this.ckbIsCase09 = new System.Windows.Forms.CheckBox();
            this.tab80 = new System.Windows.Forms.TabPage();
            this.numLinkAddr = new System.Windows.Forms.NumericUpDown();
            this.lblLinkAddr = new System.Windows.Forms.Label();
            this.grpError80 = new System.Windows.Forms.GroupBox();
            this.ckbOverlapORG80 = new System.Windows.Forms.CheckBox();
            this.ckbMultLabel80 = new System.Windows.Forms.CheckBox();
            this.ckbUndefined80 = new System.Windows.Forms.CheckBox();
            this.ckbIsCase80 = new System.Windows.Forms.CheckBox();
            this.tabEditor = new System.Windows.Forms.TabPage();
            this.ckbToUpper = new System.Windows.Forms.CheckBox();
            this.ckbAutoComplete = new System.Windows.Forms.CheckBox();
            this.grpCharCode = new System.Windows.Forms.GroupBox();
            this.lblEOFChar = new System.Windows.Forms.Label();
            this.txtEOFChar = new System.Windows.Forms.TextBox();
            this.lblNLChar = new System.Windows.Forms.Label();
            this.txtNLChar = new System.Windows.Forms.TextBox();
            this.lblWSpcChar = new System.Windows.Forms.Label();
            this.txtWSpcChar = new System.Windows.Forms.TextBox();
            this.lblTabChar = new System.Windows.Forms.Label();
            this.txtTabChar = new System.Windows.Forms.TextBox();
            this.grpColor = new System.Windows.Forms.GroupBox();
            this.cmbColor = new System.Windows.Forms.ComboBox();
            this.cmbType = new System.Windows.Forms.ComboBox();
            this.picColor = new System.Windows.Forms.PictureBox();
            this.ckbTabSpace = new System.Windows.Forms.CheckBox();
            this.ckbIndent = new System.Windows.Forms.CheckBox();
            this.grpTab = new System.Windows.Forms.GroupBox();
            this.lblTab3 = new System.Windows.Forms.Label();
            this.txtTab3 = new System.Windows.Forms.TextBox();
            this.lblTab2 = new System.Windows.Forms.Label();
            this.txtTab2 = new System.Windows.Forms.TextBox();
            this.lblTab1 = new System.Windows.Forms.Label();
            this.txtTab1 = new System.Windows.Forms.TextBox();
            this.tabAsmList = new System.Windows.Forms.TabPage();
            this.grpLayout = new System.Windows.Forms.GroupBox();
            this.lblOperandWidth = new System.Windows.Forms.Label();
            this.lblOpcodeWidth = new System.Windows.Forms.Label();
            this.lblLabelWidth = new System.Windows.Forms.Label();
            this.txtOperandWidth = new System.Windows.Forms.TextBox();
            this.txtOpcodeWidth = new System.Windows.Forms.TextBox();
            this.txtLabelWidth = new System.Windows.Forms.TextBox();
            this.grpAsmList = new System.Windows.Forms.GroupBox();
            this.cmbSymbol = new System.Windows.Forms.ComboBox();
            this.lblSymbol = new System.Windows.Forms.Label();
            this.ckbMacro = new System.Windows.Forms.CheckBox();
            this.ckbAutoAsmList = new System.Windows.Forms.CheckBox();
            this.ckbMessage = new System.Windows.Forms.CheckBox();
            this.ckbWarning = new System.Windows.Forms.CheckBox();
            this.ckbError = new System.Windows.Forms.CheckBox();
            this.ckbAsmList = new System.Windows.Forms.CheckBox();
            this.tabFont = new System.Windows.Forms.TabPage();
            this.btnEventFont = new System.Windows.Forms.Button();
            this.btnLinkFont = new System.Windows.Forms.Button();
            this.btnCalcFont = new System.Windows.Forms.Button();
            this.btnListFont = new System.Windows.Forms.Button();
            this.btnDumpListFont = new System.Windows.Forms.Button();
            this.btnAsmListFont = new System.Windows.Forms.Button();
            this.btnMainFont = new System.Windows.Forms.Button();
            this.tabEvent = new System.Windows.Forms.TabPage();
            this.btnEditScript = new System.Windows.Forms.Button();
            this.grpAssignScript = new System.Windows.Forms.GroupBox();
            this.lblEventTool = new System.Windows.Forms.Label();
            this.lblAfterAsm = new System.Windows.Forms.Label();
            this.lblEvent5 = new System.Windows.Forms.Label();
            this.btnEvent5 = new System.Windows.Forms.Button();
            this.txtEvent5 = new System.Windows.Forms.TextBox();
            this.lblEvent4 = new System.Windows.Forms.Label();
            this.btnEvent4 = new System.Windows.Forms.Button();
            this.txtEvent4 = new System.Windows.Forms.TextBox();
            this.lblEvent3 = new System.Windows.Forms.Label();
            this.btnEvent3 = new System.Windows.Forms.Button();
            this.txtEvent3 = new System.Windows.Forms.TextBox();
            this.lblEvent2 = new System.Windows.Forms.Label();
            this.btnEvent2 = new System.Windows.Forms.Button();
            this.txtEvent2 = new System.Windows.Forms.TextBox();
            this.lblEvent1 = new System.Windows.Forms.Label();
            this.btnEvent1 = new System.Windows.Forms.Button();
            this.txtEvent1 = new System.Windows.Forms.TextBox();
            this.lblAsm80R = new System.Windows.Forms.Label();
            this.btnAsm80R = new System.Windows.Forms.Button();
            this.txtAsm80R = new System.Windows.Forms.TextBox();
            this.lblAsm80A = new System.Windows.Forms.Label();
            this.btnAsm80A = new System.Windows.Forms.Button();
            this.txtAsm80A = new System.Windows.Forms.TextBox();
            this.lblAsmOs9 = new System.Windows.Forms.Label();
            this.btnAsmOs9 = new System.Windows.Forms.Button();
            this.txtAsmOs9 = new System.Windows.Forms.TextBox();
            this.lblAsm09 = new System.Windows.Forms.Label();
            this.btnAsm09 = new System.Windows.Forms.Button();
            this.txtAsm09 = new System.Windows.Forms.TextBox();
            this.btnSettingOK = new System.Windows.Forms.Button();
            this.btnSettingCancel = new System.Windows.Forms.Button();
            this.lblAttention = new System.Windows.Forms.Label();
            this.tabSetting.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tab6809.SuspendLayout();
            this.grpError09.SuspendLayout();
            this.grpExtension.SuspendLayout();
            this.tab80.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numLinkAddr)).BeginInit();
            this.grpError80.SuspendLayout();
            this.tabEditor.SuspendLayout();
            this.grpCharCode.SuspendLayout();
            this.grpColor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picColor)).BeginInit();
            this.grpTab.SuspendLayout();
            this.tabAsmList.SuspendLayout();
            this.grpLayout.SuspendLayout();
            this.grpAsmList.SuspendLayout();
            this.tabFont.SuspendLayout();
            this.tabEvent.SuspendLayout();
            this.grpAssignScript.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabSetting
            // 
            this.tabSetting.Controls.Add(this.tabGeneral);
            this.tabSetting.Controls.Add(this.tab6809);
            this.tabSetting.Controls.Add(this.tab80);
            this.tabSetting.Controls.Add(this.tabEditor);
            this.tabSetting.Controls.Add(this.tabAsmList);
            this.tabSetting.Controls.Add(this.tabFont);
            this.tabSetting.Controls.Add(this.tabEvent);
            resources.ApplyResources(this.tabSetting, "tabSetting");
            this.tabSetting.Name = "tabSetting";
            this.tabSetting.SelectedIndex = 0;
            // 
            // tabGeneral
            // 
            this.tabGeneral.Controls.Add(this.lblBackup);
            this.tabGeneral.Controls.Add(this.btnBackup);
            this.tabGeneral.Controls.Add(this.txtBackup);
            this.tabGeneral.Controls.Add(this.groupBox1);
            this.tabGeneral.Controls.Add(this.ckbShowTabName);
            this.tabGeneral.Controls.Add(this.ckbShowTree);
            this.tabGeneral.Controls.Add(this.lblMode);
            this.tabGeneral.Controls.Add(this.cmbMode);
            this.tabGeneral.Controls.Add(this.txtBinaryExtension);
            this.tabGeneral.Controls.Add(this.lblBinaryExtension);
            this.tabGeneral.Controls.Add(this.txtExtension);
            this.tabGeneral.Controls.Add(this.lblExtension);
            this.tabGeneral.Controls.Add(this.lblSourcePath);
            this.tabGeneral.Controls.Add(this.btnSourcePath);
            this.tabGeneral.Controls.Add(this.txtSourcePath);
            resources.ApplyResources(this.tabGeneral, "tabGeneral");
            this.tabGeneral.Name = "tabGeneral";
            this.tabGeneral.UseVisualStyleBackColor = true;
            // 
            // lblBackup
            // 
            resources.ApplyResources(this.lblBackup, "lblBackup");
            this.lblBackup.Name = "lblBackup";
            // 
            // btnBackup
            // 
            resources.ApplyResources(this.btnBackup, "btnBackup");
            this.btnBackup.Name = "btnBackup";
            this.btnBackup.UseVisualStyleBackColor = true;
            this.btnBackup.Click += new System.EventHandler(this.btnBackup_Click);
            // 
            // txtBackup
            // 
            resources.ApplyResources(this.txtBackup, "txtBackup");
            this.txtBackup.Name = "txtBackup";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ckbAutoErrList);
            this.groupBox1.Controls.Add(this.ckbAutoSave);
            this.groupBox1.Controls.Add(this.lblEncode);
            this.groupBox1.Controls.Add(this.ckbRemoveUnused);
            this.groupBox1.Controls.Add(this.cmbEncode);
            this.groupBox1.Controls.Add(this.lblMaxCnt);
            this.groupBox1.Controls.Add(this.txtMaxCnt);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // ckbAutoErrList
            // 
            resources.ApplyResources(this.ckbAutoErrList, "ckbAutoErrList");
            this.ckbAutoErrList.Name = "ckbAutoErrList";
            this.ckbAutoErrList.UseVisualStyleBackColor = true;
            // 
            // ckbAutoSave
            // 
            resources.ApplyResources(this.ckbAutoSave, "ckbAutoSave");
            this.ckbAutoSave.Name = "ckbAutoSave";
            this.ckbAutoSave.UseVisualStyleBackColor = true;
            // 
            // lblEncode
            // 
            resources.ApplyResources(this.lblEncode, "lblEncode");
            this.lblEncode.Name = "lblEncode";
            // 
            // ckbRemoveUnused
            // 
            resources.ApplyResources(this.ckbRemoveUnused, "ckbRemoveUnused");
            this.ckbRemoveUnused.Name = "ckbRemoveUnused";
            this.ckbRemoveUnused.UseVisualStyleBackColor = true;
            // 
            // cmbEncode
            // 
            this.cmbEncode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbEncode.FormattingEnabled = true;
            this.cmbEncode.Items.AddRange(new object[] {
            resources.GetString("cmbEncode.Items"),
            resources.GetString("cmbEncode.Items1"),
            resources.GetString("cmbEncode.Items2"),
            resources.GetString("cmbEncode.Items3"),
            resources.GetString("cmbEncode.Items4"),
            resources.GetString("cmbEncode.Items5"),
            resources.GetString("cmbEncode.Items6")});
            resources.ApplyResources(this.cmbEncode, "cmbEncode");
            this.cmbEncode.Name = "cmbEncode";
            // 
            // lblMaxCnt
            // 
            resources.ApplyResources(this.lblMaxCnt, "lblMaxCnt");
            this.lblMaxCnt.Name = "lblMaxCnt";
            // 
            // txtMaxCnt
            // 
            resources.ApplyResources(this.txtMaxCnt, "txtMaxCnt");
            this.txtMaxCnt.Name = "txtMaxCnt";
            // 
            // ckbShowTabName
            // 
            resources.ApplyResources(this.ckbShowTabName, "ckbShowTabName");
            this.ckbShowTabName.Name = "ckbShowTabName";
            this.ckbShowTabName.UseVisualStyleBackColor = true;
            // 
            // ckbShowTree
            // 
            resources.ApplyResources(this.ckbShowTree, "ckbShowTree");
            this.ckbShowTree.Name = "ckbShowTree";
            this.ckbShowTree.UseVisualStyleBackColor = true;
            // 
            // lblMode
            // 
            resources.ApplyResources(this.lblMode, "lblMode");
            this.lblMode.Name = "lblMode";
            // 
            // cmbMode
            // 
            this.cmbMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMode.FormattingEnabled = true;
            this.cmbMode.Items.AddRange(new object[] {
            resources.GetString("cmbMode.Items"),
            resources.GetString("cmbMode.Items1"),
            resources.GetString("cmbMode.Items2"),
            resources.GetString("cmbMode.Items3")});
            resources.ApplyResources(this.cmbMode, "cmbMode");
            this.cmbMode.Name = "cmbMode";
            // 
            // txtBinaryExtension
            // 
            resources.ApplyResources(this.txtBinaryExtension, "txtBinaryExtension");
            this.txtBinaryExtension.Name = "txtBinaryExtension";
            // 
            // lblBinaryExtension
            // 
            resources.ApplyResources(this.lblBinaryExtension, "lblBinaryExtension");
            this.lblBinaryExtension.Name = "lblBinaryExtension";
            // 
            // txtExtension
            // 
            resources.ApplyResources(this.txtExtension, "txtExtension");
            this.txtExtension.Name = "txtExtension";
            // 
            // lblExtension
            // 
            resources.ApplyResources(this.lblExtension, "lblExtension");
            this.lblExtension.Name = "lblExtension";
            // 
            // lblSourcePath
            // 
            resources.ApplyResources(this.lblSourcePath, "lblSourcePath");
            this.lblSourcePath.Name = "lblSourcePath";
            // 
            // btnSourcePath
            // 
            resources.ApplyResources(this.btnSourcePath, "btnSourcePath");
            this.btnSourcePath.Name = "btnSourcePath";
            this.btnSourcePath.UseVisualStyleBackColor = true;
            this.btnSourcePath.Click += new System.EventHandler(this.btnSourcePath_Click);
            // 
            // txtSourcePath
            // 
            resources.ApplyResources(this.txtSourcePath, "txtSourcePath");
            this.txtSourcePath.Name = "txtSourcePath";
            // 
            // tab6809
            // 
            this.tab6809.Controls.Add(this.grpError09);
            this.tab6809.Controls.Add(this.grpExtension);
            this.tab6809.Controls.Add(this.ckbOptimize09);
            this.tab6809.Controls.Add(this.ckbSepOP09);
            this.tab6809.Controls.Add(this.ckbIsCase09);
            resources.ApplyResources(this.tab6809, "tab6809");
            this.tab6809.Name = "tab6809";
            this.tab6809.UseVisualStyleBackColor = true;
            // 
            // grpError09
            // 
            this.grpError09.Controls.Add(this.ckbOverlapORG09);
            this.grpError09.Controls.Add(this.ckbUnmatchRegs09);
            resources.ApplyResources(this.grpError09, "grpError09");
            this.grpError09.Name = "grpError09";
            this.grpError09.TabStop = false;
            // 
            // ckbOverlapORG09
            // 
            resources.ApplyResources(this.ckbOverlapORG09, "ckbOverlapORG09");
            this.ckbOverlapORG09.Name = "ckbOverlapORG09";
            this.ckbOverlapORG09.UseVisualStyleBackColor = true;
            // 
            // ckbUnmatchRegs09
            // 
            resources.ApplyResources(this.ckbUnmatchRegs09, "ckbUnmatchRegs09");
            this.ckbUnmatchRegs09.Name = "ckbUnmatchRegs09";
            this.ckbUnmatchRegs09.UseVisualStyleBackColor = true;
            // 
            // grpExtension
            // 
            this.grpExtension.Controls.Add(this.ckbIs6309);
            this.grpExtension.Controls.Add(this.ckbUndefined09);
            resources.ApplyResources(this.grpExtension, "grpExtension");
            this.grpExtension.Name = "grpExtension";
            this.grpExtension.TabStop = false;
            // 
            // ckbIs6309
            // 
            resources.ApplyResources(this.ckbIs6309, "ckbIs6309");
            this.ckbIs6309.Name = "ckbIs6309";
            this.ckbIs6309.UseVisualStyleBackColor = true;
            // 
            // ckbUndefined09
            // 
            resources.ApplyResources(this.ckbUndefined09, "ckbUndefined09");
            this.ckbUndefined09.Name = "ckbUndefined09";
            this.ckbUndefined09.UseVisualStyleBackColor = true;
            // 
            // ckbOptimize09
            // 
            resources.ApplyResources(this.ckbOptimize09, "ckbOptimize09");
            this.ckbOptimize09.Name = "ckbOptimize09";
            this.ckbOptimize09.UseVisualStyleBackColor = true;
            // 
            // ckbSepOP09
            // 
            resources.ApplyResources(this.ckbSepOP09, "ckbSepOP09");
            this.ckbSepOP09.Name = "ckbSepOP09";
            this.ckbSepOP09.UseVisualStyleBackColor = true;
            // 
            // ckbIsCase09
            // 
            resources.ApplyResources(this.ckbIsCase09, "ckbIsCase09");
            this.ckbIsCase09.Name = "ckbIsCase09";
            this.ckbIsCase09.UseVisualStyleBackColor = true;
            // 
            // tab80
            // 
            this.tab80.Controls.Add(this.numLinkAddr);
            this.tab80.Controls.Add(this.lblLinkAddr);
            this.tab80.Controls.Add(this.grpError80);
            this.tab80.Controls.Add(this.ckbUndefined80);
            this.tab80.Controls.Add(this.ckbIsCase80);
            resources.ApplyResources(this.tab80, "tab80");
            this.tab80.Name = "tab80";
            this.tab80.UseVisualStyleBackColor = true;
            // 
            // numLinkAddr
            // 
            this.numLinkAddr.Hexadecimal = true;
            resources.ApplyResources(this.numLinkAddr, "numLinkAddr");
            this.numLinkAddr.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.numLinkAddr.Name = "numLinkAddr";
            // 
            // lblLinkAddr
            // 
            resources.ApplyResources(this.lblLinkAddr, "lblLinkAddr");
            this.lblLinkAddr.Name = "lblLinkAddr";
            // 
            // grpError80
            // 
            this.grpError80.Controls.Add(this.ckbOverlapORG80);
            this.grpError80.Controls.Add(this.ckbMultLabel80);
            resources.ApplyResources(this.grpError80, "grpError80");
            this.grpError80.Name = "grpError80";
            this.grpError80.TabStop = false;
            // 
            // ckbOverlapORG80
            // 
            resources.ApplyResources(this.ckbOverlapORG80, "ckbOverlapORG80");
            this.ckbOverlapORG80.Name = "ckbOverlapORG80";
            this.ckbOverlapORG80.UseVisualStyleBackColor = true;
            // 
            // ckbMultLabel80
            // 
            resources.ApplyResources(this.ckbMultLabel80, "ckbMultLabel80");
            this.ckbMultLabel80.Name = "ckbMultLabel80";
            this.ckbMultLabel80.UseVisualStyleBackColor = true;
            // 
            // ckbUndefined80
            // 
            resources.ApplyResources(this.ckbUndefined80, "ckbUndefined80");
            this.ckbUndefined80.Name = "ckbUndefined80";
            this.ckbUndefined80.UseVisualStyleBackColor = true;
            // 
            // ckbIsCase80
            // 
            resources.ApplyResources(this.ckbIsCase80, "ckbIsCase80");
            this.ckbIsCase80.Name = "ckbIsCase80";
            this.ckbIsCase80.UseVisualStyleBackColor = true;
            // 
            // tabEditor
            // 
            this.tabEditor.Controls.Add(this.ckbToUpper);
            this.tabEditor.Controls.Add(this.ckbAutoComplete);
            this.tabEditor.Controls.Add(this.grpCharCode);
            this.tabEditor.Controls.Add(this.grpColor);
            this.tabEditor.Controls.Add(this.ckbTabSpace);
            this.tabEditor.Controls.Add(this.ckbIndent);
            this.tabEditor.Controls.Add(this.grpTab);
            resources.ApplyResources(this.tabEditor, "tabEditor");
            this.tabEditor.Name = "tabEditor";
            this.tabEditor.UseVisualStyleBackColor = true;
            // 
            // ckbToUpper
            // 
            resources.ApplyResources(this.ckbToUpper, "ckbToUpper");
            this.ckbToUpper.Name = "ckbToUpper";
            this.ckbToUpper.UseVisualStyleBackColor = true;
            // 
            // ckbAutoComplete
            // 
            resources.ApplyResources(this.ckbAutoComplete, "ckbAutoComplete");
            this.ckbAutoComplete.Name = "ckbAutoComplete";
            this.ckbAutoComplete.UseVisualStyleBackColor = true;
            this.ckbAutoComplete.CheckedChanged += new System.EventHandler(this.ckbAutoComplete_CheckedChanged);
            // 
            // grpCharCode
            // 
            this.grpCharCode.Controls.Add(this.lblEOFChar);
            this.grpCharCode.Controls.Add(this.txtEOFChar);
            this.grpCharCode.Controls.Add(this.lblNLChar);
            this.grpCharCode.Controls.Add(this.txtNLChar);
            this.grpCharCode.Controls.Add(this.lblWSpcChar);
            this.grpCharCode.Controls.Add(this.txtWSpcChar);
            this.grpCharCode.Controls.Add(this.lblTabChar);
            this.grpCharCode.Controls.Add(this.txtTabChar);
            resources.ApplyResources(this.grpCharCode, "grpCharCode");
            this.grpCharCode.Name = "grpCharCode";
            this.grpCharCode.TabStop = false;
            // 
            // lblEOFChar
            // 
            resources.ApplyResources(this.lblEOFChar, "lblEOFChar");
            this.lblEOFChar.Name = "lblEOFChar";
            // 
            // txtEOFChar
            // 
            resources.ApplyResources(this.txtEOFChar, "txtEOFChar");
            this.txtEOFChar.Name = "txtEOFChar";
            // 
            // lblNLChar
            // 
            resources.ApplyResources(this.lblNLChar, "lblNLChar");
            this.lblNLChar.Name = "lblNLChar";
            // 
            // txtNLChar
            // 
            resources.ApplyResources(this.txtNLChar, "txtNLChar");
            this.txtNLChar.Name = "txtNLChar";
            // 
            // lblWSpcChar
            // 
            resources.ApplyResources(this.lblWSpcChar, "lblWSpcChar");
            this.lblWSpcChar.Name = "lblWSpcChar";
            // 
            // txtWSpcChar
            // 
            resources.ApplyResources(this.txtWSpcChar, "txtWSpcChar");
            this.txtWSpcChar.Name = "txtWSpcChar";
            // 
            // lblTabChar
            // 
            resources.ApplyResources(this.lblTabChar, "lblTabChar");
            this.lblTabChar.Name = "lblTabChar";
            // 
            // txtTabChar
            // 
            resources.ApplyResources(this.txtTabChar, "txtTabChar");
            this.txtTabChar.Name = "txtTabChar";
            // 
            // grpColor
            // 
            this.grpColor.Controls.Add(this.cmbColor);
            this.grpColor.Controls.Add(this.cmbType);
            this.grpColor.Controls.Add(this.picColor);
            resources.ApplyResources(this.grpColor, "grpColor");
            this.grpColor.Name = "grpColor";
            this.grpColor.TabStop = false;
            // 
            // cmbColor
            // 
            this.cmbColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbColor.FormattingEnabled = true;
            resources.ApplyResources(this.cmbColor, "cmbColor");
            this.cmbColor.Name = "cmbColor";
            this.cmbColor.SelectedIndexChanged += new System.EventHandler(this.cmbColor_SelectedIndexChanged);
            // 
            // cmbType
            // 
            this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbType.FormattingEnabled = true;
            this.cmbType.Items.AddRange(new object[] {
            resources.GetString("cmbType.Items"),
            resources.GetString("cmbType.Items1"),
            resources.GetString("cmbType.Items2"),
            resources.GetString("cmbType.Items3"),
            resources.GetString("cmbType.Items4"),
            resources.GetString("cmbType.Items5"),
            resources.GetString("cmbType.Items6"),
            resources.GetString("cmbType.Items7")});
            resources.ApplyResources(this.cmbType, "cmbType");
            this.cmbType.Name = "cmbType";
            this.cmbType.SelectedIndexChanged += new System.EventHandler(this.cmbType_SelectedIndexChanged);
            // 
            // picColor
            // 
            this.picColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.picColor, "picColor");
            this.picColor.Name = "picColor";
            this.picColor.TabStop = false;
            // 
            // ckbTabSpace
            // 
            resources.ApplyResources(this.ckbTabSpace, "ckbTabSpace");
            this.ckbTabSpace.Name = "ckbTabSpace";
            this.ckbTabSpace.UseVisualStyleBackColor = true;
            // 
            // ckbIndent
            // 
            resources.ApplyResources(this.ckbIndent, "ckbIndent");
            this.ckbIndent.Name = "ckbIndent";
            this.ckbIndent.UseVisualStyleBackColor = true;
            // 
            // grpTab
            // 
            this.grpTab.Controls.Add(this.lblTab3);
            this.grpTab.Controls.Add(this.txtTab3);
            this.grpTab.Controls.Add(this.lblTab2);
            this.grpTab.Controls.Add(this.txtTab2);
            this.grpTab.Controls.Add(this.lblTab1);
            this.grpTab.Controls.Add(this.txtTab1);
            resources.ApplyResources(this.grpTab, "grpTab");
            this.grpTab.Name = "grpTab";
            this.grpTab.TabStop = false;
            // 
            // lblTab3
            // 
            resources.ApplyResources(this.lblTab3, "lblTab3");
            this.lblTab3.Name = "lblTab3";
            // 
            // txtTab3
            // 
            resources.ApplyResources(this.txtTab3, "txtTab3");
            this.txtTab3.Name = "txtTab3";
            // 
            // lblTab2
            // 
            resources.ApplyResources(this.lblTab2, "lblTab2");
            this.lblTab2.Name = "lblTab2";
            // 
            // txtTab2
            // 
            resources.ApplyResources(this.txtTab2, "txtTab2");
            this.txtTab2.Name = "txtTab2";
            // 
            // lblTab1
            // 
            resources.ApplyResources(this.lblTab1, "lblTab1");
            this.lblTab1.Name = "lblTab1";
            // 
            // txtTab1
            // 
            resources.ApplyResources(this.txtTab1, "txtTab1");
            this.txtTab1.Name = "txtTab1";
            // 
            // tabAsmList
            // 
            this.tabAsmList.Controls.Add(this.grpLayout);
            this.tabAsmList.Controls.Add(this.grpAsmList);
            resources.ApplyResources(this.tabAsmList, "tabAsmList");
            this.tabAsmList.Name = "tabAsmList";
            this.tabAsmList.UseVisualStyleBackColor = true;
            // 
            // grpLayout
            // 
            this.grpLayout.Controls.Add(this.lblOperandWidth);
            this.grpLayout.Controls.Add(this.lblOpcodeWidth);
            this.grpLayout.Controls.Add(this.lblLabelWidth);
            this.grpLayout.Controls.Add(this.txtOperandWidth);
            this.grpLayout.Controls.Add(this.txtOpcodeWidth);
            this.grpLayout.Controls.Add(this.txtLabelWidth);
            resources.ApplyResources(this.grpLayout, "grpLayout");
            this.grpLayout.Name = "grpLayout";
            this.grpLayout.TabStop = false;
            // 
            // lblOperandWidth
            // 
            resources.ApplyResources(this.lblOperandWidth, "lblOperandWidth");
            this.lblOperandWidth.Name = "lblOperandWidth";
            // 
            // lblOpcodeWidth
            // 
            resources.ApplyResources(this.lblOpcodeWidth, "lblOpcodeWidth");
            this.lblOpcodeWidth.Name = "lblOpcodeWidth";
            // 
            // lblLabelWidth
            // 
            resources.ApplyResources(this.lblLabelWidth, "lblLabelWidth");
            this.lblLabelWidth.Name = "lblLabelWidth";
            // 
            // txtOperandWidth
            // 
            resources.ApplyResources(this.txtOperandWidth, "txtOperandWidth");
            this.txtOperandWidth.Name = "txtOperandWidth";
            // 
            // txtOpcodeWidth
            // 
            resources.ApplyResources(this.txtOpcodeWidth, "txtOpcodeWidth");
            this.txtOpcodeWidth.Name = "txtOpcodeWidth";
            // 
            // txtLabelWidth
            // 
            resources.ApplyResources(this.txtLabelWidth, "txtLabelWidth");
            this.txtLabelWidth.Name = "txtLabelWidth";
            // 
            // grpAsmList
            // 
            this.grpAsmList.Controls.Add(this.cmbSymbol);
            this.grpAsmList.Controls.Add(this.lblSymbol);
            this.grpAsmList.Controls.Add(this.ckbMacro);
            this.grpAsmList.Controls.Add(this.ckbAutoAsmList);
            this.grpAsmList.Controls.Add(this.ckbMessage);
            this.grpAsmList.Controls.Add(this.ckbWarning);
            this.grpAsmList.Controls.Add(this.ckbError);
            this.grpAsmList.Controls.Add(this.ckbAsmList);
            resources.ApplyResources(this.grpAsmList, "grpAsmList");
            this.grpAsmList.Name = "grpAsmList";
            this.grpAsmList.TabStop = false;
            // 
            // cmbSymbol
            // 
            this.cmbSymbol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSymbol.FormattingEnabled = true;
            this.cmbSymbol.Items.AddRange(new object[] {
            resources.GetString("cmbSymbol.Items"),
            resources.GetString("cmbSymbol.Items1"),
            resources.GetString("cmbSymbol.Items2")});
            resources.ApplyResources(this.cmbSymbol, "cmbSymbol");
            this.cmbSymbol.Name = "cmbSymbol";
            // 
            // lblSymbol
            // 
            resources.ApplyResources(this.lblSymbol, "lblSymbol");
            this.lblSymbol.Name = "lblSymbol";
            // 
            // ckbMacro
            // 
            resources.ApplyResources(this.ckbMacro, "ckbMacro");
            this.ckbMacro.Name = "ckbMacro";
            this.ckbMacro.UseVisualStyleBackColor = true;
            // 
            // ckbAutoAsmList
            // 
            resources.ApplyResources(this.ckbAutoAsmList, "ckbAutoAsmList");
            this.ckbAutoAsmList.Name = "ckbAutoAsmList";
            this.ckbAutoAsmList.UseVisualStyleBackColor = true;
            // 
            // ckbMessage
            // 
            resources.ApplyResources(this.ckbMessage, "ckbMessage");
            this.ckbMessage.Name = "ckbMessage";
            this.ckbMessage.UseVisualStyleBackColor = true;
            // 
            // ckbWarning
            // 
            resources.ApplyResources(this.ckbWarning, "ckbWarning");
            this.ckbWarning.Name = "ckbWarning";
            this.ckbWarning.UseVisualStyleBackColor = true;
            // 
            // ckbError
            // 
            resources.ApplyResources(this.ckbError, "ckbError");
            this.ckbError.Name = "ckbError";
            this.ckbError.UseVisualStyleBackColor = true;
            // 
            // ckbAsmList
            // 
            resources.ApplyResources(this.ckbAsmList, "ckbAsmList");
            this.ckbAsmList.Name = "ckbAsmList";
            this.ckbAsmList.UseVisualStyleBackColor = true;
            // 
            // tabFont
            // 
            this.tabFont.Controls.Add(this.btnEventFont);
            this.tabFont.Controls.Add(this.btnLinkFont);
            this.tabFont.Controls.Add(this.btnCalcFont);
            this.tabFont.Controls.Add(this.btnListFont);
            this.tabFont.Controls.Add(this.btnDumpListFont);
            this.tabFont.Controls.Add(this.btnAsmListFont);
            this.tabFont.Controls.Add(this.btnMainFont);
            resources.ApplyResources(this.tabFont, "tabFont");
            this.tabFont.Name = "tabFont";
            this.tabFont.UseVisualStyleBackColor = true;
            // 
            // btnEventFont
            // 
            resources.ApplyResources(this.btnEventFont, "btnEventFont");
            this.btnEventFont.Name = "btnEventFont";
            this.btnEventFont.UseVisualStyleBackColor = true;
            this.btnEventFont.Click += new System.EventHandler(this.btnEventFont_Click);
            // 
            // btnLinkFont
            // 
            resources.ApplyResources(this.btnLinkFont, "btnLinkFont");
            this.btnLinkFont.Name = "btnLinkFont";
            this.btnLinkFont.UseVisualStyleBackColor = true;
            this.btnLinkFont.Click += new System.EventHandler(this.btnLinkFont_Click);
            // 
            // btnCalcFont
            // 
            resources.ApplyResources(this.btnCalcFont, "btnCalcFont");
            this.btnCalcFont.Name = "btnCalcFont";
            this.btnCalcFont.UseVisualStyleBackColor = true;
            this.btnCalcFont.Click += new System.EventHandler(this.btnCalcFont_Click);
            // 
            // btnListFont
            // 
            resources.ApplyResources(this.btnListFont, "btnListFont");
            this.btnListFont.Name = "btnListFont";
            this.btnListFont.UseVisualStyleBackColor = true;
            this.btnListFont.Click += new System.EventHandler(this.btnListFont_Click);
            // 
            // btnDumpListFont
            // 
            resources.ApplyResources(this.btnDumpListFont, "btnDumpListFont");
            this.btnDumpListFont.Name = "btnDumpListFont";
            this.btnDumpListFont.UseVisualStyleBackColor = true;
            this.btnDumpListFont.Click += new System.EventHandler(this.btnDumpListFont_Click);
            // 
            // btnAsmListFont
            // 
            resources.ApplyResources(this.btnAsmListFont, "btnAsmListFont");
            this.btnAsmListFont.Name = "btnAsmListFont";
            this.btnAsmListFont.UseVisualStyleBackColor = true;
            this.btnAsmListFont.Click += new System.EventHandler(this.btnAsmListFont_Click);
            // 
            // btnMainFont
            // 
            resources.ApplyResources(this.btnMainFont, "btnMainFont");
            this.btnMainFont.Name = "btnMainFont";
            this.btnMainFont.UseVisualStyleBackColor = true;
            this.btnMainFont.Click += new System.EventHandler(this.btnMainFont_Click);
            // 
            // tabEvent
            // 
            this.tabEvent.Controls.Add(this.btnEditScript);
            this.tabEvent.Controls.Add(this.grpAssignScript);
            resources.ApplyResources(this.tabEvent, "tabEvent");
            this.tabEvent.Name = "tabEvent";
            this.tabEvent.UseVisualStyleBackColor = true;
            // 
            // btnEditScript
            // 
            resources.ApplyResources(this.btnEditScript, "btnEditScript");
            this.btnEditScript.Name = "btnEditScript";
            this.btnEditScript.UseVisualStyleBackColor = true;
            this.btnEditScript.Click += new System.EventHandler(this.btnEditScript_Click);
            // 
            // grpAssignScript
            // 
            this.grpAssignScript.Controls.Add(this.lblEventTool);
            this.grpAssignScript.Controls.Add(this.lblAfterAsm);
            this.grpAssignScript.Controls.Add(this.lblEvent5);
            this.grpAssignScript.Controls.Add(this.btnEvent5);
            this.grpAssignScript.Controls.Add(this.txtEvent5);
            this.grpAssignScript.Controls.Add(this.lblEvent4);
            this.grpAssignScript.Controls.Add(this.btnEvent4);
            this.grpAssignScript.Controls.Add(this.txtEvent4);
            this.grpAssignScript.Controls.Add(this.lblEvent3);
            this.grpAssignScript.Controls.Add(this.btnEvent3);
            this.grpAssignScript.Controls.Add(this.txtEvent3);
            this.grpAssignScript.Controls.Add(this.lblEvent2);
            this.grpAssignScript.Controls.Add(this.btnEvent2);
            this.grpAssignScript.Controls.Add(this.txtEvent2);
            this.grpAssignScript.Controls.Add(this.lblEvent1);
            this.grpAssignScript.Controls.Add(this.btnEvent1);
            this.grpAssignScript.Controls.Add(this.txtEvent1);
            this.grpAssignScript.Controls.Add(this.lblAsm80R);
            this.grpAssignScript.Controls.Add(this.btnAsm80R);
            this.grpAssignScript.Controls.Add(this.txtAsm80R);
            this.grpAssignScript.Controls.Add(this.lblAsm80A);
            this.grpAssignScript.Controls.Add(this.btnAsm80A);
            this.grpAssignScript.Controls.Add(this.txtAsm80A);
            this.grpAssignScript.Controls.Add(this.lblAsmOs9);
            this.grpAssignScript.Controls.Add(this.btnAsmOs9);
            this.grpAssignScript.Controls.Add(this.txtAsmOs9);
            this.grpAssignScript.Controls.Add(this.lblAsm09);
            this.grpAssignScript.Controls.Add(this.btnAsm09);
            this.grpAssignScript.Controls.Add(this.txtAsm09);
            resources.ApplyResources(this.grpAssignScript, "grpAssignScript");
            this.grpAssignScript.Name = "grpAssignScript";
            this.grpAssignScript.TabStop = false;
            // 
            // lblEventTool
            // 
            resources.ApplyResources(this.lblEventTool, "lblEventTool");
            this.lblEventTool.Name = "lblEventTool";
            // 
            // lblAfterAsm
            // 
            resources.ApplyResources(this.lblAfterAsm, "lblAfterAsm");
            this.lblAfterAsm.Name = "lblAfterAsm";
            // 
            // lblEvent5
            // 
            resources.ApplyResources(this.lblEvent5, "lblEvent5");
            this.lblEvent5.Name = "lblEvent5";
            // 
            // btnEvent5
            // 
            resources.ApplyResources(this.btnEvent5, "btnEvent5");
            this.btnEvent5.Name = "btnEvent5";
            this.btnEvent5.UseVisualStyleBackColor = true;
            this.btnEvent5.Click += new System.EventHandler(this.btnEvent5_Click);
            // 
            // txtEvent5
            // 
            resources.ApplyResources(this.txtEvent5, "txtEvent5");
            this.txtEvent5.Name = "txtEvent5";
            // 
            // lblEvent4
            // 
            resources.ApplyResources(this.lblEvent4, "lblEvent4");
            this.lblEvent4.Name = "lblEvent4";
            // 
            // btnEvent4
            // 
            resources.ApplyResources(this.btnEvent4, "btnEvent4");
            this.btnEvent4.Name = "btnEvent4";
            this.btnEvent4.UseVisualStyleBackColor = true;
            this.btnEvent4.Click += new System.EventHandler(this.btnEvent4_Click);
            // 
            // txtEvent4
            // 
            resources.ApplyResources(this.txtEvent4, "txtEvent4");
            this.txtEvent4.Name = "txtEvent4";
            // 
            // lblEvent3
            // 
            resources.ApplyResources(this.lblEvent3, "lblEvent3");
            this.lblEvent3.Name = "lblEvent3";
            // 
            // btnEvent3
            // 
            resources.ApplyResources(this.btnEvent3, "btnEvent3");
            this.btnEvent3.Name = "btnEvent3";
            this.btnEvent3.UseVisualStyleBackColor = true;
            this.btnEvent3.Click += new System.EventHandler(this.btnEvent3_Click);
            // 
            // txtEvent3
            // 
            resources.ApplyResources(this.txtEvent3, "txtEvent3");
            this.txtEvent3.Name = "txtEvent3";
            // 
            // lblEvent2
            // 
            resources.ApplyResources(this.lblEvent2, "lblEvent2");
            this.lblEvent2.Name = "lblEvent2";
            // 
            // btnEvent2
            // 
            resources.ApplyResources(this.btnEvent2, "btnEvent2");
            this.btnEvent2.Name = "btnEvent2";
            this.btnEvent2.UseVisualStyleBackColor = true;
            this.btnEvent2.Click += new System.EventHandler(this.btnEvent2_Click);
            // 
            // txtEvent2
            // 
            resources.ApplyResources(this.txtEvent2, "txtEvent2");
            this.txtEvent2.Name = "txtEvent2";
            // 
            // lblEvent1
            // 
            resources.ApplyResources(this.lblEvent1, "lblEvent1");
            this.lblEvent1.Name = "lblEvent1";
            // 
            // btnEvent1
            // 
            resources.ApplyResources(this.btnEvent1, "btnEvent1");
            this.btnEvent1.Name = "btnEvent1";
            this.btnEvent1.UseVisualStyleBackColor = true;
            this.btnEvent1.Click += new System.EventHandler(this.btnEvent1_Click);
            // 
            // txtEvent1
            // 
            resources.ApplyResources(this.txtEvent1, "txtEvent1");
            this.txtEvent1.Name = "txtEvent1";
            // 
            // lblAsm80R
            // 
            resources.ApplyResources(this.lblAsm80R, "lblAsm80R");
            this.lblAsm80R.Name = "lblAsm80R";
            // 
            // btnAsm80R
            // 
            resources.ApplyResources(this.btnAsm80R, "btnAsm80R");
            this.btnAsm80R.Name = "btnAsm80R";
            this.btnAsm80R.UseVisualStyleBackColor = true;
            this.btnAsm80R.Click += new System.EventHandler(this.btnAsm80R_Click);
            // 
            // txtAsm80R
            // 
            resources.ApplyResources(this.txtAsm80R, "txtAsm80R");
            this.txtAsm80R.Name = "txtAsm80R";
            // 
            // lblAsm80A
            // 
            resources.ApplyResources(this.lblAsm80A, "lblAsm80A");
            this.lblAsm80A.Name = "lblAsm80A";
            // 
            // btnAsm80A
            // 
            resources.ApplyResources(this.btnAsm80A, "btnAsm80A");
            this.btnAsm80A.Name = "btnAsm80A";
            this.btnAsm80A.UseVisualStyleBackColor = true;
            this.btnAsm80A.Click += new System.EventHandler(this.btnAsm80A_Click);
            // 
            // txtAsm80A
            // 
            resources.ApplyResources(this.txtAsm80A, "txtAsm80A");
            this.txtAsm80A.Name = "txtAsm80A";
            // 
            // lblAsmOs9
            // 
            resources.ApplyResources(this.lblAsmOs9, "lblAsmOs9");
            this.lblAsmOs9.Name = "lblAsmOs9";
            // 
            // btnAsmOs9
            // 
            resources.ApplyResources(this.btnAsmOs9, "btnAsmOs9");
            this.btnAsmOs9.Name = "btnAsmOs9";
            this.btnAsmOs9.UseVisualStyleBackColor = true;
            this.btnAsmOs9.Click += new System.EventHandler(this.btnAsmOs9_Click);
            // 
            // txtAsmOs9
            // 
            resources.ApplyResources(this.txtAsmOs9, "txtAsmOs9");
            this.txtAsmOs9.Name = "txtAsmOs9";
            // 
            // lblAsm09
            // 
            resources.ApplyResources(this.lblAsm09, "lblAsm09");
            this.lblAsm09.Name = "lblAsm09";
            // 
            // btnAsm09
            // 
            resources.ApplyResources(this.btnAsm09, "btnAsm09");
            this.btnAsm09.Name = "btnAsm09";
            this.btnAsm09.UseVisualStyleBackColor = true;
            this.btnAsm09.Click += new System.EventHandler(this.btnAsm09_Click);
            // 
            // txtAsm09
            // 
            resources.ApplyResources(this.txtAsm09, "txtAsm09");
            this.txtAsm09.Name = "txtAsm09";
            // 
            // btnSettingOK
            // 
            resources.ApplyResources(this.btnSettingOK, "btnSettingOK");
            this.btnSettingOK.Name = "btnSettingOK";
            this.btnSettingOK.UseVisualStyleBackColor = true;
            this.btnSettingOK.Click += new System.EventHandler(this.btnSettingOK_Click);
            // 
            // btnSettingCancel
            // 
            resources.ApplyResources(this.btnSettingCancel, "btnSettingCancel");
            this.btnSettingCancel.Name = "btnSettingCancel";
            this.btnSettingCancel.UseVisualStyleBackColor = true;
            this.btnSettingCancel.Click += new System.EventHandler(this.btnSettingCancel_Click);
            // 
            // lblAttention
            // 
            resources.ApplyResources(this.lblAttention, "lblAttention");
            this.lblAttention.Name = "lblAttention";
            // 
            // frmSettingDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblAttention);
            this.Controls.Add(this.btnSettingCancel);
            this.Controls.Add(this.btnSettingOK);
            this.Controls.Add(this.tabSetting);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSettingDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmSettingDialog_Load);
            this.tabSetting.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            this.tabGeneral.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tab6809.ResumeLayout(false);
            this.tab6809.PerformLayout();
            this.grpError09.ResumeLayout(false);
            this.grpExtension.ResumeLayout(false);
            this.grpExtension.PerformLayout();
            this.tab80.ResumeLayout(false);
            this.tab80.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numLinkAddr)).EndInit();
            this.grpError80.ResumeLayout(false);
            this.tabEditor.ResumeLayout(false);
            this.tabEditor.PerformLayout();
            this.grpCharCode.ResumeLayout(false);
            this.grpCharCode.PerformLayout();
            this.grpColor.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picColor)).EndInit();
            this.grpTab.ResumeLayout(false);
            this.grpTab.PerformLayout();
            this.tabAsmList.ResumeLayout(false);
            this.grpLayout.ResumeLayout(false);
            this.grpLayout.PerformLayout();
            this.grpAsmList.ResumeLayout(false);
            this.grpAsmList.PerformLayout();
            this.tabFont.ResumeLayout(false);
            this.tabEvent.ResumeLayout(false);
            this.grpAssignScript.ResumeLayout(false);
            this.grpAssignScript.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private IContainer components;
        private TabControl tabSetting;
        private TabPage tabFont;
        private Button btnAsmListFont;
        private Button btnMainFont;
        private TabPage tabAsmList;
        private Button btnListFont;
        private Button btnDumpListFont;
        private CheckBox ckbAutoAsmList;
        private GroupBox grpAsmList;
        private CheckBox ckbWarning;
        private CheckBox ckbError;
        private CheckBox ckbAsmList;
        private Button btnSettingOK;
        private Button btnSettingCancel;
        private Label lblAttention;
        private CheckBox ckbMessage;
        private TabPage tabGeneral;
        private Button btnSourcePath;
        private TextBox txtSourcePath;
        private TextBox txtExtension;
        private Label lblExtension;
        private Label lblSourcePath;
        private TextBox txtBinaryExtension;
        private Label lblBinaryExtension;
        private Button btnCalcFont;
        private TabPage tabEvent;
        private Label lblMaxCnt;
        /// <summary>
        /// Holds the pass limit as free text; btnSettingOK_Click stores it only if it parses as an
        /// int.
        /// </summary>
        private TextBox txtMaxCnt;
        private GroupBox grpLayout;
        private Label lblOperandWidth;
        private Label lblOpcodeWidth;
        private Label lblLabelWidth;
        private TextBox txtOperandWidth;
        private TextBox txtOpcodeWidth;
        private TextBox txtLabelWidth;
        private CheckBox ckbMacro;
        private TabPage tab6809;
        private CheckBox ckbOverlapORG09;
        private GroupBox grpExtension;
        private Button btnLinkFont;
        private CheckBox ckbShowTree;
        private CheckBox ckbAutoSave;
        private Label lblMode;
        private ComboBox cmbMode;
        private CheckBox ckbOptimize09;
        private CheckBox ckbIsCase09;
        private TabPage tabEditor;
        private GroupBox grpColor;
        private ComboBox cmbColor;
        /// <summary>
        /// Its eight resource items name the syntax elements in the same order as the colors array
        /// slots.
        /// </summary>
        private ComboBox cmbType;
        private PictureBox picColor;
        private CheckBox ckbTabSpace;
        private CheckBox ckbIndent;
        private GroupBox grpTab;
        private Label lblTab3;
        private TextBox txtTab3;
        private Label lblTab2;
        private TextBox txtTab2;
        private Label lblTab1;
        private TextBox txtTab1;
        private ComboBox cmbSymbol;
        private Label lblSymbol;
        private CheckBox ckbRemoveUnused;
        private CheckBox ckbAutoErrList;
        private Button btnEventFont;
        private GroupBox grpCharCode;
        private Label lblEOFChar;
        private TextBox txtEOFChar;
        private Label lblNLChar;
        private TextBox txtNLChar;
        private Label lblWSpcChar;
        private TextBox txtWSpcChar;
        private Label lblTabChar;
        private TextBox txtTabChar;
        private CheckBox ckbSepOP09;
        private Label lblEncode;
        private ComboBox cmbEncode;
        private CheckBox ckbUnmatchRegs09;
        private TabPage tab80;
        private GroupBox grpError80;
        /// <summary>
        /// Shows and edits the link start address in hexadecimal, with a maximum of 65535; OK
        /// stores its Value as an int.
        /// </summary>
        private NumericUpDown numLinkAddr;
        private Label lblLinkAddr;
        private CheckBox ckbUndefined80;
        private CheckBox ckbIsCase80;
        private CheckBox ckbOverlapORG80;
        private CheckBox ckbMultLabel80;
        private GroupBox groupBox1;
        private CheckBox ckbShowTabName;
        private GroupBox grpError09;
        private CheckBox ckbIs6309;
        private CheckBox ckbUndefined09;
        private CheckBox ckbAutoComplete;
        /// <summary>
        /// Enabled only while ckbAutoComplete is checked; together they encode the -1/0/1
        /// AutoComplete value.
        /// </summary>
        private CheckBox ckbToUpper;
        private Label lblBackup;
        private Button btnBackup;
        private TextBox txtBackup;
        private Button btnEditScript;
        private GroupBox grpAssignScript;
        private Label lblEvent5;
        private Button btnEvent5;
        private TextBox txtEvent5;
        private Label lblEvent4;
        private Button btnEvent4;
        private TextBox txtEvent4;
        private Label lblEvent3;
        private Button btnEvent3;
        private TextBox txtEvent3;
        private Label lblEvent2;
        private Button btnEvent2;
        private TextBox txtEvent2;
        private Label lblEvent1;
        private Button btnEvent1;
        private TextBox txtEvent1;
        private Label lblAsm80R;
        private Button btnAsm80R;
        private TextBox txtAsm80R;
        private Label lblAsm80A;
        private Button btnAsm80A;
        private TextBox txtAsm80A;
        private Label lblAsmOs9;
        private Button btnAsmOs9;
        private TextBox txtAsmOs9;
        private Label lblAsm09;
        private Button btnAsm09;
        private TextBox txtAsm09;
        private Label lblEventTool;
        private Label lblAfterAsm;
    }
}
