/*
 * Defines erection pick types (two- or three-point) and stripping lift types (static or rolling
 * block); each enum defaults to its first member.
 */
using Renledex.Core;
using Renledex.Core.Interfaces;
using Renledex.Core.Section;
using System.ComponentModel;
using Renledex.Core.Geometry;

namespace Renledex.Core.StrippingHandling
{
    public enum ErectionLiftingType { [Description("Two Point Pick")]TwoPointPick, [Description("Three Point Pick")]ThreePointPick };
    public enum StrippingLiftingType { [Description("Static")]Static, [Description("Rolling Block")]RollingBlock };
}
