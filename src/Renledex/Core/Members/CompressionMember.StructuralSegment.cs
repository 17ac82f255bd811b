/*
 * Binary persistence and analysis-model building for two types nested in CompressionMember:
 * MemberReveals, which stores reveal geometry, and StructuralSegment, which stores section
 * stiffness inputs. Both serialize with the same reference-tracking scheme: the writer gives each
 * object an integer id on its first write and writes only that id afterwards, and the reader
 * caches objects by id so repeats come back as one instance.
 * StructuralSegment.MakeStructuralMember turns the stored area, moment of inertia, modulus and
 * length into a one-region rectangular concrete StructuralMember. When input is not allowed, it
 * instead regenerates the member from Source, and in both cases it then applies the stiffness
 * multiplier. The enums at the end are shared by CompressionMember code, and MakeStructuralMember
 * uses MemberState.Inplace.
 */
using Renledex.Core.Entity;
using Renledex.Core.Interfaces;
using Renledex.Core.Material;
using Renledex.Core.Section;
using Renledex.Utilities;
using System;
using System.Collections.Generic;
using System.IO;

namespace Renledex.Core.Members
{
    using Math = System.Math;
    public partial class CompressionMember : StaticEntity, IRenledexWrite, IRenledexRead<CompressionMember>
    {
        public partial class MemberReveals : Entity.StaticEntity, Interfaces.IRenledexWrite, Interfaces.IRenledexRead<MemberReveals>
        {
            /// <summary>
            /// Fields must be read in exactly the order WriteFile writes them: id (when tracked),
            /// type name, version, base data, then the six values.
            /// </summary>
            public MemberReveals ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
            {
                int id = -1;
                if (checkReferences)
                {
                    id = reader.ReadInt32();
                }
                // With checkReferences false, id stays at -1 and is never looked up or added.
                if (references.ContainsKey(id) & checkReferences)
                {
                    return (MemberReveals)references[id];
                }
                // The object is registered before its fields are read, so any later record
                // carrying the same id resolves to this instance from the cache.
                if (checkReferences)
                {
                    references.Add(id, this);
                }
                // The type name and version string written by WriteFile are read and discarded;
                // they are not checked against this type.
                string _ = reader.ReadString();
                reader.ReadString();
                // The base part is read with checkReferences false because its id, if any, was
                // already handled above.
                base.ReadFile(ref reader, ref references, false);
                this.Depth = reader.ReadDouble();
                this.Height = reader.ReadDouble();
                this.Face = (SideLocation)reader.ReadInt32();
                this.Width = reader.ReadDouble();
                this.XLoc = reader.ReadDouble();
                this.YLoc = reader.ReadDouble();
                return this;
            }

            public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
            {
                Type type;
                // An object already in the dictionary is written as its id alone, which the reader
                // finds in its cache.
                if (checkReferences && references.ContainsKey(this) & checkReferences)
                {
                    writer.Write(references[this]);
                    return;
                }
                if (checkReferences)
                {
                    // Ids run 0, 1, 2 in first-write order, because each new id is the
                    // dictionary's count before insertion.
                    int id = references.Count;
                    references.Add(this, id);
                    writer.Write(id);
                }
                type = typeof(MemberReveals);
                writer.Write(type.FullName);
                writer.Write(type.Assembly.GetName().Version.ToString());
                // The base part is written untracked so it carries no second id ahead of its data.
                base.WriteFile(ref writer, ref references, false);
                writer.Write(this.depth);
                writer.Write(this.height);
                writer.Write((int)this.sideLocation);
                writer.Write(this.width);
                writer.Write(this.xLoc);
                writer.Write(this.yLoc);
            }
        }

        /// <summary>
        /// Holds the stiffness inputs for a compression member and can turn them into a
        /// StructuralMember for analysis; it also round-trips through the same tracked binary
        /// format.
        /// </summary>
        [Serializable]
        public class StructuralSegment : Entity.StaticEntity, Interfaces.IRenledexWrite, Interfaces.IRenledexRead<StructuralSegment>
        {
            private double area;

            private double elasticModulus;

            private double length;

            private double momentInertia;

            private CompressionMember source;

            private double stiffMult;

