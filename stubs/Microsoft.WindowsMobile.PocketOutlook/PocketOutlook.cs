// Stand-in for the device's Microsoft.WindowsMobile.PocketOutlook assembly (Pocket Outlook's
// accounts, messages and contacts), which no registry serves. The session holds the device's
// accounts in memory; a sent message waits in the account's Outbox until Synchronize moves it
// to Sent, where it can be read back. The device's contacts are read from contacts.txt beside
// this assembly, "name;mobile number" a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public class OutlookSession : IDisposable
    {
        private EmailAccountCollection accounts = new EmailAccountCollection("ActiveSync", "SMS");

        public EmailAccountCollection EmailAccounts
        {
            get
            {
                if (accounts == null)
                    throw new ObjectDisposedException("OutlookSession");
                return accounts;
            }
        }

        /// <summary>
        /// Here Contacts is a plain list built anew from contacts.txt on every read, and any line
        /// without exactly one ';' is skipped; in Pocket Outlook, OutlookSession.Contacts is
        /// instead a ContactFolder over the device's contact store.
        /// </summary>
        public List<Contact> Contacts
        {
            get
            {
                List<Contact> contacts = new List<Contact>();
                string file = Path.Combine(Path.GetDirectoryName(new Uri(typeof(Contact).Assembly.CodeBase).LocalPath), "contacts.txt");
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] parts = line.Split(';');
                    if (parts.Length == 2)
                        contacts.Add(new Contact { FileAs = parts[0], MobileTelephoneNumber = parts[1] });
                }
                return contacts;
            }
        }

        public void Dispose()
        {
            accounts = null;
        }
    }

    public class EmailAccountCollection : IEnumerable
    {
        internal static readonly List<EmailAccount> All = new List<EmailAccount>();
        private readonly List<EmailAccount> list = new List<EmailAccount>();

        internal EmailAccountCollection(params string[] names)
        {
            foreach (string name in names)
            {
                EmailAccount account = new EmailAccount(name);
                list.Add(account);
                All.Add(account);
            }
        }

        public int Count
        {
            get { return list.Count; }
        }

        public EmailAccount this[string name]
        {
            get { return list.Find(a => a.Name == name); }
        }

        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }

    public class EmailAccount
    {
        public readonly List<EmailMessage> Outbox = new List<EmailMessage>();
        public readonly List<EmailMessage> Sent = new List<EmailMessage>();

        internal EmailAccount(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public void Send(EmailMessage message)
        {
            Outbox.Add(message);
        }
    }

    public static class MessagingApplication
    {
        public static void Synchronize(string account)
        {
            foreach (EmailAccount a in EmailAccountCollection.All)
            {
                if (a.Name == account)
                {
                    a.Sent.AddRange(a.Outbox);
                    a.Outbox.Clear();
                }
            }
        }
    }

    public class EmailMessage
    {
        /// <summary>
        /// These are plain lists here; in Pocket Outlook, To and CC are RecipientCollection objects
        /// and Attachments is an AttachmentCollection.
        /// </summary>
        public readonly List<Recipient> To = new List<Recipient>();
        public readonly List<Recipient> CC = new List<Recipient>();
        public readonly List<Attachment> Attachments = new List<Attachment>();
        public string BodyText { get; set; }
        public string Subject { get; set; }
    }

    public class Recipient
    {
        public Recipient(string address)
        {
            Address = address;
        }

        public string Address { get; private set; }
    }

    public class Attachment
    {
        public Attachment(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }
    }

    public class Contact
    {
        public string FileAs { get; set; }
        public string MobileTelephoneNumber { get; set; }

        public override string ToString()
        {
            return FileAs;
        }
    }
}
