/*
 * A content control for items sitting directly on a DiagramCanvas that handles selection, editing
 * and its own render transforms. A mouse press makes it the canvas selection and ends another
 * item's edit; a double-click starts editing it. Scale, skew and rotate live as children of one
 * TransformGroup in RenderTransform, each created on first request; size changes and ScaleSpeed
 * update the scale child. After a rotation, OnRotateCompleted raises a bubbling routed event and
 * then the ChangedCompleted delegate, and Dispose detaches the size handler and drops template
 * parts.
 */
using MovieMaker.Controls.Interfaces;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MovieMaker.Controls
{
    [TemplatePart(Name = "contentViewBox", Type = typeof(Viewbox))]
    [TemplatePart(Name = "PART_MoveThumb", Type = typeof(MoveThumb))]
    public class CanvasItem : ContentControl, ISelectable, IEditable, IDisposable
    {
        #region Variables
        /// <summary>
        /// Raw angle in degrees, kept unnormalized; only the Rotate getter folds it into range.
        /// SetRotate never writes it, so it can differ from the RotateTransform's angle.
        /// </summary>
        private double rotate = 0;
        
        private Guid id;
        private Viewbox contentBox;
        private MoveThumb moveThumb;
        /// <summary>
        /// A public delegate field rather than an event, so outside code can replace or clear the
        /// whole list; UpdateCompleted invokes it and Dispose nulls it.
        /// </summary>
        public EventHandler ChangedCompleted;
        #endregion

        #region Properties

        /// <summary>
        /// Defaults to true; changes show or collapse the move thumb, and a mouse press only makes
        /// the item the canvas selection while it is true.
        /// </summary>
        public static readonly DependencyProperty SelectEnableProperty = DependencyProperty.Register("SelectEnable", typeof(bool), typeof(CanvasItem), new FrameworkPropertyMetadata(true, SelectEnablePropertyChangedCallback));
        public bool SelectEnable
        {
            get { return (bool)GetValue(SelectEnableProperty); }
            set { SetValue(SelectEnableProperty, value); }
        }
        private static void SelectEnablePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CanvasItem instance)
            {
                instance.UpdateMoveEnable();
            }
        }

        public static readonly DependencyProperty SelectedProperty = DependencyProperty.Register("Selected", typeof(bool), typeof(CanvasItem), new FrameworkPropertyMetadata(false));
        public bool Selected
        {
            get { return (bool)GetValue(SelectedProperty); }
            set { SetValue(SelectedProperty, value); }
        }

        public static readonly DependencyProperty EditableProperty = DependencyProperty.Register("Editable", typeof(bool), typeof(CanvasItem), new FrameworkPropertyMetadata(true));
        public bool Editable
        {
            get { return (bool)GetValue(EditableProperty); }
            set { SetValue(EditableProperty, value); }
        }
        public static readonly DependencyProperty EditingProperty = DependencyProperty.Register("Editing", typeof(bool), typeof(CanvasItem), new FrameworkPropertyMetadata(false));
        public bool Editing
        {
            get { return (bool)GetValue(EditingProperty); }
            set { SetValue(EditingProperty, value); }
        }

        /// <summary>
        /// Change callbacks run only on changes, so the 0.0 default never flattens a new item's
        /// scale; each change also triggers a new measure pass.
        /// </summary>
        public static readonly DependencyProperty ScaleSpeedProperty =
            DependencyProperty.Register("ScaleSpeed",
                                         typeof(double),
                                         typeof(CanvasItem),
                                         new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure, ScaleSpeed_Changed));

        public double ScaleSpeed
        {
            get { return (double)GetValue(ScaleSpeedProperty); }
            set { SetValue(ScaleSpeedProperty, value); }
        }

        /// <summary>
        /// Writes one value to both axes of the first ScaleTransform, so 1.5 gives 150% on each.
        /// Unlike GetScaleTransform it creates nothing: with no TransformGroup or no scale child
        /// the change is ignored.
        /// </summary>
        static void ScaleSpeed_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var canvasItem = sender as CanvasItem;
            TransformGroup transformGroup = canvasItem.RenderTransform as TransformGroup;
            ScaleTransform scaleTransform = transformGroup?.Children.OfType<ScaleTransform>().FirstOrDefault();
            if (scaleTransform != null)
            {
                scaleTransform.ScaleX = scaleTransform.ScaleY = (double)e.NewValue;
            }
        }
        
        #endregion

        #region Public Event
        public static readonly RoutedEvent RotateCompleteEvent = EventManager.RegisterRoutedEvent("RotateComplete", RoutingStrategy.Bubble, typeof(RotateCompletedEventHandler), typeof(CanvasItem));

        public event RotateCompletedEventHandler RotateComplete
        {
            add { AddHandler(RotateCompleteEvent, value); }
            remove { RemoveHandler(RotateCompleteEvent, value); }
        }

        /// <summary>
        /// The angle is stored before RaiseEvent so routed handlers already read the new Rotate,
        /// and ChangedCompleted fires after them. AngleChange replaces the stored angle rather than
        /// being added to it.
        /// </summary>
        public void OnRotateCompleted(RotateCompletedEventArgs e)
        {
            rotate = e.AngleChange;
            RaiseEvent(e);
            UpdateCompleted();
        }

        /// <summary>
        /// Maps the RenderTransformOrigin point into the canvas, render transforms included, then
        /// divides by the canvas size. Example: canvas 800x600, item 100x50 at left 350, top 275,
        /// origin (0.5, 0.5): (50, 25) maps to (400, 300), giving (0.5, 0.5). Without a
        /// DiagramCanvas visual parent it returns (0, 0).
        /// </summary>
        public virtual Point GetDataPoint()
        {
            Point dataPoint = new Point();
            if (VisualTreeHelper.GetParent(this) is DiagramCanvas diagramCanvas)
            {
                Point point = TranslatePoint(new Point(Width * RenderTransformOrigin.X, Height * RenderTransformOrigin.Y), diagramCanvas);
                dataPoint.X = point.X / diagramCanvas.Width;
                dataPoint.Y = point.Y / diagramCanvas.Height;
            }
            return dataPoint;
        }

        /// <summary>
        /// As a tunneling handler it runs before children of the item see the press. Only the
        /// direct visual parent is checked. Selection happens first; then, if another item is still
        /// the current editor, that edit is ended and focus moves to the canvas.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            if (VisualTreeHelper.GetParent(this) is DiagramCanvas diagramCanvas)
            {
                // SelectedItem finish
                if (SelectEnable && !Selected)
                {
                    diagramCanvas.SelectedItem = this;
                }
                // editing not finish
                if (diagramCanvas.EditManagement.CurrentEditor != null && diagramCanvas.EditManagement.CurrentEditor != this)
                {
                    diagramCanvas.EditManagement.EndEdit();
                    // focus
                    diagramCanvas.Focus();
                }
            }
        }

        /// <summary>
        /// Editing starts only when Editable is true and Editing false, and, as with a mouse press,
        /// only with a DiagramCanvas as direct visual parent.
        /// </summary>
        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDoubleClick(e);
            if (VisualTreeHelper.GetParent(this) is DiagramCanvas diagramCanvas)
            {
                if (Editable && !Editing)
                {
                    diagramCanvas.EditManagement.BeginEdit(this);
                    this.Focus();
                }
            }
        }
        #endregion

        public Guid ID
        {
            get { return id; }
        }

        public Viewbox ContentBox
        {
            get { return contentBox; }
        }

        // This property is to mark DynamicRadar clipPath.
        // For Example, RotationAxisRadar is DynamicRadar's parent.
        // When scaling out of RotationAxisRadar, need refresh DynamicRadar's clipPath.
        // You can Use bindings to refresh its value.
        public string ClipId { get; set; }

        /// <summary>
        /// Puts the angle into the 0 to 360 range and truncates it to an integer: 370 gives 10, -30
        /// gives 330, 800 gives 80 and -400 gives 320.
        /// </summary>
        public double Rotate
        {
            get
            {
                var fullRotate = 360;
                var tempRotate = this.rotate;
                tempRotate %= fullRotate;
                // The cast also truncates after wrapping: -0.5 stays -0.5 under %, becomes 359.5
                // and is returned as 359; 720 gives 0.
                return (int)((tempRotate < 0 ? fullRotate : 0) + tempRotate);
            }
            set => rotate = value;
        }

        static CanvasItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CanvasItem), new FrameworkPropertyMetadata(typeof(CanvasItem)));
        }

        /// <summary>
        /// A transparent background, unlike a null one, is hit-testable, so clicks on empty parts
        /// of the item still reach its mouse handlers; Dispose removes the SizeChanged handler
        /// again.
        /// </summary>
        public CanvasItem()
        {
            id = Guid.NewGuid();
            Background = Brushes.Transparent;
            SizeChanged += CanvasItem_SizeChanged;
        }
        ~CanvasItem()
        {
            Dispose(false);
        }


        #region Overrides
        /// <summary>
        /// Missing parts become null. UpdateMoveEnable is repeated here because a SelectEnable
        /// change made before the template existed found no thumb to update.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            contentBox = Template.FindName("contentViewBox", this) as Viewbox;
            moveThumb = Template.FindName("PART_MoveThumb", this) as MoveThumb;
            UpdateMoveEnable();
        }

        #endregion

        #region OnCompleted

        /// <summary>
        /// This completed event covers three purposes to prevent recursive call during adjusting size
        /// 1. WPF size adjust completed
        /// 2. OnChanged()-OnUpdated() parse operation from data to control completed
        /// 3. Rotate, Scale, Flipping adjust completed
        /// </summary>
        public virtual void OnSizeCompleted()
        {
            OnMoveCompleted();
        }

        /// <summary>
        /// As semantic operator to command coordinate changed in search of history performance improving   
        /// </summary>
        public virtual void OnMoveCompleted()
        {
        }

        #endregion

        /// <summary>
        /// Uses the logical Parent, not the visual parent the mouse handlers use, and stretches the
        /// item to the canvas's Width and Height.
        /// </summary>
        public virtual void UpdateLayoutLocation()
        {
            if (this.Parent is DiagramCanvas diagramCanvas)
            {
                Width = diagramCanvas.Width;
                Height = diagramCanvas.Height;
            }
        }

        #region -- Transform --
        /// <summary>
        /// Changes Width by widthVariable, rounded to two decimals, and moves Left and Top by
        /// amounts that depend on the angle and RenderTransformOrigin.X. offsetChange is the
        /// negated change capped at ActualWidth - MinWidth: with ActualWidth 100 and MinWidth 20,
        /// -90 gives min(90, 80) = 80 so Width falls by 80, while +30 gives -30 so Width grows by
        /// 30.
        /// </summary>
        protected void SetWidthWithRotate(double widthVariable)
        {
            // 取消角度影响
            var angle = 0d;
            var rotateTransform = GetRotateTransform();
            widthVariable = Math.Round(widthVariable, 2);
            if (rotateTransform != null)
            {
                angle = rotateTransform.Angle * Math.PI / 180;
            }

            var offsetChange = Math.Min(-widthVariable, ActualWidth - MinWidth);
            // At 0° both shifts are zero; at 90° with origin X 0.5, growing by 30 (offsetChange
            // -30) moves Top down by 15 and Left left by 15.
            Canvas.SetTop(this, Canvas.GetTop(this) - (RenderTransformOrigin.X * offsetChange * Math.Sin(angle)));
            Canvas.SetLeft(this, Canvas.GetLeft(this) + offsetChange * RenderTransformOrigin.X * (1 - Math.Cos(angle)));
            Width -= offsetChange;
        }

        /// <summary>
        /// Height counterpart, capped at ActualHeight - MinHeight, unrounded, shifting by
        /// RenderTransformOrigin.Y. At 90° with origin Y 0.5, growing by 20 (offsetChange -20)
        /// gives Top + 0.5·(-20)·(1 - cos(-90°)) = Top - 10 and Left - (-20·0.5·sin(-90°)) = Left -
        /// 10.
        /// </summary>
        protected void SetHeightWithRotate(double heightVariable)
        {
            var angle = 0d;
            // 取消角度影响
            var rotateTransform = GetRotateTransform();
            if (rotateTransform != null)
            {
                angle = rotateTransform.Angle * Math.PI / 180;
            }

            var offsetChange = Math.Min(-heightVariable, ActualHeight - MinHeight);
            Canvas.SetTop(this, Canvas.GetTop(this) + (RenderTransformOrigin.Y * offsetChange * (1 - Math.Cos(-angle))));
            Canvas.SetLeft(this, Canvas.GetLeft(this) - (offsetChange * RenderTransformOrigin.Y * Math.Sin(-angle)));
            Height -= offsetChange;
        }

        /// <summary>
        /// Returns the first ScaleTransform in the group, appending one if absent; a
        /// RenderTransform that is not a TransformGroup is replaced and lost. A TransformGroup
        /// applies children in order, and they are appended as first requested, so the order of
        /// scale, skew and rotate depends on which getter ran first.
        /// </summary>
        protected internal ScaleTransform GetScaleTransform()
        {
            if (RenderTransform is TransformGroup group)
            {
                if (group.Children.Any(t => t is ScaleTransform))
                {
                    return group.Children.FirstOrDefault(t => t is ScaleTransform) as ScaleTransform;
                }
                var st = new ScaleTransform(1, 1);
                group.Children.Add(st);
                return st;
            }
            else
            {
                TransformGroup tg = new TransformGroup();
                this.RenderTransform = tg;
                ScaleTransform st = new ScaleTransform();
                tg.Children.Add(st);
                return st;
            }
        }

        protected internal void SetScale(double scaleX, double scaleY)
        {
            var scaleTransform = GetScaleTransform();
            if (scaleTransform != null)
            {
                scaleTransform.ScaleX = scaleX;
                scaleTransform.ScaleY = scaleY;
                UpdateScaleTransformCenter(scaleTransform);
                InvalidateMeasure();
            }
        }

        protected internal SkewTransform GetSkewTransform()
        {
            if (RenderTransform is TransformGroup group)
            {
                if (group.Children.Any(t => t is SkewTransform))
                {
                    return group.Children.FirstOrDefault(t => t is SkewTransform) as SkewTransform;
                }
                SkewTransform skewTransform = new SkewTransform();
                group.Children.Add(skewTransform);
                skewTransform.AngleX = 0;
                skewTransform.AngleY = 0;
                return skewTransform;
            }
            else
            {
                TransformGroup tg = new TransformGroup();
                this.RenderTransform = tg;
                SkewTransform st = new SkewTransform();
                tg.Children.Add(st);
                return st;
            }
        }

        /// <summary>
        /// Same lookup-or-create pattern; since both resize methods call it, resizing alone can add
        /// a rotate child to the group.
        /// </summary>
        protected internal RotateTransform GetRotateTransform()
        {
            if (RenderTransform is TransformGroup group)
            {
                if (group.Children.Any(t => t is RotateTransform))
                {
                    return group.Children.FirstOrDefault(t => t is RotateTransform) as RotateTransform;
                }
                var rt = new RotateTransform();
                group.Children.Add(rt);
                rt.Angle = 0;
                return rt;
            }
            else
            {
                TransformGroup tg = new TransformGroup();
                this.RenderTransform = tg;
                RotateTransform rt = new RotateTransform();
                tg.Children.Add(rt);
                return rt;
            }
        }

        /// <summary>
        /// Only the transform changes; Rotate keeps reporting the stored field until
        /// OnRotateCompleted or its setter runs.
        /// </summary>
        protected internal void SetRotate(double rotateAngle)
        {
            var rt = GetRotateTransform();
            rt.Angle = rotateAngle;
            InvalidateMeasure();
        }
        
        // Fixed #5658 if imageItem wiht ImageFlipH will result Scaling change from left to right when rotation
        private void UpdateScaleTransformCenter(ScaleTransform scaleTransform)
        {
            // The center is the negated size times the origin fraction: Width 200 with origin X
            // 0.5 gives CenterX -100. A NaN (auto) size leaves that center unchanged.
            if (!double.IsNaN(Width))
            {
                scaleTransform.CenterX = -Width * RenderTransformOrigin.X;
            }

            if (!double.IsNaN(Height))
            {
                scaleTransform.CenterY = -Height * RenderTransformOrigin.Y;
            }
        }

        private void CanvasItem_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // GetScaleTransform creates the group and scale on first call, so once an item has
            // been sized, ScaleSpeed_Changed finds a scale child to update.
            UpdateScaleTransformCenter(GetScaleTransform());
        }
        #endregion

        #region APIs

        #region UpdateContainerTemplate
        private void UpdateMoveEnable()
        {
            if (moveThumb != null)
            {
                moveThumb.Visibility = SelectEnable ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 通知 DataBinding 更新数据到视图
        /// </summary>
        public void UpdateCompleted()
        {
            ChangedCompleted?.Invoke(this, new EventArgs());
        }
        #endregion

        #region Public
        /// <summary>
        /// When an override returns true, ResizeRotateChrome sets its RectResizeVisibility to
        /// Collapsed on load.
        /// </summary>
        public virtual bool SupportGeometricScaling()
        {
            return false;
        }
        #endregion
        #endregion

        #region -- Dispose --
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the true branch does work: it detaches the size handler and drops the delegate and
        /// part references; repeating it just removes or nulls again.
        /// </summary>
        protected virtual void Dispose(bool dispose)
        {
            if (dispose)
            {
                SizeChanged -= CanvasItem_SizeChanged;
                ChangedCompleted = null;
                moveThumb = null;
                contentBox = null;
            }
        }
        #endregion
    }

    #region CanvasItemEqualityComparer
    public class CanvasItemEqualityComparer : System.Collections.Generic.IEqualityComparer<CanvasItem>
    {
        public bool Equals(CanvasItem x, CanvasItem y)
        {
            return Object.Equals(x.ID, y.ID);
        }

        public int GetHashCode(CanvasItem obj)
        {
            return obj.GetHashCode();
        }
    }
    #endregion
}
