/// <summary>
/// Keeps a registry that maps function names to the files and namespaces that define them, and uses
/// it to qualify references to those functions in converted lines. addCppMethod_file_namespace
/// fills the registry. applyCppFunctionStreamNamespaceChanges scans a line for each registered name
/// and asks getCppMethodForKey which definition applies. clearCppStreamMethods empties the registry
/// together with CppStreamMethods. Only uses of a definition that lives in another file are
/// rewritten, into file.name or namespace.file.name form.
/// </summary>
static class extendedCppMethods {
    /// <summary>
    /// The key is the function name; its list holds one entry per distinct pair of file and
    /// namespace.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<MethodStruct>> methods = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<MethodStruct>>();

    public static void clearCppStreamMethods() { // different types of cin/cout for subsequent conversions
        methods.Clear();
        CppStreamMethods.clear();
    }

    public static void addCppMethod_file_namespace(string file, string methodKey, string namespaceName) {

        // Registering the same name, file and namespace twice adds nothing, so lookups see each
        // definition once.
        if (methods.ContainsKey(methodKey)) {
            foreach (MethodStruct ms in methods[methodKey]) {
                if (ms.matches(file, namespaceName)) { // already added for this file
                    return;
                }
            }
        }
        else {
            methods.Add(methodKey, new System.Collections.Generic.List<MethodStruct>());
        }

        methods[methodKey].Add(new MethodStruct(file, namespaceName));
    }

    /// <summary>
    /// fileName is the file being converted; names whose chosen definition lives in that file are
    /// left alone.
    /// </summary>
    public static void applyCppFunctionStreamNamespaceChanges(ref string line, string namespaceName, string fileName) {

        foreach (string key in methods.Keys) {
            int loc = StringUtils.findFirstInString(line, key, 0, true);
            if (loc == -1) {
                continue;
            }

            string preVariable;
            int pos;
            // preVariable holds the qualifier in front of the name, if any. A name that is itself
            // a namespace, or whose qualified form is one, is not a function reference and is
            // skipped.
            if (!Strings.wordOrientedContainsPreviousVariable(line, loc, out pos)) {
                preVariable = "";
                if (NamespaceRegistry.Instance.isNamespace(key)) {
                    continue;
                }
            }
            else {
                preVariable = Strings.getStringBefore(line, pos - 1);
                if (NamespaceRegistry.Instance.isNamespace(preVariable + "." + key)) {
                    continue;
                }
            }

            bool isNamespace;
            MethodStruct ms = getCppMethodForKey(key, ConverterState.Instance.currentFile, namespaceName, preVariable, out isNamespace);
            if (ms != null && ms.file != fileName) {

                // First every whole-word use is qualified with the defining file, then the
                // qualification is removed again where '(' follows. Calls stay bare, so only other
                // uses, such as "f" passed as a value, become "File.f".
                line = StringUtils.replace(line, key, ms.file + "." + key, true, true);
                line = StringUtils.replace(line, ms.file + "." + key + "(", key + "(", true, true);
                // A Java static import line names the function directly, so the file prefix is
                // taken out again there.
                if (Constants.TargetLanguageIsJava && StringUtils.wordOrientedEqual(line, 0, Keywords.staticImport, true, true)) {
                    line = StringUtils.replace(line, ms.file + "." + key, key, false, true);
                }

                // C++ namespace uses written with '::' become namespace.file.name, and calls again
                // drop the file part.
                if (ms.nameSpace.Length > 0) {
                    if (isNamespace) {
                        line = StringUtils.replace(line, preVariable + "::" + key, ms.nameSpace + "." + ms.file + "." + key, true, true);
                    }
                    else {
                        line = StringUtils.replace(line, ms.nameSpace + "::" + key, ms.nameSpace + "." + ms.file + "." + key, true, true);
                    }
                    line = StringUtils.replace(line, ms.nameSpace + "." + ms.file + "." + key + "(", ms.nameSpace + "." + key + "(", true, true);
                }
                // Turns the first remaining file::name into dot form.
                line = StringUtils.replaceFirst(line, ms.file + "::" + key, ms.file + "." + key, true, true);
            }
        }
    }

    /// <summary>
    /// Searches in two passes. The first accepts an entry whose namespace is the default namespace
    /// joined to the file, is the qualifier itself, or appears in the qualifier's using list; only
    /// that last match sets isMethodFromNamespace. The second accepts any entry with no namespace
    /// or with the default namespace, and null means neither matched. methodKey comes from the
    /// registry keys, so the list always exists.
    /// </summary>
    private static MethodStruct getCppMethodForKey(string methodKey, string file, string defaultNamespace, string preVariable, out bool isMethodFromNamespace) {

        isMethodFromNamespace = false;
        string check;
        if (defaultNamespace.Length > 0) {
            check = defaultNamespace + "." + file;
        }
        else {
            check = file;
        }

        foreach (MethodStruct methStruct in methods[methodKey]) {
            if (methStruct.nameSpace == check) {
                return methStruct;
            }
            else if (preVariable.Length > 0 && methStruct.nameSpace.Length > 0) {
                if (methStruct.nameSpace == preVariable) {
                    return methStruct;
                }
                else {
                    NamespaceInfo namespaceInfo;
                    if (NamespaceRegistry.Instance.tryGetNamespace(preVariable, out namespaceInfo)) {
                        System.Collections.Generic.IReadOnlyList<UsingStruct> usingList = namespaceInfo.usingList;
                        if (usingList != null) {
                            foreach (UsingStruct usingStruct in usingList) {
                                if (methStruct.nameSpace == usingStruct.item1 || methStruct.nameSpace == usingStruct.item2 || methStruct.nameSpace == usingStruct.item3) {
                                    isMethodFromNamespace = true;
                                    return methStruct;
                                }
                            }
                        }
                    }
                }
            }
        }

        foreach (MethodStruct methStruct in methods[methodKey]) {
            if (methStruct.nameSpace.Length == 0 || methStruct.nameSpace == defaultNamespace) {
                return methStruct;
            }
        }

        return null; // no namespace apparently needed
    }

    /// <summary>
    /// One definition site, the file and namespace of a registered function; an empty namespace
    /// matches in the lookup's second pass.
    /// </summary>
    private sealed class MethodStruct {
        public string file {get;}
        public string nameSpace {get;}

        public MethodStruct(string file, string nameSpace) {
            this.file = file;
            this.nameSpace = nameSpace;
        }

        public bool matches(string file, string nameSpace) {
            return this.file == file && this.nameSpace == nameSpace;
        }
    }
}
