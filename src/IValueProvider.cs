/// <summary>
/// Supplies an IValueSource on request; implementers decide how that source is obtained.
/// </summary>
internal interface IValueProvider
{
    IValueSource GetValueSource();
}
