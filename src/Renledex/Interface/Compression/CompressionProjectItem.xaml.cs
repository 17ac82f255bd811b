/*
 * Wraps a CompressionProject in a WPF dependency property and forwards its change notifications.
 * When the property is replaced, the handler moves from the old project to the new one and
 * "Project" is raised. Each later change on the project is re-raised with a "Project." prefix.
 */
using Renledex.Core.Geometry;
using Renledex.Core.Members;
using Renledex.Core.Project;
using Renledex.Core.Reinforcement;
using Renledex.Interface;
using Renledex.Utilities;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using Renledex.Core.Entity;
using System.ComponentModel;
using Renledex.UI;

namespace Renledex.Interface.Compression
{
	public class CompressionProjectItem : FrameworkElement, INotifyPropertyChanged
	{
		/// <summary>
		/// The metadata callback runs UpdateProject whenever the value changes, so handler
		/// bookkeeping happens on every assignment, bindings included.
		/// </summary>
		public static DependencyProperty ProjectProperty = DependencyProperty.Register("Project", typeof(CompressionProject), typeof(CompressionProjectItem), new PropertyMetadata(OnProjectPropertyChanged));

		public CompressionProject Project
		{
			get { return (CompressionProject)base.GetValue(ProjectProperty); }
			set { base.SetValue(ProjectProperty, value); }
		}

		private static void OnProjectPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
		{
			(source as CompressionProjectItem).UpdateProject(e.OldValue, e.NewValue);
		}

		/// <summary>
		/// Subscribing to the new project and unsubscribing from the old keeps exactly one handler
		/// on the current project, so a replaced project no longer raises events here.
		/// </summary>
		private void UpdateProject(object OldValue, object NewValue)
		{
			if (NewValue != null)
				(NewValue as CompressionProject).PropertyChanged += Project_PropertyChanged;
			if (OldValue != null)
				(OldValue as CompressionProject).PropertyChanged -= Project_PropertyChanged;
			NotifyPropertyChanged("Project");
		}

		private void Project_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A change to a project property named Name is raised as "Project.Name".
			NotifyPropertyChanged(string.Format("Project.{0}", e.PropertyName));
		}

		#region Implementation of INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		public void NotifyPropertyChanged(string property)
		{

			// The event is raised only when something has subscribed.
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(property));
		}

		#endregion
	}
}
