/*
 * Holds one reported code issue: its text, its category and whether it is suppressed. ToString
 * adds the category name in parentheses, and WarningNoteOrTodo puts the matching prefix from
 * Options.Current in front of the text.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace LanguageConverter
{
    public sealed class CodeIssueCategory
    {
        public string _text { get; }
        public CategoryId Category { get; }
        public bool Suppressed { get; }
        public CodeIssueCategory(string text, CategoryId category, bool suppressed)
        {
            _text = text;
            Category = category;
            Suppressed = suppressed;
        }
        public override string ToString()
        {
            return _text + " (" + Category.ToString() + ")";
        }
        public string WarningNoteOrTodo
        {
            get
            {
                // Categories other than Note, Warning and Task produce an empty string.
                return Category switch
                {
                    CategoryId.Note => Options.Current.Note + _text,
                    CategoryId.Warning => Options.Current.Warning + _text,
                    CategoryId.Task => Options.Current.ToDo + _text,
                    _ => "",
                };
            }
        }
    }
}
