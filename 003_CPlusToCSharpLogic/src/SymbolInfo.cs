/// <summary>
/// What the registry knows about a name used in an expression: a class, a method or a variable.
/// </summary>
internal sealed class SymbolInfo
{
	public SymbolInfo(string name, bool isClass, bool isMethod, TypeKind kind, string expressionList, bool constructorWithMultipleArguments)
	{
		Name = name;
		IsClass = isClass;
		IsMethod = isMethod;
		IsExpressionList = kind;
		ExpressionList = expressionList;
		ExpressionListIsConstructorWithMultipleArguments = constructorWithMultipleArguments;
	}

	public string Name { get; }
	public bool IsClass { get; }
	public bool IsMethod { get; }

	/// <summary>
	/// The kind of the class a brace list would initialize (ClassType, EnumType, ...); None for
	/// methods and variables.
	/// </summary>
	public TypeKind IsExpressionList { get; }

	/// <summary>
	/// The fully qualified name of that class, the key of its member list; "" when none.
	/// </summary>
	public string ExpressionList { get; }

	/// <summary>
	/// The class has a constructor taking more than one argument, so a brace list becomes its
	/// constructor call.
	/// </summary>
	public bool ExpressionListIsConstructorWithMultipleArguments { get; }
}
