/// <summary>
/// Lets a caller read an OK or Cancel PromptResult through a get-only property.
/// </summary>
interface IResultProvider
{
	PromptResult Result {get;}
}
