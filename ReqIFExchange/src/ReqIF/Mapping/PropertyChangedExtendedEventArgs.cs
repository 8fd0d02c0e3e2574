/*
 * PropertyChanged arguments that also carry the values before and after the change, which lets
 * handlers such as the field-mapping index remove the old entry.
 */
using System.ComponentModel;

namespace ReqIFExchange.ReqIF.Mapping
{
    public class PropertyChangedExtendedEventArgs<T> : PropertyChangedEventArgs
    {
        public PropertyChangedExtendedEventArgs(string? propertyName, T oldValue, T newValue) : base(propertyName)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public virtual T OldValue { get; private set; }
        public virtual T NewValue { get; private set; }
    }
}
