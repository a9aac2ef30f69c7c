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
global using Copyright_LorriVik_g31 = ConversionState;
global using ConverterState = ConversionState;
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
global using _g347 = LanguageConverter.CodeIssueCategory;
global using CommentDefinition = LanguageConverter.CodeIssueCategory;
global using _g1257 = ConversionComments;
global using CodeComment = ConversionComments;
global using ConversionNotes = ConversionComments;
global using Notes = ConversionComments;
global using Warnings = ConversionComments;
// end C

// D: type and symbol model
global using _g2538 = AppData;
global using TypeRegistry = AppData;
global using ConversionSession = AppData;
global using ConversionScope = AppData;
global using ConversionContext = AppData;
global using SymbolTable = AppData;
global using AppDataCore = AppNamespaceScope;
global using _g2507 = CPlusToCSharpLogic.Custom.Scope.CustomScope;
global using TypeContext = CPlusToCSharpLogic.Custom.Scope.CustomScope;
global using ProjectDictionaries = CPlusToCSharpLogic.Custom.Scope.CustomScope;
global using DelegateRegistry = CPlusToCSharpLogic.Custom.Scope.CustomScope;
global using ClassTracker = CPlusToCSharpLogic.Custom.Scope.CustomScope;
global using ClassConversionCase = CPlusToCSharpLogic.UserCode;
global using ClassInfo = CPlusToCSharpLogic.UserCode;
global using ConvertedClass = CPlusToCSharpLogic.UserCode;
global using RegisteredType = CPlusToCSharpLogic.UserCode;
global using _g1577 = CPlusToCSharpLogic.UserTypeInfo;
global using MemberEntry = CSharpLogic.VariableConversion;
global using Member = CSharpLogic.VariableConversion;
global using RegisteredParameter = CSharpLogic.VariableConversion;
global using TemplateFunction = CPlusToCSharpLogic.Struct;
global using FoldedMember = CPlusToCSharpLogic.Struct;
global using ConstructorEntry = CPlusToCSharpLogic.Conversion.DeclarationQualifier;
global using NamespaceAlias = CPlusToCSharpLogic.Conversion.DeclarationQualifier;
global using Copyright_LorriVik_g2501 = CPlusToCSharpLogic.Custom.ObjectDeclaration;
global using ParameterEntry = CPlusToCSharpLogic.Custom.ObjectDeclaration;
global using DeclarationInfo = CPlusToCSharpLogic.Custom.ObjectDeclaration;
global using _g2485 = CPlusToCSharpLogic.Custom.ValueQualifier;
global using TypeConversionPair = CPlusToCSharpLogic.Custom.ValueQualifier;
global using _g323 = CPlusToCSharpLogic.CodeLine;
global using _g339 = CPlusToCSharpLogic.BaseTypeInfo;
global using ClassDefinition = CPlusToCSharpLogic.BaseTypeInfo;
global using BaseClassInfo = CPlusToCSharpLogic.BaseTypeInfo;
global using BaseClassWithModifiers = CPlusToCSharpLogic.BaseTypeInfo;
global using ParameterInfo = CPlusToCSharpLogic.BaseTypeInfo;
global using _g337 = CPlusToCSharpLogic.ReturnTypeInfo;
global using Copyright_LorriVik_g841 = CPlusToCSharpLogic.FunctionPointerSignature;
global using _g1060 = CPlusToCSharpLogic.GenericTypeInfo;
global using _g2090 = TypeInference;
global using BuiltInTypes = TypeInference;
global using TypeResolver = TypeInference;
global using NameMatching = TypeInference;
global using VariableTypes = TypeInference;
global using _g1614 = CollectionTypes;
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
global using STLTypeNames = CollectionTypes;
global using ClosedGenericClasses = CollectionTypes;
global using ContainerTypes = CollectionTypes;
global using _g1033 = UsingNamespaceTracker;
global using DelegateSignature = CPlusToCSharpLogic.FunctionPointerSignature;
global using TypeConversionInfo = CPlusToCSharpLogic.Custom.ObjectDeclaration;
global using ExpressionListId = TypeKind;
global using SuffixSearchData = CPlusToCSharpLogic.CodeLine;
global using TypeParseOptions = OperatorPrecedence;
global using UsingType = HelperKind;
global using Types = TypeInference;
// end D

