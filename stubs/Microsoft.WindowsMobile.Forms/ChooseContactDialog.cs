// Stand-in for the device's contact picker (Microsoft.WindowsMobile.Forms.ChooseContactDialog),
// which no registry serves: a small dialog with the given title that lists the device's contacts
// from the Pocket Outlook stand-in, with OK and Cancel.
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

namespace Microsoft.WindowsMobile.Forms
{
    public class ChooseContactDialog
    {
        /// <summary>
        /// Stored but unread in this stub, which always picks a whole contact; on the device, false
        /// lets the user pick one of the contact's properties instead.
        /// </summary>
        public bool ChooseContactOnly { get; set; }
        public string Title { get; set; }
        public Contact SelectedContact { get; private set; }

        public DialogResult ShowDialog()
        {
            using (Form dialog = new Form())
            {
                dialog.Text = Title;
                dialog.StartPosition = FormStartPosition.CenterScreen;
                dialog.ClientSize = new System.Drawing.Size(220, 200);
                ListBox list = new ListBox { Dock = DockStyle.Fill };
                foreach (Contact contact in new OutlookSession().Contacts)
                    list.Items.Add(contact);
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
                dialog.Controls.AddRange(new Control[] { list, ok, cancel });
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                DialogResult result = dialog.ShowDialog();
                if (result == DialogResult.OK && list.SelectedItem == null)
                    result = DialogResult.Cancel;
                if (result == DialogResult.OK)
                    SelectedContact = (Contact)list.SelectedItem;
                return result;
            }
        }
    }
}
