/*
 * xUnit tests that SelectionManagement keeps at most one TestItem selected: a new selection clears
 * the old one, and null clears it too.
 */
using Xunit;

namespace MovieMaker.Controls.Tests
{
    public class SelectionManagementTests
    {
        [Fact]
        public void SelectingASecondItemDeselectsTheFirst()
        {
            var selection = new SelectionManagement();
            var first = new TestItem();
            var second = new TestItem();

            selection.SelectItem(first);
            selection.SelectItem(second);

            Assert.False(first.Selected);
            Assert.True(second.Selected);
        }

        [Fact]
        public void SelectingNullDeselects()
        {
            var selection = new SelectionManagement();
            var item = new TestItem();

            selection.SelectItem(item);
            // Null deselects the previous item and leaves nothing selected.
            selection.SelectItem(null);

            Assert.False(item.Selected);
        }
    }
}
