/*
 * Shows a wall design summary as a WPF user control, with three canvas drawings and a company
 * logo, all driven by an attached ViewModel property. Setting that property fires a callback that
 * clears and redraws the canvases and then loads the logo. The logo comes from the project's own
 * path when one is set, and otherwise from a default file under the user's Documents folder. A
 * menu handler lets the user pick a JPEG for the project and can copy it over that default file. A
 * static helper builds a fresh, populated instance for printing.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Renledex.Core.Project;

namespace Renledex.Interface.Compression
{
	#region Converter

	/// <summary>
	/// Keeps only the first two members of an enumeration member list, so the bound control offers
	/// just those two connection types.
	/// </summary>
	public class PanelToPanelConnectiontypesConverter : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
				// The bound value must be an IList of EnumerationMember with at least two items.
				IList<Renledex.Utilities.EnumerationExtension.EnumerationMember> val = value as IList<Renledex.Utilities.EnumerationExtension.EnumerationMember>;
				return new List<Renledex.Utilities.EnumerationExtension.EnumerationMember>{ val[0], val[1] };
		}

		/// <summary>
		/// One-way only, because the trimmed list cannot be mapped back to the full list.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}

	#endregion

	/// <summary>
	/// Interaction logic for wallDesignSummary.xaml
	/// </summary>
	public partial class wallDesignSummary : System.Windows.Controls.UserControl
	{

		#region Constructor

		public wallDesignSummary()
		{
			InitializeComponent();
		}

		#endregion


		#region ViewModel Property

		public DesignSummaryViewModel ViewModel
		{
			// The getter and setter go through the static attached-property accessors, so every
			// assignment reaches ViewModelPropertyChanged.
			get { return GetViewModelProperty(this); }
			set { SetViewModelProperty(this, value); }
		}
		
		// Using a DependencyProperty as the backing store for ViewModel.  This enables animation, styling, binding, etc...

		public static readonly DependencyProperty ViewModelProperty =
					 DependencyProperty.RegisterAttached(
					 "ViewModel",
					 typeof(DesignSummaryViewModel),
					 typeof(wallDesignSummary),
					 new PropertyMetadata(null, ViewModelPropertyChanged));

		public static DesignSummaryViewModel GetViewModelProperty(DependencyObject obj)
		{
			return (DesignSummaryViewModel)obj.GetValue(ViewModelProperty);
		}

		public static void SetViewModelProperty(DependencyObject obj, DesignSummaryViewModel value)
		{
			obj.SetValue(ViewModelProperty, value);
		}

		/// <summary>
		/// Resolves to a JPEG under the user's Documents folder; it is the fallback logo and the
		/// target when a logo is made the default.
		/// </summary>
		public string CompanyLogoPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),
                			                     		   "Renledex Software\\CallaDor\\DefaultCompanyLogo.jpg");

		#endregion

		#region Methods

		/// <summary>
		/// A non-empty project logo path wins over the default path; on a missing file or any load
		/// error the current image stays as it is.
		/// </summary>
		public void LoadCompanyLogo()
        {
            try
            {
     		    String path = CompanyLogoPath;
                if (ViewModel != null && ViewModel.Project != null && String.IsNullOrEmpty(ViewModel.Project.CompanyLogoPath) == false)
                {
                	path = ViewModel.Project.CompanyLogoPath;
                }

                if (File.Exists(path))
                {
                	CompanyLogo.Source = new System.Windows.Media.Imaging.WriteableBitmap(new System.Windows.Media.Imaging.BitmapImage(new Uri(path)));
                }
            }
        	catch { }
        }

		/// <summary>
		/// Each canvas is cleared before it is drawn so that repeated calls do not stack shapes; a
		/// canvas is skipped while it or the ViewModel is null.
		/// </summary>
		public void UpdateDrawings()
		{
			if (cvsDesignSection != null && ViewModel != null)
			{
				cvsDesignSection.Children.Clear();
				CompressionDrawings.DrawReinforcementSection(ref cvsDesignSection, ViewModel.Project, true, 0d, false, true);
			}

			if (cvsSideDetail != null && ViewModel != null)
			{
				cvsSideDetail.Children.Clear();
				CompressionDrawings.DrawSideStrippingBlockingDetail(ref cvsSideDetail, ViewModel.Project);
			}

			if (cvsFrontDetail != null && ViewModel != null)
			{
				cvsFrontDetail.Children.Clear();
				CompressionDrawings.DrawFrontStrippingBlockingDetail(ref cvsFrontDetail, ViewModel.Project);
			}
		}

		/// <summary>
		/// Runs on every change, including a change to null; in that case the drawings stay as they
		/// were and the logo falls back to the default file.
		/// </summary>
		private static void ViewModelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			wallDesignSummary ctrl = d as wallDesignSummary;
			ctrl.UpdateDrawings();
			ctrl.LoadCompanyLogo();
		}
		
		private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.Filter = "JPEG Image (.jpg)|*.jpg";

            bool? result = dialog.ShowDialog();

            if (result == true)
            {
                // The picked path is stored before the user is asked, so saying No leaves the
                // project pointing at the picked file.
                ViewModel.Project.CompanyLogoPath = dialog.FileName;

                if (MessageBox.Show("Would you like to set the selected image as your default company logo?", "Alert", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    try
                    {
                        // File.Copy without overwrite throws when the target exists, so any
                        // existing default logo is deleted first.
                        if (File.Exists(CompanyLogoPath))
                        {
                            File.Delete(CompanyLogoPath);
                        }

                        File.Copy(dialog.FileName, CompanyLogoPath);

                        // From here on, the project refers to the default copy rather than the
                        // file the user picked; a failed copy keeps the picked file.
                        ViewModel.Project.CompanyLogoPath = CompanyLogoPath;
                    }
                    catch (Exception)
                    {
                        System.Windows.MessageBox.Show("Unable to set default company logo");
                    }
                }
                
                // Shows the picked file, or the default copy when it was made.
                CompanyLogo.Source = new System.Windows.Media.Imaging.WriteableBitmap(new System.Windows.Media.Imaging.BitmapImage(new Uri(ViewModel.Project.CompanyLogoPath)));
            }
        }

        #endregion

        # region Printing Functions

        /// <summary>
        /// InitializeComponent runs in the constructor before the initializer sets ViewModel, so
        /// the canvases exist when the change callback draws them.
        /// </summary>
        internal static UIElement GetPrintingItems(DesignSummaryViewModel viewModel)
        {

            return new wallDesignSummary()
            {
                ViewModel = viewModel
            };

        }

        #endregion


    }
}
