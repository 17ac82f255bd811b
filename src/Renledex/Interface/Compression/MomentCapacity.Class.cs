/*
 * Declares an internal MomentCapacity class that has no members or behaviour.
 */
using System.Windows;
using DevExpress.Xpf.Editors;
using Renledex.Core.Entity;
using Microsoft.Win32;
namespace Renledex.Interface.Compression
{
	class MomentCapacity
	{
	}
}
