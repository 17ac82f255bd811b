/*
 * View model for the reinforcement grids of a compression member; every command reads and edits
 * the mesh, mild and strand collections of Project.Member. The constructor pairs each command with
 * an execute method and a can-execute check. The add checks need a loaded Project and fewer than
 * 25 items, and the remove checks need a selected item. The minimum-mesh routine reads the strand
 * layers to set its mesh depths, so running minimum prestress first changes where the mesh sheets
 * go. The selected-item properties raise change notifications only when the value actually
 * changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Renledex.Core;
using Renledex.Core.Reinforcement;
using Renledex.Core.Members;
using System.Windows.Input;
using System.Windows;
using Renledex.Core.Voids;
using Renledex.Core.Material;
using System.Windows.Controls;
using Renledex.Interface.Compression;

namespace Renledex.Interface.Compression {
    public class wallReinforcementViewModel : CompressionProjectItem, INotifyPropertyChanged {

        #region " Commands "
        public ICommand AddMeshReinf { get; set; }
        public ICommand AddMildReinf { get; set; }
        public ICommand AddMinimumMesh { get; set; }
        public ICommand AddMinimumPrestress { get; set; }
        public ICommand AddStrandReinf { get; set; }
        public ICommand ClearMeshReinf { get; set; }
        public ICommand ClearStrandReinf { get; set; }

        public ICommand RemoveMeshReinf { get; set; }
        public ICommand RemoveMildReinf { get; set; }
        public ICommand RemoveStrandReinf { get; set; }

        /// <summary>
        /// The remove commands take the DataGrid as their parameter, and the minimum commands
        /// accept one but do not use it.
        /// </summary>
        public wallReinforcementViewModel() {
            AddMeshReinf = new RelayCommand(AddMeshReinfExecute, MeshCanBeAdded);
            AddMildReinf = new RelayCommand(AddMildReinfExecute, MildCanBeAdded);
            AddStrandReinf = new RelayCommand(AddStrandReinfExecute, StrandCanBeAdded);
            AddMinimumMesh = new RelayCommand<DataGrid>(AddMinimumMeshExecute, g => Project != null);
            AddMinimumPrestress = new RelayCommand<DataGrid>(AddMinimumPretressExecute, g => Project != null);
            ClearMeshReinf = new RelayCommand(ClearMeshReinfExecute, () => Project != null);
            ClearStrandReinf = new RelayCommand(ClearStrandReinfExecute, () => Project != null);
            RemoveMeshReinf = new RelayCommand<DataGrid>(RemoveMeshReinfExecute, MeshReinfSelected);
            RemoveMildReinf = new RelayCommand<DataGrid>(RemoveMildReinfExecute, MildReinfSelected);
            RemoveStrandReinf = new RelayCommand<DataGrid>(RemoveStrandReinfExecute, StrandReinfSelected);
        }
        #endregion

        #region " Selected items "
        private MeshSheetReinforcement selectedMeshReinf = null;
        public MeshSheetReinforcement SelectedMeshReinf {
            get { return selectedMeshReinf; }
            set {
                if (selectedMeshReinf != value) {
                    selectedMeshReinf = value;
                    NotifyPropertyChanged("SelectedMeshReinf");
                }
            }
        }
        private MildRebarReinforcement selectedMildReinf = null;
        public MildRebarReinforcement SelectedMildReinf {
            get { return selectedMildReinf; }
            set {
                if (selectedMildReinf != value) {
                    selectedMildReinf = value;
                    NotifyPropertyChanged("SelectedMildReinf");
                }
            }
        }
        private StrandReinforcement selectedStrandReinf = null;
        public StrandReinforcement SelectedStrandReinf {
            get { return selectedStrandReinf; }
            set {
                if (selectedStrandReinf != value) {
                    selectedStrandReinf = value;
                    NotifyPropertyChanged("SelectedStrandReinf");
                }
            }
        }
        #endregion

        #region " Execution functions "
        /// <summary>
        /// Adds a mesh sheet whose line and cross wire sizes and spacings all start at 4.
        /// </summary>
        public void AddMeshReinfExecute() {
            MeshSheetReinforcement newMesh = new MeshSheetReinforcement();
            CompressionMember mbr = Project.Member;

            newMesh.CrossWireSize = 4;
            newMesh.CrossWireSpacing = 4;
            newMesh.LineWireSize = 4;
            newMesh.LineWireSpacing = 4;
            mbr.MeshGridReinforcement.Add(newMesh);
        }
        public void AddMildReinfExecute() {
            MildRebarReinforcement newMildReinf = new MildRebarReinforcement();
            CompressionMember mbr = Project.Member;

            // Spaces bars 12 apart starting 3.0 in; for PanelWidth 8, (96 - 6) / 12 = 7.5, floored
            // to 7, plus 1 gives 8 bars.
            int nob = (int)Math.Floor(((Project.Member.PanelWidth * 12) - 6) / 12) + 1;
            newMildReinf.NoOfBars = nob;
            newMildReinf.Spacing = 12;
            newMildReinf.LocOfFirstBar = 3.0;
            newMildReinf.Depth = 1.5;
            newMildReinf.BarSize = MildSizes.US_Rebar_4;

            mbr.MildGridReinforcement.Add(newMildReinf);
        }
        /// <summary>
        /// Replaces all mesh with two identical sheets, differing only in depth. Line wires are
        /// sized against a requirement taken from the cross-section area, and cross wires against
        /// one taken from PanelH times PanelT. For each direction it picks the smallest qualifying
        /// total wire area.
        /// </summary>
        public void AddMinimumMeshExecute(DataGrid grid) {
            CompressionMember mbr = Project.Member;
            // Clearing happens first, so an early return below leaves the member with no mesh at
            // all.
            mbr.MeshGridReinforcement.Clear();
            double PanelWidth = mbr.PanelWidth * 12;
            double PanelL = PanelWidth;
            // With more than one wythe, the insulation thickness is taken out of the thickness
            // used for the area.
            double PanelT = mbr.PanelThickness - (mbr.NoOfWythes > 1 ? mbr.InsulationThickness : 0);
            double PanelH = mbr.Height * 12;
            double A = PanelL * PanelT;
            double I = PanelH * PanelT;

            foreach (MemberLegs leg in mbr.Legs) {
                // Each leg adds a trapezoid: depth times the mean of its exterior and interior
                // widths.
                A += leg.Depth * 0.5 * (leg.ExteriorWidth + leg.InteriorWidth);
            }
            foreach (VoidLocation voidL in mbr.VoidLocations) {
                A -= (voidL.NoOfVoids * (voidL.Designation.Width * voidL.Designation.Height / 4) * Math.PI); // Cross-sectional area of voids;
            }


            // Both requirements are 0.001 times their base quantity; for A = 576 this gives PR1 =
            // 0.576.
            double PR1 = 0.001 * A;
            double PR2 = 0.001 * I;

            // Column 0 is the wire area and column 1 its diameter, found from sqrt(4 * area / pi).
            double[,] wMat = new double[3, 2] { { 0.025, Math.Sqrt(4 * 0.025 / Math.PI) }, { 0.04, Math.Sqrt(4 * 0.04 / Math.PI) }, { 0.06, Math.Sqrt(4 * 0.06 / Math.PI) } }; // Wire area and wire diameter

            int N = wMat.GetLength(0);
            double[] L = new double[N];
            double[] W = new double[N];
            double[] A2 = new double[N];
            double[] W2 = new double[N];
            double edge = 3d;
            double step = 1d;
            double maxSpacing = 8d; // Largest bar spacing tried
            double minSpacing = 2d; // Lower limit of bar spacing

            int I1 = 0;

            // For each wire, spacing steps down from 8 to 2 until the wire count times the wire
            // area reaches the requirement. For example, PanelL 96 with wire 0.04 gives 12 wires
            // at spacing 8 (0.48), then 13 at 7 (0.52), then 16 at 6 (0.64), which meets 0.576. If
            // spacing 2 still falls short, the last value is stored and fails the check below.
            while (I1 < N) {
                double S = maxSpacing + step; // Step through all the different spacings
                do {
                    S -= step;
                    double J = (Math.Floor((PanelL - 2 * edge) / S) + 1) * wMat[I1, 0];
                    L[I1] = J;
                    W[I1] = S;
                } while (L[I1] < PR1 && S > minSpacing);

                S = maxSpacing + step;
                do {
                    S -= step;
                    double J = (Math.Floor((PanelH - 2 * edge) / S) + 1) * wMat[I1, 0];
                    A2[I1] = J;
                    W2[I1] = S;
                } while (A2[I1] < PR2 && S > minSpacing);

                I1 = I1 + 1;
            }

            // Keeps the wire with the least total area that still meets PR1; mt and ms hold its
            // index and spacing.
            double MinAs = double.PositiveInfinity;
            double ms = 0;
            int mt = 0; // ms and mt contain the optimum solution
            // Find the minimum area on the mesh
            int I2 = 0;
            while (I2 < N) {
                if (L[I2] < MinAs && L[I2] >= PR1) {
                    MinAs = L[I2];
                    ms = W[I2];
                    mt = I2;
                }
                I2 = I2 + 1;
            }

            // No wire met the requirement, so the method stops without adding mesh.
            if (double.IsPositiveInfinity(MinAs)) {
                return;
            }

            double MinI = double.PositiveInfinity;
            double MaxI = 0;
            int mw = 0;
            int I3 = 0;
            while (I3 < N) {
                // Same selection for the height direction; mw and MaxI hold the cross wire index
                // and spacing.
                if (A2[I3] < MinI && A2[I3] >= PR2) {
                    MinI = A2[I3];
                    MaxI = W2[I3];
                    mw = I3;
                }
                I3 = I3 + 1;
            }

            if (double.IsPositiveInfinity(MinI)) {
                return;
            }

            double EndsH = 1.5;
            double EndsV = PanelT - 1.5;

            // With exactly two strand layers, each sheet sits just inside a layer: that layer's
            // depth minus half the strand diameter minus half the line wire diameter. The
            // shallower layer sets EndsH. Otherwise the defaults of 1.5 and PanelT - 1.5 apply.
            if (mbr.StrandGridReinforcement.Count == 2) {
                double n1 = mbr.StrandGridReinforcement[0].Depth;
                double q = mbr.StrandGridReinforcement[0].Diameter;
                double n2 = mbr.StrandGridReinforcement[1].Depth;
                double r = mbr.StrandGridReinforcement[1].Diameter;
                if (n1 < n2) {
                    EndsH = n1 - q / 2 - wMat[mt, 1] / 2;
                    EndsV = n2 - r / 2 - wMat[mt, 1] / 2;
                } else {
                    EndsH = n2 - r / 2 - wMat[mt, 1] / 2;
                    EndsV = n1 - q / 2 - wMat[mt, 1] / 2;
                }

                // Rounds down to a multiple of 0.125; for example, 1.5 - 0.1875 - 0.089 = 1.223
                // becomes 1.125.
                EndsH = Math.Floor(EndsH / 0.125) * 0.125;
                EndsV = Math.Floor(EndsV / 0.125) * 0.125;
            }

            MeshSheetReinforcement H = new MeshSheetReinforcement();
            H.Depth = EndsH;
            H.LocFromLeft = edge;
            H.LocFromRight = edge;
            H.StartFromBottom = edge;
            H.EndFromTop = edge;
            // Wire sizes are stored as area times 100, so a 0.04 wire becomes 4.
            H.LineWireSize = wMat[mt, 0] * 100;
            H.LineWireSpacing = ms;
            H.CrossWireSize = wMat[mw, 0] * 100;
            H.CrossWireSpacing = MaxI;
            mbr.MeshGridReinforcement.Add(H);
            MeshSheetReinforcement T = new MeshSheetReinforcement();
            T.Depth = EndsV;
            T.LocFromLeft = edge;
            T.LocFromRight = edge;
            T.StartFromBottom = edge;
            T.EndFromTop = edge;
            T.LineWireSize = wMat[mt, 0] * 100;
            T.LineWireSpacing = ms;
            T.CrossWireSize = wMat[mw, 0] * 100;
            T.CrossWireSpacing = MaxI;
            mbr.MeshGridReinforcement.Add(T); // Places supplementary reinforcement into the wall
        }
        /// <summary>
        /// Replaces all strands with two equal layers. For each candidate strand in pMat (area,
        /// diameter), it finds the even strand count that carries the panel force, then scores the
        /// candidates and places half the chosen count in each layer.
        /// </summary>
        public void AddMinimumPretressExecute(DataGrid grid) {
            CompressionMember mbr = Project.Member;
            mbr.StrandGridReinforcement.Clear();

            double[,] pMat = new double[3, 2] { { 0.085, 0.375 }, { 0.115, 0.4375 }, { 0.153, 0.5 } };

            int n = pMat.GetLength(0);
            int[] N = new int[n];
            double[] Vp = new double[n];
            double PanelWidth = mbr.PanelWidth * 12;
            double PanelL = PanelWidth;
            double PanelT = mbr.PanelThickness - (mbr.NoOfWythes > 1 ? mbr.InsulationThickness : 0);
            double A = PanelL * PanelT;

            foreach (MemberLegs leg in mbr.Legs) {
                A += leg.Depth * 0.5 * (leg.ExteriorWidth + leg.InteriorWidth);
            }
            foreach (VoidLocation voidL in mbr.VoidLocations) {
                A -= (voidL.NoOfVoids * (voidL.Designation.Width * voidL.Designation.Height / 4) * Math.PI); // Cross-sectional area of voids;
            }

            double Ply = 225;
            double PnFactor = 0.15;
            double PsFactor = 0.75;
            double PlCext = A * Ply;

            int I1 = 0;
            while (I1 < n) {
                double Mpns = ((Steel)mbr.PrestressData).Ultimate * (1 - PnFactor) * pMat[I1, 0] * PsFactor;
                // PlCext / Mpns is halved, rounded up and doubled, so the count is always even;
                // for example, 9.2 becomes 10. It is then raised to at least 4.
                int Np = (int)Math.Ceiling(PlCext / Mpns / 2) * 2;
                Np = Math.Max(Np, 4);
                N[I1] = Np;
                Vp[I1] = pMat[I1, 0] * Np; // Find area of chosen prestress
                I1 = I1 + 1;
            }

            int MinW = 0; // Index of minimum weight of possible selections
            int MaxN = N.Min();
            double MinV = Vp.Min();
            double MinJ = double.PositiveInfinity; // Combination Minimum weight and minimum area
            double k1 = 0.3; // Weight of strand count
            double k2 = 1.0; // Weight of strand area
                             // Iterate through the strands
            int I2 = 0;
            while (I2 < n) {
                // The score adds 0.3 times the count relative to the smallest count and 1.0 times
                // the area relative to the smallest area. Because the comparison is >=, a tie goes
                // to the later, larger strand.
                double J = k1 * ((double)N[I2] / MaxN) + k2 * Vp[I2] / MinV;
                if (MinJ >= J) {
                    MinJ = J;
                    MinW = I2;
                }
                I2 = I2 + 1;
            }

            // The even count is split evenly between the two layers added below.
            int NumStrands = N[MinW] / 2;
            double EndsH = 1.5;
            double EndsV = mbr.PanelThickness - 1.5;
            // A multi-wythe panel puts each layer at mid-depth of a wythe, and TopInForm decides
            // which wythe is nearer depth zero. A single-wythe panel uses 1.5 from each face.
            if (mbr.NoOfWythes > 1) {
                if (mbr.TopInForm == SideLocation.Interior) {
                    EndsH = mbr.InteriorWytheThickness / 2;
                    EndsV = mbr.PanelThickness - mbr.ExteriorWytheThickness / 2;
                } else {
                    EndsH = mbr.ExteriorWytheThickness / 2;
                    EndsV = mbr.PanelThickness - mbr.InteriorWytheThickness / 2;
                }
            }

            // Both layers use a 0.75 pull and no debonding, differing only in depth.
            mbr.StrandGridReinforcement.Add(new StrandReinforcement(Project.Member) { Area = pMat[MinW, 0], Diameter = pMat[MinW, 1], LengthDebondingBot = 0, LengthDebondingTop = 0, PullPercent = 0.75, Depth = EndsH, NoOfStrands = NumStrands });
            mbr.StrandGridReinforcement.Add(new StrandReinforcement(Project.Member) { Area = pMat[MinW, 0], Diameter = pMat[MinW, 1], LengthDebondingBot = 0, LengthDebondingTop = 0, PullPercent = 0.75, Depth = EndsV, NoOfStrands = NumStrands });
        }
        public void ClearMeshReinfExecute() {
            Project.Member.MeshGridReinforcement.Clear();
        }
        public void ClearStrandReinfExecute() {
            Project.Member.StrandGridReinforcement.Clear();
        }
        /// <summary>
        /// Adds a strand with whatever defaults its constructor sets for the current member.
        /// </summary>
        public void AddStrandReinfExecute() {
            StrandReinforcement newStrandReinf = new StrandReinforcement(Project.Member);
            Project.Member.StrandGridReinforcement.Add(newStrandReinf);
        }

        /// <summary>
        /// Adding stays enabled only while a project is loaded and the list holds fewer than 25
        /// entries.
        /// </summary>
        public bool MeshCanBeAdded() {
            return Project != null && Project.Member.MeshGridReinforcement.Count < 25;
        }
        /// <summary>
        /// Only the bound selection property is checked; the grid argument is ignored.
        /// </summary>
        public bool MeshReinfSelected(DataGrid grid) {
            return SelectedMeshReinf != null;
        }
        public bool MildCanBeAdded() {
            return Project != null && Project.Member.MildGridReinforcement.Count < 25;
        }
        public bool MildReinfSelected(DataGrid grid) {
            return SelectedMildReinf != null;
        }

        /// <summary>
        /// Removes the grid's first selected item until none are left. The loop ends only if each
        /// removal from the bound collection also drops that item from grid.SelectedItems.
        /// </summary>
        public void RemoveMeshReinfExecute(DataGrid grid) {
            while (grid.SelectedItems.Count > 0) {
                Project.Member.MeshGridReinforcement.Remove((MeshSheetReinforcement)grid.SelectedItems[0]);
            }
        }
        public void RemoveMildReinfExecute(DataGrid grid) {
            while (grid.SelectedItems.Count > 0) {
                Project.Member.MildGridReinforcement.Remove((MildRebarReinforcement)grid.SelectedItems[0]);
            }
        }
        public void RemoveStrandReinfExecute(DataGrid grid) {
            while (grid.SelectedItems.Count > 0) {
                Project.Member.StrandGridReinforcement.Remove((StrandReinforcement)grid.SelectedItems[0]);
            }
        }

        /// <summary>
        /// Same 25-entry limit as for mesh and mild bars.
        /// </summary>
        public bool StrandCanBeAdded() {
            return Project != null && Project.Member.StrandGridReinforcement.Count < 25;
        }
        public bool StrandReinfSelected(DataGrid grid) {
            return SelectedStrandReinf != null;
        }
        #endregion
    }
}
