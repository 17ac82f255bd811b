using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Renledex.Core.Section;
using Renledex.Core.Reinforcement;
using Renledex.Core.Math;
using Renledex.Core.Geometry;
using Renledex.Core.Members;
using Renledex.Utilities;
using static System.Math;

namespace Renledex.Analysis.SAC2.Methods
{
    /// <summary>
    /// Instance members carry the RunBiaxial state; the static members form the BiAxialParameters
    /// path and touch no instance field, only the static DisplayError and Errors.
    /// </summary>
    public class Biaxial
    {
        /// <summary>
        /// Inputs for the static path, filled by GetParameters or GetParameters_StructuralWythe.
        /// FlexureStrength divides P by the trial factor and multiplies it back around each
        /// capacity call, so P changes in place during that call.
        /// </summary>
        public class BiAxialParameters
        {
            #region Public Fields

            public double beta1;
            public double losses;
            public List<LocatedObject<BaseMildReinforcement>> mild;
            /// <summary>
            /// Mze and Mye form the external moment direction; GetParameters sets them to (1, 0)
            /// and the sandwich-panel routine sets Mze to -1 for negative moment.
            /// NominalFlexureCapacity takes its starting angle from this pair.
            /// </summary>
            public double Mye;
            /// <summary>
            /// Myi and Mzi are sums of strand force after losses times horizontal (Myi) and
            /// vertical (Mzi) eccentricity from the section centroid.
            /// </summary>
            public double Myi;
            public double Mze;
            public double Mzi;
            /// <summary>
            /// Axial force from Forces.Fx; the equilibrium residual is concrete plus strand plus
            /// mild force minus P.
            /// </summary>
            public double P;
            public BaseSection section;
            public List<LocatedObject<BasePrestressedReinforcement>> strand;

            #endregion Public Fields
        }

        /// <summary>
        /// Secant-style root finder that keeps every trial as {x, residual} in Roots and picks the
        /// next x from that history, with no derivatives. Callers alternate NextIteration and
        /// AddSolution until FoundSolution returns true.
        /// </summary>
        public class NewtonSolver
        {
            #region Public Fields

            /// <summary>
            /// The most recent {x, residual} pair, also the last element of Roots; null until the
            /// first AddSolution.
            /// </summary>
            public double[] lastSolution;

            /// <summary>
            /// Caps the size of Roots rather than the calls made since construction;
            /// DepthToNeutralAxis raises it after seeding extra points.
            /// </summary>
            public int maxIterations;

            public List<double[]> Roots;

            /// <summary>
            /// Bound on the absolute residual that counts as converged.
            /// </summary>
            public double tolerance;

            #endregion Public Fields

            #region Private Fields

            /// <summary>
            /// Start value returned by the first NextIteration.
            /// </summary>
            private double firstIteration;

            #endregion Private Fields

            #region Public Constructors

            public NewtonSolver(double Tolerance, double xi, int MaxIterations)
            {
                tolerance = Tolerance;
                Roots = new List<double[]>();
                maxIterations = MaxIterations;
                firstIteration = xi;
            }

            #endregion Public Constructors

            #region Internal Methods

            /// <summary>
            /// Records one trial: x is the guess and R its residual.
            /// </summary>
            internal void AddSolution(double x, double R)
            {
                lastSolution = new double[] { x, R };
                Roots.Add(lastSolution);
            }

            /// <summary>
            /// The cap check comes first, so a solver built with maxIterations 1 reports success
            /// after its first recorded trial whatever the residual.
            /// </summary>
            internal bool FoundSolution()
            {
                //if iterations are exhausted, stop iterating.
                if (Roots.Count >= maxIterations) return true;

                //if running for the first time, return false to continue iterating.
                if (lastSolution == null) return false;

                //if run for more than one iteration and the last solution is less
                //than tolerance, return true to indicate a solution has been found.
                if (lastSolution[1].Abs() <= tolerance) return true;

                return false;
            }

            /// <summary>
            /// Next trial x: xi first, then a 0.1 step from it to get a second point, then a secant
            /// step through the recorded history.
            /// </summary>
            internal double NextIteration()
            {
                //if running for the first iteration, use xi.
                if (Roots.Count == 0) return firstIteration;

                //if running for the second iteration, add 0.1 to the previous.
                if (Roots.Count == 1) return this.lastSolution[0] + 0.1;

                //if girder is nested, it may never reach convergence due to
                //double cracking of the girder and overlay. do something about it...
                bool e = false;
                // When the history length is a multiple of 4 (4, 8, 12, ...), the secant step is
                // replaced by the randomized step below.
                if (Roots.Count % 4 == 0) e = true;

                double[] P1, P2;
                // P1 is the trial with the negative residual nearest zero and P2 the one with the
                // positive residual nearest zero, so when both exist they bracket the root.
                P1 = this.NearestNegative();
                P2 = this.NearestPositive();
                if (P1 is null || P2 is null)
                {
                    // Without a sign change, fall back to the two trials with the smallest
                    // absolute residual; Roots holds at least two entries here because counts 0
                    // and 1 returned earlier.
                    NearestTwo(out P1, out P2);
                }

                //if the nearest negative and positive are complex, estimate the value between the two.
                if (e)
                {
                    //move a random fraction of the way between the two.
                    System.Random N = new Random();
                    double eta;
                    eta = 0.75;
                    // Example: P1 at x = 2 and P2 at x = 4 with eta 0.75 give 2 + 0.75 + r·1.5 for
                    // r in [0, 1), a value from 2.75 up to 4.25, so the result can fall past P2.
                    return P1[0] + (P2[0] - P1[0]) * 0.5 * eta + N.NextDouble() * (P2[0] - P1[0]) * eta;
                }

                // Secant root through P1 and P2. Example: P1 = (2, -10), P2 = (4, 30) give DF =
                // 40, DX = 2 and 2 - (-10)/40·2 = 2.5. Equal residuals make DF zero and the result
                // infinite or NaN, which DepthToNeutralAxis tests for.
                double DF = P2[1] - P1[1];
                double DX = P2[0] - P1[0];
                return P1[0] - P1[1] / DF * DX;
            }
            #endregion Internal Methods

            #region Private Methods

            /// <summary>
            /// Largest residual below zero; ties go to the later entry because only strictly
            /// smaller values are skipped. Returns the stored array itself, or null when no
            /// residual is negative.
            /// </summary>
            private double[] NearestNegative()
            {
                double[] nearest = new double[2] { double.NaN, double.NegativeInfinity };
                bool any = false;
                foreach (var item in this.Roots)
                {
                    if (item[1] >= 0) continue;
                    if (item[1] < nearest[1]) continue;
                    any = true;
                    nearest = item;
                }
                if (any)
                {
                    return nearest;
                }
                else return null;
            }

            /// <summary>
            /// Mirror of NearestNegative: the smallest residual above zero, or null. A residual of
            /// exactly zero is in neither group.
            /// </summary>
            private double[] NearestPositive()
            {
                double[] nearest = new double[2] { double.NaN, double.PositiveInfinity };
                bool any = false;
                foreach (var item in this.Roots)
                {
                    if (item[1] <= 0) continue;
                    if (item[1] > nearest[1]) continue;
                    any = true;
                    nearest = item;
                }
                if (any)
                {
                    return nearest;
                }
                else return null;
            }

            /// <summary>
            /// Sorts by absolute residual and needs at least two stored trials.
            /// </summary>
            private void NearestTwo(out double[] p1, out double[] p2)
            {
                var O = this.Roots.OrderBy(w => Math.Abs(w[1])).ToList();
                p1 = O[0];
                p2 = O[1];
            }

            #endregion Private Methods
        }

        #region Public Fields

        /// <summary>
        /// Centroid of the full section polygon, fixed in the constructor; it is the pivot for
        /// every rotation on the instance path and the moment origin in RunAnalysis.
        /// </summary>
        public Point2D _centroid;
        /// <summary>
        /// Vertex farthest from the neutral axis on the compression side, set by SplitSection or
        /// GetCompressionArea and read by the line-based force overloads and TensileFiberStrain.
        /// </summary>
        public Point2D _compressionFiber;
        /// <summary>
        /// Holds a BaseMildReinforcement or a BasePrestressedReinforcement chosen by SplitSection;
        /// TensileFiberYieldPoint tests which.
        /// </summary>
        public object _controllingBar;
        public Point2D _controllingBarLocation;
        public DesignParameters _designParameters;
        public List<LocatedReinforcement<BaseMildReinforcement>> _mildReinforcement;
        public List<LocatedReinforcement<BasePrestressedReinforcement>> _prestressing;
        public Point2D _tensileFiber;
        /// <summary>
        /// boxMax and boxMin are the bounding corners of rotatedPolygon, refreshed by
        /// InitializeNAIterations; depths on the instance path are measured down from boxMax.Y.
        /// </summary>
        public Point2D boxMax;
        public Point2D boxMin;
        public double dTensileFiber;
        /// <summary>
        /// When true, DepthToNeutralAxis adds one message to Errors on non-convergence and then
        /// clears the flag; both are static and shared by every instance.
        /// </summary>
        public static bool DisplayError = false;
        public static List<string> Errors = new List<string>();
        /// <summary>
        /// es and et are written by SetMildReinforcementProperties: the governing tension bar's
        /// strain and that bar's limiting strain.
        /// </summary>
        public double es;
        /// <summary>
        /// localMild and localStrand hold bar positions rotated into the current neutral-axis
        /// frame; InitializeNAIterations clears and rebuilds them for each angle.
        /// </summary>
        public List<LocatedObject<BaseMildReinforcement>> localMild = new List<LocatedObject<BaseMildReinforcement>>();
        public List<LocatedObject<BasePrestressedReinforcement>> localStrand = new List<LocatedObject<BasePrestressedReinforcement>>();
        public double et;
        /// <summary>
        /// Copy of the section polygon in the current frame; InitializeNAIterations, SplitSection
        /// and GetCompressionArea each overwrite it.
        /// </summary>
        public MultiPolygon rotatedPolygon;
        #endregion Public Fields

        #region Protected Fields

        /// <summary>
        /// Station along the member passed to every GetCentroid call.
        /// </summary>
        protected double _location;

        /// <summary>
        /// Axial load the force sum must match, set by InitializeAnalysis.
        /// </summary>
        protected double _pn;

        protected MultiPolygon _polygon;

        protected BaseSection _section;

        #endregion Protected Fields

        #region Private Fields

