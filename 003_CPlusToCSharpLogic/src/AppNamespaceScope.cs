using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;

internal abstract partial class AppNamespaceScope : AppNamespaceScopeImport
{
	private int _nameCounter;
	private int _typeNameCounter;

	public override void ResetThis()
	{
		_enumTypesDefinedOutsideClasses.Clear();
		_nameCounter = 0;
		_typeNameCounter = 0;
		base.ResetThis();
	}
	
	public override void _g160()
	{
		_checkedEnumTypesByIdentifier.Clear();
		_cachedFoldedMembers.Clear();
		base._g160();
	}
	
	/// <summary>
	/// Only the second and later calls change the name. Successive calls on "x" give "x", "x2",
	/// "x3". One counter serves every identifier and only ResetThis sets it back to zero.
	/// </summary>
	public void AppendNameCounter(ref string cvIdentifier)
	{
		++_nameCounter;
		if (_nameCounter > 1)
			cvIdentifier += _nameCounter;
	}
	
	/// <summary>
	/// Works like AppendNameCounter but with its own counter, so type names and other names are
	/// numbered separately.
	/// </summary>
	public void AppendTypeNameCounter(ref string cvIdentifier)
	{
		++_typeNameCounter;
		if (_typeNameCounter > 1)
			cvIdentifier += _typeNameCounter;
	}

