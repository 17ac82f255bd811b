/*
 * A fixed document that also holds an edit mode and an editable flag, raising PropertyChanged
 * whenever either one changes.
 */
using System.ComponentModel;
using System.Windows.Documents;


namespace Renledex.Interface
{
    public class PrintingDocument : FixedDocument, INotifyPropertyChanged
    {
        public DevExpress.Xpf.Editors.EditMode EditMode {

            get { return _EditMode; }

            // Assigning the value it already has raises no event, so listeners hear only real
            // changes; with no subscribers, the null check skips raising.
            set { if (value != _EditMode) { _EditMode = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("EditMode")); } } }

        }
        public bool Editable {

            get { return _Editable; }

            set { if (value != _Editable) { _Editable = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Editable")); } } }

        }

        public event PropertyChangedEventHandler PropertyChanged;

        private DevExpress.Xpf.Editors.EditMode _EditMode;
        private bool _Editable;
    }
}
