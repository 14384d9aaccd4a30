// Stand-in for Prism 4 interaction requests: a view model raises a request, a trigger in the view shows the dialog and calls back.
using System;
using System.Windows.Interactivity;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://www.codeplex.com/prism", "Microsoft.Practices.Prism.Interactivity.InteractionRequest")]

namespace Microsoft.Practices.Prism.Interactivity.InteractionRequest
{
    public class Notification
    {
        public object Content { get; set; }
    }

    public class Confirmation : Notification
    {
        public bool Confirmed { get; set; }
    }

    public class InteractionRequestedEventArgs : EventArgs
    {
        public InteractionRequestedEventArgs(Notification context, Action callback)
        {
            Context = context;
            Callback = callback;
        }

        public Notification Context { get; private set; }

        public Action Callback { get; private set; }
    }

    public class InteractionRequest<T> where T : Notification
    {
        public event EventHandler<InteractionRequestedEventArgs> Raised;

        /// <summary>
        /// The handlers (the view's triggers) run synchronously; with none, callback is not called.
        /// </summary>
        public void Raise(T context, Action<T> callback)
        {
            var handler = Raised;
            if (handler != null)
            {
                handler(this, new InteractionRequestedEventArgs(context, () => callback(context)));
            }
        }
    }

    /// <summary>
    /// Event trigger listening by default to the Raised event of the request bound to SourceObject.
    /// </summary>
    public class InteractionRequestTrigger : EventTrigger
    {
        public InteractionRequestTrigger()
        {
            EventName = "Raised";
        }
    }
}
