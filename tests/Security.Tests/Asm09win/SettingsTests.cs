using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Asm09win;
using Xunit;

// The forms share Settings.Default and libgdiplus/pango, which are not thread-safe: the test
// classes that open forms must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    public class SettingsTests : IDisposable
    {
        // Settings is internal to the program, so it is reached through its base class.
        static readonly ApplicationSettingsBase S = (ApplicationSettingsBase)typeof(frmMain).Assembly
            .GetType("Asm09win.Properties.Settings").GetProperty("Default").GetValue(null);

        readonly frmMain main;
        readonly string file = Path.GetTempFileName();

        // Defaults in memory; Reset() under Mono keeps what an earlier run saved.
        static void Defaults()
        {
            foreach (SettingsProperty p in S.Properties) S[p.Name] = new SettingsPropertyValue(p).PropertyValue;
        }

        public SettingsTests()
        {
            Defaults();
            // As the program does: the main form is shown first, its Load creates the tabs.
            main = new frmMain();
            main.Show();
        }

        public void Dispose()
        {
            main.Dispose();
            Defaults();
            S.Save();
            File.Delete(file);
        }

        static T Ctl<T>(Form f, string name) =>
            (T)f.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);

        T Open<T>(T f) where T : Form
        {
            f.Show();
            return f;
        }

        [Fact]
        public void SettingDialogOkStoresWhatItShowsAndLoadShowsItAgain()
        {
            var dlg = Open(new frmSettingDialog(main));
            // Load shows the stored values: MaxPass 255, Encoding 932 = Shift_JIS, the glyph escaped.
            Assert.Equal("255", Ctl<TextBox>(dlg, "txtMaxCnt").Text);
            Assert.Equal("Shift_JIS", Ctl<ComboBox>(dlg, "cmbEncode").Text);
            Assert.Equal(@"\u00BB", Ctl<TextBox>(dlg, "txtTabChar").Text);

            Ctl<ComboBox>(dlg, "cmbMode").SelectedIndex = 3;
            Ctl<ComboBox>(dlg, "cmbEncode").Text = "UTF-8";
            Ctl<TextBox>(dlg, "txtMaxCnt").Text = "7";
            Ctl<TextBox>(dlg, "txtTab1").Text = "x";
            Ctl<TextBox>(dlg, "txtTabChar").Text = @"\u00B7";
            Ctl<TextBox>(dlg, "txtNLChar").Text = "#";
            Ctl<TextBox>(dlg, "txtEvent1").Text = file;
            Ctl<Button>(dlg, "btnSettingOK").PerformClick();

            Assert.Equal(3, S["AsmMode"]);
            Assert.Equal(65001, S["Encoding"]);
            Assert.Equal(7, S["MaxPass"]);
            Assert.Equal(10, S["Tab1"]);                  // not a number: kept
            Assert.Equal(@"\u00B7", S["TabChar"]);        // stored escaped ...
            Assert.Equal("\u00B7", main.Tabs.TabChar);    // ... shown as the glyph
            Assert.Equal(@"\u21B2", S["NLChar"]);         // not \uXXXX: kept
            Assert.Equal(file, S["Event1"]);

            var again = Open(new frmSettingDialog(main));
            Assert.Equal("Z80", Ctl<ComboBox>(again, "cmbMode").Text);
            Assert.Equal("UTF-8", Ctl<ComboBox>(again, "cmbEncode").Text);
            Assert.Equal("7", Ctl<TextBox>(again, "txtMaxCnt").Text);
            Assert.Equal(file, Ctl<TextBox>(again, "txtEvent1").Text);
            again.Dispose();
        }

        [Fact]
        public void SettingDialogCancelStoresNothing()
        {
            var dlg = Open(new frmSettingDialog(main));
            Ctl<TextBox>(dlg, "txtMaxCnt").Text = "7";
            Ctl<Button>(dlg, "btnSettingCancel").PerformClick();
            Assert.Equal(255, S["MaxPass"]);
        }

        [Fact]
        public void EventDialogEditsTheScriptAssignedInSettings()
        {
            File.WriteAllLines(file, new[] { "echo start" });
            S["Event1"] = file;
            var dlg = Open(new frmEventDialog());
            var script = Ctl<TextBox>(dlg, "txtScript");
            var macro = Ctl<ComboBox>(dlg, "cmbMacro");
            Assert.Equal(17, macro.Items.Count);

            Ctl<ComboBox>(dlg, "cmbScript").SelectedIndex = 4;   // Event1
            Assert.Equal(new[] { "echo start" }, script.Lines);
            script.Select(script.TextLength, 0);
            macro.SelectedIndex = 3;                             // $(SourceFilename)
            Ctl<Button>(dlg, "btnInsert").PerformClick();
            Ctl<Button>(dlg, "btnSave").PerformClick();
            Assert.Equal(new[] { "echo start$(SourceFilename)" }, File.ReadAllLines(file));

            // An event with no script assigned has nothing to save to.
            Ctl<ComboBox>(dlg, "cmbScript").SelectedIndex = 5;
            Assert.False(Ctl<Button>(dlg, "btnSave").Enabled);
            dlg.Dispose();
        }
    }
}
