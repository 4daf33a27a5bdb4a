/*
 * Draws a blinking caret over the adorned element: one rectangle 1 unit wide, placed by its margin
 * at the given point, with the given height and brush, or the system window color when the brush
 * is null. Once the rectangle loads, its opacity fades from 1 to 0 over 950 ms and repeats
 * forever.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace MovieMaker.Controls
{
    /// <summary>
    /// Adorner for Caret
    /// </summary>
    public class CaretAdorner : Adorner
    {
        Brush lineBrush;
        VisualCollection visualCollection;
        double width = 1;
        Rectangle rect;

        public CaretAdorner(System.Windows.UIElement adornedElement,
           Brush caretBrush, Point point, double height)
            : base(adornedElement)
        {
            this.lineBrush = caretBrush;
            if (lineBrush == null)
            {
                this.lineBrush = new SolidColorBrush(SystemColors.WindowColor);
            }
            this.visualCollection = new VisualCollection(this);
            rect = new Rectangle { Fill = lineBrush };
            rect.Margin = new Thickness(point.X, point.Y, 0, 0);
            rect.Width = width;
            rect.Height = height;
            rect.HorizontalAlignment = HorizontalAlignment.Left;
            rect.VerticalAlignment = VerticalAlignment.Top;
            rect.Loaded += (sender, e) =>
            {
                // Without AutoReverse each repeat jumps back to full opacity, which makes the
                // blink; starting on Loaded means it runs once the rectangle is in the tree.
                DoubleAnimation animation = new DoubleAnimation(0.0, new Duration(TimeSpan.FromMilliseconds(950)));
                animation.From = 1.0;
                animation.RepeatBehavior = RepeatBehavior.Forever;
                rect.BeginAnimation(OpacityProperty, animation);
            };
            this.visualCollection.Add(rect);
        }

        /// <summary>
        /// The rectangle is arranged over the whole adorner; its top-left alignment and fixed size
        /// keep it at the margin offset.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            //set the adorner layout
            rect.Arrange(new Rect(new Point(0, 0), finalSize));
            return finalSize;
        }
        protected override Visual GetVisualChild(int index)
        {
            return this.visualCollection[index];
        }
        protected override int VisualChildrenCount
        {
            get { return this.visualCollection.Count; }
        }
    }
}
