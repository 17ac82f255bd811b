/*
 * Edits mesh sheet locations of a compression member in a XAML dialog. The constructor stores the
 * member through the Member property and keeps the selected locations. On the first activation
 * with exactly one location, its offsets, depth and designation are copied into the text boxes and
 * the combo box. The OK button only sets DialogResult.
 */
using System;
using System.Collections.Generic;
using Renledex.Core.Members;
using Renledex.Core.Reinforcement;

namespace CallaDor
{
    /// <summary>
    /// Interaction logic for winMeshSheetLocEdit.xaml
    /// </summary>
    public partial class winMeshSheetLocEdit : System.Windows.Window
    {
        #region ClassVariables

        CompressionMember member;
        List<MeshSheetLocation> SelectedMeshSheetLoc;
        bool FieldsFilled;

        #endregion

        #region ClassConstructors
        
        public winMeshSheetLocEdit(List<MeshSheetLocation> oSelectedMeshSheetLoc, CompressionMember oMember)
        {
            Member = oMember;
            this.InitializeComponent();
            SelectedMeshSheetLoc = oSelectedMeshSheetLoc;
        }
        #endregion

        #region ClassProperties

        /// <summary>
        /// Plain wrapper over the member field, so callers can read or replace the member after
        /// construction.
        /// </summary>
        public CompressionMember Member
        {
          get { return member; }
          set { member = value; }
        }
                
        #endregion

        #region EventBehaviour

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Closes the dialog with a true result when it was shown through ShowDialog.
            this.DialogResult = true;
        }

        /// <summary>
        /// Raised on every activation, but the fields are filled on the first one only. Only a single selected
        /// location is shown; otherwise the fields keep their contents.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            if (SelectedMeshSheetLoc.Count == 1 && !FieldsFilled)
            {
                // Set before the copying, so every later activation skips this block and keeps any
                // values the user typed.
                FieldsFilled = true;
                txtLocFromStart.Text = SelectedMeshSheetLoc[0].LocFromStart.ToString();
                txtStartFromBottom.Text = SelectedMeshSheetLoc[0].StartFromBottom.ToString();
                txtDepth.Text = SelectedMeshSheetLoc[0].Depth.ToString();
                txtEndFromTop.Text = SelectedMeshSheetLoc[0].EndFromTop.ToString();
                txtLocFromEnd.Text = SelectedMeshSheetLoc[0].LocFromEnd.ToString();
                cmbDesignation.EditValue = SelectedMeshSheetLoc[0].Designation;
            }

        }

        #endregion
    }
}
