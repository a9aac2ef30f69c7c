using System;
using System.Collections.Generic;
using System.Linq;
using CPlusToCSharpLogic;
using CPlusToCSharpLogic.Conversion;
using CPlusToCSharpLogic.Custom;
using CPlusToCSharpLogic.Custom.Scope;
using CSharpLogic;

/// <summary>
/// Storage and lookups of the registry: the user types, their member variables, template
/// functions and constructors, and the free variables. Every dictionary is keyed by the fully
/// qualified class name; free members of a namespace are kept under "Ns.Globals", or "Globals"
/// outside namespaces.
/// </summary>
internal abstract class AppNamespaceScopeImport
{
	private readonly Dictionary<string, UserCode> _classesByKey = new();
	private readonly Dictionary<string, List<string>> _baseTypeNames = new();
	private readonly Dictionary<string, List<string>> _friends = new();
	private readonly Dictionary<string, string> _typeAliases = new();
	private readonly Dictionary<string, VariableKind> _variableKinds = new();

	protected AppNamespaceScopeImport()
	{
		__initialize__();
	}

	/// <summary>
	/// Creates the dictionaries. Runs once, from the constructor; ResetThis empties them later.
	/// </summary>
	public virtual void __initialize__()
	{
		Functions = new Dictionary<string, List<VariableConversion>>();
		TemplateFunctionsFromHeaders = new Dictionary<string, List<Struct>>();
		Constructors = new Dictionary<string, List<DeclarationQualifier>>();
		Methods = new List<VariableConversion>();
		_shadowedMembersOfType = new Dictionary<string, List<UserCode>>();
	}

	/// <summary>
	/// Empties every registry; a new conversion run and each new file start from here.
	/// </summary>
	public virtual void ResetThis()
	{
		Functions.Clear();
		TemplateFunctionsFromHeaders.Clear();
		Constructors.Clear();
		Methods.Clear();
		_shadowedMembersOfType.Clear();
		_classesByKey.Clear();
		_baseTypeNames.Clear();
		_friends.Clear();
		_typeAliases.Clear();
		_variableKinds.Clear();
		UnscopedEnumRegistry.Clear();
	}

	/// <summary>
	/// Clears what belongs to one type only; called when a type header starts and when a class
	/// closes.
	/// </summary>
	public virtual void ResetTypeState()
	{
		_variableKinds.Clear();
	}

	/// <summary>
	/// True when the identifier names a scope that holds an enum defined outside its class.
	/// </summary>
	protected abstract bool IsNamespaceContainingEnum(string identifier);

	/// <summary>
	/// Member variables per class; enum members are kept under the fully qualified enum name.
	/// </summary>
	public Dictionary<string, List<VariableConversion>> Functions { get; private set; }

	/// <summary>
	/// Template functions per class, registered from headers.
	/// </summary>
	public Dictionary<string, List<Struct>> TemplateFunctionsFromHeaders { get; private set; }

	public Dictionary<string, List<DeclarationQualifier>> Constructors { get; private set; }

	/// <summary>
	/// Free variables; a name appears once.
	/// </summary>
	public List<VariableConversion> Methods { get; private set; }

	/// <summary>
	/// Registered types by their simple name; several types can share one.
	/// </summary>
	protected Dictionary<string, List<UserCode>> _shadowedMembersOfType { get; private set; }

	protected Dictionary<string, List<VariableConversion>> _staticMembers => Functions;
	protected Dictionary<string, List<Struct>> _foldedMembers => TemplateFunctionsFromHeaders;
	protected Dictionary<string, List<DeclarationQualifier>> _namespaceBelievedAliasesByNamespace => Constructors;

	private static string ClassKey(string fullName, int templateArity)
	{
		return fullName + "`" + templateArity;
	}

	private static string Normalize(string name)
	{
		return name.Replace("::", ".").Replace("->", ".").Trim();
	}

	/// <summary>
	/// Registers a type under its simple name and under its fully qualified name with its
	/// template arity. A second type with the same key replaces nothing: the first one stays.
	/// </summary>
	public void AddClassConversionCase(string name, UserCode info)
	{
		if (!_shadowedMembersOfType.TryGetValue(name, out List<UserCode> sameName))
		{
			sameName = new List<UserCode>();
			_shadowedMembersOfType.Add(name, sameName);
		}
		sameName.Add(info);
		_classesByKey.TryAdd(ClassKey(Normalize(info.FullName), info.TemplateArity), info);
	}

	/// <summary>
	/// The type being converted, null outside types.
	/// </summary>
	public UserCode CurrentTypeInfo
	{
		get
		{
			string fullName = CustomScope.Current.CurrentFullyQualifiedClassName;
			if (fullName.Length == 0)
				return null;
			return GetClassByFullName(fullName, CustomScope.Current.CurrentTemplateArity) ?? GetClassByFullName(fullName);
		}
	}

	public UserCode CurrentType => CurrentTypeInfo;
	public UserCode CurrentClass => CurrentTypeInfo;
	public UserCode GetCurrentType() => CurrentTypeInfo;

	/// <summary>
	/// The type with this fully qualified name and template arity, null when none is registered.
	/// </summary>
	public UserCode GetClassByFullName(string fullName, int templateArity)
	{
		if (string.IsNullOrEmpty(fullName))
			return null;
		_classesByKey.TryGetValue(ClassKey(Normalize(fullName), templateArity), out UserCode info);
		return info;
	}

