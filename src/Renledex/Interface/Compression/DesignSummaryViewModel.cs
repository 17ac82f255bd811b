/*
 * Turns a compression project into display strings for a design summary: concrete strengths and
 * density, panel length and width, deflections and cambers, and two lists of top and bottom
 * reinforcement. SetProject is the entry point. It stores the project on the base class, then
 * fills the reinforcement lists, the deflection and camber text, Information and the concrete
 * text, in that order. Every property is assigned through SetField, which calls
 * NotifyPropertyChanged only when the new value differs from the old one. Bars and strands are
 * sorted to a face by depth and form side, merged when alike, formatted, and padded to ten rows.
 */
using Renledex.Core.Project;
using Renledex.Core.Reinforcement;
using Renledex.Utilities;
using Renledex.Utilities.Enums;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;

namespace Renledex.Interface.Compression
{
	public class DesignSummaryViewModel : CompressionProjectItem
	{
		/// <summary>
		/// Each string field holds text ready for display, with its unit already appended, such as
		/// " psi", " pcf" or an inch mark.
		/// </summary>
		private string _CamberAtErection;

		private string _CamberAtRelease;

		private string _ConcreateAt28Days;

		private string _ConcreteAtRelease;

		private string _ConcreteDensity;

		private Information _Information;

		private string _LiveLoadDeflection;

		/// <summary>
		/// Both lists start non-null so that SetReinforcement can Clear them directly.
		/// SetReinforcement edits their contents in place, and SetField compares lists by
		/// reference, so those edits raise no change notification for PrimaryTopReinf or
		/// PrimaryBottomReinf.
		/// </summary>
		private List<string> _PrimaryBottomReinf = new List<string>();

		private List<string> _PrimaryTopReinf = new List<string>();

		private string _TotalDeflection;

		private string designLength;

		private string designWidth;

		public string CamberAtErection
		{
			get
			{
				return this._CamberAtErection;
			}
			set
			{
				this.SetField<string>(ref this._CamberAtErection, value, "CamberAtErection");
			}
		}

		public string CamberAtRelease
		{
			get
			{
				return this._CamberAtRelease;
			}
			set
			{
				this.SetField<string>(ref this._CamberAtRelease, value, "CamberAtRelease");
			}
		}

		public BitmapImage CompanyLogo
		{
			// The getter reads base.Project.CompanyLogoPath and builds a new BitmapImage on every
			// read. It returns null when no file exists at that path, which includes a null path.
			get
			{
				if (File.Exists(base.Project.CompanyLogoPath))
				{
					return new BitmapImage(new Uri(base.Project.CompanyLogoPath));
				}
				return null;
			}
			set
			{
				// The assigned value is not stored. The setter only raises notification, so
				// bindings read the getter again, and then saves the application settings.
				this.NotifyPropertyChanged("CompanyLogo");
				CallaDor.Properties.Settings.Default.Save();
			}
		}

		public string ConcreteAt28Days
		{
			get
			{
				return this._ConcreateAt28Days;
			}
			set
			{
				this.SetField<string>(ref this._ConcreateAt28Days, value, "ConcreteAt28Days");
			}
		}

		public string ConcreteAtRelease
		{
			get
			{
				return this._ConcreteAtRelease;
			}
			set
			{
				this.SetField<string>(ref this._ConcreteAtRelease, value, "ConcreteAtRelease");
			}
		}

		public string ConcreteDensity
		{
			get
			{
				return this._ConcreteDensity;
			}
			set
			{
				this.SetField<string>(ref this._ConcreteDensity, value, "ConcreteDensity");
			}
		}

		public string DesignLength
		{
			get
			{
				return this.designLength;
			}
			set
			{
				this.SetField<string>(ref this.designLength, value, "DesignLength");
			}
		}

		public string DesignWidth
		{
			get
			{
				return this.designWidth;
			}
			set
			{
				this.SetField<string>(ref this.designWidth, value, "DesignWidth");
			}
		}

		public Information Information
		{
			get
			{
				return this._Information;
			}
			set
			{
				this.SetField<Information>(ref this._Information, value, "Information");
			}
		}

		public string LiveLoadDeflection
		{
			get
			{
				return this._LiveLoadDeflection;
			}
			set
			{
				this.SetField<string>(ref this._LiveLoadDeflection, value, "LiveLoadDeflection");
			}
		}

