/*
 * View model for the wall section that keeps Information, Member and Parameters in dependency
 * properties and raises INotifyPropertyChanged events when Member or Parameters changes. Unlike
 * the shipping and handling view model, it has no Project field. A Member change here reports only
 * "Member", while a Parameters change also reports "Location".
 */
using System;
using System.ComponentModel;
using Renledex.Core;
using Renledex.Core.Members;
using System.Windows;

namespace Renledex.Interface.Compression
{
    public class ucWallSectionViewModel : System.Windows.FrameworkElement, INotifyPropertyChanged
    {
        public static DependencyProperty InformationProperty;
        public static DependencyProperty MemberProperty;
        public static DependencyProperty ParametersProperty;

        public event PropertyChangedEventHandler PropertyChanged;

        public ProjectInformation Information
        {
            get { return GetValue(InformationProperty) as ProjectInformation; }
            set { SetValue(InformationProperty, value); }
        }

        /// <summary>
        /// Parameters.Location scaled by the member height and by 12; e.g. 0.25 × 8 × 12 = 24. It
        /// returns 0 only when Parameters is null.
        /// </summary>
        public double Location
        {
            get { if (Parameters == null) return 0; return Parameters.Location * Member.Height * 12; }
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

        public void NotifyPropertyChanged(String str)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(str));
        }

        /// <summary>
        /// Raises only "Member" and not "Location", although Location reads Member.Height.
        /// </summary>
        private static void MemberChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ucWallSectionViewModel).NotifyPropertyChanged("Member");
        }

        private static void ParametersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ucWallSectionViewModel).NotifyPropertyChanged("Parameters");
            (d as ucWallSectionViewModel).NotifyPropertyChanged("Location");
        }

        /// <summary>
        /// Registers the three properties once per type. Information has no callback and so raises
        /// no PropertyChanged.
        /// </summary>
        static ucWallSectionViewModel()
        {
            InformationProperty = DependencyProperty.Register("Information", typeof(ProjectInformation), typeof(ucWallSectionViewModel));
            ParametersProperty = DependencyProperty.Register("Parameters", typeof(DesignParameters), typeof(ucWallSectionViewModel), new PropertyMetadata(null, ParametersChanged));
            MemberProperty = DependencyProperty.Register("Member", typeof(CompressionMember), typeof(ucWallSectionViewModel), new PropertyMetadata(null, MemberChanged));
        }
    }
}
