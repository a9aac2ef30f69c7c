/// <summary>
/// One member replacement: calls of MemberName with ArgumentCount arguments on an object of
/// ClassName become calls of the replacement member, with the replacement argument list.
/// </summary>
internal sealed class MemberReplacement
{
	public MemberReplacement(string className, string memberName, int argumentCount, string replacementMember, string replacementArguments, string targetClass, bool keepClass)
	{
		ClassName = className;
		MemberName = memberName;
		ArgumentCount = argumentCount;
		_replacementMember = replacementMember;
		ReplacementArguments = replacementArguments;
		TargetClass = targetClass;
		KeepClass = keepClass;
	}

	public string ClassName { get; }

	public string MemberName { get; }

	/// <summary>
	/// -1 matches any number of arguments.
	/// </summary>
	public int ArgumentCount { get; }

	/// <summary>
	/// The member called instead.
	/// </summary>
	public string _replacementMember { get; }

	/// <summary>
	/// The replacement's argument list; "$1", "$2", ... stand for the original arguments and "$0"
	/// for the object. "" means the original arguments are passed on unchanged.
	/// </summary>
	public string ReplacementArguments { get; }

	/// <summary>
	/// The class that holds the replacement member; "" when it is a member of the same object.
	/// </summary>
	public string TargetClass { get; }

	/// <summary>
	/// True when the replacement is still called on the original object (the class is kept).
	/// </summary>
	public bool KeepClass { get; }
}
