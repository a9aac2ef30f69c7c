using System.Collections.Generic;
using CPlusToCSharpLogic.Conversion;

namespace LorriVik_Inc
{
	/// <summary>
	/// Looks up converting constructors in the constructors the source-info passes registered.
	/// </summary>
	internal sealed class ConvertingConstructorTable
	{
		/// <summary>
		/// True when some class has a non-private constructor whose single parameter is of type
		/// typeName; node names that class.
		/// </summary>
		public bool TryGetValue(string typeName, out TreeNode node)
		{
			node = null;
			string wanted = typeName.Trim();
			if (wanted.Length == 0)
				return false;
			foreach (KeyValuePair<string, List<DeclarationQualifier>> entry in AppData.Instance.Constructors)
			{
				foreach (DeclarationQualifier constructor in entry.Value)
				{
					// IsMember marks a private constructor, which converts nothing outside its class.
					if (constructor.IsMember || constructor.Objs.Count != 1)
						continue;
					if (CPlusToCSharpLogic.STLHelpers.IsSameQualifiedType(constructor.Objs[0].TypeName, wanted))
					{
						node = new TreeNode(new ConstructorTarget(entry.Key));
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// The converting-constructor facts of the class className; null when it has no
		/// single-parameter constructor.
		/// </summary>
		public ConstructorDeclarationConvertInfo FindClass(string className)
		{
			foreach (KeyValuePair<string, List<DeclarationQualifier>> entry in AppData.Instance.Constructors)
			{
				if (new ConstructorTarget(entry.Key).BaseNameWithoutTypeParams != className)
					continue;
				bool found = false;
				bool isPrivate = false;
				foreach (DeclarationQualifier constructor in entry.Value)
				{
					if (constructor.Objs.Count == 1)
					{
						found = true;
						isPrivate |= constructor.IsMember;
					}
				}
				if (found)
					return new ConstructorDeclarationConvertInfo(isPrivate);
			}
			return null;
		}
	}
}
