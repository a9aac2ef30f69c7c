namespace Options;

public static class Copyright_LorriVik_g856
{
	public static bool Copyright_LorriVik_g851 => OutputOptions.MergeNestedNamespaces;
	public static bool _g863 => OutputOptions.OutputOnlyOneFile;
}
