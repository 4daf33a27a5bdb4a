/*
 * An immutable pair of item indexes that describes an inclusive range.
 */
namespace MovieMaker.Controls
{
    public struct ItemRange
    {
        public int StartIndex { get; }

        public int EndIndex { get; }

        public ItemRange(int startIndex, int endIndex)
        {
            this.StartIndex = startIndex;
            this.EndIndex = endIndex;
        }

        public bool Contains(int itemIndex)
        {
            // Both ends are inclusive: the range 2..5 contains 2 and 5 but not 6; if StartIndex is
            // greater than EndIndex, the range contains nothing.
            return itemIndex >= StartIndex && itemIndex <= EndIndex;
        }
    }
}