	/// <summary>
	/// Records the enclosing scope full name under the normalized enum definition. Nothing is
	/// recorded when the scope name is empty or the definition comes out empty. Repeated calls do
	/// not duplicate a scope.
	/// </summary>
	public void AddEnumTypeDefinedOutsideClass(string cvEnumDefinition)
	{
		string enclosingScopeFullName = CustomScope._g2508._g1472();
		if (enclosingScopeFullName.Length > 0)
		{
			// Trailing ';' and spaces are dropped first, so "E;" and "E " record under the same
			// key as "E".
			string definition = _g1069._g1075(cvEnumDefinition.TrimEnd(new char[] { ';', ' ' }), -1);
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
	/// Adds cvEnumDefinition to the scope set of the first definition whose set holds
	/// cvEnumCheckingScopeFullName. The method returns right after that first match, so other
	/// definitions listing the same scope are left unchanged.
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
					// Returning here also ends the inner enumeration right after the set was
					// changed.
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the stored set itself, not a copy, or null when nothing is recorded under the
	/// current key.
	/// </summary>
	public HashSet<string> NamespaceFullNamesContainingEnum
	{
		get
		{
			if (_enumTypesDefinedOutsideClasses.ContainsKey(CustomScope._g2508._g1473))
				return _enumTypesDefinedOutsideClasses[CustomScope._g2508._g1473];
			return null;
		}
	}

	/// <summary>
	/// Exact, case-sensitive match against the scopes recorded for the current key.
	/// </summary>
	protected override bool _g773(string cvIdentifier)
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
		// Identifiers accepted by _g1643 with "DefineConstants." count as enum identifiers without
		// any further lookup.
		if (Copyright_LorriVik_g1636._g1643(cvIdentifier, "DefineConstants."))
			return true;

		bool isFullyQualified, wrongCaseForPrimitive;
		Member typeCheckCase_Identifier = Copyright_LorriVik_g1826(cvIdentifier, out isFullyQualified, out wrongCaseForPrimitive);
		// A fully qualified match, or a primitive written in the wrong case, is never treated as
		// an enum identifier.
		if (isFullyQualified || wrongCaseForPrimitive)
			return false;
		
		return (typeCheckCase_Identifier != null && typeCheckCase_Identifier._g1519);
	}
	
	/// <summary>
	/// Every definition must pass both checks. An empty list is convertible.
	/// </summary>
	public bool AreDefinitionsConvertible(List<ClassDefinition> definitions)
	{
		foreach (ClassDefinition definition in definitions)
		{
			ClassConversionCase conversionCase = _g1757(definition._g342, definition._g344);
			// A missing conversion case does not block; only an existing case whose _g1593 is
			// false does.
			if (conversionCase != null && !conversionCase._g1593)
				return false;
			if (!LineClassifier.Copyright_LorriVik_g561(definition._g342, definition._g344))
				return false;
		}
		return true;
	}

	/// <summary>
	/// -1 as location makes the other overload use the location-free lookup.
	/// </summary>
	public void AddClassConversionCase(string identifier, string cvClassReferenceFullName, ConditionalAccessConstCase cvConditionalAccessCase, List<ClassDefinition> definitions)
	{
		AddClassConversionCase(identifier, cvClassReferenceFullName, -1, cvConditionalAccessCase, definitions);
	}
	
	public void AddClassConversionCase(string identifier, string cvClassReferenceFullName, int cvLocation, ConditionalAccessConstCase cvConditionalAccessCase, List<ClassDefinition> definitions)
	{
		ClassConversionCase classConversionCase;
		if (cvLocation > -1)
			classConversionCase = _g1757(cvClassReferenceFullName, cvLocation);
		else
			classConversionCase = _g1757(cvClassReferenceFullName);

		if (classConversionCase != null)
		{
			// An existing case only takes the definitions when it has none yet. Later calls never
			// replace them.
			if (classConversionCase._g1489 == null)
				classConversionCase._g1588(definitions);
		}
		else
		{
			LanguageConstruct languageConstruct;
			// Every kind other than EnumType is registered as ClassType.
			if (cvConditionalAccessCase == ConditionalAccessConstCase.EnumType)
				languageConstruct = LanguageConstruct.EnumType;
			else
				languageConstruct = LanguageConstruct.ClassType;

			AddClassConversionCase(identifier, new ClassConversionCase(identifier, cvClassReferenceFullName, languageConstruct, cvConditionalAccessCase, definitions, CustomScope._g2508._g1462));
		}
	}

	/// <summary>
	/// Walks the base class definitions depth-first, recursing into each definition's own bases.
	/// The first definition with no conversion case ends the whole search with false.
	/// </summary>
	public bool BaseClassReferencesEnum(string cvClassReferenceFullName, string cvBaseClassReferenceFullName, int cvBaseClassDefinitionFile, out bool cvBaseClassHasIncompleteDetection, out bool cvReferencedEnumIsInMemory)
	{
		cvBaseClassHasIncompleteDetection = cvReferencedEnumIsInMemory = false;
		ClassConversionCase baseClassDefinitionCase = _g1757(cvBaseClassReferenceFullName, cvBaseClassDefinitionFile);
		if (baseClassDefinitionCase != null)
		{
			IReadOnlyList<ClassDefinition> baseClassDefinitions = baseClassDefinitionCase._g1489;
			if (baseClassDefinitions != null)
			{
				foreach (ClassDefinition classDefinition in baseClassDefinitions)
				{
					// Skips entries that are the base case itself, which keeps the walk from
					// looping on its own definition.
					if (classDefinition._g340 == baseClassDefinitionCase._g1443 || classDefinition.Copyright_LorriVik_g341 == baseClassDefinitionCase.Copyright_LorriVik_g681)
						continue;
					ClassConversionCase caseOfClassClassicReferencesEnum = _g1757(classDefinition._g342, classDefinition._g344);
					if (caseOfClassClassicReferencesEnum != null)
					{
						bool baseOfBaseClassHasIncompleteDetection;
						if (caseOfClassClassicReferencesEnum._g1599(cvClassReferenceFullName, "", out cvBaseClassHasIncompleteDetection, out baseOfBaseClassHasIncompleteDetection) && caseOfClassClassicReferencesEnum._g1599(cvClassReferenceFullName, ConversionState._g33, out _, out _))
						{
							// A match that reports incomplete detection further up is rejected
							// rather than accepted.
							if (baseOfBaseClassHasIncompleteDetection)
								return false;
							cvReferencedEnumIsInMemory = caseOfClassClassicReferencesEnum._g1595;
							return true;
						}
					}
					else
						return false;
					
					// When AppCore._g68 is set, the walk stops before recursing and returns false.
					if (AppCore._g68)
						return false;
					if (BaseClassReferencesEnum(cvClassReferenceFullName, classDefinition._g342, classDefinition._g344, out cvBaseClassHasIncompleteDetection, out cvReferencedEnumIsInMemory))
						return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Only definitions from cvBaseClassDefinitionFile are considered. The relation is tested both
	/// ways with _g2193 before following the forward declaration's own case.
	/// </summary>
	public bool ForwardDeclarationInheritsFrom(ClassConversionCase cvForwardDeclarationCase, string cvClassReferenceFullName, int cvBaseClassDefinitionFile)
	{
		if (cvForwardDeclarationCase == null)
			return false;
		if (cvForwardDeclarationCase._g1489 != null)
		{
			foreach (ClassDefinition classDefinition in cvForwardDeclarationCase._g1489)
			{
				if (AppCore._g68)
					return false;

				if (classDefinition._g344 == cvBaseClassDefinitionFile)
				{
					if (TypeInference._g2193(cvClassReferenceFullName, classDefinition._g342) || TypeInference._g2193(classDefinition._g342, cvClassReferenceFullName))
						return true;

					if (AppCore._g68)
						return false;

					ClassConversionCase forwardDeclarationInheritedFromBaseClass = _g1757(classDefinition._g342, classDefinition._g344);
					if (forwardDeclarationInheritedFromBaseClass != null && forwardDeclarationInheritedFromBaseClass != cvForwardDeclarationCase)
						return ForwardDeclarationInheritsFrom(forwardDeclarationInheritedFromBaseClass, cvClassReferenceFullName, cvBaseClassDefinitionFile);
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Classification is cached per identifier, and the first rule that matches wins. Each rule
	/// below runs only if the earlier ones did not match. Unmatched identifiers are cached as
	/// ClassicUserDefinedType too. _g160 clears the cache.
	/// </summary>
	public ConditionalAccessConstCase GetConditionalAccessConstCase(string identifier)
	{
		if (_checkedEnumTypesByIdentifier.ContainsKey(identifier))
			return _checkedEnumTypesByIdentifier[identifier];
		if (TypeInference._g2153(identifier) != PrimitiveType.None)
		{
			_checkedEnumTypesByIdentifier.TryAdd(identifier, ConditionalAccessConstCase.FundamentalType);
			return ConditionalAccessConstCase.FundamentalType;
		}
		if (CollectionTypes._g1623(identifier) || CollectionTypes.Copyright_LorriVik_g1631(identifier))
		{
			_checkedEnumTypesByIdentifier.TryAdd(identifier, ConditionalAccessConstCase.ClassicUserDefinedType);
			return ConditionalAccessConstCase.ClassicUserDefinedType;
		}
		// The "java.util." rule applies only while Target._g85 is set.
		if (Target._g85 && Copyright_LorriVik_g1636._g1643(identifier, "java.util."))
		{
			_checkedEnumTypesByIdentifier.TryAdd(identifier, ConditionalAccessConstCase.ClassicUserDefinedType);
			return ConditionalAccessConstCase.ClassicUserDefinedType;
		}
		ClassConversionCase classCase = Copyright_LorriVik_g1756(identifier);
		if (classCase != null)
		{
			_checkedEnumTypesByIdentifier.TryAdd(identifier, classCase._g1582);
			return classCase._g1582;
		}
		if (CustomScope._g2508._g1459(identifier) || CustomScope._g2508._g1457(identifier))
		{
			_checkedEnumTypesByIdentifier.TryAdd(identifier, ConditionalAccessConstCase.TemplateTypeParameter);
			return ConditionalAccessConstCase.TemplateTypeParameter;
		}
		_checkedEnumTypesByIdentifier.TryAdd(identifier, ConditionalAccessConstCase.ClassicUserDefinedType);
		return ConditionalAccessConstCase.ClassicUserDefinedType;
	}

	public bool IsNamespaceAliasIdentifier(string cvIdentifier)
	{
		// Only identifiers accepted by _g1074 are looked up. The lookup uses the current file name
		// as key.
		if (_g1069._g1074(cvIdentifier))
		{
			String fileName = CustomScope._g2508.Copyright_LorriVik_g1481;
			if (_namespaceBelievedAliasesByNamespace.ContainsKey(fileName))
			{
				List<NamespaceAlias> aliases = _namespaceBelievedAliasesByNamespace[fileName];
				for (int i = 0; i < aliases.Count; ++i)
				{
					// Matches only aliases with exactly one entry in _g1532, whose flag _g2502 is
					// set, and whose name equals the identifier.
					if (aliases[i]._g1532 != null && aliases[i]._g1532.Count == 1 && aliases[i]._g1532[0]._g2502 && aliases[i]._g607._g324 == cvIdentifier)
						return true;
				}
			}
		}
		return false;
	}
	
	public bool TryGetFundamentalConversionMember(string identifier, out Member cvTypeCheckCase)
	{
        cvTypeCheckCase = null;

        // A fully qualified match never counts, whatever its flags.
        Member typeCheckCase_Identifier = Copyright_LorriVik_g1826(identifier, out var isFullyQualified, out _);
		if (isFullyQualified)
			return false;
		
        if (typeCheckCase_Identifier != null && typeCheckCase_Identifier._g608.Copyright_LorriVik_g2466)
        {
            cvTypeCheckCase = typeCheckCase_Identifier;
            return true;
        }
        return false;
    }

    public bool IsDefinedType(string identifier)
	{
		// Fully qualified and unqualified matches are judged by different flags of _g608.
		Member typeCheckCase_Identifier = Copyright_LorriVik_g1826(identifier, out bool isFullyQualified, out bool wrongCaseForPrimitive);
		
		if (typeCheckCase_Identifier == null)
			return false;
		if (isFullyQualified)
			return typeCheckCase_Identifier._g608.Copyright_LorriVik_g2471;
		return typeCheckCase_Identifier._g608._g2453;
	}
	
	private List<FoldedMember> GetFoldedMembers(string cvClassDefinitionName, string cvClassName)
	{
		string key = cvClassDefinitionName + "-" + cvClassName;
		List<FoldedMember> foldedMembers;
		if (!CustomScope._g2508.Copyright_LorriVik_g1441 && _cachedFoldedMembers.TryGetValue(key, out foldedMembers))
			return foldedMembers;
		
		if (_foldedMembers.Count > 0)
		{
			List<FoldedMember> members = new List<FoldedMember>();
			if (_g1069._g1074(cvClassDefinitionName))
			{
				List<FoldedMember> namespaceFoldedMembers;
				// Tries an exact key first, then the first key related to cvClassName through
				// _g2193.
				if (!_foldedMembers.TryGetValue(cvClassName, out namespaceFoldedMembers))
					foreach (string name in _foldedMembers.Keys)
						if (TypeInference._g2193(cvClassName, name))
						{
							namespaceFoldedMembers = _foldedMembers[name];
							break;
						}
				if (namespaceFoldedMembers != null)
				{
					for (int i = 0; i < namespaceFoldedMembers.Count; ++i)
						if (namespaceFoldedMembers[i]._g607._g324 == cvClassDefinitionName)
							members.Add(namespaceFoldedMembers[i]);
				}
			}

			if (!CustomScope._g2508.Copyright_LorriVik_g1441)
				_cachedFoldedMembers.TryAdd(key, members);
			return members;
		}
		if (!CustomScope._g2508.Copyright_LorriVik_g1441)
			_cachedFoldedMembers.TryAdd(key, null);
		return null;
	}

	public bool HasNonStaticFoldedMember(string cvClassDefinitionName, string cvClassName)
	{
		List<FoldedMember> foldedMembers = GetFoldedMembers(cvClassDefinitionName, cvClassName);
		if (foldedMembers != null)
			foreach (FoldedMember folded in foldedMembers)
				if (!folded._g607._g328)
					return true;
		return false;
	}
	
	/// <summary>
	/// The location must fall inside the member's range, with both ends inclusive.
	/// </summary>
	public bool HasNonStaticFoldedMember(string cvClassDefinitionName, int cvClassDefinitionLocation, string cvClassName)
	{
		List<FoldedMember> foldedMembers = GetFoldedMembers(cvClassDefinitionName, cvClassName);
		if (foldedMembers != null)
			foreach (FoldedMember foldedMember in foldedMembers)
				if (!foldedMember._g607._g328 && cvClassDefinitionLocation >= foldedMember._g607.Copyright_LorriVik_g331 && cvClassDefinitionLocation <= foldedMember._g607._g330)
					return true;
		return false;
	}
	
	/// <summary>
	/// The first static entry with a matching name decides the answer. When no entry matches, the
	/// result is false.
	/// </summary>
	public bool IsInstanceMember(string cvClassDefinitionName, string cvClassName)
	{
		if (_staticMembers.Count > 0 && _g1069._g1074(cvClassDefinitionName))
		{
			List<Member> namespaceStaticMembers;
			if (!_staticMembers.TryGetValue(cvClassName, out namespaceStaticMembers))
				foreach (string scopeFullName in _staticMembers.Keys)
					if (TypeInference._g2193(cvClassName, scopeFullName))
					{
						namespaceStaticMembers = _staticMembers[scopeFullName];
						break;
					}
		
			if (namespaceStaticMembers != null)
				foreach (Member staticMember in namespaceStaticMembers)
					if (staticMember._g324 == cvClassDefinitionName)
						return !staticMember._g328 && !staticMember._g1519;
		}
		return false;
	}
	
	/// <summary>
	/// Wraps a constructor call followed by member access in parentheses. For example, "Foo(1).bar"
	/// becomes "(Foo(1)).bar". The code is scanned again after each insertion, so every index must
	/// be shifted by what was inserted before it.
	/// </summary>
	public void WrapConstructorCallsForMemberAccess(ref string convertedCode, bool cvQualifiedAccessPresent)
	{
		// Without '(' or '<' there can be no constructor call to wrap.
		if (convertedCode.IndexOf('(') == -1 && convertedCode.IndexOf('<') == -1)
			return;

		foreach (string typeName in _shadowedMembersOfType.Keys)
		{
			if (typeName.Length == 0) continue;
			foreach (ClassConversionCase traverser in _shadowedMembersOfType[typeName])
			{
				if (traverser._g1582 == ConditionalAccessConstCase.ClassicUserDefinedType)
				{
					int searchStartPosition = -1;
					while ((searchStartPosition = _g1668._g1707(convertedCode, typeName, searchStartPosition + 1, true)) > -1)
					{
						if (AppCore._g68) return;

						int expressionStartPosition;
						if (_g1069._g1077(convertedCode, searchStartPosition, out int expressionSourceLocation))
						{
							string expression = _g1830._g1894(convertedCode, expressionSourceLocation, WhichTypeSymbolicConstantsToRemove.None);
							if (Copyright_LorriVik_g1636._g1643(expression, GenericSequenceRemainingTypeNameCondition._g1177 + " "))
								expression = expression.Substring((GenericSequenceRemainingTypeNameCondition._g1177 + " ").Length);
							expressionStartPosition = Copyright_LorriVik_g1636._g1652(convertedCode, expression, expressionSourceLocation);
						}
						else
							expressionStartPosition = searchStartPosition;
						int searchFirstDelimitorPosition = searchStartPosition + typeName.Length;
						// Type name at the very end of the code means nothing can follow it.
						if (searchFirstDelimitorPosition == convertedCode.Length)
							break;
						char firstCharAfterSearchString = _g1668._g1723(convertedCode, searchFirstDelimitorPosition);
						
						int functionCallOpenParenIndex;
						// Template arguments are skipped by matching the angle brackets, so
						// "Foo<int>(1)" is handled like "Foo(1)".
						if (firstCharAfterSearchString == '<')
						{
							int expressionFunctionTemplateArgumentsOpenAngleIndex = convertedCode.IndexOf('<', searchFirstDelimitorPosition);
							int expressionFunctionTemplateArgumentsCloseAngleIndex = _g132._g155(convertedCode, expressionFunctionTemplateArgumentsOpenAngleIndex);
							if (expressionFunctionTemplateArgumentsCloseAngleIndex == -1 || expressionFunctionTemplateArgumentsCloseAngleIndex + 1 == convertedCode.Length)
								continue;
							functionCallOpenParenIndex = expressionFunctionTemplateArgumentsCloseAngleIndex + 1;
							firstCharAfterSearchString = _g1668._g1723(convertedCode, functionCallOpenParenIndex);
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
							int functionCallExpressionCloseParenIndex = _g132._g137(convertedCode, functionCallExpressionOpenParenIndex);
							// An unbalanced parenthesis ends the whole pass, not just this match.
							if (functionCallExpressionCloseParenIndex == -1)
								return;
							if (functionCallExpressionCloseParenIndex + 1 < convertedCode.Length && _g1668._g1723(convertedCode, functionCallExpressionCloseParenIndex + 1) == '.')
							{
								// The ')' goes in first, at the higher index, so the '(' insertion
								// does not move it. The two increments keep both positions on the
								// same text after the '(' shifts everything.
								convertedCode = convertedCode.Insert(functionCallExpressionCloseParenIndex + 1, ")");
								convertedCode = convertedCode.Insert(expressionStartPosition, "(");
								++searchStartPosition;
								++expressionStartPosition;
							}

							// The prefix is added when qualified access is present or the
							// expression does not start at the first non-blank character. It is
							// never doubled when it already precedes the expression.
							if (cvQualifiedAccessPresent || expressionStartPosition > convertedCode.Length - convertedCode.TrimStart().Length)
							{
								if (_g1069.Copyright_LorriVik_g1076(convertedCode, expressionStartPosition - 1) != GenericSequenceRemainingTypeNameCondition._g1177)
								{
									convertedCode = convertedCode.Insert(expressionStartPosition, GenericSequenceRemainingTypeNameCondition._g1177 + " ");
									searchStartPosition += GenericSequenceRemainingTypeNameCondition._g1177.Length + 1;
								}
							}
						}
					}
				}
			}
		}
	}

	public bool IsQualifiedObjectExpression(string cvObjectExpression)
	{
		bool isFullyQualified, wrongCaseForPrimitive;
		Member typeCheckCase_cvObjectExpression = Copyright_LorriVik_g1826(cvObjectExpression, out isFullyQualified, out wrongCaseForPrimitive);
		if (typeCheckCase_cvObjectExpression != null)
		{
			if (isFullyQualified)
				return typeCheckCase_cvObjectExpression._g608._g2470;
			return typeCheckCase_cvObjectExpression._g608._g338.Length > 0;
		}

		FoldedMember typeCheckCase_cvObjectExpression2 = _g1825(cvObjectExpression, true, out isFullyQualified, out wrongCaseForPrimitive);
		if (typeCheckCase_cvObjectExpression2 != null && typeCheckCase_cvObjectExpression2._g608 != null)
		{
			if (isFullyQualified)
				return typeCheckCase_cvObjectExpression2._g608._g2470;
			return typeCheckCase_cvObjectExpression2._g608._g338.Length > 0;
		}
		return false;
	}
	
	/// <summary>
	/// Copies the base class's members into the current file's lists, cloned under the derived
	/// class's container name. For file "f", empty container and class "C", that name is "f.C".
	/// Nothing happens when _g1758 rejects the base class name with this argument count.
	/// </summary>
	public void InheritMembers(string cvBaseClassName, IReadOnlyList<string> templateArgumentList, IReadOnlyList<string> templateParameterList, string cvClassName, int cvClassDefinitionContainerId, string cvClassContainerName, string cvFileName, InheritanceBaseClassAccessCase baseClassInheritanceConstruct)
	{
		int templateParameterCount = templateArgumentList == null ? 0 : templateArgumentList.Count;
		if (!_g1758(cvBaseClassName, templateParameterCount))
			return;

		string currentFileName = CustomScope._g2508.Copyright_LorriVik_g1481;
		bool isPrivateInheritance = baseClassInheritanceConstruct == InheritanceBaseClassAccessCase.PrivateInheritance;
		bool isProtectedInheritance = baseClassInheritanceConstruct == InheritanceBaseClassAccessCase.ProtectedInheritance;
		List<Member> baseMembers;
		if (_staticMembers.TryGetValue(cvBaseClassName, out baseMembers))
		{
			foreach (Member member in baseMembers)
			{
				string memberContainerName = (cvFileName.Length > 0 ? cvFileName + "." : "") + (cvClassContainerName.Length > 0 ? cvClassContainerName + "." : "") + cvClassName;
				Member clonedMember = Member.Copyright_LorriVik_g2596(member, cvClassName, cvClassDefinitionContainerId, memberContainerName, cvBaseClassName, isPrivateInheritance, isProtectedInheritance);
				if (member._g2563)
				{
					clonedMember._g2579(templateArgumentList, templateParameterList);
					List<Member> staticMembers;
					if (_staticMembers.TryGetValue(currentFileName, out staticMembers))
					{
						if (!staticMembers.Contains(clonedMember))
							staticMembers.Add(clonedMember);
					}
					else
					{
						// The first member for this file creates the list.
						_staticMembers.TryAdd(currentFileName, new List<Member>());
						_staticMembers[currentFileName].Add(clonedMember);
					}
				}
				else if (!member.Copyright_LorriVik_g991)
				{
					clonedMember._g2579(templateArgumentList, templateParameterList);
					_staticMembers.TryAdd(currentFileName, new List<Member>());
					if (!_staticMembers[currentFileName].Contains(clonedMember))
						_staticMembers[currentFileName].Add(clonedMember);
				}
			}
		}
		
		List<FoldedMember> existingFoldedMembers, currentFoldedMembers, potentialFoldedMembers;
		if (_foldedMembers.TryGetValue(currentFileName, out currentFoldedMembers))
		{
			// A snapshot is taken, so members added by this call are never matched as existing
			// ones.
			existingFoldedMembers = new List<FoldedMember>();
			existingFoldedMembers.AddRange(currentFoldedMembers);
		}
		else
			existingFoldedMembers = null;

		if (_foldedMembers.TryGetValue(cvBaseClassName, out potentialFoldedMembers))
		{
			foreach (FoldedMember lvalue in potentialFoldedMembers)
			{
				if (!lvalue._g607.Copyright_LorriVik_g326 && !lvalue.Copyright_LorriVik_g991 && !lvalue._g2560)
				{
					if (existingFoldedMembers != null)
					{
						bool matchedParameters = false;
						foreach (FoldedMember folded in existingFoldedMembers)
						{
							// Same static flag, same name and matching parameters mean the member
							// is already present. Only the base class name is recorded on it,
							// once.
							if (folded._g607._g328 == lvalue._g607._g328 && folded._g607._g324 == lvalue._g607._g324 && Copyright_LorriVik_g1766(folded._g1532, lvalue._g1532))
							{
								matchedParameters = true;
								if (folded._g2565.Contains(cvBaseClassName))
									break;
								folded._g2565.Add(cvBaseClassName);
								break;
							}
						}
						if (matchedParameters)
							continue;
					}
					
					string memberContainerName = (cvFileName.Length > 0 ? cvFileName + "." : "") + (cvClassContainerName.Length > 0 ? cvClassContainerName + "." : "") + cvClassName;
					FoldedMember foldedMember = FoldedMember._g2570(lvalue, cvClassName, cvClassDefinitionContainerId, memberContainerName, cvBaseClassName, isPrivateInheritance, isProtectedInheritance);
					if (lvalue._g2563)
					{
						if (foldedMember._g2568)
							foldedMember._g2579(templateArgumentList, templateParameterList);
						foldedMember._g2578(templateArgumentList, templateParameterList);
						_foldedMembers.TryAdd(currentFileName, new List<FoldedMember>());
						if (!_foldedMembers[currentFileName].Contains(foldedMember))
							_foldedMembers[currentFileName].Add(foldedMember);
					}
					else if (!lvalue.Copyright_LorriVik_g991)
					{
						if (foldedMember._g2568)
							foldedMember._g2579(templateArgumentList, templateParameterList);
						foldedMember._g2578(templateArgumentList, templateParameterList);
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
	
    private readonly Dictionary<string, HashSet<string>> _enumTypesDefinedOutsideClasses = new();
	private readonly Dictionary<string, List<FoldedMember>> _cachedFoldedMembers = new();
	private readonly Dictionary<string, ConditionalAccessConstCase> _checkedEnumTypesByIdentifier = new();
}
