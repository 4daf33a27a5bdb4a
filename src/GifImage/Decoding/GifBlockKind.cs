namespace MovieMaker.Controls.GifImage.Decoding;

/// <summary>
/// Represents the kind of a GIF block.
/// </summary>
internal enum GifBlockKind
{
    /// <summary>
    /// Control block.
    /// </summary>
    Control,

    /// <summary>
    /// Graphic-Rendering block.
    /// </summary>
    GraphicRendering,

    /// <summary>
    /// Special-Purpose block.
    /// </summary>
    SpecialPurpose,

    /// <summary>
    /// Other.
    /// </summary>
    Other,
}
