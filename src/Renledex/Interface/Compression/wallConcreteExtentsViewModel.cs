/*
 * A view model lets the user add and remove holes, legs, reveals and void locations on the current
 * project's member. Each command is built in the constructor from an execute method and a
 * can-execute predicate. Adding is allowed only while a project is loaded and the matching
 * collection is below its cap. Removing is allowed only while the matching Selected property is
 * non-null, and it then deletes every row selected in the DataGrid passed as the command
 * parameter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.LayoutControl;
using Renledex.Core.Members;
using static Renledex.Core.Members.CompressionMember;
using Renledex.Core.Voids;

namespace Renledex.Interface.Compression
{
    public class wallConcreteExtentsViewModel : CompressionProjectItem, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the Selected properties, which the remove commands' can-execute
        /// predicates read.
        /// </summary>
        private MemberHoles selectedHole;
        private MemberLegs selectedLeg;
        private MemberReveals selectedReveal;
        private VoidLocation selectedVoid;

        public System.Windows.Input.ICommand AddHole { get; set; }
        public System.Windows.Input.ICommand AddLeg { get; set; }
        public System.Windows.Input.ICommand AddReveal { get; set; }
        public System.Windows.Input.ICommand AddVoid { get; set; }
        public System.Windows.Input.ICommand RemoveHole { get; set; }
        public System.Windows.Input.ICommand RemoveLeg { get; set; }
        public System.Windows.Input.ICommand RemoveReveal { get; set; }
        public System.Windows.Input.ICommand RemoveVoid { get; set; }

        /// <summary>
        /// Each add command runs with no parameter, while each remove command takes the DataGrid
        /// whose selected rows are to be deleted.
        /// </summary>
        public wallConcreteExtentsViewModel()
        {
            AddHole = new Core.RelayCommand(AddHoleExecute, HolesCanBeAdded);
            AddLeg = new Core.RelayCommand(AddLegExecute, LegsCanBeAdded);
            AddReveal = new Core.RelayCommand(AddRevealExecute, RevealsCanBeAdded);
            AddVoid = new Core.RelayCommand(AddVoidExecute, VoidsCanBeAdded);
            RemoveHole = new Core.RelayCommand<DataGrid>(RemoveHoleExecute, HolesSelected);
            RemoveLeg = new Core.RelayCommand<DataGrid>(RemoveLegExecute, LegsSelected);
            RemoveReveal = new Core.RelayCommand<DataGrid>(RemoveRevealExecute, RevealsSelected);
            RemoveVoid = new Core.RelayCommand<DataGrid>(RemoveVoidExecute, VoidsSelected);
        }

        public MemberHoles SelectedHole
        {
            get
            {
                return selectedHole;
            }
            set
            {
                // A change notification is raised only when a different reference is assigned, so
                // setting the same item again stays silent.
                if (selectedHole != value)
                {
                    selectedHole = value;
                    NotifyPropertyChanged("SelectedHoles");
                }
            }
        }

        public MemberLegs SelectedLeg
        {
            get
            {
                return selectedLeg;
            }
            set
            {
                if (selectedLeg != value)
                {
                    selectedLeg = value;
                    NotifyPropertyChanged("SelectedLegs");
                }
            }
        }

        public MemberReveals SelectedReveal
        {
            get
            {
                return selectedReveal;
            }
            set
            {
                if (selectedReveal != value)
                {
                    selectedReveal = value;
                    NotifyPropertyChanged("SelectedReveals");
                }
            }
        }

        public VoidLocation SelectedVoid
        {
            get
            {
                return selectedVoid;
            }
            set
            {
                if (selectedVoid != value)
                {
                    selectedVoid = value;
                    NotifyPropertyChanged("SelectedVoids");
                }
            }
        }

        public void AddHoleExecute()
        {
            MemberHoles hole = new MemberHoles();
            Project.Member.Holes.Add(hole);
        }

        public void AddLegExecute()
        {
            MemberLegs leg = new MemberLegs();
            Project.Member.Legs.Add(leg);
        }

        public void AddRevealExecute()
        {
            MemberReveals reveal = new MemberReveals();
            Project.Member.Reveals.Add(reveal);
        }

        /// <summary>
        /// A new void gets its own designation before Shape is set, and starts as a single
        /// elliptical void.
        /// </summary>
        public void AddVoidExecute()
        {
            VoidLocation voidLocation = new VoidLocation();
            voidLocation.Designation = new VoidDesignation();
            voidLocation.Designation.Shape = VoidShapes.Ellipse;
            voidLocation.NoOfVoids = 1;

            // The void is added to the member's VoidLocations collection, which VoidsCanBeAdded
            // counts against its cap of 4.
            Project.Member.VoidLocations.Add(voidLocation);
        }

        public bool HolesCanBeAdded()
        {
            // The null check on Project comes first so that Member is read only when a project
            // exists. For example, with 7 holes the command is enabled because 7 < 8; once an 8th
            // hole is added it is disabled.
            return Project != null && Project.Member.Holes.Count < 8;
        }

        public bool HolesSelected(DataGrid grid)
        {
            // The grid argument is not read; enablement depends only on SelectedHole, which the
            // view is expected to bind to the grid's current row.
            return SelectedHole != null;
        }

        public bool LegsCanBeAdded()
        {
            return Project != null && Project.Member.Legs.Count < 4;
        }

        public bool LegsSelected(DataGrid grid)
        {
            return SelectedLeg != null;
        }

        public void RemoveHoleExecute(DataGrid grid)
        {
            // Index 0 is read on every pass instead of looping over the selection, because the
            // selection shrinks as rows leave the bound collection. The loop ends only if each
            // Remove also drops the item from SelectedItems.
            while (grid.SelectedItems.Count > 0)
            {
                // The cast fails if the grid holds rows of any type other than MemberHoles.
                Project.Member.Holes.Remove((MemberHoles)grid.SelectedItems[0]);
            }
        }

        public void RemoveLegExecute(DataGrid grid)
        {
            while (grid.SelectedItems.Count > 0)
            {
                Project.Member.Legs.Remove((MemberLegs)grid.SelectedItems[0]);
            }
        }

        public void RemoveRevealExecute(DataGrid grid)
        {
            while (grid.SelectedItems.Count > 0)
            {
                Project.Member.Reveals.Remove((MemberReveals)grid.SelectedItems[0]);
            }
        }

        public void RemoveVoidExecute(DataGrid grid)
        {
            while (grid.SelectedItems.Count > 0)
            {
                Project.Member.VoidLocations.Remove((VoidLocation)grid.SelectedItems[0]);
            }
        }

        public bool RevealsCanBeAdded()
        {
            // Reveals share the cap of 8 used for holes, while legs and voids are capped at 4.
            return Project != null && Project.Member.Reveals.Count < 8;
        }

        public bool RevealsSelected(DataGrid grid)
        {
            // The backing field is read here rather than the property, and both give the same
            // value.
            return selectedReveal != null;
        }

        public bool VoidsCanBeAdded()
        {
            return Project != null && Project.Member.VoidLocations.Count < 4;
        }

        public bool VoidsSelected(DataGrid grid)
        {
            return SelectedVoid != null;
        }
    }
}
