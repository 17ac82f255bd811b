/*
 * Combines the dead, live, wind and earthquake loads of a connection with factors from analysis
 * options into X, Y and Z demands, then gives them to two welds, two embedded stud plates and a
 * jumper plate. Assigning the connection or the options, or a property change passed to the
 * handlers given to SetField for them, calls RunAnalysis, which flips IsAnalysisRequired. Property
 * changes on the five part objects are re-raised under the part's own property name, so a listener
 * on this object hears about changes inside its parts.
 */
using Renledex.Core.Connection;
using System.ComponentModel;
using System.Linq;

namespace Renledex.Analysis.Connection.Analysis
{
    [System.Serializable]
    public class Connection_ACI : Core.Entity.StaticEntity
    {
        /// <summary>
        /// Only the change of this flag matters, not its value, because RunAnalysis inverts it on
        /// every call.
        /// </summary>
        private bool isAnalysisRequired;
        private Core.Connection.Connection con;
        private AnalysisOptions analysisOptions;
        /// <summary>
        /// Created in the constructor, so SetAllDemands can write to these parts without null
        /// checks unless a setter later stores null.
        /// </summary>
        private Weld_ACI leftWeld;
        private Weld_ACI rightWeld;
        private EmbeddedStudPlate_ACI leftEmbeddedStudPlate;
        private EmbeddedStudPlate_ACI rightEmbeddedStudPlate;
        private Plate_ACI jumperPlate;

        public Connection_ACI(Core.Connection.Connection con, AnalysisOptions ana)
        {
            // The parts are created before Con and AnalysisOptions are assigned, and each of those
            // setters can call RunAnalysis, so construction may flip the flag up to twice.
            this.RightEmbeddedStudPlate = new EmbeddedStudPlate_ACI();
            this.LeftEmbeddedStudPlate = new EmbeddedStudPlate_ACI();
            this.RightWeld = new Weld_ACI();
            this.LeftWeld = new Weld_ACI();
            this.JumperPlate = new Plate_ACI();
            this.Con = con;
            this.AnalysisOptions = ana;
        }

        public bool IsAnalysisRequired
        {
            get
            {
                return this.isAnalysisRequired;
            }

            set
            {
                SetField(ref this.isAnalysisRequired, value, "IsAnalysisRequired");
            }
        }

        public Core.Connection.Connection Con
        {
            get
            {
                return this.con;
            }

            set
            {
                // RunAnalysis runs only when SetField returns true; storing the same connection
                // again does not flip the flag.
                if (this.SetField(ref this.con, value, con_PropertyChanged, "Con"))
                {
                    this.RunAnalysis();
                }
            }
        }

        private void con_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes named in the exclusion list of AnalysisRequired are ignored, so weld results
            // published back through the connection do not start another analysis.
            if (this.AnalysisRequired(e.PropertyName))
            {
                this.RunAnalysis();
            }
        }

        /// <summary>
        /// Returns false only for the sixteen listed weld names and true for any other name,
        /// including null or an empty string.
        /// </summary>
        public bool AnalysisRequired(string property)
        {
            var properties = new[] { "LeftWeld.WidthBending", "LeftWeld.LengthBending", "LeftWeld.ControllingWidthMoment", "LeftWeld.ControllingLengthMoment", "LeftWeld.WidthCapacityRatio", "LeftWeld.LengthCapacityRatio", "LeftWeld.WeldHeight", "LeftWeld.WeldWidth", "RightWeld.WidthBending", "RightWeld.LengthBending", "RightWeld.ControllingWidthMoment", "RightWeld.ControllingLengthMoment", "RightWeld.WidthCapacityRatio", "RightWeld.LengthCapacityRatio", "RightWeld.WeldHeight", "RightWeld.WeldWidth" };
            return !properties.Contains(property);
        }

        public AnalysisOptions AnalysisOptions
        {
            get
            {
                return this.analysisOptions;
            }

            set
            {
                if (this.SetField(ref this.analysisOptions, value, analysisOptions_PropertyChanged, "AnalysisOptions"))
                {
                    this.RunAnalysis();
                }
            }
        }

