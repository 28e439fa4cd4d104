/*
 * Modal progress dialog that assembles one editor tab on a background task as soon as it loads. On
 * load it installs a new CancellationTokenSource on the main form, then runs the assembler's
 * Execute over the tab's text and lines off the UI thread. Results come back to the UI thread
 * through Control.Invoke. Success stores the return code in RCode and closes with OK, while an
 * exception is shown in a message box; the Cancel button requests cancellation and closes at once.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using AsmLibrary;

namespace Asm09win
{
    public partial class frmAsmDialog : Form
    {
        frmMain main;
        private int tab;

        public int RCode { get; private set; }
        public frmAsmDialog(frmMain main, int tab)
        {
            InitializeComponent();
            this.main = main;
            this.tab = tab;
        }

        private void frmAsmDialog_Load(object sender, EventArgs e)
        {
            // The token passed to StartNew only stops the task if cancellation comes before it
            // starts. Execute is not given the token, so a running assembly is checked only after
            // it returns.
            main.Cancel = new CancellationTokenSource();
            main.CancelToken = main.Cancel.Token;
            Task.Factory.StartNew(() => { Assemble(this, FinishProcess, ShowException); }, main.CancelToken);
        }
        private void btnCancel_Click(object sender, EventArgs e)
        {
            main.Cancel.Cancel();
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void FinishProcess(int rc)
        {
            RCode = rc;
            DialogResult = DialogResult.OK;
            Close();
        }
        private void ShowException(Exception ex)
        {
            MessageBox.Show(this, ex.Message, "PROGRAM ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            Close();
        }
        /// <summary>
        /// アセンブリ実行（別スレッド）
        /// </summary>
        /// <param name="control">フォームコントロール</param>
        /// <param name="callback">成功時のコールバック</param>
        /// <param name="exception">例外時のコールバック</param>
        private void Assemble(Control control, Action<int> callback, Action<Exception> exception)
        {
            try
            {
                // 情報をステータスバーに
                main.SendMessage(string.Format(Asm09msg.StartAsm, main.Tabs[tab].Text));

                // アセンブリ実行
                int rc = main.Asm.Execute(main.Tabs[tab].Text, main.Tabs[tab].Edit.Lines);

                // If Cancel was pressed while Execute ran, the dialog has already closed, so the
                // result is dropped and only a status message is sent.
                if (main.Cancel.IsCancellationRequested)
                {
                    // 情報をステータスバーに
                    main.SendMessage(Asm09msg.CancelAsm);
                    return;
                }

                // Invoke runs the callback on the dialog's UI thread, which Close and the
                // DialogResult setter need.
                control.Invoke(callback, rc);

            }
            //taskが値を返さない場合、以下のように投げます
            catch (Exception e)
            {
                control.Invoke(exception, e);
            }
        }
    }
}