	/// <summary>
	/// Any arity; a non-template type is preferred.
	/// </summary>
	public UserCode GetClassByFullName(string fullName)
	{
		if (string.IsNullOrEmpty(fullName))
			return null;
		string name = Normalize(fullName);
		UserCode info = GetClassByFullName(name, 0);
		if (info != null)
			return info;
		foreach (UserCode candidate in _classesByKey.Values)
			if (Normalize(candidate.FullName) == name)
				return candidate;
		return null;
	}

	public UserCode GetClass(string fullName, int templateArity) => GetClassByFullName(fullName, templateArity);

	public bool ContainsClass(string fullName, int templateArity) => GetClassByFullName(fullName, templateArity) != null;

	/// <summary>
	/// Resolves a type name as the code wrote it: nested in the current class and its enclosing
	/// classes, then in the current namespace and its enclosing namespaces, then as written. A
	/// simple name that matches exactly one registered type is taken as a last resort.
	/// </summary>
	public UserCode ResolveClass(string name, int templateArity)
	{
		return FindClass(name, templateArity, true);
	}

	public UserCode ResolveClass(string name)
	{
		return FindClass(name, -1, true);
	}

	private UserCode FindClass(string name, int templateArity, bool useSimpleName)
	{
		if (string.IsNullOrEmpty(name))
			return null;
		string written = Normalize(name);
		// Template arguments written with the name are not part of the key.
		int angleIndex = written.IndexOf('<');
		if (angleIndex > -1)
		{
			if (templateArity < 0)
				templateArity = GenericArgumentHelpers.CountArguments(written.Substring(angleIndex));
			written = written.Substring(0, angleIndex).Trim();
		}
		if (written.StartsWith('.'))
			written = written.Substring(1);
		if (written.Length == 0)
			return null;

		foreach (string candidate in CandidateNames(written))
		{
			UserCode info = templateArity < 0 ? GetClassByFullName(candidate) : GetClassByFullName(candidate, templateArity);
			if (info != null)
				return info;
		}

		if (useSimpleName)
		{
			int lastDot = written.LastIndexOf('.');
			string simpleName = lastDot > -1 ? written.Substring(lastDot + 1) : written;
			if (_shadowedMembersOfType.TryGetValue(simpleName, out List<UserCode> sameName))
			{
				List<UserCode> matching = sameName.Where(info => (templateArity < 0 || info.TemplateArity == templateArity) && TypeInference.NamesMatch(info.FullName, written)).ToList();
				if (matching.Count == 1)
					return matching[0];
			}
		}
		return null;
	}

	private static IEnumerable<string> CandidateNames(string written)
	{
		string className = CustomScope.Current.CurrentFullyQualifiedClassName;
		while (className.Length > 0)
		{
			yield return className + "." + written;
			int lastDot = className.LastIndexOf('.');
			className = lastDot > -1 ? className.Substring(0, lastDot) : "";
		}
		string namespaceName = CustomScope.Current.CurrentNamespace;
		while (namespaceName.Length > 0)
		{
			yield return namespaceName + "." + written;
			int lastDot = namespaceName.LastIndexOf('.');
			namespaceName = lastDot > -1 ? namespaceName.Substring(0, lastDot) : "";
		}
		yield return written;
	}

	public UserCode FindClass(string name, int templateArity) => ResolveClass(name, templateArity);
	public UserCode FindClass(string name) => ResolveClass(name);
	public UserCode FindType(string name, int templateArity) => ResolveClass(name, templateArity);
	public UserCode LookupType(string name, int templateArity) => ResolveClass(name, templateArity);

	public bool IsKnownType(string name, int templateArity) => ResolveClass(name, templateArity) != null;
	public bool IsKnownType(string name) => ResolveClass(name) != null;

	public bool IsKnownType(string name, int templateArity, out UserCode info)
	{
		info = ResolveClass(name, templateArity);
		return info != null;
	}

	public bool ContainsReferenceType(string name) => IsKnownType(name);

	/// <summary>
	/// Names of the standard library types that convert to C# reference types (the containers and
	/// string), so a reference to them needs no value handling.
	/// </summary>
	public bool ContainsKnownExternalReferenceType(string name)
	{
		string typeName = Normalize(name);
		int angleIndex = typeName.IndexOf('<');
		if (angleIndex > -1)
			typeName = typeName.Substring(0, angleIndex).Trim();
		if (typeName.StartsWith("std."))
			typeName = typeName.Substring(4);
		return CollectionTypes.GetCollectionKind(typeName) != StlContainerKind.None || typeName == "string" || typeName == "wstring" || typeName == "System.Text.StringBuilder";
	}

	/// <summary>
	/// Records a base type written in the header of the current type.
	/// </summary>
	public void AddBaseType(string typeName, string baseQualifiedName)
	{
		string derived = CustomScope.Current.CurrentFullyQualifiedClassName;
		if (derived.Length == 0)
			derived = Normalize(typeName);
		if (!_baseTypeNames.TryGetValue(derived, out List<string> bases))
		{
			bases = new List<string>();
			_baseTypeNames.Add(derived, bases);
		}
		string baseName = Normalize(baseQualifiedName);
		if (!bases.Contains(baseName))
			bases.Add(baseName);
	}

