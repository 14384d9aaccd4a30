// Stand-in for System.Windows.Interactivity: attached triggers that run actions on an event.
using System.Collections.Specialized;
using System.Reflection;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]

namespace System.Windows.Interactivity
{
    public static class Interaction
    {
        // Private, so that XAML reaches the collection through GetTriggers, which creates it.
        private static readonly DependencyProperty TriggerCollectionProperty =
            DependencyProperty.RegisterAttached("TriggerCollection", typeof(TriggerCollection), typeof(Interaction), new PropertyMetadata());

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            var triggers = (TriggerCollection)obj.GetValue(TriggerCollectionProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection(obj);
                obj.SetValue(TriggerCollectionProperty, triggers);
            }
            return triggers;
        }
    }

    /// <summary>
    /// Triggers of one element; each trigger added is attached to it. Being a Freezable set on
    /// the element, it passes the element's DataContext on to the bindings of the triggers and
    /// their actions.
    /// </summary>
    public class TriggerCollection : FreezableCollection<TriggerBase>
    {
        private readonly DependencyObject _owner;

        internal TriggerCollection(DependencyObject owner)
        {
            _owner = owner;
            ((INotifyCollectionChanged)this).CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null)
                {
                    foreach (TriggerBase trigger in e.NewItems)
                    {
                        trigger.Attach(_owner);
                    }
                }
            };
        }
    }

    public abstract class TriggerAction : Freezable
    {
        internal DependencyObject Target;

        protected internal abstract void Invoke(object parameter);

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
    {
        protected T AssociatedObject
        {
            get { return Target as T; }
        }
    }

    [ContentProperty("Actions")]
    public abstract class TriggerBase : Freezable
    {
        private static readonly DependencyPropertyKey ActionsPropertyKey =
            DependencyProperty.RegisterReadOnly("Actions", typeof(FreezableCollection<TriggerAction>), typeof(TriggerBase), new PropertyMetadata());

        protected TriggerBase()
        {
            // Set as a value of this trigger, so the actions share its inheritance context.
            SetValue(ActionsPropertyKey, new FreezableCollection<TriggerAction>());
        }

        public FreezableCollection<TriggerAction> Actions
        {
            get { return (FreezableCollection<TriggerAction>)GetValue(ActionsPropertyKey.DependencyProperty); }
        }

        public DependencyObject AssociatedObject { get; private set; }

        internal void Attach(DependencyObject obj)
        {
            AssociatedObject = obj;
            OnAttached();
        }

        protected virtual void OnAttached()
        {
        }

        protected void InvokeActions(object parameter)
        {
            foreach (TriggerAction action in Actions)
            {
                action.Target = AssociatedObject;
                action.Invoke(parameter);
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    /// <summary>
    /// Runs its actions, with the event arguments, when SourceObject (or else the element it is
    /// attached to) raises the event named EventName.
    /// </summary>
    public class EventTrigger : TriggerBase
    {
        public static readonly DependencyProperty SourceObjectProperty =
            DependencyProperty.Register("SourceObject", typeof(object), typeof(EventTrigger), new PropertyMetadata((d, e) => ((EventTrigger)d).Subscribe()));

        private string _eventName;
        private object _source;
        private EventInfo _event;
        private Delegate _handler;

        public string EventName
        {
            get { return _eventName; }
            set { _eventName = value; Subscribe(); }
        }

        public object SourceObject
        {
            get { return GetValue(SourceObjectProperty); }
            set { SetValue(SourceObjectProperty, value); }
        }

        protected override void OnAttached()
        {
            Subscribe();
        }

        private void Subscribe()
        {
            if (_event != null)
            {
                _event.RemoveEventHandler(_source, _handler);
                _event = null;
            }
            _source = SourceObject ?? AssociatedObject;
            if (_source == null || _eventName == null)
            {
                return;
            }
            // A source without the event (e.g. before the binding of SourceObject resolves) is skipped.
            _event = _source.GetType().GetEvent(_eventName);
            if (_event == null)
            {
                return;
            }
            _handler = Delegate.CreateDelegate(_event.EventHandlerType, this,
                typeof(EventTrigger).GetMethod("OnEvent", BindingFlags.NonPublic | BindingFlags.Instance));
            _event.AddEventHandler(_source, _handler);
        }

        private void OnEvent(object sender, EventArgs e)
        {
            InvokeActions(e);
        }
    }
}
