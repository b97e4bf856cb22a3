using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

namespace Email
{
	/// <summary>
	/// Summary description for Message.
	/// </summary>
	public class Message
	{
		private EmailMessage em;
		public Message()
		{
			em = new EmailMessage();
		}

		public void AddTo(string Address)
		{
			em.To.Add(new Recipient(Address));
		}

		public void AddCC(string Address)
		{
			em.CC.Add(new Recipient(Address));
		}
        /// <summary>
        /// gets or sets the message body text
        /// </summary>
		public string BodyText
		{
			get 
			{
				return em.BodyText;
			}
			set
			{
				em.BodyText = value;
			}
		}

        /// <summary>
        /// gets or sets the message subject
        /// </summary>
		public string Subject
		{
			get 
			{
				return em.Subject;
			}
			set
			{
				em.Subject = value;
			}
		}

		public void AddAttachment(string File)
		{
			em.Attachments.Add(new Attachment(File));
		}

        public object Value
        {
            // Returns the wrapped message itself, so changes made through it show up here.
            get { return em; }
            // Any object that is not an EmailMessage throws InvalidCastException; null is accepted
            // and makes every later member throw.
            set { em = (EmailMessage)value;}
        }
	}
}
