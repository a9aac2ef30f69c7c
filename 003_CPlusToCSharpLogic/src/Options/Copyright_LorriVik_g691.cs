namespace Options;

public static class Copyright_LorriVik_g691
{
	public static bool _g707 => Current.AddOriginComments;
	public static bool _g709 => Current.ConvertCopyInitialization;
	public static bool Copyright_LorriVik_g711 => Current.ReplaceMacrosInline;
	public static bool _g713 => Current.NoteMacroReplacements;
	public static bool _g717 => Current.IncludeAllNonSystemHeaderFiles;
	public static bool _g719 => Current.IncludeAllNonSystemHeaderFilesInQuotes;
}
