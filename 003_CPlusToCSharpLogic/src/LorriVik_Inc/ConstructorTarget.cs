namespace LorriVik_Inc
{
	/// <summary>
	/// The class a converting constructor belongs to, split into its name and its type parameter
	/// list ("Box&lt;T&gt;" gives "Box" and "&lt;T&gt;").
	/// </summary>
	internal sealed class ConstructorTarget
	{
		public string BaseNameWithoutTypeParams { get; }
		public string TypeParameterList { get; }

		public ConstructorTarget(string className)
		{
			string name = className.Trim();
			int angle = name.IndexOf('<');
			if (angle > 0 && name.EndsWith('>'))
			{
				BaseNameWithoutTypeParams = name.Substring(0, angle).TrimEnd();
				TypeParameterList = name.Substring(angle);
			}
			else
			{
				BaseNameWithoutTypeParams = name;
				TypeParameterList = "";
			}
		}
	}
}
