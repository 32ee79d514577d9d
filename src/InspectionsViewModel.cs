/*
 * Fetches recent inspection paths from an HTTP API at the settings address and exposes up to five
 * of them, with loading and failure flags, as bindable properties. The remove command posts a
 * project's full path to the API and then reloads the list. The constructor subscribes to the
 * connection's connected-state event, and loading returns at once unless the connection reports it
 * is connected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop.Extensions;
using SoldeNia.Standard.Extensions;

public sealed partial class InspectionsViewModel : ObservableObject
{
	private readonly ConnectionViewModel m_Connection;

	private readonly AddressSettings m_AddressSettings;

	private bool m_LoadingInspections;

	private bool m_LoadingInspectionsFailed;

	private RelayCommand<DirectoryNode>? m_RemoveProjectCmd;

	private ObservableCollection<DirectoryNode> m_RecentInspections = new();

	public InspectionsViewModel(ConnectionViewModel connection, AddressSettings addressSettings)
	{
		m_Connection = connection;
		m_AddressSettings = addressSettings;
		this.NotifyWhenCollectionChanges<DirectoryNode>("RecentInspections");
		connection.IsConnectedChanged += InspectionsVM_OnIsConnectedChanged;
	}

	public bool LoadingInspections
	{
		get
		{
			return m_LoadingInspections;
		}
		set
		{
			base.Set("LoadingInspections", ref m_LoadingInspections, value);
		}
	}

	public bool LoadingInspectionsFailed
	{
		get
		{
			return m_LoadingInspectionsFailed;
		}
		set
		{
			base.Set("LoadingInspectionsFailed", ref m_LoadingInspectionsFailed, value);
		}
	}

	public ObservableCollection<DirectoryNode> RecentInspections
	{
		get
		{
			return m_RecentInspections;
		}
		private set
		{
			m_RecentInspections = value;
		}
	}

	public RelayCommand<DirectoryNode> RemoveProjectCmd
	{
		get
		{
			// Built on first access and reused afterwards.
			return m_RemoveProjectCmd ?? (m_RemoveProjectCmd = new RelayCommand<DirectoryNode>(RemoveProject, false));
		}
	}

	private async void RemoveProject(DirectoryNode project)
	{
		using HttpClient httpClient = new HttpClient
		{
			BaseAddress = new Uri("http://" + m_AddressSettings.IPAddress + ":443/api/")
		};
		// Errors from the removal request are swallowed, so the list reloads whether or not the
		// server removed anything.
		try
		{
			string content = JsonConvert.SerializeObject(new Dictionary<string, string> { { "inspection_directory", project.GetFullPath() } });
			await httpClient.PostAsync("remove-inspection", new StringContent(content));
		}
		catch (Exception)
		{
		}
		await LoadInspectionList();
	}

	private async Task LoadInspectionList()
	{
		if (m_Connection.IsConnected != true)
		{
			return;
		}
		LoadingInspections = true;
		using HttpClient client = new HttpClient
		{
			BaseAddress = new Uri("http://" + m_AddressSettings.IPAddress + ":443/api/")
		};
		try
		{
			HttpResponseMessage response = await client.GetAsync("recent-inspections");
			// NotFound and Unauthorized leave the list and failure flag as they were; other
			// statuses, errors included, go on to parse the body, and a parse failure lands in the
			// catch below.
			if (response.StatusCode != System.Net.HttpStatusCode.NotFound && response.StatusCode != System.Net.HttpStatusCode.Unauthorized)
			{
				IEnumerable<string>? enumerable = await response.Content.ReadFromJsonAsync<IEnumerable<string>>();
				// Clearing happens before the null check, so a JSON null body leaves an empty list
				// with the failure flag set.
				RecentInspections.Clear();
				LoadingInspections = false;
				if (enumerable == null)
				{
					LoadingInspectionsFailed = true;
					return;
				}
				LoadingInspectionsFailed = false;
				// Paths keep server order and only the first five become nodes; seven returned
				// paths would give five entries.
				RecentInspections.AddRange(enumerable.Select(x => new DirectoryInfo(x)).Select(x => new DirectoryNode(x)).Take(5));
			}
		}
		catch (Exception)
		{
			// The previous list stays unless clearing already ran.
			LoadingInspectionsFailed = true;
		}
		LoadingInspections = false;
	}
}
