/*
 * Holds the currently open CompressionProject for a WPF window and exposes its state as bindable
 * properties that raise change notifications through SetField. Opening and saving update a
 * most-recently-used list that is loaded from file in the constructor. RunAnalysis clears three
 * static error lists, runs the analysis stages in order with progress updates, gathers the errors
 * into the member's output and then refreshes the main window. Progress updates pump the
 * dispatcher briefly so the interface can repaint while the analysis runs synchronously. Change
 * events raised by the project are passed on as "Project.<name>" notifications and also trigger a
 * redraw of the report images.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renledex.Core;
using Renledex.Core.Project;
using System.ComponentModel;
using Renledex.Interface.Compression;
using Renledex.Core.Entity;
using System.Windows.Threading;
using System.Windows.Input;
using System.Xml.Serialization;
using System.IO;
using System.Windows;
using Renledex.Core.Members;
using Renledex.Core.Geometry;
using System.Windows.Controls;
using System.Windows.Resources;
using Renledex.Core.Math;
using Renledex.Analysis.SAC2.Methods;
using Renledex.Core.Reinforcement;

namespace CallaDor
{
    public class CompressionProjectViewModel : StaticEntity
    {
        /// <summary>
        /// Read from file in the constructor, and given the project's Label after each successful
        /// open and each save.
        /// </summary>
        private MRUList mruList = new MRUList();

        public CompressionProjectViewModel()
        {
            // Only RunAnalysisCommand is built here; the other command properties are left for
            // callers to assign through their public setters.
            this.CommandSetup();
            this.mruList.ReadMRUListFromFile();
        }

        /// <summary>
        /// Set through UpdateProgressBar, which the analysis feeds in steps of 0, 20, 40, 60, 80
        /// and 100.
        /// </summary>
        private int _AnalysisProgress;
        public int AnalysisProgress
        {
            get { return this._AnalysisProgress; }
            set { SetField(ref this._AnalysisProgress, value, "AnalysisProgress"); }
        }
        private string _AnalysisStatus;
        public string AnalysisStatus
        {
            get { return this._AnalysisStatus; }
            set { SetField(ref this._AnalysisStatus, value, "AnalysisStatus"); }
        }
        private bool analysisUpToDate;
        public bool AnalysisUpToDate
        {
            get { return this.analysisUpToDate; }
            set { SetField(ref this.analysisUpToDate, value, "AnalysisUpToDate"); }
        }
        /// <summary>
        /// Has no backing field, so it is raised by hand whenever the project or its Label changes
        /// (the Project setter and SaveAs).
        /// </summary>
        public bool CanSave
        {
            get { return CanSaveProject(); }
        }
        public ICommand CloseCommand { get; set; }

        private bool designStatusValid;
        public bool DesignStatusValid
        {
            get { return this.designStatusValid; }
            set { SetField(ref this.designStatusValid, value, "DesignStatusValid"); }
        }

        private DesignSummaryViewModel _DesignViewModel; 
        public DesignSummaryViewModel DesignViewModel
        {
            get { return this._DesignViewModel; }
            set { SetField(ref this._DesignViewModel, value, "DesignViewModel"); }
        }
        public bool Initialized
        {
            get { return IsInitialized(); }
        }
        /// <summary>
        /// A reference to the main window
        /// </summary>
        public MainWindow MainWindow { get; internal set; }
        public ICommand NewCommand { get; set; }
        public ICommand OpenCommand { get; set; }
        private PerformanceSummaryViewModel _PerformanceViewModel;
        public PerformanceSummaryViewModel PerformanceViewModel
        {
            get { return this._PerformanceViewModel; }
            set { SetField(ref this._PerformanceViewModel, value, "PerformanceViewModel"); }
        }
        private string _ProgressString;
        public string ProgressString
        {
            get { return this._ProgressString; }
            set { SetField(ref this._ProgressString, value, "ProgressString"); }
        }
        private CompressionProject project;
        public CompressionProject Project
        {
            get { return this.project; }
            set
            {
                // When SetField reports that the project actually changed, the derived Initialized
                // and CanSave are raised as well, because nothing else announces them.
                if (this.SetField(ref this.project, value, project_PropertyChanged, "Project"))
                {
                    this.NotifyPropertyChanged("Initialized");
                    this.NotifyPropertyChanged("CanSave");
                }
            }
        }
        public ICommand RunAnalysisCommand { get; set; }
        public ICommand SaveAsCommand { get; set; }
        public ICommand SaveCommand { get; set; }

        /// <summary>
        /// Blocks the current thread of the current context until the specified operation completes and invokes pending actions
        /// </summary>
        /// <param name="action">A <see cref="System.Action"/> to execute while waiting for the specified operation to complete</param>
        public static void ExecuteWait(Action action)
        {
            // Runs the action on a thread-pool thread through the delegate's BeginInvoke. It then
            // pushes a nested dispatcher frame so the UI thread keeps handling rendering and input
            // until the completion callback sets Continue to false. EndInvoke collects the result
            // and passes on any exception the action threw.
            var waitFrame = new DispatcherFrame();
            var asyncResult = action.BeginInvoke(new AsyncCallback((IAsyncResult dummy) => { waitFrame.Continue = false; }), null);
            Dispatcher.PushFrame(waitFrame);
            action.EndInvoke(asyncResult);
        }

        /// <summary>
        /// A blocking delay
        /// </summary>
        /// <param name="interval">The number of milliseconds to delay</param>
        public static void Wait(int interval)
        {
            // slightly modified for anonymous method
            ExecuteWait(() => System.Threading.Thread.Sleep(interval));
        }

        /// <summary>
        /// A project can be closed exactly when one is loaded.
        /// </summary>
        public bool CanClose()
        {
            return IsInitialized();
        }

        public bool CanSaveProject()
        {
            // With no project there is nothing to save. For example, a Label of an existing
            // "C:\w.eer" file still returns false.
            if (this.Project == null)
            {
                return false;
            }

            // Saving in place needs a label that names an existing file. A new project has no such
            // file, and a project read from an error report (.eer) must not be written over the
            // report, so both must go through SaveAs first.
            return File.Exists(this.Project.Label) && !this.Project.Label.EndsWith(".eer");
        }

        /// <summary>
        /// Goes through the Project setter, so Initialized and CanSave are raised and both become
        /// false.
        /// </summary>
        public void CloseProject()
        {
            this.Project = null;
        }
        
        /// <summary>
        /// Check to see if the project has been initialized yet.
        /// </summary>
        /// <returns>True if initialized.</returns>
        public bool IsInitialized()
        {
            return this.Project != null;
        }

        public void NewProject()
        {
            CompressionProject newProject = DefaultProject();
            this.Project = newProject;
        }

        public bool OpenProject(string fileName)
        {
            bool Success;
            FileStream FS = null;
            try
            {
                // Files ending in ".esc" are turned down quietly: no message is shown and the
                // current project is kept.
                if (fileName.EndsWith(".esc"))
                {
                    Success = false;
                }
                else
                {
                    // A null result also leaves the current project in place and returns false.
                    // Only an exception produces a message box.
                    CompressionProject newProject = CompressionProject.OpenFile(fileName);
                    if (newProject != null)
                    {
                        this.Project = newProject;
                        // The MRU list records the project's Label rather than the fileName
                        // argument.
                        this.mruList.AddFileToMRUList(this.Project.Label);
                        Success = true;
                    }
                    else
                    {
                        Success = false;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to deserialize. Reason: " + ex.Message);
                if (FS != null)
                    FS.Close();
                Success = false;
            }
            return Success;
        }

        /// <summary>
        /// Shared by all instances. ResetErrors replaces it at the start of each run, and
        /// RunAnalysisRoutine adds a message whenever a stage fails.
        /// </summary>
        public static List<string> Errors = new List<string>();
        /// <summary>
        /// Wrapper for RunAnalysisRoutine, calls RunAnalysisRoutine, CheckForErrors, and updates the MainWindow Plots and Drawings.
        /// </summary>
        public void RunAnalysis()
        {
            // Resetting first keeps messages from an earlier run out of this run's report.
            // CheckErrors must come after the routine so it can read what the stages added.
            this.ResetErrors();

            this.RunAnalysisRoutine();
            this.CheckErrors();

            // Update our main window images, etc
            if (this.MainWindow != null)
            {
                // Runs even when the routine stopped early, so the window also refreshes after a
                // failed analysis.
                this.MainWindow.UpdateAnalysisResults();
            }
        }

        /// <summary>
        /// Saves the project
        /// </summary>
        public void Save()
        {
            // Writes to whatever path Label holds and does not consult CanSave, so callers decide
            // whether saving in place is allowed.
            this.Project.SaveFile(this.Project.Label);
            this.mruList.AddFileToMRUList(this.Project.Label);
        }

        /// <summary>
        /// Saves the project with a new filename
        /// </summary>
        public void SaveAs(string filename)
        {
            // Label must be set before Save, because Save writes to Label. Once the file exists at
            // a path not ending in ".eer", CanSave turns true.
            this.Project.Label = filename;
            this.Save();
            this.NotifyPropertyChanged("CanSave");
        }

        /// <summary>
        /// Updates the progress bar. Progress should be from 0 to 100. Wait only works when you first enter the program, otherwise it's really slow.
        /// </summary>
        /// <param name="analysisProgress"></param>
        /// <param name="progressString"></param>
        public void UpdateProgressBar(int analysisProgress, string progressString)
        {
           // Wait(5) pumps the dispatcher for about 5 ms, so the bound progress bar can repaint
           // before the analysis continues on the UI thread.
           this.AnalysisProgress = analysisProgress;
           this.ProgressString = progressString;
           Wait(5);
        }

        /// <summary>
        /// Returns at most one message, because the ranges are exclusive. A ratio of 120 with no
        /// second-order effect gives only the P-Delta message. A ratio of 50 with None gives the
        /// secondary-effects message, 50 with PDelta gives nothing, and 10 always gives nothing.
        /// </summary>
        private List<string> Check_klrRatio()
        {
            List<string> errors = new List<string>();
            double klr_ratio = this.Project.KLR_Ratio();
            if (klr_ratio >= 100)
            {
                if (this.Project.Member.Compliance.SecondOrderEffect != SecondOrderEffects.PDelta)
                {
                    errors.Add("kl/r exceeds 100. P-Delta analysis is required.");
                }
            }
            else if (klr_ratio >= 22)
            {
                if (this.Project.Member.Compliance.SecondOrderEffect == SecondOrderEffects.None)
                {
                    errors.Add("kl/r exceeds 22. Secondary effects should be enabled.");
                }
            }
            return errors;
        }

        /// <summary>
        /// Checks for errors in analysis results. Shows a message if any are found.
        /// </summary>
        private void CheckErrors()
        {
            // Merges the view model's, Biaxial's and CompressionProject's static error lists and
            // then adds the kl/r check. The kl/r check runs even after a stage has failed.
            List<string> errors = new List<string>();

            if (Errors.Count > 0)
            {
                errors.AddRange(Errors);
            }

            if(Renledex.Analysis.SAC2.Methods.Biaxial.Errors.Count > 0)
            {
                errors.AddRange(Renledex.Analysis.SAC2.Methods.Biaxial.Errors);
            }

            if (CompressionProject.Errors.Count > 0)
            {
                errors.AddRange(CompressionProject.Errors);
            }

            errors.AddRange(this.Check_klrRatio());

            // Assigned even when the list is empty, which replaces the errors left from the
            // previous run.
            this.Project.Member.Output.Errors = errors;

            if (errors.Count > 0)
            {
                // A single summary message is shown, whatever the number of errors.
                System.Windows.MessageBox.Show("Errors were encountered in the analysis.\r\nPlease check Analysis Results for more information.");
            }
        }

        /// <summary>
        /// Setup relay commands
        /// </summary>
        private void CommandSetup()
        {
            // RunAnalysis can execute only while IsInitialized is true, that is, while a project
            // is loaded.
            this.RunAnalysisCommand = new RelayCommand(this.RunAnalysis, this.IsInitialized, "No project exists to run analysis upon");     
        }

        /// <summary>
        /// Create a new compression wall default project.
        /// </summary>
        /// <returns></returns>
        private CompressionProject DefaultProject()
        {
            // A freshly constructed project with its default values and no file behind it yet.
            CompressionProject retVal = new CompressionProject();
            return retVal;
        }

        /// <summary>
        /// A debugging method to dump the results of SAC analysis.
        /// </summary>
        /// <param name="file_name"></param>
        /// <param name="results"></param>
        private void dump_to_file(string file_name, AnalysisResult results)
        {
            string output;
            // Writes one CSV row per result. It skips any location that is not within 1e-7 of its
            // two-decimal rounding: 1.25 is written and 1.253 is skipped. Each row ends with a
            // trailing " ,".
            StreamWriter file = new StreamWriter(@"X:\Renledex\CallaDor\QC\V1.00\Mathcad Files\out\"+file_name+".txt");
            file.WriteLine("loc,Fx,Fy,Fz,Mx,My,Mz,Dx,Dy,Dz");
            foreach (DesignParameters results_i in results)
            {
                if (Math.Abs(Math.Round(results_i.Location, 2) - results_i.Location) > 1e-7)
                {
                    continue;
                }
                output = "";
                output += results_i.Location.ToString() + " ,";
                output += results_i.Forces.Fx.ToString() + " ,";
                output += results_i.Forces.Fy.ToString() + " ,";
                output += results_i.Forces.Fz.ToString() + " ,";
                output += results_i.Forces.Mx.ToString() + " ,";
                output += results_i.Forces.My.ToString() + " ,";
                output += results_i.Forces.Mz.ToString() + " ,";
                output += results_i.Forces.Dx.ToString() + " ,";
                output += results_i.Forces.Dy.ToString() + " ,";
                output += results_i.Forces.Dz.ToString() + " ,";
                file.WriteLine(output);
            }
            file.Close();
        }

        /// <summary>
        /// Update the display when the project is update
        /// </summary>
        private void project_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A project change to "Height" is passed on as "Project.Height", so bindings on
            // Project.* paths refresh.
            string build = string.Format("Project.{0}", e.PropertyName);
            this.NotifyPropertyChanged(build);

            if (this.MainWindow != null)
            {
                // Runs on every project property change that gets through to this handler.
                this.MainWindow.RedrawReportImages();
            }
        }

        /// <summary>
        /// Initializes the Errors List
        /// </summary>
        private void ResetErrors()
        {
            // Each list is replaced with a new instance rather than cleared, so any code still
            // holding a reference to an old list keeps its contents.
            CompressionProjectViewModel.Errors = new List<string>();
            Renledex.Analysis.SAC2.Methods.Biaxial.Errors = new List<string>();
            Renledex.Core.Project.CompressionProject.Errors = new List<string>();
        }

        /// <summary>
        /// To run analysis without the rest of the overhead; used for command pattern.
        /// </summary>
        private void RunAnalysisRoutine()
        {
            bool runMainAnalysis = false, runInPlaceAnalysis = false, runStrippingAndHandlingAnalysis = false;

            Mouse.SetCursor(Cursors.Wait);

            // Marked out of date first. Only the final lines mark it up to date, so every early
            // return leaves the status at "Out Of Date:".
            this.AnalysisUpToDate = false;
            this.AnalysisStatus = "Out Of Date:";
            this.UpdateProgressBar(0, "Analysis Started");
            Renledex.Analysis.SAC2.Methods.Biaxial.DisplayError = true;

            // Pauses the project's change notifications while the model is rebuilt. Each return
            // path below calls UnpauseAndClearPropertyChanged so they are switched back on.
            this.project.PausePropertyChanged = true;
            // Stays false unless the performance summary is built and reports a valid design.
            this.DesignStatusValid = false;

            // Reinforcement is created before it is checked. VerifyReinforcement only warns and
            // never stops the run.
            this.project.Member.CreateReinforcement();
            this.VerifyReinforcement();

            //Execute analysis
            this.Project.BuildModel(out runMainAnalysis);
            // SAC2
            if (!runMainAnalysis)
            {
                // On failure the progress shows 100 with a failure text. The error goes into the
                // static list for CheckErrors, and the summary view models from the previous run
                // are kept.
                this.UpdateProgressBar(100, "Analysis Failed.");
                Errors.Add("The model is not valid. Please verify concrete extents form a continuous member.");
                this.project.UnpauseAndClearPropertyChanged();
                return;
            }

            // Losses are calculated only after the model has built successfully, and before the
            // in-place analysis.
            this.Project.CalculateLosses();

            this.UpdateProgressBar(20, "Running In Place Analysis...");
            Mouse.SetCursor(Cursors.Wait);
            // Each stage reports success through an out flag rather than an exception.
            this.Project.RunInPlaceAnalysis(out runInPlaceAnalysis);
            if(! runInPlaceAnalysis)
            {
                this.UpdateProgressBar(100, "Analysis Failed.");
                Errors.Add("Structure is unstable. Please check extents, restraints, and material properties.");
                this.project.UnpauseAndClearPropertyChanged();
                return;
            }
            

            this.UpdateProgressBar(40, "Running Stripping and Handling Analysis...");
            Mouse.SetCursor(Cursors.Wait);
            this.Project.RunSHAnalaysis(out runStrippingAndHandlingAnalysis);
            if(! runStrippingAndHandlingAnalysis)
            {
                this.UpdateProgressBar(100, "Analysis Failed.");
                Errors.Add("Structure is unstable. Please check extents, restraints, and material properties.");
                this.project.UnpauseAndClearPropertyChanged();
                return;
            }

            this.UpdateProgressBar(60, "Updating Output Data...");
            Mouse.SetCursor(Cursors.Wait);
            // Output data is refreshed only after the in-place and stripping-and-handling analyses
            // have both succeeded.
            this.Project.Member.UpdateOutputData(this.project);

            project.UnpauseAndClearPropertyChanged();
            // An empty property name tells WPF bindings that every property of the project may
            // have changed, after the changes held back while paused.
            this.project.NotifyPropertyChanged("");

            this.UpdateProgressBar(80, "Summary Views...");
            Mouse.SetCursor(Cursors.Wait);
            PerformanceSummaryViewModel performanceSummary = new PerformanceSummaryViewModel();
            // DesignStatusValid takes the value returned by SetProject.
            this.DesignStatusValid = performanceSummary.SetProject(this.project);
            this.PerformanceViewModel = performanceSummary;

            // Build the design summary object
            DesignSummaryViewModel designSummary = new DesignSummaryViewModel();
            designSummary.SetProject(this.project);
            this.DesignViewModel = designSummary;

            this.UpdateProgressBar(100, "Analysis Complete.");
            this.AnalysisUpToDate = true;
            this.AnalysisStatus = "Up To Date:";
        }

        /// <summary>
        /// Ensures that all reinforcement is defined within the section bounds.
        /// </summary>
        private void VerifyReinforcement()
        {
            // Works on a deep clone, so the removals and resets below never touch the project's
            // own member.
            CompressionMember tempMember = this.Project.Member.DeepClone();

            for (int i = 0; i < tempMember.Holes.Count; i++)
            {
                // A hole is kept only when its YLoc is 0 and its Height is at least 12 times the
                // member Height; every other hole is removed. For a member Height of 10, a hole at
                // YLoc 0 is kept when its Height is 120 or more. The i-- keeps the index on the
                // item that moved into the removed slot.
                if (tempMember.Holes[i].YLoc != 0 || !(tempMember.Holes[i].Height >= 12 * tempMember.Height))
                {
                    tempMember.Holes.RemoveAt(i);
                    i--;
                }
            }

            // Reveals are filtered by the same rule as holes.
            for (int i = 0; i < tempMember.Reveals.Count; i++)
            {
                if (tempMember.Reveals[i].YLoc != 0 || !(tempMember.Reveals[i].Height >= 12 * tempMember.Height))
                {
                    tempMember.Reveals.RemoveAt(i);
                    i--;
                }
            }

            // Restraints and end blocks are cleared from the clone before the in-place structural
            // member is generated from it.
            tempMember.Restraints.Clear();

            tempMember.TopEndBlock = 0;
            tempMember.BottomEndBlock = 0;

            StructuralMember structuralMember = tempMember.GenerateStructuralMember(CompressionMember.MemberState.Inplace);
            // Bars are tested against the polygon at the i-end of the first section only.
            Renledex.Core.Geometry.MultiPolygon polygon = structuralMember.Sections[0].iEnd.GetPolygon();

            foreach (LocatedReinforcement<BaseMildReinforcement> mildRebarItem in structuralMember.MildReinforcement)
            {
                // Only mild items of type Rebar are tested; all other mild reinforcement types are
                // skipped.
                if (mildRebarItem.Reinforcement.ReinfType != Renledex.Core.Reinforcement.Types.Rebar)
                {
                    continue;
                }

                // The first centroid's Z and Y are used as the in-plane point for the containment
                // test.
                Point2D reby_point = new Point2D(mildRebarItem.Centroids[0].Z, mildRebarItem.Centroids[0].Y);
                if (!polygon.ContainsPoint(reby_point))
                {
                    MessageBox.Show("All reinforcement is not within the section.", "Warning");
                    // Returning here means a run that finds a misplaced rebar never checks the
                    // strand.
                    return;
                }
            }

            foreach (LocatedReinforcement<BasePrestressedReinforcement> prestressedRebarItem in structuralMember.PrestressedReinforcement)
            {
                Point2D prbr_point = new Point2D(prestressedRebarItem.Centroids[0].Z, prestressedRebarItem.Centroids[0].Y);
                if (!polygon.ContainsPoint(prbr_point))
                {
                    MessageBox.Show("All strand is not within the section.", "Warning");
                    // Stops at the first strand found outside, so at most one strand warning is
                    // shown.
                    break;
                }
            }
        }

    }
}
