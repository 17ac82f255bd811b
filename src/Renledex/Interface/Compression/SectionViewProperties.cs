/*
 * Holds what one cross-section display needs: the member, the design parameters at that section
 * and the project settings, plus a caption derived from them.
 */
using System;

//Local Dependencies
using Renledex.Analysis.SAC2;
using Renledex.Analysis.SAC2.Results;
using Renledex.Core;
using Renledex.Core.Entity;
using Renledex.Core.Members;
using Renledex.Core.Project;
using Renledex.Core.Voids;
using Renledex.Core.Reinforcement;
using Renledex.Core.Connection;
using Renledex.Utilities;
using static Renledex.Utilities.Converter;
using Renledex.Utilities.Enums;
using Renledex.Utilities.RangeValidation;

//Namespaces
using System.Linq;

namespace Renledex.Interface.Compression
{
    /// <summary>
    /// Filled in by PopulateSectionViews in LoadCombinationResultProperties, which also sets the
    /// inherited ID.
    /// </summary>
    [Serializable]
    public class SectionViewProperties : StaticEntity
    {
        #region Fields

        ProjectInformation _Information;
        CompressionMember _Member;
        DesignParameters _Parameters;

        #endregion //Fields

        #region Properties
        public ProjectInformation Information
        {
            get { return _Information; }
            set { SetField(ref _Information, value, "Information"); }
        }

        /// <summary>
        /// Computed on each read with no backing field. Parameters.Location is a height ratio, so
        /// 0.25 on a 12 ft member passes 3 to FeetToString. A single space stands in while
        /// Parameters or Member is missing.
        /// </summary>
        public String Location 
        {
            get  
            {
                if (Parameters == null || Member == null)
                    return " ";

                String loc = EyeshotUltilies.FeetToString(Parameters.Location * Member.Height, Units.USCustomary, true);
                return String.Format("Section - {0} from Bottom", loc);
            }
        }

        public CompressionMember Member
        {
            get { return _Member; }
            set { SetField(ref _Member, value, "Member"); }
        }

        public DesignParameters Parameters
        {
            get { return _Parameters; }
            set { SetField(ref _Parameters, value, "Parameters"); }
        }
        #endregion // Properties

        #region Constructors

        public SectionViewProperties() { }

        #endregion //Constructors
    }
}
