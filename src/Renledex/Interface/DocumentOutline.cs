/*
 * Registers nine attached dependency properties that let any WPF element carry document-layout
 * settings such as page breaks, splitting, footers, bookmarks and margins, each with a fixed
 * default. The static constructor registers them before any static member is used, and each
 * Get/Set pair wraps GetValue/SetValue on the given element behind a null check. Because the pairs
 * follow the Get/Set naming that matches the registered names, XAML can set them with attached
 * syntax such as DocumentOutline.PageBreak.
 */
using System.Windows;

namespace Renledex.Interface
{
    /// <summary>
    /// Holds document/UIElement attached properties as DependencyProperties.
    /// </summary>
    public static class DocumentOutline
    {
        #region Public Fields

        /// <summary>
        /// Defaults to true, so an element that never sets it reads as allowing headers and
        /// footers.
        /// </summary>
        public static readonly DependencyProperty AllowHeaderFootersProperty;
        public static readonly DependencyProperty AllowLeftFooterProperty;
        /// <summary>
        /// Defaults to true, so splitting is allowed unless an element opts out.
        /// </summary>
        public static readonly DependencyProperty AllowSplitProperty;
        /// <summary>
        /// Defaults to null, so GetBookmark returns null for an element that never set one.
        /// </summary>
        public static readonly DependencyProperty BookmarkProperty;
        /// <summary>
        /// Defaults to default(Thickness), all four sides zero, which a reader cannot tell apart
        /// from an explicit zero setting.
        /// </summary>
        public static readonly DependencyProperty CustomPageMarginsProperty;
        /// <summary>
        /// Defaults to false for this and PageBreak, so neither applies unless set on the element.
        /// </summary>
        public static readonly DependencyProperty KeepWithNextProperty;
        public static readonly DependencyProperty PageBreakProperty;
        /// <summary>
        /// Defaults to string.Empty rather than null, so an unset title reads back as a non-null
        /// string.
        /// </summary>
        public static readonly DependencyProperty PageTitleProperty;
        /// <summary>
        /// Defaults to null; the value is stored on each element separately.
        /// </summary>
        public static readonly DependencyProperty UniqueIDProperty;

        #endregion Public Fields

        #region Public Constructors

