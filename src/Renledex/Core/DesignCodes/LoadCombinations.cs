/*
 * Builds two trees from lists of items and enumerates their combinations as dictionaries keyed by
 * each item's ToString. In the permanent tree, siblings share one child list, so each path picks
 * one item per list. In the transient tree, every node gets children from every later list, so
 * each path picks one item from an ordered subset of those lists. For each permanent path, the
 * enumerator yields every transient path and every prefix of one, tracking its route as a list of
 * child indexes.
 */
using Renledex.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Renledex.Core.DesignCodes
{
    [Serializable]
    public class LoadCombinations<T> : IEnumerable<Dictionary<string, T>>
    {
        #region Instance
        public List<LoadCombinations<T>> leafs;
        public LoadCombinations<T> transient;
        public LoadCombinations<T> root;
        public T data;

        public LoadCombinations()
        {
            leafs = new List<LoadCombinations<T>>();
        }

        /// <summary>
        /// TL goes into the separate transient tree and never touches this.leafs, so it can be
        /// added before leafs is assigned.
        /// </summary>
        public LoadCombinations(List<List<T>> PL, List<List<T>> TL)
        {
            if (transient == null)
            {
                transient = new LoadCombinations<T>();
            }

            if (TL != null)
            {
                foreach (List<T> temp in TL)
                {
                    this.AddTL(temp);
                }
            }

            leafs = new List<LoadCombinations<T>>();

            foreach (List<T> temp in PL)
            {
                this.AddPL(temp);
            }
        }

        private LoadCombinations(T item, LoadCombinations<T> list)
        {
            data = item;
            leafs = new List<LoadCombinations<T>>();
            transient = list.transient;
            root = list;
        }

        /// <summary>
        /// PL needs at least one item, because leafs[0] is read after adding. Later siblings
        /// receive the first sibling's child-list object itself, so extending leafs[0] extends them
        /// all; [[D1, D2], [E1, E2]] gives D1-E1, D1-E2, D2-E1 and D2-E2.
        /// </summary>
        private void NewPremanentLeafs(List<T> PL)
        {
            foreach (T item in PL)
            {
                leafs.Add(new LoadCombinations<T>(item, this));
            }

            List<LoadCombinations<T>> leaflsWorkForward;
            leaflsWorkForward = leafs[0].leafs;


            for (int i = 1; i < leafs.Count; i++)
            {
                leafs[i].leafs = leaflsWorkForward;
            }
        }

        /// <summary>
        /// Follows first children down to the deepest level and adds the items there, so each call
        /// adds one level.
        /// </summary>
        public void AddPL(List<T> PL)
        {
            if (leafs.Count > 0)
            {
                leafs[0].AddPL(PL);
                return;
            }

            NewPremanentLeafs(PL);
        }

        public void AddTL(List<T> TL)
        {
            transient.NewTransientLeafs(TL);
        }

        /// <summary>
        /// Recursing into the existing children before adding the new items gives each node
        /// children from every later list. With [a1, a2] and then [b1, b2], the root holds a1, a2,
        /// b1 and b2, and a1 and a2 each hold b1 and b2.
        /// </summary>
        private void NewTransientLeafs(List<T> TL)
        {
            foreach (LoadCombinations<T> leaf in leafs)
            {
                leaf.NewTransientLeafs(TL);
            }

            foreach (T item in TL)
            {
                leafs.Add(new LoadCombinations<T>(item, this));
            }
        }

        public int PermLevels()
        {
            return this._levels();
        }
        public int TransLevels()
        {
            return this.transient._levels();
        }

        /// <summary>
        /// Counts depth along first children only, which equals the number of lists added to that
        /// tree.
        /// </summary>
        private int _levels(int p = 0)
        {
            if (leafs.Count > 0)
            {
                return leafs[0]._levels(p + 1);
            }
            return p;
        }
        #endregion

        #region Enumerater
        public IEnumerator<Dictionary<string, T>> GetEnumerator()
        {
            return new LCEnum(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new LCEnum(this);
        }

        /// <summary>
        /// position holds one child index per level, permanent levels first; PR and TR are the
        /// current nodes in each tree.
        /// </summary>
        public class LCEnum : IEnumerator<Dictionary<string, T>>
        {
            private LoadCombinations<T> loadCombinations;

            private LoadCombinations<T> PR, TR;

            private List<int> position;

            public LCEnum(LoadCombinations<T> loadCombinations)
            {
                this.loadCombinations = loadCombinations;
                this.Reset();
            }
            /// <summary>
            /// With PL [[D1, D2]] and TL [[L1, L2]], successive Current values are {D1, L1}, {D1,
            /// L2}, {D1}, {D2, L1}, {D2, L2} and {D2}, and then the call returns false.
            /// </summary>
            public bool MoveNext()
            {
                if (PR == null || TR == null)
                {
                    PR = loadCombinations;
                    TR = loadCombinations.transient;
                }
                if (position == null)
                {
                    position = new List<int>();

                    while (PR.leafs.Count > 0)
                    {
                        PR = PR.leafs[0];
                        position.Add(0);
                    }

                    while (TR.leafs.Count > 0)
                    {
                        TR = TR.leafs[0];
                        position.Add(0);
                    }


                    return true;
                }

                if (position.Count == 0)
                {
                    return false;
                }

                int i = position.PopLast();

                // While transient indexes remain, TR moves to its next sibling. When there is
                // none, TR climbs and still returns true, so the shorter prefix is yielded as a
                // combination of its own.
                if (TR.root != null && position.Count >= loadCombinations.PermLevels())
                {
                    if (TR.root.leafs.Count > i + 1)
                    {
                        TR = TR.root.leafs[i + 1];
                        position.Add(i + 1);

                        while (TR.leafs.Count > 0)
                        {
                            position.Add(0);
                            TR = TR.leafs[0];
                        }
                        return true;
                    }
                    else
                    {
                        TR = TR.root;
                        return true; // reset
                    }
                }
                else if (PR.root.leafs.Count > i + 1)
                {
                    PR = PR.root.leafs[i + 1];
                    position.Add(i + 1);

                    while (PR.leafs.Count > 0)
                    {
                        position.Add(0);
                        PR = PR.leafs[0];
                    }

                    if (position.Count < loadCombinations.PermLevels())
                    {
                        return false;
                    }

                    //// fill in first Set
                    if (TR.root == null)
                    {
                        while (TR.leafs.Count > 0)
                        {
                            position.Add(0);
                            TR = TR.leafs[0];
                        }
                        return true;
                    }

                    return true;
                }

                else
                {
                    // With no sibling left at this permanent level, PR climbs and the call
                    // retries; the recursion ends once position is empty.
                    PR = PR.root;
                }

                return MoveNext();

            }
            public void Reset()
            {
                position = null;
            }

            /// <summary>
            /// Gets the combined list.
            /// </summary>
            object IEnumerator.Current
            {
                get
                {
                    return this.Current;
                }
            }


            /// <summary>
            /// Rebuilds the combination from the outer root on each read by following position, and
            /// continues into the transient tree at a node that has no children. Two items with the
            /// same ToString make Dictionary.Add throw.
            /// </summary>
            public Dictionary<string, T> Current 
            {
                get
                {
                    var jj = new Dictionary<string, T> { };
                    LoadCombinations<T> r = loadCombinations;

                    for (int i = 0; i < position.Count; i++)
                    {
                        if (r.leafs.Count == 0)
                        {
                            r = r.transient;
                        }
                        r = r.leafs[position[i]];

                        jj.Add(r.data.ToString(), r.data);

                    }

                    return jj;

                }
            }

            void IDisposable.Dispose()
            {
            }

        }
        #endregion

    }
}
