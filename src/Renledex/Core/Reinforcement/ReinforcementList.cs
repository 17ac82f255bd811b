/*
 * An observable collection of located reinforcement entries that can be queried by location.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Renledex.Core.Reinforcement
{
    [Serializable]
    public class ReinforcementList<T> : System.Collections.ObjectModel.ObservableCollection<LocatedReinforcement<T>> where T : Renledex.Core.Interfaces.IInteroperable<T>
    {
        public ReinforcementList() { }

        public List<LocatedReinforcement<T>> GetReinforcement(double location)
        {
            List<LocatedReinforcement<T>> matches = new List<LocatedReinforcement<T>>();
            // Scans every entry in list order. Entries that overlap all match, and a location with
            // no match yields an empty list.
            foreach (LocatedReinforcement<T> reinf in this)
            {
                if (reinf.Contains(location))
                {
                    matches.Add(reinf);
                }
            }

            return matches;
        }
    }
}
