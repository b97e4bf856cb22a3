/*
 * Clicks the second of two context-menu items to print the selection it reports. It then
 * subscribes to FormLib's Resize before resizing a form, and masks a text box.
 */
using System;
using System.Windows.Forms;

static class FormLibExample
{
    public static void Run()
    {
        Console.WriteLine("== FormLib");
        FormLib.ContextMenu menu = new FormLib.ContextMenu();
        menu.AddItem("Copy");
        menu.AddItem("Paste");
        menu.Click += (sender, e) => Console.WriteLine("ContextMenu Click: " + menu.SelectedText + " at " + menu.SelectedIndex);
        Console.WriteLine("ContextMenu items: " + menu.Count);
        menu.Value.MenuItems[1].PerformClick();

        Form form = new Form();
        FormLib.FormLib flb = new FormLib.FormLib(form, null);
        flb.Resize += (sender, e) => Console.WriteLine("FormLib " + ((object[])sender)[1] + ": " + form.Width + "x" + form.Height);
        // Setting Size raises the form's Resize, which FormLib forwards to the handler above with
        // the sender {FormLib, "Resize"}.
        form.Size = new System.Drawing.Size(200, 150);
        TextBox box = new TextBox();
        flb.SetPasswordTextBox(box);
        Console.WriteLine("SetPasswordTextBox: PasswordChar '" + box.PasswordChar + "'");
        form.Dispose();
    }
}
