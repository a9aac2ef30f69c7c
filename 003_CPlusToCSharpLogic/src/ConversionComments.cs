using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using LanguageConverter;

/// <summary>
/// The "// C++ TO C# CONVERTER TASK/WARNING/NOTE: ..." comments of the output: the texts of all
/// comment kinds, the comments queued for the statement being converted, and the writers that put
/// them into the output. The queue is static and is cleared at the start of every statement.
/// </summary>
public static class ConversionComments
{
	private const string CommentStart = "// ";
	private const string OriginalLineMarker = "ORIGINAL LINE: ";
	// Stands for the text given with the comment (a name, an operator), see AddPendingComment.
	private const string Placeholder = "...";
	// MainPass and FinalPass drop lines that are exactly this.
	private const string IgnoredLine = "ignore";

	private static readonly object _definitionsLock = new object();
	private static Dictionary<ConversionIssue, CodeIssueCategory> _definitions;

	private static readonly List<PendingComment> _pending = new List<PendingComment>();

	// Comments written since the last Reset, by severity, for Summary.
	private static int _tasksWritten;
	private static int _warningsWritten;
	private static int _notesWritten;

	private readonly struct PendingComment
	{
		public readonly ConversionIssue Kind;
		public readonly string Text;

		public PendingComment(ConversionIssue kind, string text)
		{
			Kind = kind;
			Text = text;
		}
	}

	/// <summary>
	/// Every comment kind with its text, severity and ORIGINAL LINE flag. Built on first use from
	/// CommentMessages and FinalPassComments (which adds the three helper sets); the texts take the
	/// product and target language names as they are at that moment.
	/// </summary>
	public static IReadOnlyDictionary<ConversionIssue, CodeIssueCategory> Definitions
	{
		get
		{
			lock (_definitionsLock)
			{
				if (_definitions == null)
				{
					// Both fillers use Dictionary.Add, so each runs exactly once on the new map.
					var definitions = new Dictionary<ConversionIssue, CodeIssueCategory>();
					CPlusToCSharpLogic.CommentMessages.AddMessages(definitions);
					FinalPassComments.AddComments(definitions);
					_definitions = definitions;
				}
				return _definitions;
			}
		}
	}

