using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The STL containers and the C# collections they become.
/// </summary>
internal static class CollectionTypes
{
	private static readonly StlContainerKind[] _kinds =
	{
		StlContainerKind.STLVector, StlContainerKind.STLMap, StlContainerKind.STLUnorderedMap, StlContainerKind.STLLinkedList, StlContainerKind.STLStack,
		StlContainerKind.STLQueue, StlContainerKind.STLDeque, StlContainerKind.STLSet, StlContainerKind.STLUnorderedSet
	};

	/// <summary>
	/// STL class types that are no container of this list but are still no user types.
	/// </summary>
	private static readonly HashSet<string> _otherStlTypes = new()
	{
		"pair", "tuple", "array", "priority_queue", "multimap", "multiset", "unordered_multimap", "unordered_multiset", "forward_list",
		"bitset", "optional", "function", "shared_ptr", "unique_ptr", "weak_ptr", "iterator", "const_iterator", "reverse_iterator",
		"initializer_list", "stringstream", "istringstream", "ostringstream", "ifstream", "ofstream", "fstream", "thread", "mutex"
	};

	/// <summary>
	/// The C# collection an STL container becomes, "" for None.
	/// </summary>
	public static string CSharpName(StlContainerKind kind)
	{
		switch (kind)
		{
			case StlContainerKind.STLVector: return "List";
			case StlContainerKind.STLMap: return "SortedDictionary";
			case StlContainerKind.STLUnorderedMap: return "Dictionary";
			case StlContainerKind.STLLinkedList: return "LinkedList";
			case StlContainerKind.STLStack: return "Stack";
			case StlContainerKind.STLQueue: return "Queue";
			case StlContainerKind.STLDeque: return "LinkedList";
			case StlContainerKind.STLSet: return "SortedSet";
			case StlContainerKind.STLUnorderedSet: return "HashSet";
			default: return "";
		}
	}

	/// <summary>
	/// The C++ name of an STL container, "" for None.
	/// </summary>
	public static string CppName(StlContainerKind kind)
	{
		switch (kind)
		{
			case StlContainerKind.STLVector: return "vector";
			case StlContainerKind.STLMap: return "map";
			case StlContainerKind.STLUnorderedMap: return "unordered_map";
			case StlContainerKind.STLLinkedList: return "list";
			case StlContainerKind.STLStack: return "stack";
			case StlContainerKind.STLQueue: return "queue";
			case StlContainerKind.STLDeque: return "deque";
			case StlContainerKind.STLSet: return "set";
			case StlContainerKind.STLUnorderedSet: return "unordered_set";
			default: return "";
		}
	}

	private static string BareName(string typeName)
	{
		string name = typeName.Replace("::", ".").Trim();
		int angleIndex = name.IndexOf('<');
		if (angleIndex > -1)
			name = name.Substring(0, angleIndex).Trim();
		if (name.StartsWith("std."))
			name = name.Substring(4);
		else if (name.StartsWith("System.Collections.Generic."))
			name = name.Substring("System.Collections.Generic.".Length);
		return name;
	}

	/// <summary>
	/// The container kind of a type name, written in C++ ("std::vector&lt;int&gt;") or in C#
	/// ("List&lt;int&gt;"); None when it is no container. A C# LinkedList counts as list; a user
	/// type with the C# name (a class Stack) is no container.
	/// </summary>
	public static StlContainerKind GetCollectionKind(string typeName)
	{
		if (string.IsNullOrWhiteSpace(typeName))
			return StlContainerKind.None;
		string name = BareName(typeName);
		foreach (StlContainerKind kind in _kinds)
			if (name == CppName(kind))
				return kind;
		foreach (StlContainerKind kind in _kinds)
			if (name == CSharpName(kind) && !AppData.Instance.IsKnownType(typeName))
				return kind;
		return StlContainerKind.None;
	}

	/// <summary>
	/// The container kind of an iterator type such as "vector&lt;int&gt;::iterator" or
	/// "List&lt;int&gt;.Enumerator"; None when it is no container iterator.
	/// </summary>
	public static StlContainerKind GetIteratorKind(string typeName)
	{
		if (string.IsNullOrWhiteSpace(typeName))
			return StlContainerKind.None;
		string name = typeName.Replace("::", ".").Trim();
		foreach (string suffix in new[] { ".iterator", ".const_iterator", ".reverse_iterator", ".const_reverse_iterator", ".Enumerator" })
			if (name.EndsWith(suffix, StringComparison.Ordinal))
				return GetCollectionKind(name.Substring(0, name.Length - suffix.Length));
		return StlContainerKind.None;
	}

	public static bool IsContainer(string typeName) => GetCollectionKind(typeName) != StlContainerKind.None;

	/// <summary>
	/// Other STL class types (pair, tuple, smart pointers, streams, iterators, ...).
	/// </summary>
	public static bool IsOtherStlType(string typeName)
	{
		if (string.IsNullOrWhiteSpace(typeName))
			return false;
		return _otherStlTypes.Contains(BareName(typeName)) || GetIteratorKind(typeName) != StlContainerKind.None;
	}

	/// <summary>
	/// The collection's initializer can be converted.
	/// </summary>
	public static bool IsSupported(string collectionType) => IsContainer(collectionType);