	/// <summary>
	/// Records a friend declaration ("friend class X;") of the current type.
	/// </summary>
	public void AddFriend(string line)
	{
		string text = line.Trim().TrimEnd(';').Trim();
		if (text.StartsWith("friend "))
			text = text.Substring("friend ".Length).Trim();
		foreach (string keyword in new[] { "class ", "struct ", "union " })
			if (text.StartsWith(keyword))
				text = text.Substring(keyword.Length).Trim();
		if (text.Length == 0)
			return;
		string owner = CustomScope.Current.CurrentFullyQualifiedClassName;
		if (!_friends.TryGetValue(owner, out List<string> friends))
		{
			friends = new List<string>();
			_friends.Add(owner, friends);
		}
		if (!friends.Contains(Normalize(text)))
			friends.Add(Normalize(text));
	}

	public bool IsFriend(string className, string friendName)
	{
		return _friends.TryGetValue(className, out List<string> friends) && friends.Any(friend => TypeInference.NamesMatch(friend, Normalize(friendName)) || TypeInference.NamesMatch(Normalize(friendName), friend));
	}

	/// <summary>
	/// Fully qualified names of the base types of a class, direct ones first, then theirs. A base
	/// that is no registered type keeps the name as written.
	/// </summary>
	public IReadOnlyList<string> GetBaseClassNames(string fullName)
	{
		List<string> result = new List<string>();
		CollectBaseClassNames(Normalize(fullName ?? ""), result);
		return result;
	}

	private void CollectBaseClassNames(string fullName, List<string> result)
	{
		foreach (string baseName in DirectBaseClassNames(fullName))
		{
			if (result.Contains(baseName) || baseName == fullName)
				continue;
			result.Add(baseName);
			CollectBaseClassNames(baseName, result);
		}
	}

	private IEnumerable<string> DirectBaseClassNames(string fullName)
	{
		List<string> names = new List<string>();
		if (_baseTypeNames.TryGetValue(fullName, out List<string> written))
		{
			foreach (string baseName in written)
				names.Add(ResolveBaseName(fullName, baseName));
		}
		UserCode info = GetClassByFullName(fullName);
		if (info != null && info.BaseTypes != null)
		{
			foreach (BaseTypeInfo baseType in info.BaseTypes)
			{
				string resolved = ResolveBaseName(fullName, baseType.QualifiedName);
				if (!names.Contains(resolved))
					names.Add(resolved);
			}
		}
		return names;
	}

	/// <summary>
	/// A base name is looked up from the derived type's position: its enclosing types and
	/// namespaces first, then as written.
	/// </summary>
	private string ResolveBaseName(string derivedFullName, string baseName)
	{
		string written = Normalize(baseName);
		int angleIndex = written.IndexOf('<');
		if (angleIndex > -1)
			written = written.Substring(0, angleIndex).Trim();
		string scope = derivedFullName;
		while (scope.Length > 0)
		{
			int lastDot = scope.LastIndexOf('.');
			scope = lastDot > -1 ? scope.Substring(0, lastDot) : "";
			string candidate = scope.Length > 0 ? scope + "." + written : written;
			if (GetClassByFullName(candidate) != null)
				return candidate;
		}
		UserCode info = ResolveClass(written);
		return info != null ? info.FullName : written;
	}

	/// <summary>
	/// Fully qualified names of every class that derives from the class, directly or further down.
	/// </summary>
	public IReadOnlyList<string> GetInheritingClassNames(string fullName)
	{
		string name = Normalize(fullName ?? "");
		List<string> result = new List<string>();
		HashSet<string> derivedNames = new HashSet<string>(_baseTypeNames.Keys);
		foreach (UserCode info in _classesByKey.Values)
			derivedNames.Add(info.FullName);
		foreach (string derived in derivedNames)
			if (derived != name && GetBaseClassNames(derived).Contains(name))
				result.Add(derived);
		return result;
	}

	/// <summary>
	/// Splits "Ns.Outer.Inner" into the enclosing type "Ns.Outer", the namespace "Ns" and the
	/// nested path below the namespace, "Outer.Inner". Registered types tell where the namespace
	/// ends; without them every part but the last counts as namespace.
	/// </summary>
	public void SplitClassName(string fullName, out string enclosingTypeFullName, out string enclosingNamespace, out string remainingHeaderNamespace)
	{
		string name = Normalize(fullName ?? "");
		string[] parts = name.Split('.', StringSplitOptions.RemoveEmptyEntries);
		// The namespace ends at the first prefix that names a registered type.
		int firstTypePart = parts.Length - 1;
		for (int i = 0; i < parts.Length; i++)
		{
			if (GetClassByFullName(string.Join(".", parts, 0, i + 1)) != null)
			{
				firstTypePart = i;
				break;
			}
		}
		if (firstTypePart < 0)
			firstTypePart = 0;
		enclosingNamespace = string.Join(".", parts, 0, firstTypePart);
		remainingHeaderNamespace = string.Join(".", parts, firstTypePart, parts.Length - firstTypePart);
		enclosingTypeFullName = parts.Length - 1 > firstTypePart ? string.Join(".", parts, 0, parts.Length - 1) : "";
	}

	/// <summary>
	/// True when Methods has a free variable of that name.
	/// </summary>
	public bool ContainsMethod(string name)
	{
		foreach (VariableConversion method in Methods)
			if (method.OriginalName == name)
				return true;
		return false;
	}

