/*
 * Builds a five-member strut-and-tie truss for a corbel, solves it for one load case and derives
 * the capacity Pc from the governing capacity-to-force ratio. RunAnalysis drives the whole path:
 * it rebuilds the geometry from the corbel's points, turns Vu and NuPercent into loads, shifts the
 * loaded node along the load's slope, and finds the compression width by Newton iteration to place
 * the bearing node. It then solves through the base model, retypes members by force sign, sizes
 * struts and ties, and takes the smallest ratio. Verticies and Members belong to the base model
 * and are changed in place by each step, so the call order matters. TopTie and BottomTie reference
 * members inside Members and forward their property changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Renledex.Core.DesignCodes;
using Renledex.Core.Force;
using Renledex.Core.Interfaces;
using Renledex.Utilities;
using Renledex.Analysis.StrutAndTie;
using Renledex.Core.Material;

namespace Renledex.Analysis.Connection.CorbelAnalysis
{
    [Serializable]
    public class StrutAndTie : StrutAndTieModel, IAnalysis<Core.Connection.CorbelProject>
    {

        private Tie topTie;
        /// <summary>
        /// Holds the member created by AddTie(0, 1) in CreateAnalysisModel. The handler passed to
        /// SetField re-raises the tie's own changes with a "TopTie." prefix, so a change to
        /// Capacity is announced as "TopTie.Capacity".
        /// </summary>
        public Tie TopTie
        {
            get
            {
                return topTie;
            }
            set
            {
                SetField(ref topTie, value, new Action<object, PropertyChangedEventArgs>(topTie_PropertyChanged), "TopTie");
            }
        }

        void topTie_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("TopTie." + e.PropertyName);
        }

        private Tie bottomTie;
        /// <summary>
        /// Holds the last member CreateAnalysisModel adds, the tie between vertices 2 and 3, and
        /// forwards its changes like TopTie but with a "BottomTie." prefix.
        /// </summary>
        public Tie BottomTie
        {
            get
            {
                return bottomTie;
            }
            set
            {
                SetField(ref bottomTie, value, new Action<object, PropertyChangedEventArgs>(bottomTie_PropertyChanged), "BottomTie");
            }
        }

        void bottomTie_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("BottomTie." + e.PropertyName);
        }

        public StrutAndTie()
        {

        }

        private Dictionary<TrussElement2D, MemberEnvelope> envelopes;
        /// <summary>
        /// Envelopes of the truss member forces.
        /// </summary>
        public Dictionary<TrussElement2D, MemberEnvelope> Envelopes
        {
            get
            {
                return envelopes;
            }
            set
            {
                SetField(ref envelopes, value, "Envelopes");
            }
        }

        private double pc;
        /// <summary>
        /// Capacity set by RunAnalysis: Vu scaled by the governing ratio, or 0 when no compression
        /// width is found.
        /// </summary>
        public double Pc
        {
            get
            {
                return pc;
            }
            set
            {
                SetField(ref pc, value, "Pc");
            }
        }

        private double vu;
        /// <summary>
        /// Size of the vertical load in the last RunAnalysis, never negative because it is set to
        /// the negation of −|Vu|.
        /// </summary>
        public double Vu
        {
            get
            {
                return vu;
            }
            set
            {
                SetField(ref vu, value, "Vu");
            }
        }

        private double nu;
        /// <summary>
        /// Horizontal load set in RunAnalysis as |Vu| × NuPercent.
        /// </summary>
        public double Nu
        {
            get
            {
                return nu;
            }
            set
            {
                SetField(ref nu, value, "Nu");
            }
        }

        /// <summary>
        /// Gives the bearing node's x from the vertical components of Members[1] and Members[2].
        /// Their summed sizes are divided by 0.75 × 0.85 × 0.60 × concreteStrength × width, and the
        /// node sits at the middle of that length past length. For example, concreteStrength 4 and
        /// width 10 give 15.3, so a total of 30.6 gives 2 and returns length + 1, the same
        /// placement SetCompressionStrutLocation makes.
        /// </summary>
        internal double CalculateStrutLocation(double concreteStrength, double width, double length)
        {
            var betaS = 0.60;

            var smallerStrut = Members[1];
            var smallAnglestrut = smallerStrut;
            var tensileTie = Members[2];

            var concreteBearingStrength = 0.85 * betaS * concreteStrength;

            var smallAngleY = Math.Sin(smallAnglestrut.GetAngle()) * smallAnglestrut.BarForce;
            var tensileTieY = Math.Sin(tensileTie.GetAngle()) * tensileTie.BarForce;

            var totalForce = (smallAngleY.Abs() + tensileTieY.Abs());
            var bearingStrength = 0.75 * concreteBearingStrength * width;
            var sChange = totalForce / bearingStrength;
            return length + sChange / 2;
        }

        /// <summary>
        /// Moves vertex 0 from xLocation along the slope fx:fy over the vertical distance depth;
        /// only X changes. For example, fx −10, fy −50 and depth 2 give deltaX = (−2 / −50) × −10 =
        /// −0.4. A zero fy makes X non-finite.
        /// </summary>
        internal void SetTopNodeLocations(double fx, double fy, double depth, double xLocation)
        {
            var deltaX = (-depth / fy) * fx;
            this.Verticies[0].X = xLocation + deltaX;
        }

        private LoadCombinations<AppliedLoad> loadCombinations;
        public LoadCombinations<AppliedLoad> LoadCombinations
        {
            get
            {
                return loadCombinations;
            }
            set
            {
                SetField(ref loadCombinations, value, "LoadCombinations");
            }
        }

        /// <summary>
        /// Rebuilds the truss after Reset. Vertices 0 to 3 are the top, bottom, bearing and
        /// topRight points, and members are added in a fixed order that later code relies on: tie
        /// 0–1, strut 0–2, strut 1–2, tie 1–3, tie 2–3.
        /// </summary>
        public void CreateAnalysisModel(Core.Connection.CorbelProject project)
        {
            Reset();

    #region Strut Geometry
            Core.Geometry.Point2D top, bot, bearing, topRight,
                                  syCentroid, topTieLocation;

            project.Corbel.LocateModelPoints(out top, out bot, out bearing, out topRight,
                                            out syCentroid, out topTieLocation);

            Verticies = new List<Core.Geometry.Point2D> { top, bot, bearing, topRight };

            AddTie(0, 1);
            // Members.Last() right after AddTie is the tie just added, so the order of these calls
            // decides which member TopTie refers to.
            TopTie = Members.Last() as Tie;

            AddStrut(0, 2);
            AddStrut(1, 2);

            AddTie(1, 3);
            AddTie(2, 3);
            BottomTie = Members.Last() as Tie;

            // Node 2 gets a single restraint in direction 1 and node 3 is held in directions 0 and
            // 1; nodes 0 and 1 get none.
            AddRestraint(2, 1);
            AddRestraint(3, 0);
            AddRestraint(3, 1);
            #endregion

            return;
        }

        /// <summary>
        /// Runs after the solved forces are in Members, so the retyping follows this load case. A
        /// replacement copies the end nodes and BarForce only, not other member data such as
        /// section.
        /// </summary>
        private void SetStrutsAndTies()
        {
            for (int loop = 0; loop < Members.Count; loop++)
            {
                var tempMember = Members[loop];
                // A member becomes a Strut when its force is negative (compression) and a Tie
                // otherwise. A zero force counts as a tie. Members that are already a Tie under
                // compression, or already a Strut under tension, keep their type, and a Tie under
                // tension stays the same object, so TopTie and BottomTie remain in Members.
                if (tempMember.BarForce < 0)
                {
                    if (!(tempMember is Tie))
                    {
                        var strut = new Strut();
                        strut.jEnd = tempMember.jEnd;
                        strut.iEnd = tempMember.iEnd;
                        Members[loop] = strut;
                        strut.BarForce = tempMember.BarForce;
                    }
                }
                else
                {
                    if (!(tempMember is Strut) && !(tempMember is Tie))
                    {
                        var tie = new Tie();
                        tie.jEnd = tempMember.jEnd;
                        tie.iEnd = tempMember.iEnd;
                        tie.BarForce = tempMember.BarForce;
                        Members[loop] = tie;
                    }
                }

            }
            return;
        }

        /// <summary>
        /// Each step reads what the previous one left in Verticies and Members, so the steps can't
        /// be reordered. Members are retyped before struts and ties are sized, and capacity is
        /// taken last.
        /// </summary>
        public void RunAnalysis(Core.Connection.CorbelProject project)
        {
            CreateAnalysisModel(project);

            // Each member gets a concrete material with the corbel's Fc and an envelope keyed by
            // the member object itself. SetStrutsAndTies may later put new objects into Members,
            // and those objects are not keys here.
            var tempEnvelope = new Dictionary<TrussElement2D, MemberEnvelope>();
            foreach (var line in this.Members)
            {
                line.section.matProps = new Concrete { Fc = project.Corbel.Concrete.Fc };
                tempEnvelope.Add(line, new MemberEnvelope());
            }


            // The vertical load is forced negative, so it always acts downward whatever sign Vu
            // has. The horizontal load is a NuPercent fraction of it, so it shares that sign. For
            // example, Vu = 50 and NuPercent = 0.2 give fy = −50 and fX = −10; the analysis keeps
            // their sizes, Vu 50 and Nu 10, and Pc scales Vu.
            var fy = -project.Corbel.Vu.Abs();

            var fX = fy * project.Corbel.NuPercent;
            Vu = -fy;
            Nu = -fX;
            // Vertex 0 is moved first because its new X is the loadLocation that the
            // compression-width residual uses.
            SetTopNodeLocations(fX, fy, project.Corbel.TopCover, project.Corbel.Length - project.Corbel.LoadLocation);
            // A load the compression zone can't balance leaves the strut unplaced and no
            // strut-and-tie capacity (Pc 0).
            if (!SetCompressionStrutLocation(fX, fy, project, Verticies[0].X))
            {
                Pc = 0;
                return;
            }

            // Loads are applied to node 0 only after its position and the bearing node are final:
            // fX in direction 0 and fy in direction 1.
            this.AddLoad(0, 0, fX);
            this.AddLoad(0, 1, fy);

            this.RunAnalysis();
            SetMemberForces();


            // With a single case, each envelope's Min and Max are compared with just this one
            // BarForce against whatever starting values MemberEnvelope holds.
            foreach (var tempMember in this.Members)
            {
                var tempLine = tempMember;
                if (tempLine.BarForce < tempEnvelope[tempMember].Min)
                {
                    tempEnvelope[tempMember].Min = tempLine.BarForce;
                }
                if (tempLine.BarForce > tempEnvelope[tempMember].Max)
                {
                    tempEnvelope[tempMember].Max = tempLine.BarForce;
                }
            }


            SetStrutsAndTies();

            Envelopes = tempEnvelope;

            // Sizing must come before CalculateCapacity, which divides the Capacity values these
            // two methods set.
            SetStrutGeometry(project.Corbel);
            SetTieCapacities(project.Corbel);
            CalculateCapacity(project);

            return;
        }

        /// <summary>
        /// Ties divide by their signed BarForce. For example, Vu 50 with ratios 54/40 = 1.35 for
        /// the top tie, 60/30 = 2 for the bottom tie and 70.7/60 ≈ 1.18 for a strut gives Pc ≈ 50 ×
        /// 1.18 = 59.
        /// </summary>
        private void CalculateCapacity(Core.Connection.CorbelProject project)
        {
            var minRatio = Double.PositiveInfinity;
            // The governing capacity is the smallest capacity-to-force ratio, and Pc scales Vu by
            // it; a strut's force is a compression, so its size is taken. A zero bar force gives
            // an infinite or NaN ratio.
            var ratio = TopTie.Capacity / TopTie.BarForce;
            minRatio = minRatio.Min(ratio);

            ratio = BottomTie.Capacity / BottomTie.BarForce;
            minRatio = minRatio.Min(ratio);

            foreach (var line in Struts)
            {
                ratio = line.Capacity / line.BarForce.Abs();
                minRatio = minRatio.Min(ratio);
            }

            Pc = Vu * minRatio;

            return;
        }

        /// <summary>
        /// The top tie's area is the tensile reinforcement area and the bottom tie's is twice the
        /// stirrup area. Both use 0.75 × the tensile reinforcement's yield; for example, area 1.2
        /// with yield 60 gives 1.2 × 0.75 × 60 = 54.
        /// </summary>
        private void SetTieCapacities(Core.Connection.Corbel corbel)
        {
            TopTie.ReinforcementArea = corbel.TensileReinforcement.Area;
            BottomTie.ReinforcementArea = corbel.Stirrup.Area * 2;

            TopTie.Capacity = TopTie.ReinforcementArea * .75 * corbel.TensileReinforcement.Steel.Yield;
            BottomTie.Capacity = BottomTie.ReinforcementArea * .75 * corbel.TensileReinforcement.Steel.Yield;
            return;
        }

        /// <summary>
        /// Vertex 2 sits ws/2 past corbel.Length, so reinforcementLength recovers the compression
        /// width ws. Each strut is ws / sin(angle) wide with capacity 0.75 × 0.6 × 0.85 × Fc ×
        /// corbel width × strut width. For example, ws 4 at 60° gives 4.62, and Fc 4 with corbel
        /// width 10 gives 1.53 × 10 × 4.62 ≈ 70.7. Struts needs at least two entries.
        /// </summary>
        public void SetStrutGeometry(Core.Connection.Corbel corbel)
        {
            var reinforcementLength = (this.Verticies[2].X - corbel.Length) * 2;

            var strut = Struts[0];
            var angle = strut.GetAngle().Abs();
            var depth = reinforcementLength / Math.Sin(angle);
            strut.Width = depth;
            strut.BetaS = .6;
            strut.Strength = strut.BetaS * .85 * corbel.Concrete.Fc;
            strut.Capacity = strut.Strength * .75 * corbel.Width * strut.Width;

            strut = Struts[1];
            angle = strut.GetAngle().Abs();
            depth = reinforcementLength / Math.Sin(angle);
            strut.Width = depth;
            strut.BetaS = .6;
            strut.Strength = strut.BetaS * .85 * corbel.Concrete.Fc;
            strut.Capacity = strut.Strength * .75 * corbel.Width * strut.Width;

            return;
        }


        private bool SetCompressionStrutLocation(double fx, double fy, Core.Connection.CorbelProject project, double loadLocation)
        {
            var test = 4.9;

            // Newton-Raphson on the compression zone width ws, starting from 4.9 and stopping once
            // the moment residual is within 0.001. When the residual has no root (the block can't
            // balance the load) the steps never settle, so after 100 steps, or once a zero
            // derivative (ws equal to ColumnDepth) has sent test to infinity or NaN, it returns
            // false and places no node.
            for (var iteration = 0; !(CompressionStrutResidual(fx, fy, project, test, loadLocation).Abs() <= .001); iteration++)
            {
                if (iteration == 100)
                    return false;

                var residual = CompressionStrutResidual(fx, fy, project, test, loadLocation);

                var derivative = CompressionStrutResidualDerivative(fx, fy, project, test);
                // Newton step: a residual of 12 with a derivative of −6 moves test up by 2.
                test -= residual / derivative;
            }

            // The bearing node goes at the middle of the compression zone, which starts at x =
            // Length.
            Verticies[2].X = project.Corbel.Length + (test /2);

            return true;
        }


        /// <summary>
        /// Residual in ws: fx × d + C × (cd − ws/2) + fy × l, where C = 0.51 × fc × b × ws (0.51 =
        /// 0.85 × 0.60). Here d is height less top cover, and l runs from loadLocation to Length +
        /// ColumnDepth. It is quadratic in ws, so it has two, one or no roots.
        /// </summary>
        private double CompressionStrutResidual(double fx, double fy, Core.Connection.CorbelProject project, double ws, double loadLocation)
        {
            var d = project.Corbel.Height - project.Corbel.TopCover;

            var fc = project.Corbel.Concrete.Fc;
            var b = project.Corbel.Width;
            var cd = project.Corbel.ColumnDepth;

            var comp1 = fx * d;
            var contribution = .51 * fc * b * ws;

            var comp2 = contribution * cd;


            var comp3 = contribution * ws / 2;


            var l = (project.Corbel.Length + project.Corbel.ColumnDepth) - loadLocation;
            var comp4 = l * fy;

            return comp1 + comp2 - comp3 + comp4;
        }

        /// <summary>
        /// Exact derivative of the residual, 0.51 × b × fc × (cd − ws); the fx, fy, d and l terms
        /// are constant in ws and drop out.
        /// </summary>
        private double CompressionStrutResidualDerivative(double fx, double fy, Core.Connection.CorbelProject project, double ws)
        {
            var fc = project.Corbel.Concrete.Fc;
            var b = project.Corbel.Width;
            var cd = project.Corbel.ColumnDepth;
            var comp2 = (.51 * b * fc);

            comp2 *= cd;


            comp2 -= (.51 * b * fc) * ws;

            return comp2;
        }

        /// <summary>
        /// True when every strut's Capacity is at least its ForceMag, and also when Struts is
        /// empty. Unlike TiesPass, it never returns null.
        /// </summary>
        public bool? StrutsPass()
        {
            bool returnValue = true;
            foreach (var tempMember in Struts)
            {
                var comp = tempMember;
                if (comp.Capacity < comp.ForceMag)
                {
                    returnValue = false;
                    continue;
                }

            }

            return returnValue;
        }

        /// <summary>
        /// Null when either TopTie or BottomTie is unset; otherwise false if either tie's Capacity
        /// is below its ForceMag.
        /// </summary>
        public bool? TiesPass()
        {
            var returnValue = true;
            var top = TopTie;
            var bot = BottomTie;
            if (top == null)
            {
                return null;
            }
            if (bot == null)
            {
                return null;
            }

            if (TopTie.Capacity < TopTie.ForceMag)
            {
                returnValue = false;
            }

            if (BottomTie.Capacity < BottomTie.ForceMag)
            {
                returnValue = false;
            }

            return returnValue;

        }
    }
}
