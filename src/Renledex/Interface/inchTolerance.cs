/*
 * Declares two empty WPF Decorator subclasses; each wraps a single child element and adds no
 * behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Renledex.Interface
{
    public class ucDontPrint : Decorator
    { }

    public class ucPageBreak : Decorator
    { }
}
