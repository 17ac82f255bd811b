/*
 * Models one structural member that owns its geometry, support flags, loads, reinforcement, load
 * combinations and analysis results. Most properties go through SetField, and some also pass a
 * change handler for their collection. Setting Compliance rebuilds LoadCombinations from the
 * code's default set. The helper methods turn static-solver reactions into point loads along the
 * member and compute surface area and cross-sectional area, recursing through composite sections.
 * They also compute top and bottom fibre stresses with prestress included, and find a distributed
 * load's shear and moment contribution at a section.
 */
using static Renledex.Analysis.SAC2.Methods.Structural;
using Renledex.Analysis.SAC2.Results;
using Renledex.Core.BoundaryConditions;
using Renledex.Core.Connection;
using Renledex.Core.Entity;
using Renledex.Core.Force;
using Renledex.Core.Geometry;
using Renledex.Core.Material;
using Renledex.Core.Reinforcement;
using Renledex.Core.Section;
using Renledex.Utilities.RangeValidation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Renledex.Core.Members
{
    using Math = System.Math;
	[Serializable]
	public partial class StructuralMember : StaticEntity
	{
		// Members
		public List<double> _AnalysisPoints;
		/// <summary>
		/// Support flags per degree of freedom: by default Dz, Rx and Ry are fixed while Dx, Dy and
		/// Rz are free.
		/// </summary>
		public bool Dx_Fixed;
		public bool Dy_Fixed;
		public bool Dz_Fixed = true;
		public Dictionary<LoadCombination, AnalysisResult> factoredLoadResults;
		public double InitialBow;
		public Dictionary<System.Enum, AnalysisResult> loadCaseResults;
		public List<double[]> Losses;
		public List<double> mandatoryAnalysisPoints;
		/// <summary>
		/// A collection of PMDiagrams for the Column.
		/// </summary>
		public List<ACI318_14.SolidPMDiagram> pmDiagrams;		
		public bool Rx_Fixed = true;
		public bool Ry_Fixed = true;
		public bool Rz_Fixed;
		public LoadCombinationCollection ServiceCombinations;
		public Dictionary<LoadCombination, AnalysisResult> serviceComboResults;
		// Private Attributes
		private int analysisPoints = 50;
		/// <summary>
		/// Default member length, which DistributedLoadContributionShear multiplies with normalized
		/// locations to get real distances.
		/// </summary>
		private double beamLength = 540;
		private ConcreteTypes _ConcreteType;
		List<EssentialBC> essentialBCs;
		private LoadCombinationCollection _FullLoadCombinations;
		private LoadCombinationCollection _FullServiceCombinations;
		LoadCombinationCollection loadCombinations;
		List<AppliedLoad> loads;
		private AnalysisResult maxResults;
		private ReinforcementList<BaseMildReinforcement> mildReinforcement;
		private AnalysisResult minResults;
		private CompressionMember.MemberState _MemberState;
		private double _SurfaceArea;
		private double _Volume;
		CodeCompliance compliance;
		ReinforcementList<BasePrestressedReinforcement> prestressedReinforcement;
		SectionRegionList sections;
		ReinforcementList<BaseShearReinforcement> shearReinforcement;
		List<PartialRestraint> springRestraints;

		/// <summary>
		/// The Initialize calls run first so the collections exist before a single default service
		/// combination is added.
		/// </summary>
		public StructuralMember()
		{
			InitializeJoints();
			InitializeSections();
			InitializeLoads();
			InitializeReinforcement();
			InitializeResults();
			ServiceCombinations = new LoadCombinationCollection();
			this.ServiceCombinations.Collection.Add(new LoadCombination(1));
		}

		#region Properties

		public int AnalysisPoints
		{
			get { return analysisPoints; }
			set
			{
				this.SetField<int>(ref this.analysisPoints, value, nameof(this.AnalysisPoints));
			}
		}

		public CodeCompliance Compliance
		{
			get { return this.compliance; }
			set
			{
				// When SetField reports no change, the method returns here and the existing
				// combinations are kept.
				if (!this.SetField<CodeCompliance>(ref this.compliance, value, nameof(this.Compliance)))
					return;

				// The clear runs before the null check, so assigning null leaves LoadCombinations
				// empty rather than keeping the old code's combinations.
				this.LoadCombinations.Collection.Clear();

				if (this.compliance == null)
					return;

				// The load-type enum is switched to the new code's set before its default
				// combinations are added.
				this.LoadCombinations.enumType = this.compliance.GetLoadTypes;

				foreach (var item in this.compliance.DefaultLoadCombinations())
				{
					this.LoadCombinations.Collection.Add(item);
				}
			}
		}

		public ConcreteTypes ConcreteType
		{
			get { return _ConcreteType; }
			set
			{
				this.SetField<ConcreteTypes>(ref _ConcreteType, value, nameof(this.ConcreteType));
			}
		}

		public List<EssentialBC> EssentialBCs
		{
			get { return this.essentialBCs; }
			set
			{
				this.SetField<List<EssentialBC>>(ref this.essentialBCs, value, this.essentialBCs_CollectionChanged, nameof(this.EssentialBCs));
			}
		}

		public LoadCombinationCollection FullLoadCombinations
		{
			get { return _FullLoadCombinations; }
			set
			{
				this.SetField<LoadCombinationCollection>(ref _FullLoadCombinations, value, nameof(this.FullLoadCombinations));
			}
		}

		public LoadCombinationCollection FullServiceCombinations
		{
			get { return _FullServiceCombinations; }
			set
			{
				this.SetField<LoadCombinationCollection>(ref _FullServiceCombinations, value, nameof(this.FullServiceCombinations));
			}
		}

		public double Length
		{
			get { return this.beamLength; }
			set
			{
				this.SetField<double>(ref this.beamLength, value, nameof(this.Length));
			}
		}

		public LoadCombinationCollection LoadCombinations
		{
			get { return this.loadCombinations; }
			set
			{
				this.SetField<LoadCombinationCollection>(ref this.loadCombinations, value, this.loadCombinations_PropertyChanged, nameof(this.LoadCombinations));
			}
		}

		public List<AppliedLoad> Loads
		{
			get { return this.loads; }
			set
			{
				this.SetField<List<AppliedLoad>>(ref this.loads, value, this.loads_CollectionChanged, nameof(this.Loads));
			}
		}

		public AnalysisResult MaxResults
		{
			get { return this.maxResults; }
			set
			{
				this.SetField<AnalysisResult>(ref this.maxResults, value, nameof(this.MaxResults));
			}
		}

		public CompressionMember.MemberState MemberState
		{
			get { return _MemberState; }
			set
			{
				this.SetField<CompressionMember.MemberState>(ref _MemberState, value, nameof(this.MemberState));
			}
		}

		public ReinforcementList<BaseMildReinforcement> MildReinforcement
		{
			get { return this.mildReinforcement; }
			set
			{
				this.SetField<ReinforcementList<BaseMildReinforcement>>(ref this.mildReinforcement, value, this.reinforcement_CollectionChanged, nameof(this.MildReinforcement));
			}
		}

		public AnalysisResult MinResults
		{
			get { return this.minResults; }
			set
			{
				this.SetField<AnalysisResult>(ref this.minResults, value, nameof(this.MinResults));
			}
		}

		public ReinforcementList<BasePrestressedReinforcement> PrestressedReinforcement
		{
			get { return this.prestressedReinforcement; }
			set
			{
				this.SetField<ReinforcementList<BasePrestressedReinforcement>>(ref this.prestressedReinforcement, value, this.prestressedReinforcement_CollectionChanged, nameof(this.PrestressedReinforcement));
			}
		}

		public SectionRegionList Sections
		{
			get { return this.sections; }
			set
			{
				this.SetField<SectionRegionList>(ref this.sections, value, this.sections_CollectionChanged, nameof(this.Sections));
			}
		}

		public ReinforcementList<BaseShearReinforcement> ShearReinforcement
		{
			get { return this.shearReinforcement; }
			set
			{
				this.SetField<ReinforcementList<BaseShearReinforcement>>(ref this.shearReinforcement, value, this.shearReinforcement_CollectionChanged, nameof(this.ShearReinforcement));
			}
		}

		public List<PartialRestraint> SpringRestraints
		{
			get { return this.springRestraints; }
			set
			{
				this.SetField<List<PartialRestraint>>(ref this.springRestraints, value, this.springRestraints_CollectionChanged, nameof(this.SpringRestraints));
			}
		}

		public double SurfaceArea
		{
			get { return _SurfaceArea; }
			set
			{
				this.SetField<double>(ref _SurfaceArea, value, nameof(this.SurfaceArea));
			}
		}

		public double TemperatureGradient { get; internal set; }

		public double Volume
		{
			get { return _Volume; }
			set
			{
				this.SetField<double>(ref _Volume, value, nameof(this.Volume));
			}
		}

		#endregion Properties

		/// <summary>
		/// The node X coordinate is divided by length, so locations are fractions of the member (a
		/// node at 270 with length 540 gives 0.5). Only nodes with a nonzero translational reaction
		/// are appended. Because pls is passed by ref, the caller's variable ends up pointing to a
		/// new list sorted by location.
		/// </summary>
		public void AddReactionsAsLoads(ref List<PointLoad> pls, StaticOutput outputs, InputData inputData, double length)
		{
			for (int i = 0, end = inputData.XYZ.GetLength(0); i < end; i++)
			{
				PointLoad pl = new PointLoad();

				pl.Location.X = inputData.XYZ[i, 0] / length;
				pl.Fx = outputs.Reaction[i, 0];
				pl.Fy = outputs.Reaction[i, 1];
				pl.Fz = outputs.Reaction[i, 2];

				if (pl.Fx != 0 || pl.Fy != 0 || pl.Fz != 0)
					pls.Add(pl);
			}

			pls = pls.OrderBy(w => w.Location.X).ToList();
		}

		/// <summary>
		/// This creates a list of moments from the Reaction list of StaticOutput
		/// </summary>
		/// <param name="outputs"></param>
		/// <param name="inputData"></param>
		/// <returns></returns>
		public List<PointLoad> AddReactionsAsMoments(StaticOutput outputs, InputData inputData)
		{
			List<PointLoad> pls = new List<PointLoad>();

			int endPts = inputData.XYZ.GetLength(0);

			for (int i = 0; i < endPts; i++)
			{
				PointLoad pl = new PointLoad();

				// Locations are divided by the X of the last node rather than by Length. With the
				// last node at 540, a node at 135 maps to 0.25.
				pl.Location.X = inputData.XYZ[i, 0] / inputData.XYZ[endPts-1, 0];
				// Reaction columns 3 to 5 hold the rotational reactions; they are stored in the
				// force slots Fx, Fy and Fz of each PointLoad.
				pl.Fx = outputs.Reaction[i, 3];
				pl.Fy = outputs.Reaction[i, 4];
				pl.Fz = outputs.Reaction[i, 5];

				if (pl.Fx != 0 || pl.Fy != 0 || pl.Fz != 0)
					pls.Add(pl);
			}

			pls = pls.OrderBy(w => w.Location.X).ToList();
			return pls;
		}

		/// <summary>
		/// sa comes out as a perimeter-style surface per unit length and a as the cross-sectional
		/// area. Multiplying by length is left to the caller.
		/// </summary>
		public void CalculateSAandVolume(BaseSection sec, out double sa, out double a)
		{
            double topSa, botSa, topA, botA;
            if (sec is InsulatedWallSection)
            {
                var insulated = sec as InsulatedWallSection;

                // Each wythe is measured recursively first, and then the widths of that wythe's
                // sub-sections are subtracted from its surface.
                CalculateSAandVolume(insulated.TopWythe, out topSa, out topA);
                CalculateSAandVolume(insulated.BotWythe, out botSa, out botA);

                foreach (var item in insulated.TopWythe.Sections)
                {
                    topSa -= item.Width;
                }

                foreach (var item in insulated.BotWythe.Sections)
                {
                    botSa -= item.Width;
                }

                sa = topSa + botSa;
                a = topA + botA;
            }
            else if (sec is MultiSection)
            {
                sa = 0;
                a = 0;

                // A multi-section sums the surface and area of its parts, recursing into any
                // nested section.
                foreach (var item in ((MultiSection)sec).Sections)
                {
                    double itemSa, itemA;

                    CalculateSAandVolume(item, out itemSa, out itemA);

                    sa += itemSa;
                    a += itemA;
                }

            } else if (sec is RectangularSection)
            {
                var rectangle = sec as RectangularSection;
                // Full rectangle perimeter; for example, width 10 and height 4 give sa = 28 and a
                // = 40.
                sa = rectangle.Width * 2 + 2 * sec.Height;
                a = rectangle.Width * rectangle.Height;
            }
            else if (sec is PolygonalSection)
            {
                var polygonal = sec as PolygonalSection;

                // A polygon with negative signed area contributes nothing to either output.
                if (sec.GetPolygon().Area() < 0)
                {
                    sa = 0;
                    a = 0;
                }

                else
                {
                    // Only the top and bottom faces (twice the width) count toward the polygon's
                    // surface, while its area is width times height.
                    sa = polygonal.Width * 2;
                    a = polygonal.Width * polygonal.Height;
                }
            }
            else
            {
                throw new System.NotSupportedException();
            }


        }

		/// <summary>
		/// For each result point, the section at that location supplies A, St and Sb. Each strand
		/// that has a centroid there lowers the axial force and adds a moment about the section
		/// centroid, and the combined values give the fibre stresses. The result is filled in
		/// place.
		/// </summary>
		public void CalculateStresses(ref AnalysisResult result)
		{
			// The point count is taken once, so the loop visits every DesignParameters entry
			// already in the result.
			int resultLength = System.Linq.Enumerable.Count<DesignParameters>(result);

			for (int a = 0; a < resultLength; a++)
			{
				BaseSection sec = GetSection(result[a].Location);

				double St = sec.St;

				double Sb = sec.Sb;

				double A = sec.Area;

				double Mz = result[a].Forces.Mz.Value;
				double Fx = result[a].Forces.Fx.Value;

				var prestForce = PrestressedReinforcement.GetReinforcement(result[a].Location);

				// Calculate effective mild reinforcement
				var mildForce = new ReinforcementList<BaseMildReinforcement>();
				SetEffectiveReinforcementAreas(mildForce, PrestressedReinforcement, result[a].Location);

				double eforce = 0;

				Point3D pt = new Point3D();

				var ycent = sec.GetPolygon().Centroid().Y;
				for (int i = 0; i < prestForce.Count; i++)
				{
					// Strands with no centroid at this location are skipped.
					if (!prestForce[i].GetCentroid(result[a].Location, out pt))
						continue;
					double effectiveRatio;

					// The ratio of effective prestress area to strand area scales the force after
					// losses.
					effectiveRatio = (prestForce[i].Reinforcement.EffectivePrestressArea / prestForce[i].Reinforcement.StrandArea);

					double force;

					force = prestForce[i].Reinforcement.GetForceAfterLosses(result[a].PrestressLosses, effectiveRatio);

					double eccentricity;

					// Eccentricity is measured from the polygon centroid, so a strand 2 below the
					// centroid gives -2.
					eccentricity = pt.Y - ycent;

					// With Fx = 0 and a strand force of 100 at eccentricity -2, this leaves Fx =
					// -100 and eforce = -200.
					Fx -= force;
					eforce += force * eccentricity;
				}

				// Axial and bending terms are combined: the top fibre adds (Mz + eforce)/St and
				// the bottom fibre subtracts (Mz + eforce)/Sb.
				double topStress = (-Fx) / A + (Mz + eforce) / St; //Units: psf

				double botStress = (-Fx) / A - (Mz + eforce) / Sb; //Units: psf

				// Both allowable stresses are negated before storage, so each limit is stored with
				// the sign opposite to the value the compliance object returns.
				double comAll = -Compliance.AllowableCompressionStress;
				double tenAll = -Compliance.AllowableTensileStress;

				result[a].TopStress.Value = topStress;
				result[a].CompressionLimit = comAll;
				result[a].BotStress.Value = botStress;
				result[a].TensionLimit = tenAll;
			}
		}

		/// <summary>
		/// This will calculate the distributed load's contribution to a shear
		/// at some arbitrary point in the element
		/// </summary>
		/// <param name="load"></param>
		/// <param name="loc"></param>
		/// <param name="cont"></param>
		public bool DistributedLoadContributionShear(DistributedLoad load, double loc, ref PointLoad cont)
		{
            double startVal = load.StartLoad.Location.X;
            if (loc <= startVal)
            {
                return false;
            }
			cont = new PointLoad();

			double dist, diffx, diffy, diffz, lt, fx, mtx, xb, fy, fv, fz, mtz;

                dist = load.EndLoad.Location.X - load.StartLoad.Location.X;

                // Locations are normalized, so dist * Length is the loaded span; each diff is the
                // change in intensity per unit length.
                diffx = (load.EndLoad.Fx - load.StartLoad.Fx) / (dist * Length);
                diffy = (load.EndLoad.Fy - load.StartLoad.Fy) / (dist * Length);
                diffz = (load.EndLoad.Fz - load.StartLoad.Fz) / (dist * Length);

                // Clipping at dist means points beyond the load's end receive the whole load.
                lt = Math.Min(loc - load.StartLoad.Location.X, dist) * Length;

                // This is the integral of the linear load over lt: the start intensity plus half
                // the rise, times lt.
                fx = (load.StartLoad.Fx + diffx * lt / 2) * lt;
                fy = (load.StartLoad.Fy + diffy * lt / 2) * lt;
                fz = (load.StartLoad.Fz + diffz * lt / 2) * lt;

                cont.Fx = fx;
                cont.Fy = fy;
                cont.Fz = fz;

                // fv is built from the intensity change over lt alone. It is the resultant used to
                // place the centroid below.
                fv = load.StartLoad.Fy * lt;
                fv += 0.5 * diffy * lt * lt;

                // First moment of the loaded portion about the load start, combining the uniform
                // part and the triangular part at two-thirds of lt.
                mtx = load.StartLoad.Fy * lt * lt / 2;
                mtx += 0.5 * diffy * lt * lt * 2.0 / 3.0 * lt; //Units: N*mm

                // Absolute position of the resultant. Example: Length 100, a uniform Fy of 2 from
                // 0 to 0.5 and loc 0.3 give lt = 30, fv = 60, mtx = 900 and xb = 15.
                xb = load.StartLoad.Location.X * Length + mtx / fv; //Units: mm

                double xc = (loc * Length - xb);
                // Continuing the example, xc = 30 - 15 = 15, so Mz = 60 * 15 = 900.
                mtz = fv * xc;

                cont.Mz = mtz;
                

			return true;
		}

		/// <summary>
		/// Linear scan with an absolute tolerance of 1E-10, so points closer than that count as the
		/// same analysis point.
		/// </summary>
		public bool DuplicatePoint(List<double> pts, double newPt)
		{
			for (int i = 0; i < pts.Count(); i++)
			{
				double diff = Math.Abs(newPt - pts[i]);
				double tol = 1E-10;
				if (diff < tol)
				{
					return true;
				}
			}
			return false;
		}
	}
}
