/*
 * View model for where media files are stored: a base directory, a directory template and a media
 * filename template. Each setter uses Set and forwards the value to the service only when it
 * actually changed. The service's change events assign back through the same setters, so an echoed
 * equal value stops there instead of looping. An instance built by the parameterless constructor
 * has no service, so its setters only store values. ApplySettingsAsync copies all three values
 * from another instance.
 */
using System;
using System.IO;
using System.Reflection.Metadata;
using System.Threading.Tasks;
using System.Windows.Forms;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;
using SoldeNia.Standard.Interfaces;
using DravaFen.Services;
using SoldeNiaTools.Attributes;

namespace DravaFen.ViewModels
{
	[System.Reflection.Obfuscation(Exclude = true)]
	public class SCIPathSourceVM : ObservableObject, ISetting, IId
	{
		/// <summary>
		/// Null when the JSON constructor was used, which is why every setter calls it with ?.
		/// </summary>
		private readonly SCIPathSourceService service;
		private DirectoryInfo baseDirectory;
		private string directoryTemplate;
		private string mediaFilenameTemplate;
		private RelayCommand selectDirectoryCmd;

		[JsonConstructor]
		public SCIPathSourceVM()
		{
		}

		[PreferredConstructor]
		public SCIPathSourceVM(SCIPathSourceService service)
		{
			if (service is null)
			{
				throw new ArgumentNullException("PathSourceService cannot be null");
			}
			this.service = service;
			// Defaults go through the property setters, so the service receives them before the
			// event subscriptions below are added.
			DirectoryTemplate = "${channelname}\\${yyyy}\\${MM}\\${dd}";
			MediaFilenameTemplate = "${HH}${mm}${ss}_${fff}";

			//Listen to the service changes
			service.BaseDirectoryChanged += (_, e) => BaseDirectory = e;
			service.DirectoryTemplateChanged += (_, e) => DirectoryTemplate = e;
			service.FilenameTemplateChanged += (_, e) => MediaFilenameTemplate = e;
		}

		public DirectoryInfo BaseDirectory
		{
			get => baseDirectory;
			set
			{
				if (Set(nameof(BaseDirectory), ref baseDirectory, value))
				{
					service?.SetBaseDirectory(value);
				}
			}
		}

		public string DirectoryTemplate
		{
			get => directoryTemplate;
			set
			{
				if (Set(nameof(DirectoryTemplate), ref directoryTemplate, value))
				{
					service?.SetDirectoryTemplate(value);
				}
			}
		}
		/// <summary>
		/// Primary key for database table entry
		/// </summary>
		[PrimaryKey]
		public int Id { get; set; }

		public string MediaFilenameTemplate
		{
			get => mediaFilenameTemplate;
			set
			{
				if (Set(nameof(MediaFilenameTemplate), ref mediaFilenameTemplate, value))
				{
					service?.SetMediaFilenameTemplate(value);
				}
			}
		}
		

		[JsonIgnore]
		public RelayCommand SelectDirectoryCmd
			=> selectDirectoryCmd ?? (selectDirectoryCmd = new RelayCommand(() =>
			{
				using FolderBrowserDialog dialog = new FolderBrowserDialog();
				// A cancelled dialog leaves BaseDirectory unchanged.
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					BaseDirectory = new DirectoryInfo(dialog.SelectedPath);
				}
			}));

		public Task ApplySettingsAsync(object clone)
		{
			// The clone must be an SCIPathSourceVM; any other object makes pm null and the next
			// line throws.
			SCIPathSourceVM pm = clone as SCIPathSourceVM;
			BaseDirectory = pm.BaseDirectory;
			DirectoryTemplate = pm.DirectoryTemplate;
			MediaFilenameTemplate = pm.MediaFilenameTemplate;
			return Task.CompletedTask;
		}
	}
}
