/*
 * Contract exposing a selected state alongside a flag for whether selection is enabled.
 */
namespace MovieMaker.Controls.Interfaces;
internal interface ISelectable
{
    bool Selected
    {
        get; set;
    }
    bool SelectEnable
    {
        get; set;
    }
}
