/// <summary>
/// Value source that reports readiness, exposes its current value and can apply it.
/// </summary>
internal interface IValueSource
{
    bool IsReady();

    object GetValue();

    void Apply();
}
