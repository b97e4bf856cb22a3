// Stand-in for the program's outside MainMenu library (MainMenu.MainMenu, MainMenu.MenuItem),
// which no registry serves: a Windows Forms main menu that replaces a form's menu.
using System;
using System.Windows.Forms;

namespace MainMenu
{
    public class MainMenu
    {
        private System.Windows.Forms.MainMenu menu;

        public MainMenu(int Items)
        {
        }

        public void NewMainMenu()
        {
            menu = new System.Windows.Forms.MainMenu();
        }

        public void AddMenuItem(object Item)
        {
            menu.MenuItems.Add((System.Windows.Forms.MenuItem)Item);
        }

        public void AddMainMenu(object Form)
        {
            ((Form)Form).Menu = menu;
        }
    }

    public class MenuItem
    {
        private System.Windows.Forms.MenuItem item;
        public event EventHandler Click;

        public void NewMenuItem(string Text, bool Enabled, bool Checked, bool RadioCheck, bool Visible)
        {
            item = new System.Windows.Forms.MenuItem(Text);
            item.Enabled = Enabled;
            item.Checked = Checked;
            item.RadioCheck = RadioCheck;
            item.Visible = Visible;
            item.Click += delegate
            {
                if (Click != null)
                    Click(new object[] { this, "Click" }, null);
            };
        }

        public object ControlRef
        {
            get { return item; }
        }
    }
}