	/// <summary>
	/// Registers the comments raised while statements, type headers and method headers are
	/// converted. The kinds must not overlap the other registration sets.
	/// </summary>
	public static void AddCommentDefinitions(Dictionary<ConversionIssue, CodeIssueCategory> comments)
	{
		string product = AppCore.CurrentProductName;
		string target = LanguageNames.TargetLanguage;

		comments.Add(ConversionIssue.LineCouldNotBeConverted, new CodeIssueCategory(product + " could not convert the following line:", NoteSeverity.Task, true));
		comments.Add(ConversionIssue.StatementNotRecognized, new CodeIssueCategory(product + " did not recognize the following statement:", NoteSeverity.Task, false));
		comments.Add(ConversionIssue.MethodFormatNotRecognized, new CodeIssueCategory(product + " did not recognize the format of the following method:", NoteSeverity.Task, false));
		comments.Add(ConversionIssue.AccessDeclarations, new CodeIssueCategory(target + " has no equivalent to C++ access declarations:", NoteSeverity.Note, false));
		comments.Add(ConversionIssue.ExceptBlocks, new CodeIssueCategory(target + " has no equivalent to '__except' blocks:", NoteSeverity.Task, false));
		comments.Add(ConversionIssue.RValueReference, new CodeIssueCategory("There is no equivalent in " + target + " to C++ rvalue references ('&&'):", NoteSeverity.Task, false));
		comments.Add(ConversionIssue.TargetLanguageDoesNotAllowEmbeddedAssemblyInstructions, new CodeIssueCategory(target + " does not allow embedded assembly instructions:", NoteSeverity.Task, false));

		// Input stream flags (a manipulator in a read, or setf/unsetf/flags), see CppStreamMethods:
		// the converted reads return each token's text, so the values must be parsed by hand.
		comments.Add(ConversionIssue.CinBoolAlpha, new CodeIssueCategory("The cin 'boolalpha' flag is not converted by " + product + " (bool values are read as \"true\"/\"false\": use bool.Parse):", NoteSeverity.Task, true));
		comments.Add(ConversionIssue.CinNoBoolAlpha, new CodeIssueCategory("The cin 'noboolalpha' flag is not converted by " + product + " (bool values are read as 0/1: use int.Parse(...) != 0):", NoteSeverity.Task, true));
		comments.Add(ConversionIssue.CinHex, new CodeIssueCategory("The cin 'hex' flag is not converted by " + product + " (integers are read in base 16: use System.Convert.ToInt32(..., 16)):", NoteSeverity.Task, true));
		comments.Add(ConversionIssue.CinOct, new CodeIssueCategory("The cin 'oct' flag is not converted by " + product + " (integers are read in base 8: use System.Convert.ToInt32(..., 8)):", NoteSeverity.Task, true));

		// Preprocessor.
		comments.Add(ConversionIssue.MacroReplacedInLine, new CodeIssueCategory("The following #define macro was replaced in-line:", NoteSeverity.Note, true));
		comments.Add(ConversionIssue.DefineMacroDefinedInConditionalsCanOnlyBeReplacedWithinConditionalScope, new CodeIssueCategory("This macro is defined within a preprocessor conditional, so it is only replaced in-line within that conditional:", NoteSeverity.Task, false));

		// Type headers.
		comments.Add(ConversionIssue.ClassesMustBeNamed, new CodeIssueCategory(target + " types must be named, so this anonymous type was given a generated name:", NoteSeverity.Note, false));
		comments.Add(ConversionIssue.EnumsMustBeNamed, new CodeIssueCategory(target + " enums must be named, so this anonymous enum was given a generated name:", NoteSeverity.Note, false));
		comments.Add(ConversionIssue.UnionsNotSupported, new CodeIssueCategory("Unions are not supported in " + target + ":", NoteSeverity.Task, false));
		comments.Add(ConversionIssue.OriginalTypeDeclarationContainedUnconvertedModifiers, new CodeIssueCategory("The original C++ type declaration contained unconverted modifiers:", NoteSeverity.Task, true));

		// Calling conventions and modifiers removed from method headers. The removed word is only
		// visible in the ORIGINAL LINE.
		comments.Add(ConversionIssue.CallbackNotAvailable, new CodeIssueCategory("'CALLBACK' is not available in " + target + ":", NoteSeverity.Note, true));
		comments.Add(ConversionIssue.WINAPINotAvailable, new CodeIssueCategory("'WINAPI' is not available in " + target + ":", NoteSeverity.Note, true));
		comments.Add(ConversionIssue.APIENTRYNotAvailable, new CodeIssueCategory("'APIENTRY' is not available in " + target + ":", NoteSeverity.Note, true));
		comments.Add(ConversionIssue.EXPORTNotAvailable, new CodeIssueCategory("'EXPORT' is not available in " + target + ":", NoteSeverity.Note, true));
		comments.Add(ConversionIssue.EXAPINotAvailable, new CodeIssueCategory("'EXAPI' is not available in " + target + ":", NoteSeverity.Note, true));
		comments.Add(ConversionIssue.FastcallNotAvailable, new CodeIssueCategory("'__fastcall' is not available in " + target + ":", NoteSeverity.Note, true));
		comments.Add(ConversionIssue.SaveregsNotAvailable, new CodeIssueCategory("'_saveregs' is not available in " + target + ":", NoteSeverity.Note, true));
		comments.Add(ConversionIssue.StdcallNotAvailable, new CodeIssueCategory("'__stdcall' is not available in " + target + ":", NoteSeverity.Note, true));
		comments.Add(ConversionIssue.CheckReturnNotAvailable, new CodeIssueCategory("'__checkReturn' is not available in " + target + ":", NoteSeverity.Note, true));
		comments.Add(ConversionIssue.CDeclNotAvailable, new CodeIssueCategory("'__cdecl' is not available in " + target + ":", NoteSeverity.Note, true));
		// These two stay in the line, so the converted line needs a manual fix.
		comments.Add(ConversionIssue.InterruptModifer, new CodeIssueCategory("The 'interrupt' modifier has no equivalent in " + target + " and was left in place:", NoteSeverity.Task, false));
		comments.Add(ConversionIssue.FarModifier, new CodeIssueCategory("The 'far' modifier has no equivalent in " + target + " and was left in place:", NoteSeverity.Task, false));

		// Method headers.
		comments.Add(ConversionIssue.ConstEvalMethod, new CodeIssueCategory("'consteval' methods are not available in " + target + ":", NoteSeverity.Warning, true));
		comments.Add(ConversionIssue.ConstMethodsNotAvailable, new CodeIssueCategory("'const' methods are not available in " + target + ":", NoteSeverity.Warning, true));
		comments.Add(ConversionIssue.ConstVolatileMethodsNotAvailable, new CodeIssueCategory("'const volatile' methods are not available in " + target + ":", NoteSeverity.Warning, true));
		comments.Add(ConversionIssue.VolatileMethodsNotAvailable, new CodeIssueCategory("'volatile' methods are not available in " + target + ":", NoteSeverity.Warning, true));
		comments.Add(ConversionIssue.NoEquivalentToNoExcept, new CodeIssueCategory("There is no equivalent in " + target + " to 'noexcept':", NoteSeverity.Task, true));
		comments.Add(ConversionIssue.NoEquivalentToCPlusSuffixReturnTypeSyntax, new CodeIssueCategory("There is no equivalent in " + target + " to the C++ suffix return type syntax:", NoteSeverity.Task, true));
		comments.Add(ConversionIssue.ExplicitObjectParameter, new CodeIssueCategory("There is no equivalent in " + target + " to the explicit object ('this') parameter:", NoteSeverity.Task, true));
		comments.Add(ConversionIssue.TargetLanguageHasNoConceptOfFriendFunction, new CodeIssueCategory(target + " has no concept of 'friend' functions or classes:", NoteSeverity.Task, true));
		comments.Add(ConversionIssue.CPlusTemplateSpecializationIsRemoved, new CodeIssueCategory("The C++ template specialization was removed, since " + target + " generic methods cannot be specialized:", NoteSeverity.Task, true));
		comments.Add(ConversionIssue.CopyFromMethodConvertedFromCopyAssignmentOperator, new CodeIssueCategory("This 'CopyFrom' method was converted from the original copy assignment operator:", NoteSeverity.Note, true));
		comments.Add(ConversionIssue.ConstructorDeclaredOutsideOfClass, new CodeIssueCategory("The following constructor is not declared within its class, which " + target + " does not allow:", NoteSeverity.Task, false));
		comments.Add(ConversionIssue.ConstructorHasCallsToMultipleBaseClassConstructors, new CodeIssueCategory(target + " allows a call to only one base class constructor, so these base class constructor calls were not converted:", NoteSeverity.Task, true));
		comments.Add(ConversionIssue.AutoFunctionTypeNotDetermined, new CodeIssueCategory("The return type of this 'auto' function could not be determined:", NoteSeverity.Task, false));
		comments.Add(ConversionIssue.MethodReturningPointerToValueType, new CodeIssueCategory(target + " does not have an equivalent to methods returning pointers to value types:", NoteSeverity.Task, true));
		comments.Add(ConversionIssue.PointerArithmeticDetectedOnParameter, new CodeIssueCategory("Pointer arithmetic was detected on the parameter '...', which must be rewritten by hand:", NoteSeverity.Task, false));
		comments.Add(ConversionIssue.MethodImplementationNotFound, new CodeIssueCategory("The implementation of the following method could not be found:", NoteSeverity.Task, false));
		comments.Add(ConversionIssue.MethodDeclarationNotFound, new CodeIssueCategory("The declaration of the following method implementation could not be found:", NoteSeverity.Task, false));
	}

