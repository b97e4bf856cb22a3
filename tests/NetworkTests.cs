/*
 * Runs the program end to end against a separate gateway process. Gateway starts Gateway.exe under
 * mono on a free loopback port, collects its standard output for assertions, and builds settings
 * that point the program at it as a proxy. Most NetworkTests cases start a Gateway and then a
 * ProgramDriver with those settings, act through the program's controls, and then check the
 * recorded dialogs, the files the program wrote and the lines the gateway logged. The
 * contact-picker case needs no gateway. The last case starts a gateway and disposes it only to get
 * a port with nothing listening on it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// The gateway stand-in on a free port, offering version 1.1 and a file to download.
/// </summary>
public sealed class Gateway : IDisposable
{
    public readonly int Port;
    /// <summary>
    /// The gateway serves this file, and the update test compares the program's download with it
    /// byte for byte.
    /// </summary>
    public readonly string UpdateFile = Path.Combine(ProgramDriver.Dir, "update", "SMSPuller.cab");
    private readonly Process process;
    /// <summary>
    /// Filled on the process's output thread and read through Output, both under a lock on this
    /// builder.
    /// </summary>
    private readonly System.Text.StringBuilder output = new System.Text.StringBuilder();

    public Gateway(int credits, string version = "1.1", int delay = 0)
    {
        // Binding port 0 lets the system pick a free port. The listener is stopped at once so that
        // Gateway.exe can bind the same number.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Directory.CreateDirectory(Path.GetDirectoryName(UpdateFile));
        // Writes 5000 bytes of a repeating 0 to 255 pattern. That size is what gives the "4.88
        // кб." label in the update test (5000 / 1024 ≈ 4.88).
        File.WriteAllBytes(UpdateFile, Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray());
        // The arguments go in this order: port, starting credits, delay, offered version, file
        // path, and a what's-new text. That text contains a literal backslash-n, which the update
        // test expects to show as a CR LF line break.
        process = Process.Start(new ProcessStartInfo("mono", "Gateway.exe " + Port + " " + credits + " " + delay + " " + version + " \"" + UpdateFile + "\" \"Новое\\nбыстрее\"")
        {
            WorkingDirectory = ProgramDriver.Dir, UseShellExecute = false, RedirectStandardOutput = true
        });
        // Lines arrive on another thread, so appends and Output reads share one lock. The final
        // null Data adds an empty line.
        process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
        process.BeginOutputReadLine();
        // The constructor returns only after the gateway prints "listening", so no test connects
        // before the port is bound. Waiter fails after 30 seconds.
        new ProgramDriver.Waiter().WaitFor(() => Output.Contains("listening"));
    }

    public string Output
    {
        get { lock (output) return output.ToString(); }
    }

    /// <summary>Registers an account as the program does and gives its ID from the gateway's output.</summary>
    public string Register(string email, string password)
    {
        // Posts a Registration XML body to register.php. The email and password are inserted as
        // given, with no XML escaping.
        using (WebClient client = new WebClient())
            client.UploadString("http://127.0.0.1:" + Port + "/register.php", "<?xml version=\"1.0\"?>\r\n<Registration>\r\n<Email>" + email + "</Email>\r\n<Password>" + password + "</Password>\r\n</Registration>");
        // Regex.Escape keeps the dots in the email literal. The group captures the numeric ID that
        // the gateway logs.
        string pattern = "Registered " + System.Text.RegularExpressions.Regex.Escape(email) + ": ID (\\d+)";
        // The log line can come after UploadString returns, so this polls Output until the pattern
        // matches.
        new ProgramDriver.Waiter().WaitFor(() => System.Text.RegularExpressions.Regex.IsMatch(Output, pattern));
        return System.Text.RegularExpressions.Regex.Match(Output, pattern).Groups[1].Value;
    }

    public string Settings(string id, string password)
    {
        // Sets zero credits and version 1.0, with use_proxy true and the proxy host and port set
        // to this gateway, so the program's requests reach it.
        return ProgramTests.Settings(id, password, "0", "1.0", "true", "127.0.0.1", Port.ToString());
    }

    public void Dispose()
    {
        // Kill is followed by WaitForExit so that the process has ended before a later test starts
        // another gateway.
        process.Kill();
        process.WaitForExit();
    }
}

/// <summary>
/// What the program does through the gateway and the contact picker, each from its real start.
/// </summary>
public class NetworkTests
{
    [Fact]
    public void RegistrationGoesOutAndAKnownEmailGetsItsErrorText()
    {
        // Starts the program with an empty ID and password, since registering needs neither.
        using (Gateway gateway = new Gateway(10))
        using (ProgramDriver p = new ProgramDriver(gateway.Settings("", "")))
        {
            p.Click("__main_mnregister");
            p.Ui(() => { p.Control<Control>("__registration_txtemail").Text = "ivan@mail.ru"; p.Control<Control>("__registration_txtpass").Text = "abc123"; });
            p.Click("__registration_mnregister");
            // Click returns once the menu handler has run on the UI thread, so the status panel is
            // checked while the request is still out.
            Assert.True(p.Ui(() => p.Control<Control>("__status_statuspanel").Visible));
            p.WaitFor(() => p.Dialogs.Count > 0);
            Assert.StartsWith("Успешная регистрация|Вы были успешно зарегистрированы.", p.TakeDialogs().Single());
            p.WaitFor(() => !p.Ui(() => p.Control<Form>("__registration_formregister").Visible));
            Assert.Matches("Registered ivan@mail.ru: ID \\d{1,8}", gateway.Output);
            // The form is reopened and submitted without retyping. The fields kept from the first
            // round send the same email again, and the gateway now refuses it.
            p.Click("__main_mnregister");
            p.Click("__registration_mnregister");
            p.WaitFor(() => p.Dialogs.Count > 0);
            Assert.Equal(new[] { "Ошибка|Этот Email уже зарегистрирован." }, p.TakeDialogs());
        }
    }

    [Fact]
    public void CreditsComeIntoTheInfoStripAndAWrongPasswordGetsItsText()
    {
        using (Gateway gateway = new Gateway(25))
        {
            // The account is registered straight with the gateway before the program starts, so
            // the settings hold a valid ID and password pair.
            string id = gateway.Register("anna@mail.ru", "pass1");
            using (ProgramDriver p = new ProgramDriver(gateway.Settings(id, "pass1")))
            {
                p.Ui(() => p.Control<Button>("__main_btngetcredits").PerformClick());
                // The reply comes back asynchronously, so the counter is polled. The value 25 is
                // the gateway's starting credits.
                p.WaitFor(() => p.Ui(() => p.Control<Control>("__main_lblcreditscounter").Text) == "25");
                Assert.Contains("<credits>25</credits>", ProgramDriver.Read("settings.xml"));
                Assert.Empty(p.TakeDialogs());
            }
            // A second program run against the same gateway, this time with a wrong password.
            using (ProgramDriver p = new ProgramDriver(gateway.Settings(id, "wrong")))
            {
                p.Ui(() => p.Control<Button>("__main_btngetcredits").PerformClick());
                p.WaitFor(() => p.Dialogs.Count > 0);
                Assert.Equal(new[] { "Ошибка|Неверный ID или пароль." }, p.TakeDialogs());
            }
        }
    }

    /// <summary>
    /// Fills To, From and the message, clicks send, and waits for the first dialog. Callers read
    /// that dialog with TakeDialogs.
    /// </summary>
    static void Send(ProgramDriver p, string to, string text)
    {
        p.Ui(() => { p.Control<Control>("__main_txttophone").Text = to; p.Control<Control>("__main_txtfromphone").Text = "ivan"; p.Control<Control>("__main_txtmessage").Text = text; });
        p.Click("__main_mnsend");
        p.WaitFor(() => p.Dialogs.Count > 0);
    }

    [Fact]
    public void SendTakesTheCreditsJournalsTheSmsAndRefreshShowsItsStatus()
    {
        // Starts with three credits. The delay of 3 keeps the first SMS pending at the gateway,
        // and the test sleeps 3000 ms before it expects "sent".
        using (Gateway gateway = new Gateway(3, delay: 3))
        {
            string id = gateway.Register("petr@mail.ru", "pass2");
            // journal.xml holds only the XML declaration, so the program starts with an empty
            // journal.
            using (ProgramDriver p = new ProgramDriver(gateway.Settings(id, "pass2"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n"))
            {
                Send(p, "79001234567", "Привет, как дела?");
                // A one-part message costs one credit, so the count goes from 3 to 2.
                Assert.Equal(new[] { "Успешная отправка|Сообщение отправлено.\r\nНа вашем счете осталось 2 кредита(ов)" }, p.TakeDialogs());
                Assert.Contains("to 79001234567 (1 part(s)): Привет, как дела?", gateway.Output);
                Assert.Equal("2", p.Control<Control>("__main_lblcreditscounter").Text);
                Assert.Contains("<credits>2</credits>", ProgramDriver.Read("settings.xml"));
                // The new journal record has status 403, which the journal shows as processing.
                Assert.Matches("<To>79001234567</To>[\\s\\S]*<status>403</status>", ProgramDriver.Read("journal.xml"));

                Send(p, "123", "Second");
                Assert.Contains("осталось 1 кредита(ов)", p.TakeDialogs().Single());

                ProgramTests.MarkStatusIcons(p);
                p.Click("__main_mnjournal");
                ListView list = ProgramTests.JournalList(p);
                Assert.Equal(new[] { "processing", "processing" }, ProgramTests.RowIcons(p, list));
                // The first SMS is still pending: it is asked for once, then the next one is.
                p.Click("__journal_mnrefresh");
                p.WaitFor(() => ProgramTests.RowIcons(p, list).SequenceEqual(new[] { "processing", "failed" }));
                // The gateway logs the status query for the first SMS exactly once.
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(gateway.Output, "Status of 1001: 403"));
                // Waits out the gateway's delay so that the next refresh finds the first SMS
                // delivered.
                System.Threading.Thread.Sleep(3000);
                p.Click("__journal_mnrefresh");
                p.WaitFor(() => ProgramTests.RowIcons(p, list).SequenceEqual(new[] { "sent", "failed" }));
                Assert.DoesNotContain("<status>403</status>", ProgramDriver.Read("journal.xml"));
                p.Click("__journal_mnclose");

                // 161 Latin characters make two parts (see TypingUpdatesTheCounters) but only one
                // credit is left, so the send is refused. Afterwards the counter and settings.xml
                // both read 0.
                Send(p, "79001234567", new string('x', 161));
                Assert.Equal(new[] { "Ошибка|Недостаточно кредитов для отправки сообщения." }, p.TakeDialogs());
                Assert.Equal("0", p.Control<Control>("__main_lblcreditscounter").Text);
                Assert.Contains("<credits>0</credits>", ProgramDriver.Read("settings.xml"));
            }
        }
    }

    [Fact]
    public void UpdateShowsWhatIsNewAndDownloadsTheFile()
    {
        using (Gateway gateway = new Gateway(0))
        using (ProgramDriver p = new ProgramDriver(gateway.Settings("", "")))
        {
            string cab = Path.Combine(ProgramDriver.Dir, "SMSPuller.cab");
            // Removes any earlier download so that the byte comparison checks this run's file.
            File.Delete(cab);
            p.Click("__main_mnupdate");
            p.Click("__update_mncheck");
            Form form = p.Control<Form>("__update_formupdate");
            // Polls until the check reply turns the update form's menu into Отмена plus
            // Установить. Each read goes through the UI thread.
            p.WaitFor(() => p.Ui(() => form.Menu.MenuItems[0].Text) == "Отмена" && p.Ui(() => form.Menu.MenuItems.Count) == 2 && p.Ui(() => form.Menu.MenuItems[1].Text) == "Установить");
            Assert.Equal("Новое\r\nбыстрее", p.Control<Control>("__update_txtwhatsnew").Text);
            Assert.Equal("Последняя версия: 1.1", p.Control<Control>("__update_lbllastversion").Text);
            Assert.Equal("Размер: 4.88 кб.", p.Control<Control>("__update_lblsize").Text);
            // The second menu item starts the download.
            p.Ui(() => form.Menu.MenuItems[1].PerformClick());
            p.WaitFor(() => p.Dialogs.Count > 0);
            Assert.StartsWith("|Файл успешно загружен.", p.TakeDialogs().Single());
            Assert.Equal(File.ReadAllBytes(gateway.UpdateFile), File.ReadAllBytes(cab));
            // The program hands the downloaded file to the shell. ProgramDriver's fake xdg-open
            // appends the path to ShellLog, and this can happen after the dialog.
            p.WaitFor(() => File.Exists(ProgramDriver.ShellLog));
            Assert.EndsWith("/SMSPuller.cab", File.ReadAllText(ProgramDriver.ShellLog).Trim());
        }
        // This gateway offers 1.0, the same version the settings hold, so the check ends in the
        // already-latest error.
        using (Gateway gateway = new Gateway(0, "1.0"))
        using (ProgramDriver p = new ProgramDriver(gateway.Settings("", "")))
        {
            p.Click("__main_mnupdate");
            p.Click("__update_mncheck");
            p.WaitFor(() => p.Dialogs.Count > 0);
            Assert.Equal(new[] { "Ошибка|У вас установлена последняя версия программы." }, p.TakeDialogs());
        }
    }

    [Fact]
    public void ContactPickerPutsTheMobileDigitsIntoTo()
    {
        using (ProgramDriver p = new ProgramDriver(ProgramTests.Settings()))
        {
            string title = null;
            // ProgramDriver's watcher calls OnForm for a visible form that is neither a message
            // box nor the main form. This handler picks the first entry and presses OK, and
            // returning true makes the watcher clear OnForm.
            p.OnForm = f =>
            {
                ListBox list = f.Controls.OfType<ListBox>().Single();
                title = f.Text;
                list.SelectedIndex = 0;
                f.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                return true;
            };
            p.Ui(() => p.Control<Button>("__main_btncontact").PerformClick());
            // On failure, the message lists the recorded dialogs to show what appeared instead of
            // the picker.
            Assert.True("Выберите контакт" == title, string.Join(" / ", p.TakeDialogs()));
            Assert.Equal("79001234567", p.Control<Control>("__main_txttophone").Text);
            // The second visit selects another entry but cancels.
            p.OnForm = f =>
            {
                f.Controls.OfType<ListBox>().Single().SelectedIndex = 1;
                f.Controls.OfType<Button>().Single(b => b.Text == "Cancel").PerformClick();
                return true;
            };
            p.Ui(() => p.Control<Button>("__main_btncontact").PerformClick());
            // A null OnForm proves the picker appeared and the handler ran.
            Assert.Null(p.OnForm);
            Assert.Equal("79001234567", p.Control<Control>("__main_txttophone").Text);
        }
    }

    [Fact]
    public void WithNoGatewayARequestEndsInTheConnectionError()
    {
        // Starting and disposing a gateway leaves a port number that was free a moment ago and now
        // has nothing listening.
        int closedPort;
        using (Gateway gateway = new Gateway(0))
            closedPort = gateway.Port;
        // The first settings have no proxy. The second point the proxy at the closed port. Both
        // must end in the same connection error.
        foreach (string settings in new[] { ProgramTests.Settings("1", "pw"), ProgramTests.Settings("1", "pw", "0", "1.0", "true", "127.0.0.1", closedPort.ToString()) })
            using (ProgramDriver p = new ProgramDriver(settings))
            {
                p.Ui(() => p.Control<Button>("__main_btngetcredits").PerformClick());
                p.WaitFor(() => p.Dialogs.Count > 0);
                Assert.StartsWith("|Произошла ошибка при соединении с сервером.", p.TakeDialogs().Single());
                // The status panel must be hidden again after the failed request.
                Assert.False(p.Ui(() => p.Control<Control>("__status_statuspanel").Visible));
            }
    }
}
