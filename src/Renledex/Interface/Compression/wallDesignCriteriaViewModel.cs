/*
 * Backs a view that edits the strength and service load-combination lists of the current project's
 * member. The constructor builds four commands. Two append a new combination to the strength or
 * service list while that list holds fewer than 12 entries. Two remove every row selected in a
 * DataGrid passed as the command parameter, and are enabled only while the matching
 * selected-combination property is non-null. Two further methods replace a whole list with preset
 * factor sets chosen by the member's Spec. Apart from the two can-add checks, every action
 * dereferences Project and Project.Member without a null test.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Renledex.Core.Force;
using Renledex.Core.Members;

namespace Renledex.Interface.Compression
{
    /// <summary>
    /// Implements INotifyPropertyChanged so the two selection properties can raise change notices
    /// through NotifyPropertyChanged.
    /// </summary>
    public class wallDesignCriteriaViewModel : CompressionProjectItem, INotifyPropertyChanged
    {
        #region Commands
        /// <summary>
        /// Set in the constructor; runs AddLoadCombinationExecte only when CanAddLoadCombination
        /// returns true.
        /// </summary>
        public ICommand AddCombination { get; set; }

        public ICommand AddServiceCombination { get; set; }

        /// <summary>
        /// Set in the constructor; the execute and can-execute methods both receive the DataGrid
        /// given as the command parameter.
        /// </summary>
        public ICommand RemoveCombination { get; set; }

        public ICommand RemoveServiceCombination { get; set; }

        public wallDesignCriteriaViewModel()
        {
            // The add commands take no parameter. The remove commands below are typed on DataGrid
            // because their execute methods need the grid's SelectedItems.
            AddCombination = new Core.RelayCommand(AddLoadCombinationExecte, CanAddLoadCombination);
            AddServiceCombination = new Core.RelayCommand(AddServiceLoadCombinationExecute, CanAddServiceLoadCombination);
            // The can-execute predicates of the remove commands receive the same grid but ignore
            // it and test the selected-combination property instead.
            RemoveCombination = new Core.RelayCommand<DataGrid>(RemoveLoadCombinationExecute, LoadCombinationsSelected);
            RemoveServiceCombination = new Core.RelayCommand<DataGrid>(RemoveServiceLoadCombinationExecute, ServiceLoadCombinationsSelected);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Backing field for the strength combination currently selected; null disables
        /// RemoveCombination.
        /// </summary>
        private LoadCombination selectedLoadCombination;
        public LoadCombination SelectedLoadCombination
        {
            get { return selectedLoadCombination; }
            set
            {
                // A change notice is raised only when the reference actually changes, so setting
                // the same combination again sends nothing.
                if (selectedLoadCombination != value)
                {
                    selectedLoadCombination = value;
                    NotifyPropertyChanged("SelectedLoadCombinations");
                }
            }
        }
        /// <summary>
        /// Backing field for the selected service combination; null disables
        /// RemoveServiceCombination.
        /// </summary>
        private LoadCombination selectedServiceLoadCombination;
        public LoadCombination SelectedServiceLoadCombination
        {
            get { return selectedServiceLoadCombination; }
            set
            {
                if (selectedServiceLoadCombination != value)
                {
                    selectedServiceLoadCombination = value;
                    NotifyPropertyChanged("SelectedServiceLoadCombinations");
                }
            }
        }

        #endregion

        #region Methods

        #region strength combinations
        /// <summary>
        /// Appends a new strength combination. Project is not null-checked here; only
        /// CanAddLoadCombination tests it.
        /// </summary>
        public void AddLoadCombinationExecte()
        {
            Project.Member.StrengthCombinations.AddLoadCombination();
        }
        public void AddServiceLoadCombinationExecute()
        {
            Project.Member.ServiceCombinations.AddLoadCombination();
        }
        /// <summary>
        /// The &amp;&amp; short-circuits, so Project.Member is not read when Project is null. With
        /// 11 combinations the command is enabled and with 12 it is disabled, so this command
        /// cannot grow the list past 12. LoadDefaultCombinationsExecute does not consult this
        /// limit.
        /// </summary>
        public bool CanAddLoadCombination()
        {
            return (Project != null && Project.Member.StrengthCombinations.Collection.Count < 12);
        }
        /// <summary>
        /// Same null test and 12-entry cap, applied to the service list.
        /// </summary>
        public bool CanAddServiceLoadCombination()
        {
            return (Project != null && Project.Member.ServiceCombinations.Collection.Count < 12);
        }

        /// <summary>
        /// Clears the strength list, then refills it with preset factors for the member's Spec; a
        /// Spec outside the four cases leaves the list empty. Factors not assigned keep whatever
        /// value AddLoadCombination gives a new combination. Entries appear in the order they are
        /// added here, not in requirement-number order: for ACI_318_11 the list reads Req.1, 2, 4,
        /// 5.6.d, 5.6.a, 3, 5.6.c, 5.6.b.
        /// </summary>
        public void LoadDefaultCombinationsExecute()
        {
            // Clearing first makes the method repeatable: a second run yields the same entries
            // again rather than doubling the list.
            Project.Member.StrengthCombinations.Collection.Clear();
            switch (Project.Member.Spec)
            {
                // ACI_318_11 and ACI_318_14 get identical sets of eight combinations. They assign
                // D, L, R, W and E but never H_Max or H_Min.
                case MemberSpecifications.ACI_318_11:
                    {
                        //ULS
                        //Req.1
                        Project.Member.StrengthCombinations.AddLoadCombination().D = 1.4;
                        //Req.2
                        LoadCombination req2 = Project.Member.StrengthCombinations.AddLoadCombination();
                        req2.D = 1.2;
                        req2.L = 1.6;
                        req2.R = 0.5;
                        //Req.4
                        LoadCombination req4 = Project.Member.StrengthCombinations.AddLoadCombination();
                        req4.D = 1.2;
                        req4.R = 1.6;
                        req4.L = 1;
                        //Req.5.6.d
                        LoadCombination req56d = Project.Member.StrengthCombinations.AddLoadCombination();
                        req56d.D = 1.2;
                        req56d.R = 1.6;
                        req56d.W = 0.5;
                        //Req.5.6.a
                        LoadCombination req56a = Project.Member.StrengthCombinations.AddLoadCombination();
                        req56a.D = 1.2;
                        req56a.W = 1;
                        req56a.L = 1;
                        req56a.R = 0.5;
                        //Req.3
                        LoadCombination req3 = Project.Member.StrengthCombinations.AddLoadCombination();
                        req3.D = 1.2;
                        req3.E = 1;
                        req3.L = 1;
                        req3.R = 0.2;
                        //Req.5.6.c
                        LoadCombination req56c = Project.Member.StrengthCombinations.AddLoadCombination();
                        // Req.5.6.c and Req.5.6.b are the only combinations here with D at 0.9
                        // instead of 1.2 or 1.4.
                        req56c.D = 0.9;
                        req56c.W = 1;
                        //Req.5.6.b
                        LoadCombination req56b = Project.Member.StrengthCombinations.AddLoadCombination();
                        req56b.D = 0.9;
                        req56b.E = 1;
                        break;
                    }
                case MemberSpecifications.ACI_318_14:
                    {
                        //ULS
                        //Req.1
                        Project.Member.StrengthCombinations.AddLoadCombination().D = 1.4;
                        //Req.2
                        LoadCombination req2 = Project.Member.StrengthCombinations.AddLoadCombination();
                        req2.D = 1.2;
                        req2.L = 1.6;
                        req2.R = 0.5;
                        //Req.4
                        LoadCombination req4 = Project.Member.StrengthCombinations.AddLoadCombination();
                        req4.D = 1.2;
                        req4.R = 1.6;
                        req4.L = 1;
                        //Req.5.6.d
                        LoadCombination req56d = Project.Member.StrengthCombinations.AddLoadCombination();
                        req56d.D = 1.2;
                        req56d.R = 1.6;
                        req56d.W = 0.5;
                        //Req.5.6.a
                        LoadCombination req56a = Project.Member.StrengthCombinations.AddLoadCombination();
                        req56a.D = 1.2;
                        req56a.W = 1;
                        req56a.L = 1;
                        req56a.R = 0.5;
                        //Req.3
                        LoadCombination req3 = Project.Member.StrengthCombinations.AddLoadCombination();
                        req3.D = 1.2;
                        req3.E = 1;
                        req3.L = 1;
                        req3.R = 0.2;
                        //Req.5.6.c
                        LoadCombination req56c = Project.Member.StrengthCombinations.AddLoadCombination();
                        req56c.D = 0.9;
                        req56c.W = 1;
                        //Req.5.6.b
                        LoadCombination req56b = Project.Member.StrengthCombinations.AddLoadCombination();
                        req56b.D = 0.9;
                        req56b.E = 1;
                        break;
                    }
                // ACI_318_08 sets H_Max and H_Min explicitly on all eight combinations. H_Min is
                // always 0, and H_Max is 1.6 only in Req.2, 5.6.c and 5.6.b and 0 elsewhere. Its
                // wind factors are 0.8 and 1.6 where the 11 and 14 cases use 0.5 and 1.
                case MemberSpecifications.ACI_318_08:
                    {
                        //ULS
                        //Req.1
                        LoadCombination req1 = Project.Member.StrengthCombinations.AddLoadCombination();
                        req1.D = 1.4;
                        req1.H_Max = 0;
                        req1.H_Min = 0;
                        //Req.2
                        LoadCombination req2 = Project.Member.StrengthCombinations.AddLoadCombination();
                        req2.D = 1.2;
                        req2.L = 1.6;
                        req2.H_Max = 1.6;
                        req2.H_Min = 0;
                        req2.R = 0.5;
                        //Req.4
                        LoadCombination req4 = Project.Member.StrengthCombinations.AddLoadCombination();
                        req4.D = 1.2;
                        req4.R = 1.6;
                        req4.L = 1;
                        req4.H_Max = 0;
                        req4.H_Min = 0;
                        //Req.5.6.d
                        LoadCombination req56d = Project.Member.StrengthCombinations.AddLoadCombination();
                        req56d.D = 1.2;
                        req56d.R = 1.6;
                        req56d.W = 0.8;
                        req56d.H_Max = 0;
                        req56d.H_Min = 0;
                        //Req.5.6.a
                        LoadCombination req56a = Project.Member.StrengthCombinations.AddLoadCombination();
                        req56a.D = 1.2;
                        req56a.W = 1.6;
                        req56a.L = 1;
                        req56a.R = 0.5;
                        req56a.H_Max = 0;
                        req56a.H_Min = 0;
                        //Req.3
                        LoadCombination req3 = Project.Member.StrengthCombinations.AddLoadCombination();
                        req3.D = 1.2;
                        req3.E = 1;
                        req3.L = 1;
                        req3.R = 0.2;
                        req3.H_Max = 0;
                        req3.H_Min = 0;
                        //Req.5.6.c
                        LoadCombination req56c = Project.Member.StrengthCombinations.AddLoadCombination();
                        req56c.D = 0.9;
                        req56c.W = 1.6;
                        req56c.H_Max = 1.6;
                        req56c.H_Min = 0;
                        //Req.5.6.b
                        LoadCombination req56b = Project.Member.StrengthCombinations.AddLoadCombination();
                        req56b.D = 0.9;
                        req56b.E = 1;
                        req56b.H_Max = 1.6;
                        req56b.H_Min = 0;
                        break;
                    }
                // ACI_318_05 repeats the first five ACI_318_08 combinations with identical factors
                // and adds no Req.3, 5.6.c or 5.6.b, so the list ends with five entries.
                case MemberSpecifications.ACI_318_05:
                    {
                        //ULS
                        //Req.1
                        LoadCombination req1 = Project.Member.StrengthCombinations.AddLoadCombination();
                        req1.D = 1.4;
                        req1.H_Max = 0;
                        req1.H_Min = 0;
                        //Req.2
                        LoadCombination req2 = Project.Member.StrengthCombinations.AddLoadCombination();
                        req2.D = 1.2;
                        req2.L = 1.6;
                        req2.H_Max = 1.6;
                        req2.H_Min = 0;
                        req2.R = 0.5;
                        //Req.4
                        LoadCombination req4 = Project.Member.StrengthCombinations.AddLoadCombination();
                        req4.D = 1.2;
                        req4.R = 1.6;
                        req4.L = 1;
                        req4.H_Max = 0;
                        req4.H_Min = 0;
                        //Req.5.6.d
                        LoadCombination req56d = Project.Member.StrengthCombinations.AddLoadCombination();
                        req56d.D = 1.2;
                        req56d.R = 1.6;
                        req56d.W = 0.8;
                        req56d.H_Max = 0;
                        req56d.H_Min = 0;
                        //Req.5.6.a
                        LoadCombination req56a = Project.Member.StrengthCombinations.AddLoadCombination();
                        req56a.D = 1.2;
                        req56a.W = 1.6;
                        req56a.L = 1;
                        req56a.R = 0.5;
                        req56a.H_Max = 0;
                        req56a.H_Min = 0;
                        break;
                    }
            }

        }
        /// <summary>
        /// Clears the service list and adds a single combination with every factor 1 except H_Min,
        /// which is 0. The factors are the same for all four specs, and any other Spec leaves the
        /// list empty.
        /// </summary>
        public void LoadDefaultServiceCombinationsExecute()
        {
            // Because the list is cleared first, running this twice still leaves one combination,
            // not two.
            Project.Member.ServiceCombinations.Collection.Clear();
            switch (Project.Member.Spec)
            {
                case MemberSpecifications.ACI_318_11:
                    {
                        //SLS
                        LoadCombination service = Project.Member.ServiceCombinations.AddLoadCombination();
                        service.D = 1;
                        service.L = 1;
                        service.R = 1;
                        service.W = 1;
                        service.E = 1;
                        service.T = 1;
                        service.H_Min = 0;
                        service.H_Max = 1;
                        break;
                    }
                case MemberSpecifications.ACI_318_14:
                    {
                        //SLS
                        LoadCombination service = Project.Member.ServiceCombinations.AddLoadCombination();
                        service.D = 1;
                        service.L = 1;
                        service.R = 1;
                        service.W = 1;
                        service.E = 1;
                        service.T = 1;
                        service.H_Min = 0;
                        service.H_Max = 1;
                        break;
                    }
                case MemberSpecifications.ACI_318_08:
                    {
                        //SLS
                        LoadCombination service = Project.Member.ServiceCombinations.AddLoadCombination();
                        service.D = 1;
                        service.L = 1;
                        service.R = 1;
                        service.W = 1;
                        service.E = 1;
                        service.T = 1;
                        service.H_Min = 0;
                        service.H_Max = 1;
                        break;
                    }
                case MemberSpecifications.ACI_318_05:
                    {
                        LoadCombination service = Project.Member.ServiceCombinations.AddLoadCombination();
                        service.D = 1;
                        service.L = 1;
                        service.R = 1;
                        service.W = 1;
                        service.E = 1;
                        service.T = 1;
                        service.H_Min = 0;
                        service.H_Max = 1;
                        break;
                    }
            }

        }

        /// <summary>
        /// Removes every row selected in the grid from the strength list. Each pass takes index 0
        /// instead of using foreach, because the removals change SelectedItems while it is being
        /// walked. The loop ends only if removing an item from the strength collection also drops
        /// it from grid.SelectedItems, as happens when the grid displays that collection. Each
        /// selected item must be a LoadCombination or the cast throws.
        /// </summary>
        public void RemoveLoadCombinationExecute(DataGrid grid)
        {
            while (grid.SelectedItems.Count > 0)
                Project.Member.StrengthCombinations.Collection.Remove((LoadCombination)grid.SelectedItems[0]);
        }
        /// <summary>
        /// Same removal loop for the service list. The grid must be the one showing
        /// ServiceCombinations, since removing from that collection is what empties its selection.
        /// </summary>
        public void RemoveServiceLoadCombinationExecute(DataGrid grid)
        {
            while (grid.SelectedItems.Count > 0)
                Project.Member.ServiceCombinations.Collection.Remove((LoadCombination)grid.SelectedItems[0]);
        }

        /// <summary>
        /// The grid parameter is not read. Enablement follows SelectedLoadCombination alone, so the
        /// command stays disabled until that property holds a non-null combination.
        /// </summary>
        private bool LoadCombinationsSelected(DataGrid grid)
        {
            return (SelectedLoadCombination != null);
        }
        /// <summary>
        /// Mirrors LoadCombinationsSelected for the service list, ignoring the grid and testing
        /// SelectedServiceLoadCombination.
        /// </summary>
        private bool ServiceLoadCombinationsSelected(DataGrid grid)
        {
            return (SelectedServiceLoadCombination != null);
        }
        #endregion

        #endregion
    }
}