        private void analysisOptions_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every option change counts, with no filter by property name, unlike the connection
            // handler.
            this.RunAnalysis();
        }

        public Weld_ACI LeftWeld
        {
            get
            {
                return this.leftWeld;
            }

            set
            {
                // The weld and plate setters do not call RunAnalysis; replacing a part only
                // rewires change forwarding through SetField.
                this.SetField(ref this.leftWeld, value, leftWeld_PropertyChanged, "LeftWeld");
            }
        }

        public Weld_ACI RightWeld
        {
            get
            {
                return this.rightWeld;
            }

            set
            {
                this.SetField(ref this.rightWeld, value, rightWeld_PropertyChanged, "RightWeld");
            }
        }

        public EmbeddedStudPlate_ACI LeftEmbeddedStudPlate
        {
            get
            {
                return this.leftEmbeddedStudPlate;
            }

            set
            {
                this.SetField(ref this.leftEmbeddedStudPlate, value, leftEmbeddedStudPlate_PropertyChanged, "LeftEmbeddedStudPlate");
            }
        }

        public EmbeddedStudPlate_ACI RightEmbeddedStudPlate
        {
            get
            {
                return this.rightEmbeddedStudPlate;
            }

            set
            {
                this.SetField(ref this.rightEmbeddedStudPlate, value, rightEmbeddedStudPlate_PropertyChanged, "RightEmbeddedStudPlate");
            }
        }

        public Plate_ACI JumperPlate
        {
            get
            {
                return this.jumperPlate;
            }

            set
            {
                this.SetField(ref this.jumperPlate, value, jumperPlate_PropertyChanged, "JumperPlate");
            }
        }

        public void RunAnalysis()
        {
            // Inverting instead of setting true gives the property a new value on every call, even
            // when an analysis is already pending.
            this.IsAnalysisRequired = !this.IsAnalysisRequired;
        }

        /// <summary>
        /// Needs Con, AnalysisOptions and Con.JumperPlate to be non-null. Each axis is a factored
        /// sum; for example, DLx = 10 with DeadLoadFactor 1.2, LLx = 5 with LiveLoadFactor 1.6, and
        /// no wind or earthquake load give x = 12 + 8 = 20.
        /// </summary>
        public void SetAllDemands()
        {
            double y, z;
            double x = (this.Con.DLx * this.AnalysisOptions.DeadLoadFactor) +
                (this.Con.LLx * this.AnalysisOptions.LiveLoadFactor) +
                (this.Con.WLx * this.AnalysisOptions.WindLoadFactor) +
                (this.Con.EQx * this.AnalysisOptions.EarthquakeLoadFactor);
            y = (this.Con.DLy * this.AnalysisOptions.DeadLoadFactor) +
                (this.Con.LLy * this.AnalysisOptions.LiveLoadFactor) +
                (this.Con.WLy * this.AnalysisOptions.WindLoadFactor) +
                (this.Con.EQy * this.AnalysisOptions.EarthquakeLoadFactor);
            z = (this.Con.DLz * this.AnalysisOptions.DeadLoadFactor) +
                (this.Con.LLz * this.AnalysisOptions.LiveLoadFactor) +
                (this.Con.WLz * this.AnalysisOptions.WindLoadFactor) +
                (this.Con.EQz * this.AnalysisOptions.EarthquakeLoadFactor);

            // On the right stud plate, z is tension, x is perpendicular shear and y is parallel
            // shear.
            this.RightEmbeddedStudPlate.TensionDemand = z;
            this.RightEmbeddedStudPlate.PerpendicularShearDemand = x;
            this.RightEmbeddedStudPlate.ParallelShearDemand = y;
            this.RightWeld.XDemand = x;
            this.RightWeld.YDemand = y;
            this.RightWeld.ZDemand = z;
            // The jumper plate takes x and y swapped onto its own axes: its YDemand gets x and its
            // XDemand gets y.
            this.JumperPlate.YDemand = x;
            this.JumperPlate.XDemand = y;
            this.JumperPlate.ZDemand = z;
            // Moments are the force times the jumper plate length; z = 20 with Length = 6 gives
            // MyDemand = 120, and y = 5 gives MzDemand = 30.
            this.JumperPlate.MyDemand = z * this.Con.JumperPlate.Length;
            this.JumperPlate.MzDemand = y * this.Con.JumperPlate.Length;
            // With no joint, the left plate mirrors the right plate with tension reversed. With a
            // joint, x becomes tension and z becomes perpendicular shear.
            if (this.con.JointOrientation == JointOrientations.NoJoint)
            {
                this.LeftEmbeddedStudPlate.TensionDemand = -z;
                this.LeftEmbeddedStudPlate.ParallelShearDemand = y;
                this.LeftEmbeddedStudPlate.PerpendicularShearDemand = x;
            }
            else
            {
                this.LeftEmbeddedStudPlate.TensionDemand = x;
                this.LeftEmbeddedStudPlate.ParallelShearDemand = y;
                this.LeftEmbeddedStudPlate.PerpendicularShearDemand = z;
            }

            // Both welds receive the same x, y and z; unlike the left stud plate, the left weld is
            // not changed by joint orientation.
            this.LeftWeld.XDemand = x;
            this.LeftWeld.YDemand = y;
            this.LeftWeld.ZDemand = z;
        }

        private void leftWeld_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Passes the parent property name, not the inner one, so listeners learn only that
            // something in the left weld changed.
            NotifyPropertyChanged("LeftWeld");
        }

        private void rightWeld_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("RightWeld");
        }

        private void leftEmbeddedStudPlate_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("LeftEmbeddedStudPlate");
        }

        private void rightEmbeddedStudPlate_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("RightEmbeddedStudPlate");
        }

        private void jumperPlate_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("JumperPlate");
        }
    }
}
