// Stand-in for the program's outside Door library (Door.Object, Door.Event), which no registry
// serves: it reaches properties, methods, types and events by name through reflection.
using System;
using System.Globalization;
using System.Reflection;

namespace Door
{
    public class Object
    {
        public Object(bool Unused)
        {
        }

        public object Value { get; set; }

        public void FromControl(object Control)
        {
            Value = Control;
        }

        public void CreateNew(string TypeName)
        {
            Value = Activator.CreateInstance(Type.GetType(TypeName, true));
        }

        public void SetProperty(string Name, string Text)
        {
            PropertyInfo p = Value.GetType().GetProperty(Name);
            p.SetValue(Value, Convert.ChangeType(Text, p.PropertyType, CultureInfo.InvariantCulture), null);
        }

        public object GetProperty(string Name)
        {
            return Value.GetType().GetProperty(Name).GetValue(Value, null);
        }

        public object RunMethod(string Name)
        {
            return Value.GetType().GetMethod(Name, Type.EmptyTypes).Invoke(Value, null);
        }
    }

    public class Event
    {
        private object[] eventObject;
        public event EventHandler NewEvent;

        public Event(object Target, string EventName)
        {
            eventObject = new object[] { this, "NewEvent" };
            EventInfo info = Target.GetType().GetEvent(EventName);
            info.AddEventHandler(Target, Delegate.CreateDelegate(info.EventHandlerType, this, GetType().GetMethod("Fired", BindingFlags.NonPublic | BindingFlags.Instance)));
        }

        private void Fired(object sender, EventArgs e)
        {
            if (NewEvent != null)
                NewEvent(eventObject, null);
        }
    }
}
