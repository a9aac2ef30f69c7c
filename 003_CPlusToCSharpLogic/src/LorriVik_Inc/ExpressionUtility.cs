/*
 * Static string-rewriting helpers for translating C++ source text into C#. They rewrite
 * comma-separated call arguments against per-parameter type information, change List and
 * Dictionary declarations to read-only interfaces, and supply default access modifiers. They also
 * rewrite preprocessor lines and lift attribute specifiers off declarations. Most results come
 * back through ref or out parameters. Cases that cannot be fully translated are recorded as manual
 * actions in Statistics.
 */
using System.Collections.Generic;

namespace LorriVik_Inc
{
	internal static class ExpressionUtility
	{
		/// <summary>
		/// Splits sizeExpression at commas via StringUtility.SplitIntoExpressions and indexes
		/// paramList by argument position, so paramList needs an entry for every argument. Each
		/// converted argument is appended to the result, separated by ", ".
		/// </summary>
		public static string ConvertToCSharpArrayOrPointerConversions(string sizeExpression, IReadOnlyList<TypeConversionInfo> paramList, string methodCallName, string className, IReadOnlyDictionary<string, List<int>> paramsToQualifyByClass = null, string currentClassName = "")
		{
			string csharpExpression = "";

			List<string> sizeExpressionsSepByCommas = StringUtility.SplitIntoExpressions(sizeExpression, ',', false);
			for (int i = 0; i < sizeExpressionsSepByCommas.Count; i++)
			{
				if (i > 0)
					csharpExpression += ", ";

				string csharpConversionTargetTypeName = sizeExpressionsSepByCommas[i].Trim();

				TypeConversionPair typeExpansion;
				string fromType = paramList[i].FromType;
				string asteriskS = paramList[i].AsteriskS;
				string referenceOperator = paramList[i].ReferenceOperator;
				// Works on local copies of the parameter's type parts, so the paramList entry
				// itself is left unchanged. A class- and call-specific expansion, when found,
				// takes the place of the parameter's stored TypeExpansion.
				if (TypeUtility.HasJustTypeExpansion(className, paramList[i].OriginalType, methodCallName, ref fromType, ref asteriskS, ref referenceOperator, false))
				{
					typeExpansion = new TypeConversionPair(fromType, asteriskS, referenceOperator, false);
				}
				else
				{
					typeExpansion = paramList[i].TypeExpansion;
				}
				if (typeExpansion != null)
					typeExpansion.QualifyValue(ref csharpConversionTargetTypeName, false);

				// A braced argument for an array or pointer parameter becomes a list initializer.
				// For example, "{1, 2}" with ConversionTargetType int becomes the NEW keyword
				// followed by " List<int>() {1, 2}".
				if (paramList[i].HasArrayOrPointerExpansion && csharpConversionTargetTypeName.StartsWith('{'))
				{
					csharpConversionTargetTypeName = CSharpKeyword.NEW + " List<" + paramList[i].ConversionTargetType + ">() " + csharpConversionTargetTypeName;
				}
				else if (paramList[i].IsNull)
				{
					// Unless the argument already starts with the NULL word, leading spaces and
					// '&' are stripped and the argument is prefixed with NULL. For example, "&x"
					// becomes NULL followed by " x". Anonymous functions only lose the stripped
					// characters.
					if (!StringUtility.IsWordAt(csharpConversionTargetTypeName, 0, CSharpKeyword.NULL, false, true))
					{
						csharpConversionTargetTypeName = csharpConversionTargetTypeName.TrimStart(new char[]{' ', '&'});
						if (!LambdaUtility.IsAnonymousFunction(csharpConversionTargetTypeName))
							csharpConversionTargetTypeName = CSharpKeyword.NULL + " " + csharpConversionTargetTypeName;
					}
				}
				else
				{
					ConvertSingleParam(i, ref csharpConversionTargetTypeName, paramList[i], currentClassName, paramsToQualifyByClass);
				}

				csharpExpression += csharpConversionTargetTypeName;
			}

			return csharpExpression;
		}