	/// <summary>
	/// Queues a comment for the statement being converted; it is written just before the
	/// statement's output line. text replaces every "..." of the comment's text. A kind the user
	/// switched off is not queued, and neither is a repeat of a comment already pending.
	/// </summary>
	public static void AddPendingComment(ConversionIssue kind, string text = "")
	{
		if (!MessageSettings.IsMessageActive(kind))
			return;
		text ??= "";
		foreach (PendingComment pending in _pending)
		{
			if (pending.Kind == kind && pending.Text == text)
				return;
		}
		_pending.Add(new PendingComment(kind, text));
	}

	/// <summary>
	/// Drops every pending comment. Runs at the start of each new statement.
	/// </summary>
	public static void ClearPendingComments()
	{
		_pending.Clear();
	}

	/// <summary>
	/// Appends the pending comments to output, one line each at column 0, each starting with
	/// "\r\n" unless output is empty; then one ORIGINAL LINE with the statement's source text if
	/// any of them asks for it. The queue is empty afterwards. Call it just before the converted
	/// line is appended.
	/// </summary>
	public static void WritePendingComments(StringBuilder output)
	{
		AppendLines(output, TakePendingLines(ConversionState.CurrentOriginalLine));
	}

	/// <summary>
	/// Adds the pending comments to lines, one element per line, the same way as the StringBuilder
	/// overload. Used for directives, which are collected before they are written.
	/// </summary>
	public static void WritePendingComments(List<string> lines)
	{
		lines.AddRange(TakePendingLines(ConversionState.CurrentOriginalLine));
	}

