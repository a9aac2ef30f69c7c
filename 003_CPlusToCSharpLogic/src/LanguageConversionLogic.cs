/*
 * Immutable settings objects for renaming and custom text conversion. Each type stores its
 * constructor arguments in get-only properties and derives a few values during construction.
 * CustomConversion holds a find/replace rule with its matching options and a timing label.
 * RenamePatternSet holds a rename pattern with its replacement limit. MethodRenameSet and
 * PropertyRenameSet pair two naming conventions with a replacement name. PNameClientStrategySet
 * ties a parameter rename to a client name and an optional line number.
 */
using LanguageConverter;

public sealed class MethodRenameSet
{
    public string ConvertedConvention { get; }
    public string ClientConvention { get; }
    public string NewName { get; }
    public MethodRenameSet(string convertedConvention, string clientConvention, string newName)
    {
        ConvertedConvention = convertedConvention;
        ClientConvention = clientConvention;
        NewName = newName;
    }
}

public sealed class CustomConversion
{
    private const string _postConversion = "Post-conversion";
    private const string _preConversion = "Pre-conversion";

    public string _find { get; }
    public string _replace { get; }
    public bool _active { get; }
    public bool PostConversion { get; }
    public string _timing { get; }
    public bool _matchCase { get; }
    public bool _matchWholeWord { get; }
    public bool _matchInComments { get; }
    public bool _matchInStringLiterals { get; }
    public bool _regex { get; }

    public CustomConversion(string find, string replace, bool active, bool postConversion, bool matchCase, bool matchWholeWord, bool matchInComments, bool matchInStringLiterals, bool regEx)
    {
        _find = find;
        _replace = replace;
        _active = active;
        PostConversion = postConversion;
        // Derived label: the Post-conversion text when postConversion is set, otherwise the
        // Pre-conversion text.
        _timing = postConversion ? _postConversion : _preConversion;
        _matchCase = matchCase;
        _matchWholeWord = matchWholeWord;
        _matchInComments = matchInComments;
        _matchInStringLiterals = matchInStringLiterals;
        _regex = regEx;
    }
}

sealed class RenamePatternSet
{
    public string Name { get; }
    public bool IsRegEx { get; }
    public bool IsPostConversion { get; }
    public bool CaseInsensitive { get; }
    public bool ParameterName { get; }
    public bool HasMaximumLimit { get; }
    public int MaximumReplacements { get; }
    public int MatchCount { get; }
    public bool MatchInComments { get; }
    public bool MatchInStringLiterals { get; }

    public RenamePatternSet(string name, bool isRegEx, bool isPostConversion, bool caseInsensitive, int maximumReplacements, int matchCount, bool matchInComments, bool parameterName, bool matchInStringLiterals)
    {
        Name = name;
        IsRegEx = isRegEx;
        IsPostConversion = isPostConversion;
        CaseInsensitive = caseInsensitive;
        ParameterName = parameterName;
        MaximumReplacements = maximumReplacements;
        MatchCount = matchCount;
        MatchInComments = matchInComments;
        MatchInStringLiterals = matchInStringLiterals;
        // True for any positive count and for exactly -1; 0 and any other negative value leave it
        // false.
        HasMaximumLimit = maximumReplacements > 0 || (maximumReplacements == -1);
    }
}

sealed class PropertyRenameSet
{
    public string ConvertedConvention { get; }
    public string ClientConvention { get; }
    public string Replacement { get; }

    public PropertyRenameSet(string convertedConvention, string clientConvention, string replacement)
    {
        ConvertedConvention = convertedConvention;
        ClientConvention = clientConvention;
        Replacement = replacement;
    }
}

sealed class PNameClientStrategySet
{
    public string RenameParameter { get; }
    public string ReferenceType { get; }
    public string ClientName { get; }
    public string LineNumberText { get; }
    public int LineNumber { get; }
    public bool ToConvert { get; }

    public PNameClientStrategySet(string renameParameter, string referenceType, string clientName, string lineNumberText, bool toConvert)
    {
        RenameParameter = renameParameter;
        ReferenceType = referenceType;
        ClientName = clientName;
        LineNumberText = lineNumberText;
        // An empty lineNumberText leaves LineNumber at 0; otherwise the text is parsed with
        // Generic.Int32Parse.
        if (lineNumberText.Length > 0)
        {
            LineNumber = Generic.Int32Parse(lineNumberText);
        }
        ToConvert = toConvert;
    }
}
