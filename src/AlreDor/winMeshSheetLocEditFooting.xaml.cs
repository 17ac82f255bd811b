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
    /// Interaction logic for winMeshSheetLocEditFooting.xaml
    /// </summary>
    public partial class winMeshSheetLocEditFooting : Window
    {
        StripFooting member;
        List<MeshSheetLocation> SelectedMeshSheetLoc;
        bool FieldsFilled;

        /// <summary>
        /// The selection list is kept by reference and read on the first activation.
        /// </summary>
        public winMeshSheetLocEditFooting(List<MeshSheetLocation> oSelectedMeshSheetLoc, StripFooting oMember)
        {
            this.Member = oMember;
            this.SelectedMeshSheetLoc = oSelectedMeshSheetLoc;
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
            // Only a single selection fills the boxes; with none or several they keep their
            // current text. Activated fires each time the window gets focus, so the boxes are
            // filled on the first activation only and typed edits are kept. Width and depth are not
            // filled.
            if (SelectedMeshSheetLoc.Count == 1 && !FieldsFilled)
            {
                FieldsFilled = true;
                txtXPos.Text = SelectedMeshSheetLoc[0].LocFromStart.ToString();
                cmbDesignation.EditValue = SelectedMeshSheetLoc[0].Designation;
            }

        }
    }
}