	/// <summary>
	/// Inserts the comment for kind into lines at index at once (it is not queued and no ORIGINAL
	/// LINE follows). Exactly one line is always inserted, so callers can step over it: for a kind
	/// the user switched off it is an "ignore" line, which the passes drop.
	/// </summary>
	public static void InsertComment(List<string> lines, int index, ConversionIssue kind)
	{
		if (MessageSettings.IsMessageActive(kind) && TryFormatComment(kind, "", out string comment, out _))
			lines.Insert(index, comment);
		else
			lines.Insert(index, IgnoredLine);
	}

	/// <summary>
	/// Appends the comment line for kind to markers, without a line break before it. Nothing is
	/// appended for a kind the user switched off.
	/// </summary>
	public static void GetCommentMarkers(ref string markers, ConversionIssue kind)
	{
		if (MessageSettings.IsMessageActive(kind) && TryFormatComment(kind, "", out string comment, out _))
			markers += comment;
	}

	/// <summary>
	/// For the final pass: the current line could not be converted. Writes the pending comments and
	/// a task comment followed by the line's source text, since the line itself is not written.
	/// </summary>
	public static void WriteConversionError(StringBuilder output)
	{
		WriteConversionError(output, ConversionState.CurrentLine, null);
	}

	/// <summary>
	/// For the main pass: the statement could not be converted. Writes the pending comments and a
	/// task comment followed by the source text, since the statement itself is not written.
	/// continuing: the failure happened in a later part of a statement whose start was already
	/// written, so the statement text as last seen by the converter is shown. exception is only
	/// traced, never written into the output.
	/// </summary>
	public static void WriteConversionError(StringBuilder output, bool continuing, Exception exception = null)
	{
		string source = continuing ? ConversionState.CurrentStatement : ConversionState.CurrentOriginalLine;
		WriteConversionError(output, source, exception);
	}

	private static void WriteConversionError(StringBuilder output, string source, Exception exception)
	{
		if (exception != null)
			Debug.WriteLine("Conversion error on '" + source + "': " + exception);
		AddPendingComment(ConversionIssue.LineCouldNotBeConverted);
		AppendLines(output, TakePendingLines(source));
	}

	/// <summary>
	/// True for a comment line written by this class: a TASK, WARNING or NOTE comment or an
	/// ORIGINAL LINE. Such lines are not carried along when code is moved, because the conversion
	/// writes them again.
	/// </summary>
	public static bool IsConversionComment(string line)
	{
		ReadOnlySpan<char> text = line.AsSpan().TrimStart();
		if (!text.StartsWith("//", StringComparison.Ordinal))
			return false;
		text = text.Slice(2).TrimStart();
		return text.StartsWith(OriginalLineMarker.TrimEnd(), StringComparison.Ordinal)
			|| StartsWithMarker(text, Options.Current.ToDo)
			|| StartsWithMarker(text, Options.Current.Warning)
			|| StartsWithMarker(text, Options.Current.Note);
	}

