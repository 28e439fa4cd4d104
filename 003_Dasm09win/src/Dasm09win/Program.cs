using System;
using System.IO;
using System.Windows.Forms;

namespace Dasm09win
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        private static void Main()
        {
            var args = Environment.GetCommandLineArgs();
            // The switch is matched without regard to case, and only as the first argument.
            if (args.Length > 1 && args[1].ToLower().Equals("/clean"))
            {
                // Wipes the whole per-user settings folder, where user.config is kept, and shows a
                // notice; the disassembler does not start in this mode.
                var localdir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Dasm09win");
                if (Directory.Exists(localdir))
                    Directory.Delete(localdir, true);

                MessageBox.Show(DasmMsg.RemoveSettings, "Dasm09win", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }
            else
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new frmMain());
            }
        }
    }
}
