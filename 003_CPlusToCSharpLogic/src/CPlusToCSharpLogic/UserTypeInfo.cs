namespace CPlusToCSharpLogic;

/// <summary>
/// What the source-info passes learn about one user type (class, struct or enum): its names,
/// template parameters, base types, members and methods. The line converter asks it whether a
/// method overrides, whether the type needs a constructor, Dispose or an exception base.
/// </summary>
internal abstract class UserTypeInfo
{
    private readonly Dictionary<string, List<MethodInfo>> _methods = new();
    private readonly Dictionary<string, MemberInfo> _members = new();
    private readonly List<UserTypeInfo> _resolvedBaseTypes = new();
    private readonly List<IndexerInfo> _indexers = new();
    private readonly List<string> _fieldInitializers = new();
    private readonly List<string> _constructorInitializers = new();
    private int _abstractMethodCount;
    private int _concreteMethodCount;

    protected UserTypeInfo(string name, string fullName, TypeKind kind, IReadOnlyList<string> templateParameters, TypeCategory category, List<BaseTypeInfo> baseTypes)
    {
        Name = name;
        FullName = fullName;
        Kind = kind;
        Category = category;
        TemplateParameters = templateParameters == null ? new List<string>() : new List<string>(templateParameters);
        BaseTypes = baseTypes;
    }

    public string Name { get; }

    /// <summary>
    /// Namespace and type path, the key of every registry dictionary.
    /// </summary>
    public string FullName { get; }

    public TypeKind Kind { get; }
    public TypeCategory Category { get; }
    public IReadOnlyList<string> TemplateParameters { get; }
    public int TemplateArity => TemplateParameters.Count;

    /// <summary>
    /// Null until the header's base list has been parsed.
    /// </summary>
    public IReadOnlyList<BaseTypeInfo> BaseTypes { get; private set; }

    public bool HasConstructor { get; private set; }
    public bool HasCopyConstructor { get; private set; }

    /// <summary>
    /// The type is thrown somewhere, so it has to derive from System.Exception.
    /// </summary>
    public bool IsException { get; private set; }

    /// <summary>
    /// The type has a destructor, which becomes Dispose.
    /// </summary>
    public bool IsDisposable { get; private set; }

    /// <summary>
    /// A base type, direct or further up, already has a destructor, so the type inherits
    /// IDisposable.
    /// </summary>
    public bool BaseIsDisposable
    {
        get
        {
            foreach (UserTypeInfo baseType in EnumerateBaseTypes(new HashSet<UserTypeInfo>()))
                if (baseType.IsDisposable)
                    return true;
            return false;
        }
    }

    /// <summary>
    /// Every method is pure virtual and the type holds no data, so it can become an interface.
    /// </summary>
    public bool IsInterfaceCandidate => _abstractMethodCount > 0 && _concreteMethodCount == 0 && !HasInstanceFields();

    /// <summary>
    /// The type declares a pure virtual method, so its C# class is abstract.
    /// </summary>
    public bool HasAbstractMethods => _abstractMethodCount > 0;

    private bool HasInstanceFields()
    {
        if (_members.Values.Any(member => !member.IsStatic))
            return true;
        // The "this" and "base" entries the source-info pass registers for every type are no
        // data of the type.
        return AppData.Instance.Functions.TryGetValue(FullName, out List<CSharpLogic.VariableConversion> fields) && fields.Any(field => !field.IsClassMember && !field.IsSpecial
            && field.OriginalName != CSharpKeywords.This && field.OriginalName != CSharpKeywords.Base);
    }

    /// <summary>
    /// The element types of the type's operator[] declarations, in declaration order.
    /// </summary>
    public IReadOnlyList<IndexerInfo> Indexers => _indexers;

    public IReadOnlyList<string> FieldInitializers => _fieldInitializers;
    public IReadOnlyList<string> ConstructorInitializers => _constructorInitializers;

