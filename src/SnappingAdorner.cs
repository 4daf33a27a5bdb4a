/*
 * Draws alignment guide lines across a canvas for one element being edited. The lines are worked
 * out once, in the constructor, from the element's Canvas.Left, Canvas.Top, Width and Height and
 * the canvas's render size; nothing recomputes them when the element moves. At most one vertical
 * guide (center, left or right edge) and one horizontal guide (center, top or bottom) are added,
 * each a Line spanning the canvas and arranged over the adorner's full size.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace MovieMaker.Controls
{
    public class SnappingAdorner : Adorner
    {
        Brush lineBrush;
        VisualCollection visualCollection;
        FrameworkElement editElement;

        public SnappingAdorner(UIElement canvas, FrameworkElement currentElement, Brush lineBrush)
            : base(canvas)
        {
            this.lineBrush = lineBrush;
            if (lineBrush == null)
            {
                this.lineBrush = new SolidColorBrush(SystemColors.WindowColor);
            }
            this.visualCollection = new VisualCollection(this);
            editElement = currentElement;
            CalculateGuideLines();
        }

        /// <summary>
        /// Builds a canvas-wide line in canvas coordinates. Vertical guides pass Bottom with
        /// isHorizontal false, so y runs 0 to height and x comes from the horizontal alignment:
        /// Center gives halfX, Left 0, Right width. Horizontal guides pass Right with isHorizontal
        /// true, so x runs 0 to width and y comes from the vertical alignment. On an 800x600 canvas
        /// the center vertical guide is (400,0)-(400,600) and the bottom guide (0,600)-(800,600).
        /// </summary>
        Line CreateGuideLine(HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, double width, double height, bool isHorizontal)
        {
            double x1, x2, y1;
            double y2 = 0;
            double halfX = width / 2;
            double halfY = height / 2;
            if (verticalAlignment == VerticalAlignment.Center)
            {
                y1 = halfY;
                y2 = halfY;
            }
            else if (verticalAlignment == VerticalAlignment.Bottom)
            {
                y1 = 0;
                // height guiding
                if (horizontalAlignment == HorizontalAlignment.Right && isHorizontal)
                {
                    y1 = height;
                }
                y2 = height;
            }
            else
            {
                y1 = 0;
                y2 = 0;
            }
            if (horizontalAlignment == HorizontalAlignment.Center)
            {
                x1 = halfX;
                x2 = halfX;
            }
            else if (horizontalAlignment == HorizontalAlignment.Right)
            {
                x1 = 0;
                // width guiding
                if (verticalAlignment == VerticalAlignment.Bottom && !isHorizontal)
                {
                    x1 = width;
                }
                x2 = width;
            }
            else
            {
                x1 = 0;
                x2 = 0;
            }

            return new Line { Stroke = lineBrush, StrokeThickness = 1, X1 = x1, Y1 = y1, X2 = x2, Y2 = y2 };
        }

        void CalculateGuideLines()
        {
            double left = Canvas.GetLeft(editElement);
            double top = Canvas.GetTop(editElement);
            double width = editElement.Width;
            double height = editElement.Height;
            // snapping threshold
            var threshold = 1;
            // RenderSize comes from the canvas's last layout pass, so before that pass both sizes
            // are 0.
            var canvasWidth = AdornedElement.RenderSize.Width;
            var canvasHeight = AdornedElement.RenderSize.Height;

            // A guide is chosen when the element's horizontal span, widened by the threshold of 1
            // on each side, strictly contains the canvas center, 0 or canvasWidth, tested in that
            // order; the else-if chain keeps only the first match. Example: canvasWidth 800, left
            // 350, width 100: 349 < 400 < 451 gives the center guide, even if the element also
            // spans an edge. A NaN left or width fails every comparison, so no guide is added.
            if (left - threshold < canvasWidth / 2 && canvasWidth / 2 < left + threshold + width)
            {
                // center guiding
                var guideLine = CreateGuideLine(HorizontalAlignment.Center, VerticalAlignment.Bottom, canvasWidth, canvasHeight, false);
                this.visualCollection.Add(guideLine);
            }
            else if (left - threshold < 0 && 0 < left + threshold + width)
            {
                // left guiding
                var guideLine = CreateGuideLine(HorizontalAlignment.Left, VerticalAlignment.Bottom, canvasWidth, canvasHeight, false);
                this.visualCollection.Add(guideLine);
            }
            else if (left - threshold < canvasWidth && canvasWidth < left + threshold + width)
            {
                // right guiding
                var guideLine = CreateGuideLine(HorizontalAlignment.Right, VerticalAlignment.Bottom, canvasWidth, canvasHeight, false);
                this.visualCollection.Add(guideLine);
            }
            // vertical
            if (top - threshold < canvasHeight / 2 && canvasHeight / 2 < top + threshold + height)
            {
                var guideLine = CreateGuideLine(HorizontalAlignment.Right, VerticalAlignment.Center, canvasWidth, canvasHeight, true);
                this.visualCollection.Add(guideLine);
            }
            else if (top - threshold < 0 && 0 < top + threshold + height)
            {
                var guideLine = CreateGuideLine(HorizontalAlignment.Right, VerticalAlignment.Top, canvasWidth, canvasHeight, true);
                this.visualCollection.Add(guideLine);
            }
            else if (top - threshold < canvasHeight && canvasHeight < top + threshold + height)
            {
                var guideLine = CreateGuideLine(HorizontalAlignment.Right, VerticalAlignment.Bottom, canvasWidth, canvasHeight, true);
                this.visualCollection.Add(guideLine);
            }
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Set the adorner layout
            if (visualCollection != null)
            {
                // Every child is a Line, because CalculateGuideLines only ever adds Lines.
                foreach (Line visual in visualCollection)
                {
                    visual.Arrange(new Rect(new Point(0, 0), finalSize));
                }
            }
            return finalSize;
        }

        protected override Visual GetVisualChild(int index)
        {
            return visualCollection[index];
        }

        protected override int VisualChildrenCount
        {
            get { return visualCollection.Count; }
        }
    }
}
