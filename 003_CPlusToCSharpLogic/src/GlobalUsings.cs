// Names the first commit uses for classes that exist under another name.
// One section per area; each area adds its lines inside its own section.

// A: text helpers
global using ParenType = BracketKind;
global using WhichTypeSymbolicConstantsToRemove = ExpressionOptions;
global using IdentifierParser = Identifiers;
global using CollectionHelper = CollectionHelpers;
// end A

// B: constants, keywords, options, state
global using KeyWords = Keywords;
global using LanguageKeywords = Keywords;
global using CSharpKeywords = Keywords;
global using CSharpKeyword = Keywords;
global using TargetKeywords = Keywords;
global using CppKeywords = Keywords;
global using GenericSequenceRemainingTypeNameCondition = Keywords;
global using ReplaceableTokenCasePreserver = Keywords;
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
global using ConverterState = ConversionState;
global using PerformanceLog = DiagnosticLog;
global using Profiler = DiagnosticLog;
// end B

// C: notes and messages
global using CommentKind = ConversionIssue;
global using ConversionNote = ConversionIssue;
global using NoteKind = ConversionIssue;
global using ManualActionNeeded = ConversionIssue;
global using WarningId = ConversionIssue;
global using LogicError = ConversionIssue;
global using CodeFixLogMessages = ConversionIssue;
global using CommentSeverity = NoteSeverity;
global using CategoryId = NoteSeverity;
global using CodeIssueCategory = LanguageConverter.CodeIssueCategory;
global using CommentDefinition = LanguageConverter.CodeIssueCategory;
global using CodeComment = ConversionComments;
global using ConversionNotes = ConversionComments;
global using Notes = ConversionComments;
global using Warnings = ConversionComments;
// end C

// D: type and symbol model
global using TypeRegistry = AppData;
global using ConversionSession = AppData;
global using ConversionScope = AppData;
global using ConversionContext = AppData;
global using SymbolTable = AppData;
global using AppDataCore = AppNamespaceScope;
global using CustomScope = CPlusToCSharpLogic.Custom.Scope.CustomScope;
global using TypeContext = CPlusToCSharpLogic.Custom.Scope.CustomScope;
global using ProjectDictionaries = CPlusToCSharpLogic.Custom.Scope.CustomScope;
global using DelegateRegistry = CPlusToCSharpLogic.Custom.Scope.CustomScope;
global using ClassTracker = CPlusToCSharpLogic.Custom.Scope.CustomScope;
global using ClassConversionCase = CPlusToCSharpLogic.UserCode;
global using ClassInfo = CPlusToCSharpLogic.UserCode;
global using ConvertedClass = CPlusToCSharpLogic.UserCode;
global using RegisteredType = CPlusToCSharpLogic.UserCode;
global using MemberEntry = CSharpLogic.VariableConversion;
global using Member = CSharpLogic.VariableConversion;
global using RegisteredParameter = CSharpLogic.VariableConversion;
global using TemplateFunction = CPlusToCSharpLogic.Struct;
global using FoldedMember = CPlusToCSharpLogic.Struct;
global using ConstructorEntry = CPlusToCSharpLogic.Conversion.DeclarationQualifier;
global using NamespaceAlias = CPlusToCSharpLogic.Conversion.DeclarationQualifier;
global using ObjectDeclaration = CPlusToCSharpLogic.Custom.ObjectDeclaration;
global using ParameterEntry = CPlusToCSharpLogic.Custom.ObjectDeclaration;
global using DeclarationInfo = CPlusToCSharpLogic.Custom.ObjectDeclaration;
global using ValueQualifier = CPlusToCSharpLogic.Custom.ValueQualifier;
global using TypeConversionPair = CPlusToCSharpLogic.Custom.ValueQualifier;
global using ClassDefinition = CPlusToCSharpLogic.BaseTypeInfo;
global using BaseClassInfo = CPlusToCSharpLogic.BaseTypeInfo;
global using BaseClassWithModifiers = CPlusToCSharpLogic.BaseTypeInfo;
global using ParameterInfo = CPlusToCSharpLogic.BaseTypeInfo;
global using BuiltInTypes = TypeInference;
global using TypeResolver = TypeInference;
global using NameMatching = TypeInference;
global using VariableTypes = TypeInference;
global using ConditionalAccessConstCase = TypeCategory;
global using ClassKind = TypeCategory;
global using CSharpDataType = TypeCategory;
global using NameStyle = TypeCategory;
global using LanguageConstruct = TypeKind;
global using ScopeKind = TypeKind;
global using PrimitiveKind = PrimitiveType;
global using BasicType = PrimitiveType;
global using BuiltInKind = PrimitiveType;
global using PrimitiveTypeId = PrimitiveType;
global using EnumType = PrimitiveType;
global using NameConflict = NameConflictKind;
global using STLType = StlContainerKind;
global using DeclarationScope = VariableScope;
global using CodeMemberType = VariableScope;
global using MemberOrigin = CodeOrigin;
global using CodeLocation = CodeOrigin;
global using InheritanceBaseClassAccessCase = InheritanceKind;
global using STLTypeNames = CollectionTypes;
global using ClosedGenericClasses = CollectionTypes;
global using ContainerTypes = CollectionTypes;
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
global using SourceInfoPass = ConversionPass;
global using DeclarationContext = ConversionPass;
global using Clarification = LineConverter;
global using MethodContext = LineConverter;
global using CodeFixMethods = CPlusToCSharpLogic.Language.CodeFix.CodeFixMethods;
global using OrphanedMethods = CPlusToCSharpLogic.Language.CodeFix.CodeFixMethods;
global using GlobalClassConversion = CPlusToCSharpLogic.Language.CodeFix.GlobalClassConversion;
global using HelperClassUsage = CPlusToCSharpLogic.HelperClassRegistry;
global using HelperClassTracker = CPlusToCSharpLogic.HelperClassRegistry;
global using HelperClassType = HelperKind;
global using HelperClassKind = HelperKind;
global using HelperClass = HelperKind;
global using GeneratedHelper = CPlusToCSharpLogic.Conversion.RectangularArrays;
global using PreprocessBlock = PreprocessorBlock;
global using PreprocessorBlockType = BlockType;
global using PreprocessorBlockState = ParserState;
global using HeaderType = LineKind;
global using LogicUnit = LineKind;
global using GlobalMemberRegistry = CPlusToCSharpLogic.Language.CodeFix.GlobalClassConversion;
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
global using MethodHeaderDefinitionSupport = CPlusTranspilerLogic.ConversionSupport.MethodHeaderDefinitionSupport;
global using AlgorithmConversionHandlerBase = CPlusToCSharpLogic.ConversionHandlers.CompilerSpecificHandling.STL.General.STL_Algorithms.AlgorithmConversionHandlerBase;
global using ExpressionUtility = LorriVik_Inc.ExpressionUtility;
global using VariableConversion = CSharpLogic.VariableConversion;
global using MemberDeclarationAdjuster = LineConversionSteps;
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
