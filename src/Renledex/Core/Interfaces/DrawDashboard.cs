using System.Windows;

namespace Renledex.Core.Interfaces
{
}
