using System.Windows;
using DevExpress.Xpf.Editors;
using Renledex.Core.Entity;
using Renledex.Core.Utilities;
using Renledex.Physics;
using Renledex.Physics.Administration;
using Renledex.Solid.Drawing;
using Renledex.Solid.Interface.Compression;
using Microsoft.Win32;
namespace Renledex.Interface.Compression
{
	/// <summary>
	/// Has no access modifier, so it is internal to this assembly.
	/// </summary>
	class MomentCapacity
	{
	}
}
