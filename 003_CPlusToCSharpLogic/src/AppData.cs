/*
 * Keeps the converter's tables of global members, per-class members, template functions and
 * constructors, and rewrites converted code strings, passed by ref, against those tables. The Add
 * and Register methods file each entry under a fully qualified class name, where an empty class
 * name becomes "Globals", prefixed with the current namespace when there is one. The Update
 * methods later look up the same keys and let each stored entry rewrite the text, so the key rules
 * on both sides must stay in step. Most methods read CustomScope.Instance for the current class or
 * namespace, so results depend on the scope that is active when they are called. Scanning loops
 * stop early when AppCore.CancellationRequested is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

/// <summary>
/// Sealed singleton over AppDataCore; the tables Methods, Functions, TemplateFunctionsFromHeaders
/// and Constructors are inherited and shared by every caller through Instance.
/// </summary>
internal sealed class AppData : AppDataCore
{
	/// <summary>
	/// Private so that the static Instance property holds the only object of this type.
	/// </summary>
	private AppData() : base()
	{
	}

	public override void __initialize__()
	{
		base.__initialize__();
	}

	/// <summary>
	/// Hands the arity and the inherited Methods list to ConversionHelpers.AddMethod; nothing is
	/// stored here directly.
	/// </summary>
	public void AddMethod(int arity)
	{
		ConversionHelpers.AddMethod(arity, Methods);
	}

	/// <summary>
	/// Passes the scope's current type together with both the template function table and the
	/// member table, so that helper can read or fill either.
	/// </summary>
	public void AddTemplateMethod(ref string headerCode, string alternateFullyQualifiedClassName, bool includeTemplatePrefix)
	{
		TemplateConversionHelpers.AddTemplateMethod(ref headerCode, alternateFullyQualifiedClassName, CustomScope.Instance.GetCurrentType(), includeTemplatePrefix, TemplateFunctionsFromHeaders, Functions);
	}

	/// <summary>
	/// Picks a lookup key and an enclosing name, then lets every template function under that key
	/// rewrite headerCode. Example: with an empty alternate name and namespace "N", the lookup key
	/// is "N.Globals" and the enclosing name is "Globals". With alternate "X.Y" and
	/// includeTemplatePrefix false, the key is the scope's current class and the enclosing name is
	/// "X.Y".
	/// </summary>
	public void AddTemplateMethods(ref string headerCode, string alternateFullyQualifiedClassName, bool includeTemplatePrefix, bool includeCurrentNamespaceInAlternateClassString, IReadOnlyDictionary<string, List<int>> fullyQualifiedClassNameLocationsAndInheritersLocations, bool updateTemplateMethodsForRefs)
	{
		// With nothing registered, the key lookup below cannot succeed, so the method returns
		// before reading the scope.
		if (TemplateFunctionsFromHeaders.Count == 0)
			return;

		string lookupClassName, enclosingClassName;
		if (alternateFullyQualifiedClassName.Length == 0)
		{
			// Must match the "Globals" key that AddTemplateFunction builds for functions with no
			// class, or global template functions would never be found.
			if (CustomScope.Instance.CurrentNamespace.Length > 0)
				lookupClassName = CustomScope.Instance.CurrentNamespace + ".Globals";
			else
				lookupClassName = "Globals";
			enclosingClassName = "Globals";
		}
		else
		{
			if (includeTemplatePrefix)
				lookupClassName = alternateFullyQualifiedClassName;
			else
				lookupClassName = CustomScope.Instance.CurrentFullyQualifiedClassName;
			enclosingClassName = alternateFullyQualifiedClassName;
		}

		List<TemplateFunction> templateFunctionsFromHeader;
		if (TemplateFunctionsFromHeaders.TryGetValue(lookupClassName, out templateFunctionsFromHeader))
		{
			// No break: every function in the list runs in order, and each one sees the text as
			// already changed by the ones before it.
			foreach (TemplateFunction templateFunctionFromHeader in templateFunctionsFromHeader)
				templateFunctionFromHeader.AddTemplateMethods(ref headerCode, enclosingClassName, includeCurrentNamespaceInAlternateClassString, fullyQualifiedClassNameLocationsAndInheritersLocations, updateTemplateMethodsForRefs);
		}
	}

	/// <summary>
	/// Works on the type that encloses the current class rather than on the class itself. Example:
	/// current class "N.Outer.Inner" gives the key "N.Outer".
	/// </summary>
	public void AddTemplateMethodsForEnclosingType(ref string headerCode, string alternateFullyQualifiedClassName, bool includeCurrentNamespaceInAlternateClassString, IReadOnlyDictionary<string, List<int>> fullyQualifiedClassNameLocationsAndInheritersLocations, bool updateTemplateMethodsForRefs)
	{
		if (TemplateFunctionsFromHeaders.Count == 0)
			return;

		// Unlike AddTemplateMethods, an empty alternate name does not fall back to "Globals";
		// nothing is done.
		if (alternateFullyQualifiedClassName.Length == 0)
			return;

		string currentClassName = CustomScope.Instance.CurrentFullyQualifiedClassName;
		// Both the qualified class name and the class path must contain a dot; otherwise there is
		// no enclosing key to look up.
		if (currentClassName.IndexOf('.') > -1 && CustomScope.Instance.CurrentClassPath.IndexOf('.') > -1)
		{
			int lastDot = currentClassName.LastIndexOf('.');
			string enclosingTypeName = currentClassName.Substring(0, lastDot);
			List<TemplateFunction> templateFunctionsFromHeader;
			if (TemplateFunctionsFromHeaders.TryGetValue(enclosingTypeName, out templateFunctionsFromHeader))
			{
				foreach (TemplateFunction templateFunctionFromHeader in templateFunctionsFromHeader)
					templateFunctionFromHeader.AddTemplateMethodsForEnclosingType(ref headerCode, enclosingTypeName, alternateFullyQualifiedClassName, includeCurrentNamespaceInAlternateClassString, fullyQualifiedClassNameLocationsAndInheritersLocations, updateTemplateMethodsForRefs);
			}
		}
	}

	/// <summary>
	/// Rewrites constructor uses in three passes: a this( call against the current class's
	/// constructors, a base( call against each base class's constructors, then every new expression
	/// against all registered constructors. In each pass the first constructor entry whose Try
	/// method returns true ends the search for that spot.
	/// </summary>
	public void UpdateConstructorCalls(ref string code, IReadOnlyList<BaseClassWithModifiers> baseClasses, bool isHeader)
	{
		int newLocation;
		if (Constructors.Count > 0)
		{
			// Only the first this( from the start of the code is handled.
			int thisLocation = CodeSearch.FindText(code, "this(", 0, true);
			List<ConstructorEntry> currentClassConstructors;
			// The current class's constructors are found through the scope, so this must run while
			// that class is the active scope.
			if (thisLocation > -1 && Constructors.TryGetValue(CustomScope.Instance.CurrentFullyQualifiedClassName, out currentClassConstructors))
			{
				foreach (ConstructorEntry constructor in currentClassConstructors)
				{
					if (constructor.TryUpdateThisCall(ref code, thisLocation, isHeader))
						break;
				}
			}
		}

		// This pass runs even when Constructors is empty, since TryGetValue then simply finds
		// nothing; it needs a non-null base list and an open parenthesis in the code.
		if (code.IndexOf('(') > -1 && baseClasses != null)
		{
			int baseLocation = CodeSearch.FindText(code, "base(", 0, true);
			if (baseLocation > -1)
			{
				// Every base class is tried against the same base( location; within one base
				// class, the first constructor that succeeds ends that class's inner loop.
				foreach (BaseClassWithModifiers baseClass in baseClasses)
				{
					List<ConstructorEntry> baseClassConstructors;
					if (Constructors.TryGetValue(baseClass.FullyQualifiedClassName, out baseClassConstructors))
					{
						foreach (ConstructorEntry constructor in baseClassConstructors)
						{
							if (constructor.TryUpdateBaseCall(ref code, baseLocation, baseClass.FullyQualifiedClassName, isHeader))
								break;
						}
					}
				}
			}
		}

		newLocation = -1;
		// Starting at -1 and searching from newLocation + 1 visits each new keyword once, moving
		// forward even if an earlier rewrite changed the text length.
		while ((newLocation = CodeSearch.FindText(code, CSharpKeywords.New, newLocation + 1, true)) > -1)
		{
			if (AppCore.CancellationRequested)
				return;

			// The type name is read from just past the keyword, not from the keyword's start.
			int typeLocation = newLocation + CSharpKeywords.New.Length;
			string typeName = CodeReader.GetTypeNameAt(code, typeLocation);
			if (typeName.Length > 0)
			{
				// Computed lazily, at most once per new expression, and reused for every class key
				// that matches.
				string? constructorName = null;
				// Every class key is tested with NameMatching.IsMatch, so more than one key may be
				// examined for one new expression.
				foreach (string className in Constructors.Keys)
				{
					if (NameMatching.IsMatch(className, typeName))
					{
						bool? typeMatches = null;
						bool updated = false;
						foreach (ConstructorEntry constructor in Constructors[className])
						{
							// A private constructor is only considered when its class is the class
							// currently being converted.
							if (!constructor.IsPrivate || className == CustomScope.Instance.CurrentFullyQualifiedClassName)
							{
								if (constructorName == null)
									constructorName = ExpressionHelpers.GetTypeName(typeName);
								if (constructorName == constructor.Declaration.Name)
								{
									// TypeResolver is asked at most once per class key; if the
									// name does not resolve to that class, the break leaves its
									// constructor list and the next key is tried.
									if (!typeMatches.HasValue)
										typeMatches = TypeResolver.ResolvesTo(typeName, className);
									if (!typeMatches.Value)
										break;
									if (constructor.TryUpdateCreation(ref code, constructorName, typeLocation, isHeader))
									{
										updated = true;
										break;
									}
								}
							}
						}
						// A successful rewrite stops the search over class keys, so each new
						// expression is rewritten at most once.
						if (updated)
							break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Scans every dot in headerCode, reads the identifier after it and the qualifier before it,
	/// and, when the qualifier resolves to another registered class, lets that class's template
	/// functions rewrite the call. Example: in "a.f(x)" the dot is at 1, memberLocation is 2 and
	/// memberName is "f".
	/// </summary>
	public void UpdateQualifiedTemplateMethodCalls(ref string headerCode, string alternateFullyQualifiedClassName, bool includeCurrentNamespaceInAlternateClassString, IReadOnlyDictionary<string, List<int>> fullyQualifiedClassNameLocationsAndInheritersLocations, bool updateTemplateMethodsForRefs)
	{
		string enclosingClassName;
		if (alternateFullyQualifiedClassName.Length == 0)
			enclosingClassName = "Globals";
		else
			enclosingClassName = alternateFullyQualifiedClassName;

		int dotLocation = -1;
		while ((dotLocation = CodeSearch.FindChar(headerCode, '.', dotLocation + 1)) > -1)
		{
			if (AppCore.CancellationRequested)
				return;

			int memberLocation = dotLocation + 1;
			string memberName = CodeReader.GetIdentifierAt(headerCode, memberLocation);
			if (memberName.Length != 0)
			{
				string qualifier = ExpressionHelpers.GetQualifier(headerCode, dotLocation, ExpressionOptions.None);
				if (qualifier.Length != 0)
				{
					bool isTypeQualifier;
					ResolvedType? resolvedType = TypeLookup.Resolve(qualifier, out isTypeQualifier);
					List<TemplateFunction> templateFunctionsFromHeader;
					// Qualifiers that do not resolve, or that resolve to the current class, are
					// skipped.
					if (resolvedType != null && resolvedType.FullyQualifiedName != CustomScope.Instance.CurrentFullyQualifiedClassName && TemplateFunctionsFromHeaders.TryGetValue(resolvedType.FullyQualifiedName, out templateFunctionsFromHeader))
					{
						foreach (TemplateFunction templateFunctionFromHeader in templateFunctionsFromHeader)
						{
							// When the qualifier names a type rather than an object, only static
							// functions can match.
							if (!isTypeQualifier || templateFunctionFromHeader.Declaration.IsStatic)
							{
								if (templateFunctionFromHeader.Declaration.Name == memberName && templateFunctionFromHeader.TryUpdateQualifiedCall(ref headerCode, ref memberLocation, enclosingClassName, includeCurrentNamespaceInAlternateClassString, fullyQualifiedClassNameLocationsAndInheritersLocations, updateTemplateMethodsForRefs))
								{
									// TryUpdateQualifiedCall moves memberLocation by ref; the scan
									// resumes after that point so rewritten text is not rescanned.
									dotLocation = memberLocation;
									break;
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Adds a global member to the Methods list after converting its name and checking for
	/// conflicts. An existing entry that ContainsMethod reports under the same name is removed
	/// first, so the newest declaration replaces it.
	/// </summary>
	public MemberEntry AddGlobalMember(string name, string typeName, int location, bool isConst, bool isArray, ClassKind typeKind, bool isPointer, string initializer, string declaration, bool isExternal)
	{
		string convertedName = NameConversion.ConvertGlobalName(name, isExternal);
		NameConflict nameConflict;
		bool keepOriginalName;
		NameConflicts.CheckGlobalName(name, convertedName, out nameConflict, out keepOriginalName);
		// An empty converted name is what Options.GetGlobalName receives when the original name
		// must be kept.
		if (keepOriginalName)
			convertedName = "";

		string finalName = Options.Current.GetGlobalName(name, convertedName, nameConflict != NameConflict.None);
		// Conflicts are reported here; AddClassMember computes a conflict too but does not report
		// it.
		if (nameConflict != NameConflict.None)
			ReportNameConflict(name, nameConflict);

		MemberEntry globalMember = new MemberEntry(name, false, "", "", false, false, typeName, false, isConst, isArray, typeKind, location, declaration, initializer, -1, isPointer, isExternal, nameConflict, finalName);
		if (ContainsMethod(name))
			MethodListHelpers.RemoveMethod(name, Methods);

		Methods.Add(globalMember);
		return globalMember;
	}

	/// <summary>
	/// Files a class member under its fully qualified class name in Functions and returns the new
	/// entry. For an empty className it uses the "Globals" class, creating that class record with
	/// arity 0 when missing, and forces isGlobal to true.
	/// </summary>
	public MemberEntry AddClassMember(string name, bool isStatic, bool isMutable, string className, string typeName, bool isGlobal, bool isConst, bool isArray, ClassKind typeKind, bool isPointer, string initializer, int declarationIndex, string declaration, bool isExternal)
	{
		string convertedName = NameConversion.ConvertMemberName(name, isExternal, isStatic);
		NameConflict nameConflict;
		bool keepOriginalName;
		NameConflicts.CheckMemberName(name, convertedName, isStatic, className, out nameConflict, out keepOriginalName);
		if (keepOriginalName)
			convertedName = "";

		string enclosingClassName, fullyQualifiedClassName;
		if (className.Length == 0)
		{
			enclosingClassName = "Globals";
			if (CustomScope.Instance.CurrentNamespace.Length > 0)
				fullyQualifiedClassName = CustomScope.Instance.CurrentNamespace + "." + enclosingClassName;
			else
				fullyQualifiedClassName = enclosingClassName;

			if (!ContainsClass(fullyQualifiedClassName, 0))
				AddClass(enclosingClassName, fullyQualifiedClassName, 0, ClassKind.ClassicUserDefinedType, null);

			isGlobal = true;
		}
		else
		{
			enclosingClassName = className;
			// The key comes from the scope, not from className, so the scope must already be on
			// the member's class when this is called.
			fullyQualifiedClassName = CustomScope.Instance.CurrentFullyQualifiedClassName;
		}

		string finalName = Options.Current.GetMemberName(name, convertedName, isStatic, nameConflict != NameConflict.None);
		// Class members are stored with location 0; only declarationIndex carries their position.
		MemberEntry classMember = new MemberEntry(name, true, enclosingClassName, fullyQualifiedClassName, isStatic, isMutable, typeName, isGlobal, isConst, isArray, typeKind, 0, declaration, initializer, declarationIndex, isPointer, isExternal, nameConflict, finalName);

		List<MemberEntry> classMembers;
		// Appends to the class's list or starts a new one-element list.
		if (Functions.TryGetValue(fullyQualifiedClassName, out classMembers))
			classMembers.Add(classMember);
		else
			Functions.TryAdd(fullyQualifiedClassName, new List<MemberEntry> { classMember });

		return classMember;
	}

	/// <summary>
	/// Adds an enumerator both to the enum's class record, if one is registered, and to Functions
	/// under the enum's qualified name. An empty name is ignored. No conflict check is made: the
	/// converted name goes straight in as the final name, with the enum type as the member's type.
	/// </summary>
	public void AddEnumMember(string name, string enumName, string fullyQualifiedEnumName)
	{
		if (name.Length == 0)
			return;

		string convertedName;
		NameConversion.ConvertEnumMemberName(name, out convertedName);

		ConvertedClass? enumClass = GetClass(fullyQualifiedEnumName, 0);
		if (enumClass != null)
			enumClass.AddMember(name, false, CodeOrigin.UserCode, false);

		MemberEntry enumMember = new MemberEntry(name, true, enumName, fullyQualifiedEnumName, false, false, fullyQualifiedEnumName, true, false, false, ClassKind.EnumType, 0, "", "", -1, false, true, NameConflict.None, convertedName);
		// TryAdd creates the list only when the key is absent, so the indexer on the next line
		// always finds a list to append to.
		Functions.TryAdd(fullyQualifiedEnumName, new List<MemberEntry>());
		Functions[fullyQualifiedEnumName].Add(enumMember);
	}

	/// <summary>
	/// Registers a template function under its class key in TemplateFunctionsFromHeaders, using the
	/// same "Globals" rule as AddClassMember. Overload detection only applies to non-static
	/// functions that are not destructors; keepName skips both renaming and the conflict check,
	/// leaving the conflict at None.
	/// </summary>
	public void AddTemplateFunction(string name, string className, bool isStatic, bool isOperator, bool isGlobal, int location, int endLocation, IReadOnlyList<ParameterEntry> parameters, bool isConst, bool isInline, bool keepName, string returnType, string modifiers, string body, ClassKind classKind, bool isTemplate, bool isVirtual, string alternateName, bool isDestructor, bool isDeclarationOnly, bool checkBaseClasses)
	{
		bool isOverloaded = !isStatic && !isDestructor && NameConflicts.IsOverloadedName(name, parameters, checkBaseClasses);
		NameConflict nameConflict;
		string convertedName, enclosingClassName, fullyQualifiedClassName, finalName;
		TemplateFunction templateFunction;
		if (keepName)
		{
			convertedName = "";
			nameConflict = NameConflict.None;
		}
		else
		{
			convertedName = NameConversion.ConvertFunctionName(name, isStatic);
			bool keepOriginalName;
			NameConflicts.CheckFunctionName(name, convertedName, isStatic, isOverloaded, isDestructor, parameters, className, out nameConflict, out keepOriginalName);
			if (keepOriginalName)
				convertedName = "";
		}

		if (className.Length == 0)
		{
			enclosingClassName = "Globals";
			if (CustomScope.Instance.CurrentNamespace.Length > 0)
				fullyQualifiedClassName = CustomScope.Instance.CurrentNamespace + "." + enclosingClassName;
			else
				fullyQualifiedClassName = enclosingClassName;

			// The "Globals" class record is created on first use so later class lookups for global
			// functions succeed.
			if (!ContainsClass(fullyQualifiedClassName, 0))
				AddClass(enclosingClassName, fullyQualifiedClassName, 0, ClassKind.ClassicUserDefinedType, null);

			isGlobal = true;
		}
		else
		{
			enclosingClassName = className;
			fullyQualifiedClassName = CustomScope.Instance.CurrentFullyQualifiedClassName;
		}

		finalName = Options.Current.GetFunctionName(name, convertedName, isStatic, nameConflict != NameConflict.None);
		templateFunction = new TemplateFunction(name, enclosingClassName, fullyQualifiedClassName, isStatic, isOperator, isGlobal, location, endLocation, parameters, isConst, isInline, keepName, returnType, modifiers, body, classKind, isTemplate, isVirtual, nameConflict, finalName, isOverloaded, isDestructor, isDeclarationOnly);
		MemberRegistry.RegisterTemplateFunction(templateFunction, TemplateFunctionsFromHeaders, "");
		TemplateFunctionsFromHeaders.TryAdd(fullyQualifiedClassName, new List<TemplateFunction>());
		TemplateFunctionsFromHeaders[fullyQualifiedClassName].Add(templateFunction);

		// Static and operator functions never get a second entry. Otherwise a nonempty
		// alternateName adds an entry that differs only in its first argument, so both entries
		// carry the same final name.
		if (!isStatic && !isOperator && alternateName.Length > 0)
		{
			TemplateFunction alternateTemplateFunction = new TemplateFunction(alternateName, enclosingClassName, fullyQualifiedClassName, isStatic, isOperator, isGlobal, location, endLocation, parameters, isConst, isInline, keepName, returnType, modifiers, body, classKind, isTemplate, isVirtual, nameConflict, finalName, isOverloaded, isDestructor, isDeclarationOnly);
			TemplateFunctionsFromHeaders[fullyQualifiedClassName].Add(alternateTemplateFunction);
		}
	}

	/// <summary>
	/// Registers a constructor under the scope's current class; an empty name is ignored.
	/// </summary>
	public void AddConstructor(string name, bool isPrivate, bool isExplicit, int location, int indentLevel, IReadOnlyList<ParameterEntry> parameters)
	{
		if (name.Length == 0)
			return;

		string fullyQualifiedClassName = CustomScope.Instance.CurrentFullyQualifiedClassName;
		ConstructorEntry constructor = new ConstructorEntry(name, fullyQualifiedClassName, isPrivate, location, indentLevel, parameters);
		MemberRegistry.RegisterConstructor(constructor, Constructors);

		List<ConstructorEntry> classConstructors;
		// Appends to the existing list, or starts one when this is the class's first constructor.
		if (Constructors.TryGetValue(fullyQualifiedClassName, out classConstructors))
		{
			classConstructors.Add(constructor);
			return;
		}

		Constructors.TryAdd(fullyQualifiedClassName, new List<ConstructorEntry> { constructor });
	}

	/// <summary>
	/// Rewrites code for the members of a nested type of the current class. Example: current class
	/// "N.A" and nested name "B" give the key "N.A.B"; at top level the nested name alone is the
	/// key. No rewriting is done when no members exist or the rename mode is None.
	/// </summary>
	public void UpdateNestedTypeMembers(ref string code, string nestedTypeName)
	{
		if (Functions.Count == 0)
			return;

		if (NameConversion.Mode == RenameMode.None)
			return;

		string fullyQualifiedTypeName;
		string currentClassName = CustomScope.Instance.CurrentFullyQualifiedClassName;
		if (currentClassName.Length == 0)
			fullyQualifiedTypeName = nestedTypeName;
		else
			fullyQualifiedTypeName = currentClassName + "." + nestedTypeName;

		List<MemberEntry> nestedTypeMembers;
		if (Functions.TryGetValue(fullyQualifiedTypeName, out nestedTypeMembers))
		{
			foreach (MemberEntry member in nestedTypeMembers)
				member.UpdateMembers(ref code, "", false, false);
		}
	}

	/// <summary>
	/// Uses the same key rules as AddTemplateMethods, but over the member table; every member under
	/// the key rewrites code in list order.
	/// </summary>
	public void UpdateMembers(ref string code, string alternateFullyQualifiedClassName, bool includeTemplatePrefix, bool includeCurrentNamespaceInAlternateClassString, bool updateForRefs)
	{
		if (Functions.Count == 0)
			return;

		string lookupClassName, enclosingClassName;
		if (alternateFullyQualifiedClassName.Length == 0)
		{
			if (CustomScope.Instance.CurrentNamespace.Length > 0)
				lookupClassName = CustomScope.Instance.CurrentNamespace + ".Globals";
			else
				lookupClassName = "Globals";
			enclosingClassName = "Globals";
		}
		else
		{
			if (includeTemplatePrefix)
				lookupClassName = alternateFullyQualifiedClassName;
			else
				lookupClassName = CustomScope.Instance.CurrentFullyQualifiedClassName;
			enclosingClassName = alternateFullyQualifiedClassName;
		}

		List<MemberEntry> classMembers;
		if (Functions.TryGetValue(lookupClassName, out classMembers))
		{
			foreach (MemberEntry member in classMembers)
				member.UpdateMembers(ref code, enclosingClassName, includeCurrentNamespaceInAlternateClassString, updateForRefs);
		}
	}

	/// <summary>
	/// Member-table counterpart of AddTemplateMethodsForEnclosingType: it does nothing for an empty
	/// alternate name or when the class name or class path has no dot.
	/// </summary>
	public void UpdateMembersForEnclosingType(ref string code, string alternateFullyQualifiedClassName, bool includeCurrentNamespaceInAlternateClassString, bool updateForRefs)
	{
		if (Functions.Count == 0)
			return;

		if (alternateFullyQualifiedClassName.Length == 0)
			return;

		string currentClassName = CustomScope.Instance.CurrentFullyQualifiedClassName;
		if (currentClassName.IndexOf('.') > -1 && CustomScope.Instance.CurrentClassPath.IndexOf('.') > -1)
		{
			int lastDot = currentClassName.LastIndexOf('.');
			string enclosingTypeName = currentClassName.Substring(0, lastDot);
			List<MemberEntry> enclosingTypeMembers;
			if (Functions.TryGetValue(enclosingTypeName, out enclosingTypeMembers))
			{
				foreach (MemberEntry member in enclosingTypeMembers)
					member.UpdateMembersForEnclosingType(ref code, enclosingTypeName, alternateFullyQualifiedClassName, includeCurrentNamespaceInAlternateClassString, updateForRefs);
			}
		}
	}

	/// <summary>
	/// Every global member in Methods gets a chance to rewrite code, in insertion order; an empty
	/// list leaves code unchanged.
	/// </summary>
	public void UpdateGlobalMembers(ref string code, string alternateFullyQualifiedClassName, bool includeCurrentNamespaceInAlternateClassString, bool updateForRefs)
	{
		foreach (MemberEntry globalMember in Methods)
			globalMember.UpdateGlobalMembers(ref code, alternateFullyQualifiedClassName, includeCurrentNamespaceInAlternateClassString, updateForRefs);
	}

	/// <summary>
	/// Member-table counterpart of UpdateQualifiedTemplateMethodCalls: after each dot it resolves
	/// the qualifier, skips the current class and, for a type qualifier, non-static members.
	/// </summary>
	public void UpdateQualifiedMemberReferences(ref string code, string alternateFullyQualifiedClassName, bool includeCurrentNamespaceInAlternateClassString, bool updateForRefs)
	{
		string enclosingClassName;
		if (alternateFullyQualifiedClassName.Length == 0)
			enclosingClassName = "Globals";
		else
			enclosingClassName = alternateFullyQualifiedClassName;

		int dotLocation = -1;
		while ((dotLocation = CodeSearch.FindChar(code, '.', dotLocation + 1)) > -1)
		{
			if (AppCore.CancellationRequested)
				return;

			int memberLocation = dotLocation + 1;
			string memberName = CodeReader.GetIdentifierAt(code, memberLocation);
			if (memberName.Length != 0)
			{
				string qualifier = ExpressionHelpers.GetQualifier(code, dotLocation, ExpressionOptions.None);
				if (qualifier.Length != 0)
				{
					bool isTypeQualifier;
					ResolvedType? resolvedType = TypeLookup.Resolve(qualifier, out isTypeQualifier);
					List<MemberEntry> classMembers;
					if (resolvedType != null && resolvedType.FullyQualifiedName != CustomScope.Instance.CurrentFullyQualifiedClassName && Functions.TryGetValue(resolvedType.FullyQualifiedName, out classMembers))
					{
						foreach (MemberEntry member in classMembers)
						{
							if (!isTypeQualifier || member.IsStatic)
							{
								if (member.Name == memberName && member.TryUpdateQualifiedReference(ref code, ref memberLocation, enclosingClassName, includeCurrentNamespaceInAlternateClassString, updateForRefs))
								{
									// Resuming from the position returned through memberLocation
									// keeps the scan from revisiting rewritten text.
									dotLocation = memberLocation;
									break;
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Turns four conflict kinds into warnings; any other value, including None, adds nothing.
	/// </summary>
	public void ReportNameConflict(string name, NameConflict nameConflict)
	{
		switch (nameConflict)
		{
			default:
				return;
			case NameConflict.MemberSameNameAsEnclosingType:
				Warnings.Add(WarningId.MembersCannotBeNamedSameAsEnclosingType);
				return;
			case NameConflict.MemberNamedSameAsNestedType:
				Warnings.Add(WarningId.MemberNamedSameAsNestedType);
				return;
			case NameConflict.FieldSameNameAsClassMethod:
				Warnings.Add(WarningId.FieldNameConflictsWithMethodName);
				return;
			case NameConflict.MethodSameNameAsChangedMethodName:
				Warnings.Add(WarningId.MethodNameConflictsWithOtherMethodName);
				return;
		}
	}

	public void SplitFullyQualifiedClassName(string fullyQualifiedClassName, out string enclosingTypeFullyQualifiedName, out string enclosingNamespace, out string remainingHeaderNamespace)
	{
		SplitClassName(fullyQualifiedClassName, out enclosingTypeFullyQualifiedName, out enclosingNamespace, out remainingHeaderNamespace);
	}

	/// <summary>
	/// Both queries use the scope's current class, so they answer for whatever class is being
	/// converted at call time.
	/// </summary>
	public IReadOnlyList<string> GetCurrentBaseClassNames()
	{
		return GetBaseClassNames(CustomScope.Instance.CurrentFullyQualifiedClassName);
	}

	public IReadOnlyList<string> GetCurrentInheritingClassNames()
	{
		return GetInheritingClassNames(CustomScope.Instance.CurrentFullyQualifiedClassName);
	}

	/// <summary>
	/// Created once when the type is first used; Current returns the same object.
	/// </summary>
	public static AppData Instance { get; } = new AppData();

	public static AppData Current => Instance;

	/// <summary>
	/// Registers a type found by a source-info pass or a header; baseTypes may be null.
	/// </summary>
	public void AddClass(string name, string fullyQualifiedClassName, int templateArity, ClassKind kind, List<BaseClassWithModifiers> baseTypes) => AddClassConversionCase(name, fullyQualifiedClassName, templateArity, kind, baseTypes);
	/// <summary>
	/// Without an arity this goes to a different AddClassConversionCase overload than AddClass
	/// does.
	/// </summary>
	public void AddType(string name, string fullyQualifiedClassName, ClassKind kind, List<BaseClassWithModifiers> baseTypes) => AddClassConversionCase(name, fullyQualifiedClassName, kind, baseTypes);
	/// <summary>
	/// The template parameters come from the current scope, as in the 4-argument form.
	/// </summary>
	public void AddType(string name, string fullyQualifiedClassName, IReadOnlyList<string> templateParameters, ClassKind kind, List<BaseClassWithModifiers> baseTypes) => AddClassConversionCase(name, fullyQualifiedClassName, kind, baseTypes);
	/// <summary>
	/// Registers a type with no base classes.
	/// </summary>
	public void RegisterType(string name, string fullyQualifiedClassName, ClassKind kind) => AddClassConversionCase(name, fullyQualifiedClassName, kind, null);

	/// <summary>
	/// AddMember and AddMemberVariable are the same call as AddClassMember, with arguments passed
	/// unchanged.
	/// </summary>
	public MemberEntry AddMember(string name, bool isStatic, bool isMutable, string className, string typeName, bool isGlobal, bool isConst, bool isArray, ClassKind typeKind, bool isPointer, string initializer, int declarationIndex, string declaration, bool isExternal) => AddClassMember(name, isStatic, isMutable, className, typeName, isGlobal, isConst, isArray, typeKind, isPointer, initializer, declarationIndex, declaration, isExternal);
	public MemberEntry AddMemberVariable(string name, bool isStatic, bool isMutable, string className, string typeName, bool isGlobal, bool isConst, bool isArray, ClassKind typeKind, bool isPointer, string initializer, int declarationIndex, string declaration, bool isExternal) => AddClassMember(name, isStatic, isMutable, className, typeName, isGlobal, isConst, isArray, typeKind, isPointer, initializer, declarationIndex, declaration, isExternal);
	/// <summary>
	/// Local variables and parameters both go through AddGlobalMember, so they land in Methods and
	/// replace any entry of the same name.
	/// </summary>
	public MemberEntry AddLocalVariable(string name, string typeName, int location, bool isConst, bool isArray, ClassKind typeKind, bool isPointer, string initializer, string declaration, bool isExternal) => AddGlobalMember(name, typeName, location, isConst, isArray, typeKind, isPointer, initializer, declaration, isExternal);
	public MemberEntry RegisterParameter(string name, string typeName, int location, bool isConst, bool isArray, ClassKind typeKind, bool isPointer, string initializer, string declaration, bool isExternal) => AddGlobalMember(name, typeName, location, isConst, isArray, typeKind, isPointer, initializer, declaration, isExternal);
	public void RegisterMethod(string name, string className, bool isStatic, bool isOperator, bool isGlobal, int location, int endLocation, IReadOnlyList<ParameterEntry> parameters, bool isConst, bool isInline, bool keepName, string returnType, string modifiers, string body, ClassKind classKind, bool isTemplate, bool isVirtual, string alternateName, bool isDestructor, bool isDeclarationOnly, bool checkBaseClasses) => AddTemplateFunction(name, className, isStatic, isOperator, isGlobal, location, endLocation, parameters, isConst, isInline, keepName, returnType, modifiers, body, classKind, isTemplate, isVirtual, alternateName, isDestructor, isDeclarationOnly, checkBaseClasses);
	public void RegisterConstructor(string name, bool isPrivate, bool isExplicit, int location, int indentLevel, IReadOnlyList<ParameterEntry> parameters) => AddConstructor(name, isPrivate, isExplicit, location, indentLevel, parameters);

	/// <summary>
	/// These three methods all call GetConditionalAccessConstCase, so for the same identifier they
	/// return the same value.
	/// </summary>
	public ClassKind GetDataType(string identifier) => GetConditionalAccessConstCase(identifier);
	public ClassKind GetNameStyle(string identifier) => GetConditionalAccessConstCase(identifier);
	public ClassKind GetTypeKind(string identifier) => GetConditionalAccessConstCase(identifier);
	public bool IsEnumValue(string identifier) => IsEnumIdentifier(identifier);

}
