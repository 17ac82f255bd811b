/*
 * A project made of a ProjectInformation (Settings) and an Information record, plus a Printing
 * flag that is not saved. The two children are created in the constructor and replaced when a file
 * is read. Their change events are relayed under a prefixed property name, so a listener on the
 * project hears about edits inside them. Editable and EditMode derive from Printing, and their
 * DependsOn("Printing") attributes tie them to Printing changes. WriteFile and ReadFile handle the
 * base data, then Settings, then Information, in that order.
 */
using DevExpress.Xpf.Editors;
using Renledex.Core.Entity;
using Renledex.Core.Interfaces;
using Renledex.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Markup;
using DependsOnAttribute = Renledex.Utilities.DependsOnAttribute;

namespace Renledex.Core.Project
{
    [Serializable]
    public class Project : StaticEntity, IRenledexRead<Project>, IRenledexWrite
    {
        /// <summary>
        /// Left out of .NET serialization, and WriteFile never writes it, so a loaded project
        /// always starts with Printing false.
        /// </summary>
        [NonSerialized]
        private bool _Printing = false;

        private Core.Project.Information information;
        private ProjectInformation settings;

        public Project()
        {
            Settings = new ProjectInformation();
            Information = new Information();
        }

        [DependsOn("Printing")]
        public bool Editable
        {
            get
            {
                return !Printing;
            }
        }

        [DependsOn("Printing")]
        public EditMode EditMode
        {
            get
            {
                if (_Printing)
                    return EditMode.InplaceInactive;
                return EditMode.Standalone;
            }
        }

        public Core.Project.Information Information
        {
            get { return information; }
            set
            {
                // information_PropertyChanged is handed to SetField along with the new value, so
                // the changes a child raises are relayed as "Information.X".
                SetField<Core.Project.Information>(ref information, value, information_PropertyChanged, "Information");
            }
        }

        public bool Printing { get { return _Printing; } set { SetField<bool>(ref _Printing, value, "Printing"); } }

        public ProjectInformation Settings
        {
            get { return settings; }
            set
            {
                SetField<ProjectInformation>(ref settings, value, settings_PropertyChanged, "Settings");
            }
        }

        public static Project Read(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            bool fullyDefined = reader.ReadBoolean();
            // The constructor already creates default children, so a project that is not fully
            // defined still has non-null Settings and Information.
            Project project = new Project();
            if (fullyDefined)
            {
                project = project.ReadFile(ref reader, ref references, checkReferences);
            }
            return project;
        }

        public Project ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            int identity = -1;
            if (checkReferences)
                identity = reader.ReadInt32();
            // A project already read is returned from the table; registering before the children
            // are read lets back-references to it resolve.
            if (references.ContainsKey(identity) && checkReferences)
                return (Project)references[identity];
            if (checkReferences)
                references.Add(identity, this);

            // Type name
            reader.ReadString();
            // Version
            reader.ReadString();
            base.ReadFile(ref reader, ref references, false);
            // The shared references table and checkReferences flag are passed on, so a child that
            // appears more than once in a file becomes one shared instance.
            Settings = ProjectInformation.Read(ref reader, ref references, checkReferences);
            this.Information = Core.Project.Information.Read(ref reader, ref references, checkReferences);
            return this;
        }

        public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
        {
            if (references.ContainsKey(this) && checkReferences)
            {
                writer.Write(references[this]);
                return;
            }

            if (checkReferences)
            {
                int identity = references.Count;
                references.Add(this, identity);
                writer.Write(identity);
            }
            // typeof(Project) is fixed, so a derived class would still write this type name;
            // ReadFile skips it anyway.
            Type type = typeof(Project);
            writer.Write(type.FullName);
            writer.Write(type.Assembly.GetName().Version.ToString());
            base.WriteFile(ref writer, ref references, false);
            // Settings must be written before information because ReadFile reads them in that
            // order.
            writer.Write<ProjectInformation>(ref settings, ref references, checkReferences);
            writer.Write<Core.Project.Information>(ref information, ref references, checkReferences);
        }

        private void information_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A Client change inside Information is raised here as "Information.Client".
            NotifyPropertyChanged(string.Format("Information.{0}", e.PropertyName));
        }

        private void settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(string.Format("Settings.{0}", e.PropertyName));
        }
    }
}
