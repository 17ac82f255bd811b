using System.Windows;
using Renledex.Core.Geometry;
using Renledex.Core.Section;
using Renledex.Utilities;
using Renledex.Core.Math;
using Renledex.Core.Interfaces;

namespace Renledex.Core.StrippingHandling
{
}
