/*
 * Holds the request view of an entry, created once with the entry.
 */
namespace HttpInvoker
{
    internal class EntryView
    {
        public EntryView()
        {
            Request = new RequestView();
        }

        public RequestView Request { get; private set; }
    }
}