	/// <summary>
	/// Registers a typedef or alias declaration: name (with its template arity) stands for
	/// actualType.
	/// </summary>
	public void AddTypeAlias(string name, int templateArity, string actualType)
	{
		_typeAliases[ClassKey(Normalize(name), templateArity)] = actualType;
	}

	public bool TryGetTypeAlias(string name, int templateArity, out TypeAlias alias)
	{
		alias = null;
		string written = Normalize(name);
		foreach (string candidate in CandidateNames(written))
		{
			if (_typeAliases.TryGetValue(ClassKey(candidate, templateArity), out string actualType))
			{
				alias = new TypeAlias(candidate, actualType);
				return true;
			}
		}
		return false;
	}

	public bool IsTypeAlias(string name)
	{
		string written = Normalize(name);
		int angleIndex = written.IndexOf('<');
		int arity = 0;
		if (angleIndex > -1)
		{
			arity = GenericArgumentHelpers.CountArguments(written.Substring(angleIndex));
			written = written.Substring(0, angleIndex).Trim();
		}
		return TryGetTypeAlias(written, arity, out _);
	}

	public bool SectionIsKnownTypeAlias(string name) => IsTypeAlias(name);

	/// <summary>
	/// The member variables of the current class, or null outside classes.
	/// </summary>
	public IReadOnlyList<string> GetMemberNames()
	{
		string className = CustomScope.Current.CurrentFullyQualifiedClassName;
		if (className.Length == 0 || !Functions.TryGetValue(className, out List<VariableConversion> members))
			return null;
		return members.Select(member => member.OriginalName).Distinct().ToList();
	}

	/// <summary>
	/// The template functions of the current class, or null outside classes.
	/// </summary>
	public IReadOnlyList<string> GetFunctionNames()
	{
		string className = CustomScope.Current.CurrentFullyQualifiedClassName;
		if (className.Length == 0 || !TemplateFunctionsFromHeaders.TryGetValue(className, out List<Struct> functions))
			return null;
		return functions.Select(function => function.Definition.Name).Distinct().ToList();
	}

	/// <summary>
	/// Looks a name up among the current class's members and the free variables. kind is what
	/// SetVariableKind recorded for it, Unknown otherwise.
	/// </summary>
	public bool TryGetVariable(string name, out string typeName, out VariableKind kind)
	{
		typeName = "";
		_variableKinds.TryGetValue(name, out kind);
		VariableConversion variable = FindVariable(name);
		if (variable == null)
			return _variableKinds.ContainsKey(name);
		typeName = variable.Replacement.TypeName;
		return true;
	}

	public void SetVariableKind(string name, VariableKind kind)
	{
		_variableKinds[name] = kind;
	}

	/// <summary>
	/// A class whose registered members are all static, so its members are reached through the
	/// class name.
	/// </summary>
	public bool IsStaticType(string typeName)
	{
		UserCode info = ResolveClass(typeName);
		if (info == null || !Functions.TryGetValue(info.FullName, out List<VariableConversion> members) || members.Count == 0)
			return false;
		return members.All(member => member.IsClassMember);
	}

	public bool IsStaticMemberOfType(string memberName, string typeName)
	{
		UserCode info = ResolveClass(typeName);
		if (info == null || !Functions.TryGetValue(info.FullName, out List<VariableConversion> members))
			return false;
		return members.Any(member => member.OriginalName == memberName && member.IsClassMember);
	}

	/// <summary>
	/// The name is a static member of the current class or of a class it derives from.
	/// </summary>
	public bool IsStaticMember(string memberName)
	{
		foreach (string className in CurrentClassAndBases())
			if (Functions.TryGetValue(className, out List<VariableConversion> members) && members.Any(member => member.OriginalName == memberName && member.IsClassMember))
				return true;
		return false;
	}

	/// <summary>
	/// A member variable of the current class ("this." may precede it) whose type is a primitive,
	/// an enum or a pointer, so it is assigned a value directly.
	/// </summary>
	public bool IsKnownValueMember(string memberName)
	{
		string name = memberName.StartsWith("this.") ? memberName.Substring("this.".Length) : memberName;
		VariableConversion member = FindClassMember(name);
		if (member == null)
			return false;
		string typeName = member.Replacement.TypeName;
		return typeName.Length > 0 && member.Replacement.ArrayDimensions.Length == 0 && (member.Replacement.IsPointer || TypeInference.ParseTypeName(typeName) != PrimitiveType.None || IsKnownEnumType(typeName));
	}

	/// <summary>
	/// The declared type of a member of the current class, split into name, template arguments
	/// and array clause; all "" when the member is unknown.
	/// </summary>
	public void GetMemberTypeDetails(string memberName, out string typeName, out string templateArguments, out string arrayClause)
	{
		typeName = "";
		templateArguments = "";
		arrayClause = "";
		VariableConversion member = FindClassMember(memberName);
		if (member == null)
			return;
		typeName = member.Replacement.TypeName;
		templateArguments = member.Replacement.GenericArguments;
		arrayClause = member.Replacement.ArrayDimensions;
	}

	private IEnumerable<string> CurrentClassAndBases()
	{
		string className = CustomScope.Current.CurrentFullyQualifiedClassName;
		if (className.Length == 0)
			yield break;
		yield return className;
		foreach (string baseName in GetBaseClassNames(className))
			yield return baseName;
	}

	private VariableConversion FindClassMember(string memberName)
	{
		foreach (string className in CurrentClassAndBases())
			if (Functions.TryGetValue(className, out List<VariableConversion> members))
				foreach (VariableConversion member in members)
					if (member.OriginalName == memberName)
						return member;
		return null;
	}

