using Renledex.Analysis.StrutAndTie;
using Renledex.Core.BoundaryConditions;
using Renledex.Core.Force;
using Renledex.Core.Geometry;
using Renledex.Core.LinAlg;
using Renledex.Core.Members;
using Renledex.Core.Section;
using Renledex.Core.StrippingHandling;
using Renledex.Core.Structure;
using static Renledex.Core.Structure.StructuralSystem;
using Renledex.Core.Voids;
using Renledex.Utilities;
using Renledex.Utilities.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Renledex.Analysis.SAC2.Results;
using Renledex.Analysis.SAC2.Preprocessing;
using Renledex.Core;
using Renledex.Core.Interfaces;
using Renledex.Core.Material;
using System.Windows.Controls;
using Renledex.Utilities.RangeValidation;
using System.Windows;
using System.Windows.Input;
using Renledex.Core.Connection;
using Renledex.Interface;
using Renledex.Core.Reinforcement;
using System.Collections.ObjectModel;

namespace Renledex.Core.Project
{
    using Math = System.Math;
    /// <summary>
    /// This Class is used for when a Precast Wall Panel unit is not defined and will define a panel.
    /// </summary>
    [Serializable]
    public class CompressionProject : Renledex.Core.Project.Project, IRenledexRead<CompressionProject>, IRenledexWrite
    {
        [NonSerialized]
        public StructuralMember ErectionMember;

        [NonSerialized]
        public StructuralMember StrippingMember;

        [NonSerialized]
        public StructuralMember TransportationMember;

        public string CompanyLogoPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"Renledex Software\CallaDor\DefaultCompanyLogo.jpg");

        public ICommand AddCombinationCommand { get; set; }

        public ICommand AddPrestressMaterialCommand { get; set; }

        public ICommand AddSteelMaterialCommand { get; set; }

        public ICommand EditPrestressMaterialCommand { get; set; }

        public ICommand EditSteelMaterialCommand { get; set; }

        public CompressionMember Member
        {
            get { return compressionMember; }
            set
            {
                SetField(ref compressionMember, value, new Action<object, PropertyChangedEventArgs>(compressionmember_PropertyChanged));
                TrackMaterialSelection();
            }
        }

        /// <summary>
        /// A member's materials report their selection to this project, as those added here do, so
        /// the ones a member comes with can be removed and edited too.
        /// </summary>
        private void TrackMaterialSelection()
        {
            foreach (Steel steel in compressionMember.MildMaterialsProps)
            {
                steel.PropertyChanged -= this.MildMat_PropertyChanged;
                steel.PropertyChanged += this.MildMat_PropertyChanged;
            }
            foreach (Prestress prestress in compressionMember.PrestressMaterialsProps)
            {
                prestress.PropertyChanged -= this.PrestressMat_PropertyChanged;
                prestress.PropertyChanged += this.PrestressMat_PropertyChanged;
            }
        }

        public Dictionary<int, bool> NavigationVisibilityState { get; set; }

        public ICommand RemoveCombinationCommand { get; set; }

        public ICommand RemovePrestressMaterialCommand { get; set; }

        public ICommand RemoveSteelMaterialCommand { get; set; }

        private LoadCombination SelectedLoadCombination { get; set; }

        private List<Steel> SelectedMildMaterials { get; set; }

        private List<Prestress> SelectedPrestressMaterials { get; set; }

        [NonSerialized]
        private bool _DocumentOutlineOutdated;

        private Renledex.Core.Members.CompressionMember compressionMember;

        public static List<string> Errors = new List<string>();

