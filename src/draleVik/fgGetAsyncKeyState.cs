/*
 * Listens to one form's keyboard events and re-raises them as KeyDown, KeyPressed and KeyUp,
 * recording the last key as both a code and a character. Each form handler first stores keyCode
 * and keyChar and then invokes the matching delegate, so subscribers read KeyCode and KeyChar
 * during the callback. The sender passed to subscribers is a two-element array holding this
 * instance and the event name, and the EventArgs argument is null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using System.Media;
using System.Resources;

namespace draleVik.draleVik
{
    public class fgGetAsyncKeyState
    {

        private Form _form1;
        private object[] eventKeyPressed;

        private EventHandler KeyPressedEvent;
        private object[] eventKeyDown;

        private EventHandler KeyDownEvent;
        private object[] eventKeyUp;

        private EventHandler KeyUpEvent;
        private char keyChar;
        private short keyCode;

        /// <summary>
        /// The setter detaches the three handlers from the previous form before attaching them to
        /// the new one, so reassigning the form does not stack duplicate subscriptions, and the
        /// setter locks on the instance.
        /// </summary>
        private Form form1
        {
            get {
                return _form1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (_form1 != null) {
                    _form1.KeyPress -= new KeyPressEventHandler(form1_KeyPress);
                    _form1.KeyUp -= new KeyEventHandler(form1_KeyUp);
                    _form1.KeyDown -= new KeyEventHandler(form1_KeyDown);
                }

                _form1 = value;

                if (_form1 != null) {
                    _form1.KeyPress += new KeyPressEventHandler(form1_KeyPress);
                    _form1.KeyUp += new KeyEventHandler(form1_KeyUp);
                    _form1.KeyDown += new KeyEventHandler(form1_KeyDown);
                }
            }
        }

        public fgGetAsyncKeyState(Control FormName)
        {
            // The cast throws InvalidCastException unless the control is a Form, and KeyPreview
            // lets the form receive keys before its focused child control does.
            form1 = (Form)FormName;
            form1.KeyPreview = true;

            eventKeyPressed = new object[] { this, "KeyPressed" };
            eventKeyDown = new object[] { this, "KeyDown" };
            eventKeyUp = new object[] { this, "KeyUp" };
        }

        public event EventHandler KeyPressed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                KeyPressedEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                KeyPressedEvent -= value;
            }
        }

        public event EventHandler KeyDown
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                KeyDownEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                KeyDownEvent -= value;
            }
        }

        public event EventHandler KeyUp
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                KeyUpEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                KeyUpEvent -= value;
            }
        }

        private void form1_KeyDown(object sender, KeyEventArgs e)
        {
            // The checked cast throws OverflowException for key values above 32767, and Chr turns
            // the key code into a character, so the A key (65) yields 'A' whether or not Shift is
            // held.
            keyCode = checked((short)e.KeyValue);
            keyChar = Strings.Chr(keyCode);
            if (KeyDownEvent != null)
                KeyDownEvent(eventKeyDown, null);
        }

        private void form1_KeyPress(object sender, KeyPressEventArgs e)
        {
            keyChar = e.KeyChar;
            // Asc converts the typed character back to a numeric code, so here KeyCode reflects
            // the character, for example 'a' gives 97, unlike the key-based code set by the
            // KeyDown and KeyUp handlers.
            keyCode = checked((short)Strings.Asc(keyChar));
            if (KeyPressedEvent != null)
                KeyPressedEvent(eventKeyPressed, null);
        }

        private void form1_KeyUp(object sender, KeyEventArgs e)
        {
            keyCode = checked((short)e.KeyValue);
            keyChar = Strings.Chr(keyCode);
            if (KeyUpEvent != null)
                KeyUpEvent(eventKeyUp, null);
        }

        public short KeyCode
        {
            get {
                return keyCode;
            }
        }

        public char KeyChar
        {
            get {
                return keyChar;
            }
        }
    }
}
