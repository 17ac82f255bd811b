/*
 * Enumerates interpolation methods: take the minimum or maximum location's value, or interpolate
 * linearly, quadratically or cubically. MinLocationValue is 0 and is therefore the default.
 */
using System;
using Renledex.Core;
using Renledex.Core.Math;
using Renledex.Utilities;
using Renledex.Core.Interfaces;
using Renledex.Core.Geometry;
using Renledex.Core.Reinforcement;
using System.ComponentModel;

namespace Renledex.Core.Math
{
    public enum InterpolationTypes{
        [Description("Minimum Location's Value")]MinLocationValue, 
        [Description("Maximum Location's Value")]MaxLocationValue,
        [Description("Linear")]Linear,
        [Description("Quadratic")]Quadratic,
        [Description("Cubic")]Cubic
    }
}
