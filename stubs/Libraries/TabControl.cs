// Stand-in for the program's outside TabControl library, which no registry serves: a Windows
// Forms tab control placed on a form, whose pages take existing controls.
using System.Windows.Forms;

namespace TabControl
{
    public class TabControl
    {
        private System.Windows.Forms.TabControl tabs = new System.Windows.Forms.TabControl();

        public TabControl(object Form, int Left, int Top, int Width, int Height)
        {
            tabs.SetBounds(Left, Top, Width, Height);
            ((Control)Form).Controls.Add(tabs);
        }

        public int Width { get { return tabs.Width; } set { tabs.Width = value; } }
        public int Height { get { return tabs.Height; } set { tabs.Height = value; } }

        public void AddTabPage(string Text)
        {
            tabs.TabPages.Add(Text);
        }

        public void AddControl(object Control, int Page, int Left, int Top)
        {
            Control control = (Control)Control;
            tabs.TabPages[Page].Controls.Add(control);
            control.Location = new System.Drawing.Point(Left, Top);
        }

        public void BringToFront()
        {
            tabs.BringToFront();
        }
    }
}
