/*
 * Shows one ResizeRotateChrome over an adorned content control, arranged to fill the adorner, as
 * its single visual child.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace MovieMaker.Controls
{
    public class ResizeRotateAdorner : Adorner
    {
        private VisualCollection visuals;
        private ResizeRotateChrome chrome;

        protected override int VisualChildrenCount
        {
            get
            {
                return visuals.Count;
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            return visuals[index];
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // 对齐
            chrome.Arrange(new Rect(finalSize));
            return base.ArrangeOverride(finalSize);
        }

        public ResizeRotateAdorner(ContentControl adornedElement)
            : base(adornedElement)
        {
            this.SnapsToDevicePixels = true;
            visuals = new VisualCollection(this);
            chrome = new ResizeRotateChrome();
            // ResizeRotateChrome reads this DataContext on Loaded as a CanvasItem to decide
            // whether to collapse its RectResizeVisibility.
            chrome.DataContext = adornedElement;
            visuals.Add(chrome);
        }
    }
}