	/// <summary>
	/// True for a line that holds only a comment (a "//" comment or the start of a "/*" comment),
	/// conversion comments included.
	/// </summary>
	public static bool IsCommentLine(string line)
	{
		ReadOnlySpan<char> text = line.AsSpan().TrimStart();
		return text.StartsWith("//", StringComparison.Ordinal) || text.StartsWith("/*", StringComparison.Ordinal);
	}

	/// <summary>
	/// One line telling how many task, warning and note comments were written since the last
	/// Reset, for the console to print after a conversion.
	/// </summary>
	public static string Summary
	{
		get
		{
			int total = _tasksWritten + _warningsWritten + _notesWritten;
			if (total == 0)
				return "Conversion complete: no conversion comments were added.";
			return "Conversion complete: " + Count(_tasksWritten, "task") + ", " + Count(_warningsWritten, "warning") + " and " + Count(_notesWritten, "note") + " were added as comments to the converted code.";
		}
	}

	/// <summary>
	/// Starts a new conversion run: no pending comments and the Summary counts at zero.
	/// </summary>
	public static void Reset()
	{
		_pending.Clear();
		_tasksWritten = 0;
		_warningsWritten = 0;
		_notesWritten = 0;
	}

	private static string Count(int count, string noun)
	{
		return count + " " + noun + (count == 1 ? "" : "s");
	}

	private static bool StartsWithMarker(ReadOnlySpan<char> text, string marker)
	{
		string trimmedMarker = marker.Trim();
		return trimmedMarker.Length > 0 && text.StartsWith(trimmedMarker, StringComparison.Ordinal);
	}

	/// <summary>
	/// The comment lines for the pending comments, then the ORIGINAL LINE if one of them asks for
	/// it, and empties the queue. Each written comment is counted for Summary.
	/// </summary>
	private static List<string> TakePendingLines(string source)
	{
		var commentLines = new List<string>();
		bool writeOriginalLine = false;
		foreach (PendingComment pending in _pending)
		{
			if (TryFormatComment(pending.Kind, pending.Text, out string comment, out bool includeOriginalLine))
			{
				commentLines.Add(comment);
				writeOriginalLine |= includeOriginalLine;
			}
		}
		_pending.Clear();

		if (writeOriginalLine && !string.IsNullOrWhiteSpace(source))
		{
			// A statement that spans lines keeps its line breaks; each further line is commented.
			string[] sourceLines = source.Trim().Replace("\r\n", "\n").Split('\n');
			commentLines.Add(CommentStart + OriginalLineMarker + sourceLines[0].Trim());
			for (int i = 1; i < sourceLines.Length; i++)
				commentLines.Add("//" + sourceLines[i].TrimEnd('\r'));
		}
		return commentLines;
	}

	private static bool TryFormatComment(ConversionIssue kind, string text, out string comment, out bool includeOriginalLine)
	{
		if (!Definitions.TryGetValue(kind, out CodeIssueCategory definition))
		{
			Debug.Fail("No comment text is registered for " + kind + ".");
			comment = "";
			includeOriginalLine = false;
			return false;
		}
		string body = definition.WarningNoteOrTodo;
		if (text.Length > 0)
			body = body.Replace(Placeholder, text);
		comment = CommentStart + body;
		// The third constructor argument of a definition asks for the statement's source text
		// after the comment.
		includeOriginalLine = definition.Suppressed;
		switch (definition.Category)
		{
			case NoteSeverity.Task:
				_tasksWritten++;
				break;
			case NoteSeverity.Warning:
				_warningsWritten++;
				break;
			default:
				_notesWritten++;
				break;
		}
		return true;
	}

	private static void AppendLines(StringBuilder output, List<string> lines)
	{
		foreach (string line in lines)
		{
			if (output.Length > 0)
				output.Append("\r\n");
			output.Append(line);
		}
	}

	// Names the line converter and the other converters use for the members above.
	internal static void Add(ConversionIssue kind, string text = "") => AddPendingComment(kind, text);
}
