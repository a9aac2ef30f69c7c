namespace AvaloniaMVVM.ViewModels
{
    /// <summary>
    /// One default system header with its tick: ticked headers are treated as system headers.
    /// </summary>
    public class SystemHeader
    {
        public string _text { get; }
        /// <summary>
        /// Settable so the grid's check box can write the user's choice back.
        /// </summary>
        public bool _selected { get; set; }
        public SystemHeader(string text, bool selected)
        {
            _text = text;
            _selected = selected;
        }
    }
}
