/*
 * Holds a background bitmap, whole-number horizontal and vertical scale factors and a rotation
 * angle as dependency properties for a control template to bind to. The class draws nothing
 * itself; its look comes from the default style the static constructor ties to this type. Defaults
 * are no image, scale 1 on each axis and angle 0.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace MovieMaker.Controls
{
    public class CanvasBackgrondVisual : Control
    {
        public BitmapSource BackgroundImage
        {
            get { return (BitmapSource)GetValue(BackgroundImageProperty); }
            set { SetValue(BackgroundImageProperty, value); }
        }

        public static readonly DependencyProperty BackgroundImageProperty =
            DependencyProperty.Register("BackgroundImage", typeof(BitmapSource), typeof(CanvasBackgrondVisual), new PropertyMetadata(null));


        /// <summary>
        /// Scale factors are ints, so only whole multiples can be set, and with no validation
        /// registered, 0 or negative values are stored as given.
        /// </summary>
        public int ScaleX
        {
            get { return (int)GetValue(ScaleXProperty); }
            set { SetValue(ScaleXProperty, value); }
        }
        public static readonly DependencyProperty ScaleXProperty =
            DependencyProperty.Register("ScaleX", typeof(int), typeof(CanvasBackgrondVisual), new PropertyMetadata(1));


        public int ScaleY
        {
            get { return (int)GetValue(ScaleYProperty); }
            set { SetValue(ScaleYProperty, value); }
        }

        public static readonly DependencyProperty ScaleYProperty =
            DependencyProperty.Register("ScaleY", typeof(int), typeof(CanvasBackgrondVisual), new PropertyMetadata(1));


        public int Angle
        {
            get { return (int)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        public static readonly DependencyProperty AngleProperty =
            DependencyProperty.Register("Angle", typeof(int), typeof(CanvasBackgrondVisual), new PropertyMetadata(0));
        
        /// <summary>
        /// Without a style keyed to this type in the theme resources the control has no template
        /// and shows nothing.
        /// </summary>
        static CanvasBackgrondVisual()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CanvasBackgrondVisual), new FrameworkPropertyMetadata(typeof(CanvasBackgrondVisual)));
        }
    }
}
