using System.Windows;
using Renledex.Core.Entity;
using Renledex.Utilities;
using DevExpress.Xpf.Ribbon;
using DevExpress.Xpf.Bars;

namespace Renledex.Interface
{
    public class NavigationNode : StaticEntity
    {
        /// <summary>
        /// Public field, not a property, so assigning it raises no change notification.
        /// </summary>
        public System.Windows.Controls.TabItem _ElementTab; 

        /// <summary>
        /// The section the node stands for. It takes the node's Label, set first, as its
        /// DocumentOutline bookmark, so the report viewer's outline lists the printed sections.
        /// </summary>
        private FrameworkElement _Element;
        public FrameworkElement Element
        {
            get { return _Element; }
            set { SetField(ref _Element, value); if (value != null) DocumentOutline.SetBookmark(value, Label); }
        }
        
        private NavigationTypes _NavigationType;
        public NavigationTypes NavigationType
        {
            get { return _NavigationType; }
            set { SetField(ref _NavigationType, value); }
        }

        /// <summary>
        /// Defaults to true, so a new entry starts visible. Changes raise notification through
        /// SetField.
        /// </summary>
        public bool Visible
        {
            get { return _Visible; }
            set { SetField(ref _Visible, value); }
        }
        private bool _Visible = true;
    }
}
