/*
 * Records which names each namespace declares and uses that record to complete partly qualified
 * C++ references. AddNamespaceReference files a name under its namespace. AddNamespace marks a
 * namespace as a default one and, for every recorded namespace nested under it, adds a rule that
 * rewrites the relative path to the full path. GlobalQualifyNamespaces applies those rules, so
 * with A added and X recorded under A.B, "B::X" becomes "A::B::X". Rules are built only from
 * references already recorded, so AddNamespaceReference must run before the AddNamespace call that
 * should see them.
 */
namespace CPlusToCSharpLogic.Language.QualifiedNames;

internal static class QualifiedInternalMemberReferences
{
    private static bool GetFullyReducedNameNoDuplicates(string name, string namespaceString)
    {
        return fullyReducedNamespaceReferences.ContainsKey(namespaceString) && fullyReducedNamespaceReferences[namespaceString].Contains(name);
    }

    /// <summary>
    /// Lists recorded namespaces lying under fromNamespace, relative to it. For "A", keys "A.B" and
    /// "A.B.C" give "B" and "B.C", while "AB" is excluded by the trailing dot.
    /// </summary>
    private static List<string> GetUnreducedReferenceKeys(string fromNamespace)
    {
        var results = new List<string>();
        foreach (var key in fullyReducedNamespaceReferences.Keys)
        {
            if (StringUtilities.StartsWithAt(key, 0, fromNamespace + ".", false, true))
            {
                results.Add(key.Substring(fromNamespace.Length + 1));
            }
        }
        return results;
    }

    public static void AddNamespace(string namespaceString)
    {
        defaultNamespaces.Add(namespaceString.Replace("::", "."));

        var keys = GetUnreducedReferenceKeys(namespaceString.Replace("::", "."));

        for (int i = 0; i < keys.Count; i++)
        {
            var fullyQualifiedName = namespaceString.Replace("::", ".") + "." + keys[i];
            var currentKey = new Key(keys[i], fullyQualifiedName);
            ignoreCaseName.Add(currentKey);
        }
    }

    public static void GlobalQualifyNamespaces(ref string content)
    {
        if (Token.IndexOf(content, "::") == -1)
            return;

        for (int i = 0; i < ignoreCaseName.Count; i++)
        {
            ignoreCaseName[i].GlobalQualifyNamespaces(ref content);
        }
    }

    /// <summary>
    /// Besides emptying all three stores, seeds System.Collections.Generic with the C# collection
    /// names so they count as names recorded in that namespace.
    /// </summary>
    public static void ClearState()
    {
        defaultNamespaces.Clear();
        ignoreCaseName.Clear();
        fullyReducedNamespaceReferences.Clear();

        if (fullyReducedNamespaceReferences.ContainsKey("System.Collections.Generic") == false)
        {
            fullyReducedNamespaceReferences.Add("System.Collections.Generic", new ReferenceList());
            foreach (var item in ClosedGenericClasses.cSharpCollectionNames)
            {
                fullyReducedNamespaceReferences["System.Collections.Generic"].Add(item);
            }
        }
    }

    /// <summary>
    /// True when any name was recorded for the namespace, which may be given in "::" or dot form.
    /// </summary>
    public static bool ContainsGlobalMemberReferences(string globalClassName)
    {
        return fullyReducedNamespaceReferences.ContainsKey(globalClassName.Replace("::", "."));
    }

    /// <summary>
    /// A null or empty namespace records nothing; namespace and name are both stored in dot form.
    /// </summary>
    public static void AddNamespaceReference(string namespaceString, string name)
    {
        if (namespaceString == null || namespaceString.Length == 0)
            return;

        namespaceString = namespaceString.Replace("::", ".");
        name = name.Replace("::", ".");

        fullyReducedNamespaceReferences.TryAdd(namespaceString, new ReferenceList());
        fullyReducedNamespaceReferences[namespaceString].Add(name);
    }

    public static bool ContainsNamespace(string namespaceString)
    {
        return defaultNamespaces.Contains(namespaceString.Replace("::", "."));
    }

    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public static IReadOnlyList<string> FullyReducedInternallyQualifiedNames => defaultNamespaces;

    private static readonly List<string> defaultNamespaces = new List<string>();
    private static readonly Dictionary<string, ReferenceList> fullyReducedNamespaceReferences = new Dictionary<string, ReferenceList>();
    private static readonly List<Key> ignoreCaseName = new List<Key>();

    private sealed class ReferenceList
    {
        private readonly HashSet<string> names = new HashSet<string>();
        public void Add(string name)
        {
            if (names.Contains(name) == false)
                names.Add(name);
        }
        public bool Contains(string name)
        {
            return names.Contains(name);
        }
    }
    private sealed class Key
    {
        private readonly string name;
        private readonly string fullyQualifiedName;
        public Key(string name, string fullyQualifiedName)
        {
            this.name = name;
            this.fullyQualifiedName = fullyQualifiedName;
        }
        /// <summary>
        /// Finds each "relative::" occurrence and, unless the relative path is a known type, takes
        /// the next identifier up to any further "::". If that name was recorded under the full
        /// namespace, the relative path is replaced with the full "::" path.
        /// </summary>
        public void GlobalQualifyNamespaces(ref string content)
        {
            var index = -1;

            while ((index = StringUtilities.IndexOfQualifiedName(content, name.Replace(".", "::") + "::", index + 1, true)) > -1)
            {
                if (AppCore.conversionCanceled == true)
                    return;

                // A relative path that is also a registered or known external type name is left
                // unchanged.
                if (!TypeRegistry.Instance.ContainsReferenceType(name) && !TypeRegistry.Instance.ContainsKnownExternalReferenceType(name))
                {
                    var remove = index + name.Replace(".", "::").Length;
                    var following = Identifiers.GetForwardString(content, remove + "::".Length);
                    var indexOfColons = Token.IndexOf(following, "::");
                    if (indexOfColons > -1)
                    {
                        following = following.Substring(0, indexOfColons);
                    }
                    if (GetFullyReducedNameNoDuplicates(following.Replace("::", "."), fullyQualifiedName))
                    {
                        content = Token.ReplaceKeyword(content, index, name.Replace(".", "::").Length, fullyQualifiedName.Replace(".", "::"));
                    }
                }
            }
        }
    }
}
