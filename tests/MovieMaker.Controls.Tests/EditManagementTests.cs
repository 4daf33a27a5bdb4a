/*
 * xUnit tests of the single-editor rule in EditManagement. Beginning an edit ends any current one.
 * An item with Editable false, or a null item, is refused but still closes the previous editor.
 * EndEdit leaves no editor. TestItem stands in for the edited items.
 */
using Xunit;

namespace MovieMaker.Controls.Tests
{
    public class EditManagementTests
    {
        [Fact]
        public void BeginEditOnASecondItemEndsTheFirst()
        {
            var edit = new EditManagement();
            var first = new TestItem();
            var second = new TestItem();

            edit.BeginEdit(first);
            edit.BeginEdit(second);

            Assert.False(first.Editing);
            Assert.True(second.Editing);
            // Assert.Same checks reference identity, not equality.
            Assert.Same(second, edit.CurrentEditor);
        }

        [Fact]
        public void RefusedItemsStillCloseThePreviousEditor()
        {
            var edit = new EditManagement();
            var first = new TestItem();
            var locked = new TestItem { Editable = false };

            edit.BeginEdit(first);
            // The refusal does not keep the old editor: afterwards CurrentEditor is null rather
            // than first.
            edit.BeginEdit(locked);
            Assert.False(first.Editing);
            Assert.False(locked.Editing);
            Assert.Null(edit.CurrentEditor);

            // first is opened again so that the null case starts with a live editor.
            edit.BeginEdit(first);
            edit.BeginEdit(null);
            Assert.False(first.Editing);
            Assert.Null(edit.CurrentEditor);
        }

        [Fact]
        public void EndEditClearsTheCurrentEditor()
        {
            var edit = new EditManagement();
            var item = new TestItem();

            edit.BeginEdit(item);
            edit.EndEdit();

            Assert.False(item.Editing);
            Assert.Null(edit.CurrentEditor);
        }
    }
}
