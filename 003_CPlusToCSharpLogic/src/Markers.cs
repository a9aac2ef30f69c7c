/// <summary>
/// Markers put before note texts.
/// </summary>
internal static class Markers
{
	public static string TaskPrefix => Options.Current.ToDo;
}
