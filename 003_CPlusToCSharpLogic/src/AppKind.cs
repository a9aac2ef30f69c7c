/// <summary>
/// The kind of host application that runs the converter. DesktopApp is 0, the default before
/// start-up records the host.
/// </summary>
public enum AppKind
{
	DesktopApp,
	ConsoleApp
}
