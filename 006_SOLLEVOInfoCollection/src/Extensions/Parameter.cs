using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;

namespace SOLLEVO.InfoCollection.Extensions
{
    [DebuggerDisplay("{PropertyName},{Value}")]
    public class Parameter : FrameworkElement
    {
        public static readonly DependencyProperty DataContextProperty =
    DependencyProperty.RegisterAttached("DataContext", typeof(object), typeof(Parameter), new PropertyMetadata(null, OnDataContextChanged));
        public static readonly DependencyProperty PropertyNameProperty =
            DependencyProperty.Register("PropertyName", typeof(string), typeof(Parameter), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty ValueProperty =
     DependencyProperty.Register("Value", typeof(object), typeof(Parameter), new PropertyMetadata(null, OnValuePropertyChanged));

        private static DependencyObject _dataContextElement;

        public Parameter()
        {
            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                var p = PropertyName;
                var d = DataContext;
            }), DispatcherPriority.DataBind);
        }

        public static object GetDataContext(DependencyObject obj)
        {
            return obj.GetValue(DataContextProperty);
        }

        public static void SetDataContext(DependencyObject obj, object value)
        {
            obj.SetValue(DataContextProperty, value);
        }

        private static void OnDataContextChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            _dataContextElement = e.NewValue as FrameworkElement;
        }

        public string PropertyName
        {
            get
            {
                return (string)GetValue(PropertyNameProperty);
            }
            set
            {
                SetValue(PropertyNameProperty, value);
            }
        }

        public object Value
        {
            get
            {
                return (object)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        private static void OnValuePropertyChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
