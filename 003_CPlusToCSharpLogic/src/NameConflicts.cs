/*
 * Decides which kind of clash, if any, a global, member or function name would cause in the
 * converted C#. Each Check method first settles the final name, then tests it in a fixed order,
 * and the first match wins. Code outside a class is checked against a Globals class qualified by
 * the current namespace. Class lookups read CustomScope.Current, so the scope must be on the class
 * being converted when these methods are called.
 */
using System.Collections.Generic;
using System.Linq;
using CPlusToCSharpLogic;
using CPlusToCSharpLogic.Custom;
using CPlusToCSharpLogic.Custom.Scope;
using CSharpLogic;

/// <summary>
/// Decides whether a member's (converted) name clashes with another name of its class in C#: the
/// class itself, a nested type, a method, or another method's new name.
/// </summary>
internal static class NameConflicts
{
	/// <summary>
	/// keepOriginal is set when the converted name is no change, so the original stays.
	/// </summary>
	public static void CheckGlobalName(string name, string converted, out NameConflictKind conflict, out bool keepOriginal)
	{
		// The converted name is used only when it is non-empty and differs from the original.
		keepOriginal = converted.Length == 0 || converted == name;
		string finalName = keepOriginal ? name : converted;
		conflict = NameConflictKind.None;
		if (finalName == "Globals")
			conflict = NameConflictKind.MemberSameNameAsEnclosingType;
		else if (HasFunction(GlobalsClassName(), finalName))
			conflict = NameConflictKind.FieldSameNameAsClassMethod;
	}

	public static void CheckMemberName(string name, string converted, bool isStatic, string className, out NameConflictKind conflict, out bool keepOriginal)
	{
		keepOriginal = converted.Length == 0 || converted == name;
		string finalName = keepOriginal ? name : converted;
		// The qualified name comes from the current scope; className only chooses between that
		// scope and the Globals class.
		string fullName = className.Length == 0 ? GlobalsClassName() : CustomScope.Current.CurrentFullyQualifiedClassName;
		conflict = NameConflictKind.None;
		// The order of these tests matters: a member named like its class reports that even if a
		// function of the same name also exists.
		if (finalName == SimpleName(className.Length == 0 ? "Globals" : className))
			conflict = NameConflictKind.MemberSameNameAsEnclosingType;
		else if (AppData.Instance.GetClassByFullName(fullName + "." + finalName) != null)
			conflict = NameConflictKind.MemberNamedSameAsNestedType;
		else if (HasFunction(fullName, finalName))
			conflict = NameConflictKind.FieldSameNameAsClassMethod;
	}

	/// <summary>
	/// A destructor never conflicts. A renamed function conflicts with another function that
	/// already has the new name.
	/// </summary>
	public static void CheckFunctionName(string name, string converted, bool isStatic, bool isOverloaded, bool isDestructor, IReadOnlyList<ObjectDeclaration> parameters, string className, out NameConflictKind conflict, out bool keepOriginal)
	{
		keepOriginal = converted.Length == 0 || converted == name;
		string finalName = keepOriginal ? name : converted;
		conflict = NameConflictKind.None;
		if (isDestructor)
			return;
		string fullName = className.Length == 0 ? GlobalsClassName() : CustomScope.Current.CurrentFullyQualifiedClassName;
		// A constructor keeps its class's name and is not a conflict; only renaming onto the class
		// name is. For class "ns::Item", name "item" converted to "Item": SimpleName gives "Item",
		// so the result is MemberSameNameAsEnclosingType.
		if (className.Length > 0 && finalName == SimpleName(className) && name != SimpleName(className))
			conflict = NameConflictKind.MemberSameNameAsEnclosingType;
		else if (AppData.Instance.GetClassByFullName(fullName + "." + finalName) != null)
			conflict = NameConflictKind.MemberNamedSameAsNestedType;
		else if (!keepOriginal && HasFunction(fullName, finalName))
			conflict = NameConflictKind.MethodSameNameAsChangedMethodName;
		else if (AppData.Instance.Functions.TryGetValue(fullName, out List<VariableConversion> members) && members.Any(member => member.OriginalName == finalName))
			conflict = NameConflictKind.FieldSameNameAsClassMethod;
	}

	/// <summary>
	/// The current class (and with checkBaseClasses its bases) already has a function of that name
	/// with other parameters.
	/// </summary>
	public static bool IsOverloadedName(string name, IReadOnlyList<ObjectDeclaration> parameters, bool checkBaseClasses)
	{
		string className = CustomScope.Current.CurrentFullyQualifiedClassName;
		List<string> classNames = new List<string> { className.Length == 0 ? GlobalsClassName() : className };
		// Base classes are searched only for a named class, never for Globals.
		if (checkBaseClasses && className.Length > 0)
			classNames.AddRange(AppData.Instance.GetBaseClassNames(className));
		foreach (string fullName in classNames)
			if (AppData.Instance.TemplateFunctionsFromHeaders.TryGetValue(fullName, out List<Struct> functions))
				foreach (Struct function in functions)
					if (function.Definition.Name == name && !AppData.Instance.ParameterListsMatch(function.Members, parameters))
						return true;
		return false;
	}

	private static bool HasFunction(string fullName, string name)
	{
		return AppData.Instance.TemplateFunctionsFromHeaders.TryGetValue(fullName, out List<Struct> functions) && functions.Any(function => function.Definition.Name == name);
	}

	private static string GlobalsClassName()
	{
		string namespaceName = CustomScope.Current.CurrentNamespace;
		// For namespace "ns" this gives "ns.Globals".
		return namespaceName.Length > 0 ? namespaceName + ".Globals" : "Globals";
	}

	private static string SimpleName(string className)
	{
		// "a::b::C" becomes "a.b.C", and the text after the last dot is "C".
		string name = className.Replace("::", ".");
		int lastDot = name.LastIndexOf('.');
		return lastDot > -1 ? name.Substring(lastDot + 1) : name;
	}
}
