namespace LorriVik_Inc
{
	/// <summary>
	/// One converting constructor found for a type: the class it constructs.
	/// </summary>
	internal sealed class TreeNode
	{
		public ConstructorTarget ConversionTarget { get; }

		public TreeNode(ConstructorTarget conversionTarget)
		{
			ConversionTarget = conversionTarget;
		}
	}
}