        /// <summary>
        /// The metadata carries only a default value and no FrameworkPropertyMetadataOptions, so
        /// values do not inherit down the element tree and changing them triggers no re-measure or
        /// re-render.
        /// </summary>
        static DocumentOutline()
        {
            // The registered name must match the accessor suffix (GetAllowHeaderFooters,
            // SetAllowHeaderFooters) for XAML attached syntax to resolve.
            AllowHeaderFootersProperty = DependencyProperty.RegisterAttached(
                "AllowHeaderFooters",
                typeof(bool),
                typeof(DocumentOutline),
                new FrameworkPropertyMetadata(true));

            AllowLeftFooterProperty = DependencyProperty.RegisterAttached(
                "AllowLeftFooter",
                typeof(bool),
                typeof(DocumentOutline),
                new FrameworkPropertyMetadata(true));

            AllowSplitProperty = DependencyProperty.RegisterAttached(
                "AllowSplit",
                typeof(bool),
                typeof(DocumentOutline),
                new FrameworkPropertyMetadata(true));

            UniqueIDProperty = DependencyProperty.RegisterAttached(
                "UniqueID",
                typeof(string),
                typeof(DocumentOutline),
                new FrameworkPropertyMetadata(null));

            BookmarkProperty = DependencyProperty.RegisterAttached(
                "Bookmark",
                typeof(string),
                typeof(DocumentOutline),
                new FrameworkPropertyMetadata(null));

            KeepWithNextProperty = DependencyProperty.RegisterAttached(
                "KeepWithNext",
                typeof(bool),
                typeof(DocumentOutline),
                new FrameworkPropertyMetadata(false));

            PageBreakProperty = DependencyProperty.RegisterAttached(
                "PageBreak",
                typeof(bool),
                typeof(DocumentOutline),
                new FrameworkPropertyMetadata(false));

            PageTitleProperty = DependencyProperty.RegisterAttached(
                "PageTitle",
                typeof(string),
                typeof(DocumentOutline),
                new FrameworkPropertyMetadata(string.Empty));

            // Registered as typeof(Thickness), so SetValue rejects any value that is not a
            // Thickness.
            CustomPageMarginsProperty = DependencyProperty.RegisterAttached(
                "CustomPageMargins",
                typeof(Thickness),
                typeof(DocumentOutline),
                new FrameworkPropertyMetadata(default(Thickness)));
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Each getter throws ArgumentNullException for a null element and otherwise casts the
        /// result of GetValue; an element that never set the property yields the registered
        /// default.
        /// </summary>
        public static bool GetAllowHeaderFooters(DependencyObject element)
        {
            if (element == null) { throw new System.ArgumentNullException("element"); }
            return (bool)element.GetValue(AllowHeaderFootersProperty);
        }

        public static bool GetAllowLeftFooter(DependencyObject element)
        {
            if (element == null) { throw new System.ArgumentNullException("element"); }
            return (bool)element.GetValue(AllowLeftFooterProperty);
        }

        public static bool GetAllowSplit(DependencyObject element)
        {
            if (element == null) { throw new System.ArgumentNullException("element"); }
            return (bool)element.GetValue(AllowSplitProperty);
        }

        public static string GetBookmark(DependencyObject element)
        {
            if (element == null) { throw new System.ArgumentNullException("element"); }
            return (string)element.GetValue(BookmarkProperty);
        }

        /// <summary>
        /// Returns a copy of the Thickness struct; editing it does not change the element until it
        /// is passed back through SetCustomPageMargins.
        /// </summary>
        public static Thickness GetCustomPageMargins(DependencyObject element)
        {
            if (element == null) { throw new System.ArgumentNullException("element"); }
            return (Thickness)element.GetValue(CustomPageMarginsProperty);
        }

        public static bool GetKeepWithNext(DependencyObject element)
        {
            if (element == null) { throw new System.ArgumentNullException("element"); }
            return (bool)element.GetValue(KeepWithNextProperty);
        }

        public static bool GetPageBreak(DependencyObject element)
        {
            if (element == null) { throw new System.ArgumentNullException("element"); }
            return (bool)element.GetValue(PageBreakProperty);
        }

        /// <summary>
        /// Returns string.Empty when unset, unlike GetBookmark and GetUniqueID, which return null.
        /// </summary>
        public static string GetPageTitle(DependencyObject element)
        {
            if (element == null) { throw new System.ArgumentNullException("element"); }
            return (string)element.GetValue(PageTitleProperty);
        }

        public static string GetUniqueID(DependencyObject element)
        {
            if (element == null) { throw new System.ArgumentNullException("element"); }
            return (string)element.GetValue(UniqueIDProperty);
        }

        /// <summary>
        /// Each setter throws ArgumentNullException for a null element; SetValue stores a local
        /// value, which takes precedence over style setters and the registered default.
        /// </summary>
        public static void SetAllowHeaderFooters(DependencyObject element, bool value)
        {
            if (element == null) { throw new System.ArgumentNullException("element"); }
            element.SetValue(AllowHeaderFootersProperty, value);
        }

        public static void SetAllowLeftFooter(DependencyObject element, bool value)
        {
            if (element == null) { throw new System.ArgumentNullException("element"); }
            element.SetValue(AllowLeftFooterProperty, value);
        }

        public static void SetAllowSplit(DependencyObject element, bool value)
        {
            if (element == null) { throw new System.ArgumentNullException("element"); }
            element.SetValue(AllowSplitProperty, value);
        }

        /// <summary>
        /// A null value is accepted and stored, and reads back the same as a bookmark that was
        /// never set.
        /// </summary>
        public static void SetBookmark(DependencyObject element, string value)
        {
            if (element == null) { throw new System.ArgumentNullException("element"); }
            element.SetValue(BookmarkProperty, value);
        }

        /// <summary>
        /// The whole Thickness is replaced at once; there is no setter for a single side.
        /// </summary>
        public static void SetCustomPageMargins(DependencyObject element, Thickness value)
        {
            if (element == null) { throw new System.ArgumentNullException("element"); }
            element.SetValue(CustomPageMarginsProperty, value);
        }

        public static void SetKeepWithNext(DependencyObject element, bool value)
        {
            if (element == null) { throw new System.ArgumentNullException("element"); }
            element.SetValue(KeepWithNextProperty, value);
        }

        public static void SetPageBreak(DependencyObject element, bool value)
        {
            if (element == null) { throw new System.ArgumentNullException("element"); }
            element.SetValue(PageBreakProperty, value);
        }

        public static void SetPageTitle(DependencyObject element, string value)
        {
            if (element == null) { throw new System.ArgumentNullException("element"); }
            element.SetValue(PageTitleProperty, value);
        }

        /// <summary>
        /// Duplicate values on different elements are stored as given; nothing here checks them.
        /// </summary>
        public static void SetUniqueID(DependencyObject element, string value)
        {
            if (element == null) { throw new System.ArgumentNullException("element"); }
            element.SetValue(UniqueIDProperty, value);
        }

        #endregion Public Methods
    }
}
