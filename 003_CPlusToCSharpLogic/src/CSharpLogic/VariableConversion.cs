/*
 * Records how one source variable is renamed and retyped, and rewrites its declaration and uses
 * inside a code string. A VariableConversion is built once per variable, taking its nesting level
 * from the parser state at that moment. CreateNested derives copies for inner scopes.
 * ReplaceDeclaration and the ReplaceXxxUses methods search the text through DeclarationFinder and
 * send each match through ApplyReplacement, which swaps in the replacement name, may rewrite the
 * converted type and may add a class qualifier. Every rewrite passes the code and positions by
 * ref, so each search resumes just after the text that was just changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Linq;

namespace CSharpLogic
{
	internal sealed class VariableConversion
	{
		/// <summary>
		/// When true, a use that is not a declaration and refers to a static type or member gets
		/// prefixed with ClassName or the global class name in ApplyReplacement.
		/// </summary>
		internal bool RequiresQualification {get;}
		internal string OriginalName {get;}
		internal bool IsClassMember {get;}
		internal bool IsSpecial {get;}
		internal int DeclarationIndex {get;}
		internal int DeclarationOrder {get;}
		internal bool IsGlobal {get; private set;}
		internal bool IsExternal {get; private set;}
		internal ReplacementName Replacement {get; private set;}
		internal string ClassName {get; private set;}
		internal string ScopeName {get; private set;}
		/// <summary>
		/// Scope depth passed to DeclarationFinder so that a match is accepted only at the matching
		/// nesting.
		/// </summary>
		internal int NestingLevel {get; private set;}
		internal NameConflictKind TypeKind {get; private set;}
		internal string ConvertedType {get; private set;}
		/// <summary>
		/// Chain of enclosing scope names; CreateNested appends to it, which is why Clone gives
		/// each copy its own list.
		/// </summary>
		internal List<string> EnclosingScopes {get; private set;} = new List<string>();
		/// <summary>
		/// ConvertedType must not be null, because ApplyReplacement reads its Length; "" means no
		/// type rewrite.
		/// </summary>
		internal VariableConversion(string originalName, bool requiresQualification, string className, string scopeName, bool isGlobal, bool isExternal, string replacementName, bool isClassMember, bool replacementFlag1, bool replacementFlag2, TypeCategory nameStyle, int declarationIndex, string commentStart, string commentEnd, int declarationOrder, bool replacementFlag3, bool isSpecial, NameConflictKind typeKind, string convertedType)
		{
			OriginalName = originalName;
			IsClassMember = isClassMember;
			IsSpecial = isSpecial;
			DeclarationIndex = declarationIndex;
			RequiresQualification = requiresQualification;
			IsGlobal = isGlobal;
			IsExternal = isExternal;
			// Read from the shared parser state rather than a parameter, so the object must be
			// built while the parser sits at the variable's own nesting.
			NestingLevel = Parsing.ParserState.Current.NestingLevel;
			ClassName = className;
			ScopeName = scopeName;
			TypeKind = typeKind;
			ConvertedType = convertedType;
			DeclarationOrder = declarationOrder;
			Replacement = new ReplacementName(replacementName, replacementFlag1, replacementFlag2, nameStyle, replacementFlag3, commentStart, commentEnd);
		}
		internal VariableConversion Clone { get {
			VariableConversion copy = (VariableConversion)MemberwiseClone();
			// MemberwiseClone would share the list with the source, and CreateNested's Add would
			// then leak into the original.
			copy.EnclosingScopes = CollectionHelper.Clone(EnclosingScopes);
			return copy;
		}}
		/// <summary>
		/// Returns a copy with one more enclosing scope and new scope data; the source is left
		/// unchanged.
		/// </summary>
		internal static VariableConversion CreateNested(VariableConversion source, string className, int nestingLevel, string scopeName, string enclosingScope, bool isGlobal, bool isExternal)
		{
			VariableConversion modified = source.Clone;
			modified.EnclosingScopes.Add(enclosingScope);
			modified.ClassName = className;
			modified.ScopeName = scopeName;
			modified.NestingLevel = nestingLevel;
			modified.IsGlobal = isGlobal;
			modified.IsExternal = isExternal;
			return modified;
		}

		/// <summary>
		/// Resets ConvertedType to "", which makes ApplyReplacement skip the type substitution and
		/// static-type qualifier checks.
		/// </summary>
		internal void ClearType()
		{
			TypeKind = NameConflictKind.None;
			ConvertedType = "";
		}
		internal void SetType(NameConflictKind typeKind, bool conversionFlag)
		{
			TypeKind = typeKind;
			// The converted type is derived from OriginalName, not from any declared type text.
			ConvertedType = Options.Current.ConvertTypeName(OriginalName, conversionFlag, TypeConversionFlags.None);
		}

		/// <summary>
		/// Returns true once a declaration is rewritten. Nothing is done when ClassName is empty,
		/// and a plain declaration is tried before a suffixed one.
		/// </summary>
		internal bool ReplaceDeclaration(ref string code, ref int position, string context, bool searchFlag, bool directivesOnly)
		{
			if (ClassName.Length > 0)
			{
				// In directive-only mode, the step proceeds only if the replacement allows
				// directives or macros.
				if (directivesOnly && !Replacement.AllowInDirectives && !Replacement.AllowInMacros)
					return false;
					
				string declarationType;
				int end, beyondEnd;
				if (DeclarationFinder.FindDeclaration(code, OriginalName, position, DeclarationScope.Global, IsClassMember, ScopeName, NestingLevel, EnclosingScopes, out declarationType, out end, out beyondEnd, true, context, searchFlag, CodeOrigin.UserCode, false))
				{
					if (IsClassMember)
						MemberDeclarationAdjuster.Adjust(ref code, ref declarationType, OriginalName, ScopeName, ref beyondEnd, ref position);
					ApplyReplacement(ref code, directivesOnly, declarationType, ref end, ref position, ref beyondEnd);
					return true;
				}
				else if (Replacement.ConvertSuffixedUses && !directivesOnly && ReplaceSuffixedDeclaration(ref code, DeclarationScope.Global, context, searchFlag, ref position))
					return true;
			}
			return false;
		}
		/// <summary>
		/// After the replacement, position moves by the change in length. For example, an end that
		/// grows from 10 to 14 adds 4 to position.
		/// </summary>
		private bool ReplaceSuffixedDeclaration(ref string code, DeclarationScope scope, string context, bool searchFlag, ref int position)
		{
			CodeLine data = new CodeLine(OriginalName, true, false, false, -1, -1, false, false, false);
			
			string modifiedLocalVariableType;
			int end, top;
			string suffixSearchPattern;
			if (DeclarationFinder.FindSuffixedDeclaration(code, OriginalName, position, scope, ScopeName, NestingLevel, EnclosingScopes, out modifiedLocalVariableType, out end, out top, out suffixSearchPattern, true, context, data, searchFlag, CodeOrigin.UserCode, null, false, false, false, false))
			{
				int oldEnd = end;
				ReplacementName.Apply(Replacement, ref code, ref end, ref top, true, false);
				position = position + (end - oldEnd);
				return true;
			}
			return false;
		}

		internal void ReplaceClassLevelUses(ref string code, string context, bool searchFlag, bool directivesOnly)
		{
			// A cheap whole-word check skips the full scan when the name never appears.
			if (TextSearch.IndexOfWord(code, OriginalName, 0, true) > -1)
				ReplaceUses(ref code, DeclarationScope.ClassLevel, context, searchFlag, directivesOnly);
		}
		/// <summary>
		/// Only one branch runs. Class members are searched at class level with classContext, while
		/// globals and externals are searched at global scope with globalContext. Any other
		/// variable is left untouched.
		/// </summary>
		internal void ReplaceMemberUses(ref string code, string classContext, string globalContext, bool searchFlag, bool directivesOnly)
		{
			if (IsClassMember)
			{
				if (TextSearch.IndexOfWord(code, OriginalName, 0, true) > -1)
					ReplaceUses(ref code, DeclarationScope.ClassLevel, classContext, searchFlag, directivesOnly);
			}
			else if (IsGlobal || IsExternal)
			{
				if (TextSearch.IndexOfWord(code, OriginalName, 0, true) > -1)
					ReplaceUses(ref code, DeclarationScope.Global, globalContext, searchFlag, directivesOnly);
			}
		}
		internal void ReplaceLocalUses(ref string code, string context, bool searchFlag, bool directivesOnly)
		{
			// Uses the identifier test for the pre-check, matching the identifier search used
			// later for class-level uses.
			if (TextSearch.IndexOfIdentifier(code, OriginalName, 0, true) > -1)
				ReplaceUses(ref code, DeclarationScope.Local, context, searchFlag, directivesOnly);
		}
		private void ReplaceUses(ref string code, DeclarationScope scope, string context, bool searchFlag, bool directivesOnly)
		{
			// Same directive gate as ReplaceDeclaration, applied before any scanning.
			if (directivesOnly && !Replacement.AllowInDirectives && !Replacement.AllowInMacros)
				return;
			int location = -1;
			if (scope == DeclarationScope.ClassLevel)
			{
				// Each search starts one past the last match. Because ApplyReplacement moves
				// location over inserted text, a replaced name is not found again.
				while ((location = TextSearch.IndexOfIdentifier(code, OriginalName, location + 1, true)) > -1)
				{
					// Cancellation is polled on every match, so a partial rewrite can be left in
					// code.
					if (AppCore.CancelRequested)
						return;
					int end = location; int beyondEnd = location + OriginalName.Length;
					if (DeclarationFinder.IsMemberDeclaration(code, OriginalName, location, searchFlag, false))
						ApplyReplacement(ref code, directivesOnly, "", ref end, ref location, ref beyondEnd);
				}
			}
			else
			{
				while ((location = TextSearch.IndexOfWord(code, OriginalName, location + 1, true)) > -1)
				{
					if (AppCore.CancelRequested)
						return;
					string newLocalVariableTypeName;
					int end, top;
					if (DeclarationFinder.FindDeclaration(code, OriginalName, location, scope, IsClassMember, ScopeName, NestingLevel, EnclosingScopes, out newLocalVariableTypeName, out end, out top, false, context, searchFlag, CodeOrigin.UserCode, false))
						ApplyReplacement(ref code, directivesOnly, newLocalVariableTypeName, ref end, ref location, ref top);
				}
			}
			// Suffixed forms are handled in a second pass after plain uses, and never in
			// directive-only mode.
			if (Replacement.ConvertSuffixedUses && !directivesOnly)
				ReplaceSuffixedUses(ref code, scope, context, searchFlag);
		}
		private void ApplyReplacement(ref string code, bool directivesOnly, string declarationType, ref int start, ref int location, ref int beyondEnd)
		{
			ReplacementName scopeSpecifier;
			string replacementName = Replacement.Name;
			string commentStart = Replacement.CommentStart;
			string commentEnd = Replacement.CommentEnd;
			// If type arguments can be substituted into the replacement, a fresh ReplacementName
			// with default flags is built from the result. Otherwise the stored replacement is
			// used as is.
			if (GenericArgumentHelpers.SubstituteTypeArguments("", Replacement.OriginalText, declarationType, ref replacementName, ref commentStart, ref commentEnd, false))
			{
				TypeCategory nameStyle = ConversionContext.Current.GetNameStyle(replacementName);
				scopeSpecifier = new ReplacementName(replacementName, false, false, nameStyle, false, commentStart, commentEnd);
			}
			else
				scopeSpecifier = Replacement;
			int oldLocation = start;
			ReplacementName.Apply(scopeSpecifier, ref code, ref start, ref beyondEnd, false, directivesOnly);
			// Keeps location aligned with the same text after Apply changes length before it.
			location = location + (start - oldLocation);

			if (directivesOnly)
				return;
			// For non-members, a successful member-access conversion finishes the work here.
			if (IsClassMember == false && MemberAccessConverter.TryConvert(scopeSpecifier, ref code, OriginalName, location, beyondEnd))
				return;
			// The type and qualifier step runs only if the original name still stands at location
			// after Apply.
			if (location < code.Length && TextSearch.IsIdentifierAt(code, location, OriginalName, false, true))
			{
				string newScopePrefix = "";
				if (ConvertedType.Length > 0)
				{
					// Qualification applies only to uses, since declarationType is empty, and only
					// when the converted type or the member is static.
					if (RequiresQualification && declarationType.Length == 0)
					{
						if (ConversionContext.Current.IsStaticType(ConvertedType) || ConversionContext.Current.IsStaticMemberOfType(OriginalName, ConvertedType))
						{
							if (IsClassMember)
								newScopePrefix = ClassName;
							else
								newScopePrefix = ClassNames.GlobalClass;
						}
					}
					// The name at location is replaced by ConvertedType, and any prefix is then
					// inserted in front of it.
					code = StringHelper.Replace(code, location, OriginalName.Length, ConvertedType);
				}
				else if (RequiresQualification && declarationType.Length == 0 && ConversionContext.Current.IsStaticMember(OriginalName))
				{
					if (IsClassMember)
						newScopePrefix = ClassName;
					else
						newScopePrefix = ClassNames.GlobalClass;
				}

				if (newScopePrefix.Length > 0)
				{
					code = code.Insert(location, newScopePrefix + ".");
					// Moves location past the inserted prefix. For example, a prefix "Foo" inserts
					// "Foo." and adds 4.
					location = location + (newScopePrefix + ".").Length;
				}
			}
		}
		/// <summary>
		/// Loop form of ReplaceSuffixedDeclaration: each match found by word search is checked for
		/// a suffixed declaration in scope, and location shifts by the change in end.
		/// </summary>
		private void ReplaceSuffixedUses(ref string code, DeclarationScope scope, string context, bool searchFlag)
		{
			int location = -1;
			while ((location = TextSearch.IndexOfWord(code, OriginalName, location + 1, true)) > -1)
			{
				if (AppCore.CancelRequested)
					return;
				CodeLine data = new CodeLine(OriginalName, true, false, false, -1, -1, false, false, false);
				
				string modifiedLocalVariableType;
				int end, top;
				string suffixSearchPattern;
				if (DeclarationFinder.FindSuffixedDeclaration(code, OriginalName, location, scope, ScopeName, NestingLevel, EnclosingScopes, out modifiedLocalVariableType, out end, out top, out suffixSearchPattern, false, context, data, searchFlag, CodeOrigin.UserCode, null, false, false, false, false))
				{
					int oldEnd = end;
					ReplacementName.Apply(Replacement, ref code, ref end, ref top, true, false);
					location = location + (end - oldEnd);
				}
			}
		}
		internal void ApplyRenames(IReadOnlyList<string> oldNames, IReadOnlyList<string> newNames)
		{
			// Lists of unequal length or null lists change nothing; names are matched by index.
			if (oldNames != null && newNames != null && oldNames.Count == newNames.Count)
			{
				for (int i = 0; i < oldNames.Count; i++)
				{
					// The first old name equal to the current replacement wins, and the method
					// returns at once.
					if (Replacement.Name == oldNames[i])
					{
						string variableName, commentStart, commentEnd;
						NameParser.SplitComments(newNames[i], out variableName, out commentStart, out commentEnd);
						// Comments split from the new name carry over, but the other replacement
						// flags reset to false.
						Replacement = new ReplacementName(variableName, false, false, ConversionContext.Current.GetNameStyle(variableName), false, commentStart, commentEnd);
						return;
					}
				}
			}
		}

		// Names the type registry and the namespace scope use for these members.
		internal string Name => OriginalName;
		internal bool IsStatic => IsClassMember;

		/// <summary>
		/// A private member, not inherited: the callers that register class members pass their
		/// private flag in the slot IsGlobal holds.
		/// </summary>
		internal bool IsPrivate => IsGlobal;

		/// <summary>
		/// The name the parameter has after renaming, "" when it keeps its own.
		/// </summary>
		internal string RenamedName => ConvertedType;

		/// <summary>
		/// Forwards to ReplaceDeclaration.
		/// </summary>
		internal bool TryUpdateQualifiedReference(ref string code, ref int position, string context, bool searchFlag, bool directivesOnly) => ReplaceDeclaration(ref code, ref position, context, searchFlag, directivesOnly);
		internal void UpdateMembers(ref string code, string context, bool searchFlag, bool directivesOnly) => ReplaceClassLevelUses(ref code, context, searchFlag, directivesOnly);
		internal void UpdateMembersForEnclosingType(ref string code, string classContext, string globalContext, bool searchFlag, bool directivesOnly) => ReplaceMemberUses(ref code, classContext, globalContext, searchFlag, directivesOnly);
		/// <summary>
		/// Forwards to ReplaceLocalUses, so the search runs at local scope.
		/// </summary>
		internal void UpdateGlobalMembers(ref string code, string context, bool searchFlag, bool directivesOnly) => ReplaceLocalUses(ref code, context, searchFlag, directivesOnly);
	}

}