        /// <summary>
        /// Apply the specified navigation visibilty during struct creation
        /// </summary>
        /// <param name="treeitems"></param>
        /// <param name="navigationVisibilityState"></param>
        public static void ApplyNavigationNodes(List<TreeViewItem> treeitems, Dictionary<int, bool> navigationVisibilityState)
        {
            TreeViewItem navigateTreeItem = null;
            var allTreeItems = new List<TreeViewItem>();

            foreach (TreeViewItem treeItem in treeitems)
            {
                allTreeItems.Add(treeItem);
                foreach (var item in InterfaceHelpers.GetLogicalChildren(treeItem, true))
                {
                    allTreeItems.Add(item as TreeViewItem);
                }
            }

            foreach (var k in navigationVisibilityState)
            {
                if (allTreeItems.Count <= k.Key)
                {
                    continue;
                }

                navigateTreeItem = allTreeItems[k.Key];

                if (k.Value)
                {
                    (navigateTreeItem.DataContext as NavigationNode).Element.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    (navigateTreeItem.DataContext as NavigationNode).Element.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Constructor for the CompressionProject
        /// </summary>
        public CompressionProject()
        {
            this.Label = "New File";
            Settings.stringFormat = "0.0##";
            Settings.PressureLarge = Pressure.KSI;
            Settings.PressureSmall = Pressure.PSI;
            this.Member = new CompressionMember();
            this.SelectedMildMaterials = new List<Steel>();
            this.SelectedPrestressMaterials = new List<Prestress>();
            this.AddPrestressMaterialCommand = new RelayCommand(() => AddPrestressMaterial());
            this.AddSteelMaterialCommand = new RelayCommand(() => AddSteelMaterial());
            this.RemovePrestressMaterialCommand = new RelayCommand(() => RemovePrestressMaterial(), CanRemovePrestressMaterial, "Please select Prestress Material(s) to remove");
            this.RemoveSteelMaterialCommand = new RelayCommand(() => RemoveSteelMaterial(), CanRemoveSteelMaterial, "Please select Steel Material(s) to remove");
            this.EditPrestressMaterialCommand = new RelayCommand(() => this.EditPrestressMaterial(), CanRemovePrestressMaterial, "Please select Prestress Material(s) to edit");
            this.EditSteelMaterialCommand = new RelayCommand(() => this.EditSteelMaterial(), CanRemoveSteelMaterial, "Please select Steel Material(s) to edit");
            this.NavigationVisibilityState = new Dictionary<int, bool>();
        }

        /// <summary>
        /// Opens a compression project file
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public static CompressionProject OpenFile(string FileName)
        {
            CompressionProject project = null;

            if (File.Exists(FileName))
            {
                string contents;
                FileStream o_FileStream = new FileStream(FileName, FileMode.Open, FileAccess.Read);
                using (StreamReader streamReader = new StreamReader(o_FileStream))
                {
                    contents = streamReader.ReadToEnd();
                }
                o_FileStream.Close();

                // The Renledex binary format names the project type within its first 20 characters;
                // a file without the name at all goes to the BinaryFormatter path, which refuses it.
                int typeAt = contents.IndexOf("(Renledex.Core.Project.CompressionProject");
                if (typeAt >= 0 && typeAt < 20)
                {
                    o_FileStream = new FileStream(FileName, FileMode.Open, FileAccess.Read);
                    BinaryReader reader = new BinaryReader(o_FileStream);
                    Dictionary<int, object> references = new Dictionary<int, object>();
                    project = Read(ref reader, ref references, true);
                    o_FileStream.Close();
                }
                else
                {
                    o_FileStream = new FileStream(FileName, FileMode.Open, FileAccess.Read);
                    try
                    {
                        BinaryFormatter oBF = new BinaryFormatter();
                        oBF.Binder = new ProjectFileBinder();
                        if (FileName.EndsWith(".eer"))
                        {
                            ErrorReport report = (ErrorReport)oBF.Deserialize(o_FileStream);
                            CompressionProject reportProject = report.projectFile as CompressionProject;
                            if (reportProject != null)
                            {
                                reportProject.EstablishNotifyParents();
                            }
                            project = report.projectFile as CompressionProject;
                        }
                        else
                        {
                            project = (CompressionProject)oBF.Deserialize(o_FileStream);
                            project.EstablishNotifyParents();
                        }
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Failed to open file: " + FileName);
                    }
                    finally
                    {
                        o_FileStream.Close();
                    }
                }
            }

            if (project != null)
            {
                project.Label = FileName;
                project.TrackMaterialSelection();
            }

            return project;
        }

        /// <summary>
        /// Adds a new prestress material
        /// </summary>
        public void AddPrestressMaterial()
        {
            Prestress prestressMaterial = new Prestress();
            prestressMaterial.PropertyChanged += this.PrestressMat_PropertyChanged;
            Member.PrestressMaterialsProps.Add(prestressMaterial);
        }

        /// <summary>
        /// Adds a new steel material
        /// </summary>
        public void AddSteelMaterial()
        {
            Steel mildMaterial = new Steel();
            mildMaterial.PropertyChanged += this.MildMat_PropertyChanged;
            Member.MildMaterialsProps.Add(mildMaterial);
        }

        /// <summary>
        ///Append design parameter into string header
        /// </summary>
        /// <param name="output"></param>
        /// <param name="param"></param>
        public void AppendDesignParameter(ref string output, DesignParameters param)
        {
            List<string> lstStrings = new List<string>();

            lstStrings.Add(param.Location.ToString());
            lstStrings.Add(AppendSection(param.Section));

            lstStrings.Add(param.fse.ToString());
            lstStrings.Add(param.PrestressLosses.ToString());

            lstStrings.Add(AppendInternalForces(param.Forces));
            lstStrings.Add(param.AxialStrength.ToString());

            lstStrings.Add(param.Ap.ToString());
            lstStrings.Add(param.AsCompression.ToString());
            lstStrings.Add(param.AsTension.ToString());

            lstStrings.Add(param.Beta1.ToString());
            lstStrings.Add(param.dp.ToString());
            lstStrings.Add(param.dsCompression.ToString());
            lstStrings.Add(param.dsTension.ToString());

            lstStrings.Add(param.NaAngle.ToString());
            lstStrings.Add(param.NaDepth.ToString());

            lstStrings.Add(AppendPoint2D(param.compressionFiber));
            lstStrings.Add(AppendPoint2D(param.tensionFiber));

            lstStrings.Add(param.FlexureCapacityNominalPositive.ToString());
            lstStrings.Add(param.FlexureCapacityUltimatePositive.Value.ToString());
            lstStrings.Add(param.FlexureResistanceFactorPositive.ToString());

            lstStrings.Add(param.FlexureCapacityNominalNegative.ToString());
            lstStrings.Add(param.FlexureCapacityUltimateNegative.Value.ToString());
            lstStrings.Add(param.FlexureResistanceFactorNegative.ToString());

            lstStrings.Add(param.TensionLimit.ToString());
            lstStrings.Add(param.CompressionLimit.ToString());
            lstStrings.Add(param.TopStress.ToString());
            lstStrings.Add(param.BotStress.ToString());

            lstStrings.Add(param.ShearArea.ToString());
            lstStrings.Add(param.ShearCapacityNominal.Value.ToString());
            lstStrings.Add(param.ShearCapacityUltimate.Value.ToString());
            lstStrings.Add(param.ShearResistanceFactor.ToString());

            if (param.PMDiagram != null)
            {
                lstStrings.Add(param.PMDiagram.Count.ToString());
                foreach (var point in param.PMDiagram)
                {
                    lstStrings.Add(AppendPoint3D(point));
                }
            }

            //Master string for all data
            String tmpStr = String.Empty;
            foreach (String s in lstStrings)
            {
                tmpStr = tmpStr + s.ToString() + "\t";
            }
            output = output + string.Format("{0}\r\n", tmpStr);
        }

        /// <summary>
        /// Append load case results
        /// </summary>
        /// <param name="output"></param>
        /// <param name="header"></param>
        /// <param name="result"></param>
        public void AppendLoadCaseResult(ref string output, string header, AnalysisResult result)
        {
            output = output + string.Format("{0}\r\n", header);
            
            foreach (DesignParameters param in result)
            {
                List<string> lstStrings = new List<string>();

                lstStrings.Add(param.Location.ToString());
                lstStrings.Add(AppendInternalForces(param.Forces));

                //Master string for all data
                String tmpStr = String.Empty;
                foreach (String s in lstStrings)
                {
                    tmpStr = tmpStr + s.ToString() + "\t";
                }
                output = output + string.Format("{0}\r\n", tmpStr);
            }
        }

        /// <summary>
        /// Append Result header for text output to the given output
        /// </summary>
        /// <param name="output"></param>
        /// <param name="memResults"></param>
        public void AppendResult(ref string output, string header, AnalysisResult result)
        {
            //Initialize and append header
            output = output + string.Format("{0}\r\n", header);

            if (result != null)
            {
                foreach (DesignParameters param in result)
                {
                    AppendDesignParameter(ref output, param);
                }
            }
        }

        /// <summary>
        /// Create the structural system and the surrounding elements
        /// </summary>
        /// <param name="validModel"></param>
        public void BuildModel(out bool validModel)
        {
                this.Member.CreateStructuralSystem(out validModel);
            
            if (Member.StructuralMember.Sections.Count == 0 || !validModel)
            {
                return;
            }
            
            this.Member.RunPanelStackAnalysis();
        }

        /// <summary>
        /// Calculates the prestress losses once the stripping analysis is complete
        /// </summary>
        public void CalculateLosses()
        {
            // Only calculate losses if there is prestress materials
            if (this.Member.StrandReinforcement.Count == 0)
            {
                return;
            }

            // Strip model & analyze for initial
            this.CalculateInitialLosses();

            // Assembled model & analyze for final
            this.CalculateFinalLosses();
        }

        /// <summary>
        /// Checks if you can remove the prestress material
        /// </summary>
        /// <returns></returns>
        public bool CanRemovePrestressMaterial()
        {
            return this.SelectedPrestressMaterials.Count() > 0;
        }

        /// <summary>
        ///  Determines when you can remove a steel material based off
        ///  the selected material
        /// </summary>
        /// <returns></returns>
        public bool CanRemoveSteelMaterial()
        {
            return this.SelectedMildMaterials.Count() > 0;
        }

        /// <summary>
        ///  Checks if the results pass SH compliance
        /// </summary> 
        /// <param name="results"></param>
        /// <param name="mem"></param>
        public void CheckComplianceSH(AnalysisResult results, StructuralMember mem)
        {
            mem.SetPercentComposite(InsulatedWallSection.CompositeStates.Ultimate);

            mem.Compliance.CheckCompliance(CompressionMember.MemberState.ShippingHandling, mem, ref results);

            mem.SetPercentComposite(InsulatedWallSection.CompositeStates.Service);

            mem.CalculateStresses(ref results);
        }

        /// <summary>
        /// Edit the configurations for the prestress material
        /// </summary>
        public void EditPrestressMaterial()
        {
            var window = new CallaDor.winPrestressMatEdit(this.SelectedPrestressMaterials);
            double fpu, ep;
            // The entries go to every selected material; OK with a value that is not a number
            // changes nothing.
            if (window.ShowDialog() == true && double.TryParse(window.txtFpu.Text, out fpu) && double.TryParse(window.txtEp.Text, out ep))
            {
                foreach (Prestress prestressMaterial in this.SelectedPrestressMaterials)
                {
                    prestressMaterial.Ultimate = fpu;
                    prestressMaterial.ElasticModulus = ep;
                    if (window.cmbType.EditValue is StrandTypes)
                        prestressMaterial.StrandType = (StrandTypes)window.cmbType.EditValue;
                }
            }
        }

        /// <summary>
        /// Edit the configurations for the steel material
        /// </summary>
        public void EditSteelMaterial()
        {
            var window = new CallaDor.winMildSteelMatEdit(this.SelectedMildMaterials);
            double fy, es;
            // The entries go to every selected material; OK with a value that is not a number
            // changes nothing.
            if (window.ShowDialog() == true && double.TryParse(window.txtFy.Text, out fy) && double.TryParse(window.txtEs.Text, out es))
            {
                foreach (Steel mildMaterial in this.SelectedMildMaterials)
                {
                    mildMaterial.Yield = fy;
                    mildMaterial.ElasticModulus = es;
                }
            }
        }

        /// <summary>
        /// Export analysis results of the compression member to a file
        /// </summary>
        /// <param name="fileName"></param>
        public string ExportResults(string fileName)
        {
            // Build string to export
            string output = "";

            System.Windows.Input.Mouse.SetCursor(Cursors.Wait);

            // Initialize and append header
            output = "Location\tArea\tHeight\tIyy\tIzz\tJ\tConcrete_type\tEc\tecu\tFc\talpha\twc\tOrgin_x\tOrgin_y\tWidth" +
                "\tfse\tLosses\tfx\tfy\tfz\tmx\tmy\tmz\tdx\tdy\tdz\tphiPn\tAps\tAs_Comp\tAs_Tens" +
                "\tBeta1\tdp\tds_Comp\tds_Tens\tNa_Angle\tNa_Depth\tCF_x\tCF_y\t_TF_x\tTF_y" +
                "\tphiMn\tMn\tphi_f\tphiMnNeg\tMnNeg\tphi_fNeg\tft_limit\tfc_limit\tfc\tft" +
                "\tAv\tphi_Vn\tVn\tphi_V\t#_PM_pts\tPM1_X\tPM1_Y\r\n";

            // Append SH Results
            this.AppendResult(ref output, "Stripping Results", this.Member.StrippingResults);
            this.AppendResult(ref output, "Transportation Results", this.Member.TransportationResults);
            this.AppendResult(ref output, "Erection Results", this.Member.ErectionResults);

            int combo = 1;

            // Append Construction Case Results

            if (this.Member.StructuralMember != null)
            {
                if (this.Member.StructuralMember.factoredLoadResults != null)
                {
                    foreach (var loadCombo in this.Member.StructuralMember.factoredLoadResults)
                    {
                        this.AppendResult(ref output, String.Format("Load Combination {0}: {1}", combo, loadCombo.ToString()), loadCombo.Value);
                        combo++;
                    }
                }

                combo = 1;

                // Append Construction Case Results
                output = output + string.Format("Location\t Fx\t Fy\t Fz\t Mx\t My\t Mz\t Dx\t Dy\t Dz \r\n");

                if (this.Member.StructuralMember.loadCaseResults != null)
                {
                    foreach (var loadCaseResult in this.Member.StructuralMember.loadCaseResults)
                    {
                        this.AppendLoadCaseResult(ref output, String.Format("Load Case {0}: {1}", combo, loadCaseResult.ToString()), loadCaseResult.Value);
                        combo++;
                    }
                }
            }

            System.Windows.Input.Mouse.SetCursor(Cursors.Arrow);

            return output;
        }

        /// <summary>
        ///  Returns the K of a section
        /// </summary>
        /// <returns></returns>
        public double KLR_Ratio()
        {
            double result = 0;
            double xStart = 0;
            double xEnd = 0;
            double buckling = 0;
            double Vp = 0;
            double Vo = 0;
            double XBar = 0; // location of centroid
            double dx = 0;

            GlobalPosition(out xStart, out xEnd);

            var c = Member.StructuralMember;

            c.SetPercentComposite(InsulatedWallSection.CompositeStates.Deflection);

            // Find the supporting locations
            List<double> posKeyY = Member.GetSupportLocations(xStart, xEnd);

            // Add the loading locations
            posKeyY.AddUnique(Member.Height * 12d);
            posKeyY.AddUnique(0);

            // Sort them from lowest to highest position
            posKeyY.Sort();

            int i = 0;
            double Bx = 0;

            // Iterate through each subsegment
            while (i < posKeyY.Count() - 1)
            {
                double xa = posKeyY[i];
                double xb = posKeyY[i + 1];

                // Append A and Q for the specified subsegment
                Bx = (xb - xa);

                SectionRegionList RegionList = Member.StructuralMember.Sections.Subregion(xa / (Member.Height * 12d), xb / (Member.Height * 12d));

                // buckling calc. Length of between supports
                buckling = Member.StructuralMember.GetBucklingLength(0, ((0.5 * (xa + xb)) / (Member.Height * 12d)));

                Vp = 0.0;
                Vo = 0.0;

                foreach (Region<BaseSection> reg in RegionList)
                {
                    dx = ((reg.End.X - reg.Start.X) * Member.Height * 12.0);
                    XBar = Math.Sqrt((reg.iEnd.Izz / reg.iEnd.Area));

                    Vo += dx;

                    Vp = (Vp + (XBar * dx));
                }

                // buckling calc.
                XBar = (Vp / Bx);

                double wc = buckling * Member.Height * 12d / XBar;

                result = Math.Max(result, wc);

                i += 1;
            }

            return result;
        }

        /// <summary>
        /// Reads the CompressionProject
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="references"></param>
        /// <param name="checkReferences"></param>
        /// <returns></returns>
        public new static CompressionProject Read(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            bool Exists = reader.ReadBoolean();

            CompressionProject glassProject = new CompressionProject();

            if (Exists)
            {
                glassProject = glassProject.ReadFile(ref reader, ref references, checkReferences);
            }

            return glassProject;
        }

        /// <summary>
        /// Reads the CompressionProject file
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="references"></param>
        /// <param name="checkReferences"></param>
        /// <returns></returns>
        public new CompressionProject ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences)
        {
            int i = -1;
            if (checkReferences == true)
            {
                i = reader.ReadInt32();
            }
            // Don't continue reading values until a unique reference has been found. 
            if (references.ContainsKey(i) & checkReferences == true)
            {
                return (CompressionProject)references[i];
            }
            else
            {
                if (checkReferences == true)
                {
                    references.Add(i, this);
                }
                string m_sTypeString = reader.ReadString();

                string m_sAssemblyString = reader.ReadString();

                base.ReadFile(ref reader, ref references, false);

                this.Member = CompressionMember.Read(ref reader, ref references, checkReferences);

                return this;
            }
        }

        /// <summary>
        ///  Removes the prestress material
        /// </summary>
        public void RemovePrestressMaterial()
        {
            int count = this.SelectedPrestressMaterials.Count;

            for (int i = 0; i < count; i++)
            {
                Prestress prestressMaterial = this.SelectedPrestressMaterials[0];
                prestressMaterial.Selected = false;
                prestressMaterial.PropertyChanged -= this.PrestressMat_PropertyChanged;
                Member.PrestressMaterialsProps.Remove(prestressMaterial);
            }
        }

        /// <summary>
        ///  Removes the selected steel material
        /// </summary>
        public void RemoveSteelMaterial()
        {
            int count = this.SelectedMildMaterials.Count;

            for (int i = 0; i < count; i++)
            {
                Steel mildMaterial = this.SelectedMildMaterials[0];
                mildMaterial.Selected = false;
                mildMaterial.PropertyChanged -= this.MildMat_PropertyChanged;
                Member.MildMaterialsProps.Remove(mildMaterial);
            }
        }

        /// <summary>
        /// This will run the in-place models
        /// </summary>
        public void RunInPlaceAnalysis(out bool analysisSuccess)
        {
            this.Member.StructuralMember.RunAnalysis(out analysisSuccess);

            if (analysisSuccess)
            {
                this.CalculateAndSetBucklingLoad();
            }
        }

        /// <summary>
        /// Have all Models complete Analysis for Handling, Erection, and Hauling
        /// e.g. Member.TransportationResults, Member.ErectionResults, Member.StrippingResults, and member.
        /// </summary>
        /// <param name="successSH"></param>
        public void RunSHAnalaysis(out bool successSH)
        {
            Dictionary<double, List<double>> stripMap = null;
            Dictionary<double, List<double>> erectMap = null;

            this.BuildStrippingMember(out stripMap);

            this.BuildTransportationMember();

            this.BuildErectionMember(out erectMap);

            this.Member.StrippingResults = RunStrippingAnalysis(stripMap, out bool successStripping);

            this.Member.TransportationResults = this.RunTransporationAnalysis(out bool successTransportation);

            this.Member.ErectionResults = this.RunErectionAnalysis(erectMap, out bool successErection);

            if (!successStripping || !successTransportation || !successErection)
            {
                successSH = false;
                return;
            }

            this.CheckComplianceSH(this.Member.StrippingResults, this.StrippingMember);

            this.CheckComplianceSH(this.Member.TransportationResults, this.TransportationMember);

            this.CheckComplianceSH(this.Member.ErectionResults, this.ErectionMember);

            successSH = true;
        }

        /// <summary>
        /// Saves the Wall Project
        /// </summary>
        /// <param name="FileName"></param>
        public bool SaveFile(string FileName)
        {
            try
            {
                FileStream o_FileStream = new System.IO.FileStream(FileName, FileMode.Create);
                using (o_FileStream)
                {
                    BinaryFormatter oBF = new BinaryFormatter();
                    oBF.Serialize(o_FileStream, this);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Failed to save project.\r\n" + e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the CompressionProject file
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="references"></param>
        /// <param name="checkReferences"></param>
        public new void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
        {
            if (references.ContainsKey(this) & checkReferences == true)
            {
                writer.Write(references[this]);
                return;
            }
            else
            {
                if (checkReferences == true)
                {
                    int UniqueIDInt = references.Count;
                    references.Add(this, UniqueIDInt);
                    writer.Write(UniqueIDInt);
                }
                System.Type type = typeof(CompressionProject);
                writer.Write(type.FullName);
                writer.Write(type.Assembly.GetName().Version.ToString());

                base.WriteFile(ref writer, ref references, false);

                writer.Write<CompressionMember>(ref compressionMember, ref references, checkReferences);
            }
        }

        /// <summary>
        /// Appends concrete for output
        /// </summary>
        /// <param name="conc"></param>
        /// <returns></returns>
        private string AppendConcrete(Concrete conc)
        {
            return string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}",
                conc.ConcreteType.ToString(),
                conc.ElasticModulus,
                conc.ecu,
                conc.Fc,
                conc.ThermalExpansion,
                conc.UnitWeight);
        }

        /// <summary>
        /// Appends internal forces
        /// </summary>
        /// <param name="force"></param>
        /// <returns></returns>
        private string AppendInternalForces(InternalForce force)
        {
            return string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}",
                force.Fx,
                force.Fy,
                force.Fz,
                force.Mx,
                force.My,
                force.Mz,
                force.Dx,
                force.Dy,
                force.Dz);
        }

        /// <summary>
        /// Appends a Point2D
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        private string AppendPoint2D(Point2D pt)
        {
            if (pt == null)
                pt = new Point2D();

            return string.Format("{0}\t{1}", pt.X, pt.Y);
        }

        /// <summary>
        /// Appends a Point3D
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        private string AppendPoint3D(Point3D pt)
        {
            // patch to avoid null exception if low force limits set and max moment not reached
            if (pt == null)
                pt = new Point3D();

            return string.Format("{0}\t{1}\t{2}", pt.X, pt.Y, pt.Z);
        }

        /// <summary>
        /// Appends specified section
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        private string AppendSection(BaseSection section)
        {
            return string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}",
                section.Area,
                section.Height,
                section.Iyy,
                section.Izz,
                section.J,
                AppendConcrete(section.Material),
                AppendPoint2D(section.Orgin),
                section.Width);
        }

        /// <summary>
        /// Builds erection member
        /// </summary>
        /// <param name="map"></param>
        private void BuildErectionMember(out Dictionary<double, List<double>> map)
        {
            map = new Dictionary<double, List<double>>();

            StructuralMember Erection;

            // supply a friction wire
            Erection = this.CreateStrippingAndHandlingMember(true);
            Erection.EssentialBCs.Add(new EssentialBC() { DoF = DegreesOfFreedom.XTranslation });

            // supply a global restraint so the mass center slides down the wire. Otherwise, solution will diverage
            Erection.EssentialBCs.Add(new EssentialBC() { DoF = DegreesOfFreedom.ZTranslation });

            // add a rotation bc
            Erection.EssentialBCs.Add(new EssentialBC() { DoF = DegreesOfFreedom.XRotation });

            // aply loads
            double selfweight = 0.0;
            this.SHLoading(Erection, this.Member.LoadMultiplierErection, out selfweight);

            var pick = this.Member.LiftPoints.OrderBy(w => w.Value).ToList();

            if (pick.Count == 1)
            {
                this.Member.ErectionEdgeLifter = true;
            }

            if (!this.Member.ErectionEdgeLifter)
            {
                pick.Add(new BindableDouble(this.Member.Height * 12) { Selected = true });
            }

            int current = 0;
            while (current < pick.Count)
            {
                if (!pick[current].Selected && pick.Count > 1)
                {
                    pick.RemoveAt(current);
                    current--;
                }
                current++;
            }

            Erection.mandatoryAnalysisPoints = new List<double>();

            foreach (BindableDouble dbl in pick)
            {
                Erection.mandatoryAnalysisPoints.Add(dbl.Value / Erection.Length);
            }

            var xcg = this.Member.MassCenterInX() * this.Member.Height * 12;

            // if all lifting points occur on one side of the mass center, there is a ground reaction
            if (pick[0].Value > xcg)
            {
                this.Member.GroundReactionErection = true;
            }
            else if (pick.Last().Value < xcg)
            {
                this.Member.GroundReactionErection = true;
            }
            else
            {
                this.Member.GroundReactionErection = false;
            }

            int take = 1;

            if (pick.Count > 2)
            {
                take = 2;
            }

            var leftMean = pick.GetRange(0, take).Average(w => w.Value);

            for (int i = 0; i < take; i++)
            {
                if (i == 0)
                {
                    map.Add(Math.Round(leftMean, 6), new List<double>());
                }

                map[Math.Round(leftMean, 6)].Add(pick[i].Value);
            }

            if (pick.Count > take)
            {
                // right lift point(s)

                var rightPicks = pick.GetRange(take, pick.Count - take);

                var rightMean = rightPicks.Average(w => w.Value);

                map.Add(Math.Round(rightMean, 6), new List<double>());

                for (int j = take; j < pick.Count; j++)
                {
                    map[Math.Round(rightMean, 6)].Add(pick[j].Value);
                }
            }

            pick.Clear();

            // now update the pair
            foreach (double dbl in map.Keys)
            {
                pick.Add(new BindableDouble(dbl));
            }

            if (this.Member.GroundReactionErection)
            {
                // a ground reaction is supported at the base of the member
                if (!map.ContainsKey(0))
                {
                    map.Add(0.0, new List<double>() { 0 });
                    pick.Add(new BindableDouble(0));
                }
            }

            // add a friction wire at each lifting point
            foreach (double dbl in from p in pick
                                   select p.Value)
            {
                Erection.EssentialBCs.Add(new EssentialBC()
                {
                    DoF = DegreesOfFreedom.YTranslation,
                    Displacement = 0,
                    Location = new Point3D(dbl / (this.Member.Height * 12), 0, 0)
                });
            }

            this.ErectionMember = Erection;
        }

        /// <summary>
        /// Builds stripping member
        /// </summary>
        /// <param name="map"></param>
        private void BuildStrippingMember(out Dictionary<double, List<double>> map)
        {
            map = new Dictionary<double, List<double>>();

            StructuralMember stripping;
            stripping = this.CreateStrippingAndHandlingMember(false);

            // supply a friction wire
            stripping.EssentialBCs.Add(new EssentialBC() { DoF = DegreesOfFreedom.XTranslation });

            // supply a global restraint so the mass center slides down the wire. Otherwise, solution will diverage
            stripping.EssentialBCs.Add(new EssentialBC() { DoF = DegreesOfFreedom.ZTranslation });

            // add a rotation bc
            stripping.EssentialBCs.Add(new EssentialBC() { DoF = DegreesOfFreedom.XRotation });

            // aply loads
            this.SHLoading(stripping, this.Member.LoadMultiplierStripping, out double selfweight);

            var pick = this.Member.LiftPoints.OrderBy(w => w.Value).ToList();

            stripping.mandatoryAnalysisPoints = new List<double>();

            foreach (BindableDouble dbl in pick)
            {
                stripping.mandatoryAnalysisPoints.Add(dbl.Value / stripping.Length);
            }

            if (pick.Count > 2 && this.Member.StripTypeOfLifting == StrippingLiftingType.RollingBlock)
            {
                // case 2
                int take = 1;

                if (pick.Count > 2)
                {
                    take = 2;
                }

                var leftMean = pick.GetRange(0, take).Average(w => w.Value);

                leftMean = Math.Round(leftMean, 3);

                for (int i = 0; i < take; i++)
                {
                    if (i == 0)
                    {
                        map.Add(Math.Round(leftMean, 6), new List<double>());
                    }

                    map[Math.Round(leftMean, 6)].Add(pick[i].Value);
                }

                var rightPicks = pick.GetRange(take, pick.Count - take);

                var rightMean = rightPicks.Average(w => w.Value);

                rightMean = Math.Round(rightMean, 3);

                map.Add(Math.Round(rightMean, 6), new List<double>());

                for (int j = take; j < pick.Count; j++)
                {
                    map[Math.Round(rightMean, 6)].Add(pick[j].Value);
                }
            }
            else
            {
                foreach (BindableDouble dbl in pick)
                {
                    // case 1 & 3
                    // these are for special cases where loading points occur at same locations
                    if (!map.ContainsKey(dbl.Value))
                    {
                        map.Add(dbl.Value, new List<double>() { dbl.Value });
                    }
                }
            }

            // remove all, and add values back from key
            pick.Clear();

            foreach (double dbl in map.Keys)
            {
                pick.Add(new BindableDouble(dbl));
            }

            // add a friction wire at each lifting point
            foreach (double dbl in from p in pick
                                   select p.Value)
            {
                stripping.EssentialBCs.Add(new EssentialBC()
                {
                    DoF = DegreesOfFreedom.YTranslation,
                    Displacement = 0,
                    Location = new Point3D(dbl / (this.Member.Height * 12), 0, 0)
                });
            }

            this.StrippingMember = stripping;
        }

        private void BuildTransportationMember()
        {
            var Transportation = this.CreateStrippingAndHandlingMember(false);

            Transportation.EssentialBCs.Add(new EssentialBC() { DoF = DegreesOfFreedom.XTranslation });

            // supply the first global restraint - this is required by Sap for transportation
            Transportation.EssentialBCs.Add(new EssentialBC() { DoF = DegreesOfFreedom.ZTranslation });

            // no global rotation at left EI
            Transportation.EssentialBCs.Add(new EssentialBC() { DoF = DegreesOfFreedom.XRotation });

            // aply loads
            this.SHLoading(Transportation, this.Member.LoadMultiplierTransportation, out double selfweight);

            var pick = this.Member.DunnagePoints.OrderBy(w => w.Value).ToList();

            this.FindRange(pick, out double furthestLeft, out double furthestRight);

            if (furthestLeft > selfweight) // must supply zero dunnage point
            {
                pick.Add(new BindableDouble(0));
            }
            else
            {
                if (furthestRight < selfweight) // must supply unity dunnage point
                {
                    pick.Add(new BindableDouble(this.Member.Height * 12));
                }
            }

            foreach (BindableDouble dbl in pick)
            {
                EssentialBC bc = default;

                // apply equality boundary condition to simulate dunnage supports.
                // the transverse displacement at transpotation point is zero
                bc = new EssentialBC();
                bc.DoF = DegreesOfFreedom.YTranslation;
                bc.Location = new Point3D(dbl.Value / (this.Member.Height * 12), 0, 0);
                Transportation.EssentialBCs.Add(bc);
            }

            this.TransportationMember = Transportation;
        }

        /// <summary>
        /// Calculates the buckling load of each region between supports and assigns it to the results
        /// </summary>
        private void CalculateAndSetBucklingLoad()
        {
            double xStart;
            double xEnd;
            double kFactor;
            double bucklingLoad;
            bool stable = true;

            GlobalPosition(out xStart, out xEnd);

            this.Member.StructuralMember.SetPercentComposite(InsulatedWallSection.CompositeStates.Deflection);

            // Find the supporting locations
            List<double> positions = this.Member.GetSupportLocations(xStart, xEnd);

            // Add the ends of the member
            bool bottomAdded = positions.AddUnique(0d);
            bool topAdded = positions.AddUnique(this.Member.Height * 12d);

            positions.Sort();

            int i = 0;

            while (i < positions.Count - 1)
            {
                kFactor = 1d;

                // unsupported ends
                if (i == 0 & bottomAdded)
                {
                    kFactor = 2d;
                }
                else if (i == positions.Count - 2 & topAdded)
                {
                    kFactor = 2d;
                }

                double xa = positions[i];
                double xb = positions[i + 1];

                bucklingLoad = this.Member.ComputeBucklingLoadInRegion(xa, xb, kFactor);

                if (!this.SetBucklingLoad(xa, xb, bucklingLoad))
                {
                    stable = false;
                }

                i++;
            }

            if (!stable)
            {
                Errors.Add("Axial load exceeds buckling load. Structure is unstable.");
            }
        }

        /// <summary>
        /// Calculates the prestress losses for strip model
        /// </summary>
        /// <param name="sm"></param>
        /// <param name="results"></param>
        /// <returns></returns>
        private List<double[]> CalculateAndSetLosses(StructuralMember sm, AnalysisResult results)
        {
            List<double[]> member = new List<double[]>();
            double loc;
            double sectLoadingtension;
            double sectLoadingmoment;
            double calcFse;

            foreach (DesignParameters param in results)
            {
                loc = param.Location;
                List<LocatedReinforcement<BasePrestressedReinforcement>> prestress = sm.PrestressedReinforcement.GetReinforcement(loc);
                sectLoadingmoment = param.Forces.Mz.Value;
                sectLoadingtension = param.Forces.Fx.Value;
                calcFse = Members.CodeCompliance.PrestressLosses_PCIdesignHandbook(prestress, sm, loc, sectLoadingmoment, sectLoadingtension, Members.CompressionMember.MemberState.ShippingHandling);
                member.Add(new double[] { loc, calcFse });
            }

            return member;
        }

        /// <summary>
        /// From the strip models determines the losses and assigns it to member
        /// </summary>
        private void CalculateFinalLosses()
        {
            // the problem with this approach is that the model may not have its concrete properties set to final
            // and if the procedure is used on pre-existing models, it make fail
            // so we will re-run the model is through a tmp variable
            List<double[]> calcLosses = new List<double[]>();
            double lossPosition;
            double calcFse;
            double hold = 0;

            // Transportation for final case is always Inplace + Final - Initial
            if (this.Member.LossCalculation != CalculationMethods.UserDefined)
            {
                // total the initial losses
                foreach (double v in this.Member.StructuralMember.GetAnalysisPoints())
                {
                    calcLosses.Add(new double[] { v, hold });
                }
            }
            else
            {
                // total the initial losses
                foreach (double v in this.Member.StructuralMember.GetAnalysisPoints())
                {
                    calcLosses.Add(new double[] { v, this.Member.ManualFinalLosses });
                }
            }

            // here we need to perform a separate analysis to discover the final composite losses.
            // Create temp calc load case to perform analysis
            if (this.Member.LossCalculation == CalculationMethods.Calculated)
            {
                LoadCombination tmpCalcCase = new LoadCombination();

                // set load combos to produce transformed cracked sectioned forces
                tmpCalcCase.L = 0d;
                tmpCalcCase.D = 1d;
                tmpCalcCase.W = 0d;
                tmpCalcCase.Wp = 0d;
                tmpCalcCase.Ws = 0d;
                tmpCalcCase.E = 0d;
                tmpCalcCase.H_Min = 0d;
                tmpCalcCase.H_Max = 1d;
                tmpCalcCase.T = 0d;

                LoadCombinationCollection tmpCalcCaseCollection = new LoadCombinationCollection();
                tmpCalcCaseCollection.Collection.Add(tmpCalcCase);

                bool analysisSuccess;

                foreach (LoadCombination loadCombination in this.Member.StructuralMember.GenerateFullCombinations(tmpCalcCaseCollection).Collection)
                {
                    // Building model depends on loadCombination.
                    BuildGeometry.BuildStructuralModel_PrismaticMembers(this.Member.StructuralMember, loadCombination.GetFactor(ACI318_14_LoadTypes.T));
                    // generate loads
                    this.Member.StructuralMember.GenerateLoadCombo(loadCombination, out _, out _);
                    // set percent composite to remove prestress component.  force transformed cracked and use
                    // fully effective Ec for final calculations.  No 2/3 composite component used...
                    this.Member.StructuralMember.SetPercentComposite(InsulatedWallSection.CompositeStates.Deflection);
                    var results = this.Member.StructuralMember.Compliance.RunWallAnalysis(this.Member.StructuralMember, loadCombination, out analysisSuccess);

                    if (analysisSuccess == false)
                    {
                        break;
                    }

                    int index = 0;
                    foreach (DesignParameters param in results)
                    {
                        lossPosition = param.Location;
                        // set effective areas for steel and prestress elements at the current location
                        this.Member.StructuralMember.SetEffectiveReinforcementAreas(new ReinforcementList<BaseMildReinforcement>(), this.Member.StructuralMember.PrestressedReinforcement, lossPosition);

                        List<LocatedReinforcement<BasePrestressedReinforcement>> prestress = this.Member.StructuralMember.PrestressedReinforcement.GetReinforcement(lossPosition);
                        double loadingmoment = param.Forces.Mz.Value;
                        calcFse = Members.CodeCompliance.PrestressLosses_PCIdesignHandbook(prestress, this.Member.StructuralMember, lossPosition, loadingmoment, -1 * param.Forces.Fx.Value, Members.CompressionMember.MemberState.Inplace);
                        // keep the larger loss at each location
                        if (calcLosses[index][1] < calcFse)
                        {
                            calcLosses[index][1] = calcFse;
                        }

                        index++;
                    }
                }
            }

            // Assign calculated losses for final condition.
            this.Member.FinalLosses = calcLosses;
            this.Member.StructuralMember.Losses = calcLosses;
        }

        /// <summary>
        /// From the strip model determines the losses and assigns it to member
        /// </summary>
        private void CalculateInitialLosses()
        {
            if (this.Member.LossCalculation != CalculationMethods.Calculated)
            {
                List<double[]> Manual = new List<double[]>();

                Manual.Add(new double[] { 0, this.Member.ManualInitialLosses });
                Manual.Add(new double[] { 1, this.Member.ManualInitialLosses });

                this.Member.InitialLosses = Manual;

                return;
            }

            // Perform a Code check first
            this.BuildStrippingMember(out Dictionary<double, List<double>> map);

            this.Member.StrippingResults = RunStrippingAnalysis(map, out bool successStripping);

            var values = this.CalculateAndSetLosses(this.StrippingMember, this.Member.StrippingResults);

            this.Member.InitialLosses = values;
        }

        /// <summary>
        /// Called when the wall class changes to update other panels that are stacked up to it
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void compressionmember_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The parent will notify all children of the change. This Does not get called from either children
            this.NotifyPropertyChanged("Member." + e.PropertyName);
        }

        /// <summary>
        /// Generates the wall member that will be used for analysis of stripping & handling (SH) and erection pickup case models.
        /// Part of the structural system used by SAP and the SAC kernel
        /// </summary>
        /// <param name="erection"></param>
        /// <returns></returns>
        private StructuralMember CreateStrippingAndHandlingMember(bool erection)
        {
            var sm = this.Member.GenerateStructuralMember(CompressionMember.MemberState.ShippingHandling);

            if (erection == true)
            {
                if (this.Member.UseFinalConcreteStrengthForErection == true)
                {
                    sm.Compliance.AllowableCompressionStress = -this.Member.CompressionStressLimitFinal * this.Member.ConcreteData.Fc;
                    sm.Compliance.AllowableTensileStress = this.Member.TensionStressLimitFinal * Math.Sqrt(this.Member.ConcreteData.Fc);
                }
            }

            // In order to generate a current SH model some changes are required to the compression model.
            // Boundary conditions need to be cleared
            // Stress levels need to be adjusted to levels at the time of handling
            // Annotations need to reflect model changes.

            // Remove all BCs and general loads from model
            sm.EssentialBCs.Clear();
            sm.Loads.Clear();
            sm.SpringRestraints.Clear();

            // Stripping & Handling- only initial, Erection can use final values
            if (erection == false || this.Member.UseFinalConcreteStrengthForErection == false)
            {
                foreach (var s in sm.Sections)
                {
                    s.iEnd.Material.ElasticModulus = s.iEnd.Material.Eci;
                    s.iEnd.Material.Fc = s.iEnd.Material.Fci;
                    s.jEnd.Material.ElasticModulus = s.iEnd.Material.Eci;
                    s.jEnd.Material.Fc = s.iEnd.Material.Fci;
                }
            }

            sm.Losses = this.Member.InitialLosses;

            sm.SetDevelopmentLengths(CompressionMember.MemberState.ShippingHandling);
            sm.InitialBow = 0;
            sm.TemperatureGradient = 0;

            return sm;
        }

        /// <summary>
        /// Takes in the Key values from the map
        /// </summary>
        /// <param name="ordered"></param>
        /// <param name="furthestLeft"></param>
        /// <param name="furthestRight"></param>
        private void FindRange(List<BindableDouble> ordered, out double furthestLeft, out double furthestRight)
        {
            furthestLeft = 1;
            furthestRight = 0;

            foreach (var pt in ordered)
            {
                furthestLeft = Math.Min(furthestLeft, pt.Value / (Member.Height * 12));
                furthestRight = Math.Max(furthestLeft, pt.Value / (Member.Height * 12));
            }
        }

        /// <summary>
        /// Generate results for a rolling block
        /// </summary>
        /// <param name="member"></param>
        /// <param name="sm"></param>
        /// <param name="rtn"></param>
        /// <returns></returns>
        private AnalysisResult GenerateRollingBlockResults(CompressionMember member, StructuralMember sm, AnalysisResult rtn)
        {
            List<PointLoad> ptLoads = new List<PointLoad>();
            List<DistributedLoad> dLoads = new List<DistributedLoad>();

            // transfer dLoads to dLoad container
            foreach (AppliedLoad l in sm.Loads)
            {
                DistributedLoad force = l.Force as DistributedLoad;
                if (force != null)
                {
                    dLoads.Add(force as DistributedLoad);
                }
                else
                {
                    Debugger.Break();
                }
            }

            // calculate point loads for blocks
            foreach (Reaction react in rtn.reactions)
            {
                PointLoad pload = new PointLoad();
                pload.Location.X = react.Location;
                pload.Fy = react.Magnitude;
                ptLoads.Add(pload);
            }

            List<StructuralMember> lMembers = new List<StructuralMember>();
            lMembers.Add(sm);

            return null;
        }

        /// <summary>
        /// Find the start and end point
        /// </summary>
        /// <param name="globalStart"></param>
        /// <param name="globalEnd"></param>
        private void GlobalPosition(out double globalStart, out double globalEnd)
        {
            globalStart = 0;

            globalEnd = 0;

            // Prepare for calculations, we want to know the effective area of the pretress and reinforcment available for calculations for a subsegment
            foreach (Structure.StructuralSystem.Connection con in this.Member.StructuralSystem.Connectivity)
            {
                if (con.member == this.Member.StructuralMember)
                {
                    globalStart = con.start.X;
                    globalEnd = con.end.X;

                    break;
                }
            }
        }

        private void MildMat_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            bool manageItem = e.PropertyName == "Selected";
            if (manageItem)
            {
                // selected
                if (((Steel)sender).Selected)
                {
                    this.SelectedMildMaterials.Add((Steel)sender);
                }
                else
                {
                    this.SelectedMildMaterials.Remove((Steel)sender);
                }
            }
        }

        private void PrestressMat_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            bool manageItem = e.PropertyName == "Selected";
            if (manageItem)
            {
                // selected
                if (((Prestress)sender).Selected)
                {
                    this.SelectedPrestressMaterials.Add((Prestress)sender);
                }
                else
                {
                    this.SelectedPrestressMaterials.Remove((Prestress)sender);
                }
            }
        }

        /// <summary>
        /// Have erection model complete the SH Analysis.
        /// </summary>
        /// <returns></returns>
        private AnalysisResult RunErectionAnalysis(Dictionary<double, List<double>> erectionMap, out bool success)
        {
            return this.ErectionMember.RunSacSH(true, this.Member, this.Member.ErectionEdgeLifter, erectionMap, out success);
        }

        private AnalysisResult RunStrippingAnalysis(Dictionary<double, List<double>> strippingMap, out bool success)
        {
            return this.StrippingMember.RunSacSH(this.Member.StripTypeOfLifting == StrippingLiftingType.RollingBlock, this.Member, false, strippingMap, out success);
        }

        private AnalysisResult RunTransporationAnalysis(out bool success)
        {
            return this.TransportationMember.RunSacSH(false, this.Member, false, null, out success);
        }

        private bool SetBucklingLoad(double xStart, double xEnd, double bucklingLoad)
        {
            double P;
            bool MaintainLoop;

            double fStart = xStart / (this.Member.Height * 12);
            double fEnd = xEnd / (this.Member.Height * 12);

            MaintainLoop = true;

            foreach (AnalysisResult subsube in this.Member.StructuralMember.factoredLoadResults.Values)
            {
                // Eventhough the DesignParameters class implements IEnumerble enumeratoer, the returned number of results
                // as DesignParameters[] may, and likely varies for each resulted returned by
                // Wall.GetResults(...)
                foreach (DesignParameters subRes in subsube)
                {
                    P = bucklingLoad;

                    if (subRes.Location >= fStart)
                    {
                        if (subRes.Location <= fEnd)
                        {
                            // update the load location that is used (here) to solve for required moments
                            if (subRes.PCrit > 0)
                            {
                                P = Math.Min(P, subRes.PCrit);
                            }

                            subRes.PCrit = P;

                            if (bucklingLoad <= subRes.Forces.Fx.Value * -1)
                            {
                                MaintainLoop = false;
                            }
                        }
                    }
                }
            }

            return MaintainLoop;
        }

        private void SHLoading(StructuralMember member, double loadMultiplier, out double cg_x)
        {
            double totalMoment = 0;
            var selfWeights = member.GetSelfWeightForLifting();
            double totalWeight;
            double force;
            double length;
            double endFy;
            double startFy;
            double cg;

            DistributedLoad sw = this.Member.GetAdditionalWeight();

            if (sw != null)
            {
                selfWeights.Add(sw);
            }

            totalMoment = 0;
            totalWeight = 0;
            cg = 0;

            foreach (DistributedLoad dLoad in selfWeights)
            {
                dLoad.StartLoad *= loadMultiplier;
                dLoad.EndLoad *= loadMultiplier;

                force = dLoad.Fy;

                length = dLoad.Length();
                endFy = dLoad.EndLoad.Fy;
                startFy = dLoad.StartLoad.Fy;
                cg = (length * (2 * endFy + startFy)) / (3 * (endFy + startFy));

                totalMoment += (force * (dLoad.StartLoad.Location.X + cg) * (this.Member.Height * 12));

                // note that sloping will not equal load * length
                totalWeight += (force * this.Member.Height * 12);
                member.Loads.Add(new AppliedLoad() { Force = dLoad, LoadType = ACI318_14_LoadTypes.D });
            }

            cg_x = totalMoment / totalWeight;
        }
    }
}