// E1: passes
global using CPlusToCSharpLogic;
global using _g2343 = MainPass;
global using Copyright_LorriVik_g1 = AcquireSourceInfo;
global using _g0 = ConversionPass;
global using SourceInfoPass = ConversionPass;
global using DeclarationContext = ConversionPass;
global using Clarification = _g2347;
global using MethodContext = _g2347;
global using Copyright_LorriVik_g2311 = FinalPass;
global using _g633 = CPlusToCSharpLogic.Language.CodeFix.CodeFixMethods;
global using OrphanedMethods = CPlusToCSharpLogic.Language.CodeFix.CodeFixMethods;
global using _g652 = CPlusToCSharpLogic.Language.CodeFix.GlobalClassConversion;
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
global using _g2335 = LambdaTokenLogic;
global using HeaderType = LineKind;
global using LogicUnit = LineKind;
global using GlobalMemberRegistry = CPlusToCSharpLogic.Language.CodeFix.GlobalClassConversion;
global using _g1552 = MixedRealResults;
global using _g1527 = MixedRealContext;
global using _g367 = MultiLineStatementLogic;
global using InheritanceAccess = InheritanceKind;
global using BlockFinder = LineSearch;
global using MethodSignatureConverter = MethodHeaderConverter;
global using MethodSignature = CPlusToCSharpLogic.ReturnTypeInfo;
global using AttributeHandler = LorriVik_Inc.ExpressionUtility;
global using ParameterLogic = MethodHeaderConverter;
global using MethodParameter = CPlusToCSharpLogic.Custom.ObjectDeclaration;
global using StatementConverter = MainPass;
global using RectangularArrayHelper = CPlusToCSharpLogic.Conversion.RectangularArrays;
// end E1

// E2: line converter
global using _g792 = StandardLibraryConversion;
global using _g2405 = MethodHeaderConverter;
global using _g187 = CPlusTranspilerLogic.ConversionSupport.MethodHeaderDefinitionSupport;
global using _g2600 = CPlusToCSharpLogic.CSharpBuilder;
global using Copyright_LorriVik_g351 = Convert_cin;
global using Copyright_LorriVik_g2331 = CPlusToCSharpLogic.ConversionHandlers.CompilerSpecificHandling.STL.General.STL_Algorithms.AlgorithmConversionHandlerBase;
global using _g844 = CPlusToCSharpLogic.StatementFinisher;
global using _g789 = AppMemoryVariableConstraintsExtensions;
global using Copyright_LorriVik_g866 = CPlusToCSharpLogic.CodeHelpers;
global using _g210 = ExpressionLogic;
global using _g2413 = LorriVik_Inc.ExpressionUtility;
global using _g358 = extendedCppMethods;
global using _g2420 = CPlusToCSharpLogic.MemberTypeObject;
global using _g2580 = CPlusToCSharpLogic.UserCode;
global using _g2557 = CPlusToCSharpLogic.Struct;
global using _g2592 = CSharpLogic.VariableConversion;
global using _g2303 = BlockType;
global using _g872 = ParserState;
global using _g1829 = BlockKind;
global using Copyright_LorriVik_g506 = LineKind;
global using Copyright_LorriVik_g1081 = NamingConvention;
global using _g507 = LineClassifier;
global using _g2058 = TypeHeaderConverter;
global using Copyright_LorriVik_g761 = InheritanceKind;
global using _g2253 = LineNormalizer;
global using _g1082 = NameConversion;
global using Copyright_LorriVik_g501 = UserDefinitions;
global using MemberDeclarationAdjuster = Copyright_LorriVik_g461;
global using _g1184 = DeclarationFinder;
global using DeclarationKind = LineKind;
global using ReplacementName = CPlusToCSharpLogic.MemberTypeObject;
// end E2

// E3: readable converters
global using InitializerKind = CollectionKind;
global using ConversionKind = CollectionKind;
global using ScanOptions = OperatorPrecedence;
global using PointerUsage = ArrayDetector;
global using ParameterDescriptor = CPlusToCSharpLogic.Custom.ObjectDeclaration;
// end E3

// F: application shell
// end F
