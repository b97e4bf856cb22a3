using Microsoft.WindowsMobile.PocketOutlook;

namespace Email
{
	/// <summary>
	/// Summary description for Contact.
	/// </summary>
	public class Contact
	{
		private Microsoft.WindowsMobile.PocketOutlook.Contact c;
		public Contact()
		{
			c = new Microsoft.WindowsMobile.PocketOutlook.Contact();
		}

        /// <summary>
        /// gets the contact's mobile telephone number
        /// </summary>
		public string MobileTelephoneNumber
		{
			get 
			{
				return c.MobileTelephoneNumber;
			}
		}

        public object Value
        {
            get { return c; }
            set { c = (Microsoft.WindowsMobile.PocketOutlook.Contact)value;}
        }
	}
}
