/*
 * WPF Grid whose child elements come from its XAML partial, built when the constructor runs
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Renledex.Interface.Connection
{
	public partial class CorbelAnalysis_ACIResults : Grid
	{
		public CorbelAnalysis_ACIResults()
		{
			this.InitializeComponent();
		}
	}
}
