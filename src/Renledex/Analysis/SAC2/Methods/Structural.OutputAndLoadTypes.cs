using System;
using System.Collections.Generic;
using System.Windows;
using Renledex.Analysis;
using Renledex.Core;
using Renledex.Core.Members;
using Renledex.Utilities;
using System.Reflection;
using Renledex.Analysis.SAC2.Results;

namespace Renledex.Analysis.SAC2.Methods
{
    public static partial class Structural
    {
        /// <summary>
        /// Holds the results of one static beam analysis; array shapes follow the per-field notes,
        /// with beam as the first index.
        /// </summary>
        public struct StaticOutput
        {
            public double[] BeamLength;
            public double[,] Displacement;//{beam,dof}
            public double[,,] Deflection;//{beam,27 or 54 by number of sections,plus or minus}
            public double[,,] Moment;
            public double[,,] BendingStress;
            public double[] ForceTotal;
            public double[,,] Shear;
            public double[,,] ShearStress;
            public double[,,] Curvature;
            public double[,,] FElement;
            public double[,] Reaction;
            public double[,] Kglobal;
            public double[,] MaxPos;
            public double[,] MaxNeg;
        }

        /// <summary>
        /// Pointer maps a span and load index to positions in the X, Y and Z lists, so all four
        /// must be kept in step.
        /// </summary>
        public struct LoadStruct
        {
            public int[,] Pointer;//[Span,Load Index] for use with the other List parameters
            public List<double>[] X;//[Span][Load Index] List of X loads in Y order
            public List<double>[] Y;//[Y][Load Index] List of Y loads in X order (useful for graphics stuff) 
            public List<double>[] Z;//[Z][Load Index] List of Z Directional Loads
        }

        /// <summary>
        /// Loads acting on a single member; Point and Moment rows are indexed by member.
        /// </summary>
        public struct MemberLoads
        {
            public double[,] Point;//[MemberIndex,one directional load]
            public int[] Type;
            public double[,] Moment;//[MemberIndex,one point moment]
            /// <summary>
            /// A single value, so only one uniform load applies to the whole span.
            /// </summary>
            public double Uniform;//Uniform load over entire global length of span
            public double[,] Trapezoidal;//{Start load,End load,Lb}
            public int nz;//number of zeros in the moment diagram
        }
    }
}
