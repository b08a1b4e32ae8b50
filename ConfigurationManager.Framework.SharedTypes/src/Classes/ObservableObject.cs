using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace ConfigurationManager.Framework.SharedTypes.Classes
{
    /// <summary>
    /// Raises PropertyChanged on whatever thread calls NotifyPropertyChanged. Unlike
    /// AsyncObservableCollection, nothing marshals the event to another context.
    /// </summary>
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Notifies subscribers of the property change.</summary>
        /// <param name="propertyName">Name of the property used to notify listeners.
        /// </param>
        public void NotifyPropertyChanged(string propertyName)
        {
            // Copy the handler first, so that an unsubscribe on another thread between the null
            // check and the call cannot leave it null.
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Notifies subscribers of the property change.</summary>
        /// <typeparam name="T">The return type of the property.</typeparam>
        /// <param name="propertyExpression">An expression referring to the property.
        /// </param>
        /// <exception cref="ArgumentException"><paramref name="propertyExpression" />
        /// is not a valid expression.</exception>
        /// <example>
        /// NotifyPropertyChanged( () => Prop );
        /// </example>
        public void NotifyPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }

            // Only a direct member access such as () => Prop is accepted. A method call, constant
            // or conversion in the body fails here.
            var body = propertyExpression.Body as MemberExpression;

            if (body == null)
            {
                throw new ArgumentException("Invalid argument", "propertyExpression");
            }

            // A field passes the member check but is rejected here. Only properties are allowed.
            var property = body.Member as System.Reflection.PropertyInfo;

            if (property == null)
            {
                throw new ArgumentException(
                    "Argument is not a property",
                    "propertyExpression");
            }

            string propertyName = property.Name;

            NotifyPropertyChanged(propertyName);
        }
    }

}
