/// <summary>
/// Two possible outcomes, OK or Cancel, read through IResultProvider.Result.
/// </summary>
enum PromptResult
{
	OK,
	Cancel
}
