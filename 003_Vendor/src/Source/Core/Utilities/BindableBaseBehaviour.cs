/*
 * Base MonoBehaviour for data binding. Subclasses write fields through SetProperty, which stores a
 * value only when it differs and then raises PropertyChanged with the given name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;

namespace NordaVan.TCore.TUtilities
{
    public abstract class BindableBaseBehaviour : MonoBehaviour, INotifyPropertyChanged
    {
        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion //Events

        #region Methods (Protected/Internal)

        //Sets the field and raises PropertyChanged when the value differs; returns whether it changed
        protected bool SetProperty<T>(ref T field, T value, string propertyName)
        {
            // Default comparer: null-safe, and it uses IEquatable<T> when the type has it.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            // The field is set before the event, so handlers that read the property see the new
            // value.
            field = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            // No subscribers leaves the event null.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion //Methods (Protected/Internal)
    }
}
