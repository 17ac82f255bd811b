/*
 * Contract for a text report held in a WPF FlowDocument: refresh, print, and invalidate with an
 * optional exception, plus property-change notification.
 */
using System;
using System.ComponentModel;
using System.Windows.Documents;
using Renledex.Utilities;
using System.Runtime.CompilerServices;

namespace Renledex.Core.Interfaces
{
    public interface ITextReport : INotifyPropertyChanged
    {
        void RefreshReport();
        FlowDocument flowDocument { get; set; }
        void PrintReport();
        void InvalidateReport(Exception ex = null);
    }
}
