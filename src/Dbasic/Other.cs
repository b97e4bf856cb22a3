using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Dbasic
{
    public delegate string del0();
    public delegate string del1(string a);
    public delegate string del2(string a, string b);
    public delegate string del3(string a, string b, string c);

    /// <summary>
    /// A stream that the program keeps open in htStreams.
    /// </summary>
    public interface IStream
    {
        void Close();
    }

    public class CStreamWriter : StreamWriter, IStream
    {
        public CStreamWriter(string path, bool append, Encoding encoding) : base(path, append, encoding)
        {
        }
    }

    public class CStreamReader : StreamReader, IStream
    {
        public CStreamReader(string path, Encoding encoding) : base(path, encoding)
        {
        }
    }

    public class CCompareNumbers
    {
    }

    /// <summary>
    /// The runtime's helpers for resources, strings, controls and the shell.
    /// </summary>
    public class Other
    {
        private b4p b;

        public Other(b4p b4p)
        {
            b = b4p;
        }

        public Bitmap GetBitmapFromResource(string name)
        {
            return new Bitmap(typeof(b4p).Assembly.GetManifestResourceStream(name));
        }

        public Bitmap GetBitmapFromString(object item)
        {
            return (Bitmap)item;
        }

        /// <summary>
        /// Like Substring, but cut at the end of the text instead of throwing.
        /// </summary>
        public string SubString(string text, int start, int count)
        {
            if (start >= text.Length)
                return "";
            return text.Substring(start, Math.Min(count, text.Length - start));
        }

        public string IsNumber(string text)
        {
            double d;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? "true" : "false";
        }

        public string GetStringFromObject(object o)
        {
            return o == null ? "" : o.ToString();
        }

        /// <summary>
        /// Opens the file as the system's shell does; on Unix that is xdg-open, with '/' paths.
        /// </summary>
        public void Shell(string file, string args)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                Process.Start(new ProcessStartInfo("xdg-open", "\"" + file.Replace('\\', '/') + "\" " + args) { UseShellExecute = false });
            else
                Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = true });
        }

        /// <summary>
        /// "Name" in module "m" gives "_m_Name"; "Module.Name" gives "_Module_Name".
        /// </summary>
        public static string FixRuntimeControlName(string name, string module)
        {
            int dot = name.IndexOf('.');
            if (dot < 0)
                return "_" + module + "_" + name;
            return "_" + name.Substring(0, dot) + "_" + name.Substring(dot + 1);
        }

        /// <summary>
        /// Every control as "module.name"; with a form name, only the controls on that form.
        /// </summary>
        public string[] GetControls(string module, string form)
        {
            ArrayList list = new ArrayList();
            object onForm = form == "" ? null : b.htControls["_" + FixRuntimeControlName(form, module).ToLower()];
            foreach (DictionaryEntry de in b.htControls)
            {
                Control control = de.Value as Control;
                string key = (string)de.Key;
                if (control == null || (onForm != null && control.FindForm() != onForm))
                    continue;
                int separator = key.IndexOf('_', 2);
                list.Add(key.Substring(2, separator - 2) + "." + key.Substring(separator + 1));
            }
            return (string[])list.ToArray(typeof(string));
        }

        /// <summary>
        /// The kind of a control: "TextBox", "Label", "Panel", "Form" and so on.
        /// </summary>
        public string ControlType(string module, string name)
        {
            object o = b.htControls["_" + FixRuntimeControlName(name, module).ToLower()];
            return o == null ? "" : o.GetType().Name.Replace("CEnhanced", "");
        }
    }
}
