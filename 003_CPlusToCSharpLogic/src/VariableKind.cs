/// <summary>
/// How a variable is used in the method being converted. Unknown is 0, so a variable nothing
/// was recorded for reads as Unknown.
/// </summary>
internal enum VariableKind
{
	Unknown,
	Value,
	Pointer,
	Reference,
	Array
}