		/// <summary>
		/// Wraps the argument in a constructor call when the argument text names a global
		/// constructor conversion. The argument is left unchanged when any condition below fails.
		/// </summary>
		private static void ConvertSingleParam(int paramIndex, ref string singleCSharpConversionTargetTypeName, TypeConversionInfo paramInfo, string className, IReadOnlyDictionary<string, List<int>> paramsToQualifyByClass)
		{
			TreeNode converterTreeNode;
			// The conditions are: qualification is on, the parameter has no constructor conversion
			// of its own, the target class differs from the current one, and the current class is
			// neither the global-constructors name nor one containing the mangle postfix.
			if (Options.Current.QualifyMemberAccess && !paramInfo.HasConstructorConversion && ConstructorConverter.GlobalConstructorsToConvert.TryGetValue(singleCSharpConversionTargetTypeName, out converterTreeNode) && converterTreeNode.ConversionTarget.BaseNameWithoutTypeParams != className && className != SpecialName.GLOBAL_CONSTRUCTORS && !StringSearch.Contains(className, "DorbevoNameManglePostfix"))
			{
				// Positions listed for the current class in paramsToQualifyByClass are not
				// wrapped. Only unlisted positions, or any position when the map is null, go on to
				// wrapping.
				bool skipConverter = (paramsToQualifyByClass == null || !paramsToQualifyByClass.ContainsKey(className) || !paramsToQualifyByClass[className].Contains(paramIndex));
				if (skipConverter)
				{
					// Targets listed in TranslatedGlobalMethodConstructors keep the bare argument.
					if (TranslatedGlobalMethodConstructors.Contains(converterTreeNode.ConversionTarget.BaseNameWithoutTypeParams))
						return;

					// For example, argument "x" with target Foo and type parameter list "<T>"
					// gives NEW followed by " Foo<T>(x)".
					singleCSharpConversionTargetTypeName = CSharpKeyword.NEW + " " + converterTreeNode.ConversionTarget.BaseNameWithoutTypeParams + converterTreeNode.ConversionTarget.TypeParameterList + "(" + singleCSharpConversionTargetTypeName + ")";
					ConstructorDeclarationConvertInfo constructorConversion = ConstructorConverter.GlobalConstructorsToConvert.FindClass(converterTreeNode.ConversionTarget.BaseNameWithoutTypeParams);
					// A copy-constructor manual action is recorded unless the target's constructor
					// conversion is caller-filtering.
					if (constructorConversion != null && !constructorConversion.IsCallerFilteringConstructor)
						Statistics.RecordManualActionNeeded(ManualActionNeeded.CopyConstructor);
				}
			}
		}

		public static void ConvertToReadOnlyCollectionType(ref string declaration)
		{
			// Only the prefix after leading whitespace is tested. A List match returns early, so
			// Dictionary is never checked for it. For example,
			// "System.Collections.Generic.List<int> xs" becomes
			// "System.Collections.Generic.IReadOnlyList<int> xs".
			if (StringSearch.StartsWith(declaration.TrimStart(), "System.Collections.Generic.List"))
			{
				declaration = StringUtility.ReplaceQualifiedName(declaration, "System.Collections.Generic.List", "System.Collections.Generic.IReadOnlyList", false, true);
				Statistics.RecordManualActionNeeded(ManualActionNeeded.ReadOnlyCollection);
				return;
			}
			if (StringSearch.StartsWith(declaration.TrimStart(), "System.Collections.Generic.Dictionary"))
			{
				declaration = StringUtility.ReplaceQualifiedName(declaration, "System.Collections.Generic.Dictionary", "System.Collections.Generic.IReadOnlyDictionary", false, true);
				Statistics.RecordManualActionNeeded(ManualActionNeeded.ReadOnlyCollection);
			}
		}

		public static void AddAccessModifierIfNeeded(ref string declaration, string accessModifier, bool isMember, bool isNested)
		{
			// Declarations that already start with an access modifier are left unchanged.
			// Otherwise leading whitespace is kept, the rest is trimmed, and a modifier is
			// inserted. A non-empty accessModifier wins; otherwise members and nested declarations
			// get PRIVATE and everything else gets PUBLIC.
			if (!CPlusToCSharpLogic.CodeHelpers.StartsWithAccessModifier(declaration))
			{
				if (accessModifier.Length > 0)
				{
					declaration = StringUtility.GetLeadingWhiteSpace(declaration) + accessModifier + " " + declaration.Trim();
					return;
				}
				if (isMember | isNested)
				{
					declaration = StringUtility.GetLeadingWhiteSpace(declaration) + CSharpKeyword.PRIVATE + " " + declaration.Trim();
					return;
				}
				declaration = StringUtility.GetLeadingWhiteSpace(declaration) + CSharpKeyword.PUBLIC + " " + declaration.Trim();
			}
		}

