using MovieMaker.Controls.Interfaces;

namespace MovieMaker.Controls
{
    /// <summary>
    /// Holds at most one selected item at a time.
    /// </summary>
    internal class SelectionManagement
    {
        private ISelectable selectedItem;
        internal void SelectItem(ISelectable item)
        {
            // The previous item is deselected first; null leaves nothing selected.
            if (selectedItem != null && selectedItem != item)
            {
                selectedItem.Selected = false;
            }
            selectedItem = item;
            if (selectedItem != null)
            {
                selectedItem.Selected = true;
            }
        }
    }
}
