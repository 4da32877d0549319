/*
 * Holds a session's status message and the entry being edited. Setting Message raises
 * PropertyChanged so that listeners can refresh.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Obmevia.Libraries.Common.Resharper;

namespace HttpInvoker
{
    internal class SessionView : INotifyPropertyChanged
    {
        private string _message;

        public SessionView()
        {
            EditingEntry = new EntryView();
        }

        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                // CallerMemberName fills in "Message", and the event fires even when the new value
                // equals the old one.
                OnPropertyChanged();
            }
        }

        public EntryView EditingEntry { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