		public List<string> PrimaryBottomReinf
		{
			get
			{
				return this._PrimaryBottomReinf;
			}
			set
			{
				this.SetField<List<string>>(ref this._PrimaryBottomReinf, value, "PrimaryBottomReinf");
			}
		}

		public List<string> PrimaryTopReinf
		{
			get
			{
				return this._PrimaryTopReinf;
			}
			set
			{
				this.SetField<List<string>>(ref this._PrimaryTopReinf, value, "PrimaryTopReinf");
			}
		}

		public string TotalDeflection
		{
			get
			{
				return this._TotalDeflection;
			}
			set
			{
				this.SetField<string>(ref this._TotalDeflection, value, "TotalDeflection");
			}
		}

		public DesignSummaryViewModel()
		{
		}

		/// <summary>
		/// Returns false and raises nothing when the values are equal by the default comparer. For
		/// example, assigning "0\"" to CamberAtRelease twice notifies only the first time.
		/// </summary>
		protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
			{
				return false;
			}
			field = value;
			this.NotifyPropertyChanged(propertyName);
			return true;
		}

		private double CalculateLiveLoadDeflections(CompressionProject project)
		{
			// The result stays 0 when there is no structural member or no result for load type L.
			// Otherwise it is the largest Dy.Value.Abs() over the entries of that load case.
			double maxDeflection = 0;
			Renledex.Core.Members.StructuralMember structuralMember = project.Member.StructuralMember;
			if (structuralMember != null && structuralMember.loadCaseResults.ContainsKey(Renledex.Core.Members.ACI318_14_LoadTypes.L))
			{
				Renledex.Core.Members.AnalysisResult item = structuralMember.loadCaseResults[Renledex.Core.Members.ACI318_14_LoadTypes.L];
				maxDeflection = item.Max<Renledex.Core.Members.DesignParameters>((Renledex.Core.Members.DesignParameters w) => w.Forces.Dy.Value.Abs());
			}
			return maxDeflection;
		}

		private double CalculateTotalDeflections(CompressionProject project)
		{
			// Starts at 0 and folds each Dy value of every entry of every service combination into
			// the running result through DoubleExtensionMethods.AbsMax. With no structural member
			// the result is 0.
			double maxDeflection = 0;
			Renledex.Core.Members.StructuralMember structuralMember = project.Member.StructuralMember;
			if (structuralMember != null)
			{
				foreach (KeyValuePair<Renledex.Core.Force.LoadCombination, Renledex.Core.Members.AnalysisResult> serviceComboResult in structuralMember.serviceComboResults)
				{
					foreach (Renledex.Core.Members.DesignParameters item in serviceComboResult.Value)
					{
						maxDeflection = DoubleExtensionMethods.AbsMax(maxDeflection, item.Forces.Dy.Value);
					}
				}
			}
			return maxDeflection;
		}

		private BitmapImage ConvertImage(Bitmap bmp)
		{
			// Converts a GDI bitmap into a WPF BitmapImage by encoding it to JPEG in memory. The
			// image is then loaded from a new MemoryStream over those bytes.
			BitmapSource imageSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(bmp.GetHbitmap(), IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromWidthAndHeight(bmp.Width, bmp.Height));
			JpegBitmapEncoder jpegBitmapEncoder = new JpegBitmapEncoder();
			MemoryStream memoryStream = new MemoryStream();
			BitmapImage bitmapImage = new BitmapImage();
			jpegBitmapEncoder.Frames.Add(BitmapFrame.Create(imageSource));
			jpegBitmapEncoder.Save(memoryStream);
			memoryStream.Close();
			bitmapImage.BeginInit();
			// ToArray still returns the encoded bytes after Close, so the image reads from its own
			// stream over a copy of them.
			bitmapImage.StreamSource = new MemoryStream(memoryStream.ToArray());
			bitmapImage.EndInit();
			return bitmapImage;
		}

