using System.Windows.Controls;
using Renledex.Utilities;

namespace CallaDor
{
    /// <summary>
    /// The pages chosen for printing, stacked in order, with the printing styles (read-only
    /// editors without buttons) that each page takes on.
    /// </summary>
    public class PrintContent : StackPanel
    {
        public PrintContent()
        {
            Resources = Printing.CreatePrintingDictionary();
        }
    }
}
