/*
 * Holds one strip-footing design as a project that can be saved, and supplies the commands behind
 * its editing screens. The constructor builds an empty StripFooting with empty collections, picks
 * the design code, and wires each Add, Remove and Edit command to a method here. The Add methods
 * attach a PropertyChanged handler to each item they create. That handler keeps a matching private
 * Selected list in step with the item's Selected flag, and the Remove and Edit methods then work
 * from those lists. Load combinations are the exception: their selection is read straight from the
 * Selected flags in Member.LoadCombinations. OpenFile and SaveFile read and write the whole
 * project with BinaryFormatter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Input;
using Renledex.Core.Force;
using Renledex.Core.Foundations;
using Renledex.Core.Material;
using Renledex.Core.Members;
using Renledex.Core.Reinforcement;
using Renledex.Utilities;
using AlreDor;
using CallaDor;

namespace Renledex.Core.Project
{
	/// <summary>
	/// SaveFile and OpenFile pass the whole project, Member included, through BinaryFormatter.
	/// Every type reachable from its fields must therefore be serializable too, or Serialize throws
	/// and SaveFile reports the failure.
	/// </summary>
	[Serializable]
	public class StripFootingProject : Project
	{
		/// <summary>
		/// Backing field for Member. It is written only through SetField in the Member setter,
		/// including from the constructor.
		/// </summary>
		private StripFooting stripFooting;

		/// <summary>
		/// Builds the footing and fills each collection before anything reads them. The Add methods
		/// index MildMaterialsProps, MeshSheetDesignations and LoadTypes, and the can-execute
		/// checks count the Selected lists, so none of these may be null when a command first runs.
		/// </summary>
		public StripFootingProject()
		{
			this.Member = new StripFooting();
			this.Member.ConcreteProperties = new Concrete();
			this.Member.MildMaterialsProps = new ObservableCollection<Steel>();
			this.Member.MildGridLongReinforcement = new ObservableCollection<MildRebarReinforcement>();
			this.Member.MildGridTransReinforcement = new ObservableCollection<MildRebarReinforcement>();
			this.Member.MildReinforcement = new List<LinearLocatedReinforcement<BaseMildReinforcement>>();
			this.Member.MeshSheetDesignations = new ObservableCollection<MeshSheetDesignation>();
			this.Member.MeshSheetLocations = new ObservableCollection<MeshSheetLocation>();
			this.Member.MeshReinforcement = new List<LinearLocatedReinforcement<BaseMildReinforcement>>();
			this.Member.StripFootingLoadEntities = new ObservableCollection<StripFootingLoadEntity>();
			// Setting Spec creates Compliance, which fills LoadCombinations with the code's default
			// combinations; LoadTypes reads Compliance.
			this.Member.Spec = MemberSpecifications.ACI_318_14;
			// These lists start empty, and only the handlers attached by the Add methods put items
			// into them. Every Remove and Edit check except the combination one therefore starts
			// out returning false.
			this.SelectedLoadCombinations = new List<LoadCombination>();
			this.SelectedLoads = new List<StripFootingLoadEntity>();
			this.SelectedMeshSheetDesig = new List<MeshSheetDesignation>();
			this.SelectedMeshSheetLoc = new List<MeshSheetLocation>();
			this.SelectedMildLongReinf = new List<MildRebarReinforcement>();
			this.SelectedMildMaterials = new List<Steel>();
			this.SelectedMildTransReinf = new List<MildRebarReinforcement>();
			// Each lambda calls its method when the command runs, so the command acts on whatever
			// Member and Selected lists hold at that moment. The Add commands take no can-execute
			// check.
			this.AddCombinationCommand = new RelayCommand(() => AddCombination());
			this.AddLoadCommand = new RelayCommand(() => AddLoad());
			this.AddMeshSheetDesigCommand = new RelayCommand(() => AddMeshSheetDesig());
			this.AddMeshSheetLocCommand = new RelayCommand(() => AddMeshSheetLoc());
			this.AddMildLongReinfCommand = new RelayCommand(() => AddMildLongReinf());
			this.AddMildTransReinfCommand = new RelayCommand(() => AddMildTransReinf());
			this.AddSteelMaterialCommand = new RelayCommand(() => AddSteelMaterial());
			// RemoveCombination is guarded by a scan of the combinations' own Selected flags. The
			// other removes are guarded by the count of their Selected list.
			this.RemoveCombinationCommand = new RelayCommand(() => RemoveCombination(), CanRemoveCombination, "Please select Load Combination(s) to remove");
			this.RemoveLoadCommand = new RelayCommand(() => RemoveLoad(), CanRemoveLoad, "Please select Load(s) to remove");
			this.RemoveMeshSheetDesigCommand = new RelayCommand(() => RemoveMeshSheetDesig(), CanRemoveMeshSheetDesig, "Please select Mesh Sheet Designation(s) to remove");
			this.RemoveMeshSheetLocCommand = new RelayCommand(() => RemoveMeshSheetLoc(), CanRemoveMeshSheetLoc, "Please select Mesh Sheet Location(s) to remove");
			this.RemoveMildLongReinfCommand = new RelayCommand(() => RemoveMildLongReinf(), CanRemoveMildLongReinf, "Please select Longitudinal Reinforcement to remove");
			this.RemoveMildTransReinfCommand = new RelayCommand(() => RemoveMildTransReinf(), CanRemoveMildTransReinf, "Please select Transverse Reinforcement to remove");
			this.RemoveSteelMaterialCommand = new RelayCommand(() => RemoveSteelMaterial(), CanRemoveSteelMaterial, "Please select Steel Material(s) to remove");
			// The edits read the first selected entry, so they take the same check as the removes.
			this.EditMeshSheetDesigCommand = new RelayCommand(() => EditMeshSheetDesig(), CanRemoveMeshSheetDesig, "Please select Mesh Sheet Designation(s) to edit");
			this.EditMeshSheetLocCommand = new RelayCommand(() => EditMeshSheetLoc(), CanRemoveMeshSheetLoc, "Please select Mesh Sheet Location(s) to edit");
			this.EditMildLongReinfCommand = new RelayCommand(() => EditMildLongReinf(), CanRemoveMildLongReinf, "Please select Longitudinal Reinforcement to edit");
			this.EditMildTransReinfCommand = new RelayCommand(() => EditMildTransReinf(), CanRemoveMildTransReinf, "Please select Transverse Reinforcement to edit");
		}

		public ICommand AddCombinationCommand { get; set; }

		public ICommand AddLoadCommand { get; set; }

		public ICommand AddMeshSheetDesigCommand { get; set; }

		public ICommand AddMeshSheetLocCommand { get; set; }

		public ICommand AddMildLongReinfCommand { get; set; }

		public ICommand AddMildTransReinfCommand { get; set; }

		public ICommand AddSteelMaterialCommand { get; set; }

		public ICommand EditMeshSheetDesigCommand { get; set; }

		public ICommand EditMeshSheetLocCommand { get; set; }

		public ICommand EditMildLongReinfCommand { get; set; }

		public ICommand EditMildTransReinfCommand { get; set; }

		public ICommand EditSteelMaterialCommand { get; set; }

		/// <summary>
		/// The footing that every command edits and that SaveFile writes. Its setter passes
		/// stripfooting_PropertyChanged, the relay for the footing's own changes, to SetField.
		/// </summary>
		public StripFooting Member
		{
			get
			{
				return stripFooting;
			}
			set
			{
				SetField(ref stripFooting, value, stripfooting_PropertyChanged);
			}
		}

		public ICommand RemoveCombinationCommand { get; set; }

		public ICommand RemoveLoadCommand { get; set; }

		public ICommand RemoveMeshSheetDesigCommand { get; set; }

		public ICommand RemoveMeshSheetLocCommand { get; set; }

		public ICommand RemoveMildLongReinfCommand { get; set; }

		public ICommand RemoveMildTransReinfCommand { get; set; }

		public ICommand RemoveSteelMaterialCommand { get; set; }

		/// <summary>
		/// Private record of which rows are ticked, one list per kind of row. Each list is filled
		/// by the matching _PropertyChanged handler and drained by the matching Remove method.
		/// </summary>
		List<LoadCombination> SelectedLoadCombinations { get; set; }

		List<StripFootingLoadEntity> SelectedLoads { get; set; }

		List<MeshSheetDesignation> SelectedMeshSheetDesig { get; set; }

		List<MeshSheetLocation> SelectedMeshSheetLoc { get; set; }

		List<MildRebarReinforcement> SelectedMildLongReinf { get; set; }

		List<Steel> SelectedMildMaterials { get; set; }

		List<MildRebarReinforcement> SelectedMildTransReinf { get; set; }

		/// <summary>
		/// Reads a project written by SaveFile. The stream is opened before the try, so a missing
		/// file throws straight to the caller with no message box. A failure while deserializing
		/// shows a message and is then rethrown. The finally block closes the stream on both paths,
		/// and a normal return never yields null.
		/// </summary>
		public static StripFootingProject OpenFile(string FileName)
		{
			StripFootingProject structure = null;
			FileStream fileStream = new FileStream(FileName, FileMode.Open, FileAccess.Read);
			try
			{
				// The ProjectFileBinder is set before Deserialize runs, so it takes part in
				// resolving the stored type names. The cast throws InvalidCastException if the
				// file's root object is some other type, and the catch below reports that.
				structure = (StripFootingProject)(new BinaryFormatter { Binder = new ProjectFileBinder() }).Deserialize(fileStream);
				// BinaryFormatter builds the object without calling the constructor.
				// EstablishNotifyParents is the one call made on it before it is returned.
				structure.EstablishNotifyParents();
			}
			catch (Exception exception)
			{
				MessageBox.Show("Failed to open project.\r\n" + exception.Message);
				// A bare throw keeps the original stack trace. The user has already seen a message
				// box, so a caller that also reports the error shows a second one.
				throw;
			}
			finally
			{
				fileStream.Close();
			}
			return structure;
		}

		/// <summary>
		/// Delegates entirely to the footing's LoadCombinations. The new combination joins no
		/// Selected list, which is why CanRemoveCombination scans the collection instead.
		/// </summary>
		public void AddCombination()
		{
			Member.LoadCombinations.AddLoadCombination();
		}

		public void AddLoad()
		{
			StripFootingLoadEntity item = new StripFootingLoadEntity();
			// The handler is attached before the item joins the collection, so ticking it feeds
			// SelectedLoads from the start.
			item.PropertyChanged += Load_PropertyChanged;
			// The initial load case is the Value of the first entry in Member.LoadTypes, and that
			// Value must be an Enum. An empty LoadTypes makes the indexer throw, and then nothing
			// is added.
			item.LoadCase = (Enum)Member.LoadTypes[0].Value;
			Member.StripFootingLoadEntities.Add(item);
		}

		public void AddMeshSheetDesig()
		{
			MeshSheetDesignation meshSheetDesignation = new MeshSheetDesignation();
			meshSheetDesignation.PropertyChanged += MeshSheetDesig_PropertyChanged;
			Member.MeshSheetDesignations.Add(meshSheetDesignation);
		}

		public void AddMeshSheetLoc()
		{
			MeshSheetLocation meshSheetLocation = new MeshSheetLocation();
			// With no designations yet, the location keeps whatever Designation a new
			// MeshSheetLocation starts with. Otherwise it points at the first designation in the
			// list, not at a selected one.
			if (Member.MeshSheetDesignations.Count() > 0)
			{
				meshSheetLocation.Designation = Member.MeshSheetDesignations[0];
			}
			meshSheetLocation.PropertyChanged += MeshSheetLoc_PropertyChanged;
			Member.MeshSheetLocations.Add(meshSheetLocation);
		}

		public void AddMildLongReinf()
		{
			MildRebarReinforcement mildRebarReinforcement = new MildRebarReinforcement();
			// New bars default to the first steel. For example, with materials [S1, S2] the bar
			// gets S1. With no materials, SteelMaterial stays as the new object sets it.
			if (Member.MildMaterialsProps.Count() > 0)
			{
				mildRebarReinforcement.SteelMaterial = Member.MildMaterialsProps[0];
			}
			// Unlike the load and mesh handlers, this one also calls
			// Member.CreateMildReinforcement on every change other than selection.
			mildRebarReinforcement.PropertyChanged += MildLongReinf_PropertyChanged;
			Member.MildGridLongReinforcement.Add(mildRebarReinforcement);
		}

		public void AddMildTransReinf()
		{
			// Takes the same default material as AddMildLongReinf. Only the target collection and
			// the handler differ, and the handler decides which Selected list the bar joins.
			MildRebarReinforcement mildRebarReinforcement = new MildRebarReinforcement();
			if (Member.MildMaterialsProps.Count() > 0)
			{
				mildRebarReinforcement.SteelMaterial = Member.MildMaterialsProps[0];
			}
			mildRebarReinforcement.PropertyChanged += MildTransReinf_PropertyChanged;
			Member.MildGridTransReinforcement.Add(mildRebarReinforcement);
		}

		/// <summary>
		/// A new steel is not given to any existing bar. Bars created afterwards take
		/// MildMaterialsProps[0], which is this steel only if the list was empty before.
		/// </summary>
		public void AddSteelMaterial()
		{
			Steel steel = new Steel();
			steel.PropertyChanged += MildMat_PropertyChanged;
			Member.MildMaterialsProps.Add(steel);
		}

		/// <summary>
		/// Returns true at the first combination whose Selected flag is set, and false for an empty
		/// collection. The index moves only past unselected entries, so the loop ends either on a
		/// hit or when index reaches Count.
		/// </summary>
		public bool CanRemoveCombination()
		{
			int index = 0;
			while (index < Member.LoadCombinations.Collection.Count())
			{
				if (!Member.LoadCombinations.Collection[index].Selected)
				{
					index++;
				}
				else
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Reads the list kept by Load_PropertyChanged rather than scanning
		/// StripFootingLoadEntities.
		/// </summary>
		public bool CanRemoveLoad()
		{
			return SelectedLoads.Count() > 0;
		}

		public bool CanRemoveMeshSheetDesig()
		{
			return SelectedMeshSheetDesig.Count() > 0;
		}

		public bool CanRemoveMeshSheetLoc()
		{
			return SelectedMeshSheetLoc.Count() > 0;
		}

		public bool CanRemoveMildLongReinf()
		{
			return SelectedMildLongReinf.Count() > 0;
		}

		public bool CanRemoveMildTransReinf()
		{
			return SelectedMildTransReinf.Count() > 0;
		}

		public bool CanRemoveSteelMaterial()
		{
			return SelectedMildMaterials.Count() > 0;
		}

		/// <summary>
		/// The dialog is built from the selected designations themselves. Nothing is written unless
		/// ShowDialog returns true, so Cancel, closing the window and a null result all leave the
		/// designations unchanged.
		/// </summary>
		public void EditMeshSheetDesig()
		{
			winMeshSheetDesigEdit dialog = new winMeshSheetDesigEdit(SelectedMeshSheetDesig);
			bool? dialogResult = dialog.ShowDialog();
			if (dialogResult != true)
			{
				return;
			}
			// The type goes first: its setter renames the sizes, and the dialog's sizes, already
			// renamed there, then stand.
			if (SelectedMeshSheetDesig.Count <= 1)
			{
				SelectedMeshSheetDesig[0].Label = dialog.txtLabel.Text;
				SelectedMeshSheetDesig[0].MeshType = (BarTypes)dialog.cmbType.EditValue;
				SelectedMeshSheetDesig[0].LineWireSize = (MildSizes)dialog.cmbLineWireSize.EditValue;
				// Each numeric field goes through ModifyStringsDoubles.ToString with the
				// designation's current value and the dialog text, the same call used for every
				// typed number in this file.
				SelectedMeshSheetDesig[0].LineWireCustomSize = ModifyStringsDoubles.ToString(SelectedMeshSheetDesig[0].LineWireCustomSize, dialog.txtLineWireCustomSize.Text);
				SelectedMeshSheetDesig[0].LineWireSpacing = ModifyStringsDoubles.ToString(SelectedMeshSheetDesig[0].LineWireSpacing, dialog.txtLineWireSpacing.Text);
				SelectedMeshSheetDesig[0].CrossWireSize = (MildSizes)dialog.cmbCrossWireSize.EditValue;
				SelectedMeshSheetDesig[0].CrossWireCustomSize = ModifyStringsDoubles.ToString(SelectedMeshSheetDesig[0].CrossWireCustomSize, dialog.txtCrossWireCustomSize.Text);
				SelectedMeshSheetDesig[0].CrossWireSpacing = ModifyStringsDoubles.ToString(SelectedMeshSheetDesig[0].CrossWireSpacing, dialog.txtCrossWireSpacing.Text);
				return;
			}
			// Several designations keep their own labels; each other field that was filled in is
			// written to all of them.
			foreach (MeshSheetDesignation meshSheetDesignation in SelectedMeshSheetDesig)
			{
				// A blank box or combo leaves that field alone. For example, with three
				// designations selected and only line-wire spacing filled in, only LineWireSpacing
				// changes, on each of the three. Within each designation the type is still written
				// before the sizes, as on the single path.
				if (dialog.cmbType.Text != string.Empty)
					meshSheetDesignation.MeshType = (BarTypes)dialog.cmbType.EditValue;
				if (dialog.cmbLineWireSize.Text != string.Empty)
					meshSheetDesignation.LineWireSize = (MildSizes)dialog.cmbLineWireSize.EditValue;
				if (dialog.txtLineWireCustomSize.Text != string.Empty)
					meshSheetDesignation.LineWireCustomSize = ModifyStringsDoubles.ToString(meshSheetDesignation.LineWireCustomSize, dialog.txtLineWireCustomSize.Text);
				if (dialog.txtLineWireSpacing.Text != string.Empty)
					meshSheetDesignation.LineWireSpacing = ModifyStringsDoubles.ToString(meshSheetDesignation.LineWireSpacing, dialog.txtLineWireSpacing.Text);
				if (dialog.cmbCrossWireSize.Text != string.Empty)
					meshSheetDesignation.CrossWireSize = (MildSizes)dialog.cmbCrossWireSize.EditValue;
				if (dialog.txtCrossWireCustomSize.Text != string.Empty)
					meshSheetDesignation.CrossWireCustomSize = ModifyStringsDoubles.ToString(meshSheetDesignation.CrossWireCustomSize, dialog.txtCrossWireCustomSize.Text);
				if (dialog.txtCrossWireSpacing.Text != string.Empty)
					meshSheetDesignation.CrossWireSpacing = ModifyStringsDoubles.ToString(meshSheetDesignation.CrossWireSpacing, dialog.txtCrossWireSpacing.Text);
			}
		}

		public void EditMeshSheetLoc()
		{
			// Unlike the designation dialog, this one also receives Member.
			winMeshSheetLocEditFooting dialog = new winMeshSheetLocEditFooting(SelectedMeshSheetLoc, Member);
			bool? dialogResult = dialog.ShowDialog();
			if (dialogResult != true)
			{
				return;
			}
			if (SelectedMeshSheetLoc.Count <= 1)
			{
				SelectedMeshSheetLoc[0].LocFromStart = ModifyStringsDoubles.ToString(SelectedMeshSheetLoc[0].LocFromStart, dialog.txtXPos.Text);
				SelectedMeshSheetLoc[0].Depth = ModifyStringsDoubles.ToString(SelectedMeshSheetLoc[0].Depth, dialog.txtDepth.Text);
				// The combo's EditValue is cast to MeshSheetDesignation, so the chosen value must
				// be one of those objects or the cast throws.
				SelectedMeshSheetLoc[0].Designation = (MeshSheetDesignation)dialog.cmbDesignation.EditValue;
				return;
			}
			// With several locations, each field is applied in its own loop over the selection, so
			// all position writes happen before any depth write. A blank box leaves that field
			// unchanged on every location.
			if (dialog.txtXPos.Text != string.Empty)
			{
				foreach (MeshSheetLocation meshSheetLocation in SelectedMeshSheetLoc)
				{
					meshSheetLocation.LocFromStart = ModifyStringsDoubles.ToString(meshSheetLocation.LocFromStart, dialog.txtXPos.Text);
				}
			}
			if (dialog.txtDepth.Text != string.Empty)
			{
				foreach (MeshSheetLocation meshSheetLocation in SelectedMeshSheetLoc)
				{
					meshSheetLocation.Depth = ModifyStringsDoubles.ToString(meshSheetLocation.Depth, dialog.txtDepth.Text);
				}
			}
			if (dialog.cmbDesignation.Text != string.Empty)
			{
				foreach (MeshSheetLocation meshSheetLocation in SelectedMeshSheetLoc)
				{
					meshSheetLocation.Designation = (MeshSheetDesignation)dialog.cmbDesignation.EditValue;
				}
			}
		}

		/// <summary>
		/// Same pattern as the mesh edits, over the longitudinal bars. The dialog gets the
		/// selection and Member, and nothing changes unless it returns true.
		/// </summary>
		public void EditMildLongReinf()
		{
			winMildLongReinfEdit dialog = new winMildLongReinfEdit(SelectedMildLongReinf, Member);
			bool? dialogResult = dialog.ShowDialog();
			if (dialogResult != true)
			{
				return;
			}
			// Writes the bar size and every numeric field on the one bar. Each of these setters
			// that raises PropertyChanged also reaches Member.CreateMildReinforcement through
			// MildLongReinf_PropertyChanged, once per field.
			if (SelectedMildLongReinf.Count <= 1)
			{
				SelectedMildLongReinf[0].BarSize = (MildSizes)dialog.cmbBarSize.EditValue;
				SelectedMildLongReinf[0].CustomBarArea = ModifyStringsDoubles.ToString(SelectedMildLongReinf[0].CustomBarArea, dialog.txtArea.Text);
				SelectedMildLongReinf[0].CustomBarDiameter = ModifyStringsDoubles.ToString(SelectedMildLongReinf[0].CustomBarDiameter, dialog.txtDiameter.Text);
				SelectedMildLongReinf[0].Spacing = ModifyStringsDoubles.ToString(SelectedMildLongReinf[0].Spacing, dialog.txtSpacing.Text);
				SelectedMildLongReinf[0].LocOfFirstBar = ModifyStringsDoubles.ToString(SelectedMildLongReinf[0].LocOfFirstBar, dialog.txtLocFromStart.Text);
				SelectedMildLongReinf[0].Depth = ModifyStringsDoubles.ToString(SelectedMildLongReinf[0].Depth, dialog.txtDepth.Text);
				SelectedMildLongReinf[0].Length = ModifyStringsDoubles.ToString(SelectedMildLongReinf[0].Length, dialog.txtLength.Text);
				// The material is matched by Label, not by object. Every steel whose Label equals
				// the combo text is assigned in turn. With two steels labelled alike, the later
				// one wins, and with no match the bar keeps its current material.
				foreach (Steel mildMaterialsProp in Member.MildMaterialsProps)
				{
					if (mildMaterialsProp.Label != dialog.cmbMaterial.Text)
					{
						continue;
					}
					SelectedMildLongReinf[0].SteelMaterial = mildMaterialsProp;
				}
			}
			else
			{
				// Each filled-in field is pushed to all selected bars in its own loop. For
				// example, with four bars and two filled fields, eight setters run, and each can
				// reach Member.CreateMildReinforcement.
				if (dialog.cmbBarSize.Text != string.Empty)
				{
					foreach (MildRebarReinforcement mildRebarReinforcement in SelectedMildLongReinf)
					{
						mildRebarReinforcement.BarSize = (MildSizes)dialog.cmbBarSize.EditValue;
					}
				}
				if (dialog.txtArea.Text != string.Empty)
				{
					foreach (MildRebarReinforcement mildRebarReinforcement in SelectedMildLongReinf)
					{
						mildRebarReinforcement.CustomBarArea = ModifyStringsDoubles.ToString(mildRebarReinforcement.CustomBarArea, dialog.txtArea.Text);
					}
				}
				if (dialog.txtDiameter.Text != string.Empty)
				{
					foreach (MildRebarReinforcement mildRebarReinforcement in SelectedMildLongReinf)
					{
						mildRebarReinforcement.CustomBarDiameter = ModifyStringsDoubles.ToString(mildRebarReinforcement.CustomBarDiameter, dialog.txtDiameter.Text);
					}
				}
				if (dialog.txtSpacing.Text != string.Empty)
				{
					foreach (MildRebarReinforcement mildRebarReinforcement in SelectedMildLongReinf)
					{
						mildRebarReinforcement.Spacing = ModifyStringsDoubles.ToString(mildRebarReinforcement.Spacing, dialog.txtSpacing.Text);
					}
				}
				if (dialog.txtLocFromStart.Text != string.Empty)
				{
					foreach (MildRebarReinforcement mildRebarReinforcement in SelectedMildLongReinf)
					{
						mildRebarReinforcement.LocOfFirstBar = ModifyStringsDoubles.ToString(mildRebarReinforcement.LocOfFirstBar, dialog.txtLocFromStart.Text);
					}
				}
				if (dialog.txtDepth.Text != string.Empty)
				{
					foreach (MildRebarReinforcement mildRebarReinforcement in SelectedMildLongReinf)
					{
						mildRebarReinforcement.Depth = ModifyStringsDoubles.ToString(mildRebarReinforcement.Depth, dialog.txtDepth.Text);
					}
				}
				if (dialog.txtLength.Text != string.Empty)
				{
					foreach (MildRebarReinforcement mildRebarReinforcement in SelectedMildLongReinf)
					{
						mildRebarReinforcement.Length = ModifyStringsDoubles.ToString(mildRebarReinforcement.Length, dialog.txtLength.Text);
					}
				}
				// Each selected bar gets the last steel whose Label equals the combo text. A label
				// that matches no steel leaves the bars' materials unchanged.
				if (dialog.cmbMaterial.Text != string.Empty)
				{
					foreach (MildRebarReinforcement mildRebarReinforcement in SelectedMildLongReinf)
					{
						foreach (Steel mildMaterialsProp in Member.MildMaterialsProps)
						{
							if (mildMaterialsProp.Label != dialog.cmbMaterial.Text)
							{
								continue;
							}
							mildRebarReinforcement.SteelMaterial = mildMaterialsProp;
						}
					}
					return;
				}
			}
		}

		/// <summary>
		/// Mirrors EditMildLongReinf for the transverse bars, with NoOfBars in place of Length. The
		/// same Label match picks the material.
		/// </summary>
		public void EditMildTransReinf()
		{
			winMildTransReinfEdit dialog = new winMildTransReinfEdit(SelectedMildTransReinf, Member);
			bool? dialogResult = dialog.ShowDialog();
			if (dialogResult != true)
			{
				return;
			}
			if (SelectedMildTransReinf.Count <= 1)
			{
				SelectedMildTransReinf[0].BarSize = (MildSizes)dialog.cmbBarSize.EditValue;
				SelectedMildTransReinf[0].CustomBarArea = ModifyStringsDoubles.ToString(SelectedMildTransReinf[0].CustomBarArea, dialog.txtArea.Text);
				SelectedMildTransReinf[0].CustomBarDiameter = ModifyStringsDoubles.ToString(SelectedMildTransReinf[0].CustomBarDiameter, dialog.txtDiameter.Text);
				SelectedMildTransReinf[0].NoOfBars = ModifyStringsDoubles.ToString(SelectedMildTransReinf[0].NoOfBars, dialog.txtNoOfBars.Text);
				SelectedMildTransReinf[0].Spacing = ModifyStringsDoubles.ToString(SelectedMildTransReinf[0].Spacing, dialog.txtSpacing.Text);
				SelectedMildTransReinf[0].LocOfFirstBar = ModifyStringsDoubles.ToString(SelectedMildTransReinf[0].LocOfFirstBar, dialog.txtLocFromStart.Text);
				SelectedMildTransReinf[0].Depth = ModifyStringsDoubles.ToString(SelectedMildTransReinf[0].Depth, dialog.txtDepth.Text);
				foreach (Steel mildMaterialsProp in Member.MildMaterialsProps)
				{
					if (mildMaterialsProp.Label != dialog.cmbMaterial.Text)
					{
						continue;
					}
					SelectedMildTransReinf[0].SteelMaterial = mildMaterialsProp;
				}
			}
			else
			{
				if (dialog.cmbBarSize.Text != string.Empty)
				{
					foreach (MildRebarReinforcement mildRebarReinforcement in SelectedMildTransReinf)
					{
						mildRebarReinforcement.BarSize = (MildSizes)dialog.cmbBarSize.EditValue;
					}
				}
				if (dialog.txtArea.Text != string.Empty)
				{
					foreach (MildRebarReinforcement mildRebarReinforcement in SelectedMildTransReinf)
					{
						mildRebarReinforcement.CustomBarArea = ModifyStringsDoubles.ToString(mildRebarReinforcement.CustomBarArea, dialog.txtArea.Text);
					}
				}
				if (dialog.txtDiameter.Text != string.Empty)
				{
					foreach (MildRebarReinforcement mildRebarReinforcement in SelectedMildTransReinf)
					{
						mildRebarReinforcement.CustomBarDiameter = ModifyStringsDoubles.ToString(mildRebarReinforcement.CustomBarDiameter, dialog.txtDiameter.Text);
					}
				}
				if (dialog.txtNoOfBars.Text != string.Empty)
				{
					foreach (MildRebarReinforcement mildRebarReinforcement in SelectedMildTransReinf)
					{
						mildRebarReinforcement.NoOfBars = ModifyStringsDoubles.ToString(mildRebarReinforcement.NoOfBars, dialog.txtNoOfBars.Text);
					}
				}
				if (dialog.txtSpacing.Text != string.Empty)
				{
					foreach (MildRebarReinforcement mildRebarReinforcement in SelectedMildTransReinf)
					{
						mildRebarReinforcement.Spacing = ModifyStringsDoubles.ToString(mildRebarReinforcement.Spacing, dialog.txtSpacing.Text);
					}
				}
				if (dialog.txtLocFromStart.Text != string.Empty)
				{
					foreach (MildRebarReinforcement mildRebarReinforcement in SelectedMildTransReinf)
					{
						mildRebarReinforcement.LocOfFirstBar = ModifyStringsDoubles.ToString(mildRebarReinforcement.LocOfFirstBar, dialog.txtLocFromStart.Text);
					}
				}
				if (dialog.txtDepth.Text != string.Empty)
				{
					foreach (MildRebarReinforcement mildRebarReinforcement in SelectedMildTransReinf)
					{
						mildRebarReinforcement.Depth = ModifyStringsDoubles.ToString(mildRebarReinforcement.Depth, dialog.txtDepth.Text);
					}
				}
				if (dialog.cmbMaterial.Text != string.Empty)
				{
					foreach (MildRebarReinforcement mildRebarReinforcement in SelectedMildTransReinf)
					{
						foreach (Steel mildMaterialsProp in Member.MildMaterialsProps)
						{
							if (mildMaterialsProp.Label != dialog.cmbMaterial.Text)
							{
								continue;
							}
							mildRebarReinforcement.SteelMaterial = mildMaterialsProp;
						}
					}
					return;
				}
			}
		}

		/// <summary>
		/// The index moves only past unselected entries, because RemoveAt shifts the next entry
		/// into the same slot. For example, [A selected, B, C selected]: A is removed, giving [B,
		/// C]; B is kept and the index becomes 1; C is removed, giving [B]; then index 1 equals
		/// Count and the loop ends.
		/// </summary>
		public void RemoveCombination()
		{
			int index = 0;
			while (index < Member.LoadCombinations.Collection.Count())
			{
				if (!Member.LoadCombinations.Collection[index].Selected)
				{
					index++;
				}
				else
				{
					Member.LoadCombinations.Collection.RemoveAt(index);
				}
			}
		}

		/// <summary>
		/// Relies on Load_PropertyChanged. Setting Selected to false makes the handler drop the
		/// item from SelectedLoads, so SelectedLoads[0] is the next item on each pass. The count is
		/// taken first because the list shrinks during the loop. For example, with [A, B] selected
		/// the count is 2. Pass one clears A, the list becomes [B], and A leaves the collection;
		/// pass two does the same for B.
		/// </summary>
		public void RemoveLoad()
		{
			int count = SelectedLoads.Count;
			for (int i = 0; i < count; i++)
			{
				StripFootingLoadEntity item = SelectedLoads[0];
				item.Selected = false;
				// The handler is detached only after Selected is cleared. Detaching first would
				// leave the item in SelectedLoads, and the next pass would take it again.
				item.PropertyChanged -= Load_PropertyChanged;
				Member.StripFootingLoadEntities.Remove(item);
			}
		}

		/// <summary>
		/// Drains SelectedMeshSheetDesig the same way RemoveLoad drains SelectedLoads, so the order
		/// of clearing Selected and then detaching matters here too.
		/// </summary>
		public void RemoveMeshSheetDesig()
		{
			int count = SelectedMeshSheetDesig.Count;
			for (int i = 0; i < count; i++)
			{
				MeshSheetDesignation item = SelectedMeshSheetDesig[0];
				item.Selected = false;
				item.PropertyChanged -= MeshSheetDesig_PropertyChanged;
				Member.MeshSheetDesignations.Remove(item);
			}
		}

		public void RemoveMeshSheetLoc()
		{
			int count = SelectedMeshSheetLoc.Count;
			for (int i = 0; i < count; i++)
			{
				MeshSheetLocation item = SelectedMeshSheetLoc[0];
				item.Selected = false;
				item.PropertyChanged -= MeshSheetLoc_PropertyChanged;
				Member.MeshSheetLocations.Remove(item);
			}
		}

		/// <summary>
		/// Clearing Selected reaches MildLongReinf_PropertyChanged only through its Selected
		/// branch, so this loop makes no CreateMildReinforcement calls.
		/// </summary>
		public void RemoveMildLongReinf()
		{
			int count = SelectedMildLongReinf.Count;
			for (int i = 0; i < count; i++)
			{
				MildRebarReinforcement item = SelectedMildLongReinf[0];
				item.Selected = false;
				item.PropertyChanged -= MildLongReinf_PropertyChanged;
				Member.MildGridLongReinforcement.Remove(item);
			}
		}

		public void RemoveMildTransReinf()
		{
			int count = SelectedMildTransReinf.Count;
			for (int i = 0; i < count; i++)
			{
				MildRebarReinforcement item = SelectedMildTransReinf[0];
				item.Selected = false;
				item.PropertyChanged -= MildTransReinf_PropertyChanged;
				Member.MildGridTransReinforcement.Remove(item);
			}
		}

		/// <summary>
		/// Removal only drops each steel from MildMaterialsProps, which later Add calls and Label
		/// matches read. Bars that already hold the steel keep their SteelMaterial reference.
		/// </summary>
		public void RemoveSteelMaterial()
		{
			int count = SelectedMildMaterials.Count;
			for (int i = 0; i < count; i++)
			{
				Steel item = SelectedMildMaterials[0];
				item.Selected = false;
				item.PropertyChanged -= MildMat_PropertyChanged;
				Member.MildMaterialsProps.Remove(item);
			}
		}

		/// <summary>
		/// Writes the whole project graph, Member and its collections included, in the form
		/// OpenFile reads back. FileMode.Create replaces any existing file of that name. Unlike
		/// OpenFile, a failure inside Serialize is reported with a message box and a false result
		/// rather than an exception.
		/// </summary>
		public bool SaveFile(string FileName)
		{
			FileStream fileStream = new FileStream(FileName, FileMode.Create);
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			try
			{
				binaryFormatter.Serialize(fileStream, this);
			}
			catch (Exception exception)
			{
				MessageBox.Show("Failed to save project.\r\n" + exception.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
				return false;
			}
			finally
			{
				fileStream.Close();
			}
			return true;
		}

		/// <summary>
		/// Keeps SelectedLoads in step with the ticked loads. A Selected change adds the sender
		/// when true and removes it when false; all other property changes are ignored here.
		/// </summary>
		private void Load_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName != "Selected")
			{
				return;
			}
			if (!((StripFootingLoadEntity)sender).Selected)
			{
				SelectedLoads.Remove((StripFootingLoadEntity)sender);
			}
			else
			{
				SelectedLoads.Add((StripFootingLoadEntity)sender);
			}
		}

		/// <summary>
		/// Applies the same rule as Load_PropertyChanged to SelectedMeshSheetDesig.
		/// </summary>
		private void MeshSheetDesig_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName != "Selected")
			{
				return;
			}
			if (!((MeshSheetDesignation)sender).Selected)
			{
				SelectedMeshSheetDesig.Remove((MeshSheetDesignation)sender);
			}
			else
			{
				SelectedMeshSheetDesig.Add((MeshSheetDesignation)sender);
			}
		}

		/// <summary>
		/// Applies the same rule as Load_PropertyChanged to SelectedMeshSheetLoc.
		/// </summary>
		private void MeshSheetLoc_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName != "Selected")
			{
				return;
			}
			if (!((MeshSheetLocation)sender).Selected)
			{
				SelectedMeshSheetLoc.Remove((MeshSheetLocation)sender);
			}
			else
			{
				SelectedMeshSheetLoc.Add((MeshSheetLocation)sender);
			}
		}

		/// <summary>
		/// Any property change other than Selected, such as BarSize or Spacing, calls
		/// Member.CreateMildReinforcement and returns. Only Selected changes update
		/// SelectedMildLongReinf, and those make no such call.
		/// </summary>
		private void MildLongReinf_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName != "Selected")
			{
				Member.CreateMildReinforcement();
				return;
			}
			if (!((MildRebarReinforcement)sender).Selected)
			{
				SelectedMildLongReinf.Remove((MildRebarReinforcement)sender);
				return;
			}
			SelectedMildLongReinf.Add((MildRebarReinforcement)sender);
		}

		/// <summary>
		/// Applies the same rule as Load_PropertyChanged to SelectedMildMaterials. Material edits
		/// do not call CreateMildReinforcement here.
		/// </summary>
		private void MildMat_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName != "Selected")
			{
				return;
			}
			if (!((Steel)sender).Selected)
			{
				SelectedMildMaterials.Remove((Steel)sender);
			}
			else
			{
				SelectedMildMaterials.Add((Steel)sender);
			}
		}

		/// <summary>
		/// Follows the same rule as the longitudinal handler, so an edit to a bar in either grid
		/// goes through the same member method.
		/// </summary>
		private void MildTransReinf_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName != "Selected")
			{
				Member.CreateMildReinforcement();
				return;
			}
			if (!((MildRebarReinforcement)sender).Selected)
			{
				SelectedMildTransReinf.Remove((MildRebarReinforcement)sender);
				return;
			}
			SelectedMildTransReinf.Add((MildRebarReinforcement)sender);
		}

		/// <summary>
		/// Relays each change raised by the footing under a prefixed name. For example, a change to
		/// Spec is raised here as "StripFooting.Spec".
		/// </summary>
		private void stripfooting_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			NotifyPropertyChanged(string.Format("StripFooting.{0}", e.PropertyName));
		}
	}
}
