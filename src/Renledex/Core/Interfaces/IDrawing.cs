/*
 * Extends IOutputs with a method that returns drawing items as a tree item.
 */
using System.Windows;
using System.Xml.Serialization;


namespace Renledex.Core.Interfaces
{
    public interface IDrawing : IOutputs
    {
        SummaryTreeViewItem GetDrawingItems();
    }
}
