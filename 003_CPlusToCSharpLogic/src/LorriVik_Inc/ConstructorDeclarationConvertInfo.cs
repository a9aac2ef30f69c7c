namespace LorriVik_Inc
{
	/// <summary>
	/// Facts about the converting constructor of one class.
	/// </summary>
	internal sealed class ConstructorDeclarationConvertInfo
	{
		/// <summary>
		/// True when the constructor is private, so that only its own class can call it and no
		/// outside conversion needs to be checked by hand.
		/// </summary>
		public bool IsCallerFilteringConstructor { get; }

		public ConstructorDeclarationConvertInfo(bool isCallerFilteringConstructor)
		{
			IsCallerFilteringConstructor = isCallerFilteringConstructor;
		}
	}
}
