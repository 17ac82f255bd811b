using System.Windows;

namespace RenledexBeam
{
    /// <summary>
    /// Shows the program's change log; OK closes it.
    /// </summary>
    public partial class winChangeLog : Window
    {
        public winChangeLog()
        {
            InitializeComponent();
        }
    }
}
