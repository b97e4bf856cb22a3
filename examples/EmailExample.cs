/*
 * Builds a message with one To, one CC, a subject, a body and an attachment, and sends it on the
 * "ActiveSync" account. It then prints every message in that account's Sent folder and reads a
 * number through an Email.Contact whose wrapped PocketOutlook Contact is replaced via Value.
 */
using System;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

static class EmailExample
{
    public static void Run()
    {
        Console.WriteLine("== Email");
        Email.EmailSender sender = new Email.EmailSender();
        Console.WriteLine("GetAccounts: " + string.Join(", ", sender.GetAccounts()));
        Email.Message message = new Email.Message();
        message.AddTo("friend@example.org");
        message.AddCC("copy@example.org");
        message.Subject = "Hello";
        message.BodyText = "Sent from the example";
        message.AddAttachment("journal.xml");
        Form form = new Form();
        sender.Send(form, "ActiveSync", message.Value);
        // Reading element 0 of To, CC and Attachments relies on each sent message having at least
        // one, as the message built above does.
        foreach (EmailMessage sent in Email.EmailSender.session.EmailAccounts["ActiveSync"].Sent)
            Console.WriteLine("Sent: to " + sent.To[0].Address + ", cc " + sent.CC[0].Address + ", '" + sent.Subject + "', '" + sent.BodyText + "', attachment " + sent.Attachments[0].FileName);
        form.Dispose();

        Email.Contact contact = new Email.Contact();
        contact.Value = new Contact { FileAs = "Ivan", MobileTelephoneNumber = "+7 900 123-45-67" };
        Console.WriteLine("Contact mobile: " + contact.MobileTelephoneNumber);
    }
}