	private VariableConversion FindVariable(string name)
	{
		VariableConversion member = FindClassMember(name);
		if (member != null)
			return member;
		// A member of an unscoped enum is visible without the enum's name.
		if (UnscopedEnumRegistry.TryGetEnum(name, CustomScope.Current.CurrentFullyQualifiedClassName, out string enumName) && Functions.TryGetValue(enumName, out List<VariableConversion> enumMembers))
			foreach (VariableConversion enumMember in enumMembers)
				if (enumMember.OriginalName == name)
					return enumMember;
		foreach (VariableConversion variable in Methods)
			if (variable.OriginalName == name)
				return variable;
		foreach (string globalsName in GlobalsNames())
			if (Functions.TryGetValue(globalsName, out List<VariableConversion> globals))
				foreach (VariableConversion variable in globals)
					if (variable.OriginalName == name)
						return variable;
		return null;
	}

	private static IEnumerable<string> GlobalsNames()
	{
		string namespaceName = CustomScope.Current.CurrentNamespace;
		while (namespaceName.Length > 0)
		{
			yield return namespaceName + ".Globals";
			int lastDot = namespaceName.LastIndexOf('.');
			namespaceName = lastDot > -1 ? namespaceName.Substring(0, lastDot) : "";
		}
		yield return "Globals";
	}

	/// <summary>
	/// Splits "a.b", "a::b" or "a->b" into qualifier and last name; "this." is no qualifier.
	/// </summary>
	private static bool SplitQualified(string identifier, out string qualifier, out string name)
	{
		string text = Normalize(identifier);
		if (text.StartsWith("this."))
			text = text.Substring("this.".Length);
		int lastDot = text.LastIndexOf('.');
		if (lastDot > 0)
		{
			qualifier = text.Substring(0, lastDot).Trim();
			name = text.Substring(lastDot + 1).Trim();
			return true;
		}
		qualifier = "";
		name = text.TrimStart('.');
		return false;
	}

	/// <summary>
	/// Class keys to search for a qualified name: the qualifier as a type, or the type of the
	/// variable the qualifier names.
	/// </summary>
	private IEnumerable<string> QualifierClassNames(string qualifier)
	{
		UserCode info = ResolveClass(qualifier);
		if (info != null)
		{
			yield return info.FullName;
			foreach (string baseName in GetBaseClassNames(info.FullName))
				yield return baseName;
			yield break;
		}
		VariableConversion variable = FindVariable(qualifier);
		if (variable != null && variable.Replacement.TypeName.Length > 0)
		{
			UserCode variableType = ResolveClass(variable.Replacement.TypeName);
			if (variableType != null)
			{
				yield return variableType.FullName;
				foreach (string baseName in GetBaseClassNames(variableType.FullName))
					yield return baseName;
				yield break;
			}
		}
		// A qualifier naming an enum or a namespace is matched by its written name.
		yield return qualifier;
		string namespaceName = CustomScope.Current.CurrentNamespace;
		if (namespaceName.Length > 0)
			yield return namespaceName + "." + qualifier;
		yield return qualifier + ".Globals";
	}

	private static readonly string[] PrimitiveTypeNames = { "int", "long", "short", "char", "bool", "float", "double", "void", "unsigned", "signed", "string", "byte", "sbyte", "decimal", "object", "uint", "ulong", "ushort", "wchar_t" };

	private static bool IsWrongCasePrimitive(string name)
	{
		foreach (string primitive in PrimitiveTypeNames)
			if (name != primitive && string.Equals(name, primitive, StringComparison.OrdinalIgnoreCase))
				return true;
		return false;
	}

	/// <summary>
	/// Finds the registered member or free variable an identifier names. isFullyQualified is set
	/// when the identifier carried a qualifier ("A::b", "a.b"); wrongCaseForPrimitive when its
	/// name equals a primitive type name except for case. Null when nothing is registered.
	/// </summary>
	public VariableConversion LookupVariable(string identifier, out bool isFullyQualified, out bool wrongCaseForPrimitive)
	{
		isFullyQualified = SplitQualified(identifier ?? "", out string qualifier, out string name);
		wrongCaseForPrimitive = IsWrongCasePrimitive(name);
		if (name.Length == 0)
			return null;
		if (isFullyQualified)
		{
			foreach (string className in QualifierClassNames(qualifier))
				if (Functions.TryGetValue(className, out List<VariableConversion> members))
					foreach (VariableConversion member in members)
						if (member.OriginalName == name)
							return member;
			return null;
		}
		return FindVariable(name);
	}

	/// <summary>
	/// The same lookup over the template functions; includeInherited also searches the base
	/// classes of the current class.
	/// </summary>
	public Struct FindFunction(string identifier, bool includeInherited, out bool isFullyQualified, out bool wrongCaseForPrimitive)
	{
		isFullyQualified = SplitQualified(identifier ?? "", out string qualifier, out string name);
		wrongCaseForPrimitive = IsWrongCasePrimitive(name);
		if (name.Length == 0)
			return null;
		IEnumerable<string> classNames;
		if (isFullyQualified)
			classNames = QualifierClassNames(qualifier);
		else
		{
			string className = CustomScope.Current.CurrentFullyQualifiedClassName;
			List<string> names = new List<string>();
			if (className.Length > 0)
			{
				names.Add(className);
				if (includeInherited)
					names.AddRange(GetBaseClassNames(className));
			}
			names.AddRange(GlobalsNames());
			classNames = names;
		}
		foreach (string className in classNames)
			if (TemplateFunctionsFromHeaders.TryGetValue(className, out List<Struct> functions))
				foreach (Struct function in functions)
					if (function.Definition.Name == name)
						return function;
		return null;
	}

