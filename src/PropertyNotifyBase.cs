using System.ComponentModel;
using System.Diagnostics;
using System.Windows;

namespace HelpSystem
{
    /// <summary>
    /// Helpful base class for objects that need to implement 
    /// INotifyPropertyChanged
    /// </summary>
    public abstract class PropertyNotifyBase : INotifyPropertyChanged
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        protected PropertyNotifyBase()
        {
        }
        #endregion // Constructor
        #region Public Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion // Public Events
        #region Helper Methods
        /// <summary>
        /// Calls to this method are removed from builds without DEBUG defined, so they cost nothing
        /// in release.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName)
        {
            // Look up the property name among the public 
            // instance properties of this object.
            PropertyDescriptor descriptor = System.ComponentModel.TypeDescriptor.GetProperties(this)[propertyName];
        }
        /// <summary>
        /// Raises PropertyChanged for the property specified
        /// </summary>
        /// <param name="propertyName">A string representing the property that was changed</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local means a subscriber removed on another thread cannot
            // leave a null to invoke between the check and the call.
            PropertyChangedEventHandler eh = PropertyChanged;
            if (eh != null)
            {
                PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                eh(this, e);
            }
        }
        #endregion Helper Methods
    }
}
