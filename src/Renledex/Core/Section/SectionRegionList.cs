/*
 * Holds the regions that describe how a cross section changes along a beam, in beam order; each
 * region runs from Start.X to End.X with one section at its iEnd and one at its jEnd. AddJoint,
 * AddSection and AddRegion insert regions by splitting or trimming the regions already there, so
 * that each boundary's section is shared by the regions that meet at it. GetRegion finds the
 * region that covers a location. CalculateSurfaceArea and CalculateVolume sample sections through
 * GetSection and integrate the samples. Locations passed to AddJoint, AddSection, GetSection and
 * the two integrals must lie inside some region, because the region found is used without a null
 * check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Renledex.Core.Connection;
using Renledex.Core.Geometry;
using Renledex.Utilities.RangeValidation;

namespace Renledex.Core.Section
{
    using Math = System.Math;
    ///<summary>
    /// Used for defining the shape of particular instance of SectionVariability
    /// Define a Rectangular section variability along the beam by creating SectionVariability
    ///  using SectionRegionList consists of 1 Region
    ///  and a variability along the beam by creating SectionVariability
    /// </summary>
    public class SectionRegionList : ObservableCollection<Region<BaseSection>>
    {
        /// <summary>
        /// Constructor for Section list
        /// </summary>
        public SectionRegionList()
        {
        }

        /// <summary>
        /// Splits the covering region at location, using the section that region gives at that
        /// point as the new shared end of both halves.
        /// </summary>
        public void AddJoint(Double location)
        {
            var section = GetRegion(location).GetSection(location);
            AddSection(section, location);
        }
        /// <summary>
        /// Trims or splits the existing regions that newRegion overlaps, removes any regions
        /// between them, and places newRegion in the gap; a region that overlaps nothing is
        /// appended at the end of the list.
        /// </summary>
        public void AddRegion(Region<BaseSection> newRegion)
        {
            var intersectedRegion = IntersectsRegion(newRegion);
            if (intersectedRegion.Count == 0)
            {
                // A region that fully covers newRegion has neither endpoint strictly inside it, so
                // IntersectsRegion misses it; it is found here and handled as the single
                // overlapped region.
                var container = this.FirstOrDefault(r => r.Start.X < newRegion.End.X && r.End.X > newRegion.Start.X);
                if (container == null)
                {
                    Add(newRegion);
                    return;
                }
                intersectedRegion.Add(IndexOf(container));
            }
            // The first overlapped region is cut back to end at newRegion.Start, and its old end
            // and jEnd are saved so that any remainder can be rebuilt.
            var ix0 = intersectedRegion[0];
            var startX = this[ix0].End.X;
            BaseSection jEnd = this[ix0].jEnd;
            Region<BaseSection> cutter = null;
            this[ix0].End = newRegion.Start;
            this[ix0].jEnd = newRegion.iEnd;

            switch (intersectedRegion.Count)
            {
                // newRegion sits inside a single region. The part of that region after newRegion
                // is rebuilt as a new region running from newRegion.End to the old end, if any remains.
                case 1:
                    if (startX <= newRegion.End.X) break;
                    // Example: region 0..10, newRegion 3..5: the first region becomes 0..3, the
                    // cutter 5..10 is inserted after it, and newRegion is then inserted ahead of
                    // the cutter, giving 0..3, 3..5, 5..10.
                    cutter = new Region<BaseSection>();
                    cutter.iEnd = newRegion.jEnd;
                    cutter.jEnd = jEnd;
                    cutter.Start = newRegion.End;
                    cutter.End.X = startX;
                    cutter.InterpolationMethod = this[ix0].InterpolationMethod;
                    Insert(ix0 + 1, cutter);
                    break;
                // Only the first and last overlapped regions are trimmed. Regions in between are
                // removed from the list.
                default:
                    // The last overlapped region now starts at newRegion.End and takes newRegion's
                    // jEnd as its iEnd.
                    var ix1 = intersectedRegion[intersectedRegion.Count - 1];
                    this[ix1].iEnd = newRegion.jEnd;
                    this[ix1].Start = newRegion.End;
                    // Removal goes from the higher index to the lower, so that removing one entry
                    // does not shift the indexes still waiting to be removed; k stops above 0,
                    // which keeps the first region.
                    for (int k = intersectedRegion.Count - 2; k > 0; k--)
                        RemoveAt(intersectedRegion[k]);
                    break;
            }
            // Kept in beam order, right after the region it trims.
            Insert(ix0 + 1, newRegion);
        }

        /// <summary>
        /// Splits the region covering location in two, with Section as their shared end. Example:
        /// region 0..10 with ends A→B and AddSection(S, 4) gives 0..4 as A→S and 4..10 as S→B, with
        /// the interpolation method copied.
        /// </summary>
        public void AddSection(BaseSection Section, Double location)
        {
            var oldSection = GetRegion(location);
            var oldLocation = oldSection.End.X;
            oldSection.End.X = location;
            var newRegion = new Region<BaseSection>();
            newRegion.Start.X = location;
            newRegion.iEnd = Section;
            newRegion.End.X = oldLocation;
            newRegion.InterpolationMethod = oldSection.InterpolationMethod;
            // The old jEnd is read before it is overwritten with Section, so the new right-hand
            // region still ends with it.
            var cutjEnd = oldSection.jEnd;
            oldSection.jEnd = Section;
            newRegion.jEnd = cutjEnd;
            Insert(IndexOf(oldSection) + 1, newRegion);
        }


        /// <summary>
        /// Uses the trapezoid rule on perimeters at the given points. Example: points 0 and 2 with
        /// perimeters 4 and 6 give (4+6)/2·2 = 10. With fewer than two points the result is 0, and
        /// Math.Abs lets the points run in either direction.
        /// </summary>
        public Double CalculateSurfaceArea(List<Double> pts)
        {
            if (pts.Count >= 2)
            {
                Double area = 0;
                Double previousP = GetSection(pts[0]).GetPolygon().Perimeter();
                for (int i = 1; i < pts.Count; i++)
                {
                    var h = Math.Abs(pts[i] - pts[i - 1]);
                    Double p = GetSection(pts[i]).GetPolygon().Perimeter();
                    area += ((previousP + p) / 2) * h;
                    previousP = p;
                }
                return area;
            }
            return 0;
        }

        /// <summary>
        /// Uses the trapezoid rule on section areas at the given points. Example: areas 3 and 5 at
        /// 1 and 4 give (3+5)/2·3 = 12. With fewer than two points the result is 0.
        /// </summary>
        public Double CalculateVolume(List<Double> pts)
        {
            if (pts.Count >= 2)
            {
                Double volume = 0;
                Double previousArea = GetSection(pts[0]).Area;
                for (int i = 1; i < pts.Count; i++)
                {
                    var h = Math.Abs(pts[i] - pts[i - 1]);
                    Double area = GetSection(pts[i]).Area;
                    volume += ((previousArea + area) / 2) * h;
                    previousArea = area;
                }
                return volume;
            }
            return 0;
        }

        /// <summary>
        /// Returns the first region in list order with start ≤ loc ≤ end, allowing a tolerance of
        /// 1E-12. At a boundary that two regions share, the earlier region wins. Returns null when
        /// no region matches.
        /// </summary>
        public Region<BaseSection> GetRegion(Double loc)
        {
            Double epsilon = 1E-12;
            var i = 0;
            while (i < Count)
            {
                Region<BaseSection> s = this[i];
                Double start = s.Start.X;
                Double end = s.End.X;
                if ((start - loc) < -epsilon || Math.Abs(start - loc) < epsilon)
                {
                    if ((loc - end) < -epsilon || Math.Abs(loc - end) < epsilon)
                        return s;
                }
                i++;
            }
            return null;
        }

        /// <summary>
        /// Uses exact comparisons with no tolerance. Returns the first matching region and its
        /// index, or null and -1.
        /// </summary>
        public Region<BaseSection> GetRegion(Double loc, out Int32 index)
        {
            Double start = 0;
            Double end = 0;
            var i = 0;
            while (i < Count)
            {
                Region<BaseSection> Section = this[i];
                start = Section.Start.X;
                end = Section.End.X;
                if (start <= loc && loc <= end)
                {
                    index = i;
                    return Section;
                }
                else
                {
                    i++;
                }
            }
            index = -1;
            return null;
        }
        /// <summary>
        /// Collects the region at start, every region whose index lies between it and the region at
        /// end, and then the region at end; when both points fall in the same region, that region
        /// is listed once.
        /// </summary>
        public List<Region<BaseSection>> RegionsContained(Double start, Double end)
        {
            var regions = new List<Region<BaseSection>>();
            Int32 index0, index1;
            var e = GetRegion(start, out index0);
            regions.Add(e);

            var Last = GetRegion(end, out index1);

            if (index0 != index1)
            {
                while (index0 < index1 - 1)
                {
                    index0++;
                    regions.Add(this[index0]);
                }

                regions.Add(Last);
            }

            return regions;
        }

        /// <summary>
        /// False for an empty list or when any region is missing its iEnd or jEnd section.
        /// </summary>
        internal bool IsValid()
        {
            if (Count == 0) return false;
            foreach (var b in this)
            {
                if (b.iEnd == null) return false;
                if (b.jEnd == null) return false;
            }
            return true;
        }
        /// <summary>
        /// Copies the regions that overlap the open interval (xStart, xEnd), so a region that only
        /// touches a bound is left out, then clamps the first copy's start and the last copy's end
        /// to the bounds. Example: regions 0..4 and 4..10 with (2, 6) give 2..4 and 4..6.
        /// </summary>
        internal SectionRegionList Subregion(Double xStart, Double xEnd)
        {
            var retList = new SectionRegionList();
            foreach (var section in this)
            {
                if (section.End.X > xStart && section.Start.X < xEnd)
                    retList.Add(section.DeepClone());
            }
            if (retList.Count > 0)
            {
                retList.First().Start.X = xStart;
                retList.Last().End.X = xEnd;
            }
            return retList;
        }
        private BaseSection GetSection(Double location)
        {
            var region = GetRegion(location);
            return region.GetSection(location);
        }
        /// <summary>
        /// Returns the indexes of regions whose Start or End lies strictly inside newRegion;
        /// endpoints that fall exactly on newRegion's bounds are not counted.
        /// </summary>
        private List<int> IntersectsRegion(Region<BaseSection> newRegion) 
        {
            var ret = new List<int>();
            int i = 0;
            while (i < Count)
            {
                var region = this[i];
                if(region.Start.X < newRegion.End.X && region.Start.X > newRegion.Start.X)
                    ret.Add(i);
                else if(region.End.X > newRegion.Start.X && region.End.X<newRegion.End.X)
                    ret.Add(i);
                i++;
            }
            return ret;
        }
    }
}
