// Library classes the console calls under the names the library's GlobalUsings.cs gives them.
global using HelperClassRegistry = CPlusToCSharpLogic.HelperClassRegistry;
global using CodeFixMethods = CPlusToCSharpLogic.Language.CodeFix.CodeFixMethods;
global using GlobalClassConversion = CPlusToCSharpLogic.Language.CodeFix.GlobalClassConversion;
global using Target = CPlusToCSharpLogic.Constants.Options;
