/*
 * Gives a running program's forms and controls their behaviour. Each CEnhanced class subclasses a
 * Windows Forms control and keeps the b4p it was built with and its name; its AddEvents hooks its
 * usual event to the sub named name + "_" + event. Wiring.Hook finds the event by reflection and
 * adds a handler that looks the sub up in htSubs only when the event fires. CEnhancedObject does
 * the same for library objects, whose events arrive with the sender {object, event name}. Set name
 * before calling AddEvents, since the sub name is built from it then; a null name gives "_click".
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Dbasic.EnhancedControls
{
    /// <summary>
    /// A control whose events can be pointed at a sub at run time.
    /// </summary>
    public interface IEnhancedControl
    {
        void AddRunTimeEvent(string eventName, string subName);
    }

    /// <summary>
    /// Runs a sub of htSubs when an event fires, if a sub of that name is registered by then.
    /// </summary>
    internal static class Wiring
    {
        /// <summary>
        /// Matches the event by name among public instance events, ignoring case, so "click" finds
        /// Click. A name the type lacks gives null info and the next line throws. An event whose
        /// delegate type is not EventHandler makes AddEventHandler throw ArgumentException.
        /// </summary>
        public static void Hook(b4p b, object target, string eventName, string subName)
        {
            EventInfo info = target.GetType().GetEvent(eventName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            // The name is lower-cased at each firing before the lookup, so a sub is looked up
            // under its lower-case name whatever case was passed here.
            info.AddEventHandler(target, new EventHandler(delegate { Run(b, subName.ToLower()); }));
        }

        public static void Run(b4p b, string subName)
        {
            // A value that is not a del0, such as a del1, counts as no sub; the string the sub
            // returns is discarded.
            del0 sub = b.htSubs[subName] as del0;
            if (sub != null)
                sub();
        }
    }

    /// <summary>
    /// Knows the variable name of each library object and runs the sub of the events they raise.
    /// </summary>
    public class CEnhancedObject
    {
        private b4p b;
        /// <summary>
        /// Keyed by the library object itself, with its variable name as the value.
        /// </summary>
        public Hashtable htObjectNames = new Hashtable();

        public CEnhancedObject(b4p b4p)
        {
            b = b4p;
        }

        /// <summary>
        /// The handler of every library event: the sender is {library object, event name}, and
        /// the sub run is that object's name + "_" + the event name, lower-cased.
        /// </summary>
        public void HandleLibraryEvent(object sender, EventArgs e)
        {
            // A sender that is not an object array throws InvalidCastException. Only the event
            // name is lower-cased here: an object stored as "fl1" raising "Resize" runs
            // "fl1_resize". Stored names therefore have to be lower case already to match
            // lower-case keys.
            object[] eventObject = (object[])sender;
            string name = (string)htObjectNames[eventObject[0]];
            // Events from objects never entered in htObjectNames are ignored.
            if (name != null)
                Wiring.Run(b, name + "_" + ((string)eventObject[1]).ToLower());
        }

        public object GetControlStringOrRef(string module, string name)
        {
            // Module "Main" with name "TextBox1" gives "_Main_TextBox1", which is lowered and
            // prefixed into the key "__main_textbox1".
            return b.htControls["_" + Other.FixRuntimeControlName(name, module).ToLower()];
        }

        public void AddRunTimeEvent(object obj, string name, string eventName, string subName)
        {
            // Works on any object with a public EventHandler event, not only the enhanced
            // controls.
            Wiring.Hook(b, obj, eventName, subName);
        }
    }

    /// <summary>
    /// A form that fills the screen, as a form does on the device, and paints the bitmap that
    /// graphics draws on.
    /// </summary>
    public class CEnhancedForm : Form, IEnhancedControl
    {
        private b4p b;
        /// <summary>
        /// Sized to the screen when the form is built and never resized here. Drawing through
        /// graphics shows only on the next paint.
        /// </summary>
        private Bitmap surface;
        public string name;
        public Graphics graphics;

        public CEnhancedForm(b4p b4p)
        {
            b = b4p;
            // Manual placement keeps the Bounds set below; with the default start position, the
            // location would be chosen anew when the form is first shown.
            StartPosition = FormStartPosition.Manual;
            FormBorderStyle = FormBorderStyle.None;
            Bounds = Screen.PrimaryScreen.Bounds;
            surface = new Bitmap(Width, Height);
            graphics = Graphics.FromImage(surface);
            // Closing the main form ends the program, whether close() or the user closes it;
            // closing any other form adds nothing here.
            FormClosed += delegate
            {
                if (this == b.mainForm)
                    b.CloseProgram();
            };
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The bitmap is drawn before base.OnPaint raises Paint, so Paint handlers draw over
            // it.
            e.Graphics.DrawImage(surface, 0, 0);
            base.OnPaint(e);
        }

        /// <summary>
        /// The first form shown is only recorded: the message loop shows it. Later forms are
        /// shown over the others.
        /// </summary>
        public void show()
        {
            b.shownForm = this;
            if (b.mainForm == null)
            {
                b.mainForm = this;
                return;
            }
            Show();
            Activate();
            BringToFront();
        }

        /// <summary>
        /// Hides the form; closing the main form ends the program.
        /// </summary>
        public void close()
        {
            // Other forms are only hidden, not disposed, so show() can bring them back with their
            // contents.
            if (this == b.mainForm)
                Close();
            else
                Hide();
        }

        public void AddEvents()
        {
            AddRunTimeEvent("Click", name + "_click");
        }

        public void AddRunTimeEvent(string eventName, string subName)
        {
            Wiring.Hook(b, this, eventName, subName);
        }
    }

    public class CEnhancedLabel : Label
    {
        public string name;

        public CEnhancedLabel(b4p b4p)
        {
        }
    }

    public class CEnhancedTextBox : TextBox, IEnhancedControl
    {
        private b4p b;
        public string name;

        public CEnhancedTextBox(b4p b4p)
        {
            b = b4p;
        }

        public bool multiline
        {
            get { return Multiline; }
            set
            {
                // Turning multiline on also adds a vertical scroll bar, and turning it off removes
                // all scroll bars; the getter reads Multiline alone.
                Multiline = value;
                ScrollBars = value ? ScrollBars.Vertical : ScrollBars.None;
            }
        }

        public void AddEvents()
        {
            // TextChanged fires on changes made by code as well as by typing.
            AddRunTimeEvent("TextChanged", name + "_textchanged");
        }

        public void AddRunTimeEvent(string eventName, string subName)
        {
            Wiring.Hook(b, this, eventName, subName);
        }
    }

    public class CEnhancedPanel : Panel, IEnhancedControl
    {
        private b4p b;
        public string name;

        public CEnhancedPanel(b4p b4p)
        {
            b = b4p;
        }

        public void AddEvents()
        {
            AddRunTimeEvent("Click", name + "_click");
        }

        public void AddRunTimeEvent(string eventName, string subName)
        {
            Wiring.Hook(b, this, eventName, subName);
        }
    }

    /// <summary>
    /// A menu item, put on a form's main menu or under another menu item.
    /// </summary>
    public class CEnhancedMenu : MenuItem, IEnhancedControl
    {
        private b4p b;
        public string name;

        public CEnhancedMenu(b4p b4p)
        {
            b = b4p;
        }

        public void AddToObject(string key)
        {
            // key is the parent's htControls key, and a form gets a MainMenu when its first item
            // is added. A parent that is neither a Form nor a MenuItem throws
            // InvalidCastException. Items appear in the order they are added.
            object parent = b.htControls[key];
            if (parent is Form)
            {
                Form form = (Form)parent;
                if (form.Menu == null)
                    form.Menu = new System.Windows.Forms.MainMenu();
                form.Menu.MenuItems.Add(this);
            }
            else
                ((MenuItem)parent).MenuItems.Add(this);
        }

        public void AddEvents()
        {
            AddRunTimeEvent("Click", name + "_click");
        }

        public void AddRunTimeEvent(string eventName, string subName)
        {
            Wiring.Hook(b, this, eventName, subName);
        }
    }

    public class CEnhancedTimer : Timer, IEnhancedControl
    {
        private b4p b;
        public string name;

        public CEnhancedTimer(b4p b4p)
        {
            b = b4p;
        }

        public void AddEvents()
        {
            // A Windows Forms timer raises Tick on the UI thread, so the sub runs there between
            // other events.
            AddRunTimeEvent("Tick", name + "_tick");
        }

        public void AddRunTimeEvent(string eventName, string subName)
        {
            Wiring.Hook(b, this, eventName, subName);
        }
    }

    public class CEnhancedImage : PictureBox, IEnhancedControl
    {
        private b4p b;
        public string name;

        public CEnhancedImage(b4p b4p)
        {
            b = b4p;
        }

        public Image MyBitmap
        {
            get { return Image; }
            set { Image = value; }
        }

        /// <summary>
        /// "cCenterImage" centres the bitmap, "cStretchImage" stretches it over the control.
        /// </summary>
        public string MyImageMode
        {
            // Any mode but "cStretchImage" means centre, so an unknown value such as "cStretch"
            // reads back as "cCenterImage". Any SizeMode other than StretchImage set directly also
            // reads back that way.
            get { return SizeMode == PictureBoxSizeMode.StretchImage ? "cStretchImage" : "cCenterImage"; }
            set { SizeMode = value == "cStretchImage" ? PictureBoxSizeMode.StretchImage : PictureBoxSizeMode.CenterImage; }
        }

        public void AddEvents()
        {
            AddRunTimeEvent("Click", name + "_click");
        }

        public void AddRunTimeEvent(string eventName, string subName)
        {
            Wiring.Hook(b, this, eventName, subName);
        }
    }

    /// <summary>
    /// A button showing a bitmap, centred or stretched; when Transparent, the program's
    /// transparent colour is not drawn.
    /// </summary>
    public class CEnhancedImageButton : Button, IEnhancedControl
    {
        private b4p b;
        public string name;
        /// <summary>
        /// imageMode and Transparent are read only when MyBitmap is set, so set them first;
        /// changing them later leaves the shown image as it was.
        /// </summary>
        public string imageMode = "cCenterImage";
        public bool Transparent;

        public CEnhancedImageButton(b4p b4p)
        {
            b = b4p;
        }

        public Image MyBitmap
        {
            get { return BackgroundImage; }
            set
            {
                // MakeTransparent changes the given bitmap itself, so any other holder of it sees
                // the change. With Transparent set, the value must be a Bitmap or the cast throws.
                if (Transparent)
                    ((Bitmap)value).MakeTransparent(b.transColor);
                BackgroundImage = value;
                BackgroundImageLayout = imageMode == "cStretchImage" ? ImageLayout.Stretch : ImageLayout.Center;
            }
        }

        public void AddEvents()
        {
            AddRunTimeEvent("Click", name + "_click");
        }

        public void AddRunTimeEvent(string eventName, string subName)
        {
            Wiring.Hook(b, this, eventName, subName);
        }
    }

    public class CEnhancedRadioBtn : RadioButton, IEnhancedControl
    {
        private b4p b;
        public string name;

        public CEnhancedRadioBtn(b4p b4p)
        {
            b = b4p;
        }

        public void AddEvents()
        {
            AddRunTimeEvent("Click", name + "_click");
        }

        public void AddRunTimeEvent(string eventName, string subName)
        {
            Wiring.Hook(b, this, eventName, subName);
        }
    }

    public class CEnhancedCheckBox : CheckBox, IEnhancedControl
    {
        private b4p b;
        public string name;

        public CEnhancedCheckBox(b4p b4p)
        {
            b = b4p;
        }

        public void AddEvents()
        {
            AddRunTimeEvent("Click", name + "_click");
        }

        public void AddRunTimeEvent(string eventName, string subName)
        {
            Wiring.Hook(b, this, eventName, subName);
        }
    }

    public class CEnhancedNumUpDown : NumericUpDown, IEnhancedControl
    {
        private b4p b;
        public string name;

        public CEnhancedNumUpDown(b4p b4p)
        {
            b = b4p;
        }

        public void AddEvents()
        {
            // ValueChanged fires when Value is set by code too, not only through the arrows or
            // typing.
            AddRunTimeEvent("ValueChanged", name + "_valuechanged");
        }

        public void AddRunTimeEvent(string eventName, string subName)
        {
            Wiring.Hook(b, this, eventName, subName);
        }
    }
}