            /// <summary>
            /// When false, MakeStructuralMember ignores the stored values and rebuilds from Source
            /// instead.
            /// </summary>
            private bool inputAllowed = true;

            public StructuralSegment()
            {
            }

            /// <summary>
            /// The constructor does not set Source, so it must be assigned before
            /// MakeStructuralMember is called with InputAllowed false. MomentInertia is rounded to
            /// a whole number with Math.Round's default to-even rule: 1234.6 becomes 1235, and
            /// 1234.5 becomes 1234.
            /// </summary>
            public StructuralSegment(CompressionMember compressionMember)
            {
                this.inputAllowed = true;
                CompressionMember sourceMember = compressionMember;
                if (sourceMember != null && sourceMember.Segment != null)
                {
                    this.Area = sourceMember.Segment.Area;
                    this.ElasticModulus = sourceMember.Segment.ElasticModulus;
                    this.MomentInertia = Math.Round(sourceMember.Segment.MomentInertia, 0);
                    this.Length = sourceMember.Segment.Length;
                }
                // Only this constructor sets StiffMult to 1; the parameterless one leaves it at 0.
                this.StiffMult = 1;
            }

            public double Area
            {
                get
                {
                    return this.area;
                }
                set
                {
                    this.SetField(ref this.area, value, "Area");
                }
            }

            public double ElasticModulus
            {
                get
                {
                    return this.elasticModulus;
                }
                set
                {
                    this.SetField(ref this.elasticModulus, value, "ElasticModulus");
                }
            }

            public bool InputAllowed
            {
                get
                {
                    return this.inputAllowed;
                }
                set
                {
                    this.SetField(ref this.inputAllowed, value, "InputAllowed");
                }
            }

            public double Length
            {
                get
                {
                    return this.length;
                }
                set
                {
                    this.SetField(ref this.length, value, "Length");
                }
            }

            public double MomentInertia
            {
                get
                {
                    return this.momentInertia;
                }
                set
                {
                    this.SetField(ref this.momentInertia, value, "MomentInertia");
                }
            }

            public CompressionMember Source
            {
                get
                {
                    return this.source;
                }
                set
                {
                    this.SetField(ref this.source, value, "Source");
                }
            }

            public double StiffMult
            {
                get
                {
                    return this.stiffMult;
                }
                set
                {
                    this.SetField(ref this.stiffMult, value, "StiffMult");
                }
            }

