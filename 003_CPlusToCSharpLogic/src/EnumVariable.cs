/// <summary>
/// One member variable of a class, in declaration order, as a brace initializer fills it.
/// </summary>
internal sealed class EnumVariable
{
	public EnumVariable(string memberName, int arraySizeValue, string arraySize)
	{
		MemberName = memberName;
		ArraySizeValue = arraySizeValue;
		ArrayTypeId = new ArraySizeInfo(arraySize);
	}

	public string MemberName { get; }

	/// <summary>
	/// The element count of an array member, 0 when the member is no array or its size is not a
	/// number.
	/// </summary>
	public int ArraySizeValue { get; }

	public ArraySizeInfo ArrayTypeId { get; }

	/// <summary>
	/// The size as written between the brackets.
	/// </summary>
	public sealed class ArraySizeInfo
	{
		public ArraySizeInfo(string positionSizeString)
		{
			PositionSizeString = positionSizeString;
		}

		public string PositionSizeString { get; }
	}
}
