/*
 * Defines three wall load choices: the surcharge side (Left or Right), the concentrated load
 * direction (Vertical or Horizontal) and the surcharge form (Uniform, Point or Patch). Each enum
 * defaults to its first member.
 */
using System.Windows;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Schema;
using Renledex.Core.Interfaces;
using Renledex.Core.Geometry;
using Renledex.Core.Reinforcement;
using Renledex.Core.LinAlg;
using Renledex.Core.Section;
using Renledex.Core.Material;
using Renledex.Core.Math;

namespace Renledex.Core.Force
{
    public enum WallSurchargeSide { [Description("Left")]Left, [Description("Right")]Right }
    public enum WallConcLoadType { [Description("Vertical")]Vertical, [Description("Horizontal")]Horizontal }
    public enum WallSurchargeType { [Description("Uniform")]Uniform, [Description("Point")]Point, [Description("Patch")]Patch }
}
