/*
 * Print-selection dialog with seven section flags, all true by default, and a Print result that
 * stays false until the Print button is pressed. Print_Click and Cancel_Click set that result and
 * close the window. After that, the caller can read Print and call GetPrintOptions for the section
 * choices. The properties only store and return their fields and raise no change notification.
 */
namespace CallaDor
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    public partial class winPrintSelection : Window
    {
        private bool _AnalysisResults = true;
        private bool _ConcreteExtents = true;
        private bool _DesignCriteria = true;
        private bool _PerformanceSummary = true;
        /// <summary>
        /// Left false by default, so closing the window any way other than the Print button reports
        /// that nothing is to be printed.
        /// </summary>
        private bool _Print;
        private bool _Reinforcement = true;
        private bool _StructuralModel = true;
        private bool _SummarySketch = true;

        public winPrintSelection()
        {
            this.InitializeComponent();
        }

        public bool AnalysisResults
        {
            get
            {
                return this._AnalysisResults;
            }
            set
            {
                this._AnalysisResults = value;
            }
        }

        public bool ConcreteExtents
        {
            get
            {
                return this._ConcreteExtents;
            }
            set
            {
                this._ConcreteExtents = value;
            }
        }

        public bool DesignCriteria
        {
            get
            {
                return this._DesignCriteria;
            }
            set
            {
                this._DesignCriteria = value;
            }
        }
        public bool PerformanceSummary
        {
            get
            {
                return this._PerformanceSummary;
            }
            set
            {
                this._PerformanceSummary = value;
            }
        }

        public bool Print
        {
            get
            {
                return this._Print;
            }
            set
            {
                this._Print = value;
            }
        }
        public bool Reinforcement
        {
            get
            {
                return this._Reinforcement;
            }
            set
            {
                this._Reinforcement = value;
            }
        }

        public bool StructuralModel
        {
            get
            {
                return this._StructuralModel;
            }
            set
            {
                this._StructuralModel = value;
            }
        }

        public bool SummarySketch
        {
            get
            {
                return this._SummarySketch;
            }
            set
            {
                this._SummarySketch = value;
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Set explicitly so that a Print value set earlier through the property is cleared on
            // cancel.
            this.Print = false;
            this.Close();
        }

        /// <summary>
        /// Builds a fresh dictionary on each call with seven entries keyed by fixed labels, so
        /// callers must use the exact spellings, spaces included. With the defaults, every entry is
        /// true. If Reinforcement was set to false, the Reinforcement entry maps to false and the
        /// other six stay true.
        /// </summary>
        internal Dictionary<string, bool> GetPrintOptions()
        {
            Dictionary<string, bool> dictionary = new Dictionary<string, bool>();
            dictionary.Add("Design Criteria", this.DesignCriteria);
            dictionary.Add("Concrete Extents", this.ConcreteExtents);
            dictionary.Add("Reinforcement", this.Reinforcement);
            dictionary.Add("Structural Model", this.StructuralModel);
            dictionary.Add("Performance Summary", this.PerformanceSummary);
            dictionary.Add("Summary Sketch", this.SummarySketch);
            dictionary.Add("Analysis Results", this.AnalysisResults);
            return dictionary;
        }

        private void Print_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before closing so that the caller, once the window has closed, can
            // see that printing was chosen.
            this.Print = true;
            this.Close();
        }
    }
}