	public bool IsVariable(string identifier) => LookupVariable(identifier, out _, out _) != null;
	public bool IsFunction(string identifier) => FindFunction(identifier, true, out _, out _) != null;

	/// <summary>
	/// Same number of parameters with the same types position by position; null equals an empty
	/// list.
	/// </summary>
	public bool ParameterListsMatch(IReadOnlyList<ObjectDeclaration> first, IReadOnlyList<ObjectDeclaration> second)
	{
		int firstCount = first?.Count ?? 0;
		int secondCount = second?.Count ?? 0;
		if (firstCount != secondCount)
			return false;
		for (int i = 0; i < firstCount; i++)
		{
			ObjectDeclaration a = first[i];
			ObjectDeclaration b = second[i];
			if (a.TypeName != b.TypeName || a.GenericArguments != b.GenericArguments || a.ArrayDesignation != b.ArrayDesignation || a.IsPointer != b.IsPointer)
				return false;
		}
		return true;
	}

	/// <summary>
	/// A registered enum type, or a name recorded as holding an enum defined outside a class.
	/// </summary>
	public bool IsKnownEnumType(string typeName)
	{
		UserCode info = ResolveClass(typeName);
		if (info != null)
			return info.Kind == TypeKind.EnumType;
		return IsNamespaceContainingEnum(Normalize(typeName));
	}

	public bool IsEnumType(string typeName) => IsKnownEnumType(typeName);

	/// <summary>
	/// A member variable or a nested type of the current class has this name, so a call written
	/// with it must be qualified with "Type." or "this." to reach the function.
	/// </summary>
	public bool IsMemberOrNestedTypeName(string name)
	{
		if (string.IsNullOrEmpty(name))
			return false;
		string className = CustomScope.Current.CurrentFullyQualifiedClassName;
		if (className.Length == 0)
			return false;
		return IsMemberVariableName(name) || GetClassByFullName(className + "." + name) != null;
	}

	/// <summary>
	/// A member variable of the current class or of one of its bases has this name.
	/// </summary>
	public bool IsMemberVariableName(string name)
	{
		if (string.IsNullOrEmpty(name))
			return false;
		foreach (string className in CurrentClassAndBases())
			if (Functions.TryGetValue(className, out List<VariableConversion> members) && members.Any(member => member.OriginalName == name))
				return true;
		return false;
	}

	/// <summary>
	/// The current class's function was renamed to a name that a member variable or the class
	/// itself already uses.
	/// </summary>
	public bool IsRenamedToMemberName(string functionName, string finalName)
	{
		if (string.IsNullOrEmpty(finalName) || functionName == finalName)
			return false;
		string className = CustomScope.Current.CurrentFullyQualifiedClassName;
		if (className.Length == 0 || !TemplateFunctionsFromHeaders.TryGetValue(className, out List<Struct> functions) || !functions.Any(function => function.Definition.Name == functionName))
			return false;
		return IsMemberVariableName(finalName) || finalName == CustomScope.Current.GetCurrentTypeName();
	}

