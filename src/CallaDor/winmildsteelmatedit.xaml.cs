using System;
using System.Collections.Generic;
using Renledex.Core.Material;

namespace CallaDor
{
    /// <summary>
    /// Interaction logic for winMildSteelMatEdit.xaml
    /// </summary>
    public partial class winMildSteelMatEdit : System.Windows.Window
    {
        private List<Steel> SteelMats;
        private bool FieldsFilled;
        /// <summary>
        /// The list is kept by reference, not copied.
        /// </summary>
        public winMildSteelMatEdit(List<Steel> steelMats)
        {
            this.InitializeComponent();
            SteelMats = steelMats;
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        /// <summary>
        /// Fills Fy and Es on the first activation only, and only when exactly one material is selected.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            if (SteelMats.Count == 1 && !FieldsFilled)
            {
                FieldsFilled = true;
                txtFy.Text = SteelMats[0].Yield.ToString();
                txtEs.Text = SteelMats[0].ElasticModulus.ToString();
            }

        }
    }
}
