/*
 * Checks MainForm's start-up values, Settings dialog, About box, key pages, volume and mute, and
 * settings write-back against AppConfig.xml beside the assembly. Dialogs and message boxes are
 * driven through Ui.Modal, one step per modal form as it becomes topmost.
 * ExitWritesTheSettingsBack changes the file and the static Settings values, so it restores both
 * in finally.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Win500Client;
using Xunit;

public class MainFormTests
{
    /// <summary>
    /// CodeBase is a URI; LocalPath turns it into a file path whose directory holds the config.
    /// </summary>
    static readonly string ConfigPath = Path.Combine (
        Path.GetDirectoryName (new Uri (typeof (MainForm).Assembly.CodeBase).LocalPath), "AppConfig.xml");

    static string Saved (string key)
    {
        XmlDocument doc = new XmlDocument ();
        doc.Load (ConfigPath);
        // Finds the first add element with that key and returns its value attribute; the key is
        // placed into the XPath unquoted, and a key with no entry throws.
        return doc.SelectSingleNode ("//add[@key='" + key + "']").Attributes["value"].Value;
    }

    /// <summary>
    /// For "123456", 0x123456 splits into red 0x12, green 0x34 and blue 0x56.
    /// </summary>
    static Color Hex (string text)
    {
        int rgb = Convert.ToInt32 (text, 16);
        return Color.FromArgb (rgb >> 16, rgb >> 8 & 0xFF, rgb & 0xFF);
    }

    [Fact]
    public void StartShowsTheSavedColoursAndVolume ()
    {
        using (MainForm form = Ui.Start ())
        {
            Assert.Equal (Hex (Saved ("BackgroundColor")), form.BackColor);
            // Every Button directly in the form's Controls.
            foreach (Button b in form.Controls.OfType<Button> ())
            {
                Assert.Equal (Hex (Saved ("ButtonBackColor")), b.BackColor);
                Assert.Equal (Hex (Saved ("ButtonForeColor")), b.ForeColor);
            }
            Assert.Equal (int.Parse (Saved ("Volume")), Ui.Get<ProgressBar> (form, "progressBar_VolVal").Value);
        }
    }

    [Fact]
    public void SettingsOkChecksThePortAndAppliesCancelChangesNothing ()
    {
        using (MainForm form = Ui.Start ())
        {
            // The starting port, compared again after the rejected OK and after the Cancel.
            int port = Ui.Get<int> (form, "ServerPort");
            string warning = null;
            bool stayedOpen = false;
            int selected = 0;
            Ui.Modal (() => Ui.Click (form, "menuItem_Settings"),
                dlg => {
                    Ui.Get<TextBox> (dlg, "_ServerPort").Text = "65536";
                    Ui.Get<TextBox> (dlg, "_ButtonBackColor").Text = "123456";
                    // Posting the click lets this tick return before the message box opens, so the
                    // next tick finds the box as the topmost form.
                    dlg.BeginInvoke ((Action) (() => Ui.Click (dlg, "menuItem_OK")));
                },
                box => warning = Ui.CloseMessageBox (box),
                dlg => {
                    stayedOpen = dlg.Visible;
                    // The whole rejected entry "65536" is selected, which is 5 characters.
                    selected = Ui.Get<TextBox> (dlg, "_ServerPort").SelectionLength;
                    dlg.Close ();
                });
            Assert.Contains ("between 1 and 65535", warning);
            Assert.True (stayedOpen);
            Assert.Equal (5, selected);
            Assert.Equal (port, Ui.Get<int> (form, "ServerPort"));

            Ui.Modal (() => Ui.Click (form, "menuItem_Settings"),
                dlg => {
                    Ui.Get<TextBox> (dlg, "_ServerPort").Text = "1234";
                    // Cancel must leave ServerPort as it was, even after the text was edited.
                    Ui.Click (dlg, "menuItem_Cancel");
                });
            Assert.Equal (port, Ui.Get<int> (form, "ServerPort"));

            Ui.Modal (() => Ui.Click (form, "menuItem_Settings"),
                dlg => {
                    Ui.Get<TextBox> (dlg, "_ServerAddr").Text = "scanner.invalid";
                    Ui.Get<TextBox> (dlg, "_ServerPort").Text = "65535";
                    Ui.Get<TextBox> (dlg, "_ButtonBackColor").Text = "123456";
                    Ui.Click (dlg, "menuItem_OK");
                });
            Assert.Equal ("scanner.invalid", Ui.Get<string> (form, "ServerAddr"));
            Assert.Equal (65535, Ui.Get<int> (form, "ServerPort"));
            // The colour text "123456" is applied as RGB 0x12, 0x34, 0x56.
            Assert.Equal (Color.FromArgb (0x12, 0x34, 0x56), Ui.Get<Button> (form, "button_F1").BackColor);
        }
    }

    [Fact]
    public void AboutShowsTheIconPicture ()
    {
        using (MainForm form = Ui.Start ())
        {
            Image icon = null;
            Ui.Modal (() => Ui.Click (form, "menuItem_About"),
                box => { icon = Ui.Get<PictureBox> (box, "pictureBox_Icon").Image; box.Close (); });
            Assert.Equal (new Size (64, 64), icon.Size);
        }
    }

    [Fact]
    public void KeysMenuCyclesDigitsVolumeArrows ()
    {
        using (MainForm form = Ui.Start ())
        {
            MenuItem keys = Ui.Get<MenuItem> (form, "menuItem_Keys");
            Func<string, bool> shown = name => Ui.Get<Control> (form, name).Visible;
            // After each click the item's text names the page that comes next.
            string[] next = { "Volume", "Arrows", "Digits" };
            for (int page = 0; page < 3; page++)
            {
                Ui.Click (form, "menuItem_Keys");
                Assert.Equal (next[page], keys.Text);
                // Only one group of keys is visible at a time: digits, then volume, then arrows.
                Assert.Equal (page == 0, shown ("button_5") && shown ("button_ENT"));
                Assert.Equal (page == 1, shown ("button_MUTE") && shown ("progressBar_VolVal"));
                Assert.Equal (page == 2, shown ("button_SEL") && shown ("button_UP"));
            }
        }
    }

    [Fact]
    public void VolumeStaysWithin0To31AndMuteToggles ()
    {
        using (MainForm form = Ui.Start ())
        {
            ProgressBar bar = Ui.Get<ProgressBar> (form, "progressBar_VolVal");
            // Two clicks show the volume page; Button.PerformClick does nothing on a control that
            // cannot be selected, and a hidden control cannot be.
            Ui.Click (form, "menuItem_Keys");
            Ui.Click (form, "menuItem_Keys");
            // 40 clicks go past both ends, so 31 and 0 show the clamp.
            for (int i = 0; i < 40; i++)
                Ui.Click (form, "button_VolUp");
            Assert.Equal (31, bar.Value);
            for (int i = 0; i < 40; i++)
                Ui.Click (form, "button_VolDn");
            Assert.Equal (0, Ui.Get<int> (form, "Volume"));
            Assert.Equal (0, bar.Value);

            Button mute = Ui.Get<Button> (form, "button_MUTE");
            Ui.Click (form, "button_MUTE");
            Assert.Equal (Color.Red, mute.BackColor);
            Assert.Equal (Color.White, mute.ForeColor);
            Ui.Click (form, "button_MUTE");
            // Unmuting puts back the normal button colour, the same one F1 has.
            Assert.Equal (Ui.Get<Button> (form, "button_F1").BackColor, mute.BackColor);
        }
    }

    [Fact]
    public void ExitWritesTheSettingsBack ()
    {
        // The raw file text is kept so finally can put it back byte for byte.
        string saved = File.ReadAllText (ConfigPath);
        int volume = int.Parse (Saved ("Volume"));
        try
        {
            using (MainForm form = Ui.Start ())
            {
                Ui.Click (form, "menuItem_Keys");
                Ui.Click (form, "menuItem_Keys");
                // One step down; Math.Max in the assertion covers a saved volume that was already
                // 0.
                Ui.Click (form, "button_VolDn");
                Ui.Modal (() => Ui.Click (form, "menuItem_Settings"),
                    dlg => {
                        // The ampersand checks that the value survives escaping when it is written
                        // as XML.
                        Ui.Get<TextBox> (dlg, "_ServerAddr").Text = "scan&ner";
                        Ui.Get<TextBox> (dlg, "_ServerPort").Text = "4321";
                        Ui.Click (dlg, "menuItem_OK");
                    });
                Ui.Click (form, "menuItem_Exit");
            }
            Assert.Equal ("scan&ner", Saved ("ServerAddr"));
            Assert.Equal ("4321", Saved ("ServerPort"));
            Assert.Equal (Math.Max (0, volume - 1).ToString (), Saved ("Volume"));
        }
        finally
        {
            // The static Settings values are set again along with the file, so later tests start
            // from the saved values.
            File.WriteAllText (ConfigPath, saved);
            Settings.ServerAddr = Saved ("ServerAddr");
            Settings.ServerPort = Saved ("ServerPort");
            Settings.Volume = volume;
        }
    }
}
