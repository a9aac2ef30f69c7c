// Library classes of nested namespaces that the console calls by their own names.
global using HelperClassRegistry = CPlusToCSharpLogic.HelperClassRegistry;
global using CodeFixMethods = CPlusToCSharpLogic.Language.CodeFix.CodeFixMethods;
global using GlobalClassConversion = CPlusToCSharpLogic.Language.CodeFix.GlobalClassConversion;
global using Target = CPlusToCSharpLogic.Constants.Options;
