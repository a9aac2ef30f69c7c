using System.Collections.Generic;
using System.Linq;
using LanguageConverter;

/// <summary>
/// Which conversion comments the user wants written. Every kind starts switched on. Switching a
/// kind off only leaves its comment (and the ORIGINAL LINE it asks for) out of the output; the
/// conversion itself does not change.
/// </summary>
public static class MessageSettings
{
	private static readonly object _lock = new object();
	private static readonly HashSet<ConversionIssue> _inactiveMessages = new HashSet<ConversionIssue>();

	/// <summary>
	/// Every comment kind with its text, for the list the user switches comments on and off in.
	/// </summary>
	public static IReadOnlyDictionary<ConversionIssue, CodeIssueCategory> Messages => ConversionComments.Definitions;

	public static bool IsMessageActive(ConversionIssue kind)
	{
		lock (_lock)
			return !_inactiveMessages.Contains(kind);
	}

	/// <summary>
	/// Switches the comment for kind on or off. Settings are stored by the kind's name.
	/// </summary>
	public static void SetMessageActive(ConversionIssue kind, bool active)
	{
		lock (_lock)
		{
			if (active)
				_inactiveMessages.Remove(kind);
			else
				_inactiveMessages.Add(kind);
		}
	}

	/// <summary>
	/// The kinds switched off, to be saved with the user's settings.
	/// </summary>
	public static IReadOnlyList<ConversionIssue> InactiveMessages
	{
		get
		{
			lock (_lock)
				return _inactiveMessages.OrderBy(kind => kind.ToString()).ToList();
		}
	}
}
