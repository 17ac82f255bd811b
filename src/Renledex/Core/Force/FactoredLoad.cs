/*
 * Wraps another force together with an array of load factors and forwards every component read and
 * write, moment calculation and integration to the wrapped force unchanged. The factors are only
 * stored; none of these members multiplies by them, so any factored result must come from code
 * that reads LoadFactors itself.
 */
using Renledex.Core.Geometry;
using Renledex.Core.LinAlg;
using System;

namespace Renledex.Core.Force {

    [Serializable]
    public class FactoredLoad<T> : AbstractForce where T : AbstractForce {
        /// <summary>
        /// Each override reads or writes through this instance, so component changes made via the
        /// wrapper land on the wrapped force object.
        /// </summary>
        public T Force;

        public double[] LoadFactors;

        /// <summary>
        /// Both arguments are stored as given, with no null check; a null force makes each
        /// forwarding member throw NullReferenceException.
        /// </summary>
        public FactoredLoad(T force, double[] loadFactors) {
            Force = force;
            LoadFactors = loadFactors;
        }

        #region Properties

        public override double xComponent {
            get {
                return Force.xComponent;
            }

            set {
                Force.xComponent = value;
            }
        }

        public override double yComponent {
            get {
                return Force.yComponent;
            }

            set {
                Force.yComponent = value;
            }
        }

        public override double zComponent {
            get {
                return Force.zComponent;
            }

            set {
                Force.zComponent = value;
            }
        }

        public override double[] Components {
            get {
                return Force.Components;
            }
        }

        #endregion Properties

        #region Methods

        public override void MomentAbout(ref Vector mom, Point pt) {
            Force.MomentAbout(ref mom, pt);
        }

        public override double[] MomentAbout(Point pt) {
            return Force.MomentAbout(pt);
        }

        public override double IntegrateX(Point x0, Point x) {
            return Force.IntegrateX(x0, x);
        }

        public override double IntegrateY(Point x0, Point x) {
            return Force.IntegrateY(x0, x);
        }

        public override double IntegrateZ(Point x0, Point x) {
            return Force.IntegrateZ(x0, x);
        }

        #endregion Methods
    }
}
