/*
 * Wraps a Windows Forms context menu and turns clicks on its items into a single Click event.
 * Items added by AddItem route through mnu_Click, which records the clicked item's text and index
 * before raising Click, so SelectedText and SelectedIndex are read inside the handler; before any
 * click they hold null and 0.
 */
using System;
using System.Runtime.CompilerServices;

namespace FormLib
{
    /// <summary>
    /// Summary description for ContextMenu.
    /// </summary>
    public class ContextMenu : IDisposable
    {
        private System.Windows.Forms.ContextMenu cm;
        private EventHandler clickHandler;
        public event EventHandler Click
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add 
            {
                clickHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                clickHandler -= value;
            }
        }

        public ContextMenu()
        {
            cm = new System.Windows.Forms.ContextMenu();
            // Click handlers receive this two-element array as sender, not the ContextMenu itself,
            // and null event args.
            this.eventObject = new object[2] {this, "Click"};
        }

        public void AddItem(string Text)
        {
            System.Windows.Forms.MenuItem mnu = new System.Windows.Forms.MenuItem();
            mnu.Text = Text;
            mnu.Click +=new EventHandler(mnu_Click);
            cm.MenuItems.Add(mnu);
        }

        public void RemoveItem(int Index)
        {
            cm.MenuItems.RemoveAt(Index);
        }

        private object[] eventObject;
        string selectedText;
        int selectedIndex;

        public string SelectedText {
            get {
                return selectedText;
            }
        }

        public int SelectedIndex {
            get {
                return selectedIndex;
            }
        }

        public int Count {
            get {
                return cm.MenuItems.Count;
            }
        }

        private void mnu_Click(object sender, System.EventArgs e) {
            System.Windows.Forms.MenuItem mnu = (System.Windows.Forms.MenuItem)sender;
            selectedText = mnu.Text;
            selectedIndex = cm.MenuItems.IndexOf(mnu);
            if (this.clickHandler != null)
            {
                this.clickHandler(this.eventObject, null);
            }
        }

        public System.Windows.Forms.ContextMenu Value {
            get {
                return cm;
            }
            set {
                // Items added before a replacement stay on the old menu, where their clicks still
                // reach mnu_Click but get index -1 from IndexOf on the new menu.
                cm = value;
            }
        }

        public void Dispose()
        {
            // Handlers are dropped first; afterwards cm is null, so the other members can no
            // longer be used.
            this.clickHandler = null;

            cm.Dispose();
            cm = null;
        }

    }
}
