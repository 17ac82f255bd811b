/*
 * Holds the editing state for one retaining wall design and the ICommand objects a view binds to
 * for adding and removing entries. The wall member carries concrete, steel materials, slab and
 * stem reinforcement, concentrated and surcharge loads, and load combinations. Each Add method
 * creates an item, subscribes a handler to its PropertyChanged, and appends it to the member's
 * collection; that handler mirrors the item's Selected flag into a private Selected list. The
 * matching CanRemove method enables removal only while that list is non-empty, and the Remove
 * method drains the list, detaching the handler and deleting each item from the collection. Load
 * combinations have no such list and are scanned for Selected directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Renledex.Core.Material;
using Renledex.Core.Members;
using Renledex.Core.Force;
using Renledex.Core.Reinforcement;

namespace Renledex.Core.Project
{
    #region RetainingWallProject Class

    /// <summary>
    /// This class is used to save all the required information regarding RetainingWallProject... 
    /// </summary>
    public class RetainingWallProject : Project
    {
        #region Member Variables

        /// <summary>
        /// Backing field for Member; written only through SetField in the Member setter.
        /// </summary>
        private Wall.RetainingWall retainingWall;

        #endregion Member Variables

        /// <summary>
        /// Step order matters: Member is assigned first because every following collection
        /// assignment goes through it, and the Selected lists are created before the remove
        /// commands whose CanRemove checks read them.
        /// </summary>
        public RetainingWallProject()
        {
            this.Member = new Wall.RetainingWall();
            this.Member.ConcreteProperties = new Concrete();
            this.Member.MildMaterialsProps = new ObservableCollection<Steel>();
            this.Member.SlabReinforcement = new ObservableCollection<RetainingWallReinforcement>();
            this.Member.StemReinforcement = new ObservableCollection<RetainingWallReinforcement>();
            this.Member.ConcLoadEntities = new ObservableCollection<WallConcentratedLoadEntity>();
            this.Member.SurchargeLoadEntities = new ObservableCollection<WallSurchargeLoadEntity>();
            // Setting Spec creates Compliance, which fills LoadCombinations with the code's default
            // combinations; LoadTypes reads Compliance.
            this.Member.Spec = MemberSpecifications.ACI_318_14;
            // Each list holds the items whose Selected flag is currently true, kept in sync by the
            // handlers the Add methods attach; they start empty because the new member's
            // collections are empty.
            this.SelectedConcLoads = new List<WallConcentratedLoadEntity>();
            this.SelectedLoadCombinations = new List<LoadCombination>();
            this.SelectedMildMaterials = new List<Steel>();
            this.SelectedSlabReinf = new List<RetainingWallReinforcement>();
            this.SelectedStemReinf = new List<RetainingWallReinforcement>();
            this.SelectedSurchargeLoads = new List<WallSurchargeLoadEntity>();
            this.AddCombinationCommand = new RelayCommand(() => AddCombination());
            this.AddConcLoadCommand = new RelayCommand(() => AddConcLoad());
            this.AddSlabReinfCommand = new RelayCommand(() => AddSlabReinf());
            this.AddSteelMaterialCommand = new RelayCommand(() => AddSteelMaterial());
            this.AddStemReinfCommand = new RelayCommand(() => AddStemReinf());
            this.AddSurchargeLoadCommand = new RelayCommand(() => AddSurchargeLoad());
            // Remove commands get a CanRemove predicate and a message string besides the action;
            // add commands get only the action.
            this.RemoveCombinationCommand = new RelayCommand(() => RemoveCombination(), CanRemoveCombination, "Please select Load Combination(s) to remove");
            this.RemoveConcLoadCommand = new RelayCommand(() => RemoveConcLoad(), CanRemoveConcLoad, "Please select Concentrated Load(s) to remove");
            this.RemoveSlabReinfCommand = new RelayCommand(() => RemoveSlabReinf(), CanRemoveSlabReinf, "Please select Slab Reinforcement to remove");
            this.RemoveSteelMaterialCommand = new RelayCommand(() => RemoveSteelMaterial(), CanRemoveSteelMaterial, "Please select Steel Material(s) to remove");
            this.RemoveStemReinfCommand = new RelayCommand(() => RemoveStemReinf(), CanRemoveStemReinf, "Please select Stem Reinforcement to remove");
            this.RemoveSurchargeLoadCommand = new RelayCommand(() => RemoveSurchargeLoad(), CanRemoveSurchargeLoad, "Please select Surcharge Load(s) to remove");
        }

        public ICommand AddCombinationCommand { get; set; }
        public ICommand AddConcLoadCommand { get; set; }
        public ICommand AddSlabReinfCommand { get; set; }
        public ICommand AddSteelMaterialCommand { get; set; }
        public ICommand AddStemReinfCommand { get; set; }
        public ICommand AddSurchargeLoadCommand { get; set; }
        public ICommand EditSteelMaterialCommand { get; set; }

        #region RetainingWall Properties

        public Wall.RetainingWall Member
        {
            get
            {
                return retainingWall;
            }
            set
            {
                // SetField receives the field, the new value, retainingWall_PropertyChanged and
                // the name "Member"; that handler is what turns the member's own notifications
                // into prefixed ones.
                SetField(ref retainingWall, value, retainingWall_PropertyChanged, "Member");
            }
        }

        #endregion RetainingWall Properties
        public ICommand RemoveCombinationCommand { get; set; }
        public ICommand RemoveConcLoadCommand { get; set; }
        public ICommand RemoveSlabReinfCommand { get; set; }
        public ICommand RemoveSteelMaterialCommand { get; set; }
        public ICommand RemoveStemReinfCommand { get; set; }
        public ICommand RemoveSurchargeLoadCommand { get; set; }

        /// <summary>
        /// Filled only by the PropertyChanged handlers below; the Remove methods read these lists,
        /// not the member collections, to decide what to delete.
        /// </summary>
        private List<WallConcentratedLoadEntity> SelectedConcLoads { get; set; }

        private List<LoadCombination> SelectedLoadCombinations { get; set; }

        private List<Steel> SelectedMildMaterials { get; set; }

        private List<RetainingWallReinforcement> SelectedSlabReinf { get; set; }

        private List<RetainingWallReinforcement> SelectedStemReinf { get; set; }

        private List<WallSurchargeLoadEntity> SelectedSurchargeLoads { get; set; }

        #region Methods

        public static RetainingWallProject OpenFile(string FileName)
        {
            return null;
        }

        public void AddCombination()
        {
            Member.LoadCombinations.AddLoadCombination();
        }

        /// <summary>
        /// The new load is not preselected, so it enters SelectedConcLoads only once its Selected
        /// flag is set.
        /// </summary>
        public void AddConcLoad()
        {
            WallConcentratedLoadEntity item = new WallConcentratedLoadEntity();
            item.PropertyChanged += AddConcLoad_PropertyChanged;
            // The load case defaults to the Value of the first entry in Member.LoadTypes cast to
            // Enum, so at least one load type must exist when a load is added.
            item.LoadCase = (Enum)Member.LoadTypes[0].Value;
            Member.ConcLoadEntities.Add(item);
        }

        public void AddSlabReinf()
        {
            RetainingWallReinforcement item = new RetainingWallReinforcement();
            item.PropertyChanged += AddSlabReinf_PropertyChanged;
            // With no steel material added yet, SteelMaterial keeps the default
            // RetainingWallReinforcement gives it; otherwise the first material in the list is
            // used.
            if (Member.MildMaterialsProps.Count() > 0)
                item.SteelMaterial = Member.MildMaterialsProps[0];
            Member.SlabReinforcement.Add(item);
        }

        public void AddSteelMaterial()
        {
           Steel item = new Steel();
           item.PropertyChanged += MildMat_PropertyChanged;
           Member.MildMaterialsProps.Add(item);
        }

        public void AddStemReinf()
        {
            RetainingWallReinforcement item = new RetainingWallReinforcement();
            item.PropertyChanged += AddStemReinf_PropertyChanged;
            if (Member.MildMaterialsProps.Count() > 0)
                item.SteelMaterial = Member.MildMaterialsProps[0];
            Member.StemReinforcement.Add(item);
        }

        public void AddSurchargeLoad()
        {
            WallSurchargeLoadEntity item = new WallSurchargeLoadEntity();
            item.PropertyChanged += AddSurchargeLoad_PropertyChanged;
            item.LoadCase = (Enum)Member.LoadTypes[0].Value;
            // The handler is attached before Selected is set to true, so, provided the Selected
            // setter raises PropertyChanged, the new surcharge load lands in
            // SelectedSurchargeLoads at once and enables RemoveSurchargeLoadCommand; with the two
            // lines swapped it would be selected but untracked.
            item.Selected = true;
            Member.SurchargeLoadEntities.Add(item);
        }

        /// <summary>
        /// Returns true at the first combination whose Selected is true, and false for an empty
        /// collection.
        /// </summary>
        public bool CanRemoveCombination()
        {
            int i = 0;
            while (i < Member.LoadCombinations.Collection.Count())
            {
                if (Member.LoadCombinations.Collection[i].Selected == true)
                {
                    return true;
                }
                i++;
            }
            return false;
        }

        /// <summary>
        /// Same non-empty test backs every CanRemove method except CanRemoveCombination.
        /// </summary>
        public bool CanRemoveConcLoad()
        {
            return (SelectedConcLoads.Count() > 0);
        }

        public bool CanRemoveSlabReinf()
        {
            return (SelectedSlabReinf.Count() > 0);
        }

        public bool CanRemoveSteelMaterial()

        {

            return (SelectedMildMaterials.Count() > 0);

        }

        public bool CanRemoveStemReinf()
        {
            return (SelectedStemReinf.Count() > 0);
        }

        public bool CanRemoveSurchargeLoad()
        {
            return (SelectedSurchargeLoads.Count() > 0);

        }

        public void RemoveCombination()
        {
            int i = 0;
            while (i < Member.LoadCombinations.Collection.Count())
            {
                if (Member.LoadCombinations.Collection[i].Selected == true)
                {
                    Member.LoadCombinations.Collection.RemoveAt(i);
                    // Stepping back offsets the i++ below so the element that shifted into slot i
                    // is checked next. Example: [A selected, B selected, C]: i=0 removes A and
                    // stays 0, removes B and stays 0, keeps C, then i becomes 1 and the loop ends
                    // with one combination left.
                    i--;
                }

                i++;
            }
        }

        public void RemoveConcLoad()
        {
            // Count is taken once because the list shrinks while looping. Each pass reads element
            // 0 and sets its Selected to false; through AddConcLoad_PropertyChanged that drops it
            // from SelectedConcLoads, so the next pass sees the next selected load. Example: three
            // selected loads give three passes and leave the list empty. This depends on the
            // Selected setter raising PropertyChanged named "Selected".
            int j = SelectedConcLoads.Count;
            for (int i = 0; i < j; i++)
            {
                WallConcentratedLoadEntity item = SelectedConcLoads[0];
                item.Selected = false;
                // The handler is detached after clearing Selected, not before, because clearing
                // Selected is what takes the item out of SelectedConcLoads; detaching first would
                // leave it in the list.
                item.PropertyChanged -= AddConcLoad_PropertyChanged;
                Member.ConcLoadEntities.Remove(item);
            }
        }

        /// <summary>
        /// Same draining pattern as RemoveConcLoad, applied to SelectedSlabReinf and
        /// SlabReinforcement.
        /// </summary>
        public void RemoveSlabReinf()
        {
            int Count = SelectedSlabReinf.Count;
            for (int i = 0; i < Count; i++)
            {
                RetainingWallReinforcement item = SelectedSlabReinf[0];
                item.Selected = false;
                item.PropertyChanged -= AddSlabReinf_PropertyChanged;
                Member.SlabReinforcement.Remove(item);
            }
        }

        /// <summary>
        /// Same draining pattern for steel materials; reinforcement items that were given a removed
        /// material in AddSlabReinf or AddStemReinf are not changed here.
        /// </summary>
        public void RemoveSteelMaterial()
        {
            int Count = SelectedMildMaterials.Count;
            for (int i = 0; i < Count; i++)
            {
                Steel item = SelectedMildMaterials[0];
                item.Selected = false;
                item.PropertyChanged -= MildMat_PropertyChanged;
                Member.MildMaterialsProps.Remove(item);
            }
        }

        public void RemoveStemReinf()
        {
            int Count = SelectedStemReinf.Count;
            for (int i = 0; i < Count; i++)
            {
                RetainingWallReinforcement item = SelectedStemReinf[0];
                item.Selected = false;
                item.PropertyChanged -= AddStemReinf_PropertyChanged;
                Member.StemReinforcement.Remove(item);
            }
        }

        public void RemoveSurchargeLoad()
        {
            int Count = SelectedSurchargeLoads.Count;

            for (int i = 0; i < Count; i++)
            {
                WallSurchargeLoadEntity item = SelectedSurchargeLoads[0];
                item.Selected = false;
                item.PropertyChanged -= AddSurchargeLoad_PropertyChanged;
                Member.SurchargeLoadEntities.Remove(item);
            }
        }

        public bool SaveFile(string FileName)
        {
            return true;
        }

        /// <summary>
        /// Reacts only to "Selected"; each true notification appends the sender and each false one
        /// removes one occurrence of it.
        /// </summary>
        private void AddConcLoad_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Selected")
            {
                if (((WallConcentratedLoadEntity)sender).Selected)
                    SelectedConcLoads.Add((Core.Force.WallConcentratedLoadEntity)sender);
                else
                    SelectedConcLoads.Remove((Core.Force.WallConcentratedLoadEntity)sender);
            }
        }

        private void AddSlabReinf_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Selected")
            {
                if (((RetainingWallReinforcement)sender).Selected)
                    SelectedSlabReinf.Add((Core.Reinforcement.RetainingWallReinforcement)sender);
                else
                    SelectedSlabReinf.Remove((Core.Reinforcement.RetainingWallReinforcement)sender);
            }
        }
        /// <summary>
        /// Stem reinforcement has its own handler and list, so selecting a stem entry never enables
        /// removal of slab entries even though both are RetainingWallReinforcement.
        /// </summary>
        private void AddStemReinf_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Selected")
            {
                if (((RetainingWallReinforcement)sender).Selected)
                    SelectedStemReinf.Add((RetainingWallReinforcement)sender);
                else
                    SelectedStemReinf.Remove((RetainingWallReinforcement)sender);
            }
        }
        private void AddSurchargeLoad_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Selected")
            {
                if (((WallSurchargeLoadEntity)sender).Selected)
                    SelectedSurchargeLoads.Add((WallSurchargeLoadEntity)sender);
                else
                    SelectedSurchargeLoads.Remove((WallSurchargeLoadEntity)sender);
            }
        }

        /// <summary>
        /// Mirrors a steel material's Selected flag into SelectedMildMaterials, the list
        /// CanRemoveSteelMaterial and RemoveSteelMaterial read.
        /// </summary>
        private void MildMat_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Selected")
            {
                if (((Steel)sender).Selected)
                    SelectedMildMaterials.Add((Steel)sender);
                else
                    SelectedMildMaterials.Remove((Steel)sender);
            }
        }

        /// <summary>
        /// Re-raises a member change under a prefixed name; a change of "Spec", for example, is
        /// raised here as "RetainingWall.Spec".
        /// </summary>
        private void retainingWall_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(string.Format("RetainingWall.{0}", e.PropertyName));
        }
        #endregion Methods
    }

    #endregion RetainingWallProject Class
}
