/*
 * Turns the screen to landscape and prints the resulting system setting. It then feeds a simulated
 * keystroke on a KeyForm to an fgGetAsyncKeyState watching that form, and adds and clears images
 * in an fgImageList, printing the count after each step.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using draleVik.draleVik;

static class DraleVikExample
{
    public static void Run()
    {
        Console.WriteLine("== draleVik");
        draleVik.draleVik.ScreenOrientation orientation = new draleVik.draleVik.ScreenOrientation();
        orientation.ChangeOrientation(orientation.Landscape);
        Console.WriteLine("ChangeOrientation(Landscape): " + Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation);

        KeyForm form = new KeyForm();
        fgGetAsyncKeyState keys = new fgGetAsyncKeyState(form);
        // One handler serves all three key events; it reads the sender as an object array and
        // prints its second element as the event's name.
        EventHandler report = (sender, e) => Console.WriteLine(((object[])sender)[1] + ": KeyCode " + keys.KeyCode + ", KeyChar '" + keys.KeyChar + "'");
        keys.KeyDown += report;
        keys.KeyPressed += report;
        keys.KeyUp += report;
        form.Press(Keys.A, 'a');
        form.Dispose();

        fgImageList images = new fgImageList();
        images.ImgAdd(new Bitmap(16, 16));
        images.ImgAdd(new Bitmap(16, 16));
        Console.WriteLine("fgImageList after two ImgAdd: " + images.Value.Images.Count);
        images.clear();
        Console.WriteLine("fgImageList after clear: " + images.Value.Images.Count);
        images.Dispose();
    }

    // A form that can be handed key events, as if a key were pressed on it.
    class KeyForm : Form
    {
        /// <summary>
        /// Raises KeyDown, KeyPress and KeyUp in the order of a real keystroke; the On methods are
        /// protected, so only a subclass can call them.
        /// </summary>
        public void Press(Keys key, char typed)
        {
            OnKeyDown(new KeyEventArgs(key));
            OnKeyPress(new KeyPressEventArgs(typed));
            OnKeyUp(new KeyEventArgs(key));
        }
    }
}
