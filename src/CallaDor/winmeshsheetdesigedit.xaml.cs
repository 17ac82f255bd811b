/*
 * Edits mesh sheet designations in a XAML dialog. The constructor keeps the caller's list. On the
 * first activation with exactly one sheet, its label, mesh type, wire sizes, custom sizes and
 * spacings are copied into the controls. Changing the mesh type rewrites each selected wire size
 * by swapping the letters D and W in its MildSizes name, and leaves Custom alone. The OK button
 * only sets DialogResult.
 */
using System;
using System.Collections.Generic;
using Renledex.Core.Reinforcement;

namespace CallaDor
{
    /// <summary>
    /// Interaction logic for winMeshSheetDesigEdit.xaml
    /// </summary>
    public partial class winMeshSheetDesigEdit : System.Windows.Window
    {
        /// <summary>
        /// Sheets passed in by the caller. They are read only by Window_Activated, which shows the
        /// first one when it is the sole entry.
        /// </summary>
        private List<MeshSheetDesignation> MeshSheets;
        /// <summary>
        /// Stays false until the fields are filled, so later activations do not overwrite what the
        /// user has edited.
        /// </summary>
        private bool FieldsFilled;
        public winMeshSheetDesigEdit(List<MeshSheetDesignation> meshSheets)
        {
            this.InitializeComponent();
            MeshSheets = meshSheets;
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog, which then returns
            // true.
            this.DialogResult = true;
        }

        private void cmbType_SelectedIndexChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (cmbLineWireSize.EditValue != null)
            {
                MildSizes LineWireSize = (MildSizes)cmbLineWireSize.EditValue;
                string strLineWireSize = LineWireSize.ToString();

                // A Custom line wire size returns early, so the cross wire size is then left
                // unconverted too.
                if (strLineWireSize != "Custom")
                {
                    // Index 0 maps to W names and any other index maps to D names. Replace swaps
                    // every occurrence of the letter in the name.
                    if (cmbType.SelectedIndex == 0)
                        strLineWireSize = strLineWireSize.Replace('D', 'W');
                    else strLineWireSize = strLineWireSize.Replace('W', 'D');

                    MildSizes Settings;
                    // If the swapped name is not a MildSizes member, TryParse fails and the
                    // selection stays as it was.
                    if (Enum.TryParse(strLineWireSize, out Settings))
                        cmbLineWireSize.EditValue = Settings;
                }
                else return;
            }
            if (cmbCrossWireSize.EditValue != null)
            {
                MildSizes CrossWireSize = (MildSizes)cmbCrossWireSize.EditValue;
                string strCrossWireSize = CrossWireSize.ToString();
                if (strCrossWireSize != "Custom")
                {
                    if (cmbType.SelectedIndex == 0)
                        strCrossWireSize = strCrossWireSize.Replace('D', 'W');
                    else strCrossWireSize = strCrossWireSize.Replace('W', 'D');

                    MildSizes Settings;
                    if (Enum.TryParse(strCrossWireSize, out Settings))
                        cmbCrossWireSize.EditValue = Settings;
                }
            }

        }

        /// <summary>
        /// Raised on every activation, but the fields are filled on the first one only. With zero or several
        /// sheets they keep their current contents.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            if (MeshSheets.Count == 1 && !FieldsFilled)
            {
                FieldsFilled = true;
                txtLabel.Text = MeshSheets[0].Label;
                cmbType.EditValue = MeshSheets[0].MeshType;
                cmbLineWireSize.EditValue = MeshSheets[0].LineWireSize;
                txtLineWireCustomSize.Text = MeshSheets[0].LineWireCustomSize.ToString();
                txtLineWireSpacing.Text = MeshSheets[0].LineWireSpacing.ToString();
                cmbCrossWireSize.EditValue = MeshSheets[0].CrossWireSize;
                txtCrossWireCustomSize.Text = MeshSheets[0].CrossWireCustomSize.ToString();
                txtCrossWireSpacing.Text = MeshSheets[0].CrossWireSpacing.ToString();

            }

        }
    }
}
