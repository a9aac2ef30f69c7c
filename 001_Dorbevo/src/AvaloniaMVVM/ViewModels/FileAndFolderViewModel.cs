/*
 * Builds the whole tree once, in the constructor, by recursing through ReadFolder, and keeps it in
 * _items. Each call passes its own selection down to the next level, so one omitted folder
 * switches off its whole subtree. Both the omit list and every visited path go through
 * NormalizePath so that equal paths compare equal. Folders that cannot be read just produce no
 * nodes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace AvaloniaMVVM.ViewModels
{
    /// <summary>
    /// The C and C++ files under a source folder as a tree, folders first, each level sorted by
    /// name; folders holding no such file are left out. Omitted paths start unselected, and
    /// everything below an omitted folder starts unselected and disabled.
    /// </summary>
    public class FileAndFolderViewModel
    {
        /// <summary>
        /// Matches omitted paths without case on Windows and macOS and with case elsewhere; the
        /// display order in ReadFolder always ignores case.
        /// </summary>
        private static readonly StringComparer _pathComparer = OperatingSystem.IsWindows() || OperatingSystem.IsMacOS() ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal;

        private readonly HashSet<string> _omitted;

        public ObservableCollection<Node> _items { get; }

        /// <summary>
        /// Keeps every member of Node through trimming.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.All, typeof(Node))]
        public FileAndFolderViewModel(string sourcePath, List<string> itemsToOmit)
        {
            _omitted = new HashSet<string>(_pathComparer);
            // A null list means nothing is omitted.
            if (itemsToOmit != null)
            {
                foreach (string item in itemsToOmit)
                    _omitted.Add(NormalizePath(item));
            }
            // A missing folder gives an empty tree instead of an error.
            _items = Directory.Exists(sourcePath) ? ReadFolder(Path.GetFullPath(sourcePath), true) : new ObservableCollection<Node>();
        }

        private ObservableCollection<Node> ReadFolder(string folder, bool parentSelected)
        {
            ObservableCollection<Node> nodes = new ObservableCollection<Node>();
            string[] subfolders;
            string[] files;
            try
            {
                subfolders = Directory.GetDirectories(folder);
                files = Directory.GetFiles(folder);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                // The folder then has no children, and its parent's Count check drops it.
                return nodes;
            }
            Array.Sort(subfolders, StringComparer.OrdinalIgnoreCase);
            Array.Sort(files, StringComparer.OrdinalIgnoreCase);

            foreach (string subfolder in subfolders)
            {
                // A node is selected only if its parent is selected and its own normalized path is
                // not in the omit set.
                bool selected = parentSelected && !_omitted.Contains(NormalizePath(subfolder));
                ObservableCollection<Node> children = ReadFolder(subfolder, selected);
                // A subfolder with no source file anywhere below it, or one that could not be
                // read, is not added.
                if (children.Count > 0)
                    nodes.Add(new Node(Path.GetFileName(subfolder), subfolder, selected, parentSelected, children));
            }
            foreach (string file in files)
            {
                if (!InputFileChecks.IsSourceFile(file))
                    continue;
                bool selected = parentSelected && !_omitted.Contains(NormalizePath(file));
                nodes.Add(new Node(Path.GetFileName(file), file, selected, parentSelected, null));
            }
            return nodes;
        }

        private static string NormalizePath(string path)
        {
            try
            {
                // Trailing separators are trimmed, so "/src/lib/" in the omit list matches the
                // folder "/src/lib" read from disk.
                return Path.TrimEndingDirectorySeparator(Path.GetFullPath(path));
            }
            catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException || ex is PathTooLongException)
            {
                // A path that cannot be resolved is compared as given.
                return path;
            }
        }
    }
}
