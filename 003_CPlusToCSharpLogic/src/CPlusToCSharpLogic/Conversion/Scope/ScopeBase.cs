namespace CPlusToCSharpLogic.Conversion.Scope;

/// <summary>
/// The position of the converter in the source: a stack of open type frames, the open namespaces,
/// and the template parameters of the current type and method. Every registry lookup is keyed by
/// the names computed here, so each push or pop refreshes them at once.
/// </summary>
internal abstract class ScopeBase
{
    private List<string> _namespaces = new();
    private List<string> _methodTemplateParameters = new();

    private string _currentTypeName = "";
    private string _currentClassPath = "";
    private string _currentNamespace = "";
    private string _currentFullyQualifiedClassName = "";

    protected ScopeBase()
    {
        Frames = new Stack<Frame>();
    }

    protected Stack<Frame> Frames { get; private set; }

    /// <summary>
    /// A deep copy: the frames and the namespace list are copied, so changes made after the copy
    /// do not reach it.
    /// </summary>
    public ScopeBase Clone
    {
        get
        {
            ScopeBase copy = (ScopeBase)MemberwiseClone();
            // Stack enumerates from the top, so the copy is built bottom first.
            Frame[] frames = Frames.ToArray();
            copy.Frames = new Stack<Frame>();
            for (int i = frames.Length - 1; i >= 0; i--)
                copy.Frames.Push(CloneFrame(frames[i]));
            copy._namespaces = new List<string>(_namespaces);
            copy._methodTemplateParameters = new List<string>(_methodTemplateParameters);
            return copy;
        }
    }

    /// <summary>
    /// Derived scopes whose frames carry more state copy it here.
    /// </summary>
    protected virtual Frame CloneFrame(Frame frame)
    {
        return frame.Clone;
    }

    /// <summary>
    /// A new type starts without the template parameters of the method that was open before it.
    /// </summary>
    protected virtual void OnFrameAdded()
    {
        _methodTemplateParameters.Clear();
    }

    /// <summary>
    /// Recomputes the cached current names after the frames or namespaces change.
    /// </summary>
    protected void RefreshCache()
    {
        _currentNamespace = string.Join(".", _namespaces.Where(name => name.Length > 0));

        Frame[] frames = Frames.ToArray();
        string classPath = "";
        for (int i = frames.Length - 1; i >= 0; i--)
            classPath = classPath.Length == 0 ? frames[i].Name : classPath + "." + frames[i].Name;
        _currentClassPath = classPath;
        _currentTypeName = frames.Length > 0 ? frames[0].Name : "";

        if (_currentNamespace.Length == 0)
            _currentFullyQualifiedClassName = _currentClassPath;
        else if (_currentClassPath.Length == 0)
            _currentFullyQualifiedClassName = _currentNamespace;
        else
            _currentFullyQualifiedClassName = _currentNamespace + "." + _currentClassPath;
    }

    /// <summary>
    /// Empties the scope for a new pass or file. With collectingSourceInfo set the scope belongs
    /// to a source-info pass, which reads ahead of the conversion: caches and notes are skipped
    /// while it is set.
    /// </summary>
    public void Initialize(bool collectingSourceInfo)
    {
        Frames.Clear();
        _namespaces.Clear();
        _methodTemplateParameters.Clear();
        IsCollectingSourceInfo = collectingSourceInfo;
        RefreshCache();
    }

    public bool IsCollectingSourceInfo { get; private set; }

    /// <summary>
    /// The simple name of the innermost open type, "" outside types.
    /// </summary>
    public string GetCurrentTypeName()
    {
        return _currentTypeName;
    }

    /// <summary>
    /// Namespace and nested type path, for example "Ns.Outer.Inner". Every registry dictionary
    /// is keyed by it. Outside types it is the namespace, "" at file scope.
    /// </summary>
    public string CurrentFullyQualifiedClassName => _currentFullyQualifiedClassName;

    /// <summary>
    /// The nested type path without the namespace, for example "Outer.Inner".
    /// </summary>
    public string CurrentClassPath => _currentClassPath;

    /// <summary>
    /// The open namespaces joined with '.', "" at file scope.
    /// </summary>
    public string CurrentNamespace => _currentNamespace;

    public string FullNamespace => _currentNamespace;

    /// <summary>
    /// The innermost open namespace as it was entered, "" when none is open. Called after
    /// ExitNamespace it gives the namespace the converter is back in.
    /// </summary>
    public string GetCurrentNamespace()
    {
        return _namespaces.Count > 0 ? _namespaces[_namespaces.Count - 1] : "";
    }

