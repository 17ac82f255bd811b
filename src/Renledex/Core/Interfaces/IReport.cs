/*
 * Extends IOutputs with a method that returns report items as a tree item.
 */
namespace Renledex.Core.Interfaces
{
    public interface IReport : IOutputs
    {
        SummaryTreeViewItem GetReportItems();
    }
}
