using System;
using System.Xml.Serialization;

namespace com.Quabenor.Desktop.DesktopSettings
{
    /// <summary>
    /// Base of the settings sections that UserSettings keeps in UserSettings.xml; raises PropertyChanged on each set.
    /// </summary>
    public abstract class SettingsBase
    {
        public event EventHandler<PropertyChangedEventArgs> PropertyChanged;

        /// <summary>
        /// While true, setting a property raises no PropertyChanged event
        /// </summary>
        [XmlIgnore]
        public bool SuspendEventFiring { get; set; }

        protected void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            EventHandler<PropertyChangedEventArgs> handler = PropertyChanged;
            if (handler != null && !SuspendEventFiring)
            {
                handler(this, new PropertyChangedEventArgs(propertyName, oldValue, newValue));
            }
        }

        public class PropertyChangedEventArgs : EventArgs
        {
            public string PropertyName { get; private set; }

            public object OldValue { get; private set; }

            public object NewValue { get; private set; }

            public PropertyChangedEventArgs(string propertyName, object oldValue, object newValue)
            {
                PropertyName = propertyName;
                OldValue = oldValue;
                NewValue = newValue;
            }
        }
    }
}
