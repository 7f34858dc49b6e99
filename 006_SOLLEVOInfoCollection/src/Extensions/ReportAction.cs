using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace SOLLEVO.InfoCollection.Extensions
{
    public class ReportAction
    {
        public static readonly DependencyProperty EventIDProperty =
            DependencyProperty.RegisterAttached("EventID",
                                                typeof(string),
                                                typeof(ReportAction),
                                                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty EventNameProperty =
            DependencyProperty.RegisterAttached("EventName",
                                                typeof(string),
                                                typeof(ReportAction),
                                                new PropertyMetadata(string.Empty, OnEventNameChanged));

        public static readonly DependencyProperty ParametersProperty =
            DependencyProperty.RegisterAttached("Parameters",
                                                typeof(System.Collections.ObjectModel.ObservableCollection<Parameter>),
                                                typeof(Button),
                                                new PropertyMetadata(new System.Collections.ObjectModel.ObservableCollection<Parameter>()));

        public static string GetEventID(DependencyObject obj)
        {
            return (string)obj.GetValue(EventIDProperty);
        }

        public static void SetEventID(DependencyObject obj, string value)
        {
            obj.SetValue(EventIDProperty, value);
        }

        public static string GetEventName(DependencyObject obj)
        {
            return (string)obj.GetValue(EventNameProperty);
        }

        public static void SetEventName(DependencyObject obj, string value)
        {
            obj.SetValue(EventNameProperty, value);
        }

        public static System.Collections.ObjectModel.ObservableCollection<Parameter> GetParameters(DependencyObject obj)
        {
            return (System.Collections.ObjectModel.ObservableCollection<Parameter>)obj.GetValue(ParametersProperty);
        }

        public static void SetParameters(DependencyObject obj, System.Collections.ObjectModel.ObservableCollection<Parameter> value)
        {
            obj.SetValue(ParametersProperty, value);
        }

        private static void OnEventNameChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            if (dp is FrameworkElement)
            {
                var eventName = GetEventName(dp);
                var parameters = new System.Collections.ObjectModel.ObservableCollection<Parameter>();
                parameters.CollectionChanged += (ss, arg) =>
                {
                    var dataContext = Parameter.GetDataContext(dp);
                    foreach (var item in arg.NewItems)
                    {
                        if (item is Parameter itemEx)
                        {
                            itemEx.DataContext = dataContext;
                        }
                    }
                };
                SetParameters(dp, parameters);
                System.Windows.Interactivity.EventTrigger eventTrigger = new System.Windows.Interactivity.EventTrigger(eventName)
                {
                    SourceObject = dp
                };
                eventTrigger.PreviewInvoke += (sender, arg) =>
                {
                    Invoke(GetParameters(dp), GetEventID(dp));
                };
                eventTrigger.Attach(dp);
            }
        }

        protected static void Invoke(System.Collections.ObjectModel.ObservableCollection<Parameter> parameters, string eventID)
        {
            if (Application.Current.MainWindow == null) { return; }
            var collection = EventAttachExtension.GetInfoCollection(Application.Current.MainWindow);
            if (collection == null) { return; }
            if (parameters.GroupBy(x => x.PropertyName).Select(x => x.Key).Count() != parameters.Count) { throw new ArgumentException(eventID + " :重复的parameter name"); }
            var properties = parameters.ToDictionary(p => p.PropertyName, p => p.Value?.ToString());
            collection.ReportEvent(new Environments.EventReport(eventID, properties));
        }
    }
}
