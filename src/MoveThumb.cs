/*
 * A Thumb that drags the CanvasItem held in its DataContext. DragStarted stores the item and its
 * rotation and focuses the item. DragDelta turns each delta into canvas space, shifts the item's
 * Canvas.Left and Top, and shows snapping. DragCompleted clears the snapping and, if the drag
 * moved anything, notifies the item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace MovieMaker.Controls
{
    public class MoveThumb : Thumb
    {
        private RotateTransform rotateTransform;
        private CanvasItem designerItem;
        public MoveThumb()
        {
            DragStarted += MoveThumb_DragStarted;
            DragDelta += MoveThumb_DragDelta;
            DragCompleted += MoveThumb_DragCompleted;
        }

        private void MoveThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            var parent = this.designerItem.Parent as DiagramCanvas;
            parent?.ClearSnapping(designerItem);
            // A press without movement skips the move and update notifications.
            if (e.VerticalChange != 0 || e.HorizontalChange != 0)
            {
                designerItem.OnMoveCompleted();
                designerItem.UpdateCompleted();
            }
        }

        private void MoveThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            designerItem = this.DataContext as CanvasItem;
            if (designerItem != null)
            {
                rotateTransform = designerItem.GetRotateTransform();
                designerItem.Focus();
            }
        }
        private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (designerItem != null)
            {
                // Items with SelectEnable false receive the drag events but do not move.
                if (!designerItem.SelectEnable)
                {
                    return;
                }
                Point dragDelta = new Point(e.HorizontalChange, e.VerticalChange);
                if (rotateTransform != null)
                {
                    // The thumb reports deltas in the item's rotated frame. With a 90° rotation
                    // about the origin, a delta of (10, 0) becomes (0, 10) on the canvas.
                    dragDelta = rotateTransform.Transform(dragDelta);
                }
                Canvas.SetLeft(designerItem, Canvas.GetLeft(designerItem) + dragDelta.X);
                Canvas.SetTop(designerItem, Canvas.GetTop(designerItem) + dragDelta.Y);
                var parent = this.designerItem.Parent as DiagramCanvas;
                parent?.ShowSnapping(designerItem);
            }
        }
    }
}
