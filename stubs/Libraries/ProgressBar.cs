// Stand-in for the program's outside ProgressBar library, which no registry serves: a Windows
// Forms progress bar placed on a form.
using System.Windows.Forms;

namespace ProgressBar
{
    public class ProgressBar
    {
        private System.Windows.Forms.ProgressBar bar = new System.Windows.Forms.ProgressBar();

        public ProgressBar(object Form, int Left, int Top, int Width, int Height)
        {
            bar.SetBounds(Left, Top, Width, Height);
            ((Control)Form).Controls.Add(bar);
        }

        public int Minimum { get { return bar.Minimum; } set { bar.Minimum = value; } }
        public int Maximum { get { return bar.Maximum; } set { bar.Maximum = value; } }
        public int Value { get { return bar.Value; } set { bar.Value = value; } }
        public int Top { get { return bar.Top; } set { bar.Top = value; } }
        public int Width { get { return bar.Width; } set { bar.Width = value; } }

        public void BringToFront()
        {
            bar.BringToFront();
        }
    }
}
