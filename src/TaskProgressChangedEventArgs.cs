/*
 * Extends standard progress event data with a read-only text message that is fixed at
 * construction.
 */
using System.Windows;
using System.ComponentModel;

namespace QuaneFen
{
    public class TaskProgressChangedEventArgs : ProgressChangedEventArgs
    {
        private string _message;

        public string Message
        {
            get { return _message; }
        }

        /// <summary>
        /// Percentage and user state go to the base class, while the message is stored here as
        /// given, null included.
        /// </summary>
        public TaskProgressChangedEventArgs(
          int progressPercentage, string message, object userState)
          : base(progressPercentage, userState)
        {
            _message = message;

        }
    }
}
