/*
 * A collapsed overlay that holds guide pages in a single Grid. On Loaded and after every layout
 * pass, it tells each page to raise its LayoutView event so the page can position itself. ShowView
 * makes the overlay visible, while NextView and CloseView currently both just hide it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MovieMaker.Controls
{
    public class GuideControl : UserControl
    {
        private List<GuideViewPage> _guideViews;

        public GuideControl()
        {
            // Bindings inside the control resolve against the control itself.
            this.DataContext = this;
            Init();
            this.Loaded += GuideControl_Loaded;
            this.LayoutUpdated += OnLayoutUpdated;
        }

        private void Init()
        {
            _guideViews = new List<GuideViewPage>();
            this.Content = new Grid();
            // The control starts Collapsed, so it takes no layout space until ShowView is called.
            this.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// LayoutUpdated fires after every layout pass anywhere in the tree, so page handlers run
        /// often and should be cheap.
        /// </summary>
        private void OnLayoutUpdated(object sender, EventArgs e)
        {
            foreach (var view in _guideViews)
            {
                view.OnLayoutView();
            }
        }

        private void GuideControl_Loaded(object sender, RoutedEventArgs e)
        {
            OnLayoutUpdated(sender, e);
        }

        public void ShowView()
        {
            this.Visibility = Visibility.Visible;
        }
        public void HiddenView()
        {
            // Hidden keeps the control's layout space, unlike the Collapsed starting state.
            this.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Every page is added to the Grid that is the control's content, so all pages stand in the
        /// overlay and each places itself in its LayoutView handler.
        /// </summary>
        public void AddGuideView(params GuideViewPage[] guideView)
        {
            _guideViews.AddRange(guideView);
            foreach (var view in guideView)
            {
                // Pages get the overlay as their reference element for positioning.
                view.ParentContent = this;
                ((Grid)this.Content).Children.Add(view);
            }
        }

        public bool NextView()
        {
            HiddenView();
            // NextView always returns false after hiding the overlay.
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
            // With no subscribers, nothing happens.
            if (LayoutView == null)
                return;
            LayoutView(this);
        }
    }
}
