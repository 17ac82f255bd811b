using System.Windows;
using System.Windows.Media;

namespace Renledex.Core
{
    /// <summary>
    /// Walks the element trees: up to a parent of a type, down to a child of a type, and from a
    /// point to the element there.
    /// </summary>
    public static class UIHelpers
    {
        /// <summary>
        /// The nearest parent of type T, logical parent first and visual parent otherwise, or null.
        /// </summary>
        public static T TryFindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = GetParentObject(child);
            while (parent != null && !(parent is T))
                parent = GetParentObject(parent);
            return parent as T;
        }

        /// <summary>
        /// The first visual child of type T, depth first, or null.
        /// </summary>
        public static T GetFirstChildByType<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
                return null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T found = child as T ?? GetFirstChildByType<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// The element of type T hit at point (in reference's coordinates), or its nearest parent
        /// of type T, or null.
        /// </summary>
        public static T TryFindFromPoint<T>(UIElement reference, Point point) where T : DependencyObject
        {
            DependencyObject element = reference.InputHitTest(point) as DependencyObject;
            if (element == null)
                return null;
            return element as T ?? TryFindParent<T>(element);
        }

        private static DependencyObject GetParentObject(DependencyObject child)
        {
            if (child == null)
                return null;

            ContentElement contentElement = child as ContentElement;
            if (contentElement != null)
            {
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (parent != null)
                    return parent;
                FrameworkContentElement fce = contentElement as FrameworkContentElement;
                return fce != null ? fce.Parent : null;
            }

            FrameworkElement frameworkElement = child as FrameworkElement;
            if (frameworkElement != null && frameworkElement.Parent != null)
                return frameworkElement.Parent;

            return VisualTreeHelper.GetParent(child);
        }
    }
}