    /// <summary>
    /// Base types only take the first list given; later calls leave them alone.
    /// </summary>
    public void SetBaseTypes(List<BaseTypeInfo> baseTypes)
    {
        if (BaseTypes == null)
            BaseTypes = baseTypes;
    }

    /// <summary>
    /// Records a base type that the registry resolved, direct or inherited through another base.
    /// </summary>
    public void AddBaseType(UserTypeInfo baseType)
    {
        if (baseType != null && baseType != this && !_resolvedBaseTypes.Contains(baseType))
            _resolvedBaseTypes.Add(baseType);
    }

    public void MarkAsException()
    {
        IsException = true;
    }

    /// <summary>
    /// The type has a destructor, declared or defined: it becomes Dispose, and the type
    /// IDisposable.
    /// </summary>
    public void MarkAsDisposable()
    {
        IsDisposable = true;
    }

    /// <summary>
    /// The source-info pass calls this for a destructor header (isDeclaration: one without its
    /// body), which the header conversion reports; either makes the type disposable.
    /// </summary>
    public void SetConstructorFlag(bool isDeclaration) => MarkAsDisposable();

    public void AddMember(string name, bool isStatic, CodeOrigin origin, bool isPrivate)
    {
        _members[name] = new MemberInfo(isStatic, origin, isPrivate);
    }

    public void RegisterStaticMember(string name, bool isStatic, CodeOrigin origin, bool isPrivate) => AddMember(name, true, origin, isPrivate);

    public bool HasMember(string name) => _members.ContainsKey(name);

    public bool IsStaticMember(string name) => _members.TryGetValue(name, out MemberInfo member) && member.IsStatic;

    /// <summary>
    /// Registers a method known from its name and argument counts only (no declaration line).
    /// </summary>
    public void AddMethod(string name, bool isMethod, int minArgs, int maxArgs, bool isVirtual, CodeOrigin origin, bool isPrivate, bool inTemplate)
    {
        AddMethodInfo(new MethodInfo(name, isMethod, minArgs, maxArgs, isVirtual, false, origin, isPrivate, inTemplate, ""));
    }

    /// <summary>
    /// Registers a method from its header line. Constructors and destructors set the type's
    /// flags.
    /// </summary>
    public void AddMethodDeclaration(string name, string line, string access)
    {
        string simpleName = name;
        int scopeIndex = simpleName.LastIndexOf("::", StringComparison.Ordinal);
        if (scopeIndex > -1)
            simpleName = simpleName.Substring(scopeIndex + 2);
        if (simpleName.StartsWith('~'))
        {
            // A defaulted or deleted destructor is commented out, so no Dispose is written.
            string compact = line.Replace(" ", "").Replace("\t", "").TrimEnd(';');
            if (!compact.EndsWith("=default", StringComparison.Ordinal) && !compact.EndsWith("=delete", StringComparison.Ordinal))
                IsDisposable = true;
            return;
        }
        if (simpleName == Name)
        {
            HasConstructor = true;
            if (IsCopyConstructorLine(line))
                HasCopyConstructor = true;
            return;
        }
        CountArguments(line, out int minArgs, out int maxArgs);
        bool isVirtual = Identifiers.IndexOfWholeWord(line, "virtual", 0) > -1 || Identifiers.IndexOfWholeWord(line, "override", 0) > -1;
        bool isPrivate = access == "private";
        AddMethodInfo(new MethodInfo(simpleName, true, minArgs, maxArgs, isVirtual, false, CodeOrigin.UserCode, isPrivate, TemplateArity > 0, line));
    }

