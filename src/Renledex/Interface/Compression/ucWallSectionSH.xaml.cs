/*
 * Renders a wall cross-section for the shipping and handling member state. Update reads the member
 * and design parameters held by ViewModel. It picks and reports the cracking moment, finds the
 * section and the reinforcement at the design location on the project's StrippingMember, and moves
 * mesh out of the mild list. It then redraws the canvas. ViewModel is assigned through SetField,
 * which moves the forwarding handler from the old view model to the new one, so the view model's
 * own change events surface here with a "ViewModel." prefix.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using Renledex.Utilities;
using Renledex.Core.Reinforcement;
using Renledex.Core.Project;
using Renledex.Core.Members;

namespace Renledex.Interface.Compression
{
    public partial class ucWallSectionSH : UserControl, INotifyPropertyChanged
    {
        private ucWallSectionSHViewModel _ViewModel;
        public ucWallSectionSHViewModel ViewModel
        {
            get { return _ViewModel; }
            set { SetField<ucWallSectionSHViewModel>(ref _ViewModel, value, ViewModel_PropertyChanged); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ucWallSectionSH()
        {
            // The view model is assigned before InitializeComponent runs, so it already exists
            // while the component initialises.
            ViewModel = new ucWallSectionSHViewModel();
            InitializeComponent();
        }

        public void NotifyPropertyChanged(String prop)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }

        public void Update()
        {
            // Update also reads Parameters and Project without checks, so both must be set before
            // it is called.
            if (ViewModel == null) return;
            if (ViewModel.Member == null) return;

            // A moment of exactly zero takes McrNegative, because only Mz > 0 selects McrPositive.
            double mcr = (ViewModel.Parameters.Forces.Mz.Value > 0) ? ViewModel.Parameters.McrPositive : ViewModel.Parameters.McrNegative;
            // Magnitudes are compared, so the sign of either value does not matter; e.g. Mz =
            // -500000 against McrNegative = -480000 gives cracked.
            bool cracked = (ViewModel.Parameters.Forces.Mz.Value.Abs() >= mcr.Abs());
            // Example: mcr = -240000 gives 240000 / 12000 = 20.0, shown as "20.0 kip-ft
            // (uncracked)" when |Mz| is smaller.
            String str = String.Format("{0:0.0} kip-ft ({1})", mcr.Abs() / 12000, ((cracked) ? "cracked" : "uncracked"));

            txtCracked.Text = str;

            CompressionProject proj = new Renledex.Core.Project.CompressionProject();
            // The section is looked up only when absent and is then stored on Parameters, so later
            // calls reuse it.
            if (ViewModel.Parameters.Section == null)
                ViewModel.Parameters.Section = ViewModel.Project.StrippingMember.GetSection(ViewModel.Parameters.Location);

            proj.Member = ViewModel.Member;

            List<Renledex.Utilities.LocatedObject<BasePrestressedReinforcement>> PrestressedAt = ViewModel.Project.StrippingMember.GetReinforcementAt<BasePrestressedReinforcement>(ViewModel.Parameters.Location, ViewModel.Project.StrippingMember.PrestressedReinforcement, ViewModel.Parameters.Section);
            List<Renledex.Utilities.LocatedObject<BaseMildReinforcement>> MildAt = ViewModel.Project.StrippingMember.GetReinforcementAt<BaseMildReinforcement>(ViewModel.Parameters.Location, ViewModel.Project.StrippingMember.MildReinforcement, ViewModel.Parameters.Section);

            int i = 0;
            List<LocatedObject<BaseMildReinforcement>> li;
            li = new List<LocatedObject<BaseMildReinforcement>>();

            // Mesh entries are moved into li; e.g. [Bar, Mesh, Mesh, Bar] leaves MildAt as [Bar,
            // Bar] and li as [Mesh, Mesh].
            while (i < MildAt.Count)
            {
                if (MildAt[i].Object.ReinfType == Types.Mesh)
                {
                    li.Add(MildAt[i]);
                    MildAt.RemoveAt(i);
                    // RemoveAt shifts the next element into slot i, so stepping back keeps the
                    // following i++ from skipping it.
                    i--;
                }

                i++;
            }

            // The canvas is cleared so each redraw replaces the previous drawing.
            cvsSectionView.Children.Clear();

            CompressionDrawings.DrawSection(ref cvsSectionView,
                ViewModel.Member, ViewModel.Parameters.Section, PrestressedAt, MildAt, li, ViewModel.Parameters.Forces.Mz.Value >= 0,
                "Top in Form", "Bottom in Form", CompressionMember.MemberState.ShippingHandling);
        }

        /// <summary>
        /// Returns false and raises nothing when the default comparer finds the values equal.
        /// Otherwise propEvent is rebuilt as a PropertyChangedEventHandler with the same target and
        /// method, so the -= on the old value matches the earlier +=. PropertyChanged is then
        /// raised with the calling property's name, e.g. "ViewModel".
        /// </summary>
        protected bool SetField<T>(ref T field, T value, Action<object, PropertyChangedEventArgs> propEvent, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            if (propEvent != null)
            {
                if (field is INotifyPropertyChanged)
                {
                    if (field != null)
                        (field as INotifyPropertyChanged).PropertyChanged -= (PropertyChangedEventHandler)Delegate.CreateDelegate(typeof(PropertyChangedEventHandler), propEvent.Target, propEvent.Method);
                }
                if (value is INotifyPropertyChanged)
                    if (value != null)
                        (value as INotifyPropertyChanged).PropertyChanged += (PropertyChangedEventHandler)Delegate.CreateDelegate(typeof(PropertyChangedEventHandler), propEvent.Target, propEvent.Method);
            }
            field = value;
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }

        /// <summary>
        /// Re-raises a view-model change on the control with a prefix; e.g. "Location" becomes
        /// "ViewModel.Location".
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("ViewModel." + e.PropertyName));
        }
    }
}
