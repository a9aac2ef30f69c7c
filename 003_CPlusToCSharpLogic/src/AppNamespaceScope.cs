/*
 * Keeps per-run type knowledge for the converter and answers lookups from it. It stores enum types
 * seen outside classes, cached type categories per identifier, cached folded-member lists and
 * counters that make generated names unique. Member lookups read _staticMembers and _foldedMembers
 * by an exact key first, then by the first key that NamesMatch relates. InheritMembers copies a
 * base class's entries into the current file's lists. Results depend on CustomScope.Current, and
 * the caches hold their answers until ResetTypeState clears them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;

internal abstract partial class AppNamespaceScope : AppNamespaceScopeImport
{
	private int _nameCounter;
	private int _typeNameCounter;

	/// <summary>
	/// Clears the enum map and both name counters before the base reset. The type caches are left
	/// to ResetTypeState.
	/// </summary>
	public override void ResetThis()
	{
		_enumTypesDefinedOutsideClasses.Clear();
		_nameCounter = 0;
		_typeNameCounter = 0;
		base.ResetThis();
	}
	
	/// <summary>
	/// Cached categories and folded-member lists are not refreshed on their own, so this must run
	/// before type information that changed is queried again.
	/// </summary>
	public override void ResetTypeState()
	{
		_checkedEnumTypesByIdentifier.Clear();
		_cachedFoldedMembers.Clear();
		base.ResetTypeState();
	}
	
	/// <summary>
	/// One counter serves every identifier. The first call after a reset leaves "tmp" as is, the
	/// second gives "tmp2" and the third "tmp3", whatever identifiers were passed before.
	/// </summary>
	public void AppendNameCounter(ref string cvIdentifier)
	{
		++_nameCounter;
		if (_nameCounter > 1)
			cvIdentifier += _nameCounter;
	}
	
	/// <summary>
	/// Uses a separate counter with the same numbering as AppendNameCounter, so type names and
	/// other names do not consume each other's suffixes.
	/// </summary>
	public void AppendTypeNameCounter(ref string cvIdentifier)
	{
		++_typeNameCounter;
		if (_typeNameCounter > 1)
			cvIdentifier += _typeNameCounter;
	}

	/// <summary>
	/// The key is the last identifier of the definition after trailing ';' and spaces are trimmed,
	/// and the value collects the current type names it appeared in. Nothing is recorded outside a
	/// type or when no identifier is found.
	/// </summary>
	public void AddEnumTypeDefinedOutsideClass(string cvEnumDefinition)
	{
		string enclosingScopeFullName = CustomScope.Current.GetCurrentTypeName();
		if (enclosingScopeFullName.Length > 0)
		{
			string definition = Identifiers.IdentifierBefore(cvEnumDefinition.TrimEnd(new char[] { ';', ' ' }), -1);
			if (definition.Length > 0)
			{
				if (!_enumTypesDefinedOutsideClasses.ContainsKey(definition))
					_enumTypesDefinedOutsideClasses.TryAdd(definition, new HashSet<string>());
				if (!_enumTypesDefinedOutsideClasses[definition].Contains(enclosingScopeFullName))
					_enumTypesDefinedOutsideClasses[definition].Add(enclosingScopeFullName);
			}
		}
	}

	/// <summary>
	/// Adds cvEnumDefinition only to the set of the first enum whose scopes include
	/// cvEnumCheckingScopeFullName, then returns. Other enums that list the same scope are not
	/// updated.
	/// </summary>
	public void AddEnumDefinitionScope(string cvEnumDefinition, string cvEnumCheckingScopeFullName)
	{
		foreach (string definition in _enumTypesDefinedOutsideClasses.Keys)
		{
			foreach (string scopeFullName in _enumTypesDefinedOutsideClasses[definition])
			{
				if (scopeFullName == cvEnumCheckingScopeFullName)
				{
					if (!_enumTypesDefinedOutsideClasses[definition].Contains(cvEnumDefinition))
						_enumTypesDefinedOutsideClasses[definition].Add(cvEnumDefinition);
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the stored set for the current class path, not a copy, so changes to it alter the
	/// map. Returns null when nothing is recorded for that path.
	/// </summary>
	public HashSet<string> NamespaceFullNamesContainingEnum
	{
		get
		{
			if (_enumTypesDefinedOutsideClasses.ContainsKey(CustomScope.Current.CurrentClassPath))
				return _enumTypesDefinedOutsideClasses[CustomScope.Current.CurrentClassPath];
			return null;
		}
	}

	/// <summary>
	/// True only when the identifier equals one of the scope names recorded for the current class
	/// path.
	/// </summary>
	protected override bool IsNamespaceContainingEnum(string cvIdentifier)
	{
		HashSet<string> enumDefinitionScopeFullNames = NamespaceFullNamesContainingEnum;
		if (enumDefinitionScopeFullNames != null)
			foreach (string namespaceFullName in enumDefinitionScopeFullNames)
				if (namespaceFullName == cvIdentifier)
					return true;
		return false;
	}
	
	public bool IsEnumIdentifier(string cvIdentifier)
	{
		// Identifiers accepted by StartsWithCode with "DefineConstants." count as enum identifiers without
		// any further lookup.
		if (TextEdit.StartsWithCode(cvIdentifier, "DefineConstants."))
			return true;

		// A hit that is fully qualified or a wrong-case primitive is rejected. Otherwise only a
		// found member flagged IsSpecial counts as an enum identifier.
		bool isFullyQualified, wrongCaseForPrimitive;
		Member typeCheckCase_Identifier = LookupVariable(cvIdentifier, out isFullyQualified, out wrongCaseForPrimitive);
		if (isFullyQualified || wrongCaseForPrimitive)
			return false;
		
		return (typeCheckCase_Identifier != null && typeCheckCase_Identifier.IsSpecial);
	}
	
	/// <summary>
	/// Every definition must pass both checks, and an empty list yields true.
	/// </summary>
	public bool AreDefinitionsConvertible(List<ClassDefinition> definitions)
	{
		foreach (ClassDefinition definition in definitions)
		{
			ClassConversionCase conversionCase = GetClassByFullName(definition.QualifiedName, definition.TemplateArity);
			// A missing conversion case does not block; only an existing case whose IsInterfaceCandidate is
			// false does.
			if (conversionCase != null && !conversionCase.IsInterfaceCandidate)
				return false;
			if (!LineClassifier.IsInterfaceType(definition.QualifiedName, definition.TemplateArity))
				return false;
		}
		return true;
	}

	/// <summary>
	/// Passes -1 so that the lookup below goes by full name alone.
	/// </summary>
	public void AddClassConversionCase(string identifier, string cvClassReferenceFullName, TypeCategory cvConditionalAccessCase, List<ClassDefinition> definitions)
	{
		AddClassConversionCase(identifier, cvClassReferenceFullName, -1, cvConditionalAccessCase, definitions);
	}
	
	public void AddClassConversionCase(string identifier, string cvClassReferenceFullName, int cvLocation, TypeCategory cvConditionalAccessCase, List<ClassDefinition> definitions)
	{
		ClassConversionCase classConversionCase;
		// cvLocation goes into the same lookup argument that other callers fill with a template
		// arity.
		if (cvLocation > -1)
			classConversionCase = GetClassByFullName(cvClassReferenceFullName, cvLocation);
		else
			classConversionCase = GetClassByFullName(cvClassReferenceFullName);

		// An existing case gets base types only when it has none yet, otherwise the passed
		// definitions are ignored. A new case is built as EnumType for the enum category and as
		// ClassType for every other category.
		if (classConversionCase != null)
		{
			if (classConversionCase.BaseTypes == null)
				classConversionCase.SetBaseTypes(definitions);
		}
		else
		{
			LanguageConstruct languageConstruct;
			if (cvConditionalAccessCase == TypeCategory.EnumType)
				languageConstruct = LanguageConstruct.EnumType;
			else
				languageConstruct = LanguageConstruct.ClassType;

			AddClassConversionCase(identifier, new ClassConversionCase(identifier, cvClassReferenceFullName, languageConstruct, cvConditionalAccessCase, definitions, CustomScope.Current.CurrentTemplateParameters));
		}
	}

	/// <summary>
	/// Depth-first walk over the named class's base types. It looks for a base case that has
	/// methodName both with an empty argument and with ConversionState.CurrentStatement. A base
	/// type with no class case ends the walk with false, even if a later base would match.
	/// </summary>
	public bool BaseClassReferencesEnum(string methodName, string cvBaseClassReferenceFullName, int templateArity, out bool cvBaseClassHasIncompleteDetection, out bool cvReferencedEnumIsInMemory)
	{
		cvBaseClassHasIncompleteDetection = cvReferencedEnumIsInMemory = false;
		ClassConversionCase baseClassDefinitionCase = GetClassByFullName(cvBaseClassReferenceFullName, templateArity);
		if (baseClassDefinitionCase != null)
		{
			IReadOnlyList<ClassDefinition> baseClassDefinitions = baseClassDefinitionCase.BaseTypes;
			if (baseClassDefinitions != null)
			{
				foreach (ClassDefinition classDefinition in baseClassDefinitions)
				{
					// Entries naming the class itself, by Name or FullName, are skipped so the
					// walk does not test its own case.
					if (classDefinition.Name == baseClassDefinitionCase.Name || classDefinition.FullName == baseClassDefinitionCase.FullName)
						continue;
					ClassConversionCase caseOfClassClassicReferencesEnum = GetClassByFullName(classDefinition.QualifiedName, classDefinition.TemplateArity);
					if (caseOfClassClassicReferencesEnum != null)
					{
						bool baseOfBaseClassHasIncompleteDetection;
						// Because of the short-circuit, the second HasMethod runs only after the
						// first succeeds. cvBaseClassHasIncompleteDetection comes from the first
						// call and is overwritten by each later check and by the recursion.
						if (caseOfClassClassicReferencesEnum.HasMethod(methodName, "", out cvBaseClassHasIncompleteDetection, out baseOfBaseClassHasIncompleteDetection) && caseOfClassClassicReferencesEnum.HasMethod(methodName, ConversionState.CurrentStatement, out _, out _))
						{
							if (baseOfBaseClassHasIncompleteDetection)
								return false;
							// On a match, the out flag reports IsInterface of the matching base
							// case.
							cvReferencedEnumIsInMemory = caseOfClassClassicReferencesEnum.IsInterface;
							return true;
						}
					}
					else
						return false;
					
					// When AppCore.CancelRequested is set, the walk stops before recursing and returns false.
					if (AppCore.CancelRequested)
						return false;
					if (BaseClassReferencesEnum(methodName, classDefinition.QualifiedName, classDefinition.TemplateArity, out cvBaseClassHasIncompleteDetection, out cvReferencedEnumIsInMemory))
						return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Only definitions from cvBaseClassDefinitionFile are considered. The relation is tested both
	/// ways with NamesMatch before following the forward declaration's own case.
	/// </summary>
	public bool ForwardDeclarationInheritsFrom(ClassConversionCase cvForwardDeclarationCase, string cvClassReferenceFullName, int templateArity)
	{
		if (cvForwardDeclarationCase == null)
			return false;
		if (cvForwardDeclarationCase.BaseTypes != null)
		{
			foreach (ClassDefinition classDefinition in cvForwardDeclarationCase.BaseTypes)
			{
				if (AppCore.CancelRequested)
					return false;

				// Only base entries with the same template arity are compared or followed.
				if (classDefinition.TemplateArity == templateArity)
				{
					if (TypeInference.NamesMatch(cvClassReferenceFullName, classDefinition.QualifiedName) || TypeInference.NamesMatch(classDefinition.QualifiedName, cvClassReferenceFullName))
						return true;

					if (AppCore.CancelRequested)
						return false;

					// Follows the first same-arity base that has its own case and returns that
					// answer, so later bases of this case are not examined. The inequality check
					// stops a case that lists itself from recursing into itself.
					ClassConversionCase forwardDeclarationInheritedFromBaseClass = GetClassByFullName(classDefinition.QualifiedName, classDefinition.TemplateArity);
					if (forwardDeclarationInheritedFromBaseClass != null && forwardDeclarationInheritedFromBaseClass != cvForwardDeclarationCase)
						return ForwardDeclarationInheritsFrom(forwardDeclarationInheritedFromBaseClass, cvClassReferenceFullName, templateArity);
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Classification is cached per identifier, and the first rule that matches wins. Each rule
	/// below runs only if the earlier ones did not match. Unmatched identifiers are cached as
	/// ClassicUserDefinedType too. ResetTypeState clears the cache.
	/// </summary>
	public TypeCategory GetConditionalAccessConstCase(string identifier)
	{
		if (_checkedEnumTypesByIdentifier.ContainsKey(identifier))
			return _checkedEnumTypesByIdentifier[identifier];
		// Primitive type names are classified before any class lookup, so a primitive never
		// reaches ResolveClass.
		if (TypeInference.ParseTypeName(identifier) != PrimitiveType.None)
		{
			_checkedEnumTypesByIdentifier.TryAdd(identifier, TypeCategory.FundamentalType);
			return TypeCategory.FundamentalType;
		}
		if (CollectionTypes.IsContainer(identifier) || CollectionTypes.IsOtherStlType(identifier))
		{
			_checkedEnumTypesByIdentifier.TryAdd(identifier, TypeCategory.ClassicUserDefinedType);
			return TypeCategory.ClassicUserDefinedType;
		}
		// The "java.util." rule applies only while Target.TargetLanguageIsJava is set.
		if (Target.TargetLanguageIsJava && TextEdit.StartsWithCode(identifier, "java.util."))
		{
			_checkedEnumTypesByIdentifier.TryAdd(identifier, TypeCategory.ClassicUserDefinedType);
			return TypeCategory.ClassicUserDefinedType;
		}
		// A resolved class's own category is cached as it stands.
		ClassConversionCase classCase = ResolveClass(identifier);
		if (classCase != null)
		{
			_checkedEnumTypesByIdentifier.TryAdd(identifier, classCase.Category);
			return classCase.Category;
		}
		// Template parameter status depends on the current scope, yet the cached answer is reused
		// in later scopes until ResetTypeState.
		if (CustomScope.Current.IsTypeTemplateParameter(identifier) || CustomScope.Current.IsMethodTemplateParameter(identifier))
		{
			_checkedEnumTypesByIdentifier.TryAdd(identifier, TypeCategory.TemplateTypeParameter);
			return TypeCategory.TemplateTypeParameter;
		}
		_checkedEnumTypesByIdentifier.TryAdd(identifier, TypeCategory.ClassicUserDefinedType);
		return TypeCategory.ClassicUserDefinedType;
	}

	public bool IsNamespaceAliasIdentifier(string cvIdentifier)
	{
		// Only identifiers accepted by IsIdentifier are looked up. The lookup uses the current file name
		// as key.
		if (Identifiers.IsIdentifier(cvIdentifier))
		{
			String fileName = CustomScope.Current.CurrentFullyQualifiedClassName;
			if (_namespaceBelievedAliasesByNamespace.ContainsKey(fileName))
			{
				List<NamespaceAlias> aliases = _namespaceBelievedAliasesByNamespace[fileName];
				// Returns at the first matching alias. An identifier with no list under the key
				// gives false.
				for (int i = 0; i < aliases.Count; ++i)
				{
					// Matches only aliases with exactly one entry in Objs, whose flag IsStatic is
					// set, and whose name equals the identifier.
					if (aliases[i].Objs != null && aliases[i].Objs.Count == 1 && aliases[i].Objs[0].IsStatic && aliases[i].Declaration.Name == cvIdentifier)
						return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Sets the out member only when it is found unqualified and its Replacement is fundamental. It
	/// stays null otherwise.
	/// </summary>
	public bool TryGetFundamentalConversionMember(string identifier, out Member cvTypeCheckCase)
	{
        cvTypeCheckCase = null;

        Member typeCheckCase_Identifier = LookupVariable(identifier, out var isFullyQualified, out _);
		if (isFullyQualified)
			return false;
		
        if (typeCheckCase_Identifier != null && typeCheckCase_Identifier.Replacement.IsFundamentalType)
        {
            cvTypeCheckCase = typeCheckCase_Identifier;
            return true;
        }
        return false;
    }

    public bool IsDefinedType(string identifier)
	{
		// Fully qualified and unqualified matches are judged by different flags of Replacement.
		Member typeCheckCase_Identifier = LookupVariable(identifier, out bool isFullyQualified, out bool wrongCaseForPrimitive);
		
		if (typeCheckCase_Identifier == null)
			return false;
		if (isFullyQualified)
			return typeCheckCase_Identifier.Replacement.IsClassOrEnumType;
		return typeCheckCase_Identifier.Replacement.IsNonFundamentalType;
	}
	
	/// <summary>
	/// Cache key is definition name, '-', class name, so "Get" in "ns.C" gives "Get-ns.C". The
	/// cache is neither read nor written while source info is being collected, so collection always
	/// sees current lists.
	/// </summary>
	private List<FoldedMember> GetFoldedMembers(string cvClassDefinitionName, string cvClassName)
	{
		string key = cvClassDefinitionName + "-" + cvClassName;
		List<FoldedMember> foldedMembers;
		if (!CustomScope.Current.IsCollectingSourceInfo && _cachedFoldedMembers.TryGetValue(key, out foldedMembers))
			return foldedMembers;
		
		// With no folded members at all the result is null, not an empty list, and a null is
		// cached. A name that IsIdentifier rejects yields an empty list instead.
		if (_foldedMembers.Count > 0)
		{
			List<FoldedMember> members = new List<FoldedMember>();
			if (Identifiers.IsIdentifier(cvClassDefinitionName))
			{
				List<FoldedMember> namespaceFoldedMembers;
				// Tries an exact key first, then the first key related to cvClassName through
				// NamesMatch.
				if (!_foldedMembers.TryGetValue(cvClassName, out namespaceFoldedMembers))
					foreach (string name in _foldedMembers.Keys)
						if (TypeInference.NamesMatch(cvClassName, name))
						{
							namespaceFoldedMembers = _foldedMembers[name];
							break;
						}
				if (namespaceFoldedMembers != null)
				{
					// Keeps every overload whose declaration name matches, in list order.
					for (int i = 0; i < namespaceFoldedMembers.Count; ++i)
						if (namespaceFoldedMembers[i].Declaration.Name == cvClassDefinitionName)
							members.Add(namespaceFoldedMembers[i]);
				}
			}

			if (!CustomScope.Current.IsCollectingSourceInfo)
				_cachedFoldedMembers.TryAdd(key, members);
			return members;
		}
		if (!CustomScope.Current.IsCollectingSourceInfo)
			_cachedFoldedMembers.TryAdd(key, null);
		return null;
	}

	public bool HasNonStaticFoldedMember(string cvClassDefinitionName, string cvClassName)
	{
		List<FoldedMember> foldedMembers = GetFoldedMembers(cvClassDefinitionName, cvClassName);
		if (foldedMembers != null)
			foreach (FoldedMember folded in foldedMembers)
				if (!folded.Declaration.IsStatic)
					return true;
		return false;
	}
	
	/// <summary>
	/// Also requires the argument count to fall inside the declaration's range. With minimum 1 and
	/// maximum 3, counts 1 to 3 match and 0 or 4 do not.
	/// </summary>
	public bool HasNonStaticFoldedMember(string cvClassDefinitionName, int argumentCount, string cvClassName)
	{
		List<FoldedMember> foldedMembers = GetFoldedMembers(cvClassDefinitionName, cvClassName);
		if (foldedMembers != null)
			foreach (FoldedMember foldedMember in foldedMembers)
				if (!foldedMember.Declaration.IsStatic && argumentCount >= foldedMember.Declaration.MinArgumentCount && argumentCount <= foldedMember.Declaration.MaxArgumentCount)
					return true;
		return false;
	}
	
	public bool IsInstanceMember(string cvClassDefinitionName, string cvClassName)
	{
		if (_staticMembers.Count > 0 && Identifiers.IsIdentifier(cvClassDefinitionName))
		{
			List<Member> namespaceStaticMembers;
			// Finds the class's member list by exact key, then by the first key that NamesMatch
			// relates.
			if (!_staticMembers.TryGetValue(cvClassName, out namespaceStaticMembers))
				foreach (string scopeFullName in _staticMembers.Keys)
					if (TypeInference.NamesMatch(cvClassName, scopeFullName))
					{
						namespaceStaticMembers = _staticMembers[scopeFullName];
						break;
					}
		
			// The first member with the given name decides the result. It counts as an instance
			// member only when it is neither static nor special, and later members with the same
			// name are ignored.
			if (namespaceStaticMembers != null)
				foreach (Member staticMember in namespaceStaticMembers)
					if (staticMember.Name == cvClassDefinitionName)
						return !staticMember.IsStatic && !staticMember.IsSpecial;
		}
		return false;
	}
	
	/// <summary>
	/// Parenthesizes constructor-style calls of shadowed user-defined types that are followed by
	/// member access, and adds "new" before them. For "x = Foo(1).bar" the call is wrapped to give
	/// "x = (Foo(1)).bar". Because the call then starts after the line's leading whitespace, "new"
	/// is inserted, giving "x = (new Foo(1)).bar".
	/// </summary>
	public void WrapConstructorCallsForMemberAccess(ref string convertedCode, bool cvQualifiedAccessPresent)
	{
		if (convertedCode.IndexOf('(') == -1 && convertedCode.IndexOf('<') == -1)
			return;

		foreach (string typeName in _shadowedMembersOfType.Keys)
		{
			if (typeName.Length == 0) continue;
			foreach (ClassConversionCase traverser in _shadowedMembersOfType[typeName])
			{
				if (traverser.Category == TypeCategory.ClassicUserDefinedType)
				{
					int searchStartPosition = -1;
					while ((searchStartPosition = LineText.IndexOfCode(convertedCode, typeName, searchStartPosition + 1, true)) > -1)
					{
						if (AppCore.CancelRequested) return;

						int expressionStartPosition;
						// For a qualified name, the start moves back to the qualifying expression
						// with any leading "new " dropped, so the wrapping covers the whole
						// qualified name.
						if (Identifiers.IsScopeQualified(convertedCode, searchStartPosition, out int expressionSourceLocation))
						{
							string expression = Expressions.ExpressionBefore(convertedCode, expressionSourceLocation, ExpressionOptions.None);
							if (TextEdit.StartsWithCode(expression, Keywords.New + " "))
								expression = expression.Substring((Keywords.New + " ").Length);
							expressionStartPosition = TextEdit.LastIndexOfWord(convertedCode, expression, expressionSourceLocation);
						}
						else
							expressionStartPosition = searchStartPosition;
						int searchFirstDelimitorPosition = searchStartPosition + typeName.Length;
						// A type name that ends the text cannot be followed by a call, so the scan
						// of this name stops.
						if (searchFirstDelimitorPosition == convertedCode.Length)
							break;
						char firstCharAfterSearchString = LineText.NextNonSpaceChar(convertedCode, searchFirstDelimitorPosition);
						
						int functionCallOpenParenIndex;
						if (firstCharAfterSearchString == '<')
						{
							int expressionFunctionTemplateArgumentsOpenAngleIndex = convertedCode.IndexOf('<', searchFirstDelimitorPosition);
							int expressionFunctionTemplateArgumentsCloseAngleIndex = Brackets.FindClosingAngle(convertedCode, expressionFunctionTemplateArgumentsOpenAngleIndex);
							// Angle brackets that do not close, or that end the text, cannot
							// precede a call argument list, so the scan moves to the next
							// occurrence.
							if (expressionFunctionTemplateArgumentsCloseAngleIndex == -1 || expressionFunctionTemplateArgumentsCloseAngleIndex + 1 == convertedCode.Length)
								continue;
							functionCallOpenParenIndex = expressionFunctionTemplateArgumentsCloseAngleIndex + 1;
							firstCharAfterSearchString = LineText.NextNonSpaceChar(convertedCode, functionCallOpenParenIndex);
						}
						else if (firstCharAfterSearchString == '(')
						{
							functionCallOpenParenIndex = searchFirstDelimitorPosition;
						}
						else
							continue;

						if (firstCharAfterSearchString == '(')
						{
							int functionCallExpressionOpenParenIndex = convertedCode.IndexOf('(', functionCallOpenParenIndex);
							int functionCallExpressionCloseParenIndex = Brackets.FindClosing(convertedCode, functionCallExpressionOpenParenIndex);
							// An argument list that does not close stops the whole method, leaving
							// the edits made so far.
							if (functionCallExpressionCloseParenIndex == -1)
								return;
							if (functionCallExpressionCloseParenIndex + 1 < convertedCode.Length && LineText.NextNonSpaceChar(convertedCode, functionCallExpressionCloseParenIndex + 1) == '.')
							{
								convertedCode = convertedCode.Insert(functionCallExpressionCloseParenIndex + 1, ")");
								convertedCode = convertedCode.Insert(expressionStartPosition, "(");
								// Both positions are moved past the inserted "(" so they still
								// point at the same text.
								++searchStartPosition;
								++expressionStartPosition;
							}

							// Without qualified access, a call at the very start of the text, such
							// as "Foo(1);", gets no "new".
							if (cvQualifiedAccessPresent || expressionStartPosition > convertedCode.Length - convertedCode.TrimStart().Length)
							{
								if (Identifiers.WordBefore(convertedCode, expressionStartPosition - 1) != Keywords.New)
								{
									convertedCode = convertedCode.Insert(expressionStartPosition, Keywords.New + " ");
									// Skipping past "new " keeps the next search from matching the
									// same occurrence again.
									searchStartPosition += Keywords.New.Length + 1;
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Variables are checked before functions. A fully qualified hit tests for generic arguments or
	/// array dimensions, an unqualified one only for array dimensions, and a function needs an
	/// accessor to be considered.
	/// </summary>
	public bool IsQualifiedObjectExpression(string cvObjectExpression)
	{
		bool isFullyQualified, wrongCaseForPrimitive;
		Member typeCheckCase_cvObjectExpression = LookupVariable(cvObjectExpression, out isFullyQualified, out wrongCaseForPrimitive);
		if (typeCheckCase_cvObjectExpression != null)
		{
			if (isFullyQualified)
				return typeCheckCase_cvObjectExpression.Replacement.HasGenericArgumentsOrArrayDimensions;
			return typeCheckCase_cvObjectExpression.Replacement.ArrayDimensions.Length > 0;
		}

		FoldedMember typeCheckCase_cvObjectExpression2 = FindFunction(cvObjectExpression, true, out isFullyQualified, out wrongCaseForPrimitive);
		if (typeCheckCase_cvObjectExpression2 != null && typeCheckCase_cvObjectExpression2.Accessor != null)
		{
			if (isFullyQualified)
				return typeCheckCase_cvObjectExpression2.Accessor.HasGenericArgumentsOrArrayDimensions;
			return typeCheckCase_cvObjectExpression2.Accessor.ArrayDimensions.Length > 0;
		}
		return false;
	}
	
	/// <summary>
	/// Copies the base class's members into the current file's lists, cloned under the derived
	/// class's container name. For file "f", empty container and class "C", that name is "f.C".
	/// Nothing happens when IsKnownType rejects the base class name with this argument count.
	/// </summary>
	public void InheritMembers(string cvBaseClassName, IReadOnlyList<string> templateArgumentList, IReadOnlyList<string> templateParameterList, string cvClassName, int cvClassDefinitionContainerId, string cvClassContainerName, string cvFileName, InheritanceKind baseClassInheritanceConstruct)
	{
		// The argument count serves as the arity, and a null argument list counts as 0.
		int templateParameterCount = templateArgumentList == null ? 0 : templateArgumentList.Count;
		if (!IsKnownType(cvBaseClassName, templateParameterCount))
			return;

		string currentFileName = CustomScope.Current.CurrentFullyQualifiedClassName;
		bool isPrivateInheritance = baseClassInheritanceConstruct == InheritanceKind.PrivateInheritance;
		bool isProtectedInheritance = baseClassInheritanceConstruct == InheritanceKind.ProtectedInheritance;
		List<Member> baseMembers;
		// Global members and non-private members are cloned, renamed for the template arguments
		// and added to the current file's list unless an equal member is already there. Private
		// non-global members are not inherited.
		if (_staticMembers.TryGetValue(cvBaseClassName, out baseMembers))
		{
			foreach (Member member in baseMembers)
			{
				string memberContainerName = (cvFileName.Length > 0 ? cvFileName + "." : "") + (cvClassContainerName.Length > 0 ? cvClassContainerName + "." : "") + cvClassName;
				Member clonedMember = Member.CreateNested(member, cvClassName, cvClassDefinitionContainerId, memberContainerName, cvBaseClassName, isPrivateInheritance, isProtectedInheritance);
				if (member.IsGlobal)
				{
					clonedMember.ApplyRenames(templateArgumentList, templateParameterList);
					List<Member> staticMembers;
					if (_staticMembers.TryGetValue(currentFileName, out staticMembers))
					{
						if (!staticMembers.Contains(clonedMember))
							staticMembers.Add(clonedMember);
					}
					else
					{
						_staticMembers.TryAdd(currentFileName, new List<Member>());
						_staticMembers[currentFileName].Add(clonedMember);
					}
				}
				else if (!member.IsPrivate)
				{
					clonedMember.ApplyRenames(templateArgumentList, templateParameterList);
					// TryAdd does nothing when the list exists, so the indexer below finds the
					// list in either case.
					_staticMembers.TryAdd(currentFileName, new List<Member>());
					if (!_staticMembers[currentFileName].Contains(clonedMember))
						_staticMembers[currentFileName].Add(clonedMember);
				}
			}
		}
		
		List<FoldedMember> existingFoldedMembers, currentFoldedMembers, potentialFoldedMembers;
		// The snapshot is taken before anything is added. Duplicate checks therefore compare only
		// with members present before this call, not with ones copied from this base.
		if (_foldedMembers.TryGetValue(currentFileName, out currentFoldedMembers))
		{
			existingFoldedMembers = new List<FoldedMember>();
			existingFoldedMembers.AddRange(currentFoldedMembers);
		}
		else
			existingFoldedMembers = null;

		if (_foldedMembers.TryGetValue(cvBaseClassName, out potentialFoldedMembers))
		{
			foreach (FoldedMember lvalue in potentialFoldedMembers)
			{
				// Excluded, private and hash-code members are not inherited.
				if (!lvalue.Declaration.IsExcluded && !lvalue.IsPrivate && !lvalue.HasHashCode)
				{
					if (existingFoldedMembers != null)
					{
						// An existing member with the same static flag, name and matching
						// parameter lists takes the base as an extra parent name instead of
						// receiving a copy.
						bool matchedParameters = false;
						foreach (FoldedMember folded in existingFoldedMembers)
						{
							if (folded.Declaration.IsStatic == lvalue.Declaration.IsStatic && folded.Declaration.Name == lvalue.Declaration.Name && ParameterListsMatch(folded.Members, lvalue.Members))
							{
								matchedParameters = true;
								if (folded.ParentNames.Contains(cvBaseClassName))
									break;
								folded.ParentNames.Add(cvBaseClassName);
								break;
							}
						}
						if (matchedParameters)
							continue;
					}
					
					string memberContainerName = (cvFileName.Length > 0 ? cvFileName + "." : "") + (cvClassContainerName.Length > 0 ? cvClassContainerName + "." : "") + cvClassName;
					FoldedMember foldedMember = FoldedMember.CreateNested(lvalue, cvClassName, cvClassDefinitionContainerId, memberContainerName, cvBaseClassName, isPrivateInheritance, isProtectedInheritance);
					if (lvalue.IsStatic)
					{
						if (foldedMember.HasAccessor)
							foldedMember.RenameAccessor(templateArgumentList, templateParameterList);
						foldedMember.RenameMembers(templateArgumentList, templateParameterList);
						_foldedMembers.TryAdd(currentFileName, new List<FoldedMember>());
						if (!_foldedMembers[currentFileName].Contains(foldedMember))
							_foldedMembers[currentFileName].Add(foldedMember);
					}
					else if (!lvalue.IsPrivate)
					{
						if (foldedMember.HasAccessor)
							foldedMember.RenameAccessor(templateArgumentList, templateParameterList);
						foldedMember.RenameMembers(templateArgumentList, templateParameterList);
						List<FoldedMember> staticMemberList;
						if (_foldedMembers.TryGetValue(currentFileName, out staticMemberList))
						{
							if (!staticMemberList.Contains(foldedMember))
								staticMemberList.Add(foldedMember);
						}
						else
						{
							_foldedMembers.TryAdd(currentFileName, new List<FoldedMember>());
							_foldedMembers[currentFileName].Add(foldedMember);
						}
					}
				}
			}
		}
	}
	
    /// <summary>
    /// Maps an enum name to the scope names it was seen in, plus definitions added by
    /// AddEnumDefinitionScope, and is read by current class path.
    /// </summary>
    private readonly Dictionary<string, HashSet<string>> _enumTypesDefinedOutsideClasses = new();
	/// <summary>
	/// Maps a definition-and-class key to its folded members, or to null when none existed.
	/// </summary>
	private readonly Dictionary<string, List<FoldedMember>> _cachedFoldedMembers = new();
	/// <summary>
	/// Maps an identifier to the first category GetConditionalAccessConstCase found for it.
	/// </summary>
	private readonly Dictionary<string, TypeCategory> _checkedEnumTypesByIdentifier = new();
}
