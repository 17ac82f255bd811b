using System;
using System.Windows;
using System.Windows.Controls;

using Renledex.Core.Project;
using Renledex.Core.Members;
using Renledex.Utilities;
using Renledex.Utilities.Enums;

namespace Renledex.Interface.Compression
{
    /// <summary>
    /// Interaction logic for HandlingResults.xaml. Shows the transportation (handling) results the
    /// way StrippingResults shows the stripping ones, and draws its diagrams with StrippingResults'
    /// code. Handling has no insert loads, center of lift or tilt potential.
    /// </summary>
    public partial class HandlingResults : StackPanel
    {

        #region Constructors


        public HandlingResults()
        {
            InitializeComponent();
        }


        #endregion


        #region Properties

        public HandlingResultsProperties Properties { get; private set; }

        #endregion


        #region Methods

        /// <summary>
        /// The canvases and lists are cleared first, so nothing from earlier results remains when
        /// the member has no handling results.
        /// </summary>
        public void Update(CompressionProject project)
        {
            additionalSectionsStack.Children.Clear();
            wpContraflexure.Children.Clear();
            wpZeroShearLocs.Children.Clear();
            cvsUtilization.Children.Clear();
            cvsStress.Children.Clear();
            cvsShear.Children.Clear();
            cvsMoment.Children.Clear();

            this.Properties = project.Member.Output.HandlingResults;

            if (Properties == null) return;

            StrippingResults.DrawMomentDiagram(Properties, cvsMoment);
            StrippingResults.DrawShearDiagram(Properties, cvsShear);
            StrippingResults.DrawUtilizationDiagram(Properties, cvsUtilization);
            StrippingResults.DrawStressDiagram(Properties, cvsStress);

            if (Properties.FlexureSection2 != null)
            {
                ((TextBlock)flexSec.Children[0]).Text = "4.6 Flexure " + Properties.FlexureSection2.Location;
                ShowSection((ucWallSectionSH)flexSec.Children[1], Properties.FlexureSection2);
            }

            if (Properties.ShearSection2 != null)
            {
                ((TextBlock)shearSec.Children[0]).Text = "4.7 Shear " + Properties.ShearSection2.Location;
                ShowSection((ucWallSectionSH)shearSec.Children[1], Properties.ShearSection2);
            }

            tbUtilMaxShear.Text = String.Format("{0:0.00} @ {1:0.0} in", Properties.MaxShearUtilization, Properties.MaxShearUtilizationLocation);
            tbUtilMaxFlex.Text = String.Format("{0:0.00} @ {1:0.0} in", Properties.MaxFlexureUtilization, Properties.MaxFlexureUtilizationLocation);

            tbMaxStress.Text = String.Format("{0:0.0} psi @ {1:0.0} in", Properties.MaxStress, Properties.MaxStressLocation);
            tbMinStress.Text = String.Format("{0:0.0} psi @ {1:0.0} in", Properties.MinStress, Properties.MinStressLocation);

            tbMaxShear.Text = String.Format("{0:0.0} k @ {1:0.0} in", Properties.MaxShear, Properties.MaxShearLocation);
            tbMinShear.Text = String.Format("{0:0.0} k @ {1:0.0} in", Properties.MinShear, Properties.MinShearLocation);

            if (Properties.ZeroShearLocations != null)
                foreach (double location in Properties.ZeroShearLocations)
                    wpZeroShearLocs.Children.Add(new TextBlock() { Text = String.Format(" {0:0.0} ", location) });

            tbMaxMoment.Text = String.Format("{0:0.0} k-ft @ {1:0.0} in", Properties.MaxMoment, Properties.MaxMomentLocation);
            tbMinMoment.Text = String.Format("{0:0.0} k-ft @ {1:0.0} in", Properties.MinMoment, Properties.MinMomentLocation);

            if (Properties.ZeroMomentLocations != null)
                foreach (double location in Properties.ZeroMomentLocations)
                    wpContraflexure.Children.Add(new TextBlock() { Text = String.Format(" {0:0.0} ", location) });

            UpdateAdditionalSections();
        }


        /// <summary>
        /// Can be called on its own. It clears the stack first and shows nothing when Properties or
        /// SectionViews is null. Panels follow SectionViews order, which UpdateAdditionalSection
        /// relies on.
        /// </summary>
        public void UpdateAdditionalSections()
        {
            additionalSectionsStack.Children.Clear();

            if (Properties == null) return;
            if (Properties.SectionViews == null) return;

            int count = 1;
            foreach (SectionViewProperties sv in Properties.SectionViews)
            {
                // Extra sections continue after 4.6 Flexure and 4.7 Shear.
                additionalSectionsStack.Children.Add(CreateSectionPanel("4." + (7 + count) + " " + sv.Location, sv));
                count++;
            }
        }


        /// <summary>
        /// index must be valid in Sections, in SectionViews and in the children of
        /// additionalSectionsStack alike. The rebuilt panel takes the place of the old one.
        /// </summary>
        internal void UpdateAdditionalSection(int index)
        {
            double location = Properties.Sections[index].Location;

            // Locations are compared with exact double equality, as in StrippingResults.
            DesignParameters dp = new DesignParameters();
            foreach (DesignParameters tdp in Properties.Result)
            {
                if (tdp.Location == location)
                {
                    dp = tdp;
                    break;
                }
            }

            Properties.SectionViews[index].Parameters = dp;

            string title = "4.3." + (2 + index) + " Section - " + EyeshotUltilies.FeetToString(dp.Location * Properties.Project.Member.Height, Units.USCustomary, true) + "from Bottom";

            additionalSectionsStack.Children.RemoveAt(index);
            additionalSectionsStack.Children.Insert(index, CreateSectionPanel(title, Properties.SectionViews[index]));
        }


        private StackPanel CreateSectionPanel(string title, SectionViewProperties sv)
        {
            ucWallSectionSH wallSection = new ucWallSectionSH();
            ShowSection(wallSection, sv);

            StackPanel sectionPanel = new StackPanel();

            TextBlock tbTitle = new TextBlock();
            tbTitle.Text = title;
            tbTitle.FontWeight = FontWeights.SemiBold;
            tbTitle.Margin = new Thickness(12, 0, 0, 0);
            sectionPanel.Children.Add(tbTitle);
            sectionPanel.Children.Add(wallSection);

            DocumentOutline.SetAllowSplit(sectionPanel, false);

            return sectionPanel;
        }


        private void ShowSection(ucWallSectionSH wallSection, SectionViewProperties sv)
        {
            wallSection.ViewModel = new ucWallSectionSHViewModel()
            {
                Project = Properties.Project,
                Parameters = sv.Parameters,
                Member = sv.Member,
                Information = sv.Information
            };
            wallSection.Update();
        }

        #endregion
    }
}
