/*
 * Extension methods that walk a WPF element's visual or logical tree depth-first, yielding each
 * child before its descendants, and find descendants by Name. The walkers are lazy iterators, and
 * the two name lookups are built on them: one gathers every logical match, the other picks one
 * visual match by its position.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Renledex.Interface
{
    public static class InterfaceHelpers
    {
        public static IEnumerable<UIElement> GetChildren(this UIElement parent, bool recurse) 
        {
            // A null parent gives an empty sequence rather than an exception.
            if (parent != null)
            {

                int count = VisualTreeHelper.GetChildrenCount(parent);
                for (int i = 0; i < count; i++)
                {
                    // A visual child that is not a UIElement is skipped along with its whole
                    // subtree.
                    UIElement current = VisualTreeHelper.GetChild(parent, i) as UIElement;
                    if (current != null)
                    {
                        yield return current;
                        if (recurse)
                        {
                            foreach (UIElement child in GetChildren(current, true))
                            {
                                yield return child;
                            }
                        }
                    }
                }
            }
        }

        public static IEnumerable<UIElement> GetLogicalChildren(this UIElement parent, bool recurse)
        {
            if (parent != null)
            {
                var children = System.Windows.LogicalTreeHelper.GetChildren(parent);

                foreach (var child in children)
                {
                    if (child != null)
                    {
                        yield return child as UIElement;
                        if (recurse)
                        {
                            foreach (var childOfChild in GetLogicalChildren(child as UIElement, recurse))
                            {
                                yield return childOfChild;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A call with just a name binds to this overload, because C# prefers the candidate that
        /// leaves no optional parameter unfilled; the index overload below is reached only when
        /// level is passed.
        /// </summary>
        public static List<UIElement> GetChild(this UIElement parent, string name)
        {
            List<UIElement> children = new List<UIElement>();

            if (parent != null)
            {
                foreach (var child in parent.GetLogicalChildren(true))
                {
                    if (child is FrameworkElement)
                    {
                        if (((FrameworkElement)child).Name == name)
                        {
                            children.Add(child);
                        }
                    }
                }
            }

            return children;
        }

        public static UIElement GetChild(this UIElement parent, string name, int level = 0)
        {
            if (parent == null) return null;

            // The counter advances only on name matches, not on every element visited.
            int i = 0;

            foreach (UIElement child in parent.GetChildren(true))
            {
                if (child is FrameworkElement)
                {
                    var fChild = child as FrameworkElement;
                    if (fChild.Name != name) continue;
                    // For example, with level 1 the first element named "x" bumps i to 1, and the
                    // second one is returned.
                    if (i == level)
                        return child;
                    i++;
                }
            }

            return null;
        }
    }
}