        private double _previousAdjustment;
        private double _previousAngleAdjustment;
        /// <summary>
        /// Latest neutral-axis depth: NeutralAxisDepth leaves its last trial here and RunAnalysis
        /// passes it back as the next start, so each angle starts from the previous depth.
        /// </summary>
        private double cIteration;
        /// <summary>
        /// History of (angle, angle error) pairs for the angle search; RunAnalysis clears it and
        /// the AngleAdjustment overloads read and append to it.
        /// </summary>
        private List<Point2D> RBeta = new List<Point2D>();
        /// <summary>
        /// History of (depth, force residual) pairs for the depth search, replaced with a new list
        /// by InitializeNAIterations and InitializeIteration.
        /// </summary>
        private List<Point2D> RsumForce;
        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Keeps only reinforcement that has a centroid at loc and lies inside the section polygon.
        /// Mild bars also need positive effective compression and tension areas, and strands need a
        /// positive effective prestress area.
        /// </summary>
        public Biaxial(ref DesignParameters parameters, double loc, List<LocatedReinforcement<BaseMildReinforcement>> mildReinforcement, List<LocatedReinforcement<BasePrestressedReinforcement>> prestressing)
        {
            _designParameters = parameters;
            _location = loc;
            _section = parameters.Section;
            _mildReinforcement = new List<LocatedReinforcement<BaseMildReinforcement>>();
            _polygon = _section.GetPolygon();
            foreach (var rein in mildReinforcement)
            {
                if (!rein.GetCentroid(_location, out Point3D pt))
                    continue;
                // The 3D centroid's Z becomes the 2D X and its Y stays Y; the same mapping is used
                // everywhere in this class.
                Point2D pt2d = new Point2D(pt.Z, pt.Y);
                if (_polygon.ContainsPoint(pt2d) && rein.Reinforcement.EffectiveCompressionArea > 0 && rein.Reinforcement.EffectiveTensionArea > 0)
                {
                    _mildReinforcement.Add(rein);
                }
            }
            _prestressing = new List<LocatedReinforcement<BasePrestressedReinforcement>>();
            foreach (var pre in prestressing)
            {
                if (!pre.GetCentroid(_location, out Point3D pt))
                    continue;
                Point2D pt2d = new Point2D(pt.Z, pt.Y);
                if (_polygon.ContainsPoint(pt2d) && pre.Reinforcement.EffectivePrestressArea > 0)
                {
                    _prestressing.Add(pre);
                }
            }
            _centroid = _polygon.Centroid();
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Equivalent rectangular stress block on the section as passed (callers pass it already
        /// rotated): depth a = beta1·naDepth from the top, stress -0.85·Fc on the pieces above the
        /// cut. Returns {centroid X, centroid Y, force}, and zeros for a depth of zero or less.
        /// </summary>
        public static void ConcreteForce(BaseSection rSection, double naDepth, double beta1, out double[] fConc)
        {
            if (naDepth <= 0)
            {
                fConc = new double[3] { 0, 0, 0 };
                return;
            }
            double a = beta1 * naDepth;
            double top = rSection.Height;
            // Cut position as a fraction of height from the bottom. Example: height 24, naDepth 10
            // and beta1 0.85 give a = 8.5 and (24 - 8.5)/24 ≈ 0.646, so pieces whose centroid lies
            // above bottom + 15.5 are in compression.
            double topShift = (top - a) / top;
            List<Polygon> compressionRegion = new List<Polygon>();
            foreach (var poly in PolygonSplitter.SplitVertically(rSection.GetPolygon(), topShift))
            {
                if (poly.Centroid().Y > rSection.BoundingBox.Bottom + (top - a))
                {
                    compressionRegion.Add(poly);
                }
            }
            double averageStress = -0.85 * rSection.Material.Fc;
            double areaAveragePressure = 0;
            double areaMomentX = 0;
            double areaMomentY = 0;
            foreach (var poly in compressionRegion)
            {
                var area = poly.Area();
                var location = poly.Centroid();
                var forceZ = area * averageStress;
                areaAveragePressure += forceZ;
                areaMomentX += forceZ * location.X;
                areaMomentY += forceZ * location.Y;
            }
            // The location is the force-weighted centroid; with no compression pieces the
            // quotients are 0/0, so the array is replaced by zeros just below.
            fConc = new double[] { areaMomentX / areaAveragePressure, areaMomentY / areaAveragePressure, areaAveragePressure };
            if (areaAveragePressure == 0)
            {
                fConc = new double[3] { 0, 0, 0 };
            }
        }

        /// <summary>
        /// Iterates the resistance factor: P is divided by the trial factor before finding the
        /// nominal capacity, CalculateFlexureResistanceFactor proposes a new factor from the
        /// resulting depth and angle, and P is multiplied back. Returns {Mn, depth, angle, factor
        /// used in that pass}, stopping when the factor moves by at most 0.005 or after 11 passes.
        /// </summary>
        public static double[] FlexureStrength(BiAxialParameters parameters, double phiT, double phiC, double naDepth = double.NaN, double naAngle = double.NaN)
        {
            //Start with phiT
            double phiTemp = phiT;
            double newPhi = 0.0;
            int iterations = -1;
            double[] ret = null;
            double[] x = null;
            do
            {
                iterations++;
                newPhi = phiTemp;
                // Dividing and then multiplying by the same value restores the caller's P, to
                // within rounding, after each pass.
                parameters.P /= newPhi;
                ret = NominalFlexureCapacity(parameters.section, parameters.beta1, parameters.mild, parameters.strand, parameters.losses, parameters.P, parameters.Mzi, parameters.Myi, parameters.Mze, parameters.Mye, naDepth, naAngle);
                phiTemp = ACI318_14.CalculateFlexureResistanceFactor(parameters, ret[1], ret[2], phiT, phiC);
                parameters.P *= newPhi;
                x = new double[4] { ret[0], ret[1], ret[2], newPhi };
                if (Math.Abs(phiTemp - newPhi) > 0.0050 && iterations < 10) continue;
                if (Math.Abs(phiTemp - newPhi) > 0.0050) System.Diagnostics.Debugger.Break();
                break;
            } while (true);
            return x;
        }

        /// <summary>
        /// Picks two (x, residual) points for a secant step. While the history holds 0–99, 200–299,
        /// ... points it prefers a pair that brackets zero. For 100–199, 300–399, ... points it
        /// takes the two nearest x along the x axis. Every nearest-x branch needs at least two
        /// points.
        /// </summary>
        public static void GetEstimatingPoints(ref List<Point2D> rsumForce, double x, out Point2D pt1, out Point2D pt2)
        {
            pt1 = null;
            pt2 = null;
            List<Point2D> above = new List<Point2D>();
            List<Point2D> below = new List<Point2D>();
            // Integer division: a count of 150 gives 1 and the nearest-x branch, while a count of
            // 40 gives 0.
            if (rsumForce.Count / 100 % 2 == 0)
            {
                foreach (var r in rsumForce)
                {
                    // A residual of exactly zero goes to below.
                    if (r.Y > 0) above.Add(r);
                    else below.Add(r);
                }
            }
            else
            {
                //on alternating runs of 100 points, just pick the two closest to x...
                var closest = rsumForce.OrderBy(w => Math.Abs(w.X - x)).ToList();
                pt1 = closest[0];
                pt2 = closest[1];
                return;
            }

            //if there are roots with positive and negative solutions. use the following algorithm...
            if (above.Count > 0 && below.Count > 0)
            {
                //create two new groups, one with the smallest positive numbers
                //and the other with the largest negative numbers.
                List<Point2D> closestTensionPair = new List<Point2D>();
                // The highest residual in below is the non-positive value nearest zero; ties are
                // all kept.
                double highest = double.NegativeInfinity;
                foreach (var item in below)
                {
                    if (item.Y > highest)
                    {
                        highest = item.Y;
                        closestTensionPair.Clear();
                        closestTensionPair.Add(item);
                        continue;
                    }
                    if (item.Y == highest)
                    {
                        closestTensionPair.Add(item);
                    }
                }

                List<Point2D> closestCompressionPair = new List<Point2D>();
                double lowest = double.PositiveInfinity;
                foreach (var item in above)
                {
                    if (item.Y < lowest)
                    {
                        lowest = item.Y;
                        closestCompressionPair.Clear();
                        closestCompressionPair.Add(item);
                    }
                    else if (item.Y == lowest)
                    {
                        closestCompressionPair.Add(item);
                    }
                }

                //find the closest point in the negative group to each point(s) in the 
                //positive group and return them.
                double distance = double.PositiveInfinity;
                // Among the tied candidates, pair the positive and negative points closest in the
                // (x, residual) plane; here pt1 comes from above and pt2 from below.
                foreach (var positive in closestCompressionPair)
                {
                    foreach (var negative in closestTensionPair)
                    {
                        double newDistance = positive.DistanceTo(negative);
                        if (newDistance < distance)
                        {
                            pt1 = positive;
                            distance = newDistance;
                            pt2 = negative;
                        }
                    }
                }
            }
            else
            {
                //sort points by distance from x
                var O = rsumForce.OrderBy(a => Math.Abs(a.X - x)).ToList();

                //return the two closest points to x
                pt1 = O[0];
                pt2 = O[1];
            }
        }

        /// <summary>
        /// Sums mild bar forces for a linear strain profile that is zero at the neutral axis,
        /// naDepth below the section top, and -ecu at the top. Returns {force-weighted X,
        /// force-weighted Y, total force, moment from Y arms, moment from X arms}, with both
        /// moments about (Cx, Cy).
        /// </summary>
        public static void MildForce(BaseSection rSection, double naDepth, List<LocatedObject<BaseMildReinforcement>> mild, out double[] fMild)
        {
            // fy holds the section material's ecu, used as the top-fiber strain magnitude.
            var fy = rSection.Material.ecu;
            double fyi = 0;
            double fdi = 0;
            double y = 0;
            foreach (var rein in mild)
            {
                var mi = rein.Object;

                //find distance from neutral axis
                double yAxialDistance = rSection.BoundingBox.Top - rein.Y - naDepth;

                //get strain value
                double ec = yAxialDistance / naDepth * fy;

                // Example: top 24, bar at Y = 2, naDepth 6 and ecu 0.003 give distance 16 and
                // strain 16/6·0.003 = 0.008, which is tension; a bar at the top gives -0.003. A
                // zero depth makes the ratio infinite except for a bar at the top, which is given
                // -ecu.
                if (naDepth == 0 && yAxialDistance.Abs() <= 1e-14)
                {
                    ec = -fy;
                }

                //compression or tension value
                double effectiveReinforcement = mi.EffectiveTensionArea;
                // Negative strain is compression, so the compression area applies.
                if (ec < 0)
                {
                    effectiveReinforcement = mi.EffectiveCompressionArea;
                }
                double fs = mi.Steel.StrainCurve.GetStress(ec);
                double Fi = fs * effectiveReinforcement;
                fyi += Fi;
                fdi += Fi * (rein.Y - rSection.Cy);
                y += Fi * (rein.X - rSection.Cx);
            }
            // Returned coordinates are absolute: centroid plus moment arm. Zero total force gives
            // 0/0, so both are reset.
            double yCg = rSection.Cx + y / fyi;
            double zCg = rSection.Cy + fdi / fyi;
            if (fyi == 0)
            {
                yCg = 0;
                zCg = 0;
            }
            fMild = new double[5] { yCg, zCg, fyi, fdi, y };
        }

        /// <summary>
        /// Nominal moment for one neutral-axis angle: rotates section and reinforcement by the
        /// angle, balances forces for the depth, then takes moments about the rotated centroid.
        /// Returns {absolute moment from vertical arms, depth, angle}.
        /// </summary>
        public static double[] NominalFlexureCapacity(BaseSection section, double beta1, List<LocatedObject<BaseMildReinforcement>> mild, List<LocatedObject<BasePrestressedReinforcement>> strand, double losses, double P, double Mzi, double Myi, double Mze, double Mye, double naDepth = double.NaN, double naAngle = double.NaN)
        {
            //if dealing with negative flexure or an unknown first moment angle, the initial guess for the
            //neutral axis must be a small value so that tension controls everything.
            if (double.IsNaN(naDepth))
            {
                naDepth = 0.0;
            }
            if (double.IsNaN(naAngle))
            {
                // Starting angle from the external moment pair; when Mze is negative the angle is
                // replaced by 2π minus itself.
                naAngle = new Vector2D(Mze, Mye).AngleBetween(new Vector2D(1, 0));
                if (Mze < 0)
                {
                    naAngle = Math.PI * 2 - naAngle;
                }
            }

            double[] Pf;

            double Mz = 0;
            double momentError;
            NewtonSolver newtonSolver;

            // With maxIterations 1, FoundSolution is true after the first AddSolution, so the loop
            // body runs once at the starting angle and the tolerance of 10 is never tested.
            newtonSolver = new NewtonSolver(10, naAngle, 1);
            BaseSection rotatedSection;
            List<LocatedObject<BaseMildReinforcement>> rotatedMild;
            List<LocatedObject<BasePrestressedReinforcement>> rotatedStrand;
            do
            {
                naAngle = newtonSolver.NextIteration();
                RotateSection(naAngle, section, mild, strand, out rotatedSection, out rotatedMild, out rotatedStrand);
                naDepth = DepthToNeutralAxis(rotatedSection, beta1, rotatedMild, rotatedStrand, losses, naDepth, P, out double[] fConc, out double[] fStrand, out double[] fMild);
                Pf = ResultantMoment(rotatedSection.Cx, rotatedSection.Cy, fConc, fStrand, fMild);
                // The square root of a square is the absolute value of the first component. The
                // second component, the moment from horizontal arms, is recorded as the error.
                Mz = Sqrt(Pf[0] * Pf[0]);
                momentError = Pf[1];
                newtonSolver.AddSolution(naAngle, momentError);
            } while (!newtonSolver.FoundSolution());
            return new double[3] { Mz, naDepth, naAngle };
        }

        /// <summary>
        /// Height of Y above the polygon's lowest vertex as a fraction of its height, the form
        /// PolygonSplitter.SplitVertically takes. Example: lowest vertex at 2, height 10 and Y = 7
        /// give 0.5.
        /// </summary>
        public static double RelativeLocation(Polygon poly, double Y)
        {
            double lowest = double.PositiveInfinity;
            foreach (var item in poly.Verticies)
            {
                if (item.Y < lowest) lowest = item.Y;
            }
            return (Y - lowest) / poly.Height();
        }

        /// <summary>
        /// Rotates the section by -angle and moves every bar by the same angle about the rotated
        /// section's centroid. Builds new LocatedObject lists that reference the same reinforcement
        /// objects; the point rotation is given degrees converted from the radian angle.
        /// </summary>
        public static void RotateSection(double angle, BaseSection baseSection, List<LocatedObject<BaseMildReinforcement>> baseMild, List<LocatedObject<BasePrestressedReinforcement>> baseStrand, out BaseSection rotatedSection, out List<LocatedObject<BaseMildReinforcement>> rotatedMild, out List<LocatedObject<BasePrestressedReinforcement>> rotatedStrand)
        {
            rotatedSection = baseSection.Rotate(-angle);
            rotatedMild = new List<LocatedObject<BaseMildReinforcement>>();
            foreach (var item in baseMild)
            {
                var t = new Point2D(item.X, item.Y);
                t = t.Rotate(-angle / Math.PI * 180, rotatedSection.Cx, rotatedSection.Cy);
                rotatedMild.Add(new LocatedObject<BaseMildReinforcement>() { X = t.X, Y = t.Y, Object = item.Object });
            }
            rotatedStrand = new List<LocatedObject<BasePrestressedReinforcement>>();
            foreach (var item in baseStrand)
            {
                var t = new Point2D(item.X, item.Y);
                t = t.Rotate(-angle / Math.PI * 180, rotatedSection.Cx, rotatedSection.Cy);
                rotatedStrand.Add(new LocatedObject<BasePrestressedReinforcement>() { X = t.X, Y = t.Y, Object = item.Object });
            }
        }

        /// <summary>
        /// Same strain profile and return layout as MildForce. Each strand's prestrain is added
        /// before the stress lookup, and the area is EffectivePrestressArea times NumberStrands.
        /// </summary>
        public static void StrandForce(BaseSection rSection, double naDepth, List<LocatedObject<BasePrestressedReinforcement>> strand, double losses, out double[] fStrand)
        {
            var fy = rSection.Material.ecu;
            double fyi = 0;
            double fdi = 0;
            double y = 0;
            foreach (var rein in strand)
            {
                var m = rein.Object;

                // Strands with zero strand area are skipped because the prestrain below divides by
                // it.
                if (m.StrandArea == 0) continue;

                // Prestrain = force after losses / total strand area / modulus. Example: 100 over
                // 4 strands of 0.153 (0.612 total) with modulus 28500 gives about 0.00573.
                double deformation = m.GetForceAfterLosses(losses) / (m.NumberStrands * m.StrandArea) / (m.Material.ElasticModulus);

                //find distance from neutral axis
                double yAxialDistance = rSection.BoundingBox.Top - rein.Y - naDepth;

                //get strain value
                double ec = yAxialDistance / naDepth * fy;

                // Unlike MildForce, a strand at the top with zero depth gets zero profile strain,
                // which leaves only the prestrain.
                if (naDepth == 0 && yAxialDistance.Abs() < 1e-14) ec = 0;
                ec += deformation;
                double fs = m.Material.StrainCurve.GetStress(ec);
                double effectiveArea = m.EffectivePrestressArea * m.NumberStrands;
                double Fi = fs * effectiveArea;
                fyi += Fi;
                fdi += Fi * (rein.Y - rSection.Cy);
                y += Fi * (rein.X - rSection.Cx);
            }
            double yCg = rSection.Cx + y / fyi;
            double zCg = rSection.Cy + fdi / fyi;
            if (fyi == 0)
            {
                yCg = 0;
                zCg = 0;
            }

            fStrand = new double[5] { yCg, zCg, fyi, fdi, y };
        }

        /// <summary>
        /// Resets per-analysis state; RunAnalysis calls it before the angle loop.
        /// </summary>
        public void InitializeAnalysis(double Pn, DesignParameters designParameters)
        {
            _pn = Pn;
            _designParameters = designParameters;
            _previousAngleAdjustment = double.NaN;
        }
        /// <summary>
        /// For a fixed angle, rotates everything into the neutral-axis frame and searches the depth
        /// until concrete, mild and strand forces sum to _pn within 1, or until 100 trials. The
        /// last trial depth stays in cIteration, its forces are returned, and every trial is
        /// appended to RsumForce.
        /// </summary>
        public void NeutralAxisDepth(double naAngle, double initialGuess, out Point3D FConc, out Point3D FMild, out Point3D FStrand)
        {
            int run = 0;
            int iteration = 100;
            InitializeNAIterations(naAngle);
            cIteration = initialGuess;
            double maxForce = 1; // LBS...
            FConc = new Point3D();
            FMild = new Point3D();
            FStrand = new Point3D();
            do
            {
                if (run != 0)
                {
                    // The next depth is derived from RsumForce and cIteration.
                    cIteration = NeutralAxisAdjustment(FConc.Z, FMild.Z, FStrand.Z);
                }
                else
                {
                    cIteration = initialGuess;
                }
                // An infinite estimate becomes double.MaxValue and a negative one becomes zero,
                // which gives zero concrete force for that trial.
                if (double.IsPositiveInfinity(cIteration))
                {
                    cIteration = double.MaxValue;
                }
                else if (cIteration < 0) cIteration = 0.0;
                if (cIteration < 0 || double.IsInfinity(cIteration))
                {
                    Debugger.Break();
                }
                run++;
                CalculateConcreteForce(cIteration, out FConc);
                CalculateMildForce(cIteration, naAngle, out FMild);
                CalculateStrandForce(cIteration, naAngle, out FStrand);
                // Residual with compression negative: concrete plus steel forces minus the axial
                // load.
                var c = FConc.Z + FMild.Z + FStrand.Z - _pn;
                RsumForce.Add(new Point2D(cIteration, c));
                // Stops once the absolute residual is at most maxForce; a NaN residual fails the
                // greater-than test and also stops the loop.
                if (!(Abs(Math.Abs(c)) > maxForce)) break;
            } while (run < iteration);
            if (run == iteration)
            {
                Debugger.Break();
            }
        }
        /// <summary>
        /// Searches for the neutral-axis angle at which the summed moment vector meets the 0.1
        /// degree criterion. That vector is the internal moments plus the applied direction scaled
        /// by the resisting moment, and the depth is solved for each trial angle. The capacity for
        /// the given sign is first reset to zero and written at the end as the magnitude of the
        /// resisting moment.
        /// </summary>
        public void RunAnalysis(Vector2D internalMoments, Vector2D appliedMomentDirection, bool positiveMoment, double Pn, double cGuess)
        {
            SetCapacities(ref _designParameters, positiveMoment, 0.0);
            double axialStrength = _designParameters.AxialStrength;
            // With no section, no reinforcement, or an axial strength below -Pn, naOffset becomes
            // positive infinity and the zero capacity stays.
            if (_section is null || (_mildReinforcement is null && _prestressing is null) || (_mildReinforcement.Count == 0 && _prestressing.Count == 0) || axialStrength < -Pn)
            {
                _designParameters.naOffset = double.PositiveInfinity;
                return;
            }
            if ((_mildReinforcement is null && _prestressing is null) || (_mildReinforcement.Count == 0 && _prestressing.Count == 0))
                return;

            if (positiveMoment is false)
                appliedMomentDirection = appliedMomentDirection.Scale(-1);

            InitializeAnalysis(Pn, _designParameters);
            // Starting angle is the direction of the internal moments plus the applied direction.
            var na = new LineSegment2D(0.0, 0.0, internalMoments.X + appliedMomentDirection.X, internalMoments.Y + appliedMomentDirection.Y);
            double dir = na.Angle();
            Vector2D resultantLoc;

            double rotationIncrement = 0.0;
            Vector2D resultant = new Vector2D();
            int maxIterations = 100;
            int iterations = 0;
            double angleError = 0.0;
            RBeta.Clear();
            // Seed depth for the first angle; later angles reuse the depth left by the previous
            // NeutralAxisDepth.
            cIteration = cGuess;
            do
            {
                iterations++;

                // Zero on the first pass since RBeta is empty; afterwards a step derived from the
                // recorded angle errors.
                rotationIncrement = AngleAdjustment(resultant, dir);
                dir += rotationIncrement;

                this.NeutralAxisDepth(dir, cIteration, out Point3D FConc, out Point3D FMild, out Point3D FStrand);

                // Lever arms are centroid minus force location, so each component is force times
                // that arm.
                LoadResultant(FStrand.Z, _centroid - new Point2D(FStrand.X, FStrand.Y), FMild.Z, _centroid - new Point2D(FMild.X, FMild.Y), FConc.Z, _centroid - new Point2D(FConc.X, FConc.Y), out resultantLoc);
                resultant = SumMoments(internalMoments, appliedMomentDirection, resultantLoc, dir);

                // Error in degrees is how far the angle between (0, 1) and the summed vector is
                // from 90, so zero when that vector is perpendicular to (0, 1). The loop stops
                // below 0.1 degree or after 100 passes.
                angleError = Abs(new Vector2D(0, 1).AngleBetween(resultant).RAD_DEG() - 90);

                RBeta.Add(new Point2D(dir, angleError));
            } while (angleError > 0.100 && iterations < maxIterations);

            if (iterations == maxIterations)
            {
                Debugger.Break();
                Console.WriteLine(string.Format("Neutral axis angle iteration ran over max iterations:\r\nNumber of iterations: {0}, Max iterations{1}\r\nAngle{2}, Angle Adjustment{3}", iterations, maxIterations, dir.RAD_DEG(), rotationIncrement.RAD_DEG()));
            }

            // Post-processing uses the final angle and depth; bars are split in the same rotated
            // frame NeutralAxisDepth used.
            _designParameters.NaDepth = cIteration;
            SplitReinforcement(cIteration, dir, _prestressing, out List<LocatedReinforcement<BasePrestressedReinforcement>> compressionStrand, out List<LocatedReinforcement<BasePrestressedReinforcement>> tensileStrand);
            SplitReinforcement(cIteration, dir, _mildReinforcement, out List<LocatedReinforcement<BaseMildReinforcement>> compressionMild, out List<LocatedReinforcement<BaseMildReinforcement>> tensileMild);
            _designParameters.NaAngle = dir;
            SetMildReinforcementProperties(dir, compressionMild, tensileMild);
            SetStrandReinforcementProperties(dir, compressionStrand, tensileStrand);
            CalculateCapacity(resultantLoc, positiveMoment);
        }
        /// <summary>
        /// Entry point: axial load from Forces.Fx and internal moments from prestressing after
        /// losses.
        /// </summary>
        public void RunBiaxial(Vector2D appliedMomentDirection, bool positiveMoment, double cGuess)
        {
            double pn = _designParameters.Forces.Fx.Value;
            Vector2D prestressingMoment = (PrestressingMoment(_designParameters.PrestressLosses));
            RunAnalysis(prestressingMoment, appliedMomentDirection, positiveMoment, pn, cGuess);
        }
        /// <summary>
        /// Cuts the section along na into compression and tension parts and assigns bars by
        /// containment; bars in neither part are dropped. It then records the extreme compression
        /// and tension fibers and the controlling tension bar.
        /// </summary>
        public void SplitSection(LineSegment2D na, out BaseSection compression, out List<LocatedReinforcement<BaseMildReinforcement>> compMild, out List<LocatedReinforcement<BasePrestressedReinforcement>> compPre, out BaseSection tension, out List<LocatedReinforcement<BaseMildReinforcement>> tensMild, out List<LocatedReinforcement<BasePrestressedReinforcement>> tensPre)
        {
            double angle = 0.0;

            Vector2D v1 = na.End - na.Start;
            Vector2D xaxis = new Point2D(na.Start.X + 1.0, na.Start.Y) - na.Start;

            angle = v1.AngleBetween(xaxis);

            //rotate the complete section so that na is horizontal
            rotatedPolygon = _polygon.Copy();
            angle = na.Angle();
            // Rotating about na.Start keeps that point fixed, so its Y is the height of the line
            // in the rotated frame.
            rotatedPolygon.Rotate(na.Start, -angle);
            double splitLocation = (na.Start.Y - rotatedPolygon.BoxMin().Y) / rotatedPolygon.Height();

            System.Collections.Generic.List<Polygon> sections = PolygonSplitter.SplitVertically(rotatedPolygon, splitLocation);

            MultiPolygon CompressionSection = new MultiPolygon();
            MultiPolygon tensionSection = new MultiPolygon();

            //create core sections
            foreach (Polygon section in sections)
            {
                MultiPolygon target;
                // Pieces whose centroid lies below the line in the rotated frame count as
                // compression; each is rotated back before storing.
                if (section.Centroid().Y < na.Start.Y) target = CompressionSection;
                else target = tensionSection;

                section.Rotate(na.Start, angle);
                target.Polygons.Add(section);
            }
            compression = new PolygonalSection() { Polygon = CompressionSection, Material = _section.Material };
            tension = new PolygonalSection() { Polygon = tensionSection, Material = _section.Material };


            compMild = new List<LocatedReinforcement<BaseMildReinforcement>>();
            tensMild = new List<LocatedReinforcement<BaseMildReinforcement>>();
            //mild
            foreach (LocatedReinforcement<BaseMildReinforcement> mild in _mildReinforcement)
            {
                if (!mild.GetCentroid(_location, out Point3D point)) continue;
                Point2D p2d = new Point2D(point.Z, point.Y);
                if (CompressionSection.ContainsPoint(p2d))
                {
                    compMild.Add(mild);
                    continue;
                }
                if (tensionSection.ContainsPoint(p2d))
                {
                    tensMild.Add(mild);
                    continue;
                }
            }

            //strand
            compPre = new List<LocatedReinforcement<BasePrestressedReinforcement>>();
            tensPre = new List<LocatedReinforcement<BasePrestressedReinforcement>>();
            foreach (LocatedReinforcement<BasePrestressedReinforcement> pre in _prestressing)
            {
                if (!pre.GetCentroid(_location, out Point3D point)) continue;
                Point2D p2d = new Point2D(point.Z, point.Y);
                if (CompressionSection.ContainsPoint(p2d))
                {
                    compPre.Add(pre);
                    continue;
                }
                if (tensionSection.ContainsPoint(p2d))
                {
                    tensPre.Add(pre);
                    continue;
                }
            }


            double max = 0;

            _compressionFiber = na.Start.Copy();
            // Takes the farthest vertex from the line on each side; both searches start at
            // na.Start with distance 0, so a part with no farther vertex reports na.Start.
            foreach (var pt in compression.GetPolygon().GetAllVerticies())
            {
                double distance = na.DistanceToPoint(pt);
                if (distance > max)
                {
                    max = distance;
                    _compressionFiber = pt;
                }
            }
            _designParameters.compressionFiber = _compressionFiber;

            _tensileFiber = na.Start.Copy();
            max = 0;
            foreach (var pt in tension.GetPolygon().GetAllVerticies())
            {
                double distance = na.DistanceToPoint(pt).Abs();
                if (distance > max)
                {
                    max = distance;
                    _tensileFiber = pt;
                }
            }
            _designParameters.tensionFiber = _tensileFiber;

            _controllingBar = null;
            double def = 0;
            var ec = compression.Material.ecu;
            double compressionDepth = na.DistanceToPoint(_compressionFiber);
            foreach (var item in tensMild)
            {
                if (!item.GetCentroid(_location, out Point3D ic)) continue;
                Point2D p2 = new Point2D(ic.Z, ic.Y);
                double d = na.DistanceToPoint(p2);

                // Ratio of bar strain (ecu times distance over compression depth) to yield stress;
                // the bar with the largest ratio, mild or strand, becomes the controlling bar.
                double def2 = ec / compressionDepth * d / item.Reinforcement.Steel.Yield;
                if (def2 > def)
                {
                    _controllingBar = item.Reinforcement;
                    _controllingBarLocation = p2;
                    def = def2;
                }
            }

            foreach (var item in tensPre)
            {
                if (!item.GetCentroid(_location, out Point3D ic)) continue;
                Point2D p2 = new Point2D(ic.Z, ic.Y);
                double d = na.DistanceToPoint(p2);

                double def2 = ec / compressionDepth * d / item.Reinforcement.Material.Yield;
                if (def2 > def)
                {
                    _controllingBar = item.Reinforcement;
                    _controllingBarLocation = p2;
                    def = def2;
                }
            }
        }

        #endregion Public Methods

        #region Internal Methods

        /// <summary>
        /// Capacity of a partly composite sandwich panel, interpolated between the fully composite
        /// section and the structural wythe alone. Each is solved with its own resistance-factor
        /// loop; results are blended linearly by the section's PercentComposite, and an equivalent
        /// factor comes from the blended factored moment.
        /// </summary>
        internal static double[] FlexureStrength_SandwwichPanel(DesignParameters parameters, StructuralMember member, double phiT, double phiC, bool positiveMoment, double naDepth0 = double.NaN, double naDepth100 = double.NaN, double naAngle = double.NaN)
        {
            StructuralMember sm = member;

            double before = 1;
            // sm, sm2 and member are the same object. The percent override is set before each
            // parameter set is built, and the member goes back to its Ultimate state before the
            // percentage is read below.
            sm.OverridePercentComposite(before);
            BiAxialParameters p100 = Methods.Biaxial.GetParameters(parameters, member);
            {
                StructuralMember sm2 = member;
                double before2 = 0;
                sm2.OverridePercentComposite(before2);
                BiAxialParameters p0 = Methods.Biaxial.GetParameters_StructuralWythe(parameters, member);
                member.SetPercentComposite(InsulatedWallSection.CompositeStates.Ultimate);

                if (positiveMoment is false)
                {
                    // Negative moment flips the external direction for both cases.
                    p0.Mze = -1;
                    p100.Mze = -1;
                }

                //determine phi of the fully composite section
                double newPhi = phiT;
                double phiTemp = 0;
                int iterations = -1;
                double[] ret = null;
                // Same loop as FlexureStrength, except phiTemp here holds the factor used in the
                // pass.
                do
                {
                    iterations++;
                    phiTemp = newPhi;
                    p100.P /= phiTemp;
                    ret = NominalFlexureCapacity(p100.section, p100.beta1, p100.mild, p100.strand, p100.losses, p100.P, p100.Mzi, p100.Myi, p100.Mze, p100.Mye, naDepth100, naAngle);
                    newPhi = ACI318_14.CalculateFlexureResistanceFactor(p100, ret[1], ret[2], phiT, phiC);
                    p100.P *= phiTemp;
                    if (Math.Abs(newPhi - phiTemp) > 0.0050 && iterations < 10) continue;
                    if (Math.Abs(newPhi - phiTemp) > 0.0050) System.Diagnostics.Debugger.Break();
                    break;
                } while (true);

                //solve the structural wythe of the non-composite section
                double newPhi2 = phiT;
                double phiTemp2 = 0;
                iterations = -1;
                double[] ret2 = null;
                do
                {
                    iterations++;
                    phiTemp2 = newPhi2;
                    p0.P /= phiTemp2;
                    // When the wythe's area times beta1 times Fc is below the compressive axial
                    // load (-P), the wythe capacity stays zero and its factor is set to phiC.
                    if (p0.section.Area * p0.beta1 * parameters.Section.Material.Fc < -p0.P)
                    {
                        ret2 = new double[3];
                        newPhi2 = phiC;
                        phiTemp2 = phiC;
                        break;
                    }
                    else ret2 = NominalFlexureCapacity(p0.section, p0.beta1, p0.mild, p0.strand, p0.losses, p0.P, p0.Mzi, p0.Myi, p0.Mze, p0.Mye, naDepth0, naAngle);
                    newPhi2 = ACI318_14.CalculateFlexureResistanceFactor(p0, ret2[1], ret2[2], phiT, phiC);
                    p0.P *= phiTemp2;
                    if (Math.Abs(newPhi2 - phiTemp2) > 0.0050 && iterations < 10) continue;
                    if (Math.Abs(newPhi2 - phiTemp2) > 0.0050) System.Diagnostics.Debugger.Break();
                    break;
                } while (true);

                // composite = {interpolated moment, depth, angle, equivalent factor}. Example:
                // PercentComposite 0.5, wythe 100 at factor 0.9 and full section 300 at factor 0.8
                // give factored moment 165, nominal moment 200 and factor 0.825.
                double[] composite = new double[4];
                var m0 = phiTemp2 * ret2[0];
                var m100 = phiTemp * ret[0];

                var o = Interpolation<double>.Interpolate(0, m0, 1, m100, (parameters.Section as InsulatedWallSection).PercentComposite, InterpolationTypes.Linear);
                composite[0] = Interpolation<double>.Interpolate(0, ret2[0], 1, ret[0], (parameters.Section as InsulatedWallSection).PercentComposite, InterpolationTypes.Linear);
                composite[1] = Interpolation<double>.Interpolate(0, ret2[1], 1, ret[1], (parameters.Section as InsulatedWallSection).PercentComposite, InterpolationTypes.Linear);
                composite[2] = Interpolation<double>.Interpolate(0, ret2[2], 1, ret[2], (parameters.Section as InsulatedWallSection).PercentComposite, InterpolationTypes.Linear);
                composite[3] = o / composite[0];
                // A zero interpolated moment would divide by zero, so phiC is used.
                if (composite[0] == 0) composite[3] = phiC;
                return composite;
            }
        }
        /// <summary>
        /// Static-path inputs for the full section at the design location. Effective reinforcement
        /// areas are set on the member before bars are fetched, and the external direction is the
        /// unit pair (1, 0).
        /// </summary>
        internal static BiAxialParameters GetParameters(DesignParameters parameters, StructuralMember member)
        {
            var args = new BiAxialParameters();
            {
                args.section = parameters.Section;
                args.losses = parameters.PrestressLosses;
                args.beta1 = (member.Compliance as Core.Members.ACI318_14).Beta1(args.section.Material.Fc);
                args.P = parameters.Forces.Fx.Value;
                member.SetEffectiveReinforcementAreas(member.MildReinforcement, member.PrestressedReinforcement, parameters.Location);
                args.mild = member.GetReinforcementAt(parameters.Location, member.MildReinforcement, args.section);
                args.strand = member.GetReinforcementAt(parameters.Location, member.PrestressedReinforcement, args.section);

                args.Mze = 1;
                args.Mye = 0;
                foreach (var item in args.strand)
                {
                    double force = item.Object.GetForceAfterLosses(args.losses);
                    double dx = item.X - args.section.Cx;
                    double dy = item.Y - args.section.Cy;
                    // Example: a strand force of 50 located 3 below the centroid adds -150 to Mzi.
                    args.Mzi += force * dy;
                    args.Myi += force * dx;
                }
                return args;
            }
        }
        /// <summary>
        /// Same as GetParameters but for whichever wythe TopWytheStructural selects. The wythe gets
        /// the panel's material first, so Beta1 and the force routines read the panel's Fc.
        /// </summary>
        internal static BiAxialParameters GetParameters_StructuralWythe(DesignParameters parameters, StructuralMember member)
        {
            var args = new BiAxialParameters();
            {
                InsulatedWallSection section = member.GetSection(parameters.Location) as InsulatedWallSection;
                {
                    bool upper = section.TopWytheStructural;
                    if (upper)
                        args.section = section.TopWythe;
                    else
                        args.section = section.BotWythe;
                    args.section.Material = section.Material;
                    args.losses = parameters.PrestressLosses;
                    member.SetEffectiveReinforcementAreas(member.MildReinforcement, member.PrestressedReinforcement, parameters.Location);
                    args.mild = member.GetReinforcementAt(parameters.Location, member.MildReinforcement, args.section);
                    args.strand = member.GetReinforcementAt(parameters.Location, member.PrestressedReinforcement, args.section);
                    args.beta1 = (member.Compliance as Core.Members.ACI318_14).Beta1(args.section.Material.Fc);
                    args.P = parameters.Forces.Fx.Value;

                    args.Mze = 1;
                    args.Mye = 0;
                    foreach (var item in args.strand)
                    {
                        double force = item.Object.GetForceAfterLosses(args.losses);
                        double dx = item.X - args.section.Cx;
                        double dy = item.Y - args.section.Cy;
                        args.Mzi += force * dy;
                        args.Myi += force * dx;
                    }
                    return args;
                }
            }
        }
        /// <summary>
        /// Strain at dTensileFiber for the current depth. Example: ecu 0.003, fiber depth 20 and
        /// depth 5 give 0.003/5·15 = 0.009.
        /// </summary>
        internal double TensileFiberStrain(double ecu)
        {
            double distance = dTensileFiber - cIteration;
            return ecu / cIteration * distance;
        }
        /// <summary>
        /// Strain at the controlling bar for a given line; reads _compressionFiber and
        /// _controllingBarLocation, which SplitSection sets, so SplitSection must run first.
        /// </summary>
        internal double TensileFiberStrain(LineSegment2D neutralAxis, double ecu)
        {
            double compressionDepth = neutralAxis.DistanceToPoint(_compressionFiber);
            double barDistance = neutralAxis.DistanceToPoint(_controllingBarLocation);
            return ecu / compressionDepth * barDistance;
        }
        /// <summary>
        /// Yield stress over modulus of the controlling bar, or zero when none is set. Example:
        /// 60000 over 29000000 is about 0.00207.
        /// </summary>
        internal double TensileFiberYieldPoint()
        {
            double yieldStrain = 0;
            if (_controllingBar is BaseMildReinforcement)
            {
                var mild = _controllingBar as BaseMildReinforcement;
                yieldStrain = mild.Steel.Yield / mild.Steel.ElasticModulus;
            }
            else if (_controllingBar is BasePrestressedReinforcement)
            {
                var strand = _controllingBar as BasePrestressedReinforcement;
                yieldStrain = strand.Material.Yield / strand.Material.ElasticModulus;
            }
            return yieldStrain;
        }
        #endregion Internal Methods

        #region Private Methods

        /// <summary>
        /// Cuts every polygon of the section at NA after rotating it level. It keeps pieces above
        /// the line when force.Mr is positive and below it otherwise, and returns their total area.
        /// pt2 is the kept vertex farthest from NA and pt1 its foot on NA; at least one piece must
        /// be kept for that final lookup.
        /// </summary>
        private static double CompressionPolygon(BaseSection section, InternalForce force, LineSegment2D NA, double xx, out MultiPolygon compressionPolys, out Point2D pt1, out Point2D pt2)
        {
            compressionPolys = new MultiPolygon();
            double ret = 0.0;

            compressionPolys.Polygons = new List<Polygon>();

            // Rotating by -atan(slope) about NA.Start levels the line. Example: slope 1 gives
            // -π/4.
            double alpha = -Atan(NA.Slope());
            MultiPolygon sectionPolygon = section.GetPolygon();

            foreach (var inputSection in sectionPolygon.Polygons)
            {
                Polygon section_mc = RotatePolygon(inputSection, NA.Start, alpha);
                double loc = RelativeLocation(section_mc, NA.Start.Y);
                var splitSections = PolygonSplitter.SplitVertically(section_mc, loc);
                foreach (var splitSection_mc in splitSections)
                {
                    var centroid = splitSection_mc.Centroid();
                    if (force.Mr.Value > 0)
                    {
                        if (RelativeLocation(section_mc, centroid.Y) > loc)
                        {
                            ret += splitSection_mc.Area();
                            compressionPolys.Polygons.Add(splitSection_mc);
                        }
                    }
                    else if (RelativeLocation(section_mc, centroid.Y) < loc)
                    {
                        ret += splitSection_mc.Area();
                        compressionPolys.Polygons.Add(splitSection_mc);
                    }
                }
            }

            int iX = 0;
            int iY = 0;
            double distance = 0.0;

            for (int i = 0; i < compressionPolys.Polygons.Count; i++)
            {
                for (int j = 0; j < compressionPolys.Polygons[i].Verticies.Count; j++)
                {
                    double loc = NA.DistanceToPoint(compressionPolys.Polygons[i].Verticies[j]);
                    if (loc > distance)
                    {
                        distance = loc;
                        iX = j;
                        iY = i;
                    }
                }
                // Each piece is rotated back only after its vertices are scanned.
                compressionPolys.Polygons[i] = RotatePolygon(compressionPolys.Polygons[i], NA.Start, -alpha);
            }

            pt2 = compressionPolys.Polygons[iY].Verticies[iX];
            pt1 = NA.PerpendicularIntersection(compressionPolys.Polygons[iY].Verticies[iX]);

            return ret;
        }

        /// <summary>
        /// Solves the depth at which concrete, strand and mild forces sum to P within 1, using up
        /// to 15 trials. If that fails, it adds trials at the depths where the block edge reaches
        /// the top or bottom of a part, then allows 60 more trials. Returns the last depth tried;
        /// the out arrays hold forces from the last evaluation.
        /// </summary>
        private static double DepthToNeutralAxis(BaseSection rSection, double beta1, List<LocatedObject<BaseMildReinforcement>> mild, List<LocatedObject<BasePrestressedReinforcement>> strand, double losses, double naDepth, double P, out double[] fConc, out double[] fStrand, out double[] fMild)
        {
            double a = 0.0;
            double tolerance = 1.0;
            NewtonSolver newtonSolver;
            fConc = new double[3];
            fStrand = new double[3];
            fMild = new double[3];
            newtonSolver = new NewtonSolver(tolerance, naDepth, 15);

            while (true)
            {
                naDepth = newtonSolver.NextIteration();
                // Negative depths are evaluated at zero; a NaN or infinite estimate ends this
                // first loop with the depth left at that value.
                if (naDepth < 0d) naDepth = 0d;
                else if (double.IsNaN(naDepth)) break;
                else if (double.IsInfinity(naDepth)) break;
                ConcreteForce(rSection, naDepth, beta1, out fConc);
                StrandForce(rSection, naDepth, strand, losses, out fStrand);
                MildForce(rSection, naDepth, mild, out fMild);
                a = fConc[2] + fStrand[2] + fMild[2] - P;
                newtonSolver.AddSolution(naDepth, a);
                if (newtonSolver.FoundSolution()) break;
            }
            if (a.Abs() > tolerance)
            {
                // Boundary depths become extra trials, giving the secant steps points on each side
                // of the depths where the compressed width changes.
                foreach (var cUnknown in GetPolygonBoundaries(rSection, beta1))
                {
                    double c = cUnknown;
                    ConcreteForce(rSection, c, beta1, out fConc);
                    StrandForce(rSection, c, strand, losses, out fStrand);
                    MildForce(rSection, c, mild, out fMild);
                    a = fConc[2] + fStrand[2] + fMild[2] - P;
                    newtonSolver.AddSolution(c, a);
                }
                // maxIterations caps the whole history, so it is raised to the current count plus
                // 60.
                newtonSolver.maxIterations = newtonSolver.Roots.Count + 60;
                while (true)
                {
                    naDepth = newtonSolver.NextIteration();
                    // In this loop a NaN or infinite estimate falls back to the last evaluated
                    // depth.
                    if (naDepth < 0d) naDepth = 0d;
                    else if (double.IsNaN(naDepth)) { naDepth = newtonSolver.lastSolution[0]; break; }
                    else if (double.IsInfinity(naDepth)) { naDepth = newtonSolver.lastSolution[0]; break; }
                    ConcreteForce(rSection, naDepth, beta1, out fConc);
                    StrandForce(rSection, naDepth, strand, losses, out fStrand);
                    MildForce(rSection, naDepth, mild, out fMild);
                    a = fConc[2] + fStrand[2] + fMild[2] - P;
                    newtonSolver.AddSolution(naDepth, a);
                    if (newtonSolver.FoundSolution()) break;
                }

                if (a.Abs() > tolerance && DisplayError)
                {
                    DisplayError = false;
                    Errors.Add(string.Format("Unable to calculate flexure capacity. (NA Depth: {0} in, ΣF: {1} lbs)", naDepth, a));
                }
            }
            return naDepth;
        }

        /// <summary>
        /// Depths c at which the block depth beta·c reaches the top or bottom of each part,
        /// measured from the section top; only positive values are kept. Example: top 30, part from
        /// 20 to 26 and beta 0.8 give 4/0.8 = 5 and 10/0.8 = 12.5, each offset by 1e-05.
        /// </summary>
        private static List<double> GetPolygonBoundaries(BaseSection baseSec, double beta)
        {
            List<double> cUnknowns = new List<double>();
            MultiSection baseSection = baseSec as MultiSection;

            double top = baseSec.BoundingBox.Top;

            if (baseSection != null)
            {
                double t = 0;
                double b = 0;
                foreach (var section in baseSection.Sections)
                {
                    // For a MultiSection the offsets place the depths just outside the part; in
                    // the polygon branch below they place them just inside.
                    t = (top - section.BoundingBox.Top) / beta - 1e-05;
                    b = (top - section.BoundingBox.Bottom) / beta + 1e-05;
                    if (t > 0)
                    {
                        cUnknowns.AddUnique(t);
                    }
                    if (b > 0)
                    {
                        cUnknowns.AddUnique(b);
                    }
                }
            }
            else
            {
                double t = 0;
                double b = 0;
                foreach (var poly in baseSec.GetPolygon())
                {
                    t = (top - poly.BoxMax().Y) / beta + 1e-05;
                    b = (top - poly.BoxMin().Y) / beta - 1e-05;
                    if (t > 0)
                    {
                        cUnknowns.AddUnique(t);
                    }
                    if (b > 0)
                    {
                        cUnknowns.AddUnique(b);
                    }
                }
            }

            return cUnknowns;
        }

        /// <summary>
        /// Moments about (cz, cy): fy from vertical lever arms, fz from horizontal ones. Strand and
        /// mild moments come precomputed in slots 3 and 4 about the rotated section's centroid, the
        /// same point NominalFlexureCapacity passes.
        /// </summary>
        private static double[] ResultantMoment(double cz, double cy, double[] fConc, double[] fStrand, double[] fMild)
        {
            double fz = 0;
            double fy = 0;

            fy += fConc[2] * (fConc[1] - cy);
            fy += fStrand[3];
            fy += fMild[3];

            fz += fConc[2] * (fConc[0] - cz);
            fz += fStrand[4];
            fz += fMild[4];

            double[] returnValue = new double[] { fy, fz };
            return returnValue;
        }

        /// <summary>
        /// Counterclockwise rotation by theta radians about centerPoint. Example: (1, 0) about the
        /// origin by π/2 gives (0, 1).
        /// </summary>
        private static Point2D RotatePoint(Point2D pointToRotate, Point2D centerPoint, double theta)
        {
            double cosTheta = Cos(theta);
            double sinTheta = Sin(theta);
            return new Point2D
            {
                X =
                    (cosTheta * (pointToRotate.X - centerPoint.X) -
                    sinTheta * (pointToRotate.Y - centerPoint.Y) + centerPoint.X),
                Y =
                    (sinTheta * (pointToRotate.X - centerPoint.X) +
                    cosTheta * (pointToRotate.Y - centerPoint.Y) + centerPoint.Y)
            };
        }

        /// <summary>
        /// Builds a new polygon from rotated vertices; only the vertices are carried over.
        /// </summary>
        private static Polygon RotatePolygon(Polygon p, Point2D pt, double theta)
        {
            Polygon newP = new Polygon();
            foreach (Point2D p2d in p.Verticies)
                newP.Verticies.Add(RotatePoint(p2d, pt, theta));
            return newP;
        }

        /// <summary>
        /// Compares two directions: the internal moment plus the external unit direction times
        /// resultantMoment, and mom. Both are normalized and the difference of their X components
        /// is returned. Example: direction (3, 4) and mom (1, 0) give 0.6 - 1 = -0.4; a zero
        /// resultantMoment returns zero.
        /// </summary>
        private static double SumOfMoments(double mzi, double myi, double mze, double mye, double resultantMoment, double[] mom)
        {
            if (resultantMoment == 0) return 0;
            var mext = new Vector2D(mze, mye);
            double dirz = mzi + (mext.X * resultantMoment);
            double diry = myi + (mext.Y * resultantMoment);
            var mdir = new Vector2D(dirz, diry);
            double mz = mom[0];
            double my = mom[1];
            var calc = new Vector2D(mz, my);
            mdir.Normalize();
            calc.Normalize();

            return mdir.X - calc.X;
        }
        /// <summary>
        /// Angle change for the next pass of RunAnalysis. With one recorded pass it uses the
        /// direction of sumMoments folded into ±90°. With more it is a secant step on RBeta,
        /// replaced by the midpoint of the two points when the count is a multiple of 3.
        /// </summary>
        private double AngleAdjustment(Vector2D sumMoments, double beta)
        {
            double b;
            if (RBeta.Count == 0) return 0;
            if (RBeta.Count > 1)
            {
                GetEstimatingPoints(ref RBeta, beta, out Point2D pt1, out Point2D pt2);
                double m;
                // Root of the line through pt1 and pt2, turned into an increment by subtracting
                // the current angle below.
                m = (pt2.Y - pt1.Y) / (pt2.X - pt1.X);
                b = pt1.X - pt1.Y / m;
                if (RBeta.Count % 3 == 0)
                {
                    b = 0.50 * (pt1.X + pt2.X);
                }
                b -= beta;
            }
            else
            {
                double angle = sumMoments.AngleBetween(new Vector2D(1, 0));
                // Subtracts 180° until the angle is at most 90°; for example 150° becomes -30°,
                // and a negative sumMoments.Y then flips the sign.
                for (; angle > DoubleExtensionMethods.DEG_RAD(90); angle -= DoubleExtensionMethods.DEG_RAD(180)) { }
                if (sumMoments.Y < 0) { angle = -angle; }
                b = angle;
            }
            return b;
        }
        /// <summary>
        /// Variant driven by the angle between the moment and the combined applied-plus-internal
        /// direction. v is the moment's angle minus π/2, and v - cAngle is recorded in RBeta for
        /// this beta.
        /// </summary>
        private double AngleAdjustment(Vector2D moment, bool positiveMoment, Vector2D appliedMomentDirection, Vector2D internalMoment, double beta)
        {

            double momentResultant = moment.L2Norm();
            Vector2D appliedMoment = appliedMomentDirection * momentResultant;
            //we need to convert the internal moment to the rotated frame.
            Vector2D internalTrans = new Vector2D(internalMoment.X, internalMoment.Y);
            internalTrans.Rotate(-beta);
            Vector2D sum = appliedMoment + internalTrans;

            LineSegment2D NA = new LineSegment2D(0, 0, sum.X, sum.Y);

            double cAngle = NA.Angle();

            LineSegment2D l1 = new LineSegment2D(0, 0, moment.X, moment.Y);

            double v = l1.Angle() - (Math.PI / 2);

            double x;
            double y;
            double angleAdjustment = 0;

            if (RBeta.Count > 0)
            {
                // Reduces RBeta to the entry whose angle is nearer beta. It takes the other entry
                // on ties, when the nearer one's angle equals beta exactly, or when the other's
                // recorded value equals beta.
                Point2D pt = RBeta.Aggregate((first, second) => Math.Abs(first.X - beta) < Math.Abs(second.X - beta) ? (first.X == beta ? second : (second.Y == beta ? second : first)) : second);

                // Angle difference wrapped into [-π, π].
                x = pt.X - beta;
                while (x < -Math.PI) x += Math.PI * 2.0;
                while (x > Math.PI) x -= Math.PI * 2.0;
                y = pt.Y - v;
                angleAdjustment = -(x / y * v);
            }
            else
            {
                angleAdjustment = v - cAngle;
            }
            RBeta.Add(new Point2D(beta, v - cAngle));

            return angleAdjustment;
        }
        /// <summary>
        /// Same scheme driven by the compression and tension force vectors; NaN location components
        /// are zeroed first so they add nothing.
        /// </summary>
        private double AngleAdjustment(double Fc, Vector2D FcMa, double Ft, Vector2D FtMa, double alpha, double beta)
        {
            Point2D BEt;
            double x;
            double y;
            double angleAdjustment = 0;

            if (double.IsNaN(FcMa.X)) FcMa.X = 0;
            if (double.IsNaN(FcMa.Y)) FcMa.Y = 0;
            if (double.IsNaN(FtMa.X)) FtMa.X = 0;
            if (double.IsNaN(FtMa.Y)) FtMa.Y = 0;

            Vector2D FcM = Fc * FcMa;

            Vector2D FtM = Ft * FtMa;

            Vector2D FR = FcM + FtM;

            LineSegment2D NA = new LineSegment2D(0, 0, FR.X, FR.Y);

            double cAngle = NA.Angle() - (Math.PI / 2);

            if (RBeta.Count > 0)
            {
                BEt = RBeta.Aggregate((first, second) => Math.Abs(first.X - beta) < Math.Abs(second.X - beta) ? (first.X == beta ? second : (second.Y == beta ? second : first)) : second);

                x = BEt.X - beta;
                while (x < -Math.PI) x += Math.PI * 2.0;
                while (x > Math.PI) x -= Math.PI * 2.0;
                y = BEt.Y - cAngle;


                angleAdjustment = -(x / y * cAngle);
            }
            else
            {
                angleAdjustment = cAngle - alpha;
            }

            RBeta.Add(new Point2D(beta, cAngle - alpha));
            return angleAdjustment;
        }

        /// <summary>
        /// Capacity is the magnitude of the resisting-moment vector.
        /// </summary>
        private void CalculateCapacity(Vector2D resultant, bool positiveMoment)
        {
            double ultimate = Abs(resultant.L2Norm());
            SetCapacities(ref _designParameters, positiveMoment, ultimate);
        }
        /// <summary>
        /// Instance form of ConcreteForce on rotatedPolygon, using boxMax and boxMin from
        /// InitializeNAIterations and Beta1 from the design parameters; returns (X, Y, force).
        /// </summary>
        private void CalculateConcreteForce(double c, out Point3D FConc)
        {
            if (c <= 0d)
            {
                FConc = new Point3D();
                return;
            }
            double a = _designParameters.Beta1 * c;
            double dy = boxMax.Y - boxMin.Y;
            double topShift = (dy - a) / dy;
            List<Polygon> compressionRegion = new List<Polygon>();
            foreach (var poly in PolygonSplitter.SplitVertically(rotatedPolygon, topShift))
            {
                if (poly.Centroid().Y > boxMin.Y + (dy - a))
                {
                    compressionRegion.Add(poly);
                }
            }
            double averageStress = -0.85 * _section.Material.Fc;
            double areaAveragePressure = 0;
            double areaMomentX = 0;
            double areaMomentY = 0;
            foreach (var poly in compressionRegion)
            {
                var area = poly.Area();
                var location = poly.Centroid();
                var forceZ = area * averageStress;
                areaAveragePressure += forceZ;
                areaMomentX += forceZ * location.X;
                areaMomentY += forceZ * location.Y;
            }
            FConc = new Point3D(areaMomentX / areaAveragePressure, areaMomentY / areaAveragePressure, areaAveragePressure);
            if (areaAveragePressure == 0)
            {
                FConc = new Point3D();
            }
        }
        /// <summary>
        /// Stress-block force for an arbitrary line. The line is shifted toward _compressionFiber
        /// so the block spans Beta1 times the fiber distance. Only pieces of the compression part
        /// whose centroids project onto the span between fiber and shifted line are kept.
        /// </summary>
        private void CalculateConcreteForce(LineSegment2D na, BaseSection compression, out Point2D concLoc, out double fconc)
        {
            double distance = na.DistanceToPoint(_compressionFiber);
            if (distance <= 0.0d)
            {
                fconc = 0.0;
                concLoc = new Point2D();
                return;
            }
            double beta = _designParameters.Beta1 * distance;

            Point2D pt = na.PerpendicularIntersection(_compressionFiber);

            //move the neutral axis towards the compression fiber to the depth of the stress block.
            Vector2D translate = _compressionFiber - pt;
            translate.Normalize();
            // Example: fiber distance 10 and Beta1 0.85 shift the line by 1.5, leaving a block
            // depth of 8.5.
            translate *= distance - beta;

            var Naa = na.Copy();
            Naa.Translate(translate.X, translate.Y);

            pt = Naa.PerpendicularIntersection(_compressionFiber);

            LineSegment2D NA = new LineSegment2D(_compressionFiber.Copy(), pt.Copy());
            double angle = na.Angle();
            MultiPolygon rotatedPolygon = compression.GetPolygon();
            rotatedPolygon = rotatedPolygon.Copy();
            // The polygon and both lines are rotated by -angle so the shifted line is level for
            // the cut; kept pieces are rotated back by angle.
            rotatedPolygon.Rotate(new Point2D(), -angle);
            var NA_Rot = Naa.Rotate(-angle);
            NA = NA.Rotate(-angle);
            double loc = (NA_Rot.Start.Y - rotatedPolygon.BoxMin().Y) / rotatedPolygon.Height();

            var sections = PolygonSplitter.SplitVertically(rotatedPolygon, loc);

            List<Polygon> validPolygons = new List<Polygon>();

            foreach (Polygon poly in sections)
            {
                var pt3 = NA.PerpendicularIntersection(poly.Centroid());

                if (NA.ProjectionOnSegment(pt3))
                {
                    poly.Rotate(new Point2D(), angle);
                    validPolygons.Add(poly);
                }
            }

            double strain = -0.85 * _section.Material.Fc;
            fconc = 0.0;
            double areaMomentY = 0;
            double areaMomentX = 0;
            foreach (var poly in validPolygons)
            {
                double area2 = poly.Area();
                var cen = poly.Centroid();
                double force = area2 * strain;
                fconc += force;
                areaMomentX += force * cen.X;
                areaMomentY += force * cen.Y;
            }
            concLoc = new Point2D(areaMomentX / fconc, areaMomentY / fconc);
        }
        /// <summary>
        /// Area-weighted mean distance of compression bars from a line parallel to na through
        /// _compressionFiber. Example: areas 1 and 3 at distances 2 and 4 give (2 + 12)/4 = 3.5.
        /// </summary>
        private double CalculateFlexureDepth(List<LocatedReinforcement<BaseMildReinforcement>> compMild, LineSegment2D na)
        {
            Vector2D moveR = _compressionFiber - na.Start;
            LineSegment2D NA = LineSegment2D.Translate(na, moveR);
            double area = 0;
            double ret = 0;
            foreach (LocatedReinforcement<BaseMildReinforcement> y in compMild)
            {
                area += y.Reinforcement.Area;
                if (!y.GetCentroid(_designParameters.Location, out Point3D p3d))
                    continue;
                Point2D centroid = new Point2D(p3d.Z, p3d.Y);
                double distanceFromCompressionFiber = NA.DistanceToPoint(centroid);
                ret += y.Reinforcement.Area * distanceFromCompressionFiber;
            }
            return ret / area;
        }
        /// <summary>
        /// Instance form of MildForce in the rotated frame, with depths from boxMax.Y. Compression
        /// bars add the section material's stress at the negated strain to the steel stress.
        /// Moments are about the frame origin, so the returned (X, Y) is the force centroid itself.
        /// </summary>
        private void CalculateMildForce(double c, double beta, out Point3D FMild)
        {
            var fy = _section.Material.ecu;
            double fyi = 0;
            double fdi = 0;
            double y = 0;
            foreach (var rein in localMild)
            {
                var mi = rein.Object;

                //find distance from neutral axis
                double yAxialDistance = boxMax.Y - rein.Y - c;

                //get strain value
                double ec = yAxialDistance / c * fy;

                //compression or tension value
                double fi = 0;
                double effectiveReinforcement = mi.EffectiveTensionArea;
                if (ec < 0)
                {
                    effectiveReinforcement = mi.EffectiveCompressionArea;
                    fi = _section.Material.StrainCurve.GetStress(-ec);
                }
                double fs = mi.Steel.StrainCurve.GetStress(ec);
                double Fi = (fs + fi) * effectiveReinforcement;
                fyi += Fi;
                fdi += Fi * rein.Y;
                y += Fi * rein.X;
            }
            double yCg = y / fyi;
            double zCg = fdi / fyi;
            if ((fyi == 0))
            {
                yCg = 0;
                zCg = 0;
            }
            FMild = new Point3D(yCg, zCg, fyi);
        }
        /// <summary>
        /// Line-based form: strain is the bar's distance from _compressionFiber along the
        /// perpendicular, less the fiber's distance to na, over that distance, times ecu. That is
        /// zero at na and -ecu at the fiber; when the fiber lies on na every bar takes its yield
        /// stress.
        /// </summary>
        private void CalculateMildForce(LineSegment2D na, BaseSection compression, out Point2D mildLoc, out double fmild)
        {
            //determine the distance between the top fiber and the NA:
            LineSegment2D NA = new LineSegment2D(_compressionFiber, na.PerpendicularIntersection(_compressionFiber));
            bool cancelForce = NA.Length() == 0;
            var localTension = NA.Length();
            List<double> forces = new List<double>();
            double strain;
            double fmildLocalY = 0;
            double fmildLocalZ = 0;
            fmild = 0;
            strain = _section.Material.ecu;

            var poly = compression.GetPolygon();

            foreach (var mild in _mildReinforcement)
            {
                if (!mild.GetCentroid(_location, out Point3D pd3)) continue;
                Point2D p2d = new Point2D(pd3.Z, pd3.Y);
                double dist = (NA.PerpendicularIntersection(p2d).DistanceTo(_compressionFiber) - localTension) / localTension * strain;
                double stressCompression = 0;
                double effectiveArea = mild.Reinforcement.EffectiveTensionArea;
                if (dist < 0)
                {
                    // Compression bars subtract the section material's stress at the positive
                    // strain and use the compression area.
                    stressCompression = -_section.Material.StrainCurve.GetStress(-dist);
                    effectiveArea = mild.Reinforcement.EffectiveCompressionArea;
                }
                double stressSteel = mild.Reinforcement.Steel.StrainCurve.GetStress(dist);


                if (cancelForce)
                {
                    stressSteel = mild.Reinforcement.Steel.Yield;
                }
                double force = (stressSteel + stressCompression) * effectiveArea;
                forces.Add(force);
                fmild += force;
                fmildLocalZ += force * p2d.Y;
                fmildLocalY += force * p2d.X;
            }
            double z = fmildLocalY / fmild;
            double y = fmildLocalZ / fmild;
            if ((fmild == 0))
            {
                z = 0;
                y = 0;
            }
            mildLoc = new Point2D(z, y);
        }
        /// <summary>
        /// Plain sum of gross bar areas.
        /// </summary>
        private double CalculateReinforcementArea(List<LocatedReinforcement<BaseMildReinforcement>> tensMild)
        {
            double ret = 0;
            foreach (var y in tensMild)
            {
                ret += y.Reinforcement.Area;
            }
            return ret;
        }
        /// <summary>
        /// Instance form of StrandForce: adds the section material's stress for compressed strands
        /// and takes moments about the frame origin.
        /// </summary>
        private void CalculateStrandForce(double c, double beta, out Point3D FStrand)
        {
            var fy = _section.Material.ecu;
            double fyi = 0;
            double fdi = 0;
            double y = 0;
            foreach (var rein in localStrand)
            {
                var m = rein.Object;

                double deformation = m.GetForceAfterLosses(_designParameters.PrestressLosses) / (m.NumberStrands * m.StrandArea) / (m.Material.ElasticModulus);

                //find distance from neutral axis
                double yAxialDistance = boxMax.Y - rein.Y - c;

                //get strain value
                double ec = yAxialDistance / c * fy;

                double fc = 0;
                if (ec < 0)
                {
                    fc = _section.Material.StrainCurve.GetStress(-ec);
                }
                ec += deformation;
                double fs = m.Material.StrainCurve.GetStress(ec);
                double effectiveArea = m.EffectivePrestressArea * m.NumberStrands;
                double Fi = (fs + fc) * effectiveArea;
                fyi += Fi;
                fdi += Fi * rein.Y;
                y += Fi * rein.X;
            }
            double yCg = y / fyi;
            double zCg = fdi / fyi;
            if ((fyi == 0))
            {
                yCg = 0;
                zCg = 0;
            }
            FStrand = new Point3D(yCg, zCg, fyi);
        }
        /// <summary>
        /// Line-based strand force using the strain rule of the line-based mild overload plus
        /// prestrain; a fiber lying on na sets every strand to its ultimate stress.
        /// </summary>
        private void CalculateStrandForce(LineSegment2D na, BaseSection compression, out Point2D strandLoc, out double fstrand)
        {
            Point2D pt = na.PerpendicularIntersection(_compressionFiber);

            LineSegment2D NA = new LineSegment2D(_compressionFiber, pt);
            bool cancelForce;
            cancelForce = NA.Length() == 0;
            var localTension = NA.Length();
            double strain;
            double fstrandLocalY = 0;
            double fstrandLocalZ = 0;
            fstrand = 0;
            strain = _section.Material.ecu;
            compression.GetPolygon();
            foreach (LocatedReinforcement<BasePrestressedReinforcement> pre in _prestressing)
            {
                if (!pre.GetCentroid(_location, out Point3D pd3)) continue;
                Point2D p2d = new Point2D(pd3.Z, pd3.Y);
                double deformation = pre.Reinforcement.GetForceAfterLosses(_designParameters.PrestressLosses) / (pre.Reinforcement.NumberStrands * pre.Reinforcement.StrandArea) / (pre.Reinforcement.Material.ElasticModulus);
                double dist = (NA.PerpendicularIntersection(p2d).DistanceTo(_compressionFiber) - localTension) / localTension * strain;
                double stressCompression = 0;
                double stressSteel = 0;
                double effectiveArea = 0;
                if (dist < 0)
                {
                    stressCompression = -_section.Material.StrainCurve.GetStress(-dist);
                }

                stressSteel = pre.Reinforcement.Material.StrainCurve.GetStress(dist + deformation);
                if (cancelForce)
                {
                    stressSteel = pre.Reinforcement.Material.Ultimate;
                }
                effectiveArea = pre.Reinforcement.EffectivePrestressArea * pre.Reinforcement.NumberStrands;
                var force = (stressSteel + stressCompression) * effectiveArea;
                fstrand += force;
                fstrandLocalZ += force * p2d.Y;
                fstrandLocalY += force * p2d.X;
            }
            var fstrandLocCGy = fstrandLocalY / fstrand;
            double fstrandLocCGz = fstrandLocalZ / fstrand;
            if ((fstrand == 0))
            {
                fstrandLocCGy = 0;
                fstrandLocCGz = 0;
            }
            strandLoc = new Point2D(fstrandLocCGy, fstrandLocCGz);
        }
        /// <summary>
        /// Compression region for depth c itself, with no Beta1 factor: the pieces of
        /// rotatedPolygon whose centroids lie above boxMax.Y - c.
        /// </summary>
        private void GetCompressionArea(double c, double beta, out BaseSection compression)
        {
            double unrotatedMax, height;
            unrotatedMax = boxMax.Y - boxMin.Y;
            height = unrotatedMax;
            double topShift = (height - c) / height;
            List<Polygon> sections = PolygonSplitter.SplitVertically(rotatedPolygon, topShift);
            MultiPolygon NewPoly = new MultiPolygon();
            foreach (Polygon section in sections)
            {
                if (section.Centroid().Y > boxMin.Y + (height - c))
                {
                    NewPoly.Polygons.Add(section);
                }
            }
            compression = new PolygonalSection() { Polygon = NewPoly, Material = _section.Material };
        }
        /// <summary>
        /// Rotates a fresh copy of the section about _centroid by -beta and cuts it at the level of
        /// na.Start. Pieces below are kept and rotated back about na.Start, and _compressionFiber
        /// becomes the kept vertex farthest from na.
        /// </summary>
        private void GetCompressionArea(LineSegment2D na, double beta, out BaseSection compression)
        {
            rotatedPolygon = _polygon.Copy();

            rotatedPolygon.Rotate(_centroid, -beta);
            na.Rotate(-(beta.RAD_DEG()), na.Start);
            double loc = (na.Start.Y - rotatedPolygon.BoxMin().Y) / rotatedPolygon.Height();
            List<Polygon> sections = PolygonSplitter.SplitVertically(rotatedPolygon, loc);
            MultiPolygon CompressionSection = new MultiPolygon();
            foreach (Polygon section in sections)
            {
                if (section.Centroid().Y < na.Start.Y)
                {
                    section.Rotate(na.Start, beta);
                    CompressionSection.Polygons.Add(section);
                }
            }
            compression = new PolygonalSection() { Polygon = CompressionSection, Material = _section.Material };
            _compressionFiber = na.Start.Copy();
            double max = 0;
            foreach (Point2D pt in compression.GetPolygon().GetAllVerticies())
            {
                var dist = na.DistanceToPoint(pt);
                if (dist > max)
                {
                    max = dist;
                    _compressionFiber = pt;
                }
            }
        }
        /// <summary>
        /// Starts a fresh depth history.
        /// </summary>
        private void InitializeIteration()
        {
            RsumForce = new List<Point2D>();
            _previousAdjustment = double.NaN;
        }
        /// <summary>
        /// Builds the frame for one angle: rotatedPolygon, its bounding corners, and localMild and
        /// localStrand, all rotated by -beta about _centroid. Bars without a centroid at _location
        /// are left out.
        /// </summary>
        private void InitializeNAIterations(double beta)
        {
            //Initialize...
            RsumForce = new List<Point2D>();
            rotatedPolygon = _polygon.Copy();
            rotatedPolygon.Rotate(_centroid, -beta);
            boxMax = rotatedPolygon.BoxMax();
            boxMin = rotatedPolygon.BoxMin();

            localMild.Clear();
            foreach (var mi in _mildReinforcement)
            {
                if (!mi.GetCentroid(_location, out Point3D m3d))
                    continue;
                Point2D m2d = new Point2D(m3d.Z, m3d.Y);
                m2d = m2d.Rotate(-(beta.RAD_DEG()), _centroid.X, _centroid.Y);
                localMild.Add(new LocatedObject<BaseMildReinforcement>() { X = m2d.X, Y = m2d.Y, Object = mi.Reinforcement });
            }

            localStrand.Clear();
            foreach (var s in _prestressing)
            {
                if (!s.GetCentroid(_location, out Point3D m3d))
                    continue;
                Point2D m2d = new Point2D(m3d.Z, m3d.Y);
                m2d = m2d.Rotate(-(beta.RAD_DEG()), _centroid.X, _centroid.Y);
                localStrand.Add(new LocatedObject<BasePrestressedReinforcement>() { X = m2d.X, Y = m2d.Y, Object = s.Reinforcement });
            }
        }

        /// <summary>
        /// Sums force times position component by component; RunAnalysis passes
        /// centroid-minus-location arms, so the result is the resisting moment about _centroid.
        /// Example: force -100 with arm (0, 5) adds -500 to the Y component.
        /// </summary>
        private void LoadResultant(double fstrand, Vector2D strandLoc, double fmild, Vector2D mildLoc, double fconc, Vector2D concLoc, out Vector2D resultantLoc)
        {
            var localZ = 0.0;
            var localY = 0.0;
            localY += fconc * concLoc.Y;
            localZ += fconc * concLoc.X;
            localY += fmild * mildLoc.Y;
            localZ += fmild * mildLoc.X;
            localY += fstrand * strandLoc.Y;
            localZ += fstrand * strandLoc.X;
            resultantLoc = new Vector2D(localZ, localY);
        }

        /// <summary>
        /// Next depth for NeutralAxisDepth. A single point steps 1e-06 past the current depth to
        /// get a second point; with more points it is a secant step through the pair
        /// GetEstimatingPoints picks. Example: (4, 150) and (2, -50) give slope 100 and 4 - 1.5 =
        /// 2.5.
        /// </summary>
        private double NeutralAxisAdjustment(double fconc, double fmild, double fstrand)
        {
            if (RsumForce.Count == 0)
            {
                // Reached only with an empty history: one tenth of the rotated height.
                return (boxMax.Y - boxMin.Y) * 0.1;
            }

            double answer = 0;
            if (RsumForce.Count <= 1)
            {
                answer = cIteration + 1e-06;
                return answer;
            }

            Point2D pt1;
            Point2D pt2;
            GetEstimatingPoints(ref RsumForce, cIteration, out pt1, out pt2);
            double m;
            m = (pt2.Y - pt1.Y) / (pt2.X - pt1.X);
            answer = pt1.X - pt1.Y / m;
            // A flat secant with zero slope gives infinity; the depth then jumps to 1000 from
            // zero, or doubles.
            if (double.IsInfinity(answer))
            {
                if (cIteration == 0)
                {
                    answer = 1000;
                }
                else
                {
                    answer = cIteration * 2;
                }
                return answer;
            }
            // Every third count, a point between pt1 and pt2: the midpoint, or a random fraction
            // from 0.25 to 0.75 once more than 20 points exist.
            if (RsumForce.Count % 3 == 0)
            {
                double c = 0.5;
                if (RsumForce.Count > 20)
                {
                    var r = new Random();
                    c = 0.25 + r.NextDouble() * 0.5;
                }
                answer = pt1.X + c * (pt2.X - pt1.X);
            }
            return answer;
        }
        /// <summary>
        /// Variant that records the residual itself before choosing the step; the first call
        /// returns -naOffset, and every result is kept in _previousAdjustment.
        /// </summary>
        private double NeutralAxisAdjustment(double fconc, double fmild, double fstrand, double naOffset)
        {
            double answer = 0;
            double R = -_pn + fconc + fmild + fstrand;
            RsumForce.Add(new Point2D(naOffset, R));
            if (RsumForce.Count <= 1)
            {
                answer = -naOffset;
            }
            else
            {
                Point2D pt1;
                Point2D pt2;
                GetEstimatingPoints(ref RsumForce, naOffset, out pt1, out pt2);
                double m;
                m = (pt2.Y - pt1.Y) / (pt2.X - pt1.X);
                answer = pt1.X - pt1.Y / m;
            }

            _previousAdjustment = answer;
            return answer;
        }

        /// <summary>
        /// Prestress moment about _centroid from force after losses. The Y component uses
        /// horizontal eccentricity and the X component vertical eccentricity; with no strands the
        /// result is a zero vector.
        /// </summary>
        private Vector2D PrestressingMoment(double losses)
        {
            double Pf = 0.0;
            Vector2D MomentArm = new Vector2D();
            if (_prestressing is object)
            {
                foreach (LocatedReinforcement<BasePrestressedReinforcement> pre in _prestressing)
                {
                    if (!pre.GetCentroid(_location, out Point3D p3d)) continue;
                    Pf = pre.Reinforcement.GetForceAfterLosses(losses);
                    MomentArm.Y += Pf * (p3d.Z - _centroid.X);
                    MomentArm.X += Pf * (p3d.Y - _centroid.Y);
                }
            }
            return MomentArm;
        }

        /// <summary>
        /// Negative capacities are stored with a negative sign; RunAnalysis calls this with zero
        /// first, so an early exit leaves zero.
        /// </summary>
        private void SetCapacities(ref DesignParameters designParameters, bool positiveMoment, double ultimate)
        {
            if (positiveMoment == true)
            {
                designParameters.FlexureCapacityUltimatePositive.Value = ultimate;
                return;
            }
            else
            {
                designParameters.FlexureCapacityUltimateNegative.Value = -ultimate;
            }
        }

        /// <summary>
        /// In the final frame, records the area and depth of the compression and tension mild bar
        /// groups. Among tension bars it finds the one whose strain, at a fixed 0.003 top strain,
        /// most exceeds its limit min(0.005, yield/modulus), storing that strain in es and the
        /// limit in et.
        /// </summary>
        private void SetMildReinforcementProperties(double beta, List<LocatedReinforcement<BaseMildReinforcement>> compMild, List<LocatedReinforcement<BaseMildReinforcement>> tensMild)
        {
            double d = boxMax.Y - boxMin.Y;
            double timesTensed = 0;
            double totalReinforcementArea;
            double timesEffectiveCompressed;
            double ds;
            totalReinforcementArea = 0.0;
            timesEffectiveCompressed = 0.0;
            ds = 0.0;
            et = 0.005;
            es = 0.0;
            foreach (LocatedReinforcement<BaseMildReinforcement> mild in compMild)
            {
                if (!mild.GetCentroid(_location, out Point3D p3d)) continue;
                var p2d = new Point2D(p3d.Z, p3d.Y);
                p2d = p2d.Rotate(-(beta.RAD_DEG()), _centroid.X, _centroid.Y);
                totalReinforcementArea += mild.Reinforcement.EffectiveCompressionArea;
                timesEffectiveCompressed += mild.Reinforcement.EffectiveCompressionArea * p2d.Y;
            }
            // An empty group gives 0/0 here, so values are written only for a nonzero area.
            ds = timesEffectiveCompressed / totalReinforcementArea;
            if (totalReinforcementArea != 0)
            {
                _designParameters.AsCompression = totalReinforcementArea;
                _designParameters.dsCompression = boxMax.Y - ds;
            }
            {
                totalReinforcementArea = 0.0;
                double timesTensedCG;
                timesTensedCG = 0.0;
                double minimumStrainRequired;
                double neutralStrain;
                foreach (LocatedReinforcement<BaseMildReinforcement> mild in tensMild)
                {
                    if (!mild.GetCentroid(_location, out Point3D p3d)) continue;
                    Point2D p2d = new Point2D(p3d.Z, p3d.Y);
                    p2d = p2d.Rotate(-(beta.RAD_DEG()), _centroid.X, _centroid.Y);

                    totalReinforcementArea += mild.Reinforcement.EffectiveTensionArea;
                    timesTensed += mild.Reinforcement.EffectiveTensionArea * p2d.Y;

                    minimumStrainRequired = Min(0.005, (mild.Reinforcement.Steel.Yield / mild.Reinforcement.Steel.ElasticModulus));

                    timesTensedCG = boxMax.Y - p2d.Y;
                    // Example: bar depth 20 and cIteration 5 give 0.003/5·15 = 0.009. With
                    // yield/modulus 0.00207, the margin 0.009 - 0.00207 beats the starting es - et
                    // of -0.005, so es = 0.009 and et = 0.00207.
                    neutralStrain = 0.003 / cIteration * (timesTensedCG - cIteration);

                    if ((es - et) < (neutralStrain - minimumStrainRequired))
                    {
                        es = neutralStrain;
                        et = minimumStrainRequired;
                    }
                }

                ds = timesTensed / totalReinforcementArea;
                if (totalReinforcementArea != 0)
                {
                    _designParameters.AsTension = totalReinforcementArea;
                    _designParameters.dsTension = boxMax.Y - ds;
                }
            }
        }

        private void SetStrandReinforcementProperties(double beta, List<LocatedReinforcement<BasePrestressedReinforcement>> compStrand, List<LocatedReinforcement<BasePrestressedReinforcement>> tensStrand)
        {
        }
        /// <summary>
        /// Classifies bars by depth below the neutral axis in NeutralAxisDepth's frame. Negative
        /// depth (above the axis) is compression, positive is tension, and a bar exactly on the
        /// axis goes in neither list.
        /// </summary>
        private void SplitReinforcement<T>(double c, double beta, List<LocatedReinforcement<T>> rein, out List<LocatedReinforcement<T>> comp, out List<LocatedReinforcement<T>> tens) where T : Renledex.Core.Interfaces.IInteroperable<T>
        {
            comp = new List<LocatedReinforcement<T>>();
            tens = new List<LocatedReinforcement<T>>();

            foreach (LocatedReinforcement<T> pt in rein)
            {
                if (!pt.GetCentroid(_location, out Point3D ret)) continue;

                var p2d = new Point2D(ret.Z, ret.Y);
                Point2D rc = p2d.Rotate(-(beta.RAD_DEG()), _centroid.X, _centroid.Y);
                double z = boxMax.Y - rc.Y - c;
                if (z < 0)
                {
                    comp.Add(pt);
                    continue;
                }
                if (z > 0)
                {
                    tens.Add(pt);
                    continue;
                }
            }
        }
        /// <summary>
        /// Applied direction scaled by the resisting moment's magnitude, plus the internal moments
        /// rotated by -beta into the neutral-axis frame; RunAnalysis measures its angle error from
        /// this sum.
        /// </summary>
        private Vector2D SumMoments(Vector2D internalMoments, Vector2D appliedMomentDirection, Vector2D resultant, double beta)
        {
            double moment = resultant.L2Norm();

            Vector2D appliedMoment = appliedMomentDirection * moment;
            //we need to convert the internal moment to the rotated frame.
            Vector2D internalTranslation = new Vector2D(internalMoments.X, internalMoments.Y);
            internalTranslation.Rotate(-beta);
            Vector2D summationOfInternalAndAppliedMoments = appliedMoment + internalTranslation;
            return summationOfInternalAndAppliedMoments;
        }
        #endregion Private Methods
    }
}
