/*
 * xUnit tests that ItemRange(start, end) includes both ends and that a start above the end
 * contains nothing.
 */
using Xunit;

namespace MovieMaker.Controls.Tests
{
    public class ItemRangeTests
    {
        [Fact]
        public void ContainsHoldsBothEnds()
        {
            var range = new ItemRange(3, 5);

            Assert.True(range.Contains(3));
            Assert.True(range.Contains(5));
            Assert.False(range.Contains(2));
            Assert.False(range.Contains(6));
        }

        [Fact]
        public void StartAboveEndHoldsNothing()
        {
            // With (5, 3), even 4, which lies between the two values, is not contained, so the
            // bounds are not swapped.
            var range = new ItemRange(5, 3);

            Assert.False(range.Contains(3));
            Assert.False(range.Contains(4));
            Assert.False(range.Contains(5));
        }
    }
}
