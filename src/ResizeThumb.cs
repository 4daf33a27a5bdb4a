/*
 * Resizes the CanvasItem found in the thumb's DataContext by changing its Width/Height and
 * shifting its Canvas Left/Top, so that the item stays put on screen even when it is rotated,
 * scaled and pivoted about its RenderTransformOrigin. Loaded must run before any drag, because it
 * binds designerItem. DragStarted must run before DragDelta, because it stores the rotation angle,
 * scale and origin that DragDelta's formulas read. The resize cursor is chosen on load and again
 * on each RotateComplete event from the item.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace MovieMaker.Controls
{
    /// <summary>
    /// Implements a thumb to resize its associated DesignerItem object.
    /// </summary>
    public class ResizeThumb : Thumb
    {
        /// <summary>
        /// The rotation, its angle in radians, the relative origin and the scale are stored once
        /// per drag in DragStarted, so every DragDelta in that drag uses the same values.
        /// </summary>
        RotateTransform rotateTransform;
        double angle;
        Point transformOrigin;
        CanvasItem designerItem;
        ScaleTransform scaleTransform;

        /// <summary>
        /// Direction of this thumb's edge in degrees, used when choosing a cursor. In DragDelta, a
        /// value that is not a multiple of 90 (a corner, such as 45) switches on uniform scaling.
        /// </summary>
        public double CursorAngle { get; set; }

        /// <summary>
        /// Constructor which registers DragDelta, DragStarted and DragCompleted event handler.
        /// </summary>
        public ResizeThumb()
        {
            DragStarted += new DragStartedEventHandler(ResizeThumb_DragStarted);
            DragDelta += new DragDeltaEventHandler(ResizeThumb_DragDelta);
            DragCompleted += new DragCompletedEventHandler(ResizeThumb_DragCompleted);
            Loaded += new RoutedEventHandler(ResizeThumb_Loaded);
            Unloaded += new RoutedEventHandler(ResizeThumb_Unloaded);
        }

        void ResizeThumb_Unloaded(object sender, RoutedEventArgs e)
        {
            designerItem.RotateComplete -= DesignerItem_RotateComplete;
        }

        void ResizeThumb_Loaded(object sender, RoutedEventArgs e)
        {
            // CursorRotation(0) picks the cursor from CursorAngle alone, before any rotation has
            // been reported.
            designerItem = this.DataContext as CanvasItem;
            CursorRotation(0);

            designerItem.RotateComplete += DesignerItem_RotateComplete;
        }

        void DesignerItem_RotateComplete(object sender, RotateCompletedEventArgs e)
        {
            // Only the angle change carried by the event, in degrees, is combined with
            // CursorAngle.
            CursorRotation(e.AngleChange);
        }

        /// <summary>
        /// Occurs repeatedly during the resizing operation.
        /// </summary>
        void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (designerItem != null)
            {
                double minLeft, minTop, minDeltaHorizontal, minDeltaVertical;
                double widthSource;
                double heightSource;

                double deltaVertical;
                double deltaHorizontal;

                double widthScale;
                double heightScale;

                widthSource = designerItem.ActualWidth;
                heightSource = designerItem.ActualHeight;

                deltaVertical = e.VerticalChange;
                deltaHorizontal = e.HorizontalChange;

                // Corner thumbs on items that allow geometric scaling keep the aspect ratio. Take
                // a 100x50 item dragged right by 20 and down by 5. The width becomes 120 (scale
                // 1.2) and the height 55 (scale 1.1). The larger scale, 1.2, wins, giving 120x60,
                // so deltaHorizontal=20 and deltaVertical=10.
                if (designerItem.SupportGeometricScaling() && CursorAngle % 90 != 0)
                {
                    switch (VerticalAlignment)
                    {
                        case System.Windows.VerticalAlignment.Top:
                            // Math.Min caps how far the height can shrink, so it never drops below
                            // MinHeight. For a Top edge, a positive delta (dragging down) shrinks
                            // the item.
                            minDeltaVertical = Math.Min(deltaVertical, heightSource - designerItem.MinHeight);
                            heightSource -= minDeltaVertical;
                            break;
                        case System.Windows.VerticalAlignment.Bottom:
                            minDeltaVertical = Math.Min(-deltaVertical, heightSource - designerItem.MinHeight);
                            heightSource -= minDeltaVertical;
                            break;
                    }
                    switch (HorizontalAlignment)
                    {
                        case System.Windows.HorizontalAlignment.Left:
                            minDeltaHorizontal = Math.Min(deltaHorizontal, widthSource - designerItem.MinWidth);
                            widthSource -= minDeltaHorizontal;
                            break;
                        case System.Windows.HorizontalAlignment.Right:
                            minDeltaHorizontal = Math.Min(-deltaHorizontal, widthSource - designerItem.MinWidth);
                            widthSource -= minDeltaHorizontal;
                            break;
                    }

                    widthScale = widthSource / designerItem.ActualWidth;
                    heightScale = heightSource / designerItem.ActualHeight;

                    // Fault in one direction will contaminate another direction
                    // in resizing, so uniform scaling is applied.
                    heightScale = widthScale = Math.Max(widthScale, heightScale);

                    widthSource = designerItem.ActualWidth * widthScale;
                    heightSource = designerItem.ActualHeight * heightScale;

                    deltaHorizontal = widthSource - designerItem.ActualWidth;
                    deltaVertical = heightSource - designerItem.ActualHeight;

                    // Turns the growth values back into raw drag deltas. Top and Left edges shrink
                    // on a positive delta, so their sign is flipped before the switches below read
                    // them.
                    if (VerticalAlignment == System.Windows.VerticalAlignment.Top)
                    {
                        deltaVertical = -deltaVertical;
                    }
                    if (HorizontalAlignment == System.Windows.HorizontalAlignment.Left)
                    {
                        deltaHorizontal = -deltaHorizontal;
                    }
                }

                switch (VerticalAlignment)
                {
                    case System.Windows.VerticalAlignment.Top:
                        // minTop is the amount the height shrinks, clamped at MinHeight. Top and
                        // Left move by that amount, turned through -angle and multiplied by the
                        // scale, plus a term weighted by transformOrigin.Y. That term offsets the
                        // pivot moving while the height changes, so the opposite edge stays fixed.
                        minTop = Math.Min(deltaVertical, designerItem.ActualHeight - designerItem.MinHeight);
                        Canvas.SetTop(designerItem, Canvas.GetTop(designerItem) + (minTop * scaleTransform.ScaleY * Math.Cos(-angle) + transformOrigin.Y * minTop * (1 - Math.Cos(-angle))));
                        Canvas.SetLeft(designerItem, Canvas.GetLeft(designerItem) + (minTop * scaleTransform.ScaleX * Math.Sin(-angle) - transformOrigin.Y * minTop * Math.Sin(-angle)));
                        designerItem.Height -= minTop;
                        break;
                    case System.Windows.VerticalAlignment.Bottom:
                        // Only the pivot term is applied for a Bottom edge. At angle 0, cos is 1
                        // and sin is 0, so Left and Top stay the same and only Height changes.
                        minTop = Math.Min(-deltaVertical, designerItem.ActualHeight - designerItem.MinHeight);
                        Canvas.SetTop(designerItem, Canvas.GetTop(designerItem) + transformOrigin.Y * minTop * (1 - Math.Cos(-angle)));
                        Canvas.SetLeft(designerItem, Canvas.GetLeft(designerItem) - minTop * transformOrigin.Y * Math.Sin(-angle));
                        designerItem.Height -= minTop;
                        break;
                }
                switch (HorizontalAlignment)
                {
                    case System.Windows.HorizontalAlignment.Left:
                        // Same scheme as the vertical case, but for width: it uses +angle and
                        // transformOrigin.X, and a Left edge also shifts the item along its
                        // rotated horizontal axis.
                        minLeft = Math.Min(deltaHorizontal, designerItem.ActualWidth - designerItem.MinWidth);
                        Canvas.SetTop(designerItem, Canvas.GetTop(designerItem) + minLeft * scaleTransform.ScaleY * Math.Sin(angle) - transformOrigin.X * minLeft * Math.Sin(angle));
                        Canvas.SetLeft(designerItem, Canvas.GetLeft(designerItem) + minLeft * scaleTransform.ScaleX * Math.Cos(angle) + transformOrigin.X * minLeft * (1 - Math.Cos(angle)));
                        designerItem.Width -= minLeft;
                        break;
                    case System.Windows.HorizontalAlignment.Right:
                        minLeft = Math.Min(-deltaHorizontal, designerItem.ActualWidth - designerItem.MinWidth);
                        Canvas.SetTop(designerItem, Canvas.GetTop(designerItem) - transformOrigin.X * minLeft * Math.Sin(angle));
                        Canvas.SetLeft(designerItem, Canvas.GetLeft(designerItem) + minLeft * transformOrigin.X * (1 - Math.Cos(angle)));
                        designerItem.Width -= minLeft;
                        break;
                }
            }
            // The drag event is marked handled even when no item is bound.
            e.Handled = true;
        }

        /// <summary>
        /// Occurs when the resizing operation starts.
        /// </summary>
        void ResizeThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            if (designerItem != null)
            {
                this.transformOrigin = designerItem.RenderTransformOrigin;

                this.rotateTransform = designerItem.GetRotateTransform();

                // Math.Sin and Math.Cos take radians, so degrees are converted here; 90° becomes
                // π/2.
                angle = rotateTransform.Angle * Math.PI / 180.0;

                this.scaleTransform = designerItem.GetScaleTransform();

                designerItem.Focus();
            }
        }

        void ResizeThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Tells the item that the size change finished, then that the update finished.
            designerItem.OnSizeCompleted();
            designerItem.UpdateCompleted();
        }

        void CursorRotation(double angle)
        {
            // In C#, % keeps the sign, so -30 % 180 is -30. With CursorAngle 0 that is -30, and
            // the check below adds 180, giving 150. A single fold by 180 brings the usual sums
            // into 0–180.
            angle = angle % 180 + CursorAngle;

            if (angle > 180)
            {
                angle -= 180;
            }
            if (angle < 0)
            {
                angle += 180;
            }

            // Splits 0–180 into 45° sectors centred on 0, 45, 90 and 135. Angles above 157.5 wrap
            // back to horizontal. For example, 110 falls in the 67.5–112.5 band, which gives
            // SizeNS.
            if ((angle <= 22.5 && angle >= 0))
            {
                Cursor = Cursors.SizeWE;
            }
            else if (angle <= 67.5 && angle > 22.5)
            {
                Cursor = Cursors.SizeNWSE;
            }
            else if (angle <= 112.5 && angle > 67.5)
            {
                Cursor = Cursors.SizeNS;
            }
            else if (angle <= 157.5 && angle > 112.5)
            {
                Cursor = Cursors.SizeNESW;
            }
            else
            {
                Cursor = Cursors.SizeWE;
            }
        }
    }
}
