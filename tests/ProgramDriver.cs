using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Dbasic;
using Dbasic.EnhancedControls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the real program on its own STA thread, as its Main does, and acts on it from its UI
/// thread. Every MessageBox is recorded as "caption|text" and answered with Answer.
/// </summary>
public sealed class ProgramDriver : IDisposable
{
    public static readonly string Dir = Path.GetDirectoryName(new Uri(typeof(b4p).Assembly.CodeBase).LocalPath);
    public static readonly string ShellLog = Path.Combine(Dir, "shell.log");
    public readonly List<string> Dialogs = new List<string>();
    public string Answer = "OK";
    /// <summary>Handles any other dialog the program shows; true when it was handled.</summary>
    public Func<Form, bool> OnForm;
    public b4p Program;
    private readonly ManualResetEvent ended = new ManualResetEvent(false);
    private CEnhancedForm ui;

    // Mono posts every WindowsFormsSynchronizationContext callback to the first thread that made a
    // control, so all programs run, one after another, on one thread that makes the first control.
    private static readonly System.Collections.Concurrent.BlockingCollection<Action> uiWork = new System.Collections.Concurrent.BlockingCollection<Action>();

    /// <summary>Runs the static constructor, so that the UI thread makes the first control.</summary>
    public static void EnsureUiThread()
    {
    }

    static ProgramDriver()
    {
        ManualResetEvent started = new ManualResetEvent(false);
        Thread uiThread = new Thread(() =>
        {
            new Control();
            started.Set();
            foreach (Action work in uiWork.GetConsumingEnumerable())
                work();
        });
        uiThread.IsBackground = true;
        uiThread.SetApartmentState(ApartmentState.STA);
        uiThread.Start();
        started.WaitOne();
        // The shell that Other.Shell hands files to: records each file it is asked to open.
        string bin = Path.Combine(Dir, "fakeshell");
        Directory.CreateDirectory(bin);
        File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$@\" >> '" + ShellLog + "'\n");
        System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
        Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
    }

    /// <summary>
    /// settings and journal are the files the program finds at its start; null removes them.
    /// </summary>
    public ProgramDriver(string settings = null, string journal = null)
    {
        Write("settings.xml", settings);
        Write("journal.xml", journal);
        File.Delete(ShellLog);
        uiWork.Add(() =>
        {
            System.Windows.Forms.Timer watcher = new System.Windows.Forms.Timer { Interval = 30 };
            watcher.Tick += delegate { Watch(); };
            watcher.Start();
            new b4p(new string[0]);
            watcher.Dispose();
            ended.Set();
        });
        WaitFor(() => Program != null);
    }

    public static void Write(string name, string content)
    {
        string path = Path.Combine(Dir, name);
        if (content == null)
            File.Delete(path);
        else
            File.WriteAllText(path, content);
    }

    public static string Read(string name)
    {
        return File.ReadAllText(Path.Combine(Dir, name));
    }

    private void Watch()
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
        {
            if (f.InvokeRequired)
                continue;
            if (Program == null && f is CEnhancedForm && f.Visible)
            {
                ui = (CEnhancedForm)f;
                Program = (b4p)typeof(CEnhancedForm).GetField("b", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
            }
            FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            if (text == null && f.Visible && !(f is CEnhancedForm) && OnForm != null && OnForm(f))
                OnForm = null;
            if (text == null || !f.Visible)
                continue;
            lock (Dialogs)
                Dialogs.Add(f.Text + "|" + text.GetValue(f));
            Button[] buttons = f.Controls.OfType<Button>().ToArray();
            (buttons.FirstOrDefault(b => b.Text == Answer) ?? buttons[0]).PerformClick();
        }
    }

    public T Control<T>(string key)
    {
        return (T)Program.htControls[key];
    }

    public object Field(string name)
    {
        return typeof(b4p).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Program);
    }

    public string Sub(string name, params object[] args)
    {
        return Ui(() => (string)typeof(b4p).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Program, args));
    }

    public T Ui<T>(Func<T> action)
    {
        return (T)ui.Invoke(action);
    }

    public void Ui(Action action)
    {
        ui.Invoke(action);
    }

    public void Click(string menuKey)
    {
        Ui(() => Control<MenuItem>(menuKey).PerformClick());
    }

    public string[] TakeDialogs()
    {
        lock (Dialogs)
        {
            string[] all = Dialogs.ToArray();
            Dialogs.Clear();
            return all;
        }
    }

    public bool Running
    {
        get { return !ended.WaitOne(0); }
    }

    public void WaitFor(Func<bool> condition)
    {
        new Waiter { Dialogs = Dialogs }.WaitFor(condition);
    }

    public class Waiter
    {
        public List<string> Dialogs = new List<string>();

        public void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out; dialogs: " + string.Join(" / ", Dialogs));
                Thread.Sleep(30);
            }
        }
    }

    public void Dispose()
    {
        if (Running)
        {
            Answer = "Yes";
            WaitFor(() => !Ui(() => Application.OpenForms.Cast<Form>().Any(f => f.Modal)));
            ui.BeginInvoke(new Action(() => Program.mainForm.Close()));
            // Mono may miss the main form's close when it came inside a dialog's message loop.
            if (!ended.WaitOne(5000))
                ui.BeginInvoke(new Action(Application.ExitThread));
        }
        Assert.True(ended.WaitOne(20000), "the program did not end");
    }
}
