/*
 * Backs a directory-tree browser that talks to an HTTP service on port 8080 of the configured IP
 * address. Requests mostly post a JSON object with a "Directory" key and read back a JSON map, of
 * which only the first value (a list of entry strings) is used. The initialize, refresh, select
 * and create commands all lead into a few async methods that share the Selected and Root
 * properties. With Root null, initializing fills Directories from the home listing; otherwise it
 * reloads the selected directory's content instead. Collection and count updates are mostly routed
 * through the injected dispatcher's Invoke.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using SoldeNiaTools.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Views;

public sealed partial class DirectoryBrowserViewModel : ObservableObject {
    /// <summary>
    /// Its IPAddress is read each time a client is built, so each request uses the value current at
    /// that moment.
    /// </summary>
    private readonly AddressSettings m_addressSettings;
    /// <summary>
    /// Runs collection and property updates through Invoke and is handed to every
    /// DirectoryNodeViewModel this class creates.
    /// </summary>
    private readonly IDispatcher m_dispatcher;

    public DirectoryBrowserViewModel(AddressSettings addressSettings, IDispatcher dispatcher) {
        m_addressSettings = addressSettings;
        m_dispatcher = dispatcher;
    }

    #region CreateDirectoryAndSelectCmd

    private RelayCommand<string>? _createDirectoryAndSelectCmd;

    /// <summary>
    /// Created on first access and cached; the can-execute predicate always returns true, so the
    /// handler itself checks Selected.
    /// </summary>
    public RelayCommand<string> CreateDirectoryAndSelectCmd => _createDirectoryAndSelectCmd
        ?? (_createDirectoryAndSelectCmd = new RelayCommand<string>(Command_CreateDirectoryAndSelect, dir => true));

    /// <summary>
    /// Command_CreateDirectoryAsync catches its own failures and returns null, so a failed create
    /// leaves the selection unchanged.
    /// </summary>
    private async void Command_CreateDirectoryAndSelect(string directory) {
        if (Selected is not null) {
            DirectoryNodeViewModel? created = await Command_CreateDirectoryAsync(directory);

            if (created is not null) {
                // Selected still refers to the parent of the new node here; it is expanded before
                // Selected moves to the created child.
                Selected!.IsExpanded = true;
                Selected = created;
                Selected.IsSelected = true;
            }
        }
    }

    #endregion CreateDirectoryAndSelectCmd

    #region CreateDirectoryCmd

    private RelayCommand<string>? _createDirectoryCmd;

    /// <summary>
    /// Enabled only while a directory is selected.
    /// </summary>
    public RelayCommand<string> CreateDirectoryCmd => _createDirectoryCmd
        ?? (_createDirectoryCmd = new RelayCommand<string>(CreateDirectory, name => Selected is not null));

    /// <summary>
    /// Creates name under the selected directory, then re-lists the selected directory and rebuilds
    /// its children. It returns the child whose Name equals name, or null. Example: if GetPath()
    /// gives "/a" and name is "b", the create request posts {"Directory":"/a/b"} and the listing
    /// request posts {"Directory":"/a"}. Any exception, a non-OK listing or a null body gives null.
    /// </summary>
    private async Task<DirectoryNodeViewModel?> Command_CreateDirectoryAsync(string? name) {
        try {
            if (Selected is null || Selected.Directory is null) {
                return null;
            } else {
                using (HttpClient client = new HttpClient() {
                    BaseAddress = new Uri($"http://{m_addressSettings.IPAddress}:8080/")
                }) {
                    string? json = JsonConvert.SerializeObject(new Dictionary<string, string?>() {
                        {
                            "Directory",
                            Selected.Directory.GetPath() + "/" + name
                        }
                    });

                    // The create response is not inspected; only the listing that follows decides
                    // whether a node is returned.
                    await client.PostAsync("browser/directory/create", new StringContent(json));

                    json = JsonConvert.SerializeObject(new Dictionary<string, string?>() {
                        {
                            "Directory",
                            Selected.Directory.GetPath()
                        }
                    });

                    // Starts as BadRequest so that if the listing request throws, the OK check
                    // fails and the method returns null.
                    HttpResponseMessage? responseMessage = new HttpResponseMessage(System.Net.HttpStatusCode.BadRequest);

                    try {
                        responseMessage = await client.PostAsync("browser/directory", new StringContent(json));
                    } catch (Exception ex) {

                    }

                    if (responseMessage.StatusCode == System.Net.HttpStatusCode.OK) {
                        Dictionary<string, IEnumerable<string>?>? data = await responseMessage.Content.ReadFromJsonAsync<Dictionary<string, IEnumerable<string>?>?>();

                        if (data is not null) {
                            ObservableCollection<DirectoryNodeViewModel> existing = Selected.SubDirectories;
                            // Only the first value of the returned map is used; each entry string
                            // becomes a node through CreateNodeViewModel.
                            List<DirectoryNodeViewModel> folders = data!.First().Value!.Select(x => CreateNodeViewModel(x)).ToList();

                            foreach (DirectoryNodeViewModel folder in folders) {
                                // For an entry already present under the same name (per
                                // DirectoryNameComparer), the old node's SubDirectories go to the
                                // fresh node, so the subtree already loaded moves over.
                                if (existing.Contains(folder, new DirectoryNameComparer())) {
                                    folder.ReorderSubDirectories(existing.First(e => new DirectoryNameComparer().Equals(e, folder)).SubDirectories);
                                }
                            }

                            Selected.ReorderSubDirectories(folders);
                            Selected.IsExpanded = true;

                            // The lookup compares Directory.Name with the name argument exactly,
                            // so any other spelling in the listing gives null.
                            return Selected.SubDirectories.FirstOrDefault(x => x.Directory?.Name == name);
                        }
                    }
                }
            }
        } catch (Exception) {

        }

        return null;
    }

    #endregion CreateDirectoryCmd

    /// <summary>
    /// Filled only by InitializeAsync's home-listing branch; items are added through the
    /// dispatcher.
    /// </summary>
    public ObservableCollection<DirectoryNodeViewModel> Directories { get; } = new();

    #region InitializeCmd

    private RelayCommand? _initializeCmd;

    /// <summary>
    /// Clearing Root first forces the home-listing branch of InitializeAsync. RefreshCmd skips this
    /// step, so it reloads the selected directory whenever Root is already set.
    /// </summary>
    public RelayCommand InitializeCmd => _initializeCmd
        ?? (_initializeCmd = new RelayCommand(async () => {
            Root = null;
            await Command_InitializeAsync();
        }));

    private async Task Command_InitializeAsync() => await InitializeAsync();

    #endregion InitializeCmd

    #region IsRefreshing Property + OnPropertyChanged

    /// <summary>
    /// Set to true at the start of InitializeAsync and back to false when it finishes.
    /// </summary>
    private bool _isRefreshing;

    public bool IsRefreshing {
        get => _isRefreshing;
        private set => Set(ref _isRefreshing, value);
    }

    #endregion IsRefreshing Property + OnPropertyChanged

    #region IsInitialized Property + OnPropertyChanged

    private bool _isInitialized;

    public bool IsInitialized {
        get => _isInitialized;
        private set => Set(ref _isInitialized, value);
    }

    #endregion IsInitialized Property + OnPropertyChanged

    #region RefreshCmd

    private RelayCommand? _refreshCmd;

    public RelayCommand RefreshCmd => _refreshCmd
        ?? (_refreshCmd = new RelayCommand(async () => await Command_InitializeAsync()));

    #endregion RefreshCmd

    #region Root Property + OnPropertyChanged

    /// <summary>
    /// Chooses InitializeAsync's path: null fetches the home listing, and non-null reloads the
    /// selected directory instead.
    /// </summary>
    private DirectoryNode? _root;

    public DirectoryNode? Root {
        get => _root;
        set => Set(ref _root, value);
    }

    #endregion Root Property + OnPropertyChanged

    #region SelectDirectoryCmd

    private RelayCommand<DirectoryNodeViewModel>? _selectDirectoryCmd;

    public RelayCommand<DirectoryNodeViewModel> SelectDirectoryCmd => _selectDirectoryCmd
        ?? (_selectDirectoryCmd = new RelayCommand<DirectoryNodeViewModel>(Command_SelectDirectory));

    /// <summary>
    /// Selected changes at once, before any request. The network work then runs through Task.Run.
    /// </summary>
    private async void Command_SelectDirectory(DirectoryNodeViewModel? directory) {
        Selected = directory;

        await Task.Run(SelectDirectoryAsync);
    }

    #endregion SelectDirectoryCmd

    #region Selected Property + OnPropertyChanged

    private DirectoryNodeViewModel? _selected;

    public DirectoryNodeViewModel? Selected {
        get => _selected;
        set => Set(ref _selected, value);
    }

    #endregion Selected Property + OnPropertyChanged

    #region SelectedDirectoryContentCount Property + OnPropertyChanged

    /// <summary>
    /// Taken from the "totalCount" field of the totalcount response; keeps its previous value when
    /// that request is not OK or throws.
    /// </summary>
    private int _selectedDirectoryContentCount;

    public int SelectedDirectoryContentCount {
        get => _selectedDirectoryContentCount;
        set => Set(ref _selectedDirectoryContentCount, value);
    }

    #endregion SelectedDirectoryContentCount Property + OnPropertyChanged

    /// <summary>
    /// IsRefreshing and IsInitialized are set on every path; an early return on a null home body
    /// sets IsInitialized through the dispatcher.
    /// </summary>
    private async Task InitializeAsync() {
        IsRefreshing = true;

        using HttpClient client = new HttpClient() {
            BaseAddress = new Uri($"http://{m_addressSettings.IPAddress}:8080/")
        };

        // BeginInitialize runs through the dispatcher before any request is sent.
        m_dispatcher.Invoke(BeginInitialize);

        try {
            // Defaults to BadRequest so that, when Root is set or the home request throws, the OK
            // branch below is skipped.
            HttpResponseMessage? responseMessage = new HttpResponseMessage(System.Net.HttpStatusCode.BadRequest);

            if (Root is null) {
                try {
                    responseMessage = await client.GetAsync("browser/home");
                } catch {
                    responseMessage = new HttpResponseMessage(System.Net.HttpStatusCode.BadRequest);
                }
            } else {
                // Reload path: BeginReload, then LoadDirectoryContentAsync for the current
                // Selected. The response stays BadRequest here, so no home entries are added
                // below.
                m_dispatcher.Invoke(BeginReload);

                await LoadDirectoryContentAsync();
            }

            if (responseMessage.StatusCode == System.Net.HttpStatusCode.OK) {
                Dictionary<string, IEnumerable<string>?>? home = await responseMessage.Content.ReadFromJsonAsync<Dictionary<string, IEnumerable<string>?>?>();

                if (home is null) {
                    IsRefreshing = false;
                    m_dispatcher.Invoke(() => IsInitialized = true);

                    return;
                }

                if (Root is null) {
                    KeyValuePair<string, IEnumerable<string>?> first = home.First();

                    // Top-level entries are built from the first value of the home map; null
                    // results from FromUri are skipped here but not in the Root branch.
                    foreach (DirectoryNode model in first.Value!.Select(x => DirectoryNode.FromUri(x))) {
                        if (model != null) {
                            m_dispatcher.Invoke(() => Directories.Add(new DirectoryNodeViewModel(model, m_dispatcher)));
                        }
                    }
                } else {
                    KeyValuePair<string, IEnumerable<string>?> first = home.First();

                    foreach (DirectoryNode target in first.Value!.Select(x => DirectoryNode.FromUri(x))) {
                        m_dispatcher.Invoke(() => Root.AddSubDirectory(target));
                    }
                }
            }
        } catch (Exception) { }

        IsRefreshing = false;
        IsInitialized = true;
    }

    /// <summary>
    /// Lists the selected directory's children, merges them by name with the current children,
    /// raises DirectorySelected, then requests a total count. A thrown listing request or a null
    /// body returns before the event. A non-OK listing still raises it with the old children.
    /// </summary>
    private async Task SelectDirectoryAsync() {
        if (Selected is null || Selected.Directory is null) {
            return;
        }

        using HttpClient client = new HttpClient() {
            BaseAddress = new Uri($"http://{m_addressSettings.IPAddress}:8080/"),
            Timeout = TimeSpan.FromSeconds(5)
        };

        HttpResponseMessage? responseMessage;

        #region GET files for current directory

        // The same JSON body is posted to both the listing and the totalcount endpoints.
        string? json = JsonConvert.SerializeObject(new Dictionary<string, string?>() {
            {
                "Directory",
                Selected.Directory.GetPath()
            }
        });

        try {
            responseMessage = await client.PostAsync("browser/directory", new StringContent(json));

            if (responseMessage.StatusCode == System.Net.HttpStatusCode.OK) {
                Dictionary<string, IEnumerable<string>?>? data = await responseMessage.Content.ReadFromJsonAsync<Dictionary<string, IEnumerable<string>?>?>();

                if (data is null) {
                    return;
                }

                ObservableCollection<DirectoryNodeViewModel> current = Selected!.SubDirectories;
                // Same merge as in Command_CreateDirectoryAsync: nodes already present by name
                // hand their loaded subtrees to the fresh nodes.
                List<DirectoryNodeViewModel> items = data!.First().Value!.Select(CreateNodeViewModel).ToList();

                foreach (DirectoryNodeViewModel item in items) {
                    if (current.Contains(item, new DirectoryNameComparer())) {
                        item.ReorderSubDirectories(current.First(e => new DirectoryNameComparer().Equals(e, item)).SubDirectories);
                    }
                }

                Selected.ReorderSubDirectories(items);
            }
        } catch (Exception) {
            return;
        }

        DirectorySelected?.Invoke(this, Selected!.Directory);

        #endregion GET files for current directory

        try {
            // Failures here are swallowed, so they never undo the listing or the event raised
            // above.
            responseMessage = await client.PostAsync("browser/directory/totalcount", new StringContent(json));

            if (responseMessage.StatusCode == System.Net.HttpStatusCode.OK) {
                Dictionary<string, int>? folderContent = await responseMessage.Content.ReadFromJsonAsync<Dictionary<string, int>>();

                m_dispatcher.Invoke(() => {
                    // Expects a JSON object with an integer "totalCount" property.
                    SelectedDirectoryContentCount = folderContent!["totalCount"];
                });
            }
        } catch (Exception) {

        }
    }

    /// <summary>
    /// Reloads the selected directory as a flat map from entry path to parent path and builds a
    /// tree from it. An entry's parent is the selected directory when the value equals its path;
    /// otherwise it is an earlier item with that path. An entry whose parent comes later gets a
    /// null Parent. Example: {"/s/a":"/s", "/s/a/b":"/s/a"} with Selected at "/s" puts a under
    /// Selected and b under a, if a's GetPath() gives "/s/a".
    /// </summary>
    private async Task LoadDirectoryContentAsync() {
        if (Selected is null || Selected.Directory is null) {
            return;
        }

        // Paired with ClearRefreshingState below, which runs only after an OK response with a
        // non-null body.
        m_dispatcher.Invoke(SetRefreshingState);

        using HttpClient client = new HttpClient() {
            BaseAddress = new Uri($"http://{m_addressSettings.IPAddress}:8080/")
        };

        try {
            // Unlike the other requests, the body is the raw path string, not a JSON object.
            HttpResponseMessage responseMessage = await client.PostAsync("<directory-content-route>", new StringContent(Selected.Directory.GetPath()));

            if (responseMessage.StatusCode == System.Net.HttpStatusCode.OK) {
                Dictionary<string, string>? entries = await responseMessage.Content.ReadFromJsonAsync<Dictionary<string, string>>();

                if (entries is null) {
                    return;
                }

                List<DirectoryNodeViewModel> items = new List<DirectoryNodeViewModel>();

                foreach (KeyValuePair<string, string> entry in entries) {
                    // The Name is the last segment of the entry path, taken through FileInfo.
                    DirectoryNodeViewModel node = new DirectoryNodeViewModel(new DirectoryNode() {
                        Name = new FileInfo(entry.Key).Name,
                        Parent = entry.Value == Selected.Directory.GetPath()
                            ? Selected.Directory
                            : items.FirstOrDefault(x => x.Directory?.GetPath() == entry.Value)?.Directory,
                        Root = Selected.Directory.Root
                    }, m_dispatcher);

                    items.Add(node);
                }

                foreach (DirectoryNodeViewModel item in items) {
                    // Finds each item's direct children and passes them to its
                    // ReorderSubDirectories; items without children are left alone.
                    IEnumerable<DirectoryNodeViewModel> children = items.Where(x => x.Directory?.Parent == item.Directory);

                    if (children.Count() > 0) {
                        item.ReorderSubDirectories(children);
                    }
                }

                // A deferred query: it is evaluated again by Count() and once more inside the
                // dispatched call.
                IEnumerable<DirectoryNodeViewModel> results = items.Where(IsTopLevelEntry);

                if (results.Count() > 0) {
                    m_dispatcher.Invoke(() => Selected.ReorderSubDirectories(results));
                }

                m_dispatcher.Invoke(ClearRefreshingState);
            }
        } catch (Exception) {
            return;
        }

        // Raised after a reload even when the response was not OK; skipped when the request throws
        // or the body is null.
        DirectorySelected?.Invoke(this, Selected.Directory);
    }

    /// <summary>
    /// Carries the selected DirectoryNode; raised by SelectDirectoryAsync and
    /// LoadDirectoryContentAsync.
    /// </summary>
    public event EventHandler<DirectoryNode?>? DirectorySelected;
}
