/*
 * Describes a wind load as pressure and suction magnitudes interpolated linearly over a band that
 * starts StartLocation above the base and stops EndLocation below the total height. MapLoads clips
 * that band to each stacked member as fractions of its length, while ExtractAppliedLoads samples
 * the magnitudes at fractions of the total height and emits scaled distributed loads typed Wp or
 * Ws. ReadFile restores exactly what WriteFile writes, sharing a reference dictionary so an entity
 * written twice is stored once.
 */
using Renledex.Core.Entity;
using Renledex.Core.Interfaces;
using Renledex.Core.Members;
using Renledex.Core.Reinforcement;
using Renledex.Utilities;
using System;
using System.Collections.Generic;
using System.IO;

using static Renledex.Core.Members.ACI318_14_LoadTypes;
using static System.Math;

namespace Renledex.Core.Force {
    [Serializable]
    public class WindLoadEntity : StaticEntity, IRenledexRead<WindLoadEntity>, IRenledexWrite {
        private double _EndMagPressure;
        private double _EndMagSuction;
        private double _StartMagPressure;
        private double _StartMagSuction;
        private double endLocation;
        private double startLocation;
        public WindLoadEntity() { }

        public double EndLocation {
            get { return endLocation; }
            set { SetField(ref endLocation, value, nameof(EndLocation)); }
        }

        public double EndMagPressure {
            get { return _EndMagPressure; }
            set { SetField(ref _EndMagPressure, value, nameof(EndMagPressure)); }
        }

        public double EndMagSuction {
            get { return _EndMagSuction; }
            set { SetField(ref _EndMagSuction, value, nameof(EndMagSuction)); }
        }

        public double StartLocation {
            get { return startLocation; }
            set { SetField(ref startLocation, value, nameof(StartLocation)); }
        }

        public double StartMagPressure {
            get { return _StartMagPressure; }
            // Changing the start pressure also overwrites the end pressure, giving a uniform load;
            // for a gradient, assign start first and end afterwards. Nothing is copied when
            // SetField returns false.
            set { if (SetField(ref _StartMagPressure, value, nameof(StartMagPressure))) { EndMagPressure = StartMagPressure; } }
        }

        public double StartMagSuction {
            get { return _StartMagSuction; }
            set { if (SetField(ref _StartMagSuction, value, nameof(StartMagSuction))) { EndMagSuction = StartMagSuction; } }
        }

        /// <summary>
        /// A leading flag says whether entity data follows; when false nothing more is read and a
        /// default entity with zero magnitudes and locations is returned.
        /// </summary>
        public static WindLoadEntity Read(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true) {
            bool exists = reader.ReadBoolean();

            WindLoadEntity entity = new WindLoadEntity();

            if (exists) {
                return entity.ReadFile(ref reader, ref references, checkReferences);
            }

            return entity;
        }

        public double GetMagnitudePressure(double loc, double height) {
            // Rounding to 10 decimals lets positions differing only by floating-point noise
            // compare equal at the band edges; the rounded offsets are written back onto the
            // entity.
            loc = Round(loc, 10);

            height = Round(height, 10);
            StartLocation = Round(StartLocation, 10);
            endLocation = Round(endLocation, 10);

            // Outside the band [StartLocation, height - EndLocation] the magnitude is zero; both
            // edges count as inside.
            if (loc < StartLocation || loc > height - endLocation) {
                return 0.0;
            }

            // With StartLocation 0, EndLocation 2, height 10, start 10 and end 20, loc 4 gives 4 /
            // 8 * 10 + 10 = 15.
            double returnVal = (loc - StartLocation) / (height - EndLocation - StartLocation) * (EndMagPressure - StartMagPressure) + StartMagPressure;

            // A zero-width band sampled at its start gives 0/0, which is returned as 0 instead of
            // NaN.
            if (double.IsNaN(returnVal)) {
                returnVal = 0.0;
            }

            return returnVal;
        }

        public double GetMagnitudeSuction(double loc, double height) {
            loc = Round(loc, 10);

            height = Round(height, 10);
            StartLocation = Round(StartLocation, 10);
            endLocation = Round(endLocation, 10);
            if (loc < StartLocation || loc > height - endLocation) {
                return 0.0;
            }

            // Same interpolation as for pressure, using the suction magnitudes.
            double returnVal = (loc - StartLocation) / (height - EndLocation - StartLocation) * (EndMagSuction - StartMagSuction) + StartMagSuction;

            if (double.IsNaN(returnVal)) {
                returnVal = 0.0;
            }

            return returnVal;
        }

