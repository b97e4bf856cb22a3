/*
 * Xunit tests that drive the program's wrapper classes (FormLib, Email and the draleVik classes)
 * through real Windows Forms objects and the Pocket Outlook and screen-settings stubs. Events are
 * checked by their sender, which the tests expect to be an object array of the raising wrapper and
 * the event's name. The static constructor calls ProgramDriver.EnsureUiThread once, before any
 * test in the class runs. Email state lives in a static session shared by every EmailSender, so
 * messages sent in one test stay in the account's Sent list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;
using Xunit;

public class LibraryTests
{
    static LibraryTests()
    {
        ProgramDriver.EnsureUiThread();
    }

    [Fact]
    public void ContextMenuClickReportsTheClickedItem()
    {
        FormLib.ContextMenu menu = new FormLib.ContextMenu();
        // After index 0 is removed the menu holds Paste and Cut, so MenuItems[1] is Cut;
        // SelectedText and SelectedIndex must describe the clicked item by its position after the
        // removal.
        menu.AddItem("Copy"); menu.AddItem("Paste"); menu.AddItem("Cut");
        menu.RemoveItem(0);
        object[] seen = null;
        menu.Click += (sender, e) => seen = (object[])sender;
        menu.Value.MenuItems[1].PerformClick();
        Assert.Same(menu, seen[0]);
        Assert.Equal("Click", seen[1]);
        Assert.Equal("Cut", menu.SelectedText);
        Assert.Equal(1, menu.SelectedIndex);
    }

    [Fact]
    public void FormLibRaisesResizeAndMasksPasswords()
    {
        using (Form form = new Form())
        {
            FormLib.FormLib flb = new FormLib.FormLib(form, null);
            object[] seen = null;
            flb.Resize += (sender, e) => seen = (object[])sender;
            // The test relies on setting Size raising the form's Resize at once, so FormLib must
            // forward it before the asserts below run.
            form.Size = new Size(123, 145);
            Assert.Same(flb, seen[0]);
            Assert.Equal("Resize", seen[1]);
            TextBox box = new TextBox();
            // Only a nonzero PasswordChar is required; the masking character itself is left open.
            flb.SetPasswordTextBox(box);
            Assert.NotEqual('\0', box.PasswordChar);
        }
    }

    [Fact]
    public void EmailSenderSendsAMessageToTheNamedAccount()
    {
        // Both senders use the same Email.EmailSender.session; GetAccounts must list account names
        // as text, including the stub's "SMS".
        Email.EmailSender sender = new Email.EmailSender();
        Email.EmailSender other = new Email.EmailSender();
        Assert.Contains("SMS", sender.GetAccounts());
        Email.Message message = new Email.Message();
        message.AddTo("to@example.org");
        message.AddCC("cc@example.org");
        message.Subject = "Тема";
        message.BodyText = "Текст";
        message.AddAttachment("a.txt");
        using (Form form = new Form())
            sender.Send(form, "SMS", message.Value);
        EmailMessage sent = Email.EmailSender.session.EmailAccounts["SMS"].Sent.Find(m => m == message.Value);
        Assert.Equal("to@example.org", sent.To[0].Address);
        Assert.Equal("cc@example.org", sent.CC[0].Address);
        Assert.Equal("Тема", sent.Subject);
        Assert.Equal("Текст", sent.BodyText);
        Assert.Equal("a.txt", sent.Attachments[0].FileName);
        // The ActiveSync account must not receive the message, so Send has to pick the account by
        // the name passed in.
        Assert.DoesNotContain(message.Value, Email.EmailSender.session.EmailAccounts["ActiveSync"].Sent);
        // The session is shared: once one sender is disposed, the others still send.
        sender.Dispose();
        // If Dispose disposed the static session, the stub's EmailAccounts would throw
        // ObjectDisposedException from here on.
        Assert.Contains("SMS", other.GetAccounts());
        using (Form form = new Form())
            other.Send(form, "SMS", message.Value);
        Assert.Contains(message.Value, Email.EmailSender.session.EmailAccounts["SMS"].Sent);
    }

    [Fact]
    public void ContactReadsTheWrappedMobileNumber()
    {
        Email.Contact contact = new Email.Contact();
        // The number keeps its spaces, brackets and plus sign, so the wrapper must return the
        // stored text unchanged.
        contact.Value = new Contact { FileAs = "Anna", MobileTelephoneNumber = "+7 (900) 111" };
        Assert.Equal("+7 (900) 111", contact.MobileTelephoneNumber);
    }

    [Fact]
    public void ScreenOrientationCodesAndAnUnknownCode()
    {
        // Code 3 gives Angle270 and code 1 gives Angle90; code 7 matches nothing and leaves
        // Angle90 in place, but once Portrait is set to 7 the same code selects Angle0, so
        // Portrait decides which code means Angle0.
        var orientation = new draleVik.draleVik.ScreenOrientation();
        orientation.ChangeOrientation(3);
        Assert.Equal(Microsoft.WindowsCE.Forms.ScreenOrientation.Angle270, Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation);
        orientation.ChangeOrientation(1);
        Assert.Equal(Microsoft.WindowsCE.Forms.ScreenOrientation.Angle90, Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation);
        orientation.ChangeOrientation(7);
        Assert.Equal(Microsoft.WindowsCE.Forms.ScreenOrientation.Angle90, Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation);
        orientation.Portrait = 7;
        orientation.ChangeOrientation(7);
        Assert.Equal(Microsoft.WindowsCE.Forms.ScreenOrientation.Angle0, Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation);
    }

    class KeyForm : Form
    {
        /// <summary>
        /// Calls the protected key handlers in the order a real keystroke raises them, without
        /// window messages, so the form never has to be shown or focused.
        /// </summary>
        public void Press(Keys key, char typed)
        {
            OnKeyDown(new KeyEventArgs(key));
            OnKeyPress(new KeyPressEventArgs(typed));
            OnKeyUp(new KeyEventArgs(key));
        }
    }

    [Fact]
    public void KeyStateReportsDownPressAndUp()
    {
        using (KeyForm form = new KeyForm())
        {
            // The constructor must switch on KeyPreview so the form sees keys before its controls
            // do; the final assert shows it accepts only a Form, as a Panel throws
            // InvalidCastException.
            var keys = new draleVik.draleVik.fgGetAsyncKeyState(form);
            Assert.True(form.KeyPreview);
            var seen = new System.Collections.Generic.List<string>();
            EventHandler report = (sender, e) => seen.Add(((object[])sender)[1] + " " + keys.KeyCode + " " + keys.KeyChar);
            keys.KeyDown += report; keys.KeyPressed += report; keys.KeyUp += report;
            form.Press(Keys.B, 'b');
            // KeyCode is 66, the value of Keys.B, for KeyDown and KeyUp, but 98, the code of the
            // typed 'b', for KeyPressed; KeyChar likewise follows the key for down and up and the
            // typed character for the press.
            Assert.Equal(new[] { "KeyDown 66 B", "KeyPressed 98 b", "KeyUp 66 B" }, seen);
        }
        Assert.Throws<InvalidCastException>(() => new draleVik.draleVik.fgGetAsyncKeyState(new Panel()));
    }

    [Fact]
    public void ImageListAddsAndClears()
    {
        // Two 16x16 bitmaps must give a count of 2 on the wrapped ImageList, and clear must leave
        // Value with no images.
        var images = new draleVik.draleVik.fgImageList();
        images.ImgAdd(new Bitmap(16, 16));
        images.ImgAdd(new Bitmap(16, 16));
        Assert.Equal(2, images.Value.Images.Count);
        images.clear();
        Assert.Empty(images.Value.Images);
    }
}
