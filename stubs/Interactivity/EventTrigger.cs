// Replacement for System.Windows.Interactivity's EventTrigger, which NuGet here does not serve.
// It has only what ReportAction uses: attached to an object, it listens to the named event of its
// source object (the attached object when no source is set) and raises PreviewInvoke each time
// that event fires.
using System;
using System.Reflection;
using System.Windows;

namespace System.Windows.Interactivity
{
    public class EventTrigger
    {
        private static readonly MethodInfo OnEventMethod =
            typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);

        private readonly string _eventName;

        public EventTrigger(string eventName) => _eventName = eventName;

        public object SourceObject { get; set; }

        public event EventHandler PreviewInvoke;

        public void Attach(DependencyObject dependencyObject)
        {
            var source = SourceObject ?? dependencyObject;
            var eventInfo = source.GetType().GetEvent(_eventName)
                ?? throw new ArgumentException($"{source.GetType().Name} has no event {_eventName}");
            eventInfo.AddEventHandler(source, Delegate.CreateDelegate(eventInfo.EventHandlerType, this, OnEventMethod));
        }

        private void OnEvent(object sender, EventArgs e) => PreviewInvoke?.Invoke(this, e);
    }
}