		public static void ConvertPreprocessorDirective(ref string line)
		{
			if (StringUtility.IsWordAt(line, 0, "#pragma ", true, true))
			{
				if (StringUtility.IsWordAt(line, 0, "#pragma region", true, true))
				{
					line = StringUtility.ReplaceFirstOccurrence(line, "#pragma region", "#region", false, true);
					return;
				}
				if (StringUtility.IsWordAt(line, 0, "#pragma endregion", true, true))
				{
					line = StringUtility.ReplaceFirstOccurrence(line, "#pragma endregion", "#endregion", false, true);
					return;
				}
				Statistics.RecordManualActionNeeded(ManualActionNeeded.PragmaDirective);
				line = CommentMarker.UNSUPPORTED_LINE + line;
				return;
			}
			if (StringUtility.IsWordAt(line, 0, "#using ", true, true))
			{
				Statistics.RecordManualActionNeeded(ManualActionNeeded.UsingDirective);
				line = CommentMarker.UNSUPPORTED_LINE + line;
				return;
			}

			line = StringUtility.ReplaceFirstOccurrence(line, "#else if", "#elif", true, true);

			int definedPosition;
			// Removes each "defined" word along with its parentheses. The closing parenthesis goes
			// first so that openParen still points at the right character. For example, "#if
			// defined(A) && defined B" becomes "#if A && B" after whitespace is collapsed.
			// Cancellation is checked on every pass.
			while ((definedPosition = StringUtility.IndexOfWord(line, "defined", 0, true)) > -1)
			{
				if (AppCore.CancelConversion)
					return;

				if (StringUtility.NextNonWhiteSpaceChar(line, definedPosition + "defined".Length) == '(')
				{
					int openParen = line.IndexOf('(', definedPosition);
					if (openParen > -1)
					{
						int closeParen = ParenthesisUtility.GetClosingParenthesis(line, openParen);
						if (closeParen > -1)
						{
							line = line.Remove(closeParen, 1);
							line = line.Remove(openParen, 1);
						}
					}
				}
				line = line.Remove(definedPosition, "defined".Length);
			}
			StringUtility.CollapseWhiteSpace(ref line);

			// The spaced forms are replaced before the bare forms. Once "#ifdef " has become "#if
			// ", the bare pattern no longer matches, so no extra space is added.
			line = StringUtility.ReplaceFirstOccurrence(line, "#ifdef ", "#if ", true, true);
			line = StringUtility.ReplaceFirstOccurrence(line, "#ifdef", "#if ", true, true);
			line = StringUtility.ReplaceFirstOccurrence(line, "#ifndef", "#if !", true, true);
			line = StringUtility.ReplaceFirstOccurrence(line, "#elifdef ", "#elif ", true, true);
			line = StringUtility.ReplaceFirstOccurrence(line, "#elifdef", "#elif ", true, true);
			line = StringUtility.ReplaceFirstOccurrence(line, "#elifndef", "#elif !", true, true);

			if (StringUtility.IsWordAt(line, 0, "#if", true, true) || StringUtility.IsWordAt(line, 0, "#elif", true, true))
			{
				// Only a line that is exactly "#if 0" or "#elif 0" after trimming is rewritten to
				// use false.
				if (line.Trim() == "#if 0")
					line = StringUtility.ReplaceFirstOccurrence(line, "#if 0", "#if false", false, true);
				else if (line.Trim() == "#elif 0")
					line = StringUtility.ReplaceFirstOccurrence(line, "#elif 0", "#elif false", false, true);

				// Any comparison operator in a condition is flagged, since the converted condition
				// may need manual rework.
				if (StringSearch.IndexOf(line, "==") > -1 || StringSearch.IndexOf(line, "!=") > -1 || line.IndexOf('>') > -1 || line.IndexOf('<') > -1)
					Statistics.RecordManualActionNeeded(ManualActionNeeded.SettingOrComparingDefineConstants);
			}
		}

		/// <summary>
		/// Strips the first and last character of each removed specifier, converts the inner text,
		/// and concatenates the results, each in its own brackets. attributes stays empty when
		/// there are no specifiers.
		/// </summary>
		public static void ExtractAttributes(ref string declaration, out string attributes)
		{
			attributes = "";
			List<string> attributeSpecifiers;
			AttributeParser.RemoveAttributeSpecifiers(ref declaration, out attributeSpecifiers);
			foreach (string attributeSpecifier in attributeSpecifiers)
			{
				string attribute = attributeSpecifier.Substring(1, attributeSpecifier.Length - 2).Trim();
				AttributeConverter.ConvertAttribute(ref attribute);
				attributes = attributes + "[" + attribute + "]";
			}
		}
	}
}