		private string CreateRebarString(Renledex.Core.Reinforcement.MildRebarReinforcement rebar)
		{
			// Example: 4 bars of US_Rebar_5 with Length 120 give "(4) #5 x " followed by
			// FeetToString(10). A size not handled in the switch adds nothing after the count.
			string str = "";
			str = string.Concat(new object[] { "(", rebar.NoOfBars, ") " });
			switch (rebar.BarSize)
			{
				case Renledex.Core.Reinforcement.MildSizes.US_Rebar_3:
					{
						str += "#3";
						break;
					}
				case Renledex.Core.Reinforcement.MildSizes.US_Rebar_4:
					{
						str += "#4";
						break;
					}
				case Renledex.Core.Reinforcement.MildSizes.US_Rebar_5:
					{
						str += "#5";
						break;
					}
				case Renledex.Core.Reinforcement.MildSizes.US_Rebar_6:
					{
						str += "#6";
						break;
					}
				case Renledex.Core.Reinforcement.MildSizes.US_Rebar_7:
					{
						str += "#7";
						break;
					}
				case Renledex.Core.Reinforcement.MildSizes.US_Rebar_8:
					{
						str += "#8";
						break;
					}
				case Renledex.Core.Reinforcement.MildSizes.US_Rebar_9:
					{
						str += "#9";
						break;
					}
				case Renledex.Core.Reinforcement.MildSizes.US_Rebar_10:
					{
						str += "#10";
						break;
					}
				case Renledex.Core.Reinforcement.MildSizes.US_Rebar_11:
					{
						str += "#11";
						break;
					}
				case Renledex.Core.Reinforcement.MildSizes.Custom:
					{
						// A custom bar shows its CustomBarArea followed by a double-quote
						// character, in place of a number sign.
						str = string.Concat(str, rebar.CustomBarArea.ToString(), "\"");
						break;
					}
			}
			// Length is in inches, so it is divided by 12 before being formatted as feet.
			str = string.Concat(str, " x ", EyeshotUltilies.FeetToString(rebar.Length / 12, Units.USCustomary, true));
			return str;
		}

		private string CreateStrandString(Renledex.Core.Reinforcement.StrandReinforcement strand)
		{
			// Example: 3 strands, Diameter 0.5, Ultimate 270000, Area 0.153 and PullPercent 0.75
			// give "(3) 0.500\"Ø 270KSI @ 31.0K/strand". The jacking force is 0.153 × 270 × 0.75 =
			// 30.98, which is shown to one decimal place.
			double jackingForce = 0;
			string str = "";
			str = string.Concat(new object[] { str, "(", strand.NoOfStrands, ") " });
			str += string.Format("{0:0.000}\"", strand.Diameter);
			str = string.Concat(new object[] { str, "Ø ", strand.PrestressMaterial.Ultimate / 1000, "KSI" });
			jackingForce = strand.Area * strand.PrestressMaterial.Ultimate / 1000 * strand.PullPercent;
			str = str + " @ " + jackingForce.ToString("0.0") + "K/strand";
			return str;
		}

		private void SetCambersAndDeflections(CompressionProject project)
		{
			// Deflections are shown to two decimals with an inch mark, so 0.4567 becomes "0.46\"".
			// Both camber values are always the fixed text "0\"".
			double liveLoadDeflection = this.CalculateLiveLoadDeflections(project);
			this.LiveLoadDeflection = string.Concat(liveLoadDeflection.ToString("F2"), "\"");
			this.CamberAtRelease = "0\"";
			double totalDeflection = this.CalculateTotalDeflections(project);
			this.CamberAtErection = "0\"";
			this.TotalDeflection = string.Concat(totalDeflection.ToString("F2"), "\"");
		}

		private void SetConcreteProperties(CompressionProject project)
		{
			// Strengths and density use the default ToString of the double, so Fc 5000 becomes
			// "5000 psi". Length comes from Member.Height and width from Member.PanelWidth, both
			// formatted as feet.
			double value = project.Member.ConcreteData.Fci;
			this.ConcreteAtRelease = string.Concat(value.ToString(), " psi");
			value = project.Member.ConcreteData.Fc;
			this.ConcreteAt28Days = string.Concat(value.ToString(), " psi");
			value = project.Member.ConcreteData.UnitWeight;
			this.ConcreteDensity = string.Concat(value.ToString(), " pcf");
			this.DesignLength = EyeshotUltilies.FeetToString(project.Member.Height, Renledex.Utilities.Enums.Units.USCustomary, true);
			this.DesignWidth = EyeshotUltilies.FeetToString(project.Member.PanelWidth, Renledex.Utilities.Enums.Units.USCustomary, true);
		}

