/*
 * Rewrites each use of one declared C++ variable or read/write property into its C# form, based on
 * the variable's type. The constructor classifies the type once from its name, generic arguments
 * and array dimensions, and looks the name up in AppData's known types to learn its operators,
 * indexers and base types. It also builds nested MemberTypeObject instances for array elements,
 * iterator elements and indexed elements. ConvertAccess is then given a line of code and the start
 * and end of one occurrence of the name. It walks through any subscripts to the element type each
 * one reaches and sends each step to the string, numeric, enum, container, iterator or smart
 * pointer rewriters. The code, start and end are passed by reference throughout, so each step
 * reads the offsets as earlier steps left them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.Http;

namespace CPlusToCSharpLogic
{
    // Class: MemberTypeObject
    //
    // Description: This holds info about a variable or read/write property, so how it is used and if it needs to be indirectly accessed (by pointer notation or custom dereference notation).
    //
    internal sealed class MemberTypeObject
    {
        /// <summary>
        /// Built last in the constructor from the final TypeName, after any known-type replacement.
        /// ConvertAccess calls QualifyAssignment on it once for each element level it converts.
        /// </summary>
        private readonly ValueQualifier scopeAndIndexing;
        private readonly bool isReference;
        private readonly bool isArray;
        /// <summary>
        /// True when the dimensions text holds a comma, as in "[,]". Such arrays skip
        /// ConvertPointerElementAccess in ConvertAccess, but jagged ones such as "[][]" do not.
        /// </summary>
        private readonly bool isMultiDimensionalArray;
        /// <summary>
        /// Handlers from TypeHandlerConversion for this type. When one of them applies to a use,
        /// ConvertAccess returns before any of the built-in category conversions run.
        /// </summary>
        private readonly IReadOnlyList<MemberReplacement> typeHandlers;
        private readonly bool isWrappedGenericType;
        private readonly bool isGenericValueContainer;
        /// <summary>
        /// Default-value text for the first generic argument. It is set only for wrapped generic
        /// types and generic value containers, and is passed to ConvertOptionalMember.
        /// </summary>
        private readonly string defaultTypeArgumentValue;
        private readonly bool isObject;
        private readonly bool isSystemType;
        private readonly bool isTuple;
        private readonly bool isCharEnumerator;
        /// <summary>
        /// Element type of an iterator: char for System.CharEnumerator, or the single generic
        /// argument of a container iterator. ConvertAccess recurses into it after converting the
        /// iterator use itself.
        /// </summary>
        private readonly MemberTypeObject elementType;
        private readonly bool isNumeric;
        /// <summary>
        /// Set only for the integral kinds Long, UnsignedLong and UnsignedInt. ConvertAccess then
        /// casts the name to int when it is the right operand of &lt;&lt; or &gt;&gt;.
        /// </summary>
        private readonly bool needsIntCast;
        private readonly bool isString;
        private readonly bool isComplex;
        /// <summary>
        /// Set for char pointers, strings, and non-enum types that LineClassifier does not treat as
        /// value types. It makes AdjustVariableUsage strip address-of and dereference around the
        /// name.
        /// </summary>
        private readonly bool needsReferenceHandling;
        private readonly IReadOnlyList<IndexerInfo> indexers;
        /// <summary>
        /// Number of '[' in ArrayDimensions: "[][]" gives 2 and "[,]" gives 1.
        /// GetIndexedElementType requires that many subscripts before it returns ArrayElementType.
        /// </summary>
        private readonly int jaggedDimensionCount;
        /// <summary>
        /// Arity passed to IsKnownType, so a generic name only matches a known type with the same
        /// number of arguments. It stays 0 when there are no generic arguments.
        /// </summary>
        private readonly int genericArgumentCount;
        /// <summary>
        /// The container and iterator flags below are written only by CategorizeType, which the
        /// constructor may call several times. Each call only sets flags to true, so flags from the
        /// type and from its base types add up.
        /// </summary>
        private bool isVector;
        private bool isLinkedListOrDeque;
        private bool isQueue;
        private bool isStack;
        private bool isMap;
        private bool isSet;
        private bool isException;
        private bool isContainerIterator;
        private bool isMapIterator;
        /// <summary>
        /// Element type reached by subscripting a generic type that Expressions.HasIndexer reports
        /// as indexable. It is built from the first generic argument.
        /// </summary>
        private MemberTypeObject originalIndexerType;

        /// <summary>
        /// Taken from the known type's HasCallOperator flag, and false for types not found by the
        /// lookup.
        /// </summary>
        public bool IsSmartPointer { get; }
        public bool IsPointer { get; }
        /// <summary>
        /// Both are copied from the known type's HasDereferenceOperator and HasArrowOperator for
        /// non-enum class types, then forced false for pointers. They choose the
        /// overloaded-operator rewrites when ConvertAccess runs with isIndirection.
        /// </summary>
        public bool UsesIndirection { get; }
        public bool UsesDereference { get; }
        public bool IsIterator { get; }
        public TypeCategory TypeKind { get; }
        public bool IsCharPointer { get; }
        public bool IsEnum { get; }

        /// <summary>
        /// Built from the name as passed in, before TypeName may be replaced by the known type's
        /// full name.
        /// </summary>
        public GenericTypeInfo TypeConversion { get; }

        /// <summary>
        /// Dimensions text such as "[]" or "[,]", and empty when not an array. Most checks in this
        /// class use Length &gt; 0 as the array test.
        /// </summary>
        public string ArrayDimensions { get; } = "";

        /// <summary>
        /// The same type with all dimensions removed, so "int[][]" yields a non-array "int". It is
        /// built only when ArrayDimensions is non-empty.
        /// </summary>
        public MemberTypeObject ArrayElementType { get; }

        /// <summary>
        /// Starts as the name passed in and becomes the known type's FullName when the lookup
        /// succeeds.
        /// </summary>
        public string TypeName { get; private set; } = "";
        /// <summary>
        /// True when the known type lists at least one indexer, or when
        /// ResolveIfThereIsOriginalContainedTemplateArgument finds an original indexer.
        /// SupportsIndexing reads it.
        /// </summary>
        public bool HasTypeArguments { get; private set; }
        public bool HasOriginalIndexer { get; private set; }

        public string GenericArguments { get; private set; } = "";

        public bool IsReference => isReference;

        /// <summary>
        /// The type as the caller wrote it (name, generic arguments and array dimensions), before
        /// TypeName is replaced by the name of a known type.
        /// </summary>
        public string OriginalText { get; }

        // Names used where this class describes the replacement of a renamed variable
        // (ReplacementName) and by the symbol tables.
        public string Name => TypeName;
        /// <summary>
        /// These return existing values unchanged, so a change to GenericArguments,
        /// ArrayDimensions, IsPointer, IsReference or IsCharPointer also changes what they return.
        /// </summary>
        public string CommentStart => GenericArguments;
        public string CommentEnd => ArrayDimensions;
        public bool AllowInDirectives => IsPointer;
        public bool AllowInMacros => IsReference;
        public bool ConvertSuffixedUses => IsCharPointer;

        /// <summary>
        /// The type is a fundamental type, which converts by a plain cast.
        /// </summary>
        public bool IsFundamentalType => TypeKind == TypeCategory.FundamentalType;

        /// <summary>
        /// A type the user code defines (class, struct or enum), as a fully qualified name names it.
        /// </summary>
        public bool IsClassOrEnumType => TypeKind == TypeCategory.ClassicUserDefinedType || TypeKind == TypeCategory.EnumType;

        /// <summary>
        /// Any type that is not fundamental: a user type, an enum, a function pointer type or a
        /// template type parameter.
        /// </summary>
        public bool IsNonFundamentalType => TypeKind != TypeCategory.None && TypeKind != TypeCategory.FundamentalType;

        /// <summary>
        /// An object whose type has generic arguments or array dimensions.
        /// </summary>
        public bool HasGenericArgumentsOrArrayDimensions => GenericArguments.Length > 0 || ArrayDimensions.Length > 0;

        /// <summary>
        /// Forwards every argument unchanged to ConvertAccess.
        /// </summary>
        public static void Apply(MemberTypeObject memberType, ref string code, ref int start, ref int end, bool suppressAssignmentRewrite, bool isIndirection) =>
            ConvertAccess(memberType, ref code, ref start, ref end, suppressAssignmentRewrite, isIndirection);

        /// <summary>
        /// Classifies the type in a fixed order: argument counts, known-type lookup, handlers,
        /// category flags, pointer state, then the indexing helper and array element type. Later
        /// steps read TypeName as replaced by the lookup.
        /// </summary>
        public MemberTypeObject(string typeName, bool isPointer, bool isReference, TypeCategory typeKind, bool isCharPointer, string genericArguments, string arrayDimensions)
        {
            // Captured before the lookup, so "vector" + "<int>" gives "vector<int>" even when
            // TypeName is later qualified.
            OriginalText = typeName + genericArguments + arrayDimensions;
            TypeConversion = new GenericTypeInfo(typeName, genericArguments);

            TypeName = typeName;
            this.GenericArguments = genericArguments;

            if (GenericArguments.Length > 0)
            {
                genericArgumentCount = GenericArgumentHelpers.CountArguments(GenericArguments);
            }

            if (arrayDimensions.Length > 0)
            {
                ArrayDimensions = arrayDimensions;
                jaggedDimensionCount = TextEdit.CountChar(ArrayDimensions, '[');
            }

            UserCode typeInfo;
            // The lookup matches on name and genericArgumentCount. Later code tests typeInfo for
            // null as well as isKnownType.
            bool isKnownType = AppData.Instance.IsKnownType(TypeName, genericArgumentCount, out typeInfo);

            IReadOnlyList<BaseTypeInfo> templateParameters;
            if (isKnownType)
            {
                // Replacing the name here means the handlers, the System/std checks and
                // CategorizeType below all see the full name.
                TypeName = typeInfo.FullName;
                IsSmartPointer = typeInfo.HasCallOperator;
                templateParameters = typeInfo.BaseTypes;
            }
            else
                templateParameters = null;

            // Handlers are looked up with the final name and the known type's base types, which
            // are null for unknown types.
            typeHandlers = TypeHandlerConversion.GetTypeHandlers(TypeName, GenericArguments, templateParameters);

            // Used below to limit the Complex and Tuple matches and to skip base-type
            // categorization for library types.
            bool isUsingCSharpSystemNamespace = TextEdit.StartsWithCode(TypeName, "std::") || TextEdit.StartsWithCode(TypeName, "System.");

            if (ArrayDimensions.Length > 0)
            {
                isArray = true;
                isMultiDimensionalArray = ArrayDimensions.IndexOf(',') > -1;
            }

            TypeKind = typeKind;
            IsCharPointer = isCharPointer;
            if (IsCharPointer)
                needsReferenceHandling = true;

            // A primitive kind is parsed only for unknown names that have no generic arguments and
            // no dimensions. For example, an unknown "int" is parsed, while "vector<int>" and any
            // known type give None.
            PrimitiveType cplusType = isKnownType ? PrimitiveType.None : this.ArrayDimensions.Length > 0 || this.GenericArguments.Length > 0 ? PrimitiveType.None : TypeInference.ParseTypeName(TypeName);
            // The whole classification below is skipped for arrays. They rely on isArray,
            // ArrayDimensions and ArrayElementType instead.
            if (this.ArrayDimensions.Length == 0)
            {
                if (cplusType != PrimitiveType.None)
                {
                    isNumeric = TypeInference.IsIntegral(cplusType);
                    // Only these three integral kinds get the int cast for shift operands.
                    if (isNumeric && (cplusType == PrimitiveType.Long || cplusType == PrimitiveType.UnsignedLong || cplusType == PrimitiveType.UnsignedInt))
                        needsIntCast = true;
                }

                // Double and Float reach the empty case and get no flags, so they receive neither
                // the numeric casts nor the string handling.
                if (!isNumeric)
                {
                    switch (cplusType)
                    {
                        case PrimitiveType.Double:
                        case PrimitiveType.Float:
                            break;
                        case PrimitiveType.String:
                            isString = true;
                            needsReferenceHandling = true;
                            break;
                        // The chain stops at the first match, so a type cannot be both complex and
                        // object, or both a wrapped generic type and a value container.
                        default:
                            if (isUsingCSharpSystemNamespace && TypeName == "System.Numerics.Complex")
                                isComplex = true;
                            else if (TypeName == "object")
                                isObject = true;
                            else if (TypeName == "System.Type")
                                isSystemType = true;
                            else if (GenericArguments.Length > 0 && TypeInference.IsWrapperType(TypeName))
                                isWrappedGenericType = true;
                            else if (GenericArguments.Length > 0 && LineClassifier.IsSingleValueContainer(TypeName))
                            {
                                // Flagged only when the first generic argument is a value type
                                // according to TypeInference. Otherwise no flag is set and the
                                // branch ends.
                                if (TypeInference.IsValueType(GenericArgumentHelpers.GetFirstArgument(GenericArguments)))
                                    isGenericValueContainer = true;
                            }
                            else if (!IsCharPointer)
                            {
                                // IsEnum needs a successful lookup whose Kind is EnumType, so an
                                // unknown name is never an enum here.
                                IsEnum = isKnownType && typeInfo.Kind == global::TypeKind.EnumType;
                                if (!IsEnum) //indirection level handled separately
                                {
                                    // Any class type that LineClassifier does not see as a value
                                    // type gets the address-of and dereference stripping.
                                    needsReferenceHandling = !LineClassifier.IsValueTypeName(TypeName);
                                    if (typeInfo != null)
                                    {
                                        UsesIndirection = typeInfo.HasDereferenceOperator;
                                        UsesDereference = typeInfo.HasArrowOperator;
                                    }
                                }
                            }

                            // Both cases carry a default value for their first generic argument,
                            // which is later used by ConvertOptionalMember.
                            if (isWrappedGenericType || isGenericValueContainer)
                            {
                                string genericArgs = GenericArgumentHelpers.GetFirstArgument(this.GenericArguments);
                                defaultTypeArgumentValue = CodeHelpers.GetDefaultValue(genericArgs, "", false);
                            }

                            break;
                    }
                }

                // The second stage runs only for names without a primitive kind that are neither
                // enums nor wrapped generics. Strings therefore never reach it, because they parse
                // as PrimitiveType.String.
                if (cplusType == PrimitiveType.None && !IsEnum && !isWrappedGenericType)
                {
                    if (TypeName == "System.CharEnumerator")
                    {
                        isCharEnumerator = true;
                    }
                    else if (isUsingCSharpSystemNamespace && TypeName == "System.Tuple")
                        isTuple = true;
                    else
                    {
                        // The outer name is categorized first, then each entry of the known type's
                        // BaseTypes when the name is outside System and std. A flag matched by a
                        // base type name is therefore set on this object as well.
                        CategorizeType(TypeName);
                        if (!isUsingCSharpSystemNamespace && templateParameters != null)
                        {
                            foreach (BaseTypeInfo p in templateParameters)
                            {
                                this.CategorizeTemplateParameter(p);
                            }
                        }
                    }

                    // IsIterator covers both container iterators and System.CharEnumerator.
                    IsIterator = isContainerIterator || isCharEnumerator;
                    if (isCharEnumerator)
                        elementType = new MemberTypeObject("char", false, false, TypeCategory.FundamentalType, false, "", "");
                    else if (isContainerIterator && GenericArguments.Length > 0 && GenericArgumentHelpers.CountArguments(GenericArguments) == 1)
                    {
                        // Exactly one argument is required, so the last argument is also the first
                        // one.
                        string templateArg = GenericArgumentHelpers.GetLastArgument(GenericArguments);

                        elementType = new MemberTypeObject(templateArg, false, false, AppData.Instance.GetConditionalAccessConstCase(templateArg), false, "", "");
                    }

                    if (typeInfo != null)
                        indexers = typeInfo.Indexers;
                    else
                        indexers = null;

                    // At this point HasTypeArguments reflects only the known indexers. The call
                    // that follows may also set it to true.
                    HasTypeArguments = indexers != null && indexers.Count > 0;
                    ResolveIfThereIsOriginalContainedTemplateArgument();
                }
            }

            // The IntPtr and UIntPtr primitive kinds count as pointers even when isPointer is
            // false.
            IsPointer = isPointer || cplusType == PrimitiveType.IntPtr || cplusType == PrimitiveType.UIntPtr;

            this.isReference = isReference;

            // This runs after classification, which may have set these flags from the known type's
            // operators. A pointer therefore never takes the overloaded * and -> rewrites.
            if (IsPointer)
            {
                UsesIndirection = false;
                UsesDereference = false;
            }

            scopeAndIndexing = new ValueQualifier(TypeName, GenericArguments, ArrayDimensions, IsPointer);

            if (ArrayDimensions.Length > 0)
            {
                // The element gets the same flags but no dimensions, and goes through the full
                // classification, so for example a string array's element is a string.
                ArrayElementType = new MemberTypeObject(TypeName, isPointer, isReference, typeKind, isCharPointer, this.GenericArguments, "");
            }
        }

        public bool SupportsIndexing
        {
            // True for strings, arrays, char pointers, or types with known or original indexers.
            get { return isString || ArrayDimensions.Length > 0 || HasTypeArguments || IsCharPointer; }
        }

        public bool IsClassicUserDefinedValue
        {
            // A class value: neither a pointer nor an array.
            get { return !IsPointer && ArrayDimensions.Length == 0 && TypeKind == TypeCategory.ClassicUserDefinedType; }
        }

        /// <summary>
        /// Categorizes one base type entry, then recurses through the BaseTypes of that entry's own
        /// known type.
        /// </summary>
        void CategorizeTemplateParameter(BaseTypeInfo templateParameter)
        {
            if (templateParameter != null)
            {
                this.CategorizeType(templateParameter.QualifiedName);

                UserCode nestedTypeInfo;
                // Recursion happens only for names outside System. and std:: that are known with
                // matching arity and have a non-null BaseTypes list.
                if (!TextEdit.StartsWithCode(templateParameter.QualifiedName, "System.") && !TextEdit.StartsWithCode(templateParameter.QualifiedName, "std::") && AppData.Instance.IsKnownType(templateParameter.QualifiedName, templateParameter.TemplateArity, out nestedTypeInfo) && nestedTypeInfo.BaseTypes != null)
                {
                    foreach (BaseTypeInfo p in nestedTypeInfo.BaseTypes)
                    {
                        // Entries with the same name and arity as the type being walked are
                        // skipped.
                        if (nestedTypeInfo.Name != p.Name || nestedTypeInfo.TemplateArity != p.TemplateArity)
                        {
                            // Recursion stops as soon as a cancellation has been requested.
                            if (AppCore.CancelRequested) // recursive/cyclical structure
                                return;
                            CategorizeTemplateParameter(p);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// System.Exception is checked first and ends the call. Otherwise the container kind is
        /// tried, and only when there is none is the iterator kind tried.
        /// </summary>
        void CategorizeType(string typeName)
        {
            if (typeName == "System.Exception")
            {
                isException = true;
                return;
            }

            var stlCategory = CollectionTypes.GetCollectionKind(typeName);
            switch (stlCategory)
            {
                case StlContainerKind.STLLinkedList:
                case StlContainerKind.STLDeque:
                    isLinkedListOrDeque = true;
                    break;
                case StlContainerKind.STLMap:
                case StlContainerKind.STLUnorderedMap:
                    isMap = true;
                    break;
                case StlContainerKind.STLQueue:
                    isQueue = true;
                    break;
                case StlContainerKind.STLSet:
                case StlContainerKind.STLUnorderedSet:
                    isSet = true;
                    break;
                case StlContainerKind.STLStack:
                    isStack = true;
                    break;
                case StlContainerKind.STLVector:
                    isVector = true;
                    break;
                case StlContainerKind.None:
                {
                    // Deque iterators and names of no kind set no flag.
                    var iteratorCategory = CollectionTypes.GetIteratorKind(typeName);

                    switch (iteratorCategory)
                    {
                        case StlContainerKind.STLVector:
                        case StlContainerKind.STLLinkedList:
                        case StlContainerKind.STLStack:
                        case StlContainerKind.STLQueue:
                        case StlContainerKind.STLSet:
                        case StlContainerKind.STLUnorderedSet:
                            isContainerIterator = true;
                            break;
                        // Map iterators also set isMapIterator, which ConvertIteratorUsage
                        // receives.
                        case StlContainerKind.STLMap:
                        case StlContainerKind.STLUnorderedMap:
                            isContainerIterator = true;
                            isMapIterator = true;
                            break;
                        case StlContainerKind.None:
                        case StlContainerKind.STLDeque:
                            break;
                        default:
                            break;
                    }

                    break;
                }
                default:
                    break;
            }
        }

        /// <summary>
        /// Indicates if the element type reached through the original indexer is an enum.
        /// </summary>
        public bool OriginalIndexerIsEnum
        {
            get { return originalIndexerType != null && originalIndexerType.IsEnum; }
        }

        /// <summary>
        /// Indicates if the element type reached through the original indexer is an array.
        /// </summary>
        public bool OriginalIndexerIsArray
        {
            get { return this.originalIndexerType != null && this.originalIndexerType.ArrayDimensions.Length > 0; }
        }

        /// <summary>
        /// Indicates if the element type reached through the original indexer is a pointer.
        /// </summary>
        public bool OriginalIndexerIsPointer
        {
            get { return this.originalIndexerType != null && this.originalIndexerType.IsPointer; }
        }

        /// <summary>
        /// Shared by all instances. It is set while the indexer element type is being constructed,
        /// and it makes a nested constructor skip its own indexer element resolution. It is true
        /// when the element's unqualified name matches the outer TypeName.
        /// </summary>
        private static bool resolvingTypeArgument = false;

        /// <summary>
        /// Covers two cases. Generic types that Expressions.HasIndexer reports get
        /// originalIndexerType from their first argument. Non-generic types with known indexers get
        /// typeArgumentIndexerType from the ElementType of the first indexer.
        /// </summary>
        void ResolveIfThereIsOriginalContainedTemplateArgument()
        {
            if (GenericArguments.Length > 0)//original type can be indexed in original because container type or custom type defining op[]
            {
                this.HasOriginalIndexer = Expressions.HasIndexer(TypeName);

                if (this.HasOriginalIndexer)
                {
                    string templateArg = GenericArgumentHelpers.GetFirstArgument(this.GenericArguments);
                    // With an empty first argument there is no element type, so the indexer flag
                    // is cleared again.
                    if (templateArg.Length == 0)
                    {
                        this.HasOriginalIndexer = false;
                        return;
                    }

                    this.HasTypeArguments = true;

                    string indexerTypeName;
                    string indexerGenericArguments;
                    string indexerArrayDimensions;
                    // The argument is split into name, generic arguments and dimensions, so the
                    // element type gets its own full classification.
                    GenericArgumentHelpers.SplitTypeName(templateArg, out indexerTypeName, out indexerGenericArguments, out indexerArrayDimensions);
                    TypeCategory indexerTypeKind = AppData.Instance.GetConditionalAccessConstCase(indexerTypeName);

                    originalIndexerType = new MemberTypeObject(indexerTypeName, false, false, indexerTypeKind, false, indexerGenericArguments, indexerArrayDimensions);
                    return;
                }
            }
            else if (HasTypeArguments && !resolvingTypeArgument && indexers != null)
            {
                string standardTypeName, standardGenericArguments, standardArrayDimensions;
                // Only the first known indexer is used, even when the type has several.
                GenericArgumentHelpers.SplitTypeName(indexers[0].ElementType, out standardTypeName, out standardGenericArguments, out standardArrayDimensions);

                string standardNameForOuterType = Identifiers.UnqualifiedName(standardTypeName);
                // For example, TypeName "A.Node" with element type "Node" sets the flag, so the
                // nested "Node" constructor does not resolve its own indexer element.
                resolvingTypeArgument = TypeName == standardNameForOuterType || TextEdit.EndsWithCode(TypeName, "." + standardNameForOuterType);
                try
                {
                    TypeCategory typeArgumentKind = AppData.Instance.GetConditionalAccessConstCase(standardTypeName);
                    this.typeArgumentIndexerType = new MemberTypeObject(standardTypeName, false, false, typeArgumentKind, false, standardGenericArguments, standardArrayDimensions);
                }
                finally
                {
                    // The flag is reset even when the nested constructor throws.
                    resolvingTypeArgument = false;
                }
            }
        }

        /// <summary>
        /// Element type reached through the first known indexer of a non-generic type. It stays
        /// null otherwise.
        /// </summary>
        MemberTypeObject typeArgumentIndexerType = null;

        /// <summary>
        /// Reads one subscript after position, appends it to accessText, moves position past it,
        /// and returns the element type with its kind. Arrays are tried first, then original
        /// indexers, then known indexers. It returns null when no subscript follows.
        /// </summary>
        private MemberTypeObject GetIndexedElementType(ref string code, ref string accessText, ref int position, out IndexedTypeKind referenceKind)
        {
            referenceKind = IndexedTypeKind.None;
            if (ArrayDimensions.Length > 0)
            {
                if (position < code.Length && LineText.NextNonSpaceChar(code, position) == '[')
                {
                    int index = code.IndexOf('[', position);
                    char nextChar = LineText.NextNonSpaceChar(code, index + 1);
                    // Empty brackets, or brackets that open with ',' or '[', are not element
                    // accesses and lead to null.
                    if (nextChar != ']' && nextChar != ',' && nextChar != '[')
                    {
                        int end, matchedCount;
                        // For a "[][]" array, "a[i][j]" must match 2 subscripts.
                        end = Brackets.FindSubscriptsEnd(code, index, this.jaggedDimensionCount, out matchedCount);
                        if (end > -1)
                        {
                            // Position moves past whatever was matched even when fewer subscripts
                            // than dimensions were found. In that case null is returned.
                            position = end + 1;

                            if (matchedCount == this.jaggedDimensionCount)
                            {
                                accessText = accessText + code.Substring(index, 1 + end - index);

                                if (ArrayElementType != null)
                                {
                                    referenceKind = IndexedTypeKind.ArrayObjectType;
                                    return ArrayElementType;
                                }

                                return null;
                            }
                        }
                    }
                }
            }
            else if (HasOriginalIndexer)
            {
                if (originalIndexerType == null)
                    return null;

                if (position < code.Length && LineText.NextNonSpaceChar(code, position) == '[')
                {
                    int index = code.IndexOf('[', position);
                    int end = Brackets.FindClosing(code, index);
                    if (end > -1)
                    {
                        // Here the appended text starts at position, so any spaces before '[' are
                        // included. In the array case it starts at the bracket.
                        accessText = accessText + code.Substring(position, 1 + end - position);
                        position = end + 1;
                        referenceKind = IndexedTypeKind.ListObjectType;
                        return originalIndexerType;
                    }
                }
            }
            else if (typeArgumentIndexerType != null && position < code.Length && LineText.NextNonSpaceChar(code, position) == '[')
            {
                int index = code.IndexOf('[', position);
                // Empty "[]" is not treated as an access through the indexer.
                if (LineText.NextNonSpaceChar(code, index + 1) != ']')
                {
                    int end = Brackets.FindClosing(code, index);
                    if (end > -1)
                    {
                        accessText = accessText + code.Substring(position, 1 + end - position);
                        position = end + 1;

                        referenceKind = IndexedTypeKind.NonGenericTypeWithIndexer;
                        return this.typeArgumentIndexerType;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// This translates access to a C++ container type indexer into the emulated C# style.
        /// </summary>
        public static void ConvertAccess(MemberTypeObject memberType, ref string code, ref int start, ref int end, bool suppressAssignmentRewrite, bool isIndirection)
        {
            // For a name inside quotes, the range is widened to cover the quotes. The finally
            // block narrows it again on every exit, including early returns.
            bool isQuoted = LineText.IsQuoted(code, start, end);
            if (isQuoted)
            {
                //want to get to the outside of the quotes
                end = end + 1;
                start = start - 1;
            }

            try
            {
                // The name is read once. Each later pass of the loop appends the subscript it
                // steps through, so "a" can become "a[i]".
                string name = code.Substring(start, end - start);

                if (!isIndirection)
                {
                    if (AppCore.CancelRequested)
                        return;

                    int indexStart, indexEnd;
                    // When a subscript lies in the range, it is converted first by a recursive
                    // call with the same type. The name is then found again because that
                    // conversion may have moved or changed it.
                    if (ControlStatementParser.FindSubscript(code, start, end, out indexStart, out indexEnd))
                    {
                        int afterIndexEnd = indexEnd + 1;
                        ConvertAccess(memberType, ref code, ref indexStart, ref afterIndexEnd, false, false);

                        int newIndex = LineText.IndexOfWord(code, name, start, true);

                        // If the name is no longer at start, the offsets are moved to its new
                        // place (when it is found) and nothing more is converted.
                        if (newIndex != start)
                        {
                            if (newIndex > -1)
                            {
                                start = newIndex;
                                end = (start + name.Length);
                            }

                            return;
                        }
                    }
                }

                // The first pass converts the variable itself. Each later pass steps through one
                // subscript to the element type and converts that. The loop ends when no element
                // type is found, when a converter returns, or when the current type has no array,
                // original indexer or known indexer.
                bool doResolve = true;
                while (doResolve || memberType.HasOriginalIndexer
                                 || memberType.typeArgumentIndexerType != null
                                 || memberType.ArrayDimensions.Length > 0)
                {
                    if (!doResolve)
                    {
                        IndexedTypeKind referenceKind;
                        memberType = memberType.GetIndexedElementType(ref code, ref name, ref end, out referenceKind);
                        if (memberType == null)
                        {
                            return;
                        }
                    }
                    else
                        doResolve = false;

                    // With isIndirection, only the overloaded * and -> rewrites are applied, and
                    // only for non-pointer types.
                    if (isIndirection)
                    {
                        if (!memberType.IsPointer)
                        {
                            if (memberType.UsesIndirection)
                            {
                                TypeHandlerConversion.ConvertOverloadedIndirection(ref code, name, memberType.TypeName, "indirection", false, ref start, ref end);
                            }

                            if (memberType.UsesDereference)
                            {
                                TypeHandlerConversion.ConvertOverloadedArrow(ref code, memberType.TypeName, "dereference", end);
                            }
                        }
                    }
                    else
                    {
                        // Single-dimensional and jagged arrays, and char pointers, get the element
                        // access rewrite. Multi-dimensional arrays do not.
                        if ((memberType.ArrayDimensions.Length > 0 && !memberType.isMultiDimensionalArray) || memberType.IsCharPointer)
                        {
                            TypeHandlerConversion.ConvertPointerElementAccess(ref code, name, ref start, ref end);
                        }

                        AdjustVariableUsage(ref code, memberType, name, ref start, ref end);

                        memberType.scopeAndIndexing.QualifyAssignment(ref code, ref start, ref end);

                        // For arrays, the array member rewrites are tried. Otherwise the loop
                        // continues so the next pass can step into a following subscript. When end
                        // is already at the end of the code, that next pass finds no subscript and
                        // the call ends.
                        if (memberType.ArrayDimensions.Length > 0)
                        {
                            if (end >= code.Length)
                                continue;

                            if (StandardLibraryConversion.ConvertArrayMember(ref code, name, start, end))
                                return;

                            if (TypeHandlerConversion.ConvertArrayMemberCall(ref code, name, memberType.TypeName, start))
                                return;

                            continue;
                        }

                        MemberReplacement matchedHandler;
                        // A matching type handler takes over the use entirely and ends the call.
                        if (memberType.typeHandlers != null && CustomReplacements.ApplyMemberReplacement(ref code, memberType.typeHandlers, name, ref start, ref end, out matchedHandler))
                            return;

                        // The shift-operand cast runs before the enum operand cast, and both can
                        // apply to the same use.
                        if (memberType.isNumeric)
                        {
                            if (memberType.needsIntCast)
                            {
                                AddShiftOperandIntCast(ref code, ref start, ref end);
                            }
                            AddNumericOperandCast(ref code, memberType.TypeName, ref start, ref end);
                        }
                        else if (memberType.IsEnum)
                            AddEnumIndexCast(ref code, name, ref start, ref end);

                        // Only one category rewrite runs per pass, chosen in this order.
                        if (memberType.isString || memberType.IsCharPointer)
                        {
                            ConvertStringUsage(ref code, memberType.isString, memberType.IsCharPointer, memberType.IsPointer, suppressAssignmentRewrite, name, ref start, ref end);
                        }
                        else if (memberType.isComplex)
                        {
                            StandardLibraryConversion.ConvertComplexFunction(ref code, name, ref start, ref end);
                        }
                        else if (memberType.isObject)
                        {
                            StandardLibraryConversion.ConvertTypeidMember(ref code, ref end);
                        }
                        else if (memberType.isSystemType)
                        {
                            StandardLibraryConversion.ConvertTypeInfoMember(ref code, ref end);
                        }
                        else if (memberType.isVector)
                        {
                            StandardLibraryConversion.ConvertVectorMember(ref code, name, memberType.GenericArguments, ref start, ref end);
                        }
                        else if (memberType.isLinkedListOrDeque)
                        {
                            StandardLibraryConversion.ConvertListMember(ref code, name, memberType.GenericArguments, ref start, ref end);
                        }
                        else if (memberType.isQueue)
                        {
                            StandardLibraryConversion.ConvertQueueMember(ref code, memberType.GenericArguments, ref start, ref end);
                        }
                        else if (memberType.isStack)
                        {
                            StandardLibraryConversion.ConvertStackMember(ref code, memberType.GenericArguments, ref start, ref end);
                        }
                        else if (memberType.isMap)
                        {
                            StandardLibraryConversion.ConvertMapMember(ref code, name, ref start, ref end);
                        }
                        else if (memberType.isSet)
                        {
                            StandardLibraryConversion.ConvertSetMember(ref code, name, ref start, ref end);
                        }
                        else if (memberType.isContainerIterator || memberType.isCharEnumerator)
                        {
                            StandardLibraryConversion.ConvertIteratorUsage(ref code, name, memberType.isCharEnumerator, memberType.isMapIterator, ref start, ref end);

                            if (memberType.elementType != null)
                            {
                                // When the iterator use is followed by ".Current", the element
                                // conversion covers that suffix through a local end. The caller's
                                // end is not moved past ".Current".
                                if (end < code.Length && LineText.MatchesAt(code, end, ".Current", false, true))
                                {
                                    int currentEnd = end + ".Current".Length;
                                    MemberTypeObject.ConvertAccess(memberType.elementType, ref code, ref start, ref currentEnd, suppressAssignmentRewrite, isIndirection);
                                }
                                else
                                    MemberTypeObject.ConvertAccess(memberType.elementType, ref code, ref start, ref end, suppressAssignmentRewrite, isIndirection);
                            }
                        }
                        else if (memberType.isException)
                        {
                            StandardLibraryConversion.ConvertExceptionMember(ref code, end);
                        }
                        else if (memberType.isTuple)
                        {
                            StandardLibraryConversion.ConvertPairMember(ref code, name, memberType.GenericArguments, ref start, ref end);
                        }
                        else if (memberType.isGenericValueContainer)
                        {
                            StandardLibraryConversion.ConvertOptionalMember(ref code, name, memberType.defaultTypeArgumentValue, ref start, ref end);
                        }
                        else if (memberType.IsSmartPointer)
                        {
                            TypeHandlerConversion.ConvertSmartPointerMember(ref code, end);
                        }
                    }
                }
            }
            finally
            {
                // Removing the widening restores the caller's view of the range without the
                // quotes.
                if (isQuoted)
                {
                    start = start + 1;
                    end = end - 1;
                }
            }
        }

        /// <summary>
        /// Applies the type-independent adjustments in order: parentheses, array spacing, array
        /// pointer use, initialization detection, address-of removal, copy conversions, then
        /// reference stripping.
        /// </summary>
        private static void AdjustVariableUsage(ref string code, MemberTypeObject memberType, string name, ref int start, ref int end)
        {
            Expressions.StripParenthesesAroundName(ref code, name);

            if (memberType.isArray)
            {
                // "a[0]=1" becomes "a[0] =1", so later matches can rely on a space before the
                // assignment.
                code = LineText.ReplaceText(code, "]=", "] =", true, true);
            }
            if (memberType.isArray)
            {
                PointerArrayConversion.ConvertArrayPointerUse(ref code, name, ref start, ref end);
            }

            bool arrayedInitialization = false;
            if (memberType.IsPointer || memberType.isString || memberType.isArray)
            {
                // The result also lets a pointer take the copy conversions below.
                arrayedInitialization = PointerArrayConversion.IsArrayInitialization(ref code, name, memberType.isString || memberType.isArray, ref start, ref end);
            }
            if (memberType.isArray)
            {
                PointerArrayConversion.RemoveAddressOfAndDereference(ref code, name, ref start, ref end);
            }

            // Copy conversions are limited to types that are not strings, arrays, references or
            // char pointers. Among pointers, only an arrayed initialization, "this" or "base"
            // qualifies.
            if (!memberType.isString && !memberType.isArray && !memberType.isReference && !memberType.IsCharPointer)
            {
                if (arrayedInitialization || !memberType.IsPointer || name == "this" || name == "base")
                {
                    if (Options.Current.ConvertCopyInitialization)
                    {
                        // The statement must begin with the name, and with all whitespace removed
                        // it must start with the name followed by '='.
                        if (string.IsNullOrWhiteSpace(code.Substring(0, start)) && LineText.MatchesAt(TextEdit.RemoveWhitespace(code), 0, name + "=", false, true))
                        {
                            TypeHandlerConversion.ConvertCopyAssignment(ref code, name, memberType.TypeKind, memberType.IsPointer, memberType.TypeName, memberType.GenericArguments, arrayedInitialization);
                        }
                        else if (code.Substring(0, start).Trim() == Keywords.Return && LineText.NextNonSpaceChar(code, end) == ';')
                        {
                            TypeHandlerConversion.ConvertCopyReturn(ref code, name, memberType, ref start, ref end);
                        }
                    }
                }
            }

            if (memberType.needsReferenceHandling)
            {
                PointerArrayConversion.RemoveAddressOfAndDereference(ref code, name, ref start, ref end);
            }
        }

        /// <summary>
        /// Runs in order: char pointer arithmetic, string members and comparisons (ending the call
        /// if a comparison was handled), element assignment through ChangeCharacter, and then char
        /// pointer dereference.
        /// </summary>
        private static void ConvertStringUsage(ref string code, bool isString, bool isCharPointer, bool isPointer, bool suppressAssignmentRewrite, string name, ref int start, ref int end)
        {
            if (isCharPointer && !suppressAssignmentRewrite)
            {
                ConvertCharPointerArithmetic(ref code, name, start, end);
            }

            if (isString)
            {
                StandardLibraryConversion.ConvertStringMember(ref code, name, ref start, ref end);

                if (ConvertStringComparison(ref code, name, start, end))
                    return;
            }

            // For example, "s[2] = 'x';" is rewritten here, while "s[2] == 'x'" fails the second
            // check and is left alone.
            if (!isPointer && !suppressAssignmentRewrite && LineText.NextNonSpaceChar(code, end) == '[')
            {
                int openIndex = code.IndexOf('[', end);
                int closeIndex = Brackets.FindClosing(code, openIndex);
                if (closeIndex > -1 && closeIndex + 1 < code.Length && LineText.NextNonSpaceChar(code, closeIndex + 1) == '=')
                {
                    int eqIndex = code.IndexOf('=', closeIndex + 1);
                    if (eqIndex + 1 < code.Length && LineText.NextNonSpaceChar(code, eqIndex + 1) != '=')
                    {
                        ConvertCharacterAssignment(ref code, name, openIndex, closeIndex);
                        return;
                    }
                }
            }

            if (isCharPointer)
            {
                TypeHandlerConversion.ConvertCharPointerDereference(ref code, ref start, ref end);
            }
        }

        /// <summary>
        /// Rewrites "a &lt; b" as "string.CompareOrdinal(a, b) &lt; 0", and does the same for
        /// &lt;=, &gt; and &gt;=. It returns true once an operator is accepted, even when the right
        /// side is null and the comparison is kept as written.
        /// </summary>
        private static bool ConvertStringComparison(ref string code, string name, int start, int end)
        {
            if (end < code.Length)
            {
                // When the text before the name ends with ')', nothing is rewritten.
                if (code.Substring(0, start).EndsWith(')'))
                {
                    return false;
                }
                string comparisonType = "";
                char currentChar = LineText.NextNonSpaceChar(code, end);
                if (currentChar == '<')
                {
                    // "<<" is not a comparison, so nothing is done.
                    if (LineText.MatchesAt(code, end, "<<", true, true))
                    {
                        return false;
                    }
                    code = LineText.ReplaceText(code, name + "<", name + " <", false, true);
                    if (end < code.Length && LineText.MatchesAt(code, end, "<=", true, true))
                    {
                        comparisonType = "<=";
                    }
                    else
                    {
                        comparisonType = "<";
                    }
                }
                else if (currentChar == '>')
                {
                    if (LineText.MatchesAt(code, end, ">>", true, true))
                    {
                        return false;
                    }
                    char beforeChar;
                    if (start > 0)
                    {
                        beforeChar = LineText.PreviousNonSpaceChar(code, start - 1);
                    }
                    else
                    {
                        beforeChar = '\0';
                    }
                    // A '>' after a name preceded by '<' or ',' is left alone, as in text of the
                    // form X<name>.
                    if (beforeChar != '<' && beforeChar != ',')
                    {
                        code = LineText.ReplaceText(code, name + ">", name + " >", false, true);
                        if (end < code.Length && LineText.MatchesAt(code, end, ">=", true, true))
                        {
                            comparisonType = ">=";
                        }
                        else
                        {
                            comparisonType = ">";
                        }
                    }
                }
                if (comparisonType.Length > 0)
                {
                    if (start > 0)
                    {
                        char charToCheck = LineText.PreviousNonSpaceChar(code, start - 1);
                        // A name that follows one of these operator characters is not rewritten.
                        if (precedingOperatorChars.Contains(charToCheck))
                        {
                            return false;
                        }
                    }
                    // For "a <b" with the name at 0 to 1, this is 1 + 1 + 1 = 3, which holds 'b',
                    // so a space is inserted to give "a < b".
                    int afterComparisonTypeSpot = end + 1 + comparisonType.Length;
                    if (code[afterComparisonTypeSpot] != ' ')
                    {
                        code = code.Insert(afterComparisonTypeSpot, " ");
                    }

                    int spot = TextEdit.IndexOfText(code, comparisonType, end);
                    string possibleComparisonVariable = Expressions.ExpressionAfter(code, spot + comparisonType.Length - 1, ExpressionOptions.None);

                    if (possibleComparisonVariable.Trim() != "null")
                    {
                        int endOfVariablePos = TextEdit.IndexOfText(code, possibleComparisonVariable, spot) + possibleComparisonVariable.Length;
                        // The range from the name through the right operand is replaced, turning
                        // "a < b" into "string.CompareOrdinal(a, b) < 0".
                        code = TextEdit.ReplaceRange(code, start, endOfVariablePos - start, "string.CompareOrdinal(" + name + ", " + possibleComparisonVariable.Trim() + ") " + comparisonType + " 0");
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Casts the name to int when it is a subscript, either right after '[' or after ',' with
        /// ']' following. For example, "arr[color]" becomes "arr[(int)color]", and the name's
        /// offsets are then found again.
        /// </summary>
        private static void AddEnumIndexCast(ref string code, string name, ref int start, ref int end)
        {
            bool result = false;
            if (start > 0)
            {
                if (LineText.PreviousNonSpaceChar(code, start - 1) == '[')
                {
                    result = true;
                }
                else if (LineText.PreviousNonSpaceChar(code, start - 1) == ',' && end < code.Length && LineText.NextNonSpaceChar(code, end) == ']')
                {
                    result = true;
                }
            }

            if (result)
            {
                code = code.Insert(start, "(int)");
                start = LineText.IndexOfWord(code, name, start, true);
                end = start + name.Length;
            }
        }

        private static void AddShiftOperandIntCast(ref string code, ref int start, ref int end)
        {
            // Fewer than three characters before the name cannot hold a left operand and a
            // two-character operator, so nothing is done.
            if (start < 3)
                return;

            string ss = code.Substring(0, start).TrimEnd();
            if (TextEdit.EndsWithCode(ss, "<<") || TextEdit.EndsWithCode(ss, ">>"))
            {
                // For example, "x << n" becomes "x << (int)n", and both offsets move by the five
                // inserted characters.
                code = code.Insert(start, "(int)");
                start = start + "(int)".Length;
                end = end + "(int)".Length;
            }
        }

        /// <summary>
        /// Rewrites char pointer idioms as string operations: terminator stores, increments, += and
        /// adding an integer offset.
        /// </summary>
        private static void ConvertCharPointerArithmetic(ref string code, string name, int start, int end)
        {
            string statement = TextEdit.RemoveWhitespace(code);

            if (TextEdit.EndsWithCode(statement.TrimEnd(';'), "]=0"))
            {
                // "p[0]=0" becomes "p = " followed by the Keywords.Null text and ';'.
                if (statement.TrimEnd(';') == name + "[0]=0")
                {
                    code = LineText.Indentation(code) + name + " = " + Keywords.Null + ";";
                    return;
                }
                else
                {
                    int lastClosingBracketLoc = code.LastIndexOf(']');
                    int OpeningBracketLoc = Brackets.FindOpening(code, lastClosingBracketLoc);
                    // The whole statement must be the name followed by that last bracket group, so
                    // "p[n] = 0;" becomes "p = p.Substring(0, n);".
                    if (OpeningBracketLoc > -1 && statement == name + TextEdit.RemoveWhitespace(code.Substring(OpeningBracketLoc)))
                    {
                        string arraySubscriptString = Brackets.Inner(code, OpeningBracketLoc, lastClosingBracketLoc);

                        code = LineText.Indentation(code) + name + " = " + name + ".Substring(0, " + arraySubscriptString + ");";
                        return;
                    }
                }
            }

            // Putting a space before '+' lets the later checks find "name +".
            code = LineText.ReplaceWord(code, name + "+", name + " +", true, true);

            // Both "p++;" and "++p;" become "p = p + 1;".
            if (TextEdit.RemoveWhitespace(code) == name + "++;")
            {
                code = LineText.Indentation(code) + name + " = " + name + " + 1;";
            }
            else if (TextEdit.RemoveWhitespace(code) == "++" + name + ";")
            {
                code = LineText.Indentation(code) + name + " = " + name + " + 1;";
            }

            // "p += n" becomes "p = p + n".
            if (TextEdit.StartsWithCode(TextEdit.RemoveWhitespace(code), name + "+="))
            {
                code = LineText.ReplaceText(code, "+=", "= " + name + " +", false, true);
            }

            //Just in case it is a pointer we need to deal with like an array, add a substring instead:
            if (end < code.Length && LineText.NextNonSpaceChar(code, end) == '+')
            {
                int addPosition = code.IndexOf('+', end) + 1;
                // "++" and "+=" are skipped here. An addend that is an integer literal or an
                // integral variable turns "p + 3" into "p.Substring(3)", and a Convert.ToString
                // wrapped around that result is removed.
                if (code[addPosition] != '+' && code[addPosition] != '=')
                {
                    if (code[addPosition] != ' ')
                    {
                        code = code.Insert(addPosition, " ");
                    }
                    string stringVariableToAdd = Expressions.ExpressionAfter(code, addPosition, ExpressionOptions.None);
                    if (NumberHelper.IsIntegerLiteral(stringVariableToAdd) ||
                        (Identifiers.IsIdentifier(stringVariableToAdd) && TypeInference.IsIntegral(TypeInference.GetVariableType(stringVariableToAdd, false))))
                    {
                        int postAdditionPosition = TextEdit.IndexOfText(code, stringVariableToAdd, addPosition) + stringVariableToAdd.Length;
                        string substringStatement = name + ".Substring(" + stringVariableToAdd.Trim() + ")";
                        code = TextEdit.ReplaceRange(code, start, postAdditionPosition - start, substringStatement);
                        code = LineText.ReplaceWord(code, "Convert.ToString(" + substringStatement + ")", substringStatement, true, true);
                        code = LineText.ReplaceWord(code, "System.Convert.ToString(" + substringStatement + ")", substringStatement, true, true);
                    }
                }
            }
        }

        private static void ConvertCharacterAssignment(ref string code, string name, int openIndex, int closeIndex)
        {
            // Only statements that start with "name[" are rewritten. "s[1] = 'x';" becomes "s = "
            // plus the ChangeCharacter call on the helper class with s, 1 and 'x', and the helper
            // is marked as needed.
            if (LineText.MatchesAt(code, 0, name + "[", true, true))
            {
                int eqIndex = code.IndexOf('=', closeIndex);
                string rightSideOfAssignment = code.Substring(eqIndex + 1).Trim().TrimEnd(';');
                string firstIndex = Brackets.InnerRaw(code, openIndex);
                string changedText = HelperClasses.StringFunctionsClassName + "." + "ChangeCharacter" + "(" + name + ", " + firstIndex + ", " + rightSideOfAssignment + ");";

                code = LineText.Indentation(code) + name + " = " + changedText;

                HelperClassRegistry.MarkNeeded(HelperKind.StringFunctionsHelper);
            }
        }

        /// <summary>
        /// When the name is followed by an operator other than &amp;&amp; or ||, and the next
        /// operand is an enum value or variable, that operand is cast to typeName. For example,
        /// with TypeName int, "n + Color.Red" becomes "n + (int)Color.Red", and the cast operand is
        /// wrapped in parentheses when Expressions.NeedsParentheses says so.
        /// </summary>
        private static void AddNumericOperandCast(ref string code, string typeName, ref int start, ref int end)
        {
            if (end < code.Length)
            {
                char nextChar = LineText.NextNonSpaceChar(code, end);
                if (LineClassifier.OperatorCharacters.Contains(nextChar))
                {
                    int opPos = code.IndexOf(nextChar, end);
                    if (opPos + 1 < code.Length)
                    {
                        if (nextChar == '&' && code[opPos + 1] == '&')
                        {
                            return;
                        }
                        if (nextChar == '|' && code[opPos + 1] == '|')
                        {
                            return;
                        }
                        string outputNextWord = Expressions.ExpressionAfter(code, opPos, ExpressionOptions.None).Trim();
                        if (AppData.Instance.IsEnumValueOrVariable(outputNextWord))
                        {
                            int nextWordPos = TextEdit.IndexOfText(code, outputNextWord, opPos + 1);
                            if (Expressions.NeedsParentheses(outputNextWord))
                            {
                                code = code.Insert(nextWordPos + outputNextWord.Length, ")");
                                code = code.Insert(nextWordPos, "(" + typeName + ")(");
                                return;
                            }
                            code = code.Insert(nextWordPos, "(" + typeName + ")");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When one of these characters comes before the name, ConvertStringComparison leaves the
        /// comparison unchanged.
        /// </summary>
        private static readonly char[] precedingOperatorChars = { '+', '-', '!', '~', '*', '/', '%' };
    }
}
