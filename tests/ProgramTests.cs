/*
 * Checks the program's offline behaviour, each case from a real start through ProgramDriver:
 * settings read and written, screen layout, counters, the settings, journal, registration, send,
 * update and help flows, and exit. Settings builds the settings.xml text that these tests and
 * NetworkTests start from. MarkStatusIcons and RowIcons let tests read a journal row's status by
 * colour, and tests call MarkStatusIcons before opening the journal. RuntimeRulesTests calls the
 * runtime helpers directly, without starting the program.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dbasic.EnhancedControls;
using Xunit;

/// <summary>
/// What the program does offline, each from its real start.
/// </summary>
public class ProgramTests
{
    /// <summary>
    /// Builds settings.xml text with each argument inserted verbatim, with no escaping. By default
    /// the ID and password are empty, credits are 0, the version is 1.0 and the proxy is off.
    /// proxy_login and proxy_password are always empty elements.
    /// </summary>
    public static string Settings(string id = "", string password = "", string credits = "0", string version = "1.0", string useProxy = "false", string host = "", string port = "")
    {
        return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<settings version=\"" + version + "\">\n  <id>" + id + "</id>\n  <password>" + password
            + "</password>\n  <credits>" + credits + "</credits>\n  <use_proxy>" + useProxy + "</use_proxy>\n  <proxy_host>" + host
            + "</proxy_host>\n  <proxy_port>" + port + "</proxy_port>\n  <proxy_login />\n  <proxy_password />\n</settings>";
    }

    [Fact]
    public void FirstStartWritesDefaultsThatTheNextStartReadsBack()
    {
        using (ProgramDriver p = new ProgramDriver())
        {
            // With no settings file, the first start shows the read error once and then uses
            // defaults.
            Assert.Contains("Ошибка при чтении файла настроек", p.TakeDialogs().Single());
            CEnhancedForm form = p.Control<CEnhancedForm>("__main_formsend");
            // The main form takes the full size of the primary screen.
            Assert.Equal(Screen.PrimaryScreen.Bounds.Size, form.Size);
            Assert.Equal(new[] { "Меню", "Отправить" }, form.Menu.MenuItems.Cast<MenuItem>().Select(m => m.Text));
            Assert.True(p.Control<Control>("__main_txtmessage").Visible);
            Assert.Equal(Screen.PrimaryScreen.Bounds.Height - 52 - 98, p.Control<Control>("__main_txtmessage").Height);
        }
        // Disposing the first run leaves a default settings.xml with zero credits.
        Assert.Contains("<credits>0</credits>", ProgramDriver.Read("settings.xml"));
        ProgramDriver.Write("settings.xml", Settings("12345", "secret", "42"));
        using (ProgramDriver p = new ProgramDriver(Settings("12345", "secret", "42")))
        {
            // A valid file of the current version gives no dialog, and its values reach the
            // counter and the core ID field.
            Assert.Empty(p.TakeDialogs());
            Assert.Equal("42", p.Control<Control>("__main_lblcreditscounter").Text);
            Assert.Equal("12345", p.Field("var__core_id"));
        }
    }

    [Theory]
    [InlineData("0.9", "не предназначен для текущей версии")]
    [InlineData(null, "Ошибка при чтении файла настроек")]
    public void SettingsOfAnotherVersionOrBrokenGiveTheirMessageAndDefaults(string version, string message)
    {
        // A null version stands for a broken file: the settings element is never closed, so
        // reading it fails. Otherwise a well-formed file is written with version 0.9.
        string settings = version == null ? "<settings version=\"1.0\"><id>1</id>" : Settings("777", "pw", "5", version);
        using (ProgramDriver p = new ProgramDriver(settings))
            Assert.Contains(message, p.TakeDialogs().First());
        // In both cases the program rewrites settings.xml with version 1.0 and an empty ID, so
        // neither the old ID nor the old credits survive.
        Assert.Contains("version=\"1.0\"", ProgramDriver.Read("settings.xml"));
        Assert.Contains("<id />", ProgramDriver.Read("settings.xml"));
    }

    [Fact]
    public void VgaScreenDoublesTheControlsAndTakesTheVgaImages()
    {
        using (ProgramDriver p = new ProgramDriver(Settings()))
        {
            int left = p.Ui(() => p.Control<Control>("__main_txtfromphone").Left);
            // Both private subs are invoked by reflection on the UI thread, first the switch to
            // VGA and then the resize.
            p.Sub("__screen_changetovga");
            p.Sub("__screen_resize");
            Assert.Equal(2 * left, p.Ui(() => p.Control<Control>("__main_txtfromphone").Left));
            Assert.Equal("2", p.Field("var__main_vga"));
            // The mail image must be the very bitmap at index 1 of the image list, not a copy.
            Assert.Same(p.Control<System.Collections.ArrayList>("__main_imagelist")[1], p.Control<CEnhancedImage>("__main_imgmail").MyBitmap);
        }
    }

    [Fact]
    public void TypingUpdatesTheCounters()
    {
        using (ProgramDriver p = new ProgramDriver(Settings()))
        {
            Control text = p.Control<Control>("__main_txtmessage");
            p.Ui(() => text.Text = new string('a', 161));
            // 161 Latin characters go past one part, so the counter shows 2 parts out of a
            // 320-character limit.
            Assert.Equal("161/320", p.Control<Control>("__main_lblwordscounter").Text);
            Assert.Equal("2/9", p.Control<Control>("__main_lblmessagescounter").Text);
            p.Ui(() => text.Text = new string('ж', 70));
            // 70 Cyrillic characters exactly fill one part, whose limit is 70.
            Assert.Equal("70/70", p.Control<Control>("__main_lblwordscounter").Text);
            Assert.Equal("1/9", p.Control<Control>("__main_lblmessagescounter").Text);
            Assert.Equal(629, ((TextBox)text).MaxLength);
        }
    }

    [Fact]
    public void SettingsTabsProxySwitchSaveAndCancel()
    {
        using (ProgramDriver p = new ProgramDriver(Settings("1", "pw")))
        {
            p.Click("__main_mnsettings");
            Form form = p.Control<Form>("__settings_formsettings");
            Assert.True(p.Ui(() => form.Visible));
            System.Windows.Forms.TabControl tabs = form.Controls.OfType<System.Windows.Forms.TabControl>().Last();
            Assert.Equal(new[] { "Авторизация", "Соединение", "О программе" }, tabs.TabPages.Cast<TabPage>().Select(t => t.Text));
            Assert.NotEqual('\0', p.Control<TextBox>("__settings_txtpass").PasswordChar);
            Assert.False(p.Control<Control>("__settings_txtproxyhost").Enabled);
            // CheckBox has no public PerformClick, so the protected OnClick is called by
            // reflection, as a user's tap would be. This enables the proxy host box.
            p.Ui(() => typeof(CheckBox).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(p.Control<CheckBox>("__settings_chkuseproxy"), new object[] { EventArgs.Empty }));
            Assert.True(p.Control<Control>("__settings_txtproxyhost").Enabled);
            p.Ui(() => p.Control<Control>("__settings_txtid").Text = "999");
            // Cancel hides the form and leaves settings.xml unchanged, so the typed 999 is not
            // saved.
            p.Click("__settings_mncancel");
            Assert.False(p.Ui(() => form.Visible));
            Assert.Contains("<id>1</id>", ProgramDriver.Read("settings.xml"));
            p.Click("__main_mnsettings");
            p.Ui(() => p.Control<Control>("__settings_txtid").Text = "999");
            p.Click("__settings_mnsave");
            Assert.False(p.Ui(() => form.Visible));
            Assert.Contains("<id>999</id>", ProgramDriver.Read("settings.xml"));
            // The proxy switch turned on during the first, cancelled visit is saved together with
            // the new ID.
            Assert.Contains("<use_proxy>true</use_proxy>", ProgramDriver.Read("settings.xml"));
        }
    }

    /// <summary>
    /// Three records with smsid 11, 12 and 13 and statuses 402, 404 and 403. The journal test
    /// expects these to show as sent, failed and processing.
    /// </summary>
    public const string Journal = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n"
        + "<sms>\r\n<To>79001112233</To>\r\n<from>me</from>\r\n<message>first</message>\r\n<Date>01.02.2026 10:00:00</Date>\r\n<smsid>11</smsid>\r\n<status>402</status>\r\n</sms>\r\n"
        + "<sms>\r\n<To>79004445566</To>\r\n<from>me</from>\r\n<message>second</message>\r\n<Date>02.02.2026 10:00:00</Date>\r\n<smsid>12</smsid>\r\n<status>404</status>\r\n</sms>\r\n"
        + "<sms>\r\n<To>79007778899</To>\r\n<from>me</from>\r\n<message>third</message>\r\n<Date>03.02.2026 10:00:00</Date>\r\n<smsid>13</smsid>\r\n<status>403</status>\r\n</sms>\r\n";

    /// <summary>
    /// Parallel to IconColors: status image i is painted IconColors[i] and read back as
    /// IconNames[i].
    /// </summary>
    static readonly string[] IconNames = { "processing", "sent", "failed" };
    static readonly System.Drawing.Color[] IconColors = { System.Drawing.Color.Blue, System.Drawing.Color.Lime, System.Drawing.Color.Red };

    /// <summary>
    /// Gives the three status icons, blank in the build, a colour each, so that rows tell them apart.
    /// </summary>
    internal static void MarkStatusIcons(ProgramDriver p)
    {
        // The three status images in statuslist start out blank. Clearing each one to its own
        // colour makes the rows distinguishable. Painting runs on the UI thread, which owns the
        // images.
        p.Ui(() =>
        {
            for (int i = 0; i < 3; i++)
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage((System.Drawing.Image)p.Control<System.Collections.ArrayList>("__journal_statuslist")[i]))
                    g.Clear(IconColors[i]);
        });
    }

    public static string[] RowIcons(ProgramDriver p, ListView list)
    {
        return p.Ui(() => list.Items.Cast<ListViewItem>().Select(item =>
        {
            // Samples pixel (8, 8) of each row's small image.
            System.Drawing.Color c = ((System.Drawing.Bitmap)list.SmallImageList.Images[item.ImageIndex]).GetPixel(8, 8);
            // Colours are compared by ToArgb because Color equality also compares the name, and a
            // colour read back from a bitmap is not a named colour. A colour outside the three
            // makes FindIndex return -1, and the lookup then throws.
            return IconNames[Array.FindIndex(IconColors, k => k.ToArgb() == c.ToArgb())];
        }).ToArray());
    }

    public static ListView JournalList(ProgramDriver p)
    {
        // The journal form's last ListView is taken as the record list.
        return p.Control<Form>("__journal_formjournal").Controls.OfType<ListView>().Last();
    }

    [Fact]
    public void JournalListsRecordsWithStatusIconsAndClears()
    {
        using (ProgramDriver p = new ProgramDriver(Settings(), Journal))
        {
            MarkStatusIcons(p);
            p.Click("__main_mnjournal");
            ListView list = JournalList(p);
            Assert.Equal(new[] { "79001112233", "79004445566", "79007778899" }, p.Ui(() => list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray()));
            // Sub-item 2 of a row holds the message text.
            Assert.Equal("third", p.Ui(() => list.Items[2].SubItems[2].Text));
            Assert.Equal(new[] { "sent", "failed", "processing" }, RowIcons(p, list));
            p.Click("__journal_mnclear");
            Assert.Equal(0, p.Ui(() => list.Items.Count));
            // Clearing empties the list and also removes every record from journal.xml.
            Assert.DoesNotContain("<sms>", ProgramDriver.Read("journal.xml"));
            p.Click("__journal_mnclose");
            Assert.False(p.Ui(() => p.Control<Form>("__journal_formjournal").Visible));
        }
    }

    [Fact]
    public void RegistrationChecksItsFieldsBeforeSending()
    {
        using (ProgramDriver p = new ProgramDriver(Settings()))
        {
            p.Click("__main_mnregister");
            Assert.True(p.Ui(() => p.Control<Form>("__registration_formregister").Visible));
            p.Click("__registration_mnregister");
            // With empty fields, only the fill-all-fields message appears.
            Assert.Equal(new[] { "Проверьте данные!|Заполните все поля." }, p.TakeDialogs());
            p.Ui(() => { p.Control<Control>("__registration_txtemail").Text = "not an email"; p.Control<Control>("__registration_txtpass").Text = "ab"; });
            p.Click("__registration_mnregister");
            // Both field errors come in one dialog, joined by CR LF.
            Assert.Equal(new[] { "Проверьте данные!|Недопустимый Email.\r\nНедопустимый пароль." }, p.TakeDialogs());
            p.Click("__registration_mncancel");
            Assert.False(p.Ui(() => p.Control<Form>("__registration_formregister").Visible));
        }
    }

    [Fact]
    public void SendChecksItsFieldsThenAsksForTheIdAndPassword()
    {
        using (ProgramDriver p = new ProgramDriver(Settings()))
        {
            p.Click("__main_mnsend");
            Assert.Equal(new[] { "Проверьте данные!|Заполните все поля." }, p.TakeDialogs());
            p.Ui(() => { p.Control<Control>("__main_txttophone").Text = "12ab"; p.Control<Control>("__main_txtfromphone").Text = "Me!"; p.Control<Control>("__main_txtmessage").Text = "hi"; });
            p.Click("__main_mnsend");
            // Letters in To and the "!" in From are both rejected, each on its own line.
            Assert.Equal(new[] { "Проверьте данные!|\"Кому\": недопустимые символы.\r\n\"От кого\": недопустимые символы.\r\n" }, p.TakeDialogs());
            // MaxLength is raised to 20 so the 16-digit number goes into the box whole, which lets
            // the program's 15-digit check be reached.
            p.Ui(() => { ((TextBox)p.Control<Control>("__main_txttophone")).MaxLength = 20; p.Control<Control>("__main_txttophone").Text = "1234567890123456"; p.Control<Control>("__main_txtfromphone").Text = "me"; });
            p.Click("__main_mnsend");
            Assert.Equal(new[] { "Проверьте данные!|\"Кому\": максимум 15 цифр.\r\n" }, p.TakeDialogs());
            p.Ui(() => p.Control<Control>("__main_txttophone").Text = "79001234567");
            p.Click("__main_mnsend");
            // Valid fields with no ID in the settings end in the request for ID and password,
            // under an empty caption.
            Assert.Equal(new[] { "|Укажите в настройках ваш ID и пароль." }, p.TakeDialogs());
        }
    }

    [Fact]
    public void UpdateShowsTheVersionAndAProgressBar()
    {
        using (ProgramDriver p = new ProgramDriver(Settings()))
        {
            p.Click("__main_mnupdate");
            Form form = p.Control<Form>("__update_formupdate");
            Assert.True(p.Ui(() => form.Visible));
            Assert.Equal("Ваша версия: 1.0", p.Control<Control>("__update_lblversion").Text);
            // The update form holds exactly one ProgressBar.
            Assert.Single(form.Controls.OfType<System.Windows.Forms.ProgressBar>());
            p.Click("__update_mncancel");
            Assert.False(p.Ui(() => form.Visible));
        }
    }

    [Fact]
    public void HelpGoesToTheShellOrSaysItIsMissing()
    {
        using (ProgramDriver p = new ProgramDriver(Settings()))
        {
            p.Click("__main_mnhelp");
            // The first click hands help/help.html to the fake shell, which appends the path to
            // ShellLog.
            p.WaitFor(() => File.Exists(ProgramDriver.ShellLog));
            Assert.EndsWith("help/help.html", File.ReadAllText(ProgramDriver.ShellLog).Trim());
            string help = Path.Combine(ProgramDriver.Dir, "help", "help.html");
            // The help file is moved away to get the not-found message. The finally block puts it
            // back so that later tests find it.
            File.Move(help, help + ".away");
            try
            {
                p.Click("__main_mnhelp");
                Assert.Contains("Файл справки не найден", p.TakeDialogs().Single());
            }
            finally
            {
                File.Move(help + ".away", help);
            }
        }
    }

    [Fact]
    public void ExitAsksFirstWhenAMessageIsTyped()
    {
        using (ProgramDriver p = new ProgramDriver(Settings()))
        {
            p.Ui(() => p.Control<Control>("__main_txtmessage").Text = "draft");
            // The confirm box runs inside the Click call. ProgramDriver's watcher timer keeps
            // ticking in its message loop and answers it with Answer, so the dialog is already
            // recorded when Click returns.
            p.Answer = "No";
            p.Click("__main_mnexit");
            Assert.Contains("Действительно выйти?", p.TakeDialogs().Single());
            Assert.True(p.Running);
            p.Answer = "Yes";
            p.Ui(() => p.Control<MenuItem>("__main_mnexit").PerformClick());
            // Answering Yes lets the program end. Running turns false once its start call returns.
            p.WaitFor(() => !p.Running);
        }
    }
}

public class RuntimeRulesTests
{
    [Fact]
    public void ControlNamesSubstringsAndNumbers()
    {
        // A qualified name keeps its own module part, so "Main.FormSend" becomes __main_formsend
        // even though the module given is "status".
        Assert.Equal("__main_formsend", "_" + Dbasic.Other.FixRuntimeControlName("Main.FormSend", "status").ToLower());
        // An unqualified name takes the given module: StatusTimer in "status" becomes
        // __status_statustimer.
        Assert.Equal("__status_statustimer", "_" + Dbasic.Other.FixRuntimeControlName("StatusTimer", "status").ToLower());
        Dbasic.Other other = new Dbasic.Other(null);
        // A length that runs past the end is cut short: start 0 with length 6 on "0" gives "0".
        Assert.Equal("0", other.SubString("0", 0, 6));
        // A start equal to the string's length gives an empty string.
        Assert.Equal("", other.SubString("abc", 3, 2));
        Assert.Equal("bc", other.SubString("abc", 1, 2));
        // IsNumber gives the strings "true" and "false" rather than a bool.
        Assert.Equal("true", other.IsNumber("79001234567"));
        Assert.Equal("false", other.IsNumber("12ab"));
    }
}