    public int TypeDepth => Frames.Count;

    public int NamespaceDepth => _namespaces.Count;

    public bool IsInsideType => Frames.Count > 0;

    /// <summary>
    /// The enclosing type path of the current type, CurrentClassPath without its last part.
    /// </summary>
    public string OuterTypeName
    {
        get
        {
            int lastDot = _currentClassPath.LastIndexOf('.');
            return lastDot > -1 ? _currentClassPath.Substring(0, lastDot) : "";
        }
    }

    public void EnterNamespace(string name)
    {
        _namespaces.Add(name.Replace("::", ".").Trim());
        RefreshCache();
    }

    public void ExitNamespace()
    {
        if (_namespaces.Count > 0)
            _namespaces.RemoveAt(_namespaces.Count - 1);
        RefreshCache();
    }

    /// <summary>
    /// Closes the innermost type; the enclosing type's names, base types and template parameters
    /// come back with its frame.
    /// </summary>
    public void ExitType()
    {
        if (Frames.Count > 0)
            Frames.Pop();
        _methodTemplateParameters.Clear();
        RefreshCache();
    }

    /// <summary>
    /// Base types of the innermost type, null when none were given or outside types.
    /// </summary>
    public IReadOnlyList<BaseTypeInfo> CurrentBaseTypes => Frames.Count > 0 ? Frames.Peek().Parameters : null;

    public void SetBaseTypes(List<BaseTypeInfo> baseTypes)
    {
        if (Frames.Count > 0)
            Frames.Peek().Parameters = baseTypes;
    }

    /// <summary>
    /// Template parameters of the innermost type, null when it is not a template.
    /// </summary>
    public IReadOnlyList<string> CurrentTemplateParameters => Frames.Count > 0 ? Frames.Peek().GenericParameters : null;

    public bool InTemplateType => CurrentTemplateParameters?.Count > 0;

    public int CurrentTemplateArity => CurrentTemplateParameters?.Count ?? 0;

    /// <summary>
    /// Template parameters of the method being converted; empty outside template methods.
    /// </summary>
    public IReadOnlyList<string> MethodTemplateParameters => _methodTemplateParameters;

    /// <summary>
    /// A null list leaves the method without template parameters.
    /// </summary>
    public void SetTemplateParameters(List<string> templateParameters)
    {
        _methodTemplateParameters.Clear();
        if (templateParameters != null)
            _methodTemplateParameters.AddRange(templateParameters);
    }

    public void ClearTemplateParameters()
    {
        _methodTemplateParameters.Clear();
    }

    public bool IsMethodTemplateParameter(string identifier)
    {
        return _methodTemplateParameters.Contains(identifier.Trim());
    }

    /// <summary>
    /// Any open type counts, so a nested type sees the parameters of its enclosing template.
    /// </summary>
    public bool IsTypeTemplateParameter(string identifier)
    {
        string name = identifier.Trim();
        foreach (Frame frame in Frames)
            if (frame.GenericParameters != null && frame.GenericParameters.Contains(name))
                return true;
        return false;
    }

    // The nested type path: the join of a declaration with its definition qualifies the name
    // with it ("Outer::Inner::f"), after the namespace it is given.
    public string QualifiedTypeName => CurrentFullyQualifiedClassName;
    public string CurrentClassOrStructName => CurrentFullyQualifiedClassName;
    public string CurrentClassName => GetCurrentTypeName();
    public int NestingLevel => CurrentTemplateArity;
    public string GetEnclosingClassName() => GetCurrentTypeName();

    /// <summary>
    /// One open type.
    /// </summary>
    public class Frame
    {
        public Frame(string name, IReadOnlyList<string> genericParameters, TypeKind kind, bool isStatic, bool isConst, IReadOnlyList<BaseTypeInfo> parameters)
        {
            Name = name;
            GenericParameters = genericParameters;
            Kind = kind;
            IsStatic = isStatic;
            IsConst = isConst;
            Parameters = parameters;
        }

        public string Name { get; }
        public IReadOnlyList<string> GenericParameters { get; }
        public TypeKind Kind { get; }
        public bool IsStatic { get; }
        public bool IsConst { get; }

        /// <summary>
        /// The base types of the type; SetBaseTypes replaces them once they are parsed.
        /// </summary>
        public IReadOnlyList<BaseTypeInfo> Parameters { get; set; }

        public Frame Clone => (Frame)MemberwiseClone();
    }
}