            /// <summary>
            /// A leading boolean tells whether a segment follows. For a null segment, a new empty
            /// segment is returned instead of null.
            /// </summary>
            public static StructuralSegment Read(ref System.IO.BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
            {
                // When the flag is false, no further bytes are consumed and the result has default
                // values, including StiffMult 0 and InputAllowed true.
                bool exists = reader.ReadBoolean();
                StructuralSegment _segment = new StructuralSegment();
                if (exists)
                {
                    _segment = _segment.ReadFile(ref reader, ref references, checkReferences);
                }
                return _segment;
            }

            public SectionRegionList GetSections(double start, double totalLength)
            {
                return new SectionRegionList();
            }

            /// <summary>
            /// validSections receives the result of the sections' IsValid check on whichever member
            /// is returned.
            /// </summary>
            public StructuralMember MakeStructuralMember(out bool validSections)
            {
                double web;
                double flanges;
                RectangularSection recSection;
                Region<BaseSection> section;
                StructuralMember _structuralMember;
                if (!this.inputAllowed)
                {
                    // This branch also replaces Source.StructuralMember, so callers holding the
                    // old member object no longer see the current one.
                    this.Source.StructuralMember = this.Source.GenerateStructuralMember(CompressionMember.MemberState.Inplace);
                    _structuralMember = this.Source.StructuralMember;
                }
                else
                {
                    _structuralMember = new StructuralMember();
                    // Length is multiplied by 12 before use, so a stored 10 becomes 120.
                    _structuralMember.Length = this.Length * 12;
                    this.CalculateDimensions(out flanges, out web);
                    // Any default sections are cleared so the member ends up with exactly one
                    // region.
                    _structuralMember.Sections.Clear();
                    recSection = new RectangularSection(web, flanges);
                    recSection.UpdateSectionProperties();
                    recSection.Material = new Concrete()
                    {
                        ElasticModulus = this.ElasticModulus
                    };
                    // The region runs from 0 to 1 with the same section object at both ends, so
                    // properties do not vary along the member.
                    section = new Region<BaseSection>();
                    section.iEnd = recSection;
                    section.jEnd = recSection;
                    section.Start.X = 0;
                    section.End.X = 1;
                    _structuralMember.Sections.AddRegion(section);
                    _structuralMember.MemberState = CompressionMember.MemberState.Inplace;
                }
                // The multiplier is applied in both branches. For the regenerated member it
                // changes the materials held by Source's member, and where iEnd and jEnd share one
                // object it is set twice to the same value.
                foreach (Region<BaseSection> region in _structuralMember.Sections)
                {
                    region.iEnd.Material.StiffnessMultiplier = this.stiffMult;
                    region.jEnd.Material.StiffnessMultiplier = this.stiffMult;
                }
                validSections = _structuralMember.Sections.IsValid();
                return _structuralMember;
            }

            /// <summary>
            /// This has the same layout rules as MemberReveals.ReadFile, with the six values in
            /// Area, ElasticModulus, InputAllowed, Length, MomentInertia, StiffMult order, followed
            /// by the source member.
            /// </summary>
            public StructuralSegment ReadFile(ref System.IO.BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
            {
                int id = -1;
                if (checkReferences)
                {
                    id = reader.ReadInt32();
                }
                if (references.ContainsKey(id) & checkReferences)
                {
                    return (CompressionMember.StructuralSegment)references[id];
                }
                if (checkReferences)
                {
                    references.Add(id, this);
                }
                string _ = reader.ReadString();
                reader.ReadString();
                base.ReadFile(ref reader, ref references, false);
                this.Area = reader.ReadDouble();
                this.ElasticModulus = reader.ReadDouble();
                this.InputAllowed = reader.ReadBoolean();
                this.Length = reader.ReadDouble();
                this.MomentInertia = reader.ReadDouble();
                this.StiffMult = reader.ReadDouble();
                // Source is read last, under the same checkReferences setting, after this segment
                // is already registered in the cache.
                this.source = CompressionMember.Read(ref reader, ref references, checkReferences);
                return this;
            }

            public override string ToString()
            {
                return this.Label;
            }

            public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
            {
                Type type;
                if (checkReferences && references.ContainsKey(this) & checkReferences)
                {
                    writer.Write(references[this]);
                    return;
                }
                if (checkReferences)
                {
                    int id = references.Count;
                    references.Add(this, id);
                    writer.Write(id);
                }
                type = typeof(StructuralSegment);
                writer.Write(type.FullName);
                writer.Write(type.Assembly.GetName().Version.ToString());
                base.WriteFile(ref writer, ref references, false);
                writer.Write(this.area);
                writer.Write(this.elasticModulus);
                writer.Write(this.inputAllowed);
                writer.Write(this.length);
                writer.Write(this.momentInertia);
                writer.Write(this.stiffMult);
                // The source member is written last, through the same reference dictionary,
                // matching the read order.
                writer.Write<CompressionMember>(ref this.source, ref references, checkReferences);
            }

            /// <summary>
            /// This solves for a solid rectangle with I = b·h³/12 and A = b·h, so h = √(12I/A) goes
            /// to flanges and b = A/h goes to web. For example, A = 48 and I = 576 give 12·576/48 =
            /// 144, so flanges = 12 and web = 4.
            /// </summary>
            private void CalculateDimensions(out double flanges, out double web)
            {
                flanges = DoubleExtensionMethods.Power(12 * this.MomentInertia / this.Area, 0.5);
                web = this.Area / flanges;
            }
        }

        public enum ExtFaceSide
        {
            Left,
            Right
        }

        /// <summary>
        /// MakeStructuralMember always produces an Inplace member, in both of its branches.
        /// </summary>
        public enum MemberState
        {
            ShippingHandling,
            Inplace
        }

        public enum RestraintTypes
        {
            None,
            Free,
            Fixed,
            Pinned,
            Roller,
            FixedToGrade,
            PinnedToGrade
        }
    }
}