	/// <summary>
	/// For the method being converted: the name that name-conflict resolution chose for it. False
	/// when it keeps its name. changeAccessTo is the conflict that caused the change, None when
	/// the access stays.
	/// </summary>
	public bool TryGetRenamedMethodName(out string newMethodName, out NameConflictKind changeAccessTo)
	{
		newMethodName = "";
		changeAccessTo = NameConflictKind.None;
		string methodName = HeaderMethodName(ConversionState.CurrentStatement);
		if (methodName.Length == 0)
			return false;
		string className = CustomScope.Current.CurrentFullyQualifiedClassName;
		List<string> classNames = new List<string>();
		if (className.Length > 0)
			classNames.Add(className);
		classNames.AddRange(GlobalsNames());
		foreach (string name in classNames)
		{
			if (!TemplateFunctionsFromHeaders.TryGetValue(name, out List<Struct> functions))
				continue;
			// A template function keeps its original name in its definition and its final name in
			// EnumeratorBody, with the conflict that caused a change in EnumeratorKind.
			foreach (Struct function in functions)
			{
				if (function.Definition.Name == methodName && function.EnumeratorBody.Length > 0 && function.EnumeratorBody != methodName)
				{
					newMethodName = function.EnumeratorBody;
					changeAccessTo = function.EnumeratorKind;
					return true;
				}
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// The unqualified name before the parameter list of a header line, "" when there is none.
	/// </summary>
	private static string HeaderMethodName(string header)
	{
		if (string.IsNullOrEmpty(header))
			return "";
		int parenthesisIndex = header.IndexOf('(');
		if (parenthesisIndex < 1)
			return "";
		string beforeParenthesis = header.Substring(0, parenthesisIndex).TrimEnd();
		int start = beforeParenthesis.Length;
		while (start > 0 && (char.IsLetterOrDigit(beforeParenthesis[start - 1]) || beforeParenthesis[start - 1] == '_' || beforeParenthesis[start - 1] == '~'))
			start--;
		return beforeParenthesis.Substring(start);
	}

	/// <summary>
	/// The word after an operator needs a cast to the numeric type before it: it is an enum value
	/// or a variable of an enum type, neither of which C# turns into a number implicitly.
	/// </summary>
	public bool IsEnumValueOrVariable(string word)
	{
		if (string.IsNullOrEmpty(word))
			return false;
		Member member = LookupVariable(word, out bool isFullyQualified, out bool wrongCaseForPrimitive);
		if (member != null && member.IsSpecial && !wrongCaseForPrimitive)
			return true;
		string typeName = GetVariableType(word, false);
		return typeName.Length > 0 && IsKnownEnumType(typeName);
	}

	/// <summary>
	/// The declared type of a variable or member, "" when unknown. withArguments keeps the
	/// template arguments and array clause.
	/// </summary>
	public string GetVariableType(string name, bool withArguments)
	{
		if (!TryGetVariableType(name, out string typeName, out string typeArguments, out string suffix, withArguments, false))
			return "";
		return withArguments ? typeName + typeArguments + suffix : typeName;
	}

	/// <summary>
	/// The type of an expression, split into type name, template arguments and array clause: a
	/// literal or cast gives its primitive, "new T&lt;A&gt;[n]" gives T, "&lt;A&gt;" and "[]", a call of a
	/// registered function its return type, a constructor call its class, and a variable or
	/// member its declared type. With allowIndexing an indexed variable ("v[2]") gives the element
	/// type; without it an indexed expression is not resolved.
	/// </summary>
	public bool TryGetVariableType(string nameOrExpression, out string typeName, out string typeArguments, out string suffix, bool withArguments, bool allowIndexing)
	{
		typeName = "";
		typeArguments = "";
		suffix = "";
		if (string.IsNullOrWhiteSpace(nameOrExpression))
			return false;
		string expression = nameOrExpression.Trim();
		while (expression.Length > 1 && expression[0] == '(' && ClosingIndex(expression, 0, '(', ')') == expression.Length - 1)
			expression = expression.Substring(1, expression.Length - 2).Trim();

		PrimitiveType primitiveType = TypeInference.InferLiteralType(expression);
		if (primitiveType != PrimitiveType.None)
		{
			typeName = TypeInference.ToCSharpName(primitiveType);
			return true;
		}
		// A negation and an && or || outside brackets are bool.
		if (expression.StartsWith('!') || expression.IndexOfAnyOperatorAtLevel(0, new[] { "&&", "||" }, out _) > 0)
		{
			typeName = "bool";
			return true;
		}

		if (expression.StartsWith("new "))
			return SplitCreation(expression.Substring("new ".Length).Trim(), out typeName, out typeArguments, out suffix);

		expression = expression.TrimStart('*', '&').Trim();
		if (expression == "this")
		{
			UserCode current = CurrentTypeInfo;
			if (current == null)
				return false;
			typeName = current.FullName;
			return true;
		}

		// A call: a registered function gives its return type, a type name its constructor's
		// class.
		if (expression.EndsWith(')'))
		{
			int open = OpeningIndex(expression, expression.Length - 1, '(', ')');
			if (open <= 0)
				return false;
			string callee = expression.Substring(0, open).Trim();
			UserCode createdType = ResolveClass(callee);
			if (createdType != null)
			{
				typeName = createdType.FullName;
				int angle = callee.IndexOf('<');
				if (angle > -1)
					typeArguments = callee.Substring(angle);
				return true;
			}
			Struct function = FindFunction(callee, true, out _, out _);
			if (function == null || function.Accessor == null || function.Accessor.TypeName.Length == 0)
				return false;
			typeName = function.Accessor.TypeName;
			typeArguments = function.Accessor.GenericArguments;
			suffix = function.Accessor.ArrayDimensions;
			return true;
		}

		bool indexed = false;
		if (expression.EndsWith(']'))
		{
			if (!allowIndexing)
				return false;
			indexed = true;
			expression = expression.Substring(0, expression.IndexOf('[')).Trim();
		}
		VariableConversion variable = LookupVariable(expression, out _, out _);
		if (variable == null || variable.Replacement.TypeName.Length == 0)
			return false;
		typeName = variable.Replacement.TypeName;
		typeArguments = variable.Replacement.GenericArguments;
		suffix = variable.Replacement.ArrayDimensions;
		if (indexed)
		{
			// Indexing an array drops one dimension; indexing a container gives its element.
			if (suffix.Length > 0)
				suffix = suffix.Substring(suffix.IndexOf(']') + 1);
			else if (typeArguments.Length > 0)
			{
				string element = GenericArgumentHelpers.GetLastArgument(typeArguments);
				typeName = element;
				typeArguments = "";
				int angleIndex = element.IndexOf('<');
				if (angleIndex > -1)
				{
					typeName = element.Substring(0, angleIndex).Trim();
					typeArguments = element.Substring(angleIndex);
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Splits the text after "new": "T&lt;A&gt;(...)", "T[n]" or "T{...}".
	/// </summary>
	private static bool SplitCreation(string creation, out string typeName, out string typeArguments, out string suffix)
	{
		typeName = "";
		typeArguments = "";
		suffix = "";
		int end = 0;
		while (end < creation.Length && (char.IsLetterOrDigit(creation[end]) || creation[end] == '_' || creation[end] == '.' || creation[end] == ':'))
			end++;
		typeName = creation.Substring(0, end).Replace("::", ".");
		if (typeName.Length == 0)
			return false;
		int next = end;
		while (next < creation.Length && creation[next] == ' ')
			next++;
		if (next < creation.Length && creation[next] == '<')
		{
			int close = ClosingIndex(creation, next, '<', '>');
			if (close == -1)
				return false;
			typeArguments = creation.Substring(next, close - next + 1);
			next = close + 1;
			while (next < creation.Length && creation[next] == ' ')
				next++;
		}
		if (next < creation.Length && creation[next] == '[')
		{
			int close = ClosingIndex(creation, next, '[', ']');
			int commas = close > next ? creation.Substring(next, close - next).Count(c => c == ',') : 0;
			suffix = "[" + new string(',', commas) + "]";
		}
		return true;
	}

	private static int ClosingIndex(string text, int open, char openChar, char closeChar)
	{
		int depth = 0;
		for (int i = open; i < text.Length; i++)
		{
			if (text[i] == openChar)
				depth++;
			else if (text[i] == closeChar && --depth == 0)
				return i;
		}
		return -1;
	}

	private static int OpeningIndex(string text, int close, char openChar, char closeChar)
	{
		int depth = 0;
		for (int i = close; i >= 0; i--)
		{
			if (text[i] == closeChar)
				depth++;
			else if (text[i] == openChar && --depth == 0)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// What a name used in an expression is: a registered class (with the given template arity),
	/// a template function or a variable. Null when the registry does not know it.
	/// </summary>
	public SymbolInfo GetVariableByNameAndClass(string name, int templateArity)
	{
		if (string.IsNullOrWhiteSpace(name))
			return null;
		UserCode info = ResolveClass(name, templateArity);
		if (info != null)
			return ClassSymbol(info);
		if (FindFunction(name, true, out _, out _) != null)
			return new SymbolInfo(name, false, true, TypeKind.None, "", false);
		if (LookupVariable(name, out _, out _) != null)
			return new SymbolInfo(name, false, false, TypeKind.None, "", false);
		return null;
	}

	public SymbolInfo GetVariableByNameAndClass(string name) => GetVariableByNameAndClass(name, 0);

	private SymbolInfo ClassSymbol(UserCode info)
	{
		bool multipleArguments = Constructors.TryGetValue(info.FullName, out List<DeclarationQualifier> constructors) && constructors.Any(constructor => constructor.Objs != null && constructor.Objs.Count > 1);
		return new SymbolInfo(info.Name, true, false, info.Kind, info.FullName, multipleArguments);
	}

	/// <summary>
	/// The class a brace initializer of the type fills, found as the type name is written.
	/// </summary>
	public bool TryGetEnumVariableByType(string typeName, int templateArity, out SymbolInfo symbol)
	{
		UserCode info = ResolveClass(typeName, templateArity);
		symbol = info != null ? ClassSymbol(info) : null;
		return symbol != null;
	}

	/// <summary>
	/// The instance member variables of the class, in declaration order, with their array sizes.
	/// </summary>
	public IReadOnlyList<EnumVariable> GetEnumVariablesFromExpressionList(string fullName)
	{
		if (string.IsNullOrEmpty(fullName) || !Functions.TryGetValue(fullName, out List<VariableConversion> members))
			return null;
		List<EnumVariable> variables = new List<EnumVariable>();
		// The "this" and "base" entries the source-info pass registers for every type hold no value.
		// The list holds the members as they were declared. A member's array size is registered in
		// the DeclarationOrder slot (0 when it is no array of one fixed size); its ArrayDimensions
		// hold only the C# rank ("[]").
		foreach (VariableConversion member in members.Where(member => !member.IsClassMember && !member.IsSpecial && member.OriginalName != CSharpKeywords.This && member.OriginalName != CSharpKeywords.Base))
		{
			int sizeValue = member.DeclarationOrder;
			string size = sizeValue > 0 ? sizeValue.ToString() : "";
			variables.Add(new EnumVariable(member.OriginalName, sizeValue, size));
		}
		return variables;
	}

	/// <summary>
	/// The name is a registered class with a constructor that takes the whole brace list as one
	/// list argument (a C++ std::initializer_list parameter, converted to the vector type), so an
	/// object initialized from a brace list passes that list to the constructor. A class without
	/// one is filled member by member or through a constructor with several parameters.
	/// </summary>
	public bool IsClassForNamespace(string name) => GetListConstructorParameterType(name).Length > 0;

	/// <summary>
	/// The converted parameter type ("List&lt;int&gt;") of the class's constructor that takes the
	/// whole brace list as one list argument; "" when the class has none.
	/// </summary>
	public string GetListConstructorParameterType(string name)
	{
		UserCode info = ResolveClass(name);
		if (info == null || !Constructors.TryGetValue(info.FullName, out List<DeclarationQualifier> constructors))
			return "";
		string listType = CollectionTypes.CSharpName(StlContainerKind.STLVector);
		foreach (DeclarationQualifier constructor in constructors)
		{
			if (constructor.Objs == null || constructor.Objs.Count != 1)
				continue;
			ObjectDeclaration parameter = constructor.Objs[0];
			if (parameter.TypeName.EndsWith("initializer_list"))
				return listType + parameter.GenericArguments;
			if (parameter.TypeName == listType || parameter.TypeName.EndsWith("." + listType))
				return parameter.TypeName + parameter.GenericArguments;
		}
		return "";
	}
}
