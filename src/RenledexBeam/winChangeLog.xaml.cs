using System.Windows;

namespace RenledexBeam
{
    /// <summary>
    /// Shows the program's change log, a placeholder that says it is not part of this source tree; OK closes it.
    /// </summary>
    public partial class winChangeLog : Window
    {
        public winChangeLog()
        {
            InitializeComponent();
        }
    }
}
