/*
 * Holds normal and shear values as doubles and an integer quantity in a StaticEntity subclass;
 * every setter passes its backing field, the new value and its own property name as a literal
 * string to the inherited SetField, and no value is range-checked here.
 */
using System.Windows;
using DevExpress.Xpf.Editors;
using Renledex.Core.Entity;
using Microsoft.Win32;
namespace Renledex.Interface.Compression
{
	public class LifterValues : StaticEntity
	{
		#region Constructor

		public LifterValues()
		{

		}

		#endregion

		#region Properties

		public double Normal
		{
			get
			{
				return _Normal;
			}

			set
			{
				SetField(ref _Normal, value, "Normal");
			}
		}

		public int Quantity
		{
			get
			{
				return _Quantity;
			}

			set
			{
				SetField(ref _Quantity, value, "Quantity");
			}
		}

		public double Shear
		{
			get
			{
				return _Shear;
			}

			set
			{
				SetField(ref _Shear, value, "Shear");
			}
		}

		#endregion

		#region Private Fields

		private double _Normal;

		private int _Quantity;

		private double _Shear;
                
		#endregion

	}
}
