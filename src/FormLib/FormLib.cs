/*
 * Forwards one form's Resize to its own Resize event, sending the pair {this, "Resize"} as sender
 * and null as event args. That is the sender shape CEnhancedObject.HandleLibraryEvent reads.
 */
using System;
using System.Runtime.CompilerServices;

namespace FormLib
{
    /// <summary>
    /// Raises Resize for one form and sets a text box to hide what is typed.
    /// </summary>
    public class FormLib
    {
        private System.Windows.Forms.Form form;
        private EventHandler resizeHandler;
        public event EventHandler Resize
        {
            // Add and remove each take a lock on this instance, so handlers subscribed from
            // different threads are not lost while being combined.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add 
            {
                resizeHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                resizeHandler -= value;
            }
        }

        public FormLib(System.Windows.Forms.Form Form, object B4PObject)
        {
            form = Form;
            form.Resize += new EventHandler(form_Resize);
            // Built once and passed on every raise.
            this.eventObject = new object[2] {this, "Resize"};
        }

        private object[] eventObject;

        private void form_Resize(object sender, System.EventArgs e) {
            if (this.resizeHandler != null)
            {
                // The event args are null, so handlers must take what they need from the sender
                // array or the form.
                this.resizeHandler(this.eventObject, null);
            }
        }

        public void SetPasswordTextBox(System.Windows.Forms.TextBox TextBox)
        {
            TextBox.PasswordChar = '*';
        }
    }
}
