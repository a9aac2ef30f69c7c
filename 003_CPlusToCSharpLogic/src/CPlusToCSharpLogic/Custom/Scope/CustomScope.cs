/*
 * Keeps the current conversion scope as a static instance built on ScopeBase, whose frames each
 * carry a list of declarations and a set of names already processed. PushFrame adds a frame and
 * lets the base class react and refresh its cache. The declaration and processed-name members then
 * read or change only the top frame. Restore replaces Current with a clone of the scope on top of
 * a saved stack. Clones copy each frame's declarations and processed names, so saved and current
 * scopes do not share them.
 */
using CPlusToCSharpLogic.Conversion.Scope;

namespace CPlusToCSharpLogic.Custom.Scope;

internal sealed class CustomScope : ScopeBase
{
    private CustomScope() : base() { }

    public static void Restore(Stack<CustomScope> scopes)
    {
        // Only the top scope is read; the stack is not popped, so the caller decides when to
        // discard saved scopes.
        Current = scopes.Peek().Clone;
    }

    public new CustomScope Clone
    {
        get
        {
            return (CustomScope)base.Clone;
        }
    }

    public void PushFrame(string name, IReadOnlyList<string> genericParameters, ScopeKind kind, IReadOnlyList<ParameterInfo> parameters, bool isStatic, bool isConst)
    {
        // A frame named like the current top frame is not pushed again, so entering the same name
        // twice in a row leaves a single frame and skips the base-class refresh.
        if (Frames.Count > 0 && Frames.Peek().Name == name)
        {
            return;
        }

        Frames.Push(new CustomFrame(name, genericParameters, kind, parameters, isStatic, isConst));

        OnFrameAdded();

        RefreshCache();
    }

    public IReadOnlyList<DeclarationInfo> CurrentDeclarations
    {
        get
        {
            // With no frames this returns null rather than an empty list.
            if (Frames.Count > 0)
            {
                return ((CustomFrame)Frames.Peek()).Declarations;
            }

            return null;
        }
    }

    /// <summary>
    /// Adds to the top frame only and reads it without a count check, so a frame must already have
    /// been pushed.
    /// </summary>
    public void AddDeclarations(IReadOnlyList<DeclarationInfo> declarations)
    {
        ((CustomFrame)Frames.Peek()).Declarations.AddRange(declarations);
    }

    /// <summary>
    /// Returns false with no frames, and MarkProcessed then does nothing; names are tracked per
    /// frame, so a name marked in an outer frame is not seen from a frame pushed above it.
    /// </summary>
    public bool IsProcessed(string name)
    {
        return Frames.Count > 0 && ((CustomFrame)Frames.Peek()).ProcessedNames.Contains(name);
    }

    public void MarkProcessed(string name)
    {
        if (Frames.Count > 0)
        {
            ((CustomFrame)Frames.Peek()).ProcessedNames.Add(name);
        }
    }

    public static CustomScope Current { get; private set; } = new();

    public static CustomScope Instance => Current;

    public CustomScope Snapshot => Clone;

    /// <summary>
    /// The registry's entry for the type the scope is in, null outside types.
    /// </summary>
    public UserCode GetCurrentType() => AppData.Instance.CurrentTypeInfo;

    public static void RestoreSnapshot(Stack<CustomScope> scopes) => Restore(scopes);

    public void EnterType(string name, IReadOnlyList<string> genericParameters, ScopeKind kind, bool isStatic, bool isConst, IReadOnlyList<ParameterInfo> parameters) => PushFrame(name, genericParameters, kind, parameters, isStatic, isConst);


    public bool Contains(string name) => IsProcessed(name);
    public void Add(string name) => MarkProcessed(name);
    public int Count => TypeDepth;

    protected override Frame CloneFrame(Frame frame)
    {
        // The processed names of a frame belong to it alone, so a clone gets its own set.
        return frame is CustomFrame customFrame ? customFrame.Clone : frame.Clone;
    }

    private sealed class CustomFrame : ScopeBase.Frame
    {
        public List<DeclarationInfo> Declarations { get; private set; } = new();

        public HashSet<string> ProcessedNames { get; private set; } = new();

        public CustomFrame(string name, IReadOnlyList<string> genericParameters, ScopeKind kind, IReadOnlyList<ParameterInfo> parameters, bool isStatic, bool isConst)
            : base(name, genericParameters, kind, isStatic, isConst, parameters) { }

        public new CustomFrame Clone
        {
            get
            {
                CustomFrame copy = (CustomFrame)base.Clone;
                // Processed names and declarations are copied so the clone tracks them separately.
                copy.ProcessedNames = CollectionHelpers.Clone<string>(ProcessedNames, null);
                copy.Declarations = CollectionHelpers.Clone<DeclarationInfo>(Declarations, null);
                return copy;
            }
        }
    }
}
