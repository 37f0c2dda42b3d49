namespace Dradatix.Core.Services.Model
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;

    /// <summary>
    /// ModelBase implements <see cref="System.ComponentModel.INotifyPropertyChanged">INotifyPropertyChanged</see>, and will raise the PropertyChanged event when
    /// the property's value is set and <see cref="Dispose">IDisposable's Dispose</see> method.
    /// </summary>
    public abstract class ModelBase : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Backing field for PropertyChanged. The accessors below swap it atomically instead of
        /// taking a lock.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelBase"/> class.
        /// </summary>
        protected ModelBase()
        {
        }

        /// <summary>
        /// Subclasses either set this or override the getter. BusinessDocument computes it from its
        /// identifiers.
        /// </summary>
        public virtual string DisplayName { get; protected set; }

        /// <summary>
        /// Warns the developer if this object does not have
        /// a public property with the specified name. This
        /// method does not exist in a Release build.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName)
        {
            // Verify that the property name matches a real,  
            // public, instance property on this object.
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                string msg = "Invalid property name: " + propertyName;

                if (ThrowOnInvalidPropertyName)
                {
                    throw new ArgumentException(msg);
                }
            }
        }

        /// <summary>
        /// Returns whether an exception is thrown
        /// when an invalid property name is passed to the VerifyPropertyName method.
        /// The default value is false, but subclasses used by unit tests might
        /// override this property's getter to return true.
        /// </summary>
        protected virtual bool ThrowOnInvalidPropertyName { get; private set; }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // The accessor reads the field, combines the handler, then compare-and-swaps. If
                // another thread changed the field in between, CompareExchange returns that newer
                // value and the loop retries with it, so no concurrent subscription is lost.
                PropertyChangedEventHandler handler;

                // read handler
                PropertyChangedEventHandler spinWaithandler = propertyChanged;

                // Loop
                do
                {
                    handler = spinWaithandler;
                    PropertyChangedEventHandler newValue = (PropertyChangedEventHandler)Delegate.Combine(handler, value);

                    // Attempt
                    spinWaithandler = Interlocked.CompareExchange(
                        ref propertyChanged,
                        newValue,
                        handler);
                }
                while (spinWaithandler != handler);
            }

            remove
            {
                // This uses the same retry loop as add. Removing a handler that was never
                // subscribed leaves the list unchanged.
                PropertyChangedEventHandler handler;

                // read handler
                PropertyChangedEventHandler spinWaithandler = propertyChanged;

                // Loop
                do
                {
                    handler = spinWaithandler;
                    PropertyChangedEventHandler newValue = (PropertyChangedEventHandler)Delegate.Remove(handler, value);

                    // Attempt
                    spinWaithandler = Interlocked.CompareExchange(
                        ref propertyChanged,
                        newValue,
                        handler);
                }
                while (spinWaithandler != handler);
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying to a local means a concurrent unsubscribe can't turn the field null between
            // the check and the call.
            PropertyChangedEventHandler handler = propertyChanged;
            if (handler != null)
            {
                PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        /// <summary>
        /// Runs the subclass cleanup hook first, then tells the GC not to finalize this instance.
        /// </summary>
        public void Dispose()
        {
            OnDispose();
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Child classes can override this method to perform
        /// any cleanup logic.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Does not fit particularly well as a property.")]
        protected virtual void OnDispose()
        {
        }
    }
}
