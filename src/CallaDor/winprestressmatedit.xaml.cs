using System;
using System.Collections.Generic;
using Renledex.Core.Material;

namespace CallaDor
{
    /// <summary>
    /// Interaction logic for winPrestressMatEdit.xaml
    /// </summary>
    public partial class winPrestressMatEdit : System.Windows.Window
    {
        Prestress prestressMat;
        List<Prestress> PrestressMats;
        bool FieldsFilled;
        public winPrestressMatEdit(List<Prestress> prestressMats)
        {
            this.InitializeComponent();
            this.PrestressMats = prestressMats;
            // PrestressMat returns this new instance, not an entry of PrestressMats.
            prestressMat = new Prestress();
        }

        public Prestress PrestressMat
        {
            get { return this.prestressMat; }
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        /// <summary>
        /// Fills fpu, Ep and strand type on the first activation only, and only when exactly one
        /// material is selected; otherwise the fields are left unchanged.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            if (this.PrestressMats.Count == 1 && !FieldsFilled)
            {
                FieldsFilled = true;
                txtFpu.Text = PrestressMats[0].Ultimate.ToString();
                txtEp.Text = PrestressMats[0].ElasticModulus.ToString();
                cmbType.EditValue = PrestressMats[0].StrandType;
            }
        }
    }
}
