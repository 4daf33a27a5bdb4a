/*
 * A templated control, styled by a default style keyed to its type, whose only state is
 * RectResizeVisibility, Visible by default, for its template to bind.
 */
using System.Windows;
using System.Windows.Controls;

namespace MovieMaker.Controls
{
    public class ResizeRotateChrome : Control
    {
        public static readonly DependencyProperty RectResizeVisibilityProperty
           = DependencyProperty.Register("RectResizeVisibility", typeof(Visibility), typeof(ResizeRotateChrome), new PropertyMetadata(Visibility.Visible));
        public Visibility RectResizeVisibility
        {
            get { return (Visibility)GetValue(RectResizeVisibilityProperty); }
            set { SetValue(RectResizeVisibilityProperty, value); }
        }

        static ResizeRotateChrome()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ResizeRotateChrome), new FrameworkPropertyMetadata(typeof(ResizeRotateChrome)));
        }
        
        public ResizeRotateChrome()
        {
            Loaded += ResizeRotateChrome_Loaded;
        }
        
        /// <summary>
        /// Checked on each Loaded event; the property is only ever collapsed here, never set back
        /// to Visible, and stays unchanged when the DataContext is not a CanvasItem.
        /// </summary>
        private void ResizeRotateChrome_Loaded(object sender, RoutedEventArgs e)
        {
            var item = DataContext as CanvasItem;
            if (item != null && item.SupportGeometricScaling())
            {
                this.RectResizeVisibility = Visibility.Collapsed;
            }
        }
    }
}
