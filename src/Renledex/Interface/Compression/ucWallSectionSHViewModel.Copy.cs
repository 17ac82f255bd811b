/*
 * A WPF element holds three dependency properties (project information, a compression member and
 * design parameters) and exposes a read-only Location derived from two of them. Location has no
 * storage of its own. So the change callbacks for Member and Parameters raise PropertyChanged for
 * the changed property and then for Location, which lets bindings re-read the computed value.
 */
using Renledex.Core;
using Renledex.Core.Members;
using System.Windows;
using System.ComponentModel;

namespace Renledex.Interface.Compression
{
    public class ucWallSectionSHViewModel : FrameworkElement, INotifyPropertyChanged
    {
        /// <summary>
        /// Registered with no metadata or callback, so changing Information raises no
        /// PropertyChanged event.
        /// </summary>
        public static DependencyProperty InformationProperty = DependencyProperty.Register("Information", typeof(ProjectInformation), typeof(ucWallSectionSHViewModel));
        /// <summary>
        /// MemberChanged runs whenever the Member value changes, including when it is cleared to
        /// null.
        /// </summary>
        public static DependencyProperty MemberProperty = DependencyProperty.Register("Member", typeof(CompressionMember), typeof(ucWallSectionSHViewModel), new PropertyMetadata(null, new PropertyChangedCallback(MemberChanged)));
        public static DependencyProperty ParametersProperty = DependencyProperty.Register("Parameters", typeof(DesignParameters), typeof(ucWallSectionSHViewModel), new PropertyMetadata(null, new PropertyChangedCallback(ParametersChanged)));

        public event PropertyChangedEventHandler PropertyChanged;
        public ProjectInformation Information
        {
            get { return GetValue(InformationProperty) as ProjectInformation; }
            set { SetValue(InformationProperty, value); }
        }
        /// <summary>
        /// Computed on every read, so it only updates in a binding when Location is named in a
        /// PropertyChanged event; it returns 0 until both Member and Parameters are set.
        /// </summary>
        public double Location
        {
            get
            {
                if (Parameters == null || Member == null) { return 0; }
                // Parameters.Location is scaled by the member height and by 12, so a Location of
                // 0.5 on a 10 height gives 0.5 * 10 * 12 = 60 inches. Both Member and Parameters
                // are checked for null above.
                return Parameters.Location * Member.Height * 12.0;
            }
        }
        public CompressionMember Member
        {
            get { return GetValue(MemberProperty) as CompressionMember; }
            set { SetValue(MemberProperty, value); }
        }
        public DesignParameters Parameters
        {
            get { return GetValue(ParametersProperty) as DesignParameters; }
            set { SetValue(ParametersProperty, value); }
        }
        /// <summary>
        /// The event is raised only when a handler is attached, and the string must match a
        /// property name exactly for a binding to refresh.
        /// </summary>
        public void NotifyPropertyChanged(string str)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(str));
        }
        /// <summary>
        /// Location is announced too because it reads Member.Height.
        /// </summary>
        private static void MemberChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ucWallSectionSHViewModel).NotifyPropertyChanged("Member");
            (d as ucWallSectionSHViewModel).NotifyPropertyChanged("Location");
        }
        /// <summary>
        /// Location is announced too because it reads Parameters.Location.
        /// </summary>
        private static void ParametersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ucWallSectionSHViewModel).NotifyPropertyChanged("Parameters");
            (d as ucWallSectionSHViewModel).NotifyPropertyChanged("Location");
        }
    }
}
