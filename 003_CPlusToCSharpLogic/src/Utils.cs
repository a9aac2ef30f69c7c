/*
 * Declares the shared vocabulary for logic that turns C++ source into C#: enums that classify
 * source lines, blocks, brackets, symbols, scopes, types, STL containers, operator precedence,
 * conversion passes and the many conversion issues that can be reported, plus the IIdentifiable
 * interface and a small set of temporary type-name constants. Nothing here holds state or runs
 * code; the file only fixes names and numeric values that other code switches on and compares.
 * Most enums take implicit values from their position, starting at zero, and several declare alias
 * members that share a value with an earlier member.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using _Path = System.IO.Path;
using _StreamReader = System.IO.StreamReader;
using _StreamWriter = System.IO.StreamWriter;
using _Directory = System.IO.Directory;

/// <summary>
/// With no explicit values, default(IndexedTypeKind) is ArrayObjectType (0), not None; None is the
/// last member, value 3, so an unset field does not read as None.
/// </summary>
internal enum IndexedTypeKind
{
	ArrayObjectType,
	ListObjectType,
	NonGenericTypeWithIndexer,
	None
}

internal enum CollectionKind
{
	ListType,
	DictionaryType,
	ArrayType
}

/// <summary>
/// Both members are get-only here, so code holding only this interface can read an item's Id and
/// Name but not change them.
/// </summary>
internal interface IIdentifiable
{
	int Id {get;}
	string Name {get;}
}

internal enum MemberKind
{
	None,
	Fields,
	Methods,
	Properties
}

internal enum CodeOrigin
{
	UserCode,
	CustomAssemblyCode,
	SystemAssemblyCode
}

public enum PrimitiveType
{
	None,
	Int,
	Long,
	Short,
	Byte,
	SByte,
	Double,
	Float,
	Decimal,
	Char,
	String,
	Boolean,
	UnsignedInt,
	UnsignedLong,
	UnsignedShort,
	IntPtr,
	UIntPtr,
	Date,
	Object
}

/// <summary>
/// As with IndexedTypeKind, None is last (4), so default(TypeKind) is ClassType; SymbolKind,
/// BracketKind and NamingConvention follow the same layout.
/// </summary>
public enum TypeKind
{
	ClassType,
	InterfaceType,
	EnumType,
	DelegateType,
	None
}

internal enum SymbolKind
{
	Field,
	Method,
	Local,
	None
}

internal enum VariableScope
{
	Local,
	ClassLevel,
	Global
}

internal enum ScopeRelation
{
	SameScope,
	SecondIsOutsideOfFirst,
	SecondIsNestedWithinFirst
}

internal enum BracketKind
{
	Round,
	Square,
	Curly,
	Angle,
	None
}

/// <summary>
/// The second group of names repeats the values 0 to 5, so Normal equals None and
/// AddDorbevoCommentToCodeLines equals FieldInitializers. Because each alias is the same value, a
/// switch cannot use an alias and its partner as separate case labels, and ToString on such a value
/// may print either name.
/// </summary>
public enum ConversionPass
{
	None,
	TypesAndStaticMembers,
	BaseClasses,
	Members,
	BaseClassMembers,
	FieldInitializers,
	// Names the callers use for the same values.
	Normal = None,
	OptimizeCode = TypesAndStaticMembers,
	PreferChar = BaseClasses,
	PreferStringView = Members,
	VbUpgradeComments = BaseClassMembers,
	AddDorbevoCommentToCodeLines = FieldInitializers
}

/// <summary>
/// Members run from tightest to loosest binding in the order of the C++ operator precedence table,
/// so UnaryOps is 0, LogicalOr is 10 and None sits after them at 11.
/// </summary>
internal enum OperatorPrecedence
{
	UnaryOps,
	Multiplicative,
	Additive,
	BitShifts,
	Relational,
	Equality,
	BitwiseAnd,
	BitwiseXor,
	BitwiseOr,
	LogicalAnd,
	LogicalOr,
	None
}

internal enum BlockKind
{
	NoBlock,
	IfBlock,
	ElseIfBlock,
	ForBlock,
	WhileBlock,
	DoWhileBlock,
	SwitchBlock,
	OtherBlock
}

/// <summary>
/// Every member takes its value from its position, so inserting a member anywhere but the end
/// shifts the numeric value of every member after it, while appending keeps existing values.
/// </summary>
public enum ConversionIssue
{
	LineCouldNotBeConverted,
	InvalidSyntax,
	StatementInterruptedByPreprocessor,
	ExplicitObjectParameter,
	UsingEnum,
	ConstexprVirtual,
	ConstexprLambda,
	PointerArithmeticOnArray,
	ConstEvalMethod,
	ConstInitField,
	CPlus20Coroutines,
	EnumsMustBeNamed,
	ClassesMustBeNamed,
	ConceptsNotConverted,
	ConstraintsNotConverted,
	SpaceshipOperator,
	AutoFunctionTypeNotDetermined,
	IfConstexpr,
	IfConsteval,
	FunctionTryBlock,
	ConditionalTypeDef,
	MemberNamedSameAsNestedType,
	ClassCannotInheritFromTypeParameter,
	CinBoolAlpha,
	CinNoBoolAlpha,
	CinHex,
	CinOct,
	DefineMacroDefinedInPreprocessorConditionalAndCannotBeReplaced,
	DefineMacroDefinedInConditionalsCanOnlyBeReplacedWithinConditionalScope,
	TypedefDefinedInMultiplePreprocessorConditionalsAndCannotBeReplaced,
	TypedefsDefinedInConditionalsCanOnlyBeReplacedWithinConditionalScope,
	MethodReturningPointerToValueType,
	CopyConstructor,
	CopyAssignment,
	PointerArithmeticDetectedOnVariable,
	PointerArithmeticDetectedOnParameter,
	ConstructorHasCallsToMultipleBaseClassConstructors,
	DestructorNotConverted,
	AccessDeclarations,
	ExternVariableDeclarations,
	LambdasCapturingParameterPacksCannotBeConverted,
	OnlyLambdasHavingAllLocalsPassedByReferenceCanBeConverted,
	MethodFormatNotRecognized,
	StatementNotRecognized,
	DataMemberPointer,
	RValueReference,
	ExceptBlocks,
	UnionsNotSupported,
	ClassicTypeId,
	MethodImplementationNotFound,
	MacroReplacedInLine,
	DefineMacroIgnored,
	CPlusAttributesIgnored,
	NoEscapingQuestionMark,
	StaticAssert,
	InlineNamespaces,
	AlignAs,
	AlignOf,
	NoEquivalentToTheFollowingMacro,
	NoNeedToImportTemplateClasses,
	NoNeedToExportTemplateClasses,
	MostDeclSpecModifiersCannotBeConverted,
	OpExplicitMustBeConvertedManually,
	NoEquivalentToCPlusTemplatesAliases,
	NoEquivalentToUsingDeclarationsWhichOperateOnBaseClassMembers,
	SizeOfRatioWasReplaced,
	NoEquivalentToDecltype,
	OriginalTypeDeclarationContainedUnconvertedModifiers,
	CPlusTemplateSpecializationIsRemoved,
	CPlusNestedTemplates,
	CPlusTemplateSpecifierCannotBeConverted,
	CPlusTemplateSpecifiersContainingDefaultsCannotBeConverted,
	TemplateOnVariable,
	NoEquivalentToVariadicTemplates,
	NoEquivalentToReinterpretCast,
	NoEquivalentToConstCast,
	MethodDeclarationNotFound,
	FollowingIncludeDirectiveIgnored,
	CantSetMaximumStringWidthInFormatSpecifier,
	CallsToSetfUsingTwoArgs,
	CoutFillFunction,
	CoutInternal,
	CoutShowBase,
	CoutShowPoint,
	CoutShowPos,
	CoutUnitBuf,
	CoutUppercase,
	CoutFlush,
	CoutNoShowBase,
	CoutNoShowPoint,
	CoutNoShowPos,
	CoutNoUnitBuf,
	CoutNoUppercase,
	CoutSetBase,
	CoutSetFill,
	MemoryMgtFunction,
	NoEquivalentToSTLQueueBackMethod,
	NoEquivalentToSTLListEraseMethod,
	NoEquivalentToSTLListInsertMethod,
	NoEquivalentToSTLVectorEraseMethod,
	NoEquivalentToSTLVectorInsertMethod,
	NoEquivalentToStandardStringEraseIfUsedAsRValue,
	NoEquivalentToStandardStringInsertIfUsedAsRValue,
	NoEquivalentToStandardStringReplaceIfUsedAsRValue,
	IteratorContext,
	HWDArgumentInMessageBoxCallIgnored,
	NoEquivalentToNoExcept,
	NoEquivalentToEqualsDelete,
	NoEquivalentToEqualsDefault,
	CallbackNotAvailable,
	WINAPINotAvailable,
	APIENTRYNotAvailable,
	EXPORTNotAvailable,
	EXAPINotAvailable,
	FastcallNotAvailable,
	SaveregsNotAvailable,
	StdcallNotAvailable,
	CheckReturnNotAvailable,
	CDeclNotAvailable,
	InterruptModifer,
	FarModifier,
	SegmentRegisterKeywordsNotSupported,
	AutoVariables,
	HugeVariables,
	RegisterVariables,
	NoEquivalentToReferencesToValueTypes,
	NoEquivalentToPointersToValueTypes,
	NoEquivalentToReferencesToVariables,
	NoEquivalentToCPlusSuffixReturnTypeSyntax,
	TargetLanguageHasNoConceptOfFriendFunction,
	CopyFromMethodConvertedFromCopyAssignmentOperator,
	ConstructorDeclaredOutsideOfClass,
	NoNeedOfForwardClassDeclarations,
	ImplementationOfTypeNotFound,
	TargetLanguageDoesNotAllowEmbeddedAssemblyInstructions,
	NoEquivalentToDefiningStructInParameterList,
	NoConceptOfPrivateInheritance,
	NoConceptOfProtectedInheritance,
	TargetLanguageDoesNotAllowBitFields,
	ConstVolatileMethodsNotAvailable,
	ConstMethodsNotAvailable,
	VolatileMethodsNotAvailable,
	LoadLibrary,
	ReadOnlyCollection,
	CPlusTemplateSpecifierWasReplaced,
	MultipleInheritance,
	TemplatedLambda,
	DefineConstantsPreprocessorFlags,
	AnonymousNamespace,
	EnterTheDllNameInTheAttribute,
	FormatSpecifierCannotBeTranslated,
	FormatSpecifierZeroPaddingWithMinimumWidth,
	CoutBoolAlpha,
	CoutNoBoolAlpha,
	CoutOct,
	NoEquivalentToFreeLibrary,
	ConstDelegates,
	FunctionPointerContainedUnconvertedModifier,
	NoEquivalentToCPlusUserDefinedLiterals,
	NoEquivalentToCompareParameterOfStandardSort,
	ContractAttributesNotConverted,
	ContractAttributesConverted,
	MembersCannotBeNamedSameAsEnclosingType,
	FieldNameConflictsWithMethodName,
	MethodNameConflictsWithOtherMethodName,
	NoEquivalentToStdFormatFillChar,
	NoEquivalentToStdFormatSignOption,
	NoEquivalentToStdFormatCenterAlignment,
	NoEquivalentToStdFormatType,
	NoEquivalentToStdFormatAlternateForm,
	ComparisonInvolvingNullableTypeInstances,
	NoEquivalentToVolatileVariables,
	TestForThisDefineOccursBeforeTheDefine,
	StaticLocalVariable,
	StaticLocalVariableMoved,
	MethodThrowClause,
	PragmaDirective,
	UsingDirective,
	SettingOrComparingDefineConstants,
	OperatorCannotBeOverloaded,
	CannotAssignLambdaToVar
}

/// <summary>
/// None is first here, so default(StlContainerKind) is None; each STL member from STLVector (1) to
/// STLUnorderedSet (9) names one container.
/// </summary>
internal enum StlContainerKind
{
	None,
	STLVector,
	STLMap,
	STLUnorderedMap,
	STLLinkedList,
	STLStack,
	STLQueue,
	STLDeque,
	STLSet,
	STLUnorderedSet
}

/// <summary>
/// None and Undefined are both 0, the same value as MethodLogic, so a default LineKind, an unset
/// field and a plain statement cannot be told apart by value.
/// </summary>
internal enum LineKind
{
	MethodLogic,
	APIDeclaration,
	FunctionPointer,
	DeclspecProperty,
	NamespaceAlias,
	NamespaceStatement,
	StandardMethodHeader,
	StandardMethodHeaderDeclaration,
	ConstructorMethodHeader,
	ConstructorMethodHeaderDeclaration,
	ClassHeader,
	StructureHeader,
	EnumHeader,
	FieldDeclaration,
	AccessRedeclaration,
	UnionHeader,
	/// <summary>
	/// A plain statement, no header: the same kind as a line inside a method body.
	/// </summary>
	None = MethodLogic,
	/// <summary>
	/// Comparing against Undefined is therefore the same test as comparing against MethodLogic or
	/// None.
	/// </summary>
	Undefined = MethodLogic
}

/// <summary>
/// NotApplicable is 0, so a default InheritanceKind means no inheritance kind was set; the three
/// access kinds follow in the order private, public, protected.
/// </summary>
internal enum InheritanceKind
{
	NotApplicable,
	PrivateInheritance,
	PublicInheritance,
	ProtectedInheritance
}

public enum StringLiteralKind
{
	VerbatimString,
	RawStringLiteral
}

internal enum TypeCategory
{
	None,
	FundamentalType,
	EnumType,
	TemplateTypeParameter,
	ClassicUserDefinedType,
	FunctionPointerType
}

/// <summary>
/// Values rise from Note (0) through Warning (1) to Task (2).
/// </summary>
public enum NoteSeverity
{
	Note,
	Warning,
	Task
}

public enum SourceLanguage
{
	VBCode,
	CPlusCode,
	JavaCode,
	CSharpCode,
	PythonCode,
	FooCode
}

public enum TargetPlatform
{
	Browser,
	WindowsDesktop,
	WindowsConsole
}

public enum ConverterProduct
{
	InstantCSharp,
	InstantVB,
	CPlusToCSharpConverter,
	CPlusToJavaConverter,
	CPlusToPythonConverter,
	JavaToCSharpConverter,
	JavaToCPlusConverter,
	JavaToPythonConverter,
	CSharpToJavaConverter,
	CSharpToCPlusConverter,
	CSharpToPythonConverter
}

public enum NamingConvention
{
	LowerCamelCase,
	UpperCamelCase,
	SnakeCase,
	AllCaps,
	None
}

/// <summary>
/// Only two states exist; the default value is HeaderState.
/// </summary>
internal enum ParserState
{
	HeaderState,
	WaitingForClosingBrace
}

/// <summary>
/// Each of the six type-specific names begins with BaseTypeName, so a prefix test against
/// BaseTypeName matches any of them; a new name that keeps this prefix is matched by that test as
/// well.
/// </summary>
internal static class TempTypeNames
{
	public const string BaseTypeName = "ConverterCoreTemp";
	public const string SignedCharTypeName = "ConverterCoreTempSignedChar";
	public const string UnsignedCharTypeName = "ConverterCoreTempUnsignedChar";
	public const string LongTypeName = "ConverterCoreTempLong";
	public const string UnsignedIntTypeName = "ConverterCoreTempUnsignedInt";
	public const string UnsignedLongTypeName = "ConverterCoreTempUnsignedLong";
	public const string UnsignedShortTypeName = "ConverterCoreTempUnsignedShort";
}

/// <summary>
/// UnknownBlock is 0, so default(BlockType) is UnknownBlock; BlockKind is a separate enum whose
/// IfBlock and similar members have different numeric values, so values must not be cast between
/// the two.
/// </summary>
internal enum BlockType
{
	UnknownBlock,
	ConvertedLockBlock,
	ExternBlock,
	ExceptBlock,
	NamespaceBlock,
	ClassBlock,
	EnumBlock,
	InterfaceBlock,
	MethodBlock,
	ConstructorBlock,
	GetBlock,
	SetBlock,
	IfBlock,
	ElseIfBlock,
	ElseBlock,
	SwitchBlock,
	DoWhileBlock,
	WhileBlock,
	ForBlock,
	TryBlock,
	CatchBlock
}

internal enum HelperKind
{
	None,
	ArrayHelper,
	StringFunctionsHelper,
	VectorHelper,
	RandomNumbersHelper,
	ConsoleInput,
	MathHelper,
	GeneratedHelper,
	/// <summary>
	/// RectangularArrays shares the value 7 with GeneratedHelper, so the two names cannot be
	/// separate switch cases, and a stored value does not show which name was used.
	/// </summary>
	RectangularArrays = GeneratedHelper
}

/// <summary>
/// None is 0, so a default NameConflictKind means no conflict; each other member names which two
/// names clash.
/// </summary>
internal enum NameConflictKind
{
	None,
	MemberSameNameAsEnclosingType,
	MemberNamedSameAsNestedType,
	FieldSameNameAsClassMethod,
	MethodSameNameAsChangedMethodName
}
