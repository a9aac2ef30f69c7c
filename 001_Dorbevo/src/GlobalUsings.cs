// Other names the dialogs use for types declared under another name.
global using DialogResult = PromptResult;
global using MessageKind = ConversionIssue;
global using MessageText = LanguageConverter.CodeIssueCategory;
