/*
 * Declares a force contract with x, y and z components, a moment about a point and per-axis
 * Integrate methods taking two points, plus a LoadTypes flag, Unfactored (0) or Factored (1).
 */
using System.ComponentModel;
using Renledex.Core.Interfaces;
using Renledex.Core.Reinforcement;
using Renledex.Core.Material;
using Renledex.Core.Geometry;
using Renledex.Core.LinAlg;
using Renledex.Core.Math;

namespace Renledex.Core.Force
{
    /// <summary>
    /// With no access modifier, this top-level interface is internal to its assembly.
    /// </summary>
    interface IAbstractForce
    {
        double xComponent { get; }
        double yComponent { get; }
        double zComponent { get; }
        double[] Components { get; }

        /// <summary>
        /// Because mom is passed by ref, the caller's Vector variable must be assigned before the
        /// call, and the implementation may modify or replace it.
        /// </summary>
        void MomentAbout(ref Vector mom, Point pt);

        double IntegrateX(Point x0, Point x);
        double IntegrateY(Point x0, Point x);
        double IntegrateZ(Point x0, Point x);
    }
    public enum LoadTypes { [Description("Unfactored")]Unfactored, [Description("Factored")]Factored }
}
