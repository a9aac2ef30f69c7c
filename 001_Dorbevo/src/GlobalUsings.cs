// Names the first commit uses for types that exist under another name.
global using DialogResult = PromptResult;
global using DialogResultType = PromptResult;
global using IDialogWindow = IResultProvider;
global using IDialogResultWindow = IResultProvider;
global using MessageKind = ConversionIssue;
global using MessageText = LanguageConverter.CodeIssueCategory;
