using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Renledex.Core.Foundations;
using Renledex.Core.Reinforcement;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Graphics;
using devDept.Geometry;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Ribbon;
using Renledex.Analysis.SAC2;
using Renledex.Core.Section;

namespace AlreDor
{
    /// <summary>
    /// Interaction logic for winMildLongReinfEdit.xaml
    /// </summary>
    public partial class winMildLongReinfEdit : Window
    {
        StripFooting member;
        List<MildRebarReinforcement> SelectedRebarReinf;
        bool FieldsFilled;
        public winMildLongReinfEdit(List<MildRebarReinforcement> oSelectedRebarReinf,  StripFooting oMember)
        {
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
            // Only a single selection fills the boxes; with none or several they are left as they
            // are. Activated fires each time the window gets focus, so the boxes are filled on the
            // first activation only and typed edits survive switching away and back.
            if (SelectedRebarReinf.Count == 1 && !FieldsFilled)
            {
                FieldsFilled = true;
                cmbBarSize.EditValue = SelectedRebarReinf[0].BarSize;
                txtLength.Text = SelectedRebarReinf[0].Length.ToString();
                txtDiameter.Text = SelectedRebarReinf[0].CustomBarDiameter.ToString();
                txtSpacing.Text = SelectedRebarReinf[0].Spacing.ToString();
                txtDepth.Text = SelectedRebarReinf[0].Depth.ToString();
                txtLocFromStart.Text = SelectedRebarReinf[0].LocOfFirstBar.ToString();
                txtArea.Text = SelectedRebarReinf[0].CustomBarArea.ToString();
                // The material combo is set through its text, using the material's Label, not
                // through EditValue.
                cmbMaterial.Text = SelectedRebarReinf[0].SteelMaterial.Label;
            }
        }
    }
}
