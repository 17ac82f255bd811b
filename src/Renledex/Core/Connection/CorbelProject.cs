using Renledex.Core.Entity;
using System;
using System.ComponentModel;
using StrutAndTie = Renledex.Analysis.Connection.CorbelAnalysis.StrutAndTie;

namespace Renledex.Core.Connection
{
    /// <summary>
    /// A corbel with its strut-and-tie analysis. A change inside the corbel runs a new analysis,
    /// then is raised as "Corbel.{name}".
    /// </summary>
    [Serializable]
    public class CorbelProject : StaticEntity
    {
        private Corbel corbel;
        private StrutAndTie analysis;

        public CorbelProject() : base()
        {
            Corbel = new Corbel();
            Analysis = new StrutAndTie();
        }

        public Corbel Corbel
        {
            get { return corbel; }
            set { SetField(ref corbel, value, corbel_PropertyChanged, "Corbel"); }
        }

        public StrutAndTie Analysis
        {
            get { return analysis; }
            set { SetField(ref analysis, value, "Analysis"); }
        }

        private void corbel_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            var analysis = new StrutAndTie();
            analysis.RunAnalysis(this);
            Analysis = analysis;
            NotifyPropertyChanged(String.Format("Corbel.{0}", e.PropertyName));
        }

        /// <summary>
        /// Closed stirrups spread evenly over the two thirds of d just below the tension bars
        /// (ACI 318 11.8.4), as depths from the top of the corbel. For example, Height 24, TopCover 2
        /// and a 1 in bar give d = 21.5, start 3 and, for three stirrups, spacing 14.333 / 3 = 4.778.
        /// </summary>
        public void LocationStirrups(out double start, out double spacing)
        {
            var bar = Corbel.TensileReinforcement.Diameter;
            var d = Corbel.Height - Corbel.TopCover - bar / 2;
            start = Corbel.TopCover + bar;
            spacing = (2.0 / 3.0) * d / Corbel.Stirrup.NumberOfBars;
        }
    }
}
