/*
 * Works out the product profile once, in the constructor: channel count, layout, title, edge
 * streaming flag, manual filename and version strings. The channel count comes from the licenses
 * when SKUService.UseCodeMeter is set, and otherwise from SKUService.NumberOfInputs. A numeric
 * command-line argument can then lower it and, with licensing on, pick a license that matches. The
 * order of the steps matters, because layout depends on the channel count, and the title and
 * manual filename depend on the layout.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using GalaSoft.MvvmLight;
using SoldeNia.Core.Models;
using DravaFen.Extensions;
using DravaFen.Services;

namespace DravaFen.ViewModels
{
	public class SKUVM : ObservableObject
	{
		private bool allowEdgeStreaming = false;
		private string applicationTitle;
		private string applicationIdentity;
		private string displayVersion;
		private string layout;
		private string manualFilename;
		private int numberOfChannels = 0;
		private SoldeNiaVersion version = new SoldeNiaVersion(0, 0, 0, default, 0);

		public SKUVM(LicenseService licenseService)
		{
			if (SKUService.UseCodeMeter)
			{

				if (!licenseService.ValidLicenses.Any())
				{
					// The early return leaves every other property at its default, including a
					// null Layout and ApplicationTitle.
					NumberOfChannels = 0;
					return;
				}
				else
				{
					// Sorting ascending and taking Last selects the license with the most
					// channels.
					licenseService.SelectLicense(licenseService.ValidLicenses.OrderBy(l => l.NumberOfChannels).Last());
					// The larger value wins, e.g. 4 inputs and an 8-channel license give 8.
					NumberOfChannels = Math.Max(SKUService.NumberOfInputs, licenseService.SelectedLicense.NumberOfChannels);
				}
			}
			else
			{
				NumberOfChannels = SKUService.NumberOfInputs;
			}

			string[] args = Environment.GetCommandLineArgs();
			if (args.Length > 0)
			{
				int argNumberOfChannels = 1;
				// The first argument that parses as an integer wins, and the captured variable
				// keeps its value because FirstOrDefault stops there.
				if (args.FirstOrDefault(a => Int32.TryParse(a, out argNumberOfChannels)) != null)
				{
					// The argument can only lower the count and never below 1, e.g. with 8
					// channels: "2" gives 2, "0" gives 1 and "16" stays 8.
					NumberOfChannels = Math.Min(NumberOfChannels, Math.Max(argNumberOfChannels, 1));
					if (SKUService.UseCodeMeter)
					{
						if (licenseService.SelectedLicense?.NumberOfChannels != NumberOfChannels)
						{
							// Without a license of exactly that size, the earlier selection is
							// kept.
							if (licenseService.ValidLicenses.Any(l => l.NumberOfChannels == NumberOfChannels))
							{
								licenseService.SelectLicense(licenseService.ValidLicenses.First(l => l.NumberOfChannels == NumberOfChannels));
							}
						}
					}
				}
			}

			if (SKUService.UseCodeMeter && licenseService.SelectedLicense == null)
			{
				// The error is written to the Windows event log before falling back to the first
				// valid license.
				EventLog.WriteEntry($"{SKUService.ApplicationTitle}:Codemeter",
					$"No License Selected\nValid Licenses Found:{licenseService.ValidLicenses.Count()}", 
					EventLogEntryType.Error);
				//Use a default license if selected license is null
				licenseService.SelectLicense(licenseService.ValidLicenses.First()); //Use first valid license
			}

			// A single channel means the "SCI" layout, unless SKUService.Layout supplies a
			// non-empty override.
			Layout = NumberOfChannels == 1 ? "SCI" : "Priority";
			if (!string.IsNullOrEmpty(SKUService.Layout))
			{
				Layout = SKUService.Layout;
			}

			ApplicationTitle = SKUService.ApplicationTitle;
			if(ApplicationTitle.Contains("DVR+O"))
			{
				ApplicationTitle += Layout == "SCI" ? " SCI" : string.Empty;
			}

			if (SKUService.UseCodeMeter)
			{
				// True if any valid license allows edge streaming, not only the selected one.
				AllowEdgeStreaming = licenseService.ValidLicenses.Any(l => l?.AllowEdgeStreaming ?? false);
			}
			else
			{
				AllowEdgeStreaming = SKUService.ShowEdgeDefault;
			}

			if (SKUService.ApplicationAbbrev == "DVR+O")
			{
				ManualFilename = Layout == "SCI" ? "SCI Manual.pdf" : SKUService.ManualFilename;
			}
			else
			{
				ManualFilename = SKUService.ManualFilename;
			}

			#region Version
			Regex regex = new Regex(
				@"(?:.*\s)?v?(([0-9]+)\.([0-9]+)(?:\.([0-9]+))?(?:\.([0-9]+))?((?:[\s-]?)([a-zA-Z0-9\.]+))?)(\+([a-zA-Z0-9\.]+)(?:\.(\d+))?)?");
			FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
			Match match = regex.Match(versionInfo.ProductVersion);
			// Stays "0" when the product version does not match.
			DisplayVersion = "0";
			if (match.Success)
			{
				// The TryParse result is ignored, so v stays default when parsing fails.
				SoldeNiaVersion.TryParse(match.Groups[1].Value, out SoldeNiaVersion v);
				Version = v;
				if (v.Environment == SoldeNiaTools.Enums.DeploymentEnvironments.Release)
				{
					// Release builds show three parts, e.g. "1.2.3"; the other builds below also
					// show the fourth.
					DisplayVersion = $"{match.Groups[2]}.{match.Groups[3]}.{match.Groups[4]}";
				}
				else
				{
					DisplayVersion = $"{match.Groups[2]}.{match.Groups[3]}.{match.Groups[4]}.{match.Groups[5]}";
					if(v.Environment == SoldeNiaTools.Enums.DeploymentEnvironments.UAT)
					{ 
						ApplicationTitle += " (Beta)"; 
					}
				}

			}
			// Built last, so it includes the " SCI" and " (Beta)" suffixes.
			ApplicationIdentity = $"{ApplicationTitle}-{Version}";
			#endregion
		}

		public bool AllowEdgeStreaming
		{
			get => allowEdgeStreaming;
			set => Set(nameof(AllowEdgeStreaming), ref allowEdgeStreaming, value);
		}

		public string ApplicationTitle
		{
			get => applicationTitle;
			set => Set(nameof(ApplicationTitle), ref applicationTitle, value);
		}
		public string ApplicationIdentity
		{
			get => applicationIdentity;
			set => Set(nameof(ApplicationIdentity), ref applicationIdentity, value);
		}

		public string DisplayVersion
		{
			get => displayVersion;
			private set => Set(nameof(DisplayVersion), ref displayVersion, value);
		}

		public string Layout
		{
			get => layout;
			set => this.Set(nameof(Layout), ref layout, value);
		}

		public string ManualFilename
		{
			get => manualFilename;
			private set => this.Set(nameof(ManualFilename), ref manualFilename, value);
		}

		public int NumberOfChannels
		{
			get => numberOfChannels;
			set => this.Set(nameof(NumberOfChannels), ref numberOfChannels, value);
		}

		public SoldeNiaVersion Version
		{
			get => version;
			private set => Set(nameof(Version), ref version, value);
		}
	}
}
