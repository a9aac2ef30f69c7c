// Names the first commit uses for classes that exist under another name.
// One section per area; each area adds its lines inside its own section.

// A: text helpers
global using _g130 = BracketKind;
global using ParenType = BracketKind;
global using _g1828 = ExpressionOptions;
global using WhichTypeSymbolicConstantsToRemove = ExpressionOptions;
global using IdentifierParser = Identifiers;
global using CollectionHelper = CollectionHelpers;
// end A

// B: constants, keywords, options, state
global using Copyright_LorriVik_g956 = Keywords;
global using KeyWords = Keywords;
global using LanguageKeywords = Keywords;
global using CSharpKeywords = Keywords;
global using CSharpKeyword = Keywords;
global using TargetKeywords = Keywords;
global using CppKeywords = Keywords;
global using _g1140 = Keywords;
global using GenericSequenceRemainingTypeNameCondition = Keywords;
global using ReplaceableTokenCasePreserver = Keywords;
global using _g78 = CPlusToCSharpLogic.Constants.Options;
global using Target = CPlusToCSharpLogic.Constants.Options;
global using DestructorOptions = CPlusToCSharpLogic.Constants.Options;
global using FileSettings = FileExtensions;
global using Formatting = Layout.OutputLayout;
global using ConversionOptions = Options.ConversionOptions;
global using NamespaceOptions = Options.NamespaceOptions;
global using NamespaceMode = Options.NamespaceMode;
global using ProgramOptions = Options.General;
global using RawStringStyle = StringLiteralKind;
global using RenameMode = NamingConvention;
global using TranslatingState = CodeOrigin;
global using PerformanceLog = DiagnosticLog;
global using Profiler = DiagnosticLog;
global using _g1013 = DiagnosticLog;
// end B

// C: notes and messages
global using Copyright_LorriVik_g346 = ConversionIssue;
global using CommentKind = ConversionIssue;
global using ConversionNote = ConversionIssue;
global using NoteKind = ConversionIssue;
global using ManualActionNeeded = ConversionIssue;
global using WarningId = ConversionIssue;
global using LogicError = ConversionIssue;
global using CodeFixLogMessages = ConversionIssue;
global using Copyright_LorriVik_g1256 = NoteSeverity;
global using CommentSeverity = NoteSeverity;
global using CategoryId = NoteSeverity;
// end C

// D: type and symbol model
global using _g323 = CPlusToCSharpLogic.CodeLine;
global using _g337 = CPlusToCSharpLogic.ReturnTypeInfo;
global using Copyright_LorriVik_g841 = CPlusToCSharpLogic.FunctionPointerSignature;
global using _g1060 = CPlusToCSharpLogic.GenericTypeInfo;
global using _g505 = TypeCategory;
global using ConditionalAccessConstCase = TypeCategory;
global using ClassKind = TypeCategory;
global using CSharpDataType = TypeCategory;
global using NameStyle = TypeCategory;
global using _g185 = TypeKind;
global using LanguageConstruct = TypeKind;
global using ScopeKind = TypeKind;
global using _g184 = PrimitiveType;
global using PrimitiveKind = PrimitiveType;
global using BasicType = PrimitiveType;
global using BuiltInKind = PrimitiveType;
global using PrimitiveTypeId = PrimitiveType;
global using EnumType = PrimitiveType;
global using _g2537 = NameConflictKind;
global using NameConflict = NameConflictKind;
global using _g1613 = StlContainerKind;
global using STLType = StlContainerKind;
global using _g179 = IndexedTypeKind;
global using _g183 = VariableScope;
global using DeclarationScope = VariableScope;
global using CodeMemberType = VariableScope;
global using Copyright_LorriVik_g181 = CodeOrigin;
global using MemberOrigin = CodeOrigin;
global using CodeLocation = CodeOrigin;
global using InheritanceBaseClassAccessCase = InheritanceKind;
global using Copyright_LorriVik_g186 = TypeConversionFlags;
global using _g1033 = UsingNamespaceTracker;
global using DelegateSignature = CPlusToCSharpLogic.FunctionPointerSignature;
global using ExpressionListId = TypeKind;
global using SuffixSearchData = CPlusToCSharpLogic.CodeLine;
global using TypeParseOptions = OperatorPrecedence;
global using UsingType = HelperKind;
// end D

// E1: passes
global using CPlusToCSharpLogic;
global using _g0 = ConversionPass;
global using SourceInfoPass = ConversionPass;
global using DeclarationContext = ConversionPass;
global using Copyright_LorriVik_g2316 = CPlusToCSharpLogic.HelperClassRegistry;
global using HelperClassUsage = CPlusToCSharpLogic.HelperClassRegistry;
global using HelperClassTracker = CPlusToCSharpLogic.HelperClassRegistry;
global using HelperClassType = HelperKind;
global using HelperClassKind = HelperKind;
global using _g2315 = HelperKind;
global using HelperClass = HelperKind;
global using GeneratedHelper = CPlusToCSharpLogic.Conversion.RectangularArrays;
global using _g2304 = PreprocessorBlock;
global using PreprocessBlock = PreprocessorBlock;
global using PreprocessorBlockType = BlockType;
global using PreprocessorBlockState = ParserState;
global using HeaderType = LineKind;
global using LogicUnit = LineKind;
global using _g1527 = MixedRealContext;
global using InheritanceAccess = InheritanceKind;
global using BlockFinder = LineSearch;
global using MethodSignature = CPlusToCSharpLogic.ReturnTypeInfo;
global using RectangularArrayHelper = CPlusToCSharpLogic.Conversion.RectangularArrays;
// end E1

// E2: line converter
global using _g2303 = BlockType;
global using _g872 = ParserState;
global using _g1829 = BlockKind;
global using Copyright_LorriVik_g506 = LineKind;
global using Copyright_LorriVik_g1081 = NamingConvention;
global using Copyright_LorriVik_g761 = InheritanceKind;
global using _g2253 = LineNormalizer;
global using _g1082 = NameConversion;
global using DeclarationKind = LineKind;
// end E2

// E3: readable converters
global using InitializerKind = CollectionKind;
global using ConversionKind = CollectionKind;
global using ScanOptions = OperatorPrecedence;
global using PointerUsage = ArrayDetector;
// end E3

// F: application shell
// end F
