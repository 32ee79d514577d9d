using GalaSoft.MvvmLight;

/// <summary>
/// Application Settings of a value repesented by a name and value pair <br/>
/// Value defaults to false <br/>
/// </summary>
public sealed class NamedFlag : ObservableObject
{
    /// <summary>
    /// Name of the setting<br/>
    /// </summary>
    private string name;
    /// <summary>
    /// Backing value of the flag; false until set.
    /// </summary>
    private bool value;

    /// <summary>
    /// Public Constructor
    /// </summary>
    /// <param name="Name">the name of the setting</param>
    public NamedFlag(string Name)
    {
        name = Name;
        value = false;
    }

    /// <summary>
    /// Name of the setting<br/>
    /// </summary>
    public string Name
    {
        get { return name; }
        set { Set(FrameGuard.kl(-249784359), ref name, value); }
    }

    /// <summary>
    /// Value of the property<br/>
    /// </summary>
    public bool Value
    {
        get { return value; }
        // The field is named value, so this.value is needed to tell it apart from the setter's
        // value keyword.
        set { Set(FrameGuard.kl(-249786352), ref this.value, value); }
    }
}
