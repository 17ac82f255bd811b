/*
 * Subclass of DraggableControl that loads its XAML layout and hands callers the text block defined
 * there.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


namespace Renledex.Interface
{
    /// <summary>
    /// Interaction logic for DraggableTextBlock.xaml
    /// </summary>
    public partial class DraggableTextBlock : DraggableControl
    {        
        public DraggableTextBlock()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the XAML element itself, not a string, so callers change its text or styling
        /// directly.
        /// </summary>
        public TextBlock Text { get { return txtText; } }
    }



}