	/// <summary>
	/// The C# names of all containers, each once.
	/// </summary>
	public static IReadOnlyList<string> CSharpNames
	{
		get
		{
			List<string> names = new List<string>();
			AddCSharpNames(names);
			return names;
		}
	}

	public static void AddCSharpNames(List<string> target)
	{
		foreach (StlContainerKind kind in _kinds)
			if (!target.Contains(CSharpName(kind)))
				target.Add(CSharpName(kind));
	}

	/// <summary>
	/// The namespace of the C# collections the containers become.
	/// </summary>
	public const string CollectionNamespace = "System.Collections.Generic";

	/// <summary>
	/// Rewrites STL container types written with template arguments ("std::vector&lt;int&gt;",
	/// "map&lt;K, V&gt;") to their C# collections, qualified with CollectionNamespace; a
	/// collection already written with its C# name ("List&lt;int&gt;") is qualified as well, and a
	/// standard exception type or std::pair gets its SystemTypeName. String and character
	/// literals are skipped.
	/// </summary>
	public static void ConvertTypeNames(ref string line)
	{
		if (line.IndexOf('<') == -1 && line.IndexOf("std::", StringComparison.Ordinal) == -1)
			return;
		StringBuilder result = new StringBuilder(line.Length);
		int i = 0;
		while (i < line.Length)
		{
			char c = line[i];
			if (c == '"' || c == '\'')
			{
				int end = i + 1;
				while (end < line.Length && line[end] != c)
					end += line[end] == '\\' ? 2 : 1;
				end = Math.Min(end + 1, line.Length);
				result.Append(line, i, end - i);
				i = end;
				continue;
			}
			if ((char.IsLetter(c) || c == '_') && (i == 0 || !(char.IsLetterOrDigit(line[i - 1]) || line[i - 1] == '_' || line[i - 1] == '.')))
			{
				int end = i;
				while (end < line.Length && (char.IsLetterOrDigit(line[end]) || line[end] == '_' || line[end] == ':' && end + 1 < line.Length && line[end + 1] == ':'))
					end += line[end] == ':' ? 2 : 1;
				string word = line.Substring(i, end - i);
				int next = end;
				while (next < line.Length && line[next] == ' ')
					next++;
				string name = word.StartsWith("std::") ? word.Substring(5) : word;
				StlContainerKind kind = StlContainerKind.None;
				if (next < line.Length && line[next] == '<' && IsTemplateArgumentList(line, next))
					foreach (StlContainerKind candidate in _kinds)
						if (name == CppName(candidate))
							kind = candidate;
				// A collection an earlier step already wrote with its C# name gets its namespace too.
				if (kind == StlContainerKind.None && next < line.Length && line[next] == '<' && IsTemplateArgumentList(line, next))
					foreach (StlContainerKind candidate in _kinds)
						if (word == CSharpName(candidate))
							kind = candidate;
				// Without "std::" the word may name a user type or variable of the same name.
				if (kind != StlContainerKind.None && !word.StartsWith("std::") && (AppData.Instance.IsKnownType(name) || AppData.Instance.IsVariable(name)))
					kind = StlContainerKind.None;
				// The collection is written qualified; the using tracker that runs next on the
				// line takes the namespace off and writes its using directive.
				result.Append(kind != StlContainerKind.None ? CollectionNamespace + "." + CSharpName(kind) : SystemTypeName(word) ?? word);
				i = end;
				continue;
			}
			result.Append(c);
			i++;
		}
		line = result.ToString();
	}

	/// <summary>
	/// The System class a standard exception type or std::pair becomes, qualified like the
	/// collections; null for any other name.
	/// </summary>
	public static string SystemTypeName(string name) => name switch
	{
		"std::invalid_argument" => "System.ArgumentException",
		"std::overflow_error" => "System.OverflowException",
		"std::out_of_range" => "System.IndexOutOfRangeException",
		"std::pair" => "System.Tuple",
		_ => StandardLibraryNames.ExceptionTypeNames.Contains(name) ? "System.Exception" : null
	};

	public static string GetTypeName(StlContainerKind kind) => CSharpName(kind);
	public static IReadOnlyList<string> cSharpCollectionNames => CSharpNames;
	public static bool IsSingleTypeArgument(string templateArguments) => GenericArgumentHelpers.CountArguments(templateArguments) == 1;

	/// <summary>
	/// The '&lt;' at open starts a template argument list: it has a matching '&gt;' and only type
	/// text in between, so "map &lt; 3" stays a comparison.
	/// </summary>
	private static bool IsTemplateArgumentList(string line, int open)
	{
		int depth = 0;
		for (int i = open; i < line.Length; i++)
		{
			char c = line[i];
			if (c == '<')
				depth++;
			else if (c == '>')
			{
				if (--depth == 0)
					return i > open + 1;
			}
			else if (c == ';' || c == '=' || c == '"' || c == '\'' || c == '|' || c == '!' || c == '(' || c == ')' || c == '{' || c == '}' || c == '+' || c == '-' && (i + 1 >= line.Length || line[i + 1] != '>'))
				return false;
		}
		return false;
	}



}
