using System;
using System.Windows;

namespace MovieMaker.Controls
{
    /// <summary>
    /// Contains the data of the event raised when the selected item of a DiagramCanvas changes.
    /// </summary>
    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// The item selected now; null when nothing is selected.
        /// </summary>
        private CanvasItem selectedItem;

        /// <summary>
        /// Gets the item selected now.
        /// </summary>
        public CanvasItem SelectedItem
        {
            get { return selectedItem; }
        }

        /// <summary>
        /// Initializes a new instance of the SelectionChangedEventArgs class.
        /// </summary>
        public SelectionChangedEventArgs(RoutedEvent routedEvent, Object source, CanvasItem selectedItem)
            : base(routedEvent, source)
        {
            this.selectedItem = selectedItem;
        }
    }
}
