/*
 * Sends mail through one static OutlookSession shared by every EmailSender. The static constructor
 * opens it, and GetAccounts and Send reopen it when it is null, because Dispose on any instance
 * closes it for all instances.
 */
using System;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

namespace Email
{
    public class EmailSender : IDisposable
    {
        public static OutlookSession session;
        public double DLLVersion
        {
            get
            {
                return 3.2;
            }
        }
        static EmailSender()
        {
            session = new OutlookSession();
        }

        public EmailSender()
        {
        }

        public string[] GetAccounts()
        {
            if (session == null)
            {
                session = new OutlookSession();
            }
            // The array is sized from the account count and then filled with account names in
            // enumeration order.
            string[] arr = new string[EmailSender.session.EmailAccounts.Count];
            int i = 0;
            foreach (EmailAccount s in session.EmailAccounts)
            {
                arr[i] = s.Name;
                i++;
            }
            return arr;
        }

        public void Send(Control Form, string Account, object Message)
        {
            if (session == null)
            {
                session = new OutlookSession();
            }
            // Message must be an EmailMessage, such as a Message's Value. After sending, the named
            // account is synchronized, and Form, which must be a Form, is activated.
            session.EmailAccounts[Account].Send((EmailMessage)Message);
            MessagingApplication.Synchronize(Account);
            ((System.Windows.Forms.Form)Form).Activate();
        }

        public void Dispose()
        {
            if (session != null)
            {
                session.Dispose();
                session = null;
            }
        }
    }
}
