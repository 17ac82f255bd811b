/*
 * Generic contract for running an analysis on a T; RunAnalysis returns nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace Renledex.Core.Interfaces
{
    public interface IAnalysis<T>
    {
        void RunAnalysis(T obj);
    }
}
