/*
 * Keeps at most one IEditable in editing state. BeginEdit always ends the current edit first, then
 * starts the new one only if the item is non-null and Editable. EndEdit resets the flag and
 * forgets the item.
 */
using MovieMaker.Controls.Interfaces;

namespace MovieMaker.Controls
{
    internal class EditManagement
    {
        private IEditable currentEditor;
        public IEditable CurrentEditor { get => currentEditor; }
        internal void BeginEdit(IEditable item)
        {
            EndEdit();
            if (item == null || !item.Editable)
                return;
            item.Editing = true;
            currentEditor = item;
        }
        internal void EndEdit()
        {
            if (currentEditor != null)
            {
                currentEditor.Editing = false;
                currentEditor = null;
            }
        }
    }
}
