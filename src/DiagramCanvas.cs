/*
 * A Canvas that hosts CanvasItem children, tracks one selected item and raises a bubbling
 * SelectionChanged routed event when SelectedItem is assigned. Selection and edit state live in
 * SelectionManagement and EditManagement helpers, each created on first use. A mouse press on the
 * bare canvas ends any edit and takes focus. The canvas also loads a background image from a file,
 * re-lays out its items when resized, and shows a snapping adorner while an item is dragged.
 * Several virtual members return null or do nothing in this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;

namespace MovieMaker.Controls
{
    public class DiagramCanvas : Canvas
    {
        public static readonly RoutedEvent SelectionChangedEvent;//选中项将发生改变
        private SelectionManagement selectionManagement;
        private EditManagement editManagement;
        protected CanvasItem _selectedItem;
        static DiagramCanvas()
        {
            SelectionChangedEvent = EventManager.RegisterRoutedEvent("SelectionChanged", RoutingStrategy.Bubble, typeof(SelectionChangedEventHandler), typeof(DiagramCanvas));
            // Canvas is not focusable by default. This override lets this.Focus() in
            // OnPreviewMouseDown take effect.
            FocusableProperty.OverrideMetadata(typeof(DiagramCanvas), new FrameworkPropertyMetadata(true));

        }
        public DiagramCanvas() : base()
        {


        }
        internal SelectionManagement SelectionManagement
        {
            get
            {
                if (selectionManagement == null)
                {
                    selectionManagement = new SelectionManagement();
                }
                return selectionManagement;
            }
        }
        internal EditManagement EditManagement
        {
            get
            {
                if (editManagement == null)
                {
                    editManagement = new EditManagement();
                }
                return editManagement;
            }
        }
        public virtual DiagramCanvas GetVirualDiagramCanvas()
        {
            return null;
        }
        public virtual void SetChromiumWebBrowser(object val) { }
        /// <summary>
        /// Every assignment raises SelectionChanged, even for the same item or for null.
        /// SetSelectedItem updates the selection without raising the event.
        /// </summary>
        public CanvasItem SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                SelectionManagement.SelectItem(_selectedItem);
                SelectionChangedEventArgs e = new SelectionChangedEventArgs(SelectionChangedEvent, this, _selectedItem);
                OnSelectionChange(e);
            }
        }
        public event SelectionChangedEventHandler SelectionChanged//定义路由事件
        {
            add { AddHandler(SelectionChangedEvent, value); }
            remove { RemoveHandler(SelectionChangedEvent, value); }
        }
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            // Source equals the canvas only when the press lands on empty canvas, not on a child
            // item.
            if (e.Source == this)
            {
                EditManagement.EndEdit();
                this.Focus();
            }
        }
        private void OnSelectionChange(SelectionChangedEventArgs e)
        {
            RaiseEvent(e);//引发路由事件
        }
        public void SetSelectedItem(CanvasItem canvasItem)
        {
            this._selectedItem = canvasItem;
            this.SelectionManagement.SelectItem(this._selectedItem);
        }

        /// <summary>
        /// The file is read fully into memory, and OnLoad caching decodes it before the stream is
        /// disposed, so the file is not kept open. If the file is missing or decoding throws, the
        /// BitmapImage is returned as it stands, without a decoded source.
        /// </summary>
        private BitmapImage GetImage(string imagePath)
        {
            var image = new BitmapImage();
            if (File.Exists(imagePath))
            {
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                try
                {
                    using (Stream stream = new MemoryStream(File.ReadAllBytes(imagePath)))
                    {
                        image.StreamSource = stream;
                        image.EndInit();
                        image.Freeze();
                    }
                }
                catch (Exception)
                {
                }
            }
            return image;
        }
        public void SetBackgroundImg(string imagePath)
        {
            // Transparent is used when the path is empty or the file does not exist.
            Brush backBrush = new SolidColorBrush(Colors.Transparent);
            if (!string.IsNullOrEmpty(imagePath) && File.Exists(imagePath))
            {
                backBrush = new ImageBrush(GetImage(imagePath));
            }
            // Background may be set from another thread; then it is marshalled to the application
            // dispatcher synchronously, so the brush is frozen to be usable there.
            if (backBrush.CanFreeze)
            {
                backBrush.Freeze();
            }
            if (this.CheckAccess())
            {
                this.Background = backBrush;
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    this.Background = backBrush;
                });
            }
        }
        public virtual void SetBounds(double width, double height)
        {
            this.Width = width;
            this.Height = height;
            UpdateItemLayOut();
        }
        public virtual void SetWebviewLanguage()
        {

        }
        /// <summary>
        /// Each CanvasItem recomputes its own position, for example after SetBounds has changed the
        /// canvas size.
        /// </summary>
        public void UpdateItemLayOut()
        {
            var items = this.Children.OfType<CanvasItem>();
            if (items != null && items.Count() > 0)
            {
                foreach (CanvasItem item in items)
                {
                    item.UpdateLayoutLocation();
                }
            }
        }

        #region 画布内容方法
        /// <summary>
        /// Adding an item that is already a child is ignored. Remove likewise ignores an item that
        /// is not a child.
        /// </summary>
        public void AddItem(CanvasItem item)
        {
            if (!this.Children.Contains(item))
            {
                this.Children.Add(item);
            }
        }
        public void AddRange(IEnumerable<CanvasItem> canvasItems)
        {
            if (canvasItems != null)
            {
                foreach (CanvasItem item in canvasItems)
                {
                    this.AddItem(item);
                }
            }
        }
        public void Remove(CanvasItem item)
        {
            if (this.Children.Contains(item))
            {

                this.Children.Remove(item);
            }
        }
        public void ClearAll()
        {
            // The field is used, not the property, so clearing does not create an edit helper when
            // none exists.
            editManagement?.EndEdit();
            this.Children.Clear();
        }
        /// <summary>
        /// Items are inserted in order from startIndex without a duplicate check. The index must
        /// lie between 0 and the current child count.
        /// </summary>
        public void InsertRange(int startIndex, IEnumerable<CanvasItem> canvasItems)
        {
            if (canvasItems != null)
            {
                int index = startIndex;
                foreach (CanvasItem item in canvasItems)
                {
                    this.Children.Insert(index, item);
                    index++;
                }
            }
        }
        /// <summary>
        /// Existing snapping adorners are cleared first, so at most one stays on the canvas per
        /// call.
        /// </summary>
        internal void ShowSnapping(CanvasItem item)
        {
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this);
            if (adornerLayer != null)
            {
                ClearSnapping(item);
                var brush = (Brush)new BrushConverter().ConvertFromString("#ff4aff");
                SnappingAdorner snappingAdorner = new SnappingAdorner(this, item, brush);
                adornerLayer.Add(snappingAdorner);
            }
        }
        /// <summary>
        /// Removes every SnappingAdorner on the canvas, whichever item it was made for.
        /// </summary>
        internal void ClearSnapping(CanvasItem item)
        {
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this);

            if (adornerLayer != null)
            {
                var hostItems = adornerLayer.GetAdorners(this);
                if (hostItems != null && hostItems.Length > 0)
                {
                    foreach (var adornerItem in hostItems)
                    {
                        if (adornerItem is SnappingAdorner)
                        {
                            adornerLayer.Remove(adornerItem);
                        }
                    }

                }
            }
        }
        #endregion

        #region 播放控件
        public virtual void SetPlayControlBackGround() { }
        public virtual void SetPlayControl(object pictureBox)
        {

        }
        #endregion
    }
}
