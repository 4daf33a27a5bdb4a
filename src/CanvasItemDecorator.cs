/*
 * Attaches a ResizeRotateAdorner to the item held in the DataContext while this control is loaded,
 * and shows or hides it through DecoratorEnable. Loaded creates the adorner and adds it to the
 * layer later, at Loaded dispatcher priority. Unloaded removes it and clears the field. The wanted
 * visibility is kept in a field, so a toggle made before the adorner exists still applies when it
 * is added.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace MovieMaker.Controls
{
    public class CanvasItemDecorator : Control
    {
        /// <summary>
        /// The default is false, and the change callback runs only on a real change. A decorator
        /// that is never enabled therefore keeps the initial Hidden state, not Collapsed.
        /// </summary>
        public static readonly DependencyProperty DecoratorEnableProperty =
           DependencyProperty.Register("DecoratorEnable", typeof(bool), typeof(CanvasItemDecorator), new FrameworkPropertyMetadata(false, DecoratorEnableProperty_Changed));
        private Adorner adorner;
        /// <summary>
        /// Starts Hidden. After the property has been set, it holds Visible or Collapsed.
        /// </summary>
        private Visibility _adornerVisibility = Visibility.Hidden;
        public CanvasItemDecorator()
        {
            this.Unloaded += CanvasItemDecorator_Unloaded;
            this.Loaded += CanvasItemDecorator_Loaded;
        }

        private void CanvasItemDecorator_Loaded(object sender, RoutedEventArgs e)
        {
            AddResizeRotateAdorner();
        }

        private void AddResizeRotateAdorner()
        {

            AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
            // Only one adorner is added per decorator; Unloaded drops it, so the next Loaded makes
            // and adds a new one.
            if (layer != null && adorner == null)
            {
                // The adorned item comes from the DataContext. If that is not a ContentControl,
                // null is passed on.
                ContentControl designerItem = DataContext as ContentControl;
                adorner = new ResizeRotateAdorner(designerItem);
                // The adorner is added later in the dispatcher queue. Its visibility is read from
                // the field at that point, so a ShowAdorner or HideAdorner call made in between is
                // not lost.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    layer.Add(adorner);
                    adorner.Visibility = _adornerVisibility;
                }), System.Windows.Threading.DispatcherPriority.Loaded);
            }

        }


        private void CanvasItemDecorator_Unloaded(object sender, RoutedEventArgs e)
        {
            if (adorner != null)
            {
                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this);
                // The field is cleared after removal, so a later Loaded makes and adds a new one.
                adornerLayer?.Remove(adorner);
                adorner = null;
            }
        }
        public bool DecoratorEnable
        {
            get => (bool)GetValue(DecoratorEnableProperty);
            set => SetValue(DecoratorEnableProperty, value);
        }
        private static void DecoratorEnableProperty_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered only on this type, so the cast matches the sender.
            CanvasItemDecorator itemDecorator = sender as CanvasItemDecorator;
            if ((bool)e.NewValue)
            {
                itemDecorator.ShowAdorner();
            }
            else
            {
                itemDecorator.HideAdorner();
            }
        }
        private void HideAdorner()
        {
            _adornerVisibility = Visibility.Collapsed;
            if (adorner != null)
            {
                adorner.Visibility = _adornerVisibility;
            }
        }
        private void ShowAdorner()
        {
            _adornerVisibility = Visibility.Visible;
            if (adorner != null)
            {
                adorner.Visibility = _adornerVisibility;
            }
        }

    }
}
