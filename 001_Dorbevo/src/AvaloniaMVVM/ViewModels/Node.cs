using System.Collections.ObjectModel;

namespace AvaloniaMVVM.ViewModels
{
    /// <summary>
    /// One folder or file in the file-selection tree. Files have no children: their
    /// _subfoldersAndFiles is null.
    /// </summary>
    public class Node
    {
        public string _shortName { get; }
        public string _fullPath { get; }
        public bool _selected { get; set; }
        public bool _enabled { get; set; }
        public ObservableCollection<Node> _subfoldersAndFiles { get; }

        public Node(string shortName, string fullPath, bool selected, bool enabled, ObservableCollection<Node> subfoldersAndFiles)
        {
            _shortName = shortName;
            _fullPath = fullPath;
            _selected = selected;
            _enabled = enabled;
            _subfoldersAndFiles = subfoldersAndFiles;
        }
    }
}