		private void SetReinforcement(CompressionProject project)
		{
			// Clearing first means each call replaces the previous lists rather than appending to
			// them.
			this.PrimaryTopReinf.Clear();
			this.PrimaryBottomReinf.Clear();
			List<Renledex.Core.Reinforcement.MildRebarReinforcement> topBars = new List<Renledex.Core.Reinforcement.MildRebarReinforcement>();
			List<Renledex.Core.Reinforcement.MildRebarReinforcement> bottomBars = new List<Renledex.Core.Reinforcement.MildRebarReinforcement>();
			foreach (Renledex.Core.Reinforcement.MildRebarReinforcement mildRebarReinforcement in project.Member.MildGridReinforcement)
			{
				// Length and NoOfBars are changed on the object returned by Clone, not on the
				// entry in the member's list.
				Renledex.Core.Reinforcement.MildRebarReinforcement bar = mildRebarReinforcement.Clone();
				// Bar length in inches is the member height in feet times 12, minus both end
				// offsets. For example, a height of 10, StartFromBottom 2 and EndFromTop 3 give
				// 115.
				bar.Length = project.Member.Height * 12 - bar.StartFromBottom - bar.EndFromTop;
				// With the top face against the form exterior, bars at depth of at least half the
				// panel thickness count as bottom. Otherwise bars shallower than half count as
				// bottom. For example, with thickness 8, depth 6 is bottom in the first case and
				// depth 2 is bottom in the second; all other bars are top.
				if (project.Member.TopInForm == Renledex.Core.Members.SideLocation.Exterior && !(bar.Depth < project.Member.PanelThickness / 2))
				{
					bottomBars.Add(bar);
				}
				else if (project.Member.TopInForm != Renledex.Core.Members.SideLocation.Exterior && bar.Depth < project.Member.PanelThickness / 2)
				{
					bottomBars.Add(bar);
				}
				else
				{
					topBars.Add(bar);
				}
			}
			// Pairs with equal Length and BarSize are merged into the earlier entry and the later
			// one is removed. j is then decremented, so the element that shifts into slot j is not
			// skipped. Custom bars merge only when CustomBarArea and CustomBarDiameter also match.
			// For example, (2) #4 and (3) #4 of equal length become (5) #4.
			for (int i = 0; i < topBars.Count<Renledex.Core.Reinforcement.MildRebarReinforcement>() - 1; i++)
			{
				for (int j = i + 1; j < topBars.Count<Renledex.Core.Reinforcement.MildRebarReinforcement>(); j++)
				{
					if (topBars[i].Length == topBars[j].Length && topBars[i].BarSize == topBars[j].BarSize)
					{
						if (topBars[i].BarSize != Renledex.Core.Reinforcement.MildSizes.Custom || topBars[i].CustomBarArea != topBars[j].CustomBarArea || topBars[i].CustomBarDiameter != topBars[j].CustomBarDiameter)
						{
							if (topBars[i].BarSize != Renledex.Core.Reinforcement.MildSizes.Custom)
							{
								topBars[i].NoOfBars += topBars[j].NoOfBars;
								topBars.Remove(topBars[j]);
								j--;
							}
						}
						else
						{
							topBars[i].NoOfBars += topBars[j].NoOfBars;
							topBars.Remove(topBars[j]);
							j--;
						}
					}
				}
			}
			// The bottom bars are merged by the same rules as the top bars.
			for (int k = 0; k < bottomBars.Count<Renledex.Core.Reinforcement.MildRebarReinforcement>() - 1; k++)
			{
				for (int l = k + 1; l < bottomBars.Count<Renledex.Core.Reinforcement.MildRebarReinforcement>(); l++)
				{
					if (bottomBars[k].Length == bottomBars[l].Length && bottomBars[k].BarSize == bottomBars[l].BarSize)
					{
						if (bottomBars[k].BarSize != Renledex.Core.Reinforcement.MildSizes.Custom || bottomBars[k].CustomBarArea != bottomBars[l].CustomBarArea || bottomBars[k].CustomBarDiameter != bottomBars[l].CustomBarDiameter)
						{
							if (bottomBars[k].BarSize != Renledex.Core.Reinforcement.MildSizes.Custom)
							{
								bottomBars[k].NoOfBars += bottomBars[l].NoOfBars;
								bottomBars.Remove(bottomBars[l]);
								l--;
							}
						}
						else
						{
							bottomBars[k].NoOfBars += bottomBars[l].NoOfBars;
							bottomBars.Remove(bottomBars[l]);
							l--;
						}
					}
				}
			}
			// Bar lines are added before strand lines, so each list shows all of its bars first
			// and then its strands.
			foreach (Renledex.Core.Reinforcement.MildRebarReinforcement bar in topBars)
			{
				this.PrimaryTopReinf.Add(this.CreateRebarString(bar));
			}
			foreach (Renledex.Core.Reinforcement.MildRebarReinforcement bar in bottomBars)
			{
				this.PrimaryBottomReinf.Add(this.CreateRebarString(bar));
			}
			List<StrandReinforcement> topStrands = new List<StrandReinforcement>();
			List<StrandReinforcement> bottomStrands = new List<StrandReinforcement>();
			foreach (StrandReinforcement item in project.Member.StrandGridReinforcement)
			{
				// Strands are assigned to a face by the same depth rule as bars, but their lengths
				// are not changed.
				StrandReinforcement strand = item.Clone();
				if (project.Member.TopInForm == Renledex.Core.Members.SideLocation.Exterior && !(strand.Depth < project.Member.PanelThickness / 2))
				{
					bottomStrands.Add(strand);
				}
				else if (project.Member.TopInForm != Renledex.Core.Members.SideLocation.Exterior && strand.Depth < project.Member.PanelThickness / 2)
				{
					bottomStrands.Add(strand);
				}
				else
				{
					topStrands.Add(strand);
				}
			}
			// Strand merging ignores length and depth, so strands at different depths on the same
			// face can combine into one line.
			for (int i = 0; i < topStrands.Count<Renledex.Core.Reinforcement.StrandReinforcement>() - 1; i++)
			{
				for (int j = i + 1; j < topStrands.Count<Renledex.Core.Reinforcement.StrandReinforcement>(); j++)
				{
					// Strands merge only when diameter, area, grade and pull percent all match.
					if (topStrands[i].Diameter == topStrands[j].Diameter && topStrands[i].Area == topStrands[j].Area && topStrands[i].PrestressMaterial.Ultimate == topStrands[j].PrestressMaterial.Ultimate && topStrands[i].PullPercent == topStrands[j].PullPercent)
					{
						topStrands[i].NoOfStrands += topStrands[j].NoOfStrands;
						topStrands.Remove(topStrands[j]);
						j--;
					}
				}
			}
			for (int k = 0; k < bottomStrands.Count<Renledex.Core.Reinforcement.StrandReinforcement>() - 1; k++)
			{
				for (int l = k + 1; l < bottomStrands.Count<Renledex.Core.Reinforcement.StrandReinforcement>(); l++)
				{
					if (bottomStrands[k].Diameter == bottomStrands[l].Diameter && bottomStrands[k].Area == bottomStrands[l].Area && bottomStrands[k].PrestressMaterial.Ultimate == bottomStrands[l].PrestressMaterial.Ultimate && bottomStrands[k].PullPercent == bottomStrands[l].PullPercent)
					{
						bottomStrands[k].NoOfStrands += bottomStrands[l].NoOfStrands;
						bottomStrands.Remove(bottomStrands[l]);
						l--;
					}
				}
			}
			foreach (StrandReinforcement strand in topStrands)
			{
				this.PrimaryTopReinf.Add(this.CreateStrandString(strand));
			}
			foreach (StrandReinforcement strand in bottomStrands)
			{
				this.PrimaryBottomReinf.Add(this.CreateStrandString(strand));
			}
			// Each list is padded with empty strings to at least ten entries, so 3 lines gain 7
			// blanks. Lists longer than ten are kept whole.
			while (this.PrimaryTopReinf.Count < 10)
			{
				this.PrimaryTopReinf.Add(string.Empty);
			}
			while (this.PrimaryBottomReinf.Count < 10)
			{
				this.PrimaryBottomReinf.Add(string.Empty);
			}
		}

		public void SetProject(CompressionProject project)
		{
			// The project is assigned before anything else, so CompanyLogo reads the new project's
			// logo path. The steps that follow read only from the project argument.
			base.Project = project;
			this.SetReinforcement(project);
			this.SetCambersAndDeflections(project);
			this.Information = project.Information;
			this.SetConcreteProperties(project);
		}
	}
}
