/*
 * Dialog for viewing and editing transverse mild reinforcement on a strip footing, shown with
 * ShowDialog. The constructor stores the selected reinforcement list and the footing before
 * building the controls. When the window activates and exactly one bar set is selected, that set's
 * bar size, count, diameter, spacing, depth, first-bar location, area and material fill the boxes.
 * The button sets DialogResult to true, which closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Renledex.Core.Foundations;
using Renledex.Core.Reinforcement;

namespace AlreDor
{
    /// <summary>
    /// Interaction logic for winMildTransReinfEdit.xaml
    /// </summary>
    public partial class winMildTransReinfEdit : Window
    {
        StripFooting member;
        List<MildRebarReinforcement> SelectedRebarReinf;
        /// <summary>
        /// Stays false whenever the selection has zero or several entries, so the boxes then start
        /// empty.
        /// </summary>
        bool FieldsFilled;
        public winMildTransReinfEdit(List<MildRebarReinforcement> oSelectedRebarReinf, StripFooting oMember)
        {
            // Only the reference is stored, and Count is read again at each activation.
            this.SelectedRebarReinf = oSelectedRebarReinf;
            this.Member = oMember;
            this.InitializeComponent();
        }

        public StripFooting Member
        {
            get { return member; }
            set { member = value; }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Closes the modal dialog and makes ShowDialog return true.
            this.DialogResult = true;
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            // As in winMildLongReinfEdit: only a single selection fills the boxes, and only on
            // the first activation, so typed edits are kept.
            if (SelectedRebarReinf.Count == 1 && !FieldsFilled)
            {
                FieldsFilled = true;
                cmbBarSize.EditValue = SelectedRebarReinf[0].BarSize;
                txtNoOfBars.Text = SelectedRebarReinf[0].NoOfBars.ToString();
                txtDiameter.Text = SelectedRebarReinf[0].CustomBarDiameter.ToString();
                txtSpacing.Text = SelectedRebarReinf[0].Spacing.ToString();
                txtDepth.Text = SelectedRebarReinf[0].Depth.ToString();
                txtLocFromStart.Text = SelectedRebarReinf[0].LocOfFirstBar.ToString();
                txtArea.Text = SelectedRebarReinf[0].CustomBarArea.ToString();
                // The material is chosen by matching its Label against the combo box text.
                cmbMaterial.Text = SelectedRebarReinf[0].SteelMaterial.Label;
            }
        }
    }
}
