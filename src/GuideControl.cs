using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MovieMaker.Controls
{
    public class GuideControl : UserControl
    {
        private List<GuideViewPage> _guideViews;

        /// <summary>
        /// Bindings resolve against the control itself. It starts collapsed, so it takes no layout
        /// space until shown.
        /// </summary>
        public GuideControl()
        {
            this.DataContext = this;
            Init();
            this.Loaded += GuideContentControl_Loaded;
            this.LayoutUpdated += OnLayoutUpdated;
        }

        private void Init()
        {
            _guideViews = new List<GuideViewPage>();
            this.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Each layout pass re-raises every page's LayoutView, so pages can reposition to the
        /// current layout.
        /// </summary>
        private void OnLayoutUpdated(object sender, EventArgs e)
        {
            foreach (var view in _guideViews)
            {
                view.OnLayoutView();
            }
        }

        private void GuideContentControl_Loaded(object sender, RoutedEventArgs e)
        {
            OnLayoutUpdated(sender, e);
        }

        public void ShowView()
        {
            this.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Hidden, unlike the initial Collapsed, keeps the layout space reserved.
        /// </summary>
        public void HiddenView()
        {
            this.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Content holds one element, and AddChild throws once content is set, so only one page can
        /// be attached.
        /// </summary>
        public void AddGuideView(params GuideViewPage[] guideView)
        {
            _guideViews.AddRange(guideView);
            foreach (var view in guideView)
            {
                view.ParentContent = this;
                this.AddChild(view);
            }
        }

        /// <summary>
        /// Hides the overlay; the result is always false.
        /// </summary>
        public bool NextView()
        {
            HiddenView();
            return false;
        }

        public void CloseView()
        {
            HiddenView();
        }
    }

    public class GuideViewPage : UserControl
    {
        public FrameworkElement ParentContent { get; set; }

        public event LayoutViewEventHandler LayoutView;
        public void OnLayoutView()
        {
            if (LayoutView == null)
                return;
            LayoutView(this);
        }
    }
}
