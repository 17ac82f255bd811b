/*
 * Describes a retaining wall reinforcement run: its start and end locations, the stem and slab
 * faces it ends at, cover, steel, type, bar size and spacing, plus an area and diameter for custom
 * bars. Property changes go through SetField. Changing the reinforcement type resets the bar size
 * to that type's default unless a custom size is selected. The constructor starts from the rebar
 * default pair.
 */
using System;
using System.Linq;
using Renledex.Core.Entity;
using Renledex.Core.Wall;
using Renledex.Core.Material;
using Renledex;

namespace Renledex.Core.Reinforcement
{
    public class RetainingWallReinforcement : StaticEntity
    {
        /// <summary>
        /// These are backing fields. Outside the constructor, each is written through its
        /// property's SetField call.
        /// </summary>
        private double startLoc;
        private double endLoc;
        private StemFace stemFaceSide;
        private SlabFace slabFaceSide;
        private double cover;
        private bool followStemFace;
        private Steel steelMaterial;
        private WallReinfType reinfType;
        private double spacing;
        private MildSizes barSize;
        private double customBarArea;
        private double customBarDiameter;

        /// <summary>
        /// Reinforcement start location
        /// </summary>
        public double StartLoc
        {
            get { return startLoc; }
            set { SetField(ref startLoc, value, "StartLoc"); }
        }

        /// <summary>
        /// Reinforcement end location
        /// </summary>
        public double EndLoc
        {
            get { return endLoc; }
            set { SetField(ref endLoc, value, "EndLoc"); }
        }

        /// <summary>
        /// Stem face termination
        /// </summary>
        public StemFace StemFaceSide
        {
            get { return stemFaceSide; }
            set { SetField(ref stemFaceSide, value, "StemFaceSide"); }
        }

        /// <summary>
        /// Slab Face termination
        /// </summary>
        public SlabFace SlabFaceSide
        {
            get { return slabFaceSide; }
            set { SetField(ref slabFaceSide, value, "SlabFaceSide"); }
        }

        /// <summary>
        /// Cover away from termination location
        /// </summary>
        public double Cover
        {
            get { return cover; }
            set { SetField(ref cover, value, "Cover"); }
        }

        /// <summary>
        /// Follow the stem face
        /// </summary>
        public bool FollowStemFace
        {
            get { return followStemFace; }
            set { SetField(ref followStemFace, value, "FollowStemFace"); }
        }

        /// <summary>
        /// Reinforcement Steel Material
        /// </summary>
        public Steel SteelMaterial
        {
            get { return steelMaterial; }
            set { SetField(ref steelMaterial, value, "SteelMaterial"); }
        }

        /// <summary>
        /// Reinforcement Type
        /// </summary>
        public WallReinfType ReinfType
        {
            get { return reinfType; }
            set
            {
                // The bar size reset runs only when SetField returns true for the new type.
                if (SetField(ref reinfType, value, "ReinfType"))
                {
                    // A custom bar size is kept across type changes, so CustomBarArea and
                    // CustomBarDiameter keep applying.
                    if (BarSize != MildSizes.Custom)
                    {
                        // Switching from Rebar to Mesh with US_Rebar_5 selected gives US_Mesh_D3.
                        // Switching to any type other than Mesh gives US_Rebar_3.
                        switch (value)
                        {
                            case WallReinfType.Mesh:
                                BarSize = MildSizes.US_Mesh_D3;
                                break;
                            default:
                                BarSize = MildSizes.US_Rebar_3;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reinforcement spacing
        /// </summary>
        public double Spacing
        {
            get { return spacing; }
            set { SetField(ref spacing, value, "Spacing"); }
        }

        /// <summary>
        /// Bar Size
        /// </summary>
        public MildSizes BarSize
        {
            get { return barSize; }
            set { SetField(ref barSize, value, "BarSize"); }
        }
        /// <summary>
        /// Bar size area (for custom)
        /// </summary>
        public double CustomBarArea
        {
            get { return customBarArea; }
            set { SetField(ref customBarArea, value, "CustomBarArea"); }
        }

        /// <summary>
        /// Bar diameter (for custom and WIRE)
        /// </summary>
        public double CustomBarDiameter
        {
            get { return customBarDiameter; }
            set { SetField(ref customBarDiameter, value, "CustomBarDiameter"); }
        }

        public RetainingWallReinforcement()
        {
            // Fields are set directly, bypassing SetField and the type-change reset, and the pair
            // matches what the setter would choose for Rebar. SteelMaterial stays null and the
            // numeric values stay zero until assigned.
            this.reinfType = WallReinfType.Rebar;
            this.barSize = MildSizes.US_Rebar_3;
        }
    }
}
