/*
 * Provides attached Width and Height properties that set a RectangleGeometry's Rect to a rectangle
 * anchored at (0,0). Each change handler reads the other property back from the same geometry, so
 * setting both in either order ends with the full size. Until the second one is set, it
 * contributes its 0.0 default. On any object that is not a RectangleGeometry, the value is stored
 * but nothing else happens.
 */
using System.Windows;
using System.Windows.Media;

namespace MovieMaker.Controls.CustomAttach;
public static class BindRectangleGeometry
{
    public static readonly DependencyProperty HeightProperty=
        DependencyProperty.RegisterAttached("Height", typeof(double), typeof(BindRectangleGeometry), new PropertyMetadata(0.0, HeightPropertyChanged));
    public static double GetHeight(DependencyObject obj)
    {
        return (double)obj.GetValue(HeightProperty);
    }
    public static void SetHeight(DependencyObject obj, double value)
    {
        obj.SetValue(HeightProperty, value);
    }
    private static void HeightPropertyChanged(DependencyObject d,DependencyPropertyChangedEventArgs e)
    {
        if(d is not RectangleGeometry geometry)
        {
            return;
        }
        if(e.NewValue is not double height)
        {
            return;
        }
        // Width comes from the geometry's own attached value, so Height 40 set before any Width
        // gives Rect 0,0,0,40 until Width changes.
        var width=(double)geometry.GetValue(WidthProperty);
        geometry.Rect=new Rect(new Point(0,0), new Size(width, height));

    }

    public static readonly DependencyProperty WidthProperty=
       DependencyProperty.RegisterAttached("Width", typeof(double), typeof(BindRectangleGeometry), new PropertyMetadata(0.0, WidthPropertyChanged));
    public static double GetWidth(DependencyObject obj)
    {
        return (double)obj.GetValue(WidthProperty);
    }
    public static void SetWidth(DependencyObject obj, double value)
    {
        obj.SetValue(WidthProperty, value);
    }
    private static void WidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not RectangleGeometry geometry)
        {
            return;
        }
        if (e.NewValue is not double width)
        {
            return;
        }
        var height = (double)geometry.GetValue(HeightProperty);
        // Any earlier Rect offset is discarded because the origin is fixed at (0,0). A negative
        // width or height makes the Size constructor throw.
        geometry.Rect = new Rect(new Point(0, 0), new Size(width, height));
    }

}
