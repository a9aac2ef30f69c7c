// Library classes the console calls under the names the library's GlobalUsings.cs gives them.
global using Copyright_LorriVik_g1 = AcquireSourceInfo;
global using Copyright_LorriVik_g2311 = FinalPass;
global using Copyright_LorriVik_g2316 = CPlusToCSharpLogic.HelperClassRegistry;
global using Copyright_LorriVik_g31 = ConversionState;
global using _g0 = ConversionPass;
global using _g1013 = DiagnosticLog;
global using _g1257 = ConversionComments;
global using _g2343 = MainPass;
global using _g367 = MultiLineStatementLogic;
global using _g633 = CPlusToCSharpLogic.Language.CodeFix.CodeFixMethods;
global using _g652 = CPlusToCSharpLogic.Language.CodeFix.GlobalClassConversion;
global using _g78 = CPlusToCSharpLogic.Constants.Options;
global using _g1527 = MixedRealContext;
global using _g1552 = MixedRealResults;
