/*
 * Draws a custom caret line (CaretAdorner) on the adorner layer of the nearest Canvas ancestor.
 * The caret's position inside the text box is mapped to canvas coordinates through the Viewbox
 * scale, any ScaleTransform on the item and the item's Canvas offsets. The caret rectangle is read
 * by reflection from WPF's internal TextSelection, with the native caret element's private fields
 * as a fallback. Keyboard focus turns the custom caret on and off. Text, selection, render and
 * size changes redraw it, and each redraw first removes any earlier CaretAdorner. OnApplyTemplate
 * finds the canvas, item and viewbox, and Dispose unhooks the size handlers.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace MovieMaker.Controls
{
    public class CaretRichTextBox : RichTextBox, IDisposable
    {
        /// <summary>
        /// The change callback redraws the caret only after initialization and only while the box
        /// has focus, so setting the brush early does nothing.
        /// </summary>
        public static readonly DependencyProperty CaretLineBrushProperty = DependencyProperty.Register(
                                           "CaretLineBrush",
                                           typeof(Brush),
                                           typeof(CaretRichTextBox),
                                           new PropertyMetadata(new SolidColorBrush(SystemColors.WindowColor), CaretLineBrushChangedCallback));

        public Brush CaretLineBrush
        {
            get => (Brush)GetValue(CaretLineBrushProperty);
            set => SetValue(CaretLineBrushProperty, value);
        }
        private Canvas caretCanvas = null;
        private Viewbox viewbox = null;
        private static void CaretLineBrushChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CaretRichTextBox caretRichTextBox = d as CaretRichTextBox;
            if (caretRichTextBox != null && caretRichTextBox.IsInitialized)
            {
                if (caretRichTextBox.showCaret)
                {
                    caretRichTextBox.AddCaretLayout();
                }
            }
        }
        /// <summary>
        /// Looked up lazily. Whenever the field is null, reading the property runs the lookup
        /// again, which also resets canvasItem.
        /// </summary>
        protected Viewbox ViewBox
        {
            get
            {
                if (viewbox == null)
                    FindCanvasItemViewBox();
                return viewbox;
            }
            set => viewbox = value;
        }
        private FrameworkElement canvasItem;

        private bool _isBubbleModel = false;
        public bool IsBubbleModel
        {
            get => _isBubbleModel;
            set
            {
                _isBubbleModel = value;
                // Clearing the viewbox here makes the next ViewBox read look up the item and
                // viewbox again under the new mode.
                RemoveViewbox();
            }

        }
        public CaretRichTextBox() : base()
        {
            CaretBrush = Brushes.White;
        }

        private void CaretCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            AddCaretLayout();
        }


        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (caretCanvas != null)
            {
                caretCanvas.SizeChanged -= CaretCanvas_SizeChanged;
            }
            // FindParent walks the logical Parent chain, not the visual tree. Without a Canvas
            // ancestor, caretCanvas stays null and no caret is drawn.
            caretCanvas = this.FindParent<Canvas>(this);
            if (caretCanvas != null)
            {
                // Removing the handler before adding it keeps a single subscription when the same
                // canvas is found again.
                caretCanvas.SizeChanged -= CaretCanvas_SizeChanged;
                caretCanvas.SizeChanged += CaretCanvas_SizeChanged;
            }
            FindCanvasItemViewBox();
        }
        protected void FindCanvasItemViewBox()
        {
            // In bubble mode the item is the direct parent and the viewbox is that parent's
            // parent. Otherwise the item is the nearest CanvasItem ancestor, and the viewbox is
            // the element named "contentViewBox" in the parent ContentControl's template.
            if (IsBubbleModel)
            {
                canvasItem = this.Parent as FrameworkElement;
            }
            else
            {
                canvasItem = this.FindParent<CanvasItem>(this);
            }

            if (viewbox != null)
            {
                viewbox.SizeChanged -= CaretCanvas_SizeChanged;
            }
            if (IsBubbleModel)
            {
                viewbox = canvasItem.Parent as Viewbox;
            }
            else
            {
                viewbox = this.FindControl<Viewbox>("contentViewBox");
            }
            if (viewbox != null)
            {
                // The viewbox's size changes also redraw the caret, because its scale feeds
                // CalculateScale.
                viewbox.SizeChanged -= CaretCanvas_SizeChanged;
                viewbox.SizeChanged += CaretCanvas_SizeChanged;
            }
        }
        private void RemoveViewbox()
        {
            if (viewbox != null)
            {
                viewbox.SizeChanged -= CaretCanvas_SizeChanged;
            }
            viewbox = null;
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // Each render pass redraws the caret and applies the wrapping and padding again.
            AddCaretLayout();
            UpdateWrap();
        }
        private bool showCaret;
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            // The flag is set before the deferred redraw, because AddCaretLayout returns early
            // while it is false.
            showCaret = true;
            AddCaretAdornerLayout();
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            // Clearing the flag first ensures that a deferred redraw still queued draws nothing.
            showCaret = false;
            ClearCaretLayout();
        }
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            AddCaretAdornerLayout();
            UpdateWrap();
        }
        protected override void OnSelectionChanged(RoutedEventArgs e)
        {
            base.OnSelectionChanged(e);
            TextPointer start = Selection.Start;
            TextPointer end = Selection.End;
            TextRange tr = new TextRange(start, end);
            // Only an empty selection, meaning a bare caret, is redrawn. A non-empty selection
            // leaves the custom caret as it was.
            if (string.IsNullOrEmpty(tr.Text))
            {
                AddCaretLayout();
            }
        }

        /// <summary>
        /// Sets the FlowDocument's non-public TextWrapping property by reflection: Wrap in bubble
        /// mode, NoWrap otherwise. If the property is not found, the null result throws inside the
        /// try and is swallowed, but the page padding is still set to zero.
        /// </summary>
        protected void UpdateWrap()
        {
            try
            {
                var textWrap = TextWrapping.NoWrap;
                if (IsBubbleModel)
                {
                    textWrap = TextWrapping.Wrap;
                }
                GetPrivateProperty(Document, "TextWrapping")
                    .SetValue(Document, textWrap);
            }
            catch (Exception)
            {
            }
            Document.PagePadding = new Thickness(0);

        }
        /// <summary>
        /// These helpers search only non-public members, so a public member of the same name is not
        /// found and null is returned.
        /// </summary>
        PropertyInfo GetPrivateProperty(object obj, string name)
        {
            BindingFlags bindFlags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty;
            return obj.GetType().GetProperty(name, bindFlags);
        }
        MethodInfo GetPrivateMethod(object obj, string name)
        {
            BindingFlags bindFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.InvokeMethod;
            return obj.GetType().GetMethod(name, bindFlags);

        }
        FieldInfo GetPrivateField(object obj, string name)
        {
            BindingFlags bindFlags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField;
            return obj.GetType().GetField(name, bindFlags);

        }
        /// <summary>
        /// Calls IdentifyCaretPosition on the internal selection, then CalculateCaretRectangle with
        /// the current CaretPosition. Any reflection or invocation failure leaves the result as
        /// Rect.Empty.
        /// </summary>
        private Rect GetCaretRectangle()
        {
            Rect caretRectangle = Rect.Empty;
            try
            {
                var textSelection = GetPrivateProperty(this, "TextSelectionInternal").GetValue(this, null) as TextSelection;
                GetPrivateMethod(textSelection, "IdentifyCaretPosition").Invoke(textSelection, new object[] { textSelection });

                var calculateCaretRectangleMethod = GetPrivateMethod(textSelection, "CalculateCaretRectangle");
                caretRectangle = (Rect)calculateCaretRectangleMethod.Invoke(textSelection, new object[] { textSelection, CaretPosition });
            }
            catch (Exception)
            {
            }
            return caretRectangle;
        }
        /// <summary>
        /// Builds a rectangle 1 unit wide from the caret element's private _left, _top and
        /// _win32Height fields. If the caret element is absent, the result is Rect.Empty, and a
        /// failed field read throws inside the try, which also gives Rect.Empty.
        /// </summary>
        private Rect GetCaretElementRectangle()
        {
            var textSelection = GetPrivateProperty(this, "TextSelectionInternal")?.GetValue(this, null) as TextSelection;
            var caretElement = GetPrivateProperty(textSelection, "CaretElement")?.GetValue(textSelection, null) as Adorner;
            var caretRectangle = Rect.Empty;
            try
            {
                if (caretElement != null)
                {
                    var left = GetPrivateField(caretElement, "_left")?.GetValue(caretElement);
                    var top = GetPrivateField(caretElement, "_top")?.GetValue(caretElement);
                    var win32Height = GetPrivateField(caretElement, "_win32Height")?.GetValue(caretElement);
                    caretRectangle = new Rect((double)left, (double)top, 1, (double)win32Height);
                }
            }
            catch (Exception)
            {

            }

            return caretRectangle;
        }

        /// <summary>
        /// Returns the element itself if it is already a T. It returns null once the logical tree
        /// ends without a match.
        /// </summary>
        private T FindParent<T>(FrameworkElement element) where T : FrameworkElement
        {
            if (element == null)
                return null;
            if (element is T)
            {
                return (T)element;
            }
            FrameworkElement parent = element.Parent as FrameworkElement;
            return FindParent<T>(parent);
        }

        /// <summary>
        /// Replaces the caret adorner with one at the current caret, while the box has the keyboard
        /// focus and its canvas has an adorner layer, so there is at most one caret.
        /// </summary>
        public void AddCaretLayout()
        {
            // Clearing always comes first, so even when nothing new is drawn, no stale caret is
            // left behind.
            ClearCaretLayout();
            if (!showCaret || caretCanvas == null)
            {
                return;
            }
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(caretCanvas);
            if (layer != null)
            {
                // The native caret's stored place stands in when the selection gives no rectangle.
                Rect rect = GetCaretRectangle();
                if (rect.IsEmpty)
                {
                    rect = GetCaretElementRectangle();
                }
                if (!rect.IsEmpty)
                {
                    UpdateAdorner(layer, rect);
                }
            }
        }

        /// <summary>
        /// Layout has not placed the caret yet, so the caret is drawn later, at Loaded priority.
        /// </summary>
        private void AddCaretAdornerLayout()
        {
            this.Dispatcher.BeginInvoke(new Action(AddCaretLayout), System.Windows.Threading.DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Maps the caret rectangle to canvas space. For example, with rect X=10, Y=4, height 16,
        /// scale 2 by 1.5 and item offsets 100 and 50, the point is ((int)20 + 100, 6 + 50) = (120,
        /// 56) and the height is 24. Only X is truncated to an integer before the offset is added.
        /// </summary>
        private void UpdateAdorner(AdornerLayer layer, Rect rect)
        {

            CalculateScale(out var scaleX, out var scaleY);
            var itemLeft = Canvas.GetLeft(canvasItem);
            var itemTop = Canvas.GetTop(canvasItem);
            // In bubble mode the offsets come from the enclosing CanvasItem plus the Viewbox
            // margin, since canvasItem is then only the direct parent.
            if (IsBubbleModel)
            {
                var item = this.FindParent<CanvasItem>(canvasItem);
                itemLeft = Canvas.GetLeft(item) + ViewBox.Margin.Left;
                itemTop = Canvas.GetTop(item) + ViewBox.Margin.Top;
            }
            Point point = new Point(rect.X, rect.Y);
            point.X = (int)(point.X * scaleX) + itemLeft;
            point.Y = point.Y * scaleY + itemTop;
            var height = rect.Height * scaleY;
            CaretAdorner caretAdorner = new CaretAdorner(caretCanvas, CaretLineBrush, point, height);
            layer.Add(caretAdorner);

        }
        /// <summary>
        /// Only CaretAdorner instances are removed, so other adorners on the same canvas, such as
        /// snapping guides, stay.
        /// </summary>
        private void ClearCaretLayout()
        {
            if (caretCanvas == null)
            {
                return;
            }
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(caretCanvas);
            if (adornerLayer != null)
            {
                var hostItems = adornerLayer.GetAdorners(caretCanvas);
                if (hostItems != null && hostItems.Length > 0)
                {
                    foreach (var adornerItem in hostItems)
                    {
                        if (adornerItem is CaretAdorner)
                        {
                            adornerLayer.Remove(adornerItem);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Any failure returns null: a parent that is not a ContentControl, a missing template, or
        /// an element of the wrong type.
        /// </summary>
        private T FindControl<T>(string name) where T : FrameworkElement
        {
            try
            {
                ContentControl content = this.Parent as ContentControl;
                var ctl = content.Template.FindName(name, content);
                return (T)ctl;
            }
            catch (Exception)
            {
            }
            return null;
        }
        /// <summary>
        /// The scale is the Viewbox size over this box's size, multiplied by the first
        /// ScaleTransform in the item's TransformGroup. For example, a 300×60 viewbox over a 150×40
        /// box gives 2 and 1.5, and a 0.5 scale makes that 1 and 0.75. A zero actual size gives
        /// infinity or NaN in the division.
        /// </summary>
        private void CalculateScale(out double scaleX, out double scaleY)
        {
            scaleX = 1;
            scaleY = 1;
            if (ViewBox != null)
            {
                scaleX = ViewBox.ActualWidth / ActualWidth;
                scaleY = ViewBox.ActualHeight / ActualHeight;
            }
            var transformGroup = canvasItem?.RenderTransform as TransformGroup;
            if (transformGroup != null)
            {
                // Other transforms in the group, such as rotations, are not included in the scale.
                if (transformGroup.Children.Any(t => t is ScaleTransform))
                {
                    var scaleTransform = transformGroup.Children.FirstOrDefault(t => t is ScaleTransform) as ScaleTransform;
                    scaleX = scaleX * scaleTransform.ScaleX;
                    scaleY = scaleY * scaleTransform.ScaleY;
                }
            }
        }

        /// <summary>
        /// showCaret is cleared first, so the brush change on the next line, which fires the change
        /// callback, does not redraw the caret.
        /// </summary>
        public void Dispose()
        {
            showCaret = false;
            CaretLineBrush = null;
            ClearCaretLayout();
            // If the viewbox field is already null, this getter runs the lookup again, which hooks
            // a handler; the next line unhooks it.
            if (ViewBox != null)
                ViewBox.SizeChanged -= CaretCanvas_SizeChanged;
            if (caretCanvas != null)
                caretCanvas.SizeChanged -= CaretCanvas_SizeChanged;

            ViewBox = null;
            caretCanvas = null;
            canvasItem = null;
        }


    }
}
