public sealed partial class InspectionsViewModel
{
	/// <summary>
	/// Loads the recent inspections each time the connection is made.
	/// </summary>
	private async void InspectionsVM_OnIsConnectedChanged(object? sender, bool? connected)
	{
		if (connected == true)
		{
			await LoadInspectionList();
		}
	}
}
