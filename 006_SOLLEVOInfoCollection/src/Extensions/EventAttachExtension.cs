using System.Windows;

namespace SOLLEVO.InfoCollection.Extensions
{
    public static class EventAttachExtension
    {
        public static readonly DependencyProperty InfoCollectionProperty =
            DependencyProperty.RegisterAttached("InfoCollection",
                                                typeof(InfoCollection),
                                                typeof(EventAttachExtension),
                                                new PropertyMetadata(null));

        public static InfoCollection GetInfoCollection(DependencyObject obj)
        {
            return (InfoCollection)obj.GetValue(InfoCollectionProperty);
        }

        public static void SetInfoCollection(DependencyObject obj, InfoCollection value)
        {
            obj.SetValue(InfoCollectionProperty, value);
        }
    }
}
