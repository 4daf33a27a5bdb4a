using MovieMaker.Controls.Interfaces;

namespace MovieMaker.Controls.Tests
{
    /// <summary>
    /// A plain item standing in for CanvasItem, which holds the same four flags.
    /// </summary>
    internal class TestItem : IEditable, ISelectable
    {
        public bool Editable { get; set; } = true;
        public bool Editing { get; set; }
        public bool Selected { get; set; }
        public bool SelectEnable { get; set; } = true;
    }
}
