namespace AvaloniaMVVM.ViewModels
{
    /// <summary>
    /// One past conversion as the history grid shows it.
    /// </summary>
    public class HistoryItem
    {
        public string _date { get; }
        /// <summary>
        /// "File" or "Folder".
        /// </summary>
        public string _kind { get; }
        public string _source { get; }
        public string _target { get; }
        public HistoryItem(string date, string kind, string source, string target)
        {
            _date = date;
            _kind = kind;
            _source = source;
            _target = target;
        }
    }
}
