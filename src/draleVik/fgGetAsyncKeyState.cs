using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using System.Media;
using System.Resources;

namespace draleVik.draleVik
{
    /// <summary>
    /// Watches one form's keyboard events and re-raises them as KeyPressed, KeyDown and KeyUp.
    /// Listeners read KeyCode and KeyChar, which hold the values from the most recent event of any
    /// kind.
    /// </summary>
    public class fgGetAsyncKeyState
    {

        private Form _form1;
        private object[] eventKeyPressed;

        private EventHandler KeyPressedEvent;
        private object[] eventKeyDown;

        private EventHandler KeyDownEvent;
        private object[] eventKeyUp;

        private EventHandler KeyUpEvent;
        private char strKeyChar;
        private short intKeyCode;

        private Form form1
        {
            get {
                return _form1;
            }
            // Handlers are detached from the old form before the new one is stored, so replacing
            // the form never leaves handlers on both. A null value only detaches.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (_form1 != null) {
                    _form1.KeyPress -= new KeyPressEventHandler(form1_KeyPress);
                    _form1.KeyUp -= new KeyEventHandler(form1_KeyUp);
                    _form1.KeyDown -= new KeyEventHandler(FormName_KeyDown);
                }

                _form1 = value;

                if (_form1 != null) {
                    _form1.KeyPress += new KeyPressEventHandler(form1_KeyPress);
                    _form1.KeyUp += new KeyEventHandler(form1_KeyUp);
                    _form1.KeyDown += new KeyEventHandler(FormName_KeyDown);
                }
            }
        }

        public fgGetAsyncKeyState(Control FormName)
        {
            // The cast throws if the control passed in is not a Form.
            form1 = (Form)FormName;
            // KeyPreview makes the form receive keys before the focused control, so keys typed
            // into child controls are still reported.
            form1.KeyPreview = true;

            // These arrays are passed as the sender of each raised event, and the event args are
            // always null. A listener gets {tracker, event name}, not the tracker itself.
            eventKeyPressed = new object[] { this, "KeyPressed" };
            eventKeyDown = new object[] { this, "KeyDown" };
            eventKeyUp = new object[] { this, "KeyUp" };
        }

        public event EventHandler KeyPressed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                KeyPressedEvent = (EventHandler)System.Delegate.Combine(KeyPressedEvent, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                KeyPressedEvent = (EventHandler)System.Delegate.Remove(KeyPressedEvent, value);
            }
        }

        public event EventHandler KeyDown
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                KeyDownEvent = (EventHandler)System.Delegate.Combine(KeyDownEvent, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                KeyDownEvent = (EventHandler)System.Delegate.Remove(KeyDownEvent, value);
            }
        }

        public event EventHandler KeyUp
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                KeyUpEvent = (EventHandler)System.Delegate.Combine(KeyUpEvent, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                KeyUpEvent = (EventHandler)System.Delegate.Remove(KeyUpEvent, value);
            }
        }

        private void FormName_KeyDown(object sender, KeyEventArgs e)
        {
            // The checked cast throws OverflowException if the key value falls outside the short
            // range.
            intKeyCode = checked((short)e.KeyValue);
            // The character is derived from the key code, so it can differ from what a key press
            // would produce. For example, the letter A key gives 65 and 'A' even when lowercase is
            // typed.
            strKeyChar = Strings.Chr(intKeyCode);
            if (KeyDownEvent != null)
                KeyDownEvent(eventKeyDown, null);
        }

        private void form1_KeyPress(object sender, KeyPressEventArgs e)
        {
            strKeyChar = e.KeyChar;
            // Here the code is derived from the character instead, so KeyCode can differ from the
            // one set by KeyDown or KeyUp for the same key.
            intKeyCode = checked((short)Strings.Asc(strKeyChar));
            if (KeyPressedEvent != null)
                KeyPressedEvent(eventKeyPressed, null);
        }

        private void form1_KeyUp(object sender, KeyEventArgs e)
        {
            intKeyCode = checked((short)e.KeyValue);
            strKeyChar = Strings.Chr(intKeyCode);
            if (KeyUpEvent != null)
                KeyUpEvent(eventKeyUp, null);
        }

        public short KeyCode
        {
            get {
                return intKeyCode;
            }
        }

        public char KeyChar
        {
            get {
                return strKeyChar;
            }
        }
    }
}