        /// <summary>
        /// Fields must be read in the same order WriteFile writes them. The start magnitudes go to
        /// their fields, since their setters would copy them onto the end values just read.
        /// </summary>
        public WindLoadEntity ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true) {
            int refId = -1;

            if (checkReferences) {
                refId = reader.ReadInt32();
            }

            //Check to see if the object has already been serialized
            if (references.ContainsKey(refId) && checkReferences) { return (WindLoadEntity)references[refId]; }
            // Registering before the fields are read lets later occurrences of the same id resolve
            // to this instance.
            if (checkReferences) { references.Add(refId, this); }

            // The type name and version written by WriteFile are consumed here to keep the stream
            // position in step.
            string name = reader.ReadString();
            string versionString = reader.ReadString();

            // Base data is read with checkReferences false because WriteFile writes it without its
            // own reference id.
            base.ReadFile(ref reader, ref references, false);
            EndMagPressure = reader.ReadDouble();
            EndMagSuction = reader.ReadDouble();
            _StartMagPressure = reader.ReadDouble();
            _StartMagSuction = reader.ReadDouble();
            EndLocation = reader.ReadDouble();
            StartLocation = reader.ReadDouble();

            return this;
        }

        public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true) {
            //Check the reference dictionary to see if this object has already been serialized. If so, write the reference id and spit out
            if (references.ContainsKey(this) && checkReferences) {
                writer.Write(references[this]);
                return;
            }
            if (checkReferences) {
                // Ids follow first-write order, 0, 1, 2 and so on, matching what ReadFile reads
                // back; a repeat write emits only the id.
                int refId = references.Count;
                references.Add(this, refId);
                writer.Write(refId);
            }

            var type = typeof(WindLoadEntity);
            writer.Write(type.FullName);
            writer.Write(type.Assembly.GetName().Version.ToString());
            base.WriteFile(ref writer, ref references, false);
            writer.Write(_EndMagPressure);
            writer.Write(_EndMagSuction);
            writer.Write(_StartMagPressure);
            writer.Write(_StartMagSuction);
            writer.Write(endLocation);
            writer.Write(startLocation);
        }

        internal List<AppliedLoad> ExtractAppliedLoads(double start, double end, double totalHeight) {
            var returnValue = new List<AppliedLoad>();

            // start and end are fractions of totalHeight; 0.25 of 40 samples the magnitude at 10.
            double startPressure = GetMagnitudePressure(start * totalHeight, totalHeight);
            double endPressure = GetMagnitudePressure(end * totalHeight, totalHeight);

            double startSuction = 0.0;

            // A load is added only when either end is nonzero, so the list holds zero, one or two
            // loads, pressure first.
            if (Abs(startPressure) > 0 || Abs(endPressure) > 0) {
                DistributedLoad pressureLoad = new DistributedLoad();
                // Pressure is negated and suction is not, so they act in opposite Fy directions;
                // both scale by 1000/12, turning 0.024 into -2.0 here.
                pressureLoad.StartLoad.Fy = -startPressure * 1000.0 / 12.0;
                pressureLoad.EndLoad.Fy = -endPressure * 1000.0 / 12.0;
                var appliedLoad = new AppliedLoad();
                appliedLoad.Force = pressureLoad;
                appliedLoad.LoadType = Wp;
                returnValue.Add(appliedLoad);
            }

            //get suction
            startSuction = GetMagnitudeSuction(start * totalHeight, totalHeight);
            double endSuction = GetMagnitudeSuction(end * totalHeight, totalHeight);
            if (Abs(startSuction) > 0 || Abs(endSuction) > 0) {
                DistributedLoad suctionLoad = new DistributedLoad();
                suctionLoad.StartLoad.Fy = startSuction * 1000.0 / 12.0;
                suctionLoad.EndLoad.Fy = endSuction * 1000.0 / 12.0;
                AppliedLoad suctionAppliedLoad = new AppliedLoad();
                suctionAppliedLoad.Force = suctionLoad;
                suctionAppliedLoad.LoadType = Ws;
                returnValue.Add(suctionAppliedLoad);
            }
            return returnValue;
        }

        /// <summary>
        /// Walks members bottom to top, summing lengths as positions, and fills three parallel
        /// lists: each member the band overlaps, plus the band's start and end on it as fractions
        /// of that member's length.
        /// </summary>
        internal void MapLoads(List<StructuralMember> members, double totalHeight, out List<StructuralMember> mem, out List<double> locStart, out List<double> locEnd) {
            double startLoc = 0.0;

            mem = new List<StructuralMember>();
            locStart = new List<double>();
            locEnd = new List<double>();

            foreach (var item in members) {
                var location = startLoc;

                startLoc += item.Length;

                var bottomLoad = Max(StartLocation, location);
                var topLoad = Min(totalHeight - EndLocation, startLoc);

                // Members the band misses, including ones it only touches at an end, are skipped.
                if (topLoad <= startLoc) {
                    if (topLoad <= location || bottomLoad >= startLoc) { continue; }
                } else if (bottomLoad <= startLoc || bottomLoad < location) { continue; }

                // Lengths 4 and 6, height 10, StartLocation 2 and EndLocation 1 give fractions 0.5
                // to 1.0 on the first member and 0 to 5/6 on the second.
                var topLocationsCalc = (bottomLoad - location) / item.Length;
                locStart.Add(topLocationsCalc);

                var bottomLocationCalc = (topLoad - location) / item.Length;
                bottomLocationCalc = Min(bottomLocationCalc, 1.0);

                locEnd.Add(bottomLocationCalc);
                mem.Add(item);
            }
        }
    }
}