    /// <summary>
    /// A pure virtual declaration ("= 0"). A pure virtual destructor still makes the type
    /// disposable.
    /// </summary>
    public void AddAbstractMethod(string line)
    {
        string header = line.Trim();
        int parenthesisIndex = header.IndexOf('(');
        string beforeParenthesis = parenthesisIndex > -1 ? header.Substring(0, parenthesisIndex).Trim() : header;
        int nameStart = beforeParenthesis.LastIndexOfAny(new[] { ' ', '*', '&', ':' }) + 1;
        string name = beforeParenthesis.Substring(nameStart);
        if (name.StartsWith('~') || beforeParenthesis.Contains('~'))
        {
            IsDisposable = true;
            return;
        }
        CountArguments(line, out int minArgs, out int maxArgs);
        if (AddMethodInfo(new MethodInfo(name, true, minArgs, maxArgs, true, true, CodeOrigin.UserCode, false, TemplateArity > 0, line)))
            _abstractMethodCount++;
    }

    /// <summary>
    /// Records the element type of an operator[] declaration; indexerPosition is where
    /// "operator []" starts in the line.
    /// </summary>
    public void AddIndexer(string line, int indexerPosition)
    {
        string returnType = line.Substring(0, indexerPosition).Trim();
        foreach (string modifier in new[] { "virtual", "inline", "static", "constexpr", "const", "explicit" })
            returnType = RemoveWord(returnType, modifier);
        returnType = returnType.TrimEnd('&', '*', ' ').Trim();
        int scopeIndex = returnType.LastIndexOf(' ');
        if (scopeIndex > -1 && returnType.Substring(scopeIndex + 1).Contains("::"))
            returnType = returnType.Substring(0, scopeIndex).Trim();
        if (returnType.Length > 0)
            _indexers.Add(new IndexerInfo(returnType));
    }

    public void AddFieldInitializer(string assignment)
    {
        _fieldInitializers.Add(assignment);
    }

    /// <summary>
    /// The assignment moves into the constructors only when the type has one; otherwise it stays
    /// on the declaration.
    /// </summary>
    public bool TryAddConstructorInitializer(string assignment)
    {
        if (!HasConstructor)
            return false;
        _constructorInitializers.Add(assignment);
        return true;
    }

    /// <summary>
    /// True when the type declares a method of that name. isHidden is set when every declaration
    /// of the name is private, so derived types neither override nor hide it.
    /// Without a header line (sourceLine "") the first out value tells whether a declaration is
    /// virtual, so a derived method of that name overrides it. With the header line of a derived
    /// method, only the declarations with as many parameters count, as only those can be
    /// overridden: false when there is none, else the first out value tells whether none of them
    /// is virtual, so an "override" the line carries must go.
    /// </summary>
    public bool HasMethod(string methodName, string sourceLine, out bool flag, out bool isHidden)
    {
        flag = false;
        isHidden = false;
        if (!_methods.TryGetValue(methodName, out List<MethodInfo> methods))
            return false;

        isHidden = methods.All(method => method.IsPrivate);
        if (string.IsNullOrEmpty(sourceLine) || sourceLine.IndexOf('(') == -1)
        {
            flag = methods.Any(method => method.IsVirtual);
            return true;
        }

        CountArguments(sourceLine, out _, out int maxArgs);
        List<MethodInfo> matching = methods.Where(method => method.MaxArgs == maxArgs).ToList();
        if (matching.Count == 0)
            return false;
        flag = !matching.Any(method => method.IsVirtual);
        return true;
    }


    /// <summary>
    /// An interface: its methods are implemented, not overridden, so a derived method gets
    /// neither override nor new.
    /// </summary>
    public bool IsInterface => Kind == TypeKind.InterfaceType;



    /// <summary>
    /// Operator declarations are recorded by the concrete type.
    /// </summary>
    internal abstract void AddOperator(string declaration, out bool isArrowCall);

