/*
 * Holds a project's descriptive details (name, date, task, client, job number, people,
 * description, design spec, number format) and the nineteen display units chosen for output,
 * raising PropertyChanged as they are set so bound views can refresh. The unit choices live in a
 * private nested UnitList, and each unit is exposed twice: once as an enum property and once as a
 * string property. Each enum setter routes through its string setter, which parses and stores the
 * value. ProjectUnits and ChangeUnits switch all nineteen units at once between a metric set and a
 * US customary set. Read, ReadFile and WriteFile store the object in a hand-written binary layout
 * with matching field order, sharing a reference dictionary so an object met twice is written once
 * and afterwards referred to by its id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Renledex.Utilities;
using Renledex.Utilities.Enums;
using Renledex.Core.Interfaces;
using System.ComponentModel;
using System.Windows;


namespace Renledex.Core
{
    /// <summary>
    /// Besides the attribute-driven serialization this attribute enables, the class also persists
    /// itself by hand through Read, ReadFile and WriteFile, which write and read its fields one by
    /// one in a fixed order.
    /// </summary>
    [Serializable]
    public class ProjectInformation : INotifyPropertyChanged, IRenledexRead<ProjectInformation>, IRenledexWrite
    {
        //Properties
        public string Location
        {
            get
            {
                return location;
            }

            // Raises PropertyChanged on every assignment, even when the value is unchanged.
            // Location, DesignedBy, CheckedBy, Spec and stringFormat all behave this way, whereas
            // Name, Task, Client, JobNumber, Date and Description compare first and stay silent
            // when the value repeats.
            set
            {
                location = value;
                NotifyPropertyChanged("Location");
            }
        }

        public string DesignedBy
        {
            get
            {
                return designedBy;
            }

            set
            {
                designedBy = value;
                NotifyPropertyChanged("DesignedBy");
            }
        }

        public string CheckedBy
        {
            get
            {
                return checkedBy;
            }

            set
            {
                checkedBy = value;
                NotifyPropertyChanged("CheckedBy");
            }
        }

        /// <summary>
        /// Stored as an int by WriteFile and cast back by ReadFile, so the numeric values of the
        /// Spec members must stay the same for saved files to load with the same spec.
        /// </summary>
        public Spec Spec
        {
            get
            {
                return _spec;
            }

            set
            {
                _spec = value;
                NotifyPropertyChanged("Spec");
            }
        }
        /// <summary>
        /// The constructor sets this to "0.0##", a .NET custom numeric format that keeps at least
        /// one decimal and at most three: 3.14159 formats as 3.142 and 2 as 2.0. The notification
        /// string matches the property name's exact casing.
        /// </summary>
        public string stringFormat
        {
            get
            {
                return _stringFormat;
            }

            set
            {
                _stringFormat = value;
                NotifyPropertyChanged("stringFormat");
            }
        }
        #region Variables

        /// <summary>
        /// Backing field for ProjectUnits. ReadFile assigns it straight from the stream, which does
        /// not run ChangeUnits, so after loading, the unit choices come from the saved UnitList
        /// rather than from this value.
        /// </summary>
        private Units _units;
        private Spec _spec;
        /// <summary>
        /// Shared store behind every unit property: all the *_Str and enum unit properties read and
        /// write its fields. It is created in the constructor before ChangeUnits runs, and ReadFile
        /// replaces it with the instance read from the stream.
        /// </summary>
        UnitList OutputUnits;
        /// <summary>
        /// The constructor overwrites the initial values for Name and Description, so a new object
        /// shows "Project Name" and "Sample Description". Task, Client, JobNumber, Location,
        /// DesignedBy and CheckedBy keep the initial values given here.
        /// </summary>
        string _projectName = "New Project";
        DateTime _projectDate = DateTime.Today;
        string _task = "New Task";
        string _client = "Client";
        string _jobNumber = "0001";
        string location = "Location";
        string designedBy = "Designer";
        string checkedBy = "Checker";
        string _description = "";
        string _stringFormat;
        #endregion
        /// <summary>
        /// OutputUnits must be created before ChangeUnits runs, because ChangeUnits writes every
        /// unit through properties that dereference OutputUnits; with a null list the first of
        /// those writes would throw NullReferenceException.
        /// </summary>
        public ProjectInformation()
        {
            Name = "Project Name";
            // The field already starts at DateTime.Today, so this assignment normally finds no
            // change and raises nothing.
            Date = DateTime.Today;
            OutputUnits = new UnitList();
            Spec = Spec.AASHTO_LRFD_6th_2013Interim;
            stringFormat = "0.0##";
            Description = "Sample Description";
            // Fills all nineteen unit choices with the US customary set. No subscribers can be
            // attached yet, so the notifications this raises reach no one.
            ChangeUnits(Units.USCustomary);
        }

        public string Name
        {
            get { return _projectName; }
            set
            {
                // Strings compare by value, so assigning an equal string raises no notification.
                if (value != _projectName)
                {
                    _projectName = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }

        public string Task
        {
            get { return _task; }
            set
            {
                if (value != _task)
                {
                    _task = value;
                    NotifyPropertyChanged("Task");
                }
            }
        }

        public string Client
        {
            get { return _client; }
            set
            {
                if (value != _client)
                {
                    _client = value;
                    NotifyPropertyChanged("Client");
                }
            }
        }

        public string JobNumber
        {
            get { return _jobNumber; }
            set
            {
                if (value != _jobNumber)
                {
                    _jobNumber = value;
                    NotifyPropertyChanged("JobNumber");
                }
            }
        }

        public DateTime Date
        {
            get { return _projectDate; }
            set
            {
                // DateTime equality compares ticks only, so a value that differs from the stored
                // one only in Kind counts as unchanged and is not stored.
                if (value != _projectDate)
                {
                    _projectDate = value;
                    NotifyPropertyChanged("Date");
                }
            }
        }

        public string Description
        {
            get { return _description; }
            // A null description is a change from any non-null value, since the test is plain
            // string inequality, so it is stored and announced like any other value.
            set
            {
                string desc = value;
                if (desc != _description)
                {
                    _description = desc;
                    NotifyPropertyChanged("Description");
                }
            }
        }

        public Units ProjectUnits
        {
            get { return _units; }
            set
            {
                // Only a real change does any work. The new value is stored, then ChangeUnits
                // overwrites all nineteen unit choices, raising two notifications per unit, before
                // IsUSUnits and ProjectUnits are announced. Any unit picked individually is
                // replaced at that point. For example, switching from USCustomary to Metric sets
                // LengthSmall to MM and ForceLarge to KN.
                if (_units != value)
                {
                    _units = value;
                    ChangeUnits(value);
                    NotifyPropertyChanged("IsUSUnits");
                    NotifyPropertyChanged("ProjectUnits");
                }
            }
        }

        public bool IsUSUnits
        {
            // True only for USCustomary; every other Units value reads as false.
            get { return ProjectUnits == Units.USCustomary; }
            set
            {
                // False maps to Metric. When this changes ProjectUnits, IsUSUnits is announced
                // inside that setter and again on the next line. When nothing changes, only the
                // next line raises it, so a bound checkbox is still told to refresh.
                if (value) { ProjectUnits = Units.USCustomary; }
                else { ProjectUnits = Units.Metric; }
                NotifyPropertyChanged("IsUSUnits");
            }
        }

        public string LengthLarge_Str
        {
            // Returns the enum member name in lower case; for example, Length.FT gives "ft".
            get { return OutputUnits._lengthLarge.ToString().ToLower(); }
            set
            {
                // Enum.IsDefined with a string matches member names exactly and case-sensitively.
                // "FT" is stored, while "ft", " FT" or a numeric string such as "1" is ignored
                // without any notification. A null value makes Enum.IsDefined throw
                // ArgumentNullException. The same rule holds for every *_Str setter below.
                if (Enum.IsDefined(typeof(Length), value) == true)
                {
                    Length len;
                    len = (Length)Enum.Parse(typeof(Length), value);
                    OutputUnits._lengthLarge = len;
                    NotifyPropertyChanged("LengthLarge_Str");
                }
            }
        }

        public string LengthSmall_Str
        {
            get { return OutputUnits._lengthSmall.ToString().ToLower(); }
            set
            {
                if (Enum.IsDefined(typeof(Length), value) == true)
                {
                    Length len;
                    len = (Length)Enum.Parse(typeof(Length), value);
                    OutputUnits._lengthSmall = len;
                    NotifyPropertyChanged("LengthSmall_Str");
                }
            }
        }

        public string AreaPerLength_Str
        {
            get
            {
                Renledex.Utilities.Enums.AreaPerLength unit = OutputUnits._areaPerLength;
                // Unlike the other getters, this one maps the two known members to labels with
                // superscripts and returns the text "Not Valid" for any other value instead of
                // throwing.
                if (unit == Renledex.Utilities.Enums.AreaPerLength.IN2PFT)
                {
                    return "in²/ft";
                }
                else if (unit == Renledex.Utilities.Enums.AreaPerLength.MM2PM)
                {
                    return "mm²/m";
                }
                else return "Not Valid";
            }
            set
            {
                if (Enum.IsDefined(typeof(Renledex.Utilities.Enums.AreaPerLength), value) == true)
                {
                    Renledex.Utilities.Enums.AreaPerLength unit;
                    unit = (Renledex.Utilities.Enums.AreaPerLength)Enum.Parse(typeof(Renledex.Utilities.Enums.AreaPerLength), value);
                    OutputUnits._areaPerLength = unit;
                    NotifyPropertyChanged("AreaPerLength_Str");
                }
            }
        }
        public string AreaSmall_Str
        {
            get { return OutputUnits._areaSmall.ToString().ToLower(); }
            set
            {
                if (Enum.IsDefined(typeof(Area), value) == true)
                {
                    Area unit;
                    unit = (Area)Enum.Parse(typeof(Area), value);
                    OutputUnits._areaSmall = unit;
                    NotifyPropertyChanged("AreaSmall_Str");
                }
            }
        }

        public string AreaLarge_Str
        {
            get { return OutputUnits._areaLarge.ToString().ToLower(); }
            set
            {
                if (Enum.IsDefined(typeof(Area), value) == true)
                {
                    Area unit;
                    unit = (Area)Enum.Parse(typeof(Area), value);
                    OutputUnits._areaLarge = unit;
                    NotifyPropertyChanged("AreaLarge_Str");
                }
            }
        }

        public string DensitySmall_Str
        {
            get { return OutputUnits._densitySmall.ToString().ToLower(); }
            set
            {
                if (Enum.IsDefined(typeof(Density), value) == true)
                {
                    Density unit;
                    unit = (Density)Enum.Parse(typeof(Density), value);
                    OutputUnits._densitySmall = unit;
                    NotifyPropertyChanged("DensitySmall_Str");
                }
            }
        }

        public string DensityLarge_Str
        {
            get { return OutputUnits._densityLarge.ToString().ToLower(); }
            set
            {
                if (Enum.IsDefined(typeof(Density), value) == true)
                {
                    Density unit;
                    unit = (Density)Enum.Parse(typeof(Density), value);
                    OutputUnits._densityLarge = unit;
                    NotifyPropertyChanged("DensityLarge_Str");
                }
            }
        }

        public string ForceSmall_Str
        {
            get
            {
                // US members use the lower-cased enum name and metric members use a fixed label
                // with SI capitalisation: LB gives "lb", K gives "k", N gives "N" and KN gives
                // "kN". A value outside these four, such as an undefined number read from a file,
                // throws.
                switch (OutputUnits._forceSmall)
                {
                    case Utilities.Enums.Force.LB:
                        return OutputUnits._forceSmall.ToString().ToLower();
                    case Utilities.Enums.Force.K:
                        return OutputUnits._forceSmall.ToString().ToLower();
                    case Utilities.Enums.Force.N:
                        return "N";
                    case Utilities.Enums.Force.KN:
                        return "kN";
                    default:
                        throw new Exception("No such unit");
                }
            }
            set
            {
                if (Enum.IsDefined(typeof(Utilities.Enums.Force), value) == true)
                {
                    Utilities.Enums.Force unit;
                    unit = (Utilities.Enums.Force)Enum.Parse(typeof(Utilities.Enums.Force), value);
                    OutputUnits._forceSmall = unit;
                    NotifyPropertyChanged("ForceSmall_Str");
                }
            }
        }

        public string ForceLarge_Str
        {
            get
            {
                // Same mapping as ForceSmall_Str, applied to the large force slot.
                switch (OutputUnits._forceLarge)
                {
                    case Utilities.Enums.Force.LB:
                        return OutputUnits._forceLarge.ToString().ToLower();
                    case Utilities.Enums.Force.K:
                        return OutputUnits._forceLarge.ToString().ToLower();
                    case Utilities.Enums.Force.N:
                        return "N";
                    case Utilities.Enums.Force.KN:
                        return "kN";
                    default:
                        throw new Exception("No such unit");
                }
            }
            set
            {
                if (Enum.IsDefined(typeof(Utilities.Enums.Force), value) == true)
                {
                    Utilities.Enums.Force unit;
                    unit = (Utilities.Enums.Force)Enum.Parse(typeof(Utilities.Enums.Force), value);
                    OutputUnits._forceLarge = unit;
                    NotifyPropertyChanged("ForceLarge_Str");
                }
            }
        }

        public string LineLoadSmall_Str
        {
            get
            {
                // PLF and KLF give "plf" and "klf", and the metric members give "Npm" and "kNpm";
                // anything else throws.
                switch (OutputUnits._lineLoadSmall)
                {
                    case LineLoad.PLF:
                        return OutputUnits._lineLoadSmall.ToString().ToLower();
                    case LineLoad.KLF:
                        return OutputUnits._lineLoadSmall.ToString().ToLower();
                    case LineLoad.NPM:
                        return "Npm";
                    case LineLoad.KNPM:
                        return "kNpm";
                    default:
                        throw new Exception("No such unit");
                }
            }
            set
            {
                if (Enum.IsDefined(typeof(LineLoad), value) == true)
                {
                    LineLoad unit;
                    unit = (LineLoad)Enum.Parse(typeof(LineLoad), value);
                    OutputUnits._lineLoadSmall = unit;
                    NotifyPropertyChanged("LineLoadSmall_Str");
                }
            }
        }

        public string LineLoadLarge_Str
        {
            get
            {
                switch (OutputUnits._lineLoadLarge)
                {
                    case LineLoad.PLF:
                        return OutputUnits._lineLoadLarge.ToString().ToLower();
                    case LineLoad.KLF:
                        return OutputUnits._lineLoadLarge.ToString().ToLower();
                    case LineLoad.NPM:
                        return "Npm";
                    case LineLoad.KNPM:
                        return "kNpm";
                    default:
                        throw new Exception("No such unit");
                }
            }
            set
            {
                if (Enum.IsDefined(typeof(LineLoad), value) == true)
                {
                    LineLoad unit;
                    unit = (LineLoad)Enum.Parse(typeof(LineLoad), value);
                    OutputUnits._lineLoadLarge = unit;
                    NotifyPropertyChanged("LineLoadLarge_Str");
                }
            }
        }

        public string MomentSmall_Str
        {
            get
            {
                // Every member has a fixed hyphenated label rather than its enum name; KIPFT, for
                // instance, shows as "kip-ft". Any other value throws.
                switch (OutputUnits._momentSmall)
                {
                    case Moment.LBIN:
                        return "lb-in";
                    case Moment.LBFT:
                        return "lb-ft";
                    case Moment.KIPIN:
                        return "kip-in";
                    case Moment.KIPFT:
                        return "kip-ft";
                    case Moment.NM:
                        return "N-m";
                    case Moment.KNM:
                        return "kN-m";
                    default:
                        throw new Exception("No such unit");
                }
            }
            set
            {
                if (Enum.IsDefined(typeof(Moment), value) == true)
                {
                    Moment unit;
                    unit = (Moment)Enum.Parse(typeof(Moment), value);
                    OutputUnits._momentSmall = unit;
                    NotifyPropertyChanged("MomentSmall_Str");
                }
            }
        }

        public string MomentLarge_Str
        {
            get
            {
                switch (OutputUnits._momentLarge)
                {
                    case Moment.LBIN:
                        return "lb-in";
                    case Moment.LBFT:
                        return "lb-ft";
                    case Moment.KIPIN:
                        return "kip-in";
                    case Moment.KIPFT:
                        return "kip-ft";
                    case Moment.NM:
                        return "N-m";
                    case Moment.KNM:
                        return "kN-m";
                    default:
                        throw new Exception("No such unit");
                }
            }
            set
            {
                if (Enum.IsDefined(typeof(Moment), value) == true)
                {
                    Moment unit;
                    unit = (Moment)Enum.Parse(typeof(Moment), value);
                    OutputUnits._momentLarge = unit;
                    NotifyPropertyChanged("MomentLarge_Str");
                }
            }
        }

        public string MomentOfInertiaSmall_Str
        {
            // Only the lower-cased name is returned, so IN4 shows as "in4" with no superscript.
            get { return OutputUnits._momentOfInertiaSmall.ToString().ToLower(); }
            set
            {
                if (Enum.IsDefined(typeof(MomentofInertia), value) == true)
                {
                    MomentofInertia unit;
                    unit = (MomentofInertia)Enum.Parse(typeof(MomentofInertia), value);
                    OutputUnits._momentOfInertiaSmall = unit;
                    NotifyPropertyChanged("MomentOfInertiaSmall_Str");
                }
            }
        }

        public string MomentOfInertiaLarge_Str
        {
            get { return OutputUnits._momentOfInertiaLarge.ToString().ToLower(); }
            set
            {
                if (Enum.IsDefined(typeof(MomentofInertia), value) == true)
                {
                    MomentofInertia unit;
                    unit = (MomentofInertia)Enum.Parse(typeof(MomentofInertia), value);
                    OutputUnits._momentOfInertiaLarge = unit;
                    NotifyPropertyChanged("MomentOfInertiaLarge_Str");
                }
            }
        }

        public string PressureSmall_Str
        {
            get
            {
                // The four US members return their lower-cased names, so KSI gives "ksi"; KPA and
                // MPA get SI capitalisation as "kPa" and "MPa".
                switch (OutputUnits._pressureSmall)
                {
                    case Pressure.PSI:
                        return OutputUnits._pressureSmall.ToString().ToLower();
                    case Pressure.PSF:
                        return OutputUnits._pressureSmall.ToString().ToLower();
                    case Pressure.KSI:
                        return OutputUnits._pressureSmall.ToString().ToLower();
                    case Pressure.KSF:
                        return OutputUnits._pressureSmall.ToString().ToLower();
                    case Pressure.KPA:
                        return "kPa";
                    case Pressure.MPA:
                        return "MPa";
                    default:
                        throw new Exception("No such unit");
                }
            }
            set
            {
                if (Enum.IsDefined(typeof(Pressure), value) == true)
                {
                    Pressure unit;
                    unit = (Pressure)Enum.Parse(typeof(Pressure), value);
                    OutputUnits._pressureSmall = unit;
                    NotifyPropertyChanged("PressureSmall_Str");
                }
            }
        }

        public string PressureLarge_Str
        {
            get
            {
                // Same mapping as PressureSmall_Str, applied to the large pressure slot.
                switch (OutputUnits._pressureLarge)
                {
                    case Pressure.PSI:
                        return OutputUnits._pressureLarge.ToString().ToLower();
                    case Pressure.PSF:
                        return OutputUnits._pressureLarge.ToString().ToLower();
                    case Pressure.KSI:
                        return OutputUnits._pressureLarge.ToString().ToLower();
                    case Pressure.KSF:
                        return OutputUnits._pressureLarge.ToString().ToLower();
                    case Pressure.KPA:
                        return "kPa";
                    case Pressure.MPA:
                        return "MPa";
                    default:
                        throw new Exception("No such unit");
                }
            }
            set
            {
                if (Enum.IsDefined(typeof(Pressure), value) == true)
                {
                    Pressure unit;
                    unit = (Pressure)Enum.Parse(typeof(Pressure), value);
                    OutputUnits._pressureLarge = unit;
                    NotifyPropertyChanged("PressureLarge_Str");
                }
            }
        }

        public string SectionModulusSmall_Str
        {
            get { return OutputUnits._sectionModulusSmall.ToString().ToLower(); }
            set
            {
                if (Enum.IsDefined(typeof(SectionModulus), value) == true)
                {
                    SectionModulus unit;
                    unit = (SectionModulus)Enum.Parse(typeof(SectionModulus), value);
                    OutputUnits._sectionModulusSmall = unit;
                    NotifyPropertyChanged("SectionModulusSmall_Str");
                }
            }
        }

        public string SectionModulusLarge_Str
        {
            get { return OutputUnits._sectionModulusLarge.ToString().ToLower(); }
            set
            {
                if (Enum.IsDefined(typeof(SectionModulus), value) == true)
                {
                    SectionModulus unit;
                    unit = (SectionModulus)Enum.Parse(typeof(SectionModulus), value);
                    OutputUnits._sectionModulusLarge = unit;
                    NotifyPropertyChanged("SectionModulusLarge_Str");
                }
            }
        }

        public Length LengthLarge
        {
            get { return OutputUnits._lengthLarge; }
            set
            {
                // Goes through the string setter so that parsing, storing and the LengthLarge_Str
                // notification happen in one place; value.ToString() gives the member name, for
                // example "FT". An undefined numeric value becomes a digit string that the string
                // setter rejects, yet LengthLarge is still announced on the next line. Every typed
                // unit property below follows this pattern.
                LengthLarge_Str = value.ToString();
                NotifyPropertyChanged("LengthLarge");
            }
        }

        public Length LengthSmall
        {
            get { return OutputUnits._lengthSmall; }
            set
            {
                LengthSmall_Str = value.ToString();
                NotifyPropertyChanged("LengthSmall");
            }
        }

        public AreaPerLength AreaPerLength
        {
            get { return OutputUnits._areaPerLength; }
            set
            {
                AreaPerLength_Str = value.ToString();
                NotifyPropertyChanged("AreaPerLength");
            }
        }

        public Area AreaSmall
        {
            get { return OutputUnits._areaSmall; }
            set
            {
                AreaSmall_Str = value.ToString();
                NotifyPropertyChanged("AreaSmall");
            }
        }

        public Area AreaLarge
        {
            get { return OutputUnits._areaLarge; }
            set
            {
                AreaLarge_Str = value.ToString();
                NotifyPropertyChanged("AreaLarge");
            }
        }

        public Density DensitySmall
        {
            get { return OutputUnits._densitySmall; }
            set
            {
                DensitySmall_Str = value.ToString();
                NotifyPropertyChanged("DensitySmall");
            }
        }

        public Density DensityLarge
        {
            get { return OutputUnits._densityLarge; }
            set
            {
                DensityLarge_Str = value.ToString();
                NotifyPropertyChanged("DensityLarge");
            }
        }

        public Utilities.Enums.Force ForceSmall
        {
            get { return OutputUnits._forceSmall; }
            set
            {
                ForceSmall_Str = value.ToString();
                NotifyPropertyChanged("ForceSmall");
            }
        }

        public Utilities.Enums.Force ForceLarge
        {
            get { return OutputUnits._forceLarge; }
            set
            {
                ForceLarge_Str = value.ToString();
                NotifyPropertyChanged("ForceLarge");
            }
        }

        public LineLoad LineLoadSmall
        {
            get { return OutputUnits._lineLoadSmall; }
            set
            {
                LineLoadSmall_Str = value.ToString();
                NotifyPropertyChanged("LineLoadSmall");
            }
        }

        public LineLoad LineLoadLarge
        {
            get { return OutputUnits._lineLoadLarge; }
            set
            {
                LineLoadLarge_Str = value.ToString();
                NotifyPropertyChanged("LineLoadLarge");
            }
        }

        public Moment MomentSmall
        {
            get { return OutputUnits._momentSmall; }
            set
            {
                MomentSmall_Str = value.ToString();
                NotifyPropertyChanged("MomentSmall");
            }
        }

        public Moment MomentLarge
        {
            get { return OutputUnits._momentLarge; }
            set
            {
                MomentLarge_Str = value.ToString();
                NotifyPropertyChanged("MomentLarge");
            }
        }

        public MomentofInertia MomentOfInertiaSmall
        {
            get { return OutputUnits._momentOfInertiaSmall; }
            set
            {
                MomentOfInertiaSmall_Str = value.ToString();
                NotifyPropertyChanged("MomentOfInertiaSmall");
            }
        }

        public MomentofInertia MomentOfInertiaLarge
        {
            get { return OutputUnits._momentOfInertiaLarge; }
            set
            {
                MomentOfInertiaLarge_Str = value.ToString();
                NotifyPropertyChanged("MomentOfInertiaLarge");
            }
        }

        public Pressure PressureSmall
        {
            get { return OutputUnits._pressureSmall; }
            set
            {
                PressureSmall_Str = value.ToString();
                NotifyPropertyChanged("PressureSmall");
            }
        }

        public Pressure PressureLarge
        {
            get { return OutputUnits._pressureLarge; }
            set
            {
                PressureLarge_Str = value.ToString();
                NotifyPropertyChanged("PressureLarge");
            }
        }

        public SectionModulus SectionModulusSmall
        {
            get { return OutputUnits._sectionModulusSmall; }
            set
            {
                SectionModulusSmall_Str = value.ToString();
                NotifyPropertyChanged("SectionModulusSmall");
            }
        }
        public SectionModulus SectionModulusLarge
        {
            get { return OutputUnits._sectionModulusLarge; }
            set
            {
                SectionModulusLarge_Str = value.ToString();
                NotifyPropertyChanged("SectionModulusLarge");
            }
        }

        #region Unit Converter

        //Method which changes units based on US Units option in checkbox
        public void ChangeUnits(Units units)
        {
            // Metric gets the SI set. Any other Units value, not only USCustomary, falls to the
            // default branch and gets the US set. Each assignment goes through a typed property,
            // so one call raises 38 notifications, two per unit. ProjectUnits itself is not
            // touched: calling this directly leaves ProjectUnits and IsUSUnits as they were.
            switch (units)
            {
                //Metric
                case Units.Metric:
                    #region MetricUnits
                    LengthSmall = Length.MM;
                    LengthLarge = Length.M;
                    MomentOfInertiaSmall = MomentofInertia.MM4;
                    MomentOfInertiaLarge = MomentofInertia.M4;
                    PressureSmall = Pressure.MPA;
                    // In metric both pressure slots use MPA and both density slots use KGPM3,
                    // whereas the US branch gives them different small and large units.
                    PressureLarge = Pressure.MPA;
                    AreaSmall = Area.MM2;
                    AreaLarge = Area.M2;
                    AreaPerLength = AreaPerLength.MM2PM;
                    ForceSmall = Utilities.Enums.Force.N;
                    ForceLarge = Utilities.Enums.Force.KN;
                    MomentSmall = Moment.NM;
                    MomentLarge = Moment.KNM;
                    LineLoadSmall = LineLoad.NPM;
                    LineLoadLarge = LineLoad.KNPM;
                    SectionModulusSmall = SectionModulus.MM3;
                    SectionModulusLarge = SectionModulus.M3;
                    DensitySmall = Density.KGPM3;
                    DensityLarge = Density.KGPM3;
                    #endregion
                    break;

                //US Customary
                default:
                    #region USCustomaryUnits
                    LengthSmall = Length.IN;
                    LengthLarge = Length.FT;
                    MomentOfInertiaSmall = MomentofInertia.IN4;
                    MomentOfInertiaLarge = MomentofInertia.FT4;
                    PressureSmall = Pressure.KSI;
                    PressureLarge = Pressure.PSF;
                    AreaSmall = Area.IN2;
                    AreaLarge = Area.FT2;
                    AreaPerLength = AreaPerLength.IN2PFT;
                    ForceSmall = Utilities.Enums.Force.LB;
                    ForceLarge = Utilities.Enums.Force.K;
                    MomentSmall = Moment.KIPIN;
                    MomentLarge = Moment.KIPFT;
                    LineLoadSmall = LineLoad.PLF;
                    LineLoadLarge = LineLoad.KLF;
                    SectionModulusSmall = SectionModulus.IN3;
                    SectionModulusLarge = SectionModulus.FT3;
                    DensitySmall = Density.PCF;
                    DensityLarge = Density.KCF;
                    #endregion
                    break;
            }
        }        

        #endregion //Unit Converter        

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Applying NonSerialized to the event's backing field keeps subscribers, such as bound
        /// views, out of attribute-driven serialization of this type. The hand-written WriteFile
        /// does not write the event either.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Being virtual, this can be overridden to change how every property in this class
        /// announces changes. Nothing is raised while there are no subscribers, which is the case
        /// throughout the constructor.
        /// </summary>
        public virtual void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion


        /// <summary>
        /// Reads the stream for serialized ProjectInformation object to deserialize it.
        /// </summary>
        /// <param name="reader">Binary reader of object is being deserialized.</param>
        /// <param name="references">Reference dictionary to clarify binary references.</param>
        /// <param name="checkReferences">If true, considers references. If false, objects are read from scratch.</param>
        /// <returns>Returns the deserialized ProjectInformation object</returns>
        public static ProjectInformation Read(ref BinaryReader reader, ref Dictionary<int, Object> references,
            bool checkReferences = true)
        {
            // The leading boolean says whether an object follows. When it is false, nothing more
            // is read and a freshly constructed default project is returned instead of null, with
            // US units and the constructor's placeholder text. When it is true, ReadFile may hand
            // back a different, already registered instance, so the caller must use the returned
            // object.
            bool hasValue = reader.ReadBoolean();
            ProjectInformation projectInformation = new ProjectInformation();
            if (hasValue)
                projectInformation = projectInformation.ReadFile(ref reader, ref references, checkReferences);
            return projectInformation;
        }

        /// <summary>
        /// Reads the stream for serialized ProjectInformation object to deserialize it.
        /// </summary>
        /// <param name="reader">Binary reader of object is being deserialized.</param>
        /// <param name="references">Reference dictionary to clarify binary references.</param>
        /// <param name="checkReferences">If true, considers references. If false, objects are read from scratch.</param>
        /// <returns>Returns the deserialized ProjectInformation object</returns>
        public ProjectInformation ReadFile(ref BinaryReader reader, ref Dictionary<int, Object> references,
            bool checkReferences = true)
        {
            int id = -1;
            if (checkReferences)
            {
                // With reference tracking, every record starts with an id. A known id means the
                // object was already read earlier in this stream, so the cached instance is
                // returned and no further bytes are consumed; this matches WriteFile, which writes
                // only the id for an object it has already written. A new id is registered before
                // the fields are read, so a nested read that refers back to this id gets this
                // instance.
                id = reader.ReadInt32();
                if (references.ContainsKey(id) && checkReferences)
                    return (ProjectInformation)references[id];
                else
                    references.Add(id, this);
            }
            // The type name and version strings are consumed so that the reader sits at the first
            // data field.
            string objType = reader.ReadString();
            string assemblyVersion = reader.ReadString();
            // Fields are assigned directly rather than through the properties, so loading raises
            // no PropertyChanged events and does not rerun ChangeUnits. The order must match
            // WriteFile exactly; adding or moving one read shifts every later value.
            _projectName = reader.ReadString();
            // FromBinary reverses the ToBinary call in WriteFile, restoring the Kind together with
            // the ticks.
            _projectDate = DateTime.FromBinary(reader.ReadInt64());
            _task = reader.ReadString();
            _client = reader.ReadString();
            _jobNumber = reader.ReadString();
            location = reader.ReadString();
            designedBy = reader.ReadString();
            checkedBy = reader.ReadString();
            _description = reader.ReadString();
            // Enums travel as their underlying int, and the cast accepts any stored number, even
            // one that matches no member.
            _units = (Units)reader.ReadInt32();
            _spec = (Spec)reader.ReadInt32();
            _stringFormat = reader.ReadString();
            // The nested unit list is read with the same dictionary and flag, so its id comes from
            // the same numbering as this object's.
            OutputUnits = UnitList.Read(ref reader, ref references, checkReferences);
            return this;
        }

        /// <summary>
        /// Writes this object into path using a Binary Writer object.
        /// </summary>
        /// <param name="writer">Binary writer for writing to a stream.</param>
        /// <param name="references">Reference dictionary to clarify binary references.</param>
        /// <param name="checkReferences">If true, considers references. If false, writes object from scratch.</param>
        public void WriteFile(ref RenledexWriter writer, ref Dictionary<Object, int> references,
            bool checkReferences = true)
        {
            // The full record is written when reference tracking is off or when this instance is
            // not yet in the dictionary; otherwise only its id is written, which ReadFile resolves
            // to the cached instance. With tracking off, no id is written and the object is never
            // added to the dictionary, so the reader must be given the same flag.
            if (!references.ContainsKey(this) || !checkReferences)
            {
                if (checkReferences)
                {
                    // Ids are handed out in order of first write: the first tracked object gets 0,
                    // the next gets 1, and so on. Registering before the fields are written means
                    // that any later reference back to this object during the save is written as
                    // its id.
                    int id = references.Count;
                    references.Add(this, id);
                    writer.Write(id);
                }
                Type objType = typeof(ProjectInformation);
                // Every full record begins with the type's full name and its assembly version;
                // ReadFile reads both strings back before the fields.
                writer.Write(objType.FullName);
                writer.Write(objType.Assembly.GetName().Version.ToString());

                // The field order here defines the file format and must match ReadFile line for
                // line.
                writer.Write(_projectName);
                // ToBinary packs the ticks and the Kind into one Int64.
                writer.Write(_projectDate.ToBinary());
                writer.Write(_task);
                writer.Write(_client);
                writer.Write(_jobNumber);
                writer.Write(location);
                writer.Write(designedBy);
                writer.Write(checkedBy);
                writer.Write(_description);
                writer.Write((int)_units);
                writer.Write((int)_spec);
                writer.Write(_stringFormat);
                // The unit list goes through the writer's reference-aware Write with the same
                // dictionary and flag. On the reading side, UnitList.Read expects a presence
                // boolean before the UnitList record.
                writer.Write(ref OutputUnits, ref references, checkReferences);
            }
            else
                writer.Write(references[this]);
        }
        /// <summary>
        /// Plain holder for the nineteen unit choices: small and large slots for nine quantities
        /// plus a single area-per-length slot. The fields are public so the outer class reads and
        /// writes them directly. The class raises no notifications of its own, so every change
        /// event comes from ProjectInformation.
        /// </summary>
        [Serializable]
        private class UnitList : IRenledexRead<UnitList>, IRenledexWrite
        {
            /// <summary>
            /// A new UnitList leaves every field at its enum's zero value. ProjectInformation's
            /// constructor fills them through ChangeUnits, whereas Read returns a zero-valued list
            /// when the presence flag is false.
            /// </summary>
            public Length _lengthSmall;
            public Length _lengthLarge;
            public AreaPerLength _areaPerLength;
            public Area _areaSmall;
            public Area _areaLarge;
            public Density _densitySmall;
            public Density _densityLarge;
            public Utilities.Enums.Force _forceSmall;
            public Utilities.Enums.Force _forceLarge;
            public LineLoad _lineLoadSmall;
            public LineLoad _lineLoadLarge;
            public Moment _momentSmall;
            public Moment _momentLarge;
            public MomentofInertia _momentOfInertiaSmall;
            public MomentofInertia _momentOfInertiaLarge;
            public Pressure _pressureSmall;
            public Pressure _pressureLarge;
            public SectionModulus _sectionModulusSmall;
            public SectionModulus _sectionModulusLarge;

            /// <summary>
            /// Reads the stream for serialized ProjectInformation.UnitList object to deserialize it.
            /// </summary>
            /// <param name="reader">Binary reader of object is being deserialized.</param>
            /// <param name="references">Reference dictionary to clarify binary references.</param>
            /// <param name="checkReferences">If true, considers references. If false, objects are read from scratch.</param>
            /// <returns>Returns the deserialized ProjectInformation.UnitList object</returns>
            public static UnitList Read(ref BinaryReader reader, ref Dictionary<int, Object> references,
                bool checkReferences = true)
            {
                // Same presence-flag pattern as ProjectInformation.Read: false returns a new list
                // with every field at zero, while true delegates to ReadFile, whose result may be
                // a previously registered instance.
                bool hasValue = reader.ReadBoolean();
                UnitList unitList = new UnitList();
                if (hasValue)
                    unitList = unitList.ReadFile(ref reader, ref references, checkReferences);
                return unitList;
            }

            /// <summary>
            /// Reads the stream for serialized ProjectInformation.UnitList object to deserialize it.
            /// </summary>
            /// <param name="reader">Binary reader of object is being deserialized.</param>
            /// <param name="references">Reference dictionary to clarify binary references.</param>
            /// <param name="checkReferences">If true, considers references. If false, objects are read from scratch.</param>
            /// <returns>Returns the deserialized ProjectInformation.UnitList object</returns>
            public UnitList ReadFile(ref BinaryReader reader, ref Dictionary<int, Object> references,
                bool checkReferences = true)
            {
                int id = -1;
                if (checkReferences)
                {
                    // A repeated id returns the cached list without reading more. A new id is
                    // registered first so that the numbering stays in step with WriteFile.
                    id = reader.ReadInt32();
                    if (references.ContainsKey(id) && checkReferences)
                        return (UnitList)references[id];
                    else
                        references.Add(id, this);
                }
                // The type name and version strings are consumed so that the next read is the
                // first unit value.
                string objType = reader.ReadString();
                string assemblyVersion = reader.ReadString();
                // Nineteen Int32 values follow, in the exact order WriteFile writes them. Each is
                // cast to its enum without a range check, so an out-of-range value only shows up
                // later, for example as the exception thrown by ForceSmall_Str's getter.
                _lengthSmall = (Length)reader.ReadInt32();
                _lengthLarge = (Length)reader.ReadInt32();
                _areaPerLength = (AreaPerLength)reader.ReadInt32();
                _areaSmall = (Area)reader.ReadInt32();
                _areaLarge = (Area)reader.ReadInt32();
                _densitySmall = (Density)reader.ReadInt32();
                _densityLarge = (Density)reader.ReadInt32();
                _forceSmall = (Utilities.Enums.Force)reader.ReadInt32();
                _forceLarge = (Utilities.Enums.Force)reader.ReadInt32();
                _lineLoadSmall = (LineLoad)reader.ReadInt32();
                _lineLoadLarge = (LineLoad)reader.ReadInt32();
                _momentSmall = (Moment)reader.ReadInt32();
                _momentLarge = (Moment)reader.ReadInt32();
                _momentOfInertiaSmall = (MomentofInertia)reader.ReadInt32();
                _momentOfInertiaLarge = (MomentofInertia)reader.ReadInt32();
                _pressureSmall = (Pressure)reader.ReadInt32();
                _pressureLarge = (Pressure)reader.ReadInt32();
                _sectionModulusSmall = (SectionModulus)reader.ReadInt32();
                _sectionModulusLarge = (SectionModulus)reader.ReadInt32();
                return this;
            }

            /// <summary>
            /// Writes this object into path using a Binary Writer object.
            /// </summary>
            /// <param name="writer">Binary writer for writing to a stream.</param>
            /// <param name="references">Reference dictionary to clarify binary references.</param>
            /// <param name="checkReferences">If true, considers references. If false, writes object from scratch.</param>
            public void WriteFile(ref RenledexWriter writer, ref Dictionary<Object, int> references,
                bool checkReferences = true)
            {
                // Mirrors ProjectInformation.WriteFile: on a first write, or with tracking off,
                // the full record is written; otherwise only the stored id is.
                if (!references.ContainsKey(this) || !checkReferences)
                {
                    if (checkReferences)
                    {
                        // Numbered the same way as ProjectInformation: the id is the count of
                        // objects registered before this one.
                        int id = references.Count;
                        references.Add(this, id);
                        writer.Write(id);
                    }
                    Type objType = typeof(UnitList);
                    writer.Write(objType.FullName);
                    writer.Write(objType.Assembly.GetName().Version.ToString());

                    // Each enum is written as its underlying int, in the order UnitList.ReadFile
                    // reads them back.
                    writer.Write((int)_lengthSmall);
                    writer.Write((int)_lengthLarge);
                    writer.Write((int)_areaPerLength);
                    writer.Write((int)_areaSmall);
                    writer.Write((int)_areaLarge);
                    writer.Write((int)_densitySmall);
                    writer.Write((int)_densityLarge);
                    writer.Write((int)_forceSmall);
                    writer.Write((int)_forceLarge);
                    writer.Write((int)_lineLoadSmall);
                    writer.Write((int)_lineLoadLarge);
                    writer.Write((int)_momentSmall);
                    writer.Write((int)_momentLarge);
                    writer.Write((int)_momentOfInertiaSmall);
                    writer.Write((int)_momentOfInertiaLarge);
                    writer.Write((int)_pressureSmall);
                    writer.Write((int)_pressureLarge);
                    writer.Write((int)_sectionModulusSmall);
                    writer.Write((int)_sectionModulusLarge);
                }
                else
                    writer.Write(references[this]);
            }
        }
    }
}
