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
        /// Refills Fy and Es on every activation, and only when exactly one material is selected.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            if (SteelMats.Count == 1)
            {
                txtFy.Text = SteelMats[0].Yield.ToString();
                txtEs.Text = SteelMats[0].ElasticModulus.ToString();
            }

        }
    }
}
