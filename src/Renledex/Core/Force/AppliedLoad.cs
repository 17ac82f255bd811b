using System;

namespace Renledex.Core.Force
{
    using Renledex.Core.Entity;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// The Applied Load class defines a load that is applied in
    /// a specific section of the structure. (i.e. on a beam element)
    /// </summary>    
    [Serializable]
    public class AppliedLoad : StaticEntity
    {
        private BaseLoad force;
        public BaseLoad Force
        {
            get { return force; }
            set
            {
                // Passes force_PropertyChanged so that changes inside the load are raised again on
                // this entity.
                SetField(ref force, value, new Action<object, PropertyChangedEventArgs>(force_PropertyChanged), "Force");
            }
        }
        private Enum loadType;
        public Enum LoadType
        {
            get { return loadType; }
            set { SetField(ref loadType, value); }
        }

    
        
        public override string ToString()
        {
            // A non-empty label takes precedence over the generated text.
            if (this.Label != string.Empty)
                return Label;

            // Throws when Label is empty and Force is null.
            return string.Format("{0} - {1}", this.LoadType, Force.ToString());
        }

        /// <summary>
        /// Prefixes the inner property name, so a change to Fx on the load is raised as "Force.Fx".
        /// </summary>
        private void force_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(string.Format("Force.{0}", e.PropertyName));
        }
    }
}
