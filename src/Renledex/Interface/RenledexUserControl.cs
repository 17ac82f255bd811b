using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Controls;
using Renledex.Utilities;

namespace Renledex.Interface {
	/// <summary>
	/// Base user control that raises PropertyChanged for its own properties and for properties that
	/// declare a DependsOn link to them, and that can hold notifications back while paused.
	/// </summary>
	public class RenledexUserControl:UserControl,INotifyPropertyChanged {

		String id;
		String label;
		Boolean pauseNotify;

		/// <summary>
		/// Serialization skips this field, which holds the subscribers that the custom
		/// PropertyChanged accessors manage.
		/// </summary>
		[NonSerialized]
		PropertyChangedEventHandler hd;

		/// <summary>
		/// Holds the property names raised while notifications are paused, each name at most once,
		/// in first-raised order.
		/// </summary>
		Queue<string> properties=new Queue<string>();

		public RenledexUserControl() {
			SetupDependentAttributes();
		}

		public String ID { get { return id; } set { SetField(ref id,value); } }
		public String Label { get { return label; } set { SetField(ref label,value); } }

		/// <summary>
		/// When the value changes, this moves propEvent from the old object's PropertyChanged to
		/// the new one's, so the callback only follows the object the field now holds; an equal
		/// value returns false and raises nothing.
		/// </summary>
		protected bool SetField<T>(ref T field,T value,Action<object,PropertyChangedEventArgs> propEvent,[CallerMemberName] string propertyName=null) {
			if(EqualityComparer<T>.Default.Equals(field,value)) return false;
			if(propEvent!=null) {
				if((object)field is INotifyPropertyChanged)
					if((object)field!=null) (field as INotifyPropertyChanged).PropertyChanged-=propEvent.Invoke;
				if((object)value is INotifyPropertyChanged)
					if((object)value!=null) (value as INotifyPropertyChanged).PropertyChanged+=propEvent.Invoke;
			}
			field=value;
			NotifyPropertyChanged(propertyName);
			return true;
		}

		/// <summary>
		/// Same as the overload above, but follows CollectionChanged on the old and new values.
		/// </summary>
		protected bool SetField<T>(ref T field,T value,Action<object,NotifyCollectionChangedEventArgs> propEvent,[CallerMemberName] string propertyName=null) {
			if(EqualityComparer<T>.Default.Equals(field,value)) return false;
			if(propEvent!=null) {
				if((object)field is INotifyCollectionChanged)
					if((object)field!=null) (field as INotifyCollectionChanged).CollectionChanged-=propEvent.Invoke;
				if((object)value is INotifyCollectionChanged)
					if((object)value!=null) (value as INotifyCollectionChanged).CollectionChanged+=propEvent.Invoke;
			}
			field=value;
			NotifyPropertyChanged(propertyName);
			return true;
		}

		protected bool SetField<T>(ref T field,T value,[CallerMemberName] string propertyName=null) {
			if(EqualityComparer<T>.Default.Equals(field,value)) return false;
			field=value;
			NotifyPropertyChanged(propertyName);
			return true;
		}

		/// <summary>
		/// Maps a property name to the properties that declare a DependsOn on it; for example, if
		/// Total is marked DependsOn("Price"), then "Price" maps to ["Total"].
		/// </summary>
		internal Dictionary<string,IEnumerable<string>> m_DependentAttributes=new Dictionary<string,IEnumerable<string>>();

		/// <summary>
		/// Reads the runtime type's public properties, so a derived class's DependsOn attributes
		/// are included; this runs once, from the constructor.
		/// </summary>
		private void SetupDependentAttributes() {
			PropertyInfo[] properties = this.GetType().GetProperties();
			
			for(int i=0;i<properties.Length;i++) {
				PropertyInfo p=properties[i];
				
				string propName=p.Name;
				DependsOnAttribute[] dependentProperties=(DependsOnAttribute[])p.GetCustomAttributes(typeof(DependsOnAttribute),true);
				
				for(int j=0;j<dependentProperties.Length;j++) {
					string[] attr=dependentProperties[j].DependsOnPropertyNames;
					
					for(int k=0;k<attr.Length;k++) {
						string d=attr[k];
						
						if(!m_DependentAttributes.ContainsKey(d))
							m_DependentAttributes[d]=new List<string>();
						
						((List<string>)m_DependentAttributes[d]).Add(propName);
					}
				}
			}
		}

		public Boolean PausePropertyChanged {
			get { return pauseNotify; }
			set { 
				pauseNotify=value;
				// Setting false flushes the queue through NotifyPropertyChanged, so dependent
				// properties fire as well.
				while(!pauseNotify && properties.Count > 0) {
					NotifyPropertyChanged(properties.Dequeue());
				}
			}
		}

		public void NotifyPropertyChanged(String property) {

			// While paused, a name already in the queue is not added again, so each property is
			// raised only once on resume.
			if(this.PausePropertyChanged) {
				if(!properties.Contains(property)) {
					properties.Enqueue(property);
				}
				return;
			}

			// Copying to a local means a concurrent unsubscribe between the null check and the
			// call can't leave it null.
			var handler=hd;

			if(handler!=null) {
				handler(this,new PropertyChangedEventArgs(property));

				// Dependents are raised recursively, so a chain such as A to B to C fires all
				// three, but only when a handler exists.
				if(property!=null && m_DependentAttributes.ContainsKey(property)) {
					foreach (var loopVariable in m_DependentAttributes[property])
                    {

                        var dependentProperty = loopVariable;
                        NotifyPropertyChanged(dependentProperty);
                    }
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged {

			add {
				PropertyChangedEventHandler currentHandler,newValue;
				// If another thread swapped hd between the read and the exchange, the loop
				// retries, so no subscription is lost without taking a lock.
				do {
					currentHandler=hd;
					newValue=(PropertyChangedEventHandler)Delegate.Combine(currentHandler,value);
				} while((object)Interlocked.CompareExchange(ref hd,newValue,currentHandler)!=currentHandler);
			}

			remove {
				PropertyChangedEventHandler currentHandler,newValue;
				do {
					currentHandler=hd;
					newValue=(PropertyChangedEventHandler)Delegate.Remove(currentHandler,value);
				} while((object)Interlocked.CompareExchange(ref hd,newValue,currentHandler)!=currentHandler);
			}
		}
	}
}
