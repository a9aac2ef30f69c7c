/// <summary>
/// Options of the type-name conversion; None converts the name as it stands.
/// </summary>
[Flags]
public enum TypeConversionFlags
{
	None = 0
}
