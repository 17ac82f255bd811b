/*
 * View model that stores Information, Member and Parameters as dependency properties and also
 * mirrors changes as INotifyPropertyChanged events. Changing Member or Parameters runs a static
 * callback that reports that property and also "Location", because Location is computed from both.
 * Information has no callback, so changing it raises no PropertyChanged. Project is a plain field,
 * so setting it notifies nothing.
 */
using Renledex.Core;
using Renledex.Core.Members;
using Renledex.Core.Project;
using System;
using System.ComponentModel;
using System.Windows;

namespace Renledex.Interface.Compression
{
    public class ucWallSectionSHViewModel : System.Windows.FrameworkElement, INotifyPropertyChanged
    {
        public static DependencyProperty InformationProperty;
        public static DependencyProperty MemberProperty;
        public static DependencyProperty ParametersProperty;
        /// <summary>
        /// Plain field with no change notification; the section control reads its StrippingMember
        /// for the section and the reinforcement.
        /// </summary>
        public CompressionProject Project;

        public event PropertyChangedEventHandler PropertyChanged;

        public ProjectInformation Information
        {
            get { return GetValue(InformationProperty) as ProjectInformation; }
            set { SetValue(InformationProperty, value); }
        }

        /// <summary>
        /// Parameters.Location scaled by the member height and by 12, e.g. 0.5 × 10 × 12 = 60.
        /// Returns 0 while Parameters or Member is null.
        /// </summary>
        public double Location
        {
            get { if (Parameters == null || Member == null) return 0; return Parameters.Location * Member.Height * 12; }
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
        /// Location depends on Member.Height, so it is reported alongside Member.
        /// </summary>
        private static void MemberChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ucWallSectionSHViewModel).NotifyPropertyChanged("Member");
            (d as ucWallSectionSHViewModel).NotifyPropertyChanged("Location");
        }

        private static void ParametersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ucWallSectionSHViewModel).NotifyPropertyChanged("Parameters");
            (d as ucWallSectionSHViewModel).NotifyPropertyChanged("Location");
        }

        /// <summary>
        /// Runs once before any instance is used, so the static DependencyProperty fields are set
        /// before the accessors call GetValue or SetValue. Only Parameters and Member get change
        /// callbacks.
        /// </summary>
        static ucWallSectionSHViewModel()
        {
            InformationProperty = DependencyProperty.Register("Information", typeof(ProjectInformation), typeof(ucWallSectionSHViewModel));
            ParametersProperty = DependencyProperty.Register("Parameters", typeof(DesignParameters), typeof(ucWallSectionSHViewModel), new PropertyMetadata(null, ParametersChanged));
            MemberProperty = DependencyProperty.Register("Member", typeof(CompressionMember), typeof(ucWallSectionSHViewModel), new PropertyMetadata(null, MemberChanged));
        }
    }
}
