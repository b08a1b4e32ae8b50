/*
 * Keeps an observable collection's change notifications on the SynchronizationContext that was
 * current when the instance was created, so bound views are notified there even when items change
 * on another thread. Each constructor also registers the collection and a lock object with WPF's
 * BindingOperations.EnableCollectionSynchronization, which lets the binding engine work with the
 * collection across threads. OnCollectionChanged and OnPropertyChanged follow the same path: raise
 * directly when already on the captured context, otherwise hand the event to that context and wait
 * for it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Data;

namespace ConfigurationManager.Framework.SharedTypes.Classes
{
    public class AsyncObservableCollection<T> : System.Collections.ObjectModel.ObservableCollection<T>
    {
        #region Constructor
        public AsyncObservableCollection()
        {
            // Enables certain methods to access the ObservableCollection from another thread asynchronously
            SynchronizeCollection(this, _syncLock);
        }

        public AsyncObservableCollection(IEnumerable<T> list) :
            base(list)
        {
            // Enables certain methods to access the ObservableCollection from another thread asynchronously
            SynchronizeCollection(this, _syncLock);
        }
        #endregion

        #region Methods
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // When no context was current at construction, the first notification adopts the
            // caller's context; if that is also null, the comparison below sees null equal to null
            // and raises inline.
            if (_synchronizationContext == null)
                _synchronizationContext = SynchronizationContext.Current;
            if (SynchronizationContext.Current == _synchronizationContext)
            {
                RaiseCollectionChanged(e);
            }
            else
            {
                // Send is synchronous, so the changing thread blocks until the captured context's
                // thread has raised the event.
                _synchronizationContext.Send(new SendOrPostCallback(RaiseCollectionChanged), e);
            }
        }

        private void RaiseCollectionChanged(object param)
        {
            base.OnCollectionChanged((NotifyCollectionChangedEventArgs)param);
        }
        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_synchronizationContext == null)
                _synchronizationContext = SynchronizationContext.Current;
            if (SynchronizationContext.Current == _synchronizationContext)
            {
                RaisePropertyChanged(e);
            }
            else
            {
                _synchronizationContext.Send(new SendOrPostCallback(RaisePropertyChanged), e);
            }
        }
        private void RaisePropertyChanged(object param)
        {
            base.OnPropertyChanged((System.ComponentModel.PropertyChangedEventArgs)param);
        }
        private static void SynchronizeCollection(System.Collections.IEnumerable collection, object lockObject)
        {
            const string MethodName = "EnableCollectionSynchronization";

            // The method is looked up by reflection; if it is not found, the collection is simply
            // left unregistered and no error is raised.
            MethodInfo method = typeof(BindingOperations).GetMethod(MethodName, new Type[]
                                         { typeof(System.Collections.IEnumerable), typeof(Object) });

            if (method != null)
            {
                method.Invoke(null, new Object[] { collection, lockObject });
            }
        }
        #endregion

        #region Attributes

        /// <summary>
        /// Static in a generic class, so every instance of the same closed type, such as all
        /// AsyncObservableCollection&lt;string&gt; objects, shares this one lock.
        /// </summary>
        static object _syncLock = new object();
        /// <summary>
        /// The initializer runs before the constructor body, so this is the context of the thread
        /// that created the instance.
        /// </summary>
        SynchronizationContext _synchronizationContext = SynchronizationContext.Current;
        #endregion
    }

}
