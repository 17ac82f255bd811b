/*
 * Models a piecewise-linear stress–strain relation and integrates it over a polygonal section.
 * EvaluateStresses cuts the polygon into strips along a strain line and asks GetStress for the
 * stress at each strip's centroid. It returns the summed area-weighted stress and its weighted
 * location. Interpolate blends two curves by sampling both through GetStress. ReadFile and
 * WriteFile share a reference table, and must register objects in the same order for the IDs to
 * match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Renledex.Core.Interfaces;
using Renledex.Core.Math;
using Renledex.Core.Geometry;
using Renledex.Utilities;

namespace Renledex.Core.Material
{
    [Serializable]
    public class PolyCurve : IStressStrain, IRenledexWrite, IRenledexRead<IStressStrain>, IInteroperable<IStressStrain>
    {
        #region Public Fields

        /// <summary>
        /// Incremented once per EvaluateStresses call on any instance; nothing in this class reads
        /// or resets it.
        /// </summary>
        public static int evaluateStressesCounter = 0;

        #endregion

        #region Private Fields

        /// <summary>
        /// Each point holds a strain in X and its stress in Y; GetStress scans the whole list, so
        /// order does not matter.
        /// </summary>
        private List<Point2D> curvePoints;

        #endregion

        #region Public Properties

        public List<Point2D> CurvePoints
        {
            get { return curvePoints; }
            set { curvePoints = value; }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Expects a leading boolean. When it is false an empty PolyCurve is returned; otherwise
        /// ReadFile's result is returned, which may be an already-registered instance.
        /// </summary>
        public static PolyCurve Read(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            var exists = reader.ReadBoolean();
            var curve = new PolyCurve();
            if (!exists) return curve;

            curve = curve.ReadFile(ref reader, ref references, checkReferences) as PolyCurve;
            return curve;
        }


        #endregion

        #region Public Methods
        /// <summary>
        /// This function determines the average stress of a polygon that passes through the area based on a given strain.
        /// </summary>
        public void EvaluateStresses(IPolygon p, Point2D pt1, Point2D pt2, double strain2, out Point2D cent, out double stress)
        {
            evaluateStressesCounter++;
            stress = 0;
            // Diagonal of the polygon's bounding box; the strip rectangles below are sized by 20
            // times this so each strip reaches past the polygon.
            var boxMinDist = p.BoxMax().DistanceTo(p.BoxMin());
            var line = new LineSegment2D(pt1, pt2);
            var stressPoints = new List<Point2D>();

            // Strip boundaries come from each polygon vertex projected onto the line and from each
            // curve break point mapped onto it.
            foreach (var ptc in p.GetAllVerticies())
            {
                var ptp = line.PerpendicularIntersection(ptc);
                stressPoints.Add(ptp);
            }
            foreach (var point in CurvePoints)
            {
                // Takes strain2 as the strain at pt2 and zero at pt1: with strain2 = 0.002, a
                // break point at 0.001 gives 0.5, the midpoint.
                var pta = point.X / strain2;
                stressPoints.Add(pt1.Interpolate(0, pt2, 1, pta, InterpolationTypes.Linear));
            }

            //Sort start
            stressPoints.Sort((x, y) => x.DistanceTo(pt1).CompareTo(y.DistanceTo(pt1)));
            //Clean close to equal points
            for (var i = 0; i < stressPoints.Count - 1; ++i)
            {
                // Drops the later of two neighbours closer than 1% of the line length, and steps i
                // back so the kept point meets the next one; on a 10-unit line, points 0.05 apart
                // merge.
                if (stressPoints[i].DistanceTo(stressPoints[i + 1]) / line.Length() < 0.01)
                {
                    stressPoints.RemoveAt(i + 1);
                    --i;
                }
            }

            //Remove points outside of bounds
            for (var i = 0; i < stressPoints.Count; ++i)
            {
                var pts = line.PerpendicularIntersection(stressPoints[i]);

                // A projection on the segment has its farther end distance equal to the length;
                // points beyond either end by more than 0.0002 are removed.
                if (System.Math.Max(pts.DistanceTo(pt1), pts.DistanceTo(pt2)) - line.Length() > 0.0002)
                {
                    stressPoints.RemoveAt(i);
                    --i;
                    continue;
                }
            }
            //Stress computation
            var pts1 = new List<Point2D>();
            var areas = new List<double>();
            var stresses = new List<double>();
            for (var i = 0; i < stressPoints.Count - 1; ++i)
            {
                // Each consecutive boundary pair bounds one strip; null, NaN or zero-area
                // intersections with the polygon are skipped.
                var poly = Polygon.CreateRectangle(stressPoints[i], stressPoints[i + 1], 20 * boxMinDist);
                var splitPoly = p.Intersection(poly);
                if (splitPoly != null)
                {
                    var area = splitPoly.Area();
                    if (!double.IsNaN(area) && area > 0)
                    {
                        var pt = splitPoly.Centroid();
                        pts1.Add(pt);
                        areas.Add(area);

                        var ptl = line.PerpendicularIntersection(pt);
                        // Strain grows linearly from zero at the line's start: a centroid
                        // projecting a quarter of the way along gets strain2 * 0.25.
                        var strainNormal = line.Start.DistanceTo(ptl) / line.Length();
                        var st = GetStress(strain2 * strainNormal);
                        stresses.Add(st);
                    }

                }
            }

            //Multiple Stress values together to get final whole value, and average location
            var moment = 0.0;
            var total = 0.0;
            for (var i = 0; i < pts1.Count; ++i)
            {
                // stress ends as the sum of area times stress; total and moment are its X and Y
                // first moments.
                double stressArea = areas[i] * stresses[i];
                moment += stressArea * pts1[i].Y;
                total += stressArea * pts1[i].X;
                stress += stressArea;
            }
            // Two strips of force 10 at X = 1 and 30 at X = 3 give (10 + 90) / 40 = 2.5.
            var centroidX = total / stress;
            var centoridY = moment / stress;

            cent = new Point2D() { X = centroidX, Y = centoridY};
        }

        /// <summary>
        /// Interpolates linearly between the point with the largest strain not above e and the one
        /// with the smallest strain not below e. Entry 0 of data is compared as strain and entry 1
        /// is returned as stress.
        /// </summary>
        public double GetStress(double e)
        {
            var foundLower = new[] { double.NegativeInfinity, 0.0 };
            var foundHigher = new[] { double.PositiveInfinity, 0.0 };

            for (var i = 0; i < CurvePoints.Count; ++i)
            {
                if (e - CurvePoints[i].X >= 0 && CurvePoints[i].X > foundLower[0])
                    foundLower = CurvePoints[i].data;
                if (CurvePoints[i].X - e >= 0 && CurvePoints[i].X < foundHigher[0])
                    foundHigher = CurvePoints[i].data;
            }

            // Past either end the end point's stress is held; an empty curve returns 0.
            if (double.IsPositiveInfinity(foundHigher[0]))
                return foundLower[1];
            if (double.IsNegativeInfinity(foundLower[0]))
                return foundHigher[1];

            // With points (0, 0) and (0.002, 400), e = 0.001 gives 200 and e = 0.005 gives 400.
            return Interpolation<double>.Interpolate(foundLower[0], foundLower[1], foundHigher[0], foundHigher[1], e,
                                                     InterpolationTypes.Linear);
        }

        /// <summary>
        /// Returns null unless val2 is a PolyCurve. The result has one point per distinct strain
        /// from either curve, blending both curves' GetStress values there, so break points unique
        /// to one curve are kept.
        /// </summary>
        public IStressStrain Interpolate(double loc1, IStressStrain val2, double loc2, double loc, InterpolationTypes method)
        {
            var z = val2 as PolyCurve;
            if (z == null) return null;

            var allStrains = new List<double>();
            foreach (var pt in CurvePoints)
            {
                if (!allStrains.Contains(pt.X))
                    allStrains.Add(pt.X);
            }
            foreach (var pt in z.CurvePoints)
            {
                if (!allStrains.Contains(pt.X))
                    allStrains.Add(pt.X);
            }

            var newCurve = new PolyCurve();
            foreach (var strain in allStrains)
            {
                double val1, val;
                val1 = GetStress(strain);
                val = z.GetStress(strain);

                double newStress = Interpolation<double>.Interpolate(loc1, val1, loc2, val, loc, method);
                newCurve.CurvePoints.Add(new Point2D(strain, newStress));
            }

            return newCurve;
        }

        /// <summary>
        /// Registers this before reading the points so nested references resolve to it; a known ID
        /// returns the cached object. The type and version strings only advance the stream.
        /// </summary>
        public IStressStrain ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            int referenceID = -1;
            if (checkReferences)
                referenceID = reader.ReadInt32();
            if (references.ContainsKey(referenceID) && checkReferences)
                return (PolyCurve)references[referenceID];
            if (checkReferences)
                references.Add(referenceID, this);
            var type = reader.ReadString();
            var version = reader.ReadString();

            CurvePoints = new List<Point2D>();
            var count = reader.ReadInt32();
            var i = 0;

            while (i < count)
            {
                var val = new Point2D();
                val.ReadFile(ref reader, ref references, checkReferences);
                CurvePoints.Add(val);
                i++;
            }

            return this;
        }

        public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
        {
            if (references.ContainsKey(this) && checkReferences)
            {
                writer.Write(references[this]);
                return;
            }

            if (checkReferences)
            {
                // IDs follow write order, matching the order ReadFile adds entries; a repeat write
                // emits only the ID.
                var id = references.Count;
                references.Add(this, id);
                writer.Write(id);
            }

            var type = GetType();
            writer.Write(type.FullName);
            writer.Write(type.Assembly.GetName().Version.ToString());

            writer.Write(CurvePoints.Count());
            var i = 0;
            while (i < CurvePoints.Count())
            {
                CurvePoints[i].WriteFile(ref writer, ref references, checkReferences);
                i++;
            }
        }
        #endregion

    }
}
