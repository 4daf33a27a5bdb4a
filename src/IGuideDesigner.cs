/*
 * Option sets for where item spacing applies and which way scrolling runs.
 */
namespace MovieMaker.Controls;
public enum SpacingMode
{
    None,
    Uniform,
    BetweenItemsOnly,
    StartAndEndOnly
}
public enum ScrollDirection
{
    Vertical,
    Horizontal,
}
