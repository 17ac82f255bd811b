/*
 * Backs the editing view for a compression wall: loads, stacked panels and restraints, all held in
 * collections on Project.Member. The constructor wires commands to execute methods. The
 * can-execute checks cap how many items may be added and enable removal only while the matching
 * Selected property is non-null. Add methods append or insert a new entity and then renumber IDs.
 * Remove methods drain the DataGrid's multi-selection from the collection. The static
 * PanelFromDisk helper builds a panel from a project file chosen by the user.
 */
using Renledex.Core.BoundaryConditions;
using Renledex.Core.Entity;
using Renledex.Core.Force;
using Renledex.Core.Math;
using static Renledex.Core.Members.CompressionMember;
using Renledex.Core.Project;
using CallaDor;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Renledex.Interface.Compression
{
    public class wallModelViewModel : CompressionProjectItem, INotifyPropertyChanged
    {
        private ConcentratedLoadEntity selectedConcLoad;

        private WindLoadEntity selectedDistLoad;

        private StructuralSegment selectedPanel;

        private Restraint selectedRestraint;

        public ICommand AddConcLoad { get; set; }

        public ICommand AddDistLoad { get; set; }

        public ICommand AddPanelAbove { get; set; }

        public ICommand AddPanelBelow { get; set; }

        public ICommand AddRestraint { get; set; }

        public ICommand AddSurchargeLoad { get; set; }

        public ICommand AddVertDistLoad { get; set; }

        public ICommand CopyPanelAbove { get; set; }

        public ICommand CopyPanelBelow { get; set; }

        public ICommand OpenPanelAbove { get; set; }

        public ICommand OpenPanelBelow { get; set; }

        public ICommand RemoveConcLoad { get; set; }

        public ICommand RemoveDistLoad { get; set; }

        public ICommand RemovePanelAbove { get; set; }

        public ICommand RemovePanelBelow { get; set; }

        public ICommand RemoveRestraint { get; set; }

        public ICommand RemoveSurchargeLoad { get; set; }

        public ICommand RemoveVertDistLoad { get; set; }

        /// <summary>
        /// The commands that have an Execute method below; the others stay unset.
        /// </summary>
        public wallModelViewModel()
        {
            // Every remove command takes the DataGrid as its parameter, so its execute method can
            // read the grid's full multi-selection rather than only the single Selected property.
            AddConcLoad = new Core.RelayCommand(AddConcLoadExecute, ConcLoadCanBeAdded);
            AddDistLoad = new Core.RelayCommand(AddDistLoadExecute, DistLoadCanBeAdded);
            // Both ways of adding a panel above share PanelCanBeAdded, so the eight-panel cap
            // holds whether the panel is blank or built in the dialog.
            AddPanelAbove = new Core.RelayCommand(AddPanelAboveExecute, PanelCanBeAdded);
            OpenPanelAbove = new Core.RelayCommand(OpenPanelAboveExecute, PanelCanBeAdded);
            AddRestraint = new Core.RelayCommand(AddRestraintExecute, RestraintCanBeAdded);
            RemoveConcLoad = new Core.RelayCommand<DataGrid>(RemoveConcLoadExecute, ConcLoadsSelected);
            RemoveDistLoad = new Core.RelayCommand<DataGrid>(RemoveDistLoadExecute, DistLoadsSelected);
            RemovePanelAbove = new Core.RelayCommand<DataGrid>(RemovePanelExecute, PanelsSelected);
            RemoveRestraint = new Core.RelayCommand<DataGrid>(RemoveRestraintExecute, RestraintsSelected);
        }

        public ConcentratedLoadEntity SelectedConcLoad
        {
            get { return selectedConcLoad; }
            set
            {
                // The casts to object make this a reference comparison that skips any overloaded
                // equality, and an event is raised only when a different instance or null is
                // assigned; the three setters below follow the same pattern.
                if ((object)selectedConcLoad != (object)value)
                {
                    selectedConcLoad = value;
                    NotifyPropertyChanged("SelectedConcLoads");
                }
            }
        }

        public WindLoadEntity SelectedDistLoad
        {
            get { return selectedDistLoad; }
            set
            {
                if ((object)selectedDistLoad != (object)value)
                {
                    selectedDistLoad = value;
                    NotifyPropertyChanged("SelectedDistLoads");
                }
            }
        }

        public StructuralSegment SelectedPanel
        {
            get { return selectedPanel; }
            set
            {
                if ((object)selectedPanel != (object)value)
                {
                    selectedPanel = value;
                    NotifyPropertyChanged("SelectedPanels");
                }
            }
        }

        public Restraint SelectedRestraint
        {
            get { return selectedRestraint; }
            set
            {
                if ((object)selectedRestraint != (object)value)
                {
                    selectedRestraint = value;
                    NotifyPropertyChanged("SelectedRestraints");
                }
            }
        }

        /// <summary>
        /// Numbers entries by their current position from 1, so three loads with prefix P become
        /// P1, P2 and P3; IDs already set are overwritten.
        /// </summary>
        public static void AssignIDs<T>(ObservableCollection<T> coll, string prefix) where T : StaticEntity
        {
            for (int i = 0; i < coll.Count; ++i)
                coll[i].ID = prefix + (i + 1).ToString();
        }

        public void AddConcLoadExecute()
        {
            ConcentratedLoadEntity entity = new ConcentratedLoadEntity();
            // The load is appended before renumbering, so with P1 and P2 present it becomes P3.
            Project.Member.ConcLoadEntities.Add(entity);
            AssignIDs(Project.Member.ConcLoadEntities, "P");
        }

        public void AddDistLoadExecute()
        {
            WindLoadEntity entity = new WindLoadEntity();
            // Same pattern with prefix W; DistLoadCanBeAdded caps this list at five.
            Project.Member.DistLoadEntities.Add(entity);
            AssignIDs(Project.Member.DistLoadEntities, "W");
        }

        public void AddPanelAboveExecute()
        {
            StructuralSegment entity = GetDefaultSection();
            new Restraint();
            // The label counts panels before insertion, so with two panels the new one is P3, even
            // though it goes to the top.
            entity.Label = "P" + (Project.Member.StructuralSegments.Count + 1).ToString();
            // Index 0 places the panel first in the list, which is what makes it the panel above.
            Project.Member.StructuralSegments.Insert(0, entity);
        }

        public void AddRestraintExecute()
        {
            var entity = new Restraint { DoF = DegreesOfFreedom.XTranslation };
            var bottomOfWall = 0d;
            // bottomOfWall is the total length of all panels; with no panels it stays 0.
            foreach (StructuralSegment panel in Project.Member.StructuralSegments) bottomOfWall += panel.Length;
            // With panels of length 3 and 4 the total is 7, so the restraint is placed at X = 5.
            entity.Location.X = bottomOfWall - 2d;
            Project.Member.Restraints.Add(entity);
            // An empty prefix gives restraints the plain IDs 1, 2, 3 and so on.
            AssignIDs(Project.Member.Restraints, "");
        }

        public bool ConcLoadCanBeAdded()
        {
            // The null test short-circuits before Project.Member is read; at 14 loads one more may
            // be added, and at 15 the command disables.
            return Project != null && Project.Member.ConcLoadEntities.Count < 15;
        }

        public bool ConcLoadsSelected(DataGrid grid)
        {
            // The grid argument is ignored; enablement follows only SelectedConcLoad.
            return SelectedConcLoad != null;
        }

        public bool DistLoadCanBeAdded()
        {
            return Project != null && Project.Member.DistLoadEntities.Count < 5;
        }

        public bool DistLoadsSelected(DataGrid grid)
        {
            return SelectedDistLoad != null;
        }

        public void MovePanelDownExecute()
        {
            StructuralSegment panel = SelectedPanel;

            Int32 oldIndex = Project.Member.StructuralSegments.IndexOf(panel);
            Int32 newIndex = oldIndex + 1;
            // The clamp keeps the last panel in place: with four panels, index 3 gives newIndex 4,
            // clamped to 3, so Move(3, 3) changes nothing.
            newIndex = System.Math.Min(newIndex, Project.Member.StructuralSegments.Count - 1);

            Project.Member.StructuralSegments.Move(oldIndex, newIndex);
        }

        public void MovePanelUpExecute()
        {
            StructuralSegment panel = SelectedPanel;

            Int32 oldIndex = Project.Member.StructuralSegments.IndexOf(panel);
            Int32 newIndex = oldIndex - 1;
            // The clamp at 0 leaves the first panel where it is.
            newIndex = System.Math.Max(newIndex, 0);

            Project.Member.StructuralSegments.Move(oldIndex, newIndex);
        }

        public void OpenPanelAboveExecute()
        {
            winStackedPanelInput win = new winStackedPanelInput();
            // ShowDialog returns a nullable bool, and only an explicit true is treated as
            // acceptance.
            Boolean? success = win.ShowDialog();

            if (success != null && (Boolean)success == true)
            {
                StructuralSegment panel = win.GetStructuralSegment();

                if (panel != null)
                {

                    // The dialog's own label is kept in brackets, so with two panels a dialog
                    // label X becomes "P3 (X)".
                    panel.Label = "P" + (Project.Member.StructuralSegments.Count + 1) + String.Format(" ({0})", panel.Label);
                    Project.Member.StructuralSegments.Insert(0, panel);
                }
            }
        }

        public bool PanelCanBeAdded()
        {
            return Project != null && Project.Member.StructuralSegments.Count < 8;
        }

        public bool PanelsSelected(DataGrid grid)
        {
            return SelectedPanel != null;
        }

        /// <summary>
        /// Removes every selected row, not just SelectedConcLoad. The loop relies on each removal
        /// from the bound collection taking that item out of grid.SelectedItems.
        /// </summary>
        public void RemoveConcLoadExecute(DataGrid grid)
        {
            while (grid.SelectedItems.Count > 0) Project.Member.ConcLoadEntities.Remove((ConcentratedLoadEntity)grid.SelectedItems[0]);
            // Renumbering closes gaps: removing P2 from P1 to P3 leaves P1 and P2.
            AssignIDs(Project.Member.ConcLoadEntities, "P");
        }

        public void RemoveDistLoadExecute(DataGrid grid)
        {
            while (grid.SelectedItems.Count > 0) Project.Member.DistLoadEntities.Remove((WindLoadEntity)grid.SelectedItems[0]);
            AssignIDs(Project.Member.DistLoadEntities, "W");
        }

        public void RemovePanelExecute(DataGrid grid)
        {
            // A first pass takes panels labelled "Current" out of the selection, so the removal
            // loop below leaves them in the wall.
            for (int i = 0; i < grid.SelectedItems.Count; ++i)
            {
                StructuralSegment panel = grid.SelectedItems[i] as StructuralSegment;

                if (panel.Label == "Current")
                {
                    grid.SelectedItems.Remove(panel);
                    continue;
                }
            }

            while (grid.SelectedItems.Count > 0) Project.Member.StructuralSegments.Remove((StructuralSegment)grid.SelectedItems[0]);
        }

        public void RemoveRestraintExecute(DataGrid grid)
        {
            while (grid.SelectedItems.Count > 0) Project.Member.Restraints.Remove((Restraint)grid.SelectedItems[0]);
            // Restraints are renumbered with no prefix, matching AddRestraintExecute.
            AssignIDs(Project.Member.Restraints, "");
        }

        public bool RestraintCanBeAdded()
        {
            // Restraints have no cap, and this check stays enabled even when Project is null.
            return true;
        }

        public bool RestraintsSelected(DataGrid grid)
        {
            return SelectedRestraint != null;
        }

        private StructuralSegment GetDefaultSection()
        {
            // Needs Project to be set; the new segment is built on the current member and starts
            // with stiffness multiplier 1 and input allowed.
            return new StructuralSegment(Project.Member)
            {
                StiffMult = 1,
                InputAllowed = true
            };
        }

        /// <summary>
        /// Returns true only when a file was chosen and opened; a file that could not be opened is
        /// refused like a cancelled dialog, with proj and sec null.
        /// </summary>
        public static bool PanelFromDisk(out CompressionProject proj, out StructuralSegment sec)
        {
            // sec is assigned first so it is already null on every path that returns false.
            sec = null;
            OpenFileDialog f = new OpenFileDialog();
            // Only files with the .ewf extension are shown in the dialog.
            f.Filter = "CallaDor File (.ewf)|*.ewf";
            if (f.ShowDialog() == true)
            {
                proj = CompressionProject.OpenFile(f.FileName);

                if (proj != null)
                {
                    // The segment is built on the loaded project's member, with Source pointing to
                    // it and InputAllowed false, unlike the true set by GetDefaultSection.
                    sec = new StructuralSegment(proj.Member);
                    sec.StiffMult = 1;
                    sec.InputAllowed = false;
                    sec.Source = proj.Member;
                    // The panel is labelled with the loaded project's label.
                    sec.Label = proj.Label;
                }

                // A null result from OpenFile leaves sec null and makes the method return false.
                return proj != null;
            }
            else
            {
                // An out parameter must be assigned on every path, so a cancelled dialog sets proj
                // to null here.
                proj = null;
                return false;
            }
        }
    }
}
