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
		private string _CamberAtErection;

		private string _CamberAtRelease;

		private string _ConcreateAt28Days;

		private string _ConcreteAtRelease;

		private string _ConcreteDensity;

		private Information _Information;

		private string _LiveLoadDeflection;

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
			get
			{
				// Builds a new image on every read and returns null when the path is missing.
				if (File.Exists(base.Project.CompanyLogoPath))
				{
					return new BitmapImage(new Uri(base.Project.CompanyLogoPath));
				}
				return null;
			}
			set
			{
				// The assigned value is ignored. The setter only re-raises the notification and
				// saves settings.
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

		protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
		{
			// Equal values neither assign nor notify. For List<string> the default comparer checks
			// reference equality, so setting the same list raises nothing.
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
			double a = 0;
			Renledex.Core.Members.StructuralMember structuralMember = project.Member.StructuralMember;
			if (structuralMember != null && structuralMember.loadCaseResults.ContainsKey(Renledex.Core.Members.ACI318_14_LoadTypes.L))
			{
				Renledex.Core.Members.AnalysisResult item = structuralMember.loadCaseResults[Renledex.Core.Members.ACI318_14_LoadTypes.L];
				// Largest absolute vertical deflection under the L case. This is 0 when there is
				// no member or no L entry. An L entry with no results makes Max throw.
				a = item.Max<Renledex.Core.Members.DesignParameters>((Renledex.Core.Members.DesignParameters w) => w.Forces.Dy.Value.Abs());
			}
			return a;
		}

		private double CalculateTotalDeflections(CompressionProject project)
		{
			double a = 0;
			Renledex.Core.Members.StructuralMember structuralMember = project.Member.StructuralMember;
			if (structuralMember != null)
			{
				foreach (KeyValuePair<Renledex.Core.Force.LoadCombination, Renledex.Core.Members.AnalysisResult> serviceComboResult in structuralMember.serviceComboResults)
				{
					foreach (Renledex.Core.Members.DesignParameters item in serviceComboResult.Value)
					{
						// Starts from 0 and covers every point of every service combination. With
						// no member or no results the total reads 0.00.
						a = DoubleExtensionMethods.AbsMax(a, item.Forces.Dy.Value);
					}
				}
			}
			return a;
		}

		private BitmapImage ConvertImage(Bitmap bmp)
		{
			BitmapSource imageSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(bmp.GetHbitmap(), IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromWidthAndHeight(bmp.Width, bmp.Height));
			JpegBitmapEncoder jpegBitmapEncoder = new JpegBitmapEncoder();
			MemoryStream memoryStream = new MemoryStream();
			BitmapImage bitmapImage = new BitmapImage();
			jpegBitmapEncoder.Frames.Add(BitmapFrame.Create(imageSource));
			// Re-encodes as JPEG into memory so the returned image reads from its own byte copy.
			// ToArray still works after the MemoryStream is closed.
			jpegBitmapEncoder.Save(memoryStream);
			memoryStream.Close();
			bitmapImage.BeginInit();
			bitmapImage.StreamSource = new MemoryStream(memoryStream.ToArray());
			bitmapImage.EndInit();
			return bitmapImage;
		}

		private string CreateRebarString(Renledex.Core.Reinforcement.MildRebarReinforcement rebar)
		{
			string str = "";
			// Builds text such as "(3) #5 x " followed by the length in feet. A size not listed
			// here leaves only the count before the length.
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
						// Custom bars show CustomBarArea followed by an inch mark in place of a
						// bar number.
						str = string.Concat(str, rebar.CustomBarArea.ToString(), "\"");
						break;
					}
			}
			// Length is held in inches and is converted to feet here.
			str = string.Concat(str, " x ", EyeshotUltilies.FeetToString(rebar.Length / 12, Units.USCustomary, true));
			return str;
		}

		private string CreateStrandString(Renledex.Core.Reinforcement.StrandReinforcement strand)
		{
			double num = 0;
			string str = "";
			// Builds text such as (4) 0.500"Ø 270KSI @ 31.0K/strand.
			str = string.Concat(new object[] { str, "(", strand.NoOfStrands, ") " });
			str += string.Format("{0:0.000}\"", strand.Diameter);
			str = string.Concat(new object[] { str, "Ø ", strand.PrestressMaterial.Ultimate / 1000, "KSI" });
			// Jacking force per strand in kips. For example, 0.153 in² × 270000 psi / 1000 × 0.75
			// gives 30.98, shown as "31.0K/strand".
			num = strand.Area * strand.PrestressMaterial.Ultimate / 1000 * strand.PullPercent;
			str = str + " @ " + num.ToString("0.0") + "K/strand";
			return str;
		}

		private void SetCambersAndDeflections(CompressionProject project)
		{
			double num = this.CalculateLiveLoadDeflections(project);
			// Two decimals followed by an inch mark, for example 0.35".
			this.LiveLoadDeflection = string.Concat(num.ToString("F2"), "\"");
			// Cambers are always shown as zero here.
			this.CamberAtRelease = "0\"";
			double num1 = this.CalculateTotalDeflections(project);
			this.CamberAtErection = "0\"";
			this.TotalDeflection = string.Concat(num1.ToString("F2"), "\"");
		}

		private void SetConcreteProperties(CompressionProject project)
		{
			double fci = project.Member.ConcreteData.Fci;
			// Numbers are formatted with the current culture.
			this.ConcreteAtRelease = string.Concat(fci.ToString(), " psi");
			fci = project.Member.ConcreteData.Fc;
			string str = string.Concat(fci.ToString(), " psi");
			this.ConcreteAt28Days = str;
			fci = project.Member.ConcreteData.UnitWeight;
			this.ConcreteDensity = string.Concat(fci.ToString(), " pcf");
			this.DesignLength = EyeshotUltilies.FeetToString(project.Member.Height, Renledex.Utilities.Enums.Units.USCustomary, true);
			this.DesignWidth = EyeshotUltilies.FeetToString(project.Member.PanelWidth, Renledex.Utilities.Enums.Units.USCustomary, true);
		}

		private void SetReinforcement(CompressionProject project)
		{
			// The lists are refilled in place, so no property-change notification is raised for
			// them.
			this.PrimaryTopReinf.Clear();
			this.PrimaryBottomReinf.Clear();
			List<Renledex.Core.Reinforcement.MildRebarReinforcement> mildRebarReinforcements = new List<Renledex.Core.Reinforcement.MildRebarReinforcement>();
			List<Renledex.Core.Reinforcement.MildRebarReinforcement> mildRebarReinforcements1 = new List<Renledex.Core.Reinforcement.MildRebarReinforcement>();
			foreach (Renledex.Core.Reinforcement.MildRebarReinforcement mildRebarReinforcement in project.Member.MildGridReinforcement)
			{
				// Sums and lengths are written to the objects that Clone returns, not to the
				// entries of the project's grid.
				Renledex.Core.Reinforcement.MildRebarReinforcement mildRebarReinforcement1 = mildRebarReinforcement.Clone();
				// Height is in feet and the offsets are in inches, so the bar length is in inches.
				// For example, 20 ft with 3 in at each end gives 240 - 3 - 3 = 234 in.
				mildRebarReinforcement1.Length = project.Member.Height * 12 - mildRebarReinforcement1.StartFromBottom - mildRebarReinforcement1.EndFromTop;
				// With the top outside, bars at or below mid-thickness go to the bottom list.
				// Otherwise only bars above mid-thickness go there. A bar exactly at mid-thickness
				// goes to the bottom list when the top is outside and to the top list otherwise.
				if (project.Member.TopInForm == Renledex.Core.Members.SideLocation.Exterior && !(mildRebarReinforcement1.Depth < project.Member.PanelThickness / 2))
				{
					mildRebarReinforcements1.Add(mildRebarReinforcement1);
				}
				else if (project.Member.TopInForm != Renledex.Core.Members.SideLocation.Exterior && mildRebarReinforcement1.Depth < project.Member.PanelThickness / 2)
				{
					mildRebarReinforcements1.Add(mildRebarReinforcement1);
				}
				else
				{
					mildRebarReinforcements.Add(mildRebarReinforcement1);
				}
			}
			// Merges bars of equal length and size into the earlier entry. Custom bars merge only
			// when their area and diameter also match.
			for (int i = 0; i < mildRebarReinforcements.Count<Renledex.Core.Reinforcement.MildRebarReinforcement>() - 1; i++)
			{
				for (int j = i + 1; j < mildRebarReinforcements.Count<Renledex.Core.Reinforcement.MildRebarReinforcement>(); j++)
				{
					if (mildRebarReinforcements[i].Length == mildRebarReinforcements[j].Length && mildRebarReinforcements[i].BarSize == mildRebarReinforcements[j].BarSize)
					{
						if (mildRebarReinforcements[i].BarSize != Renledex.Core.Reinforcement.MildSizes.Custom || mildRebarReinforcements[i].CustomBarArea != mildRebarReinforcements[j].CustomBarArea || mildRebarReinforcements[i].CustomBarDiameter != mildRebarReinforcements[j].CustomBarDiameter)
						{
							if (mildRebarReinforcements[i].BarSize != Renledex.Core.Reinforcement.MildSizes.Custom)
							{
								mildRebarReinforcements[i].NoOfBars += mildRebarReinforcements[j].NoOfBars;
								mildRebarReinforcements.Remove(mildRebarReinforcements[j]);
								// Removal shifts later items down by one, so the same index must
								// be checked again.
								j--;
							}
						}
						else
						{
							mildRebarReinforcements[i].NoOfBars += mildRebarReinforcements[j].NoOfBars;
							mildRebarReinforcements.Remove(mildRebarReinforcements[j]);
							j--;
						}
					}
				}
			}
			for (int k = 0; k < mildRebarReinforcements1.Count<Renledex.Core.Reinforcement.MildRebarReinforcement>() - 1; k++)
			{
				for (int l = k + 1; l < mildRebarReinforcements1.Count<Renledex.Core.Reinforcement.MildRebarReinforcement>(); l++)
				{
					if (mildRebarReinforcements1[k].Length == mildRebarReinforcements1[l].Length && mildRebarReinforcements1[k].BarSize == mildRebarReinforcements1[l].BarSize)
					{
						if (mildRebarReinforcements1[k].BarSize != Renledex.Core.Reinforcement.MildSizes.Custom || mildRebarReinforcements1[k].CustomBarArea != mildRebarReinforcements1[l].CustomBarArea || mildRebarReinforcements1[k].CustomBarDiameter != mildRebarReinforcements1[l].CustomBarDiameter)
						{
							if (mildRebarReinforcements1[k].BarSize != Renledex.Core.Reinforcement.MildSizes.Custom)
							{
								mildRebarReinforcements1[k].NoOfBars += mildRebarReinforcements1[l].NoOfBars;
								mildRebarReinforcements1.Remove(mildRebarReinforcements1[l]);
								l--;
							}
						}
						else
						{
							mildRebarReinforcements1[k].NoOfBars += mildRebarReinforcements1[l].NoOfBars;
							mildRebarReinforcements1.Remove(mildRebarReinforcements1[l]);
							l--;
						}
					}
				}
			}
			foreach (Renledex.Core.Reinforcement.MildRebarReinforcement mildRebarReinforcement2 in mildRebarReinforcements)
			{
				this.PrimaryTopReinf.Add(this.CreateRebarString(mildRebarReinforcement2));
			}
			foreach (Renledex.Core.Reinforcement.MildRebarReinforcement mildRebarReinforcement3 in mildRebarReinforcements1)
			{
				this.PrimaryBottomReinf.Add(this.CreateRebarString(mildRebarReinforcement3));
			}
			List<StrandReinforcement> strandReinforcements = new List<StrandReinforcement>();
			List<StrandReinforcement> strandReinforcements1 = new List<StrandReinforcement>();
			foreach (StrandReinforcement item in project.Member.StrandGridReinforcement)
			{
				StrandReinforcement strandReinforcement = item.Clone();
				if (project.Member.TopInForm == Renledex.Core.Members.SideLocation.Exterior && !(strandReinforcement.Depth < project.Member.PanelThickness / 2))
				{
					strandReinforcements1.Add(strandReinforcement);
				}
				else if (project.Member.TopInForm != Renledex.Core.Members.SideLocation.Exterior && strandReinforcement.Depth < project.Member.PanelThickness / 2)
				{
					strandReinforcements1.Add(strandReinforcement);
				}
				else
				{
					strandReinforcements.Add(strandReinforcement);
				}
			}
			for (int i = 0; i < strandReinforcements.Count<Renledex.Core.Reinforcement.StrandReinforcement>() - 1; i++)
			{
				for (int j = i + 1; j < strandReinforcements.Count<Renledex.Core.Reinforcement.StrandReinforcement>(); j++)
				{
					// Strands merge only when diameter, area, grade and pull percent all match.
					if (strandReinforcements[i].Diameter == strandReinforcements[j].Diameter && strandReinforcements[i].Area == strandReinforcements[j].Area && strandReinforcements[i].PrestressMaterial.Ultimate == strandReinforcements[j].PrestressMaterial.Ultimate && strandReinforcements[i].PullPercent == strandReinforcements[j].PullPercent)
					{
						strandReinforcements[i].NoOfStrands += strandReinforcements[j].NoOfStrands;
						strandReinforcements.Remove(strandReinforcements[j]);
						j--;
					}
				}
			}
			for (int k = 0; k < strandReinforcements1.Count<Renledex.Core.Reinforcement.StrandReinforcement>() - 1; k++)
			{
				for (int l = k + 1; l < strandReinforcements1.Count<Renledex.Core.Reinforcement.StrandReinforcement>(); l++)
				{
					if (strandReinforcements1[k].Diameter == strandReinforcements1[l].Diameter && strandReinforcements1[k].Area == strandReinforcements1[l].Area && strandReinforcements1[k].PrestressMaterial.Ultimate == strandReinforcements1[l].PrestressMaterial.Ultimate && strandReinforcements1[k].PullPercent == strandReinforcements1[l].PullPercent)
					{
						strandReinforcements1[k].NoOfStrands += strandReinforcements1[l].NoOfStrands;
						strandReinforcements1.Remove(strandReinforcements1[l]);
						l--;
					}
				}
			}
			foreach (StrandReinforcement strandReinforcement1 in strandReinforcements)
			{
				this.PrimaryTopReinf.Add(this.CreateStrandString(strandReinforcement1));
			}
			foreach (StrandReinforcement strandReinforcement2 in strandReinforcements1)
			{
				this.PrimaryBottomReinf.Add(this.CreateStrandString(strandReinforcement2));
			}
			// Pads each face to at least ten rows with empty strings. Longer lists are kept whole.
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
			// Project is assigned first because CompanyLogo reads base.Project. The other steps
			// take the project as a parameter.
			base.Project = project;
			this.SetReinforcement(project);
			this.SetCambersAndDeflections(project);
			this.Information = project.Information;
			this.SetConcreteProperties(project);
		}
	}
}
