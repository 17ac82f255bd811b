using System;
using System.Collections.Generic;
using System.Linq;
using Renledex.Core.Entity;
using Renledex.Core.Interfaces;
using Renledex.Analysis.SAC2.Results;
using System.Windows;
using Renledex.Core.Members;

namespace Renledex.Core.Force
{
    using Math = System.Math;
    [Serializable]
    public class TemperatureGradient
    {
        public double EndLocation;
        public double Gradient;
        public double StartLocation;

        /// <summary>
        /// Walks the members in order and accumulates their lengths. Each member that holds the
        /// start or end location, or lies wholly between them, is returned with its start and end fractions.
        /// </summary>
        internal void MapLoads(List<StructuralMember> members, Double totalHeight,
            out List<StructuralMember> mem, out List<Double> locStart, out List<Double> locEnd)
        {

            double startLocationProrated = 0;
            double endLocationProrated = 0;

            Double sum = 0;
            Double sumEnd = 0;

            mem = new List<StructuralMember>();
            locStart = new List<double>();
            locEnd = new List<double>();

            foreach (var item in members)
            {
                sumEnd += item.Length;

                // Intervals are half-open, so a location that falls on a member joint is assigned
                // to only one member.
                bool containsStart = sum <= StartLocation && StartLocation < sumEnd;
                bool containsEnd = sum < EndLocation && EndLocation <= sumEnd;
                bool coveredFully = StartLocation <= sum && sumEnd <= EndLocation;

                if (containsStart || containsEnd || coveredFully)
                {
                    startLocationProrated = (StartLocation - sum) / item.Length;
                    // The end is measured from the start of the member. For example, EndLocation 6,
                    // sum 4 and length 4 give (6-4)/4 = 0.5.
                    endLocationProrated = (EndLocation - sum) / item.Length;

                    // The fractions are clamped so the start is never below 0 and the end is never
                    // above 1.
                    startLocationProrated = Math.Max(startLocationProrated, 0.0);
                    endLocationProrated = Math.Min(endLocationProrated, 1.0);


                    locStart.Add(startLocationProrated);
                    locEnd.Add(endLocationProrated);
                    mem.Add(item);
                }

                sum = sumEnd;


            }
        }
    }
}