    private IEnumerable<UserTypeInfo> EnumerateBaseTypes(HashSet<UserTypeInfo> visited)
    {
        List<UserTypeInfo> bases = new List<UserTypeInfo>(_resolvedBaseTypes);
        if (BaseTypes != null)
        {
            foreach (BaseTypeInfo baseType in BaseTypes)
            {
                UserTypeInfo resolved = AppData.Instance.GetClassByFullName(baseType.QualifiedName, baseType.TemplateArity) ?? AppData.Instance.ResolveClass(baseType.QualifiedName, baseType.TemplateArity);
                if (resolved != null && !bases.Contains(resolved))
                    bases.Add(resolved);
            }
        }
        foreach (UserTypeInfo baseType in bases)
        {
            if (baseType == this || !visited.Add(baseType))
                continue;
            yield return baseType;
            foreach (UserTypeInfo further in baseType.EnumerateBaseTypes(visited))
                yield return further;
        }
    }

    /// <summary>
    /// Each source-info pass reads the same headers again, so a method already recorded from the
    /// same declaration is not added twice. False when it was already there.
    /// </summary>
    private bool AddMethodInfo(MethodInfo method)
    {
        if (!_methods.TryGetValue(method.Name, out List<MethodInfo> methods))
        {
            methods = new List<MethodInfo>();
            _methods.Add(method.Name, methods);
        }
        if (methods.Contains(method))
            return false;
        methods.Add(method);
        if (!method.IsAbstract)
            _concreteMethodCount++;
        return true;
    }

    private bool IsCopyConstructorLine(string line)
    {
        int open = line.IndexOf('(');
        int close = line.LastIndexOf(')');
        if (open == -1 || close <= open)
            return false;
        string parameters = line.Substring(open + 1, close - open - 1).Trim();
        if (parameters.Length == 0 || parameters.Contains(','))
            return false;
        string typeText = RemoveWord(parameters, "const").Trim();
        return typeText.StartsWith(Name) && typeText.Substring(Name.Length).TrimStart().StartsWith('&') && !typeText.Contains("&&");
    }

    /// <summary>
    /// Counts the parameters in the first parenthesis pair of a header: parameters with a default
    /// value are optional, "..." makes the maximum open.
    /// </summary>
    private static void CountArguments(string line, out int minArgs, out int maxArgs)
    {
        minArgs = 0;
        maxArgs = 0;
        int open = line.IndexOf('(');
        if (open == -1)
            return;
        int depth = 0;
        int close = -1;
        for (int i = open; i < line.Length; i++)
        {
            if (line[i] == '(')
                depth++;
            else if (line[i] == ')' && --depth == 0)
            {
                close = i;
                break;
            }
        }
        if (close == -1)
            close = line.Length;
        string parameters = line.Substring(open + 1, close - open - 1).Trim();
        if (parameters.Length == 0 || parameters == "void")
            return;

        List<string> parts = new List<string>();
        int nesting = 0;
        int start = 0;
        for (int i = 0; i < parameters.Length; i++)
        {
            char c = parameters[i];
            if (c == '(' || c == '<' || c == '[' || c == '{')
                nesting++;
            else if (c == ')' || c == '>' || c == ']' || c == '}')
                nesting--;
            else if (c == ',' && nesting == 0)
            {
                parts.Add(parameters.Substring(start, i - start));
                start = i + 1;
            }
        }
        parts.Add(parameters.Substring(start));

        foreach (string part in parts)
        {
            string parameter = part.Trim();
            if (parameter.EndsWith("..."))
            {
                maxArgs = int.MaxValue;
                return;
            }
            maxArgs++;
            if (parameter.IndexOf('=') == -1)
                minArgs = maxArgs;
        }
    }

    private static string RemoveWord(string text, string word)
    {
        string[] parts = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        return string.Join(" ", parts.Where(part => part != word));
    }

    private sealed record MemberInfo(bool IsStatic, CodeOrigin Origin, bool IsPrivate);

    private sealed record MethodInfo(string Name, bool IsMethod, int MinArgs, int MaxArgs, bool IsVirtual, bool IsAbstract, CodeOrigin Origin, bool IsPrivate, bool InTemplate, string Declaration);
}
