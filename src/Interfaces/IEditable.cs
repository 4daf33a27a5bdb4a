/*
 * Contract pairing whether an object may be edited with whether editing is under way.
 */
namespace MovieMaker.Controls.Interfaces;
internal interface IEditable
{
    bool Editable
    {
        get; set;
    }
    bool Editing
    {
        get; set;
    }
}
