/*
 * Rewrites C++ standard library, C runtime and console usage in one line of source text into C#
 * text, editing the line string in place through ref parameters. Free-function converters scan the
 * whole line. The member converters receive a variable name with its start and end indexes, and
 * they must keep those indexes on the variable after every edit they make. The converters share
 * outside state: UserDefinitions.IsFunctionDefined gates each function rename,
 * UsingDeclarations.IsUsing decides whether unqualified spellings count, HelperClassUsage.Require
 * and ConversionNotes.Add record what the output needs, and AppCore.CancelRequested ends long
 * scans early.
 */
using System.Collections.Generic;
internal static class StandardLibraryConversion
{
	/// <summary>
	/// position is handed straight to MethodReplacement as the place to look for the member, and
	/// only a zero-argument type call there is renamed, to GetType.
	/// </summary>
	public static void ConvertTypeidMember(ref string line, ref int position)
	{
		MethodReplacement.ReplaceMemberCall(ref line, position, "type", "GetType", 0);
	}
	/// <summary>
	/// hash_code takes priority. When it is rewritten to GetHashCode the name() check is skipped;
	/// otherwise name() becomes the Name property.
	/// </summary>
	public static void ConvertTypeInfoMember(ref string line, ref int position)
	{
		if (MethodReplacement.ReplaceMemberCall(ref line, position, "hash_code", "GetHashCode", 0))
		{
			return;
		}
		MethodReplacement.ReplaceMember(ref line, position, "name()", "Name");
	}
	/// <summary>
	/// Maps C utility calls one family at a time: time(NULL), any_cast, polar, exit, the ato*
	/// parsers, delay and the random-number functions. Each family is skipped when
	/// IsFunctionDefined reports a user function with that name and argument count. The unqualified
	/// spelling is converted only when UsingDeclarations.IsUsing("") is true, while the std::
	/// spelling always is. Random calls are routed to HelperClasses.RandomNumberClassName, and they
	/// mark RandomNumbersHelper as required only when a call is actually present in the line.
	/// </summary>
	public static void ConvertUtilityFunctions(ref string line)
	{
		line = LineText.ReplaceWord(line, "time(NULL)", "System.DateTimeOffset.Now.ToUnixTimeSeconds()", true, true);
		// Folding a bare any_cast into std::any_cast lets the single loop below handle both
		// spellings.
		if (UsingDeclarations.IsUsing("any_cast"))
		{
			line = LineText.ReplaceWord(line, "any_cast", "std::any_cast", true, true);
		}
		// Each search resumes one character past the last match, and a rewritten cast starts with
		// '(' rather than the name, so it is not found again. Example: in "y =
		// std::any_cast<int>(v);" the cast starts at 4 and its ')' is at 24, so ReplaceRange
		// covers 21 characters. If ExtractTypeArguments yields "int", those characters become
		// "(int)v".
		int castIndex = -1;
		while ((castIndex = LineText.IndexOfWord(line, "std::any_cast<", castIndex + 1, true)) > -1)
		{
			// A cancelled run returns at once and leaves the line as far as it had been converted;
			// the other scan loops in this class follow the same rule.
			if (AppCore.CancelRequested)
			{
				return;
			}
			int openAngle = line.IndexOf('<', castIndex);
			int closeAngle = Brackets.FindClosingAngle(line, openAngle);
			// Only a template name followed directly by an argument list is treated as a cast. An
			// unmatched '>' or ')', an empty type or an empty argument leaves the text as it is.
			if (closeAngle > -1 && LineText.NextNonSpaceChar(line, closeAngle + 1) == '(')
			{
				string typeName = TypeArguments.ExtractTypeArguments(line.Substring(openAngle, 1 + closeAngle - openAngle));
				if (typeName.Length > 0)
				{
					int openParen = line.IndexOf('(', closeAngle + 1);
					int closeParen = Brackets.FindClosing(line, openParen);
					if (closeParen > -1)
					{
						string argument = Brackets.Inner(line, openParen, closeParen);
						if (argument.Length > 0)
						{
							line = TextEdit.ReplaceRange(line, castIndex, 1 + closeParen - castIndex, "(" + typeName + ")" + argument);
						}
					}
				}
			}
		}
		// usingStd decides whether the unqualified spellings below are converted; the std::
		// spellings are converted regardless.
		bool usingStd = UsingDeclarations.IsUsing("");
		if (!UserDefinitions.IsFunctionDefined("polar", "std", 2))
		{
			if (usingStd)
			{
				MethodReplacement.ReplaceFunction(ref line, "polar", "System.Numerics.Complex.FromPolarCoordinates", 2);
			}
			MethodReplacement.ReplaceFunction(ref line, "std::polar", "System.Numerics.Complex.FromPolarCoordinates", 2);
		}
		if (!UserDefinitions.IsFunctionDefined("exit", "std", 1))
		{
			if (usingStd)
			{
				// EXIT_FAILURE and EXIT_SUCCESS are swapped for 1 and 0 while the text still reads
				// exit(, before the call is renamed; after renaming these patterns would no longer
				// match. Example: "exit(EXIT_FAILURE);" becomes "exit(1);" and then
				// "Environment.Exit(1);".
				line = LineText.ReplaceWord(line, "exit(EXIT_FAILURE", "exit(1", true, true);
				line = LineText.ReplaceWord(line, "exit(EXIT_SUCCESS", "exit(0", true, true);
			}
			line = LineText.ReplaceWord(line, "std::exit(EXIT_FAILURE", "std::exit(1", true, true);
			line = LineText.ReplaceWord(line, "std::exit(EXIT_SUCCESS", "std::exit(0", true, true);
			if (usingStd)
			{
				MethodReplacement.ReplaceFunction(ref line, "exit", "Environment.Exit", 1);
			}
			MethodReplacement.ReplaceFunction(ref line, "std::exit", "Environment.Exit", 1);
		}
		if (!UserDefinitions.IsFunctionDefined("atof", "std", 1))
		{
			if (usingStd)
			{
				MethodReplacement.ReplaceFunction(ref line, "atof", "System.Convert.ToDouble", 1);
			}
			MethodReplacement.ReplaceFunction(ref line, "std::atof", "System.Convert.ToDouble", 1);
		}
		if (!UserDefinitions.IsFunctionDefined("atoi", "std", 1))
		{
			if (usingStd)
			{
				MethodReplacement.ReplaceFunction(ref line, "atoi", "System.Convert.ToInt32", 1);
			}
			MethodReplacement.ReplaceFunction(ref line, "std::atoi", "System.Convert.ToInt32", 1);
		}
		if (!UserDefinitions.IsFunctionDefined("atol", "std", 1))
		{
			if (usingStd)
			{
				// atol maps to ToInt32 and atoll to ToInt64, the same widths ConvertLimitConstants
				// uses for LONG_MAX and LLONG_MAX.
				MethodReplacement.ReplaceFunction(ref line, "atol", "System.Convert.ToInt32", 1);
			}
			MethodReplacement.ReplaceFunction(ref line, "std::atol", "System.Convert.ToInt32", 1);
		}
		if (!UserDefinitions.IsFunctionDefined("atoll", "std", 1))
		{
			if (usingStd)
			{
				MethodReplacement.ReplaceFunction(ref line, "atoll", "System.Convert.ToInt64", 1);
			}
			MethodReplacement.ReplaceFunction(ref line, "std::atoll", "System.Convert.ToInt64", 1);
		}
		// delay has no std:: form and no usingStd gate, so any one-argument delay call becomes
		// Thread.Sleep.
		if (!UserDefinitions.IsFunctionDefined("delay", 1))
		{
			MethodReplacement.ReplaceFunction(ref line, "delay", "System.Threading.Thread.Sleep", 1);
		}
		string randomClass = HelperClasses.RandomNumberClassName;
		if (!UserDefinitions.IsFunctionDefined("rand", "std", 0))
		{
			if (usingStd)
			{
				// rand is folded into std::rand so that one check and one rename cover both
				// spellings. The helper is required only when "std::rand(" is actually found after
				// the folding.
				line = LineText.ReplaceWord(line, "rand", "std::rand", true, true);
			}
			if (LineText.IndexOfWord(line, "std::rand(", 0, true) > -1)
			{
				MethodReplacement.ReplaceFunction(ref line, "std::rand", randomClass + ".NextNumber", 0);
				HelperClassUsage.Require(HelperClassKind.RandomNumbersHelper);
			}
		}
		if (!UserDefinitions.IsFunctionDefined("srand", "std", 1))
		{
			if (usingStd)
			{
				line = LineText.ReplaceWord(line, "srand", "std::srand", true, true);
			}
			// srand is converted only when MatchesAt finds "std::srand(" at the start of the line.
			// An srand call placed later in a line is left unchanged.
			if (LineText.MatchesAt(line, 0, "std::srand(", true, true))
			{
				MethodReplacement.ReplaceFunction(ref line, "std::srand", randomClass + ".Seed", 1);
				HelperClassUsage.Require(HelperClassKind.RandomNumbersHelper);
			}
		}
		// random(n) maps to NextNumber with its one argument, as rand() does with none.
		// randomize() must likewise open the line, and it maps to Seed with no arguments.
		if (!UserDefinitions.IsFunctionDefined("random", 1) && LineText.IndexOfWord(line, "random(", 0, true) > -1)
		{
			MethodReplacement.ReplaceFunction(ref line, "random", randomClass + ".NextNumber", 1);
			HelperClassUsage.Require(HelperClassKind.RandomNumbersHelper);
		}
		if (!UserDefinitions.IsFunctionDefined("randomize", 0) && LineText.MatchesAt(line, 0, "randomize(", true, true))
		{
			MethodReplacement.ReplaceFunction(ref line, "randomize", randomClass + ".Seed", 0);
			HelperClassUsage.Require(HelperClassKind.RandomNumbersHelper);
		}
	}
	/// <summary>
	/// Swaps C limit macro names for C# type constants. The LONG and ULONG names map to the 32-bit
	/// int and uint constants, while the LLONG, ULLONG and 64-bit names map to long and ulong.
	/// FLT_TRUE_MIN and DBL_TRUE_MIN become Epsilon, which in .NET is the smallest positive value
	/// above zero. Each replacement works on the line as the previous one left it.
	/// </summary>
	public static void ConvertLimitConstants(ref string line)
	{
		line = LineText.ReplaceWord(line, "FLT_TRUE_MIN", "float.Epsilon", true, true);
		line = LineText.ReplaceWord(line, "DBL_TRUE_MIN", "double.Epsilon", true, true);
		line = LineText.ReplaceWord(line, "DBL_MAX", "double.MaxValue", true, true);
		line = LineText.ReplaceWord(line, "FLT_MAX", "float.MaxValue", true, true);
		line = LineText.ReplaceWord(line, "SHRT_MAX", "short.MaxValue", true, true);
		line = LineText.ReplaceWord(line, "INT16_MAX", "short.MaxValue", true, true);
		line = LineText.ReplaceWord(line, "USHRT_MAX", "ushort.MaxValue", true, true);
		line = LineText.ReplaceWord(line, "UINT16_MAX", "ushort.MaxValue", true, true);
		line = LineText.ReplaceWord(line, "INT_MAX", "int.MaxValue", true, true);
		line = LineText.ReplaceWord(line, "LONG_MAX", "int.MaxValue", true, true);
		line = LineText.ReplaceWord(line, "INT32_MAX", "int.MaxValue", true, true);
		line = LineText.ReplaceWord(line, "UINT_MAX", "uint.MaxValue", true, true);
		line = LineText.ReplaceWord(line, "ULONG_MAX", "uint.MaxValue", true, true);
		line = LineText.ReplaceWord(line, "UINT32_MAX", "uint.MaxValue", true, true);
		line = LineText.ReplaceWord(line, "LLONG_MAX", "long.MaxValue", true, true);
		line = LineText.ReplaceWord(line, "INT64_MAX", "long.MaxValue", true, true);
		line = LineText.ReplaceWord(line, "ULLONG_MAX", "ulong.MaxValue", true, true);
		line = LineText.ReplaceWord(line, "UINT64_MAX", "ulong.MaxValue", true, true);
		line = LineText.ReplaceWord(line, "SHRT_MIN", "short.MinValue", true, true);
		line = LineText.ReplaceWord(line, "INT16_MIN", "short.MinValue", true, true);
		line = LineText.ReplaceWord(line, "INT_MIN", "int.MinValue", true, true);
		line = LineText.ReplaceWord(line, "LONG_MIN", "int.MinValue", true, true);
		line = LineText.ReplaceWord(line, "INT32_MIN", "int.MinValue", true, true);
		line = LineText.ReplaceWord(line, "LLONG_MIN", "long.MinValue", true, true);
		line = LineText.ReplaceWord(line, "INT64_MIN", "long.MinValue", true, true);
	}
	/// <summary>
	/// Maps math constants and &lt;cmath&gt; functions to System.Math, System.MathF and double
	/// members. Each function is guarded on its own, and each converts both the bare and the std::
	/// spelling; only numbers::e and numbers::pi depend on usingStd. The f-suffixed float functions
	/// go to MathF. isfinite, round, lround and llround need more than a rename, so each has its
	/// own scan loop that finds the matching parenthesis and edits around the argument.
	/// </summary>
	public static void ConvertMathFunctions(ref string line)
	{
		bool usingStd = UsingDeclarations.IsUsing("");
		line = LineText.ReplaceWord(line, "std::numbers::e", "System.Math.E", true, true);
		line = LineText.ReplaceWord(line, "std::numbers::pi", "System.Math.PI", true, true);
		if (usingStd)
		{
			line = LineText.ReplaceWord(line, "numbers::e", "System.Math.E", true, true);
			line = LineText.ReplaceWord(line, "numbers::pi", "System.Math.PI", true, true);
		}
		if (LineText.IndexOfWord(line, "M_E", 0, true) > -1)
		{
			line = LineText.ReplaceWord(line, "M_E", "System.Math.E", true, true);
		}
		if (LineText.IndexOfWord(line, "M_PI", 0, true) > -1)
		{
			line = LineText.ReplaceWord(line, "M_PI", "System.Math.PI", true, true);
		}
		// NAN always becomes double.NaN, with no check on the type of the expression around it.
		line = LineText.ReplaceWord(line, "NAN", "double.NaN", true, true);
		// abs, fabs and labs all map to System.Math.Abs, whose overloads then follow the
		// argument's C# type.
		if (!UserDefinitions.IsFunctionDefined("abs", 1))
		{
			string replacement = "System.Math.Abs";
			MethodReplacement.ReplaceFunction(ref line, "abs", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::abs", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("acos", 1))
		{
			string replacement = "System.Math.Acos";
			MethodReplacement.ReplaceFunction(ref line, "acos", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::acos", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("asin", 1))
		{
			string replacement = "System.Math.Asin";
			MethodReplacement.ReplaceFunction(ref line, "asin", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::asin", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("atan", 1))
		{
			string replacement = "System.Math.Atan";
			MethodReplacement.ReplaceFunction(ref line, "atan", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::atan", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("atan2", 2))
		{
			string replacement = "System.Math.Atan2";
			MethodReplacement.ReplaceFunction(ref line, "atan2", replacement, 2);
			MethodReplacement.ReplaceFunction(ref line, "std::atan2", replacement, 2);
		}
		if (!UserDefinitions.IsFunctionDefined("ceil", 1))
		{
			string replacement = "System.Math.Ceiling";
			MethodReplacement.ReplaceFunction(ref line, "ceil", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::ceil", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("cos", 1))
		{
			string replacement = "System.Math.Cos";
			MethodReplacement.ReplaceFunction(ref line, "cos", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::cos", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("cosh", 1))
		{
			string replacement = "System.Math.Cosh";
			MethodReplacement.ReplaceFunction(ref line, "cosh", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::cosh", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("exp", 1))
		{
			string replacement = "System.Math.Exp";
			MethodReplacement.ReplaceFunction(ref line, "exp", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::exp", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("fabs", 1))
		{
			string replacement = "System.Math.Abs";
			MethodReplacement.ReplaceFunction(ref line, "fabs", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::fabs", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("floor", 1))
		{
			string replacement = "System.Math.Floor";
			MethodReplacement.ReplaceFunction(ref line, "floor", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::floor", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("isfinite", 1))
		{
			// Folding std::isfinite into isfinite first lets one loop rewrite both. A
			// single-argument call is expanded inline, so "isfinite(v)" becomes " (!
			// Double.IsInfinity(v) && ! Double.IsNaN(v))", with the argument text written twice.
			// Calls with no argument or several arguments are left as written.
			line = LineText.ReplaceWord(line, "std::isfinite", "isfinite", true, true);
			int callIndex = -1;
			while ((callIndex = LineText.IndexOfWord(line, "isfinite(", callIndex + 1, true)) > -1)
			{
				if (AppCore.CancelRequested)
				{
					return;
				}
				int openParen = line.IndexOf('(', callIndex);
				int closeParen = Brackets.FindClosing(line, openParen);
				if (closeParen > -1)
				{
					string argument = Brackets.Inner(line, openParen, closeParen);
					if (argument.Length > 0 && LineText.SplitOutsideBrackets(argument, ',', false).Count == 1)
					{
						line = TextEdit.ReplaceRange(line, callIndex, 1 + closeParen - callIndex, " (! Double.IsInfinity(" + argument + ") && ! Double.IsNaN(" + argument + "))");
					}
				}
			}
		}
		if (!UserDefinitions.IsFunctionDefined("isinf", 1))
		{
			string replacement = "double.IsInfinity";
			MethodReplacement.ReplaceFunction(ref line, "isinf", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::isinf", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("isnan", 1))
		{
			string replacement = "double.IsNaN";
			MethodReplacement.ReplaceFunction(ref line, "isnan", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::isnan", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("labs", 1))
		{
			string replacement = "System.Math.Abs";
			MethodReplacement.ReplaceFunction(ref line, "labs", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::labs", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("log", 1))
		{
			string replacement = "System.Math.Log";
			MethodReplacement.ReplaceFunction(ref line, "log", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::log", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("log10", 1))
		{
			string replacement = "System.Math.Log10";
			MethodReplacement.ReplaceFunction(ref line, "log10", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::log10", replacement, 1);
		}
		// __max and __min are converted only in their unqualified form, while max and min also
		// convert std::max and std::min; all four need exactly two arguments.
		if (!UserDefinitions.IsFunctionDefined("__max", 2))
		{
			string replacement = "System.Math.Max";
			MethodReplacement.ReplaceFunction(ref line, "__max", replacement, 2);
		}
		if (!UserDefinitions.IsFunctionDefined("max", 2))
		{
			string replacement = "System.Math.Max";
			MethodReplacement.ReplaceFunction(ref line, "max", replacement, 2);
			MethodReplacement.ReplaceFunction(ref line, "std::max", replacement, 2);
		}
		if (!UserDefinitions.IsFunctionDefined("__min", 2))
		{
			string replacement = "System.Math.Min";
			MethodReplacement.ReplaceFunction(ref line, "__min", replacement, 2);
		}
		if (!UserDefinitions.IsFunctionDefined("min", 2))
		{
			string replacement = "System.Math.Min";
			MethodReplacement.ReplaceFunction(ref line, "min", replacement, 2);
			MethodReplacement.ReplaceFunction(ref line, "std::min", replacement, 2);
		}
		if (!UserDefinitions.IsFunctionDefined("pow", 2))
		{
			string replacement = "System.Math.Pow";
			MethodReplacement.ReplaceFunction(ref line, "pow", replacement, 2);
			MethodReplacement.ReplaceFunction(ref line, "std::pow", replacement, 2);
		}
		if (!UserDefinitions.IsFunctionDefined("remainder", 2))
		{
			string replacement = "System.Math.IEEERemainder";
			MethodReplacement.ReplaceFunction(ref line, "remainder", replacement, 2);
			MethodReplacement.ReplaceFunction(ref line, "std::remainder", replacement, 2);
		}
		// MidpointRounding.AwayFromZero is appended, and for float arguments a float cast is
		// added. This matches C round, which rounds halves away from zero, while Math.Round
		// defaults to banker's rounding.
		if (!UserDefinitions.IsFunctionDefined("round", 1))
		{
			// Folding std::round first lets the loop handle both spellings. The midpoint argument
			// is inserted at the closing parenthesis before the name is replaced; replacing the
			// name first would shift closeParen. Example: "round(x)" with x inferred as Float
			// becomes "(float)System.Math.Round(x, System.MidpointRounding.AwayFromZero)".
			line = LineText.ReplaceWord(line, "std::round", "round", true, true);
			int callIndex = -1;
			while ((callIndex = LineText.IndexOfWord(line, "round(", callIndex + 1, true)) > -1)
			{
				if (AppCore.CancelRequested)
				{
					return;
				}
				int openParen = line.IndexOf('(', callIndex);
				int closeParen = Brackets.FindClosing(line, openParen);
				if (closeParen > -1)
				{
					if (TypeInference.InferExpressionType(Brackets.Inner(line, openParen, closeParen)) == BasicType.Float)
					{
						line = line.Insert(closeParen, ", System.MidpointRounding.AwayFromZero");
						line = TextEdit.ReplaceRange(line, callIndex, "round".Length, "(float)System.Math.Round");
					}
					else
					{
						// Other arguments get the same midpoint rule without the cast.
						line = line.Insert(closeParen, ", System.MidpointRounding.AwayFromZero");
						line = TextEdit.ReplaceRange(line, callIndex, "round".Length, "System.Math.Round");
					}
				}
			}
		}
		// lround and llround take the same path as round, but they always cast the result, to int
		// and to long, with no check on the argument type. Example: "lround(2.5)" becomes
		// "(int)System.Math.Round(2.5, System.MidpointRounding.AwayFromZero)".
		if (!UserDefinitions.IsFunctionDefined("lround", 1))
		{
			line = LineText.ReplaceWord(line, "std::lround", "lround", true, true);
			int callIndex = -1;
			while ((callIndex = LineText.IndexOfWord(line, "lround(", callIndex + 1, true)) > -1)
			{
				if (AppCore.CancelRequested)
				{
					return;
				}
				int openParen = line.IndexOf('(', callIndex);
				int closeParen = Brackets.FindClosing(line, openParen);
				if (closeParen > -1)
				{
					line = line.Insert(closeParen, ", System.MidpointRounding.AwayFromZero");
					line = TextEdit.ReplaceRange(line, callIndex, "lround".Length, "(int)System.Math.Round");
				}
			}
		}
		if (!UserDefinitions.IsFunctionDefined("llround", 1))
		{
			line = LineText.ReplaceWord(line, "std::llround", "llround", true, true);
			int callIndex = -1;
			while ((callIndex = LineText.IndexOfWord(line, "llround(", callIndex + 1, true)) > -1)
			{
				if (AppCore.CancelRequested)
				{
					return;
				}
				int openParen = line.IndexOf('(', callIndex);
				int closeParen = Brackets.FindClosing(line, openParen);
				if (closeParen > -1)
				{
					line = line.Insert(closeParen, ", System.MidpointRounding.AwayFromZero");
					line = TextEdit.ReplaceRange(line, callIndex, "llround".Length, "(long)System.Math.Round");
				}
			}
		}
		if (!UserDefinitions.IsFunctionDefined("sin", 1))
		{
			string replacement = "System.Math.Sin";
			MethodReplacement.ReplaceFunction(ref line, "sin", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::sin", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("sinh", 1))
		{
			string replacement = "System.Math.Sinh";
			MethodReplacement.ReplaceFunction(ref line, "sinh", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::sinh", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("sqrt", 1))
		{
			string replacement = "System.Math.Sqrt";
			MethodReplacement.ReplaceFunction(ref line, "sqrt", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::sqrt", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("tan", 1))
		{
			string replacement = "System.Math.Tan";
			MethodReplacement.ReplaceFunction(ref line, "tan", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::tan", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("tanh", 1))
		{
			string replacement = "System.Math.Tanh";
			MethodReplacement.ReplaceFunction(ref line, "tanh", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::tanh", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("trunc", 1))
		{
			string replacement = "System.Math.Truncate";
			MethodReplacement.ReplaceFunction(ref line, "trunc", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::trunc", replacement, 1);
		}
		// From here on the f-suffixed float functions map to System.MathF, whose methods take and
		// return float.
		if (!UserDefinitions.IsFunctionDefined("acosf", 1))
		{
			string replacement = "System.MathF.Acos";
			MethodReplacement.ReplaceFunction(ref line, "acosf", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::acosf", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("asinf", 1))
		{
			string replacement = "System.MathF.Asin";
			MethodReplacement.ReplaceFunction(ref line, "asinf", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::asinf", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("atanf", 1))
		{
			string replacement = "System.MathF.Atan";
			MethodReplacement.ReplaceFunction(ref line, "atanf", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::atanf", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("atan2f", 2))
		{
			string replacement = "System.MathF.Atan2";
			MethodReplacement.ReplaceFunction(ref line, "atan2f", replacement, 2);
			MethodReplacement.ReplaceFunction(ref line, "std::atan2f", replacement, 2);
		}
		if (!UserDefinitions.IsFunctionDefined("ceilf", 1))
		{
			string replacement = "System.MathF.Ceiling";
			MethodReplacement.ReplaceFunction(ref line, "ceilf", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::ceilf", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("cosf", 1))
		{
			string replacement = "System.MathF.Cos";
			MethodReplacement.ReplaceFunction(ref line, "cosf", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::cosf", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("coshf", 1))
		{
			string replacement = "System.MathF.Cosh";
			MethodReplacement.ReplaceFunction(ref line, "coshf", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::coshf", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("expf", 1))
		{
			string replacement = "System.MathF.Exp";
			MethodReplacement.ReplaceFunction(ref line, "expf", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::expf", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("floorf", 1))
		{
			string replacement = "System.MathF.Floor";
			MethodReplacement.ReplaceFunction(ref line, "floorf", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::floorf", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("logf", 1))
		{
			string replacement = "System.MathF.Log";
			MethodReplacement.ReplaceFunction(ref line, "logf", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::logf", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("log10f", 1))
		{
			string replacement = "System.MathF.Log10";
			MethodReplacement.ReplaceFunction(ref line, "log10f", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::log10f", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("powf", 2))
		{
			string replacement = "System.MathF.Pow";
			MethodReplacement.ReplaceFunction(ref line, "powf", replacement, 2);
			MethodReplacement.ReplaceFunction(ref line, "std::powf", replacement, 2);
		}
		if (!UserDefinitions.IsFunctionDefined("remainderf", 2))
		{
			string replacement = "System.MathF.IEEERemainder";
			MethodReplacement.ReplaceFunction(ref line, "remainderf", replacement, 2);
			MethodReplacement.ReplaceFunction(ref line, "std::remainderf", replacement, 2);
		}
		if (!UserDefinitions.IsFunctionDefined("sinf", 1))
		{
			string replacement = "System.MathF.Sin";
			MethodReplacement.ReplaceFunction(ref line, "sinf", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::sinf", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("sinhf", 1))
		{
			string replacement = "System.MathF.Sinh";
			MethodReplacement.ReplaceFunction(ref line, "sinhf", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::sinhf", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("sqrtf", 1))
		{
			string replacement = "System.MathF.Sqrt";
			MethodReplacement.ReplaceFunction(ref line, "sqrtf", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::sqrtf", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("tanf", 1))
		{
			string replacement = "System.MathF.Tan";
			MethodReplacement.ReplaceFunction(ref line, "tanf", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::tanf", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("tanhf", 1))
		{
			string replacement = "System.MathF.Tanh";
			MethodReplacement.ReplaceFunction(ref line, "tanhf", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::tanhf", replacement, 1);
		}
		if (!UserDefinitions.IsFunctionDefined("truncf", 1))
		{
			string replacement = "System.MathF.Truncate";
			MethodReplacement.ReplaceFunction(ref line, "truncf", replacement, 1);
			MethodReplacement.ReplaceFunction(ref line, "std::truncf", replacement, 1);
		}
	}
	/// <summary>
	/// Rewrites std::is_enum&lt;T&gt; followed directly by ".value" into typeof(T).IsEnum. A bare
	/// is_enum is first folded into std::is_enum when UsingDeclarations.IsUsing("is_enum") is true.
	/// An occurrence without ".value" right after its '&gt;' is left unchanged.
	/// </summary>
	public static void ConvertIsEnum(ref string line)
	{
		if (UsingDeclarations.IsUsing("is_enum"))
		{
			line = LineText.ReplaceWord(line, "is_enum<", "std::is_enum<", true, true);
		}
		int enumIndex = -1;
		while ((enumIndex = LineText.IndexOfCode(line, "std::is_enum<", enumIndex + 1, true)) > -1)
		{
			int openAngle = line.IndexOf('<', enumIndex);
			int closeAngle = Brackets.FindClosingAngle(line, openAngle);
			if (closeAngle > -1 && LineText.MatchesAt(line, closeAngle + 1, ".value", false, true))
			{
				string typeName = Brackets.Inner(line, openAngle, closeAngle);
				// endIndex points one past "value". Example: in "b = std::is_enum<Color>.value;"
				// the '>' is at 22, so endIndex is 29, and the 25 characters from 4 become
				// "typeof(Color).IsEnum".
				int endIndex = closeAngle + 1 + ".value".Length;
				line = TextEdit.ReplaceRange(line, enumIndex, endIndex - enumIndex, "typeof(" + typeName + ").IsEnum");
			}
		}
	}
	/// <summary>
	/// Converts use of a pair variable that spans start to end in line. ".first" and ".second"
	/// become Item1 and Item2. When the variable sits alone in the parentheses of
	/// get&lt;...&gt;(var) or std::get&lt;...&gt;(var), the whole call becomes var.ItemN. An
	/// integer template argument k gives Item(k+1); a type argument gives the Item of the first
	/// equal entry in typeArguments. After that rewrite, start moves to where the call began and
	/// end to the end of the variable name.
	/// </summary>
	public static void ConvertPairMember(ref string line, string variableName, string typeArguments, ref int start, ref int end)
	{
		if (end < line.Length)
		{
			if (MethodReplacement.ReplaceMember(ref line, end, "first", "Item1"))
			{
				return;
			}
			if (MethodReplacement.ReplaceMember(ref line, end, "second", "Item2"))
			{
				return;
			}
			if (start > 0 && LineText.PreviousNonSpaceChar(line, start - 1) == '(' && LineText.NextNonSpaceChar(line, end) == ')')
			{
				int openParen = line.LastIndexOf('(', start - 1);
				int closeParen = line.IndexOf(')', end);
				// openParen must be past the first character so there is room for a '>' before it.
				// A call not preceded by '>' is not a templated get and is left alone.
				if (openParen > 0)
				{
					if (LineText.PreviousNonSpaceChar(line, openParen - 1) != '>')
					{
						return;
					}
					int closeAngle = line.LastIndexOf('>', openParen - 1);
					int openAngle = Brackets.FindOpening(line, closeAngle);
					if (openAngle > -1)
					{
						int getIndex = -1;
						// get is matched either qualified or bare, and getIndex is where the
						// replacement starts. The name, its template arguments and the whole
						// parenthesised argument are therefore all replaced.
						if (LineText.MatchesBefore(line, openAngle - 1, "std::get", true, true))
						{
							getIndex = TextEdit.LastIndexOfWord(line, "std::get", openAngle - 1);
						}
						else if (LineText.MatchesBefore(line, openAngle - 1, "get", true, true))
						{
							getIndex = TextEdit.LastIndexOfWord(line, "get", openAngle - 1);
						}
						if (getIndex > -1)
						{
							string element = TypeArguments.ExtractTemplateArgument(line.Substring(openAngle, 1 + closeAngle - openAngle));
							if (Literals.IsIntegerLiteral(element))
							{
								// Example: "x = std::get<1>(p);" becomes "x = p.Item2;" with start
								// set to 4 and end to 5.
								line = TextEdit.ReplaceRange(line, getIndex, 1 + closeParen - getIndex, variableName + ".Item" + (System.Convert.ToInt32(element) + 1).ToString());
								start = getIndex;
								end = start + variableName.Length;
								return;
							}
							// Matching by type compares the template argument with each entry of
							// typeArguments in turn and stops at the first equal one. With "<int,
							// string>", std::get<string>(p) gives p.Item2, provided GetArgument
							// returns the entries in order.
							for (int count = TypeArguments.CountArguments(typeArguments), index = 0; index < count; index++)
							{
								if (element == TypeArguments.GetArgument(typeArguments, index))
								{
									line = TextEdit.ReplaceRange(line, getIndex, 1 + closeParen - getIndex, variableName + ".Item" + (index + 1).ToString());
									start = getIndex;
									end = start + variableName.Length;
									return;
								}
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Completes the argument lists of two-element System.Tuple constructions that begin with
	/// Keywords.New. An empty list is filled with each type argument's default value from
	/// CodeHelpers.GetDefaultValue. A single argument is treated as another tuple and split into
	/// its Item1 and Item2. Other numbers of type arguments, and calls with two or more arguments,
	/// are left as they are.
	/// </summary>
	public static void ConvertTupleConstruction(ref string line)
	{
		int tupleIndex = -1;
		while ((tupleIndex = LineText.IndexOfWord(line, Keywords.New + " System.Tuple<", tupleIndex + 1, true)) > -1)
		{
			if (AppCore.CancelRequested)
			{
				return;
			}
			int openAngle = line.IndexOf('<', tupleIndex);
			int closeAngle = Brackets.FindClosingAngle(line, openAngle);
			// closeAngle must leave at least one character after it, or there could be no argument
			// list.
			if (closeAngle > -1 && closeAngle < line.Length - 1)
			{
				System.Collections.Generic.List<string> types = LineText.SplitOutsideBrackets(Brackets.Inner(line, openAngle, closeAngle), ',', false);
				if (types.Count == 2 && LineText.NextNonSpaceChar(line, closeAngle + 1) == '(')
				{
					int openParen = line.IndexOf('(', closeAngle + 1);
					int closeParen = Brackets.FindClosing(line, openParen);
					if (closeParen > -1)
					{
						string arguments = Brackets.Inner(line, openParen, closeParen);
						if (arguments.Length == 0)
						{
							string firstDefault = CPlusToCSharpLogic.CodeHelpers.GetDefaultValue(types[0].Trim(), "", false);
							string secondDefault = CPlusToCSharpLogic.CodeHelpers.GetDefaultValue(types[1].Trim(), "", false);
							line = TextEdit.ReplaceRange(line, openParen + 1, closeParen - openParen - 1, firstDefault + ", " + secondDefault);
						}
						else if (LineText.SplitOutsideBrackets(arguments, ',', false).Count == 1)
						{
							string source = arguments;
							// The single argument is written twice, so "new System.Tuple<int,
							// int>(t)" becomes "new System.Tuple<int, int>(t.Item1, t.Item2)".
							line = TextEdit.ReplaceRange(line, openParen + 1, closeParen - openParen - 1, source + ".Item1, " + source + ".Item2");
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Converts one occurrence of an optional variable, spanning start to end in line, into its
	/// System.Nullable form. Member calls after the name are mapped first: value(), has_value() and
	/// value_or(). A leading '*' dereference then becomes .Value. Any other bare use goes to
	/// TypeInference.NoteNullableUsage. Unless the surrounding characters show an assignment, a
	/// comparison, arithmetic, a scope mark or member access, it then gets .HasValue appended, so
	/// "if (o)" becomes "if (o.HasValue)".
	/// </summary>
	public static void ConvertOptionalMember(ref string line, string variableName, string defaultValue, ref int start, ref int end)
	{
		char previous, next;
		if (end < line.Length)
		{
			if (LineText.MatchesAt(line, end, ".value()", false, true))
			{
				int afterValue = end + ".value()".Length;
				if (afterValue < line.Length)
				{
					string rest = line.Substring(afterValue).Trim();
					// Assigning through value() is rewritten as assigning the nullable itself: in
					// "o.value() = 5;" the ".value()" is removed, giving "o = 5;". A following
					// "==" is a comparison, not an assignment, so that case falls through to
					// .Value.
					if (LineText.NextNonSpaceChar(line, afterValue) == '=' && !TextEdit.StartsWithCode(rest, "=="))
					{
						line = line.Remove(end, ".value()".Length);
						return;
					}
					// Increments, decrements and compound assignments also drop .value(), so
					// "o.value()++" becomes "o++" and "o.value() += 2" becomes "o += 2".
					if (TextEdit.StartsWithCode(rest, "++") || TextEdit.StartsWithCode(rest, "--") || TextEdit.StartsWithCode(rest, "+=") || TextEdit.StartsWithCode(rest, "-=") || TextEdit.StartsWithCode(rest, "*=") || TextEdit.StartsWithCode(rest, "/=") || TextEdit.StartsWithCode(rest, "|=") || TextEdit.StartsWithCode(rest, "&=") || TextEdit.StartsWithCode(rest, "%="))
					{
						line = line.Remove(end, ".value()".Length);
						return;
					}
				}
				line = TextEdit.ReplaceRange(line, end, ".value()".Length, ".Value");
				return;
			}
			if (LineText.MatchesAt(line, end, ".has_value()", false, true))
			{
				line = TextEdit.ReplaceRange(line, end, ".has_value()".Length, ".HasValue");
				return;
			}
			if (LineText.MatchesAt(line, end, ".value_or(", false, true))
			{
				int openParen = line.IndexOf('(', end);
				int closeParen = Brackets.FindClosing(line, openParen);
				if (closeParen > -1)
				{
					string argument = Brackets.Inner(line, openParen, closeParen);
					// When the value_or fallback has the same text as defaultValue, the call
					// becomes GetValueOrDefault() with no argument. Any other fallback is passed
					// through, as in "o.value_or(7)" to "o.GetValueOrDefault(7)". None of these
					// member rewrites adds .HasValue afterwards.
					if (argument == defaultValue)
					{
						line = TextEdit.ReplaceRange(line, end, 1 + closeParen - end, ".GetValueOrDefault()");
						return;
					}
					line = TextEdit.ReplaceRange(line, end, 1 + closeParen - end, ".GetValueOrDefault(" + argument + ")");
				}
				return;
			}
		}
		previous = start == 0 ? '\0' : LineText.PreviousNonSpaceChar(line, start - 1);
		if (previous == '*')
		{
			// "*o" becomes "o.Value": the star is removed, start and end move back by the one
			// removed character, and .Value is inserted at the new end.
			int starIndex = line.LastIndexOf('*', start - 1);
			line = line.Remove(starIndex, 1);
			start = start - 1;
			end = end - 1;
			line = line.Insert(end, ".Value");
			return;
		}
		next = end == line.Length ? '\0' : LineText.NextNonSpaceChar(line, end);
		TypeInference.NoteNullableUsage(line, start, end);
		// These early returns keep the bare name when it is followed by member access, '=', or an
		// arithmetic or comparison operator, or when it is preceded by an operator, ':' or '?'.
		if (next == '.' || next == '=')
		{
			return;
		}
		if (next == '!' || next == '<' || next == '>' || next == '+' || next == '-' || next == '*' || next == '/')
		{
			return;
		}
		if (previous == '<' || previous == '>' || previous == ':' || previous == '?' || previous == '+' || previous == '-' || previous == '*' || previous == '/')
		{
			return;
		}
		string before = start > 0 ? line.Substring(0, start).TrimEnd() : "";
		string after = end < line.Length ? line.Substring(end).TrimStart() : "";
		// An operand of == or != is compared as a nullable and keeps its bare name.
		if (TextEdit.EndsWithCode(before, "==") || TextEdit.EndsWithCode(before, "!="))
		{
			return;
		}
		// Further cases that keep the bare name: the right side of an assignment that ends the
		// line or the statement, operands of a single '|' or '&' but not of || and &&, an argument
		// right after ".Equals(", a name right after ')', and a name followed by " As ".
		if ((previous == '=' && next == '\0') || (previous == '=' && next == ';') || (previous == '|' && !TextEdit.EndsWithCode(before, "||")) || (previous == '&' && !TextEdit.EndsWithCode(before, "&&")) || (next == '|' && !TextEdit.StartsWithCode(after, "||")) || (next == '&' && !TextEdit.StartsWithCode(after, "&&")) || TextEdit.EndsWithCode(before, ".Equals(") || previous == ')' || LineText.MatchesAt(line, end, " As ", false, true) || previous == '>')
		{
			return;
		}
		// Reaching this point means a truth-value use, such as "if (o)", where previous is '(' and
		// next is ')'. At the very end of the line the text is appended rather than inserted.
		if (end == line.Length)
		{
			line = line + ".HasValue";
			return;
		}
		line = line.Insert(end, ".HasValue");
	}
	/// <summary>
	/// Rewrites two-argument calls of functionName into string.Compare with true as a third
	/// argument, so "stricmp(a, b)" becomes "string.Compare(a, b, true)". The ", true" is inserted
	/// at the closing parenthesis before the name is replaced, because renaming first would move
	/// the parenthesis. Calls with any other argument count are skipped.
	/// </summary>
	private static void ConvertCaseInsensitiveCompare(ref string line, string functionName)
	{
		int callIndex = -1;
		while ((callIndex = LineText.IndexOfWord(line, functionName, callIndex + 1, true)) > -1)
		{
			if (AppCore.CancelRequested)
			{
				return;
			}
			if (LineText.NextNonSpaceChar(line, callIndex + functionName.Length) == '(')
			{
				int openParen = line.IndexOf('(', callIndex);
				int closeParen = Brackets.FindClosing(line, openParen);
				if (closeParen > -1)
				{
					string arguments = Brackets.Inner(line, openParen, closeParen);
					if (arguments.Length != 0 && LineText.SplitOutsideBrackets(arguments, ',', false).Count == 2)
					{
						line = line.Insert(closeParen, ", true");
						line = TextEdit.ReplaceRange(line, callIndex, functionName.Length, "string.Compare");
					}
				}
			}
		}
	}
	/// <summary>
	/// Rewrites three-argument strncmp-style calls into the five-argument string.Compare(strA,
	/// indexA, strB, indexB, length). Both string arguments lose any address operator, and
	/// CRuntimeConversion.TrySplitPointerOffset splits each into a string and an offset. When the
	/// split fails, the argument is used whole with offset 0; if neither splits, "strncmp(s, t, 3)"
	/// becomes "string.Compare(s, 0, t, 0, 3)".
	/// </summary>
	private static void ConvertCompareWithLength(ref string line, string functionName)
	{
		int callIndex = -1;
		while ((callIndex = LineText.IndexOfWord(line, functionName, callIndex + 1, true)) > -1)
		{
			if (AppCore.CancelRequested)
			{
				return;
			}
			if (LineText.NextNonSpaceChar(line, callIndex + functionName.Length) == '(')
			{
				int openParen = line.IndexOf('(', callIndex);
				int closeParen = Brackets.FindClosing(line, openParen);
				if (closeParen > -1)
				{
					string argumentText = Brackets.Inner(line, openParen, closeParen);
					if (argumentText.Length != 0)
					{
						System.Collections.Generic.List<string> arguments = LineText.SplitOutsideBrackets(argumentText, ',', false);
						if (arguments.Count == 3)
						{
							arguments[0] = Expressions.StripAddressOperator(arguments[0].Trim());
							arguments[1] = Expressions.StripAddressOperator(arguments[1].Trim());
							string firstString, firstOffset;
							if (!CRuntimeConversion.TrySplitPointerOffset(arguments[0], out firstString, out firstOffset))
							{
								firstString = arguments[0].Trim();
								firstOffset = "0";
							}
							string secondString, secondOffset;
							if (!CRuntimeConversion.TrySplitPointerOffset(arguments[1], out secondString, out secondOffset))
							{
								secondString = arguments[1].Trim();
								secondOffset = "0";
							}
							string compareArguments = firstString + ", " + firstOffset + ", " + secondString + ", " + secondOffset + ", " + arguments[2].Trim();
							line = TextEdit.ReplaceRange(line, callIndex, 1 + closeParen - callIndex, "string.Compare(" + compareArguments + ")");
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Rewrites empty-argument getch or getche calls into System.Console.ReadKey and reports
	/// whether any call changed. Within each call the edits go right to left: ".KeyChar" after ')',
	/// then the true argument, then the name, so the indexes found earlier stay valid. Example: "c
	/// = getch();" becomes "c = System.Console.ReadKey(true).KeyChar;".
	/// </summary>
	private static bool ConvertGetch(ref string line, string functionName)
	{
		line = LineText.ReplaceWord(line, "std::" + functionName, functionName, true, true);
		bool converted = false;
		int callIndex = -1;
		while ((callIndex = LineText.IndexOfWord(line, functionName, callIndex + 1, true)) > -1)
		{
			if (AppCore.CancelRequested)
			{
				return false;
			}
			if (LineText.NextNonSpaceChar(line, callIndex + functionName.Length) == '(')
			{
				int openParen = line.IndexOf('(', callIndex);
				int closeParen = Brackets.FindClosing(line, openParen);
				if (closeParen == -1)
				{
					return false;
				}
				if (Brackets.Inner(line, openParen, closeParen).Length == 0)
				{
					// Only a call with non-blank text before it on the line gets ".KeyChar", which
					// turns the ConsoleKeyInfo into a char. A call that opens the statement is
					// left as a bare ReadKey.
					if (callIndex > 0)
					{
						if (line.Substring(0, callIndex).TrimStart().Length > 0)
						{
							line = line.Insert(closeParen + 1, ".KeyChar");
						}
					}
					// ReadKey(true) does not display the pressed key, so only getch receives true;
					// getche becomes ReadKey(), which echoes it.
					if (functionName == "getch")
					{
						line = line.Insert(openParen + 1, "true");
					}
					line = TextEdit.ReplaceRange(line, callIndex, functionName.Length, "System.Console.ReadKey");
					converted = true;
				}
			}
		}
		return converted;
	}
	/// <summary>
	/// Turns find_first_of or find_last_of at memberStart into IndexOfAny or LastIndexOfAny, which
	/// take a char array. The first argument becomes name.ToCharArray() when it is a plain
	/// identifier, and "(System.Convert.ToString(expr)).ToCharArray()" otherwise. Up to two further
	/// arguments are copied trimmed; four or more arguments, or an empty list, leave the call
	/// unchanged. The arguments are replaced before the name, because editing the name would shift
	/// the parentheses.
	/// </summary>
	private static void ConvertFindAnyOf(ref string line, int memberStart, string memberName, string replacementName)
	{
		if (LineText.NextNonSpaceChar(line, memberStart + memberName.Length) == '(')
		{
			int openParen = line.IndexOf('(', memberStart);
			int closeParen = Brackets.FindClosing(line, openParen);
			if (closeParen > -1)
			{
				string argumentText = Brackets.Inner(line, openParen, closeParen);
				if (argumentText.Length == 0)
				{
					return;
				}
				System.Collections.Generic.List<string> arguments = LineText.SplitOutsideBrackets(argumentText, ',', false);
				if (arguments.Count < 4)
				{
					string newArguments = "";
					for (int index = 0; index < arguments.Count; index++)
					{
						if (index == 0)
						{
							string characters = arguments[0].Trim();
							if (Identifiers.IsIdentifier(characters))
							{
								newArguments = newArguments + characters + ".ToCharArray()";
							}
							else
							{
								newArguments = newArguments + "(System.Convert.ToString(" + characters + ")).ToCharArray()";
							}
						}
						else
						{
							newArguments += ", ";
							newArguments += arguments[index].Trim();
						}
					}
					line = TextEdit.ReplaceRange(line, openParen + 1, closeParen - openParen - 1, newArguments);
					line = TextEdit.ReplaceRange(line, memberStart, memberName.Length, replacementName);
				}
			}
		}
	}
	/// <summary>
	/// Handles a complex-number variable that is the whole argument of a function call. real, imag
	/// and arg calls collapse into the Real, Imaginary or Phase property, so "x = real(z);" becomes
	/// "x = z.Real;" with start and end reset to z. Math function names are renamed to their
	/// System.Numerics.Complex counterparts, including the System.Math forms that
	/// ConvertMathFunctions produces. start and end then shift by the change in the name's length.
	/// </summary>
	public static void ConvertComplexFunction(ref string line, string variableName, ref int start, ref int end)
	{
		if (start > 0 && LineText.PreviousNonSpaceChar(line, start - 1) == '(' && end < line.Length && LineText.NextNonSpaceChar(line, end) == ')')
		{
			int openParen = line.LastIndexOf('(', start);
			string functionName = Identifiers.WordBefore(line, openParen - 1);
			if (functionName.Length > 0)
			{
				int functionIndex = TextEdit.LastIndexOfWord(line, functionName, openParen - 1);
				bool isImag = functionName == "imag" || functionName == "std::imag";
				bool isReal = !isImag && (functionName == "real" || functionName == "std::real");
				bool isArg = !isImag && !isReal && (functionName == "arg" || functionName == "std::arg");
				string replacement;
				if (isImag | isReal | isArg)
				{
					int closeParen = Brackets.FindClosing(line, openParen);
					if (closeParen > -1)
					{
						string argument = Brackets.Inner(line, openParen, closeParen);
						if (argument.Length > 0 && LineText.SplitOutsideBrackets(argument, ',', false).Count == 1)
						{
							if (isImag)
							{
								line = TextEdit.ReplaceRange(line, functionIndex, 1 + closeParen - functionIndex, argument + ".Imaginary");
							}
							else if (isReal)
							{
								line = TextEdit.ReplaceRange(line, functionIndex, 1 + closeParen - functionIndex, argument + ".Real");
							}
							else if (isArg)
							{
								line = TextEdit.ReplaceRange(line, functionIndex, 1 + closeParen - functionIndex, argument + ".Phase");
							}
							start = functionIndex;
							end = start + variableName.Length;
						}
					}
					// real, imag and arg always return here, whether converted or not, so they
					// never reach the switch.
					return;
				}
				switch (functionName)
				{
					case "abs":
					case "std::abs":
					case "Math.Abs":
					case "System.Math.Abs":
						replacement = "System.Numerics.Complex.Abs";
						break;
					case "conj":
					case "std::conj":
						replacement = "System.Numerics.Complex.Conjugate";
						break;
					case "cos":
					case "std::cos":
					case "Math.Cos":
					case "System.Math.Cos":
						replacement = "System.Numerics.Complex.Cos";
						break;
					case "cosh":
					case "std::cosh":
					case "Math.Cosh":
					case "System.Math.Cosh":
						replacement = "System.Numerics.Complex.Cosh";
						break;
					case "exp":
					case "std::exp":
					case "Math.Exp":
					case "System.Math.Exp":
						replacement = "System.Numerics.Complex.Exp";
						break;
					case "log":
					case "std::log":
					case "Math.Log":
					case "System.Math.Log":
						replacement = "System.Numerics.Complex.Log";
						break;
					case "log10":
					case "std::log10":
					case "Math.Log10":
					case "System.Math.Log10":
						replacement = "System.Numerics.Complex.Log10";
						break;
					case "pow":
					case "std::pow":
					case "Math.Pow":
					case "System.Math.Pow":
						replacement = "System.Numerics.Complex.Pow";
						break;
					case "sin":
					case "std::sin":
					case "Math.Sin":
					case "System.Math.Sin":
						replacement = "System.Numerics.Complex.Sin";
						break;
					case "sinh":
					case "std::sinh":
					case "Math.Sinh":
					case "System.Math.Sinh":
						replacement = "System.Numerics.Complex.Sinh";
						break;
					case "sqrt":
					case "std::sqrt":
					case "Math.Sqrt":
					case "System.Math.Sqrt":
						replacement = "System.Numerics.Complex.Sqrt";
						break;
					case "tan":
					case "std::tan":
					case "Math.Tan":
					case "System.Math.Tan":
						replacement = "System.Numerics.Complex.Tan";
						break;
					case "tanh":
					case "std::tanh":
					case "Math.Tanh":
					case "System.Math.Tanh":
						replacement = "System.Numerics.Complex.Tanh";
						break;
					default:
						replacement = "";
						break;
				}
				if (replacement.Length > 0)
				{
					line = TextEdit.ReplaceRange(line, functionIndex, functionName.Length, replacement);
					// Only the name is replaced, so the variable moves by the difference in
					// length. Example: "sqrt" to "System.Numerics.Complex.Sqrt" adds 24
					// characters, so start and end both grow by 24.
					int shift = replacement.Length - functionName.Length;
					start = start + shift;
					end = end + shift;
					return;
				}
			}
		}
	}
	/// <summary>
	/// Rewrites the first printf-family call in the line into System.Console.Write with a .NET
	/// composite format, and returns whether it did. The call must open the line or be the whole
	/// right side of an assignment. In the assignment case, the target and '=' are dropped and only
	/// the indentation is kept, because Console.Write returns void. Each conversion specifier
	/// becomes a format item numbered from 0 in order of appearance.
	/// </summary>
	private static bool ConvertPrintf(ref string line, string functionName, bool allowAssignment)
	{
		// Only the first occurrence of functionName is examined, so a second call on the same line
		// is left as it is.
		int callIndex = LineText.IndexOfCode(line, functionName, 0, true);
		if (callIndex > -1)
		{
			bool atStart = LineText.MatchesAt(line, 0, functionName, true, true);
			bool assigned = false;
			// When allowAssignment is false, the text before '=' must be a lone identifier for the
			// assignment form to be accepted.
			if (!atStart && LineText.PreviousNonSpaceChar(line, callIndex - 1) == '=')
			{
				int equalsIndex = line.LastIndexOf('=', callIndex);
				string target = line.Substring(0, equalsIndex).Trim();
				if (allowAssignment || Identifiers.IsIdentifier(target))
				{
					assigned = true;
				}
			}
			// Because | binds tighter than &&, this reads (atStart | assigned) && the next
			// character is '('.
			if (atStart | assigned && LineText.NextNonSpaceChar(line, callIndex + functionName.Length) == '(')
			{
				int openParen = line.IndexOf('(', callIndex);
				int closeParen = Brackets.FindClosing(line, openParen);
				if (closeParen == -1)
				{
					return false;
				}
				string argumentText = Brackets.Inner(line, openParen, closeParen);
				if (argumentText.Length == 0)
				{
					return false;
				}
				System.Collections.Generic.List<string> arguments = LineText.SplitOutsideBrackets(argumentText, ',', false);
				// A lone argument needs no format translation, so "printf(msg)" becomes
				// "System.Console.Write(msg)".
				if (arguments.Count == 1)
				{
					line = TextEdit.ReplaceRange(line, callIndex, functionName.Length, "System.Console.Write");
					if (assigned)
					{
						line = LineText.Indentation(line) + line.Substring(callIndex);
					}
					return true;
				}
				if (arguments.Count < 2 && TextEdit.IndexOfText(arguments[0], "%%") == -1)
				{
					return false;
				}
				string format = arguments[0].Trim();
				// Only a format written as a string literal is translated; a format held in a
				// variable leaves the call unconverted.
				if (!TextEdit.StartsWithCode(format, "\""))
				{
					return false;
				}
				string newFormat = format;
				// Braces are doubled before any format item is inserted, so literal { and }
				// survive string formatting while the items added below keep single braces.
				// Example: "{%d}" becomes "{{%d}}" and then "{{{0}}}".
				newFormat = newFormat.Replace("{", "{{");
				newFormat = newFormat.Replace("}", "}}");
				int argumentIndex = 0;
				int percentIndex = -1;
				while ((percentIndex = newFormat.IndexOf('%', percentIndex + 1)) > -1)
				{
					if (AppCore.CancelRequested)
					{
						return false;
					}
					// A doubled %% collapses to a single %, and the next search starts after it
					// without consuming an argument number. Example: "50%% of %d" becomes "50% of
					// {0}".
					if (newFormat[percentIndex + 1] == '%')
					{
						newFormat = newFormat.Remove(percentIndex + 1, 1);
					}
					else
					{
						ConvertFormatSpecifier(ref newFormat, percentIndex, argumentIndex);
						argumentIndex++;
					}
				}
				// The translated format is swapped into the line before the name is replaced,
				// while the text at callIndex still begins with functionName.
				line = LineText.ReplaceText(line, format, newFormat, false, true);
				line = TextEdit.ReplaceRange(line, callIndex, functionName.Length, "System.Console.Write");
				if (assigned)
				{
					line = LineText.Indentation(line) + line.Substring(callIndex);
				}
				return true;
			}
			return false;
		}
		return false;
	}
	/// <summary>
	/// Rewrites sprintf-family calls into an assignment of string.Format to the buffer, dropping
	/// the buffer and, for the sized _s forms, the size argument from the call. The call must open
	/// the line, be the right side of '=', or appear as "n = n + sprintf(...)". In the last two
	/// cases the result variable is kept, and a new line assigning it the buffer's Length is
	/// inserted after the current one. converted is set only when an integer literal is wrapped in
	/// Convert.ToChar.
	/// </summary>
	private static void ConvertSprintf(ref string line, string functionName, System.Collections.Generic.List<string> lines, ref int lineIndex, ref bool converted, bool allowAssignment)
	{
		int callIndex = LineText.IndexOfCode(line, functionName, 0, true);
		// sprintf and wsprintf, with or without std::, take no size argument before the format.
		bool unsized = functionName.EndsWith("sprintf");
		if (callIndex > -1)
		{
			bool atStart = LineText.MatchesAt(line, 0, functionName, true, true);
			bool assigned = false;
			string resultVariable = "";
			if (!atStart)
			{
				char previous = LineText.PreviousNonSpaceChar(line, callIndex - 1);
				if (previous == '=')
				{
					int equalsIndex = line.LastIndexOf('=', callIndex);
					string target = line.Substring(0, equalsIndex).Trim();
					if (allowAssignment || Identifiers.IsIdentifier(target))
					{
						assigned = true;
						resultVariable = target;
					}
				}
				else if (previous == '+')
				{
					// Example of the '+' form: in "n = n + sprintf(buf, "%d", x);" the text before
					// '+', with spaces removed, is "n=n". That equals target + "=" + target for
					// target "n", so n becomes resultVariable.
					int plusIndex = line.LastIndexOf('+', callIndex);
					int equalsIndex = line.LastIndexOf('=', plusIndex);
					if (equalsIndex > -1)
					{
						string target = line.Substring(equalsIndex + 1, plusIndex - equalsIndex - 1).Trim();
						if (TextEdit.RemoveWhitespace(line.Substring(0, plusIndex)) == target + "=" + target)
						{
							if (allowAssignment || Identifiers.IsIdentifier(target))
							{
								assigned = true;
								resultVariable = target;
							}
						}
					}
				}
			}
			// As in ConvertPrintf, this groups as (atStart | assigned) && the next character is
			// '('.
			if (atStart | assigned && LineText.NextNonSpaceChar(line, callIndex + functionName.Length) == '(')
			{
				int openParen = line.IndexOf('(', callIndex);
				int closeParen = Brackets.FindClosing(line, openParen);
				if (closeParen == -1)
				{
					return;
				}
				string argumentText = Brackets.Inner(line, openParen, closeParen);
				if (argumentText.Length == 0)
				{
					return;
				}
				System.Collections.Generic.List<string> arguments = LineText.SplitOutsideBrackets(argumentText, ',', false);
				if (unsized)
				{
					if (arguments.Count == 2)
					{
						// A bare copy with no format items, at statement start, becomes a plain
						// assignment of the source to the buffer; a "%%" still needs collapsing.
						if (atStart && TextEdit.IndexOfText(arguments[1], "%%") == -1)
						{
							line = LineText.Indentation(line) + arguments[0].Trim() + " = " + arguments[1].Trim() + ";";
							return;
						}
					}
				}
				else if (arguments.Count == 3)
				{
					// A sized copy at the start of a statement, such as "sprintf_s(buf, size,
					// src);", likewise becomes "buf = src;", dropping the size.
					if (atStart)
					{
						line = LineText.Indentation(line) + arguments[0].Trim() + " = " + arguments[2].Trim() + ";";
						return;
					}
				}
				bool hasFormatItems;
				// The format has items only when value arguments follow, or when it contains "%%"
				// that needs collapsing or braces that need escaping.
				if (arguments.Count < 3 && TextEdit.IndexOfText(arguments[arguments.Count - 1], "%%") == -1 && arguments[arguments.Count - 1].IndexOfAny(['{', '}']) == -1)
				{
					hasFormatItems = false;
				}
				else
				{
					hasFormatItems = true;
				}
				string newArguments, buffer, assignment;
				int bufferPlusIndex;
				if (hasFormatItems)
				{
					string format;
					// The format follows the buffer in the unsized forms, and follows both the
					// buffer and the size in the _s forms.
					if (unsized)
					{
						format = arguments[1].Trim();
					}
					else
					{
						format = arguments[2].Trim();
					}
					if (!TextEdit.StartsWithCode(format, "\""))
					{
						return;
					}
					string newFormat = format;
					newFormat = newFormat.Replace("{", "{{");
					newFormat = newFormat.Replace("}", "}}");
					int argumentIndex = 0;
					int percentIndex = -1;
					System.Collections.Generic.List<int> charArguments = new System.Collections.Generic.List<int>();
					while ((percentIndex = newFormat.IndexOf('%', percentIndex + 1)) > -1)
					{
						if (AppCore.CancelRequested)
						{
							return;
						}
						if (newFormat[percentIndex + 1] == '%')
						{
							newFormat = newFormat.Remove(percentIndex + 1, 1);
						}
						else
						{
							if (ConvertFormatSpecifier(ref newFormat, percentIndex, argumentIndex) == 'c')
							{
								charArguments.Add(argumentIndex);
							}
							argumentIndex++;
						}
					}
					newArguments = newFormat;
					// Values start at arguments[2] in both forms. For unsized calls that index is
					// the first value; for sized calls it is the format, which the index check
					// skips. index - 2 or index - 3 is therefore the value's item number, the same
					// count ConvertFormatSpecifier was given.
					for (int index = 2; index < arguments.Count; index++)
					{
						if (unsized || index != 2)
						{
							string argument = arguments[index].Trim();
							// Integer literals passed as values of %c items are wrapped in
							// Convert.ToChar. This treats them as character codes, as in
							// sprintf(buf, "%c", 65), and it sets the caller's converted flag.
							if (Literals.IsNumericLiteral(argument) && argument.IndexOf('.') == -1 && charArguments.Contains(index - (unsized ? 2 : 3)))
							{
								argument = "System.Convert.ToChar(" + argument + ")";
								converted = true;
							}
							newArguments = newArguments + ", " + argument;
						}
					}
				}
				else
				{
					// Without format items, every argument after the buffer (and after the size in
					// the sized forms) is passed to string.Format, and integer literals are
					// wrapped in Convert.ToChar.
					newArguments = "";
					for (int index = 1; index < arguments.Count; index++)
					{
						if (unsized || index != 1)
						{
							string argument = arguments[index].Trim();
							if (Literals.IsNumericLiteral(argument) && argument.IndexOf('.') == -1)
							{
								argument = "System.Convert.ToChar(" + argument + ")";
								converted = true;
							}
							if (newArguments.Length > 0)
							{
								newArguments += ", ";
							}
							newArguments += argument;
						}
					}
				}
				// The argument list is replaced before the name, so callIndex and the parenthesis
				// indexes found earlier stay valid for each edit. Example: "sprintf(buf, "%d-%d",
				// a, b);" becomes "buf = string.Format("{0}-{1}", a, b);".
				line = TextEdit.ReplaceRange(line, openParen + 1, closeParen - openParen - 1, newArguments);
				buffer = arguments[0].Trim();
				buffer = Expressions.StripAddressOperator(buffer);
				assignment = "";
				// A buffer written as name + offset keeps its first offset characters. Example:
				// "sprintf(buf + 3, "%d", x);" becomes "buf = buf.Substring(0, 3) +
				// string.Format("{0}", x);". If the part before '+' is not an identifier, the
				// whole buffer text is assigned instead.
				bufferPlusIndex = LineText.IndexOfCode(buffer, '+', 0);
				if (bufferPlusIndex > -1)
				{
					string bufferName = buffer.Substring(0, bufferPlusIndex).Trim();
					if (Identifiers.IsIdentifier(bufferName))
					{
						string offset = buffer.Substring(bufferPlusIndex + 1).Trim();
						assignment = bufferName + " = " + bufferName + ".Substring(0, " + offset + ") + string.Format";
						buffer = bufferName;
					}
				}
				if (assignment.Length == 0)
				{
					assignment = buffer + " = string.Format";
				}
				line = TextEdit.ReplaceRange(line, callIndex, functionName.Length, assignment);
				// For an assigned call, the target and '=' are dropped from the line. The inserted
				// line, indented with LineText.DefaultIndent, assigns the buffer's Length to the
				// result variable, and lineIndex is advanced to point at it.
				if (assigned)
				{
					line = LineText.Indentation(line) + line.Substring(callIndex);
					lineIndex = lineIndex + 1;
					lines.Insert(lineIndex, LineText.DefaultIndent + resultVariable + " = " + buffer + ".Length;");
				}
			}
		}
	}
	/// <summary>
	/// Rewrites fprintf calls whose first argument is exactly stdout or stderr into
	/// System.Console.Out.Write or System.Console.Error.Write; any other stream returns false with
	/// the line unchanged. The placement rules and the format translation match ConvertPrintf,
	/// except that the format is the second argument. Example: "fprintf(stderr, "%s\n", msg)"
	/// becomes "System.Console.Error.Write("{0}\n", msg)".
	/// </summary>
	private static bool ConvertFprintf(ref string line, string functionName, bool allowAssignment)
	{
		int callIndex = LineText.IndexOfCode(line, functionName, 0, true);
		if (callIndex > -1)
		{
			bool atStart = LineText.MatchesAt(line, 0, functionName, true, true);
			bool assigned = false;
			if (!atStart && LineText.PreviousNonSpaceChar(line, callIndex - 1) == '=')
			{
				int equalsIndex = line.LastIndexOf('=', callIndex);
				string target = line.Substring(0, equalsIndex).Trim();
				if (allowAssignment || Identifiers.IsIdentifier(target))
				{
					assigned = true;
				}
			}
			if (atStart | assigned && LineText.NextNonSpaceChar(line, callIndex + functionName.Length) == '(')
			{
				int openParen = line.IndexOf('(', callIndex);
				int closeParen = Brackets.FindClosing(line, openParen);
				if (closeParen == -1)
				{
					return false;
				}
				string argumentText = Brackets.Inner(line, openParen, closeParen);
				if (argumentText.Length == 0)
				{
					return false;
				}
				System.Collections.Generic.List<string> arguments = LineText.SplitOutsideBrackets(argumentText, ',', false);
				if (arguments.Count < 2)
				{
					return false;
				}
				string writeMethod;
				switch (arguments[0].Trim())
				{
					case "stdout":
						writeMethod = "System.Console.Out.Write";
						break;
					case "stderr":
						writeMethod = "System.Console.Error.Write";
						break;
					default:
						return false;
				}
				if (arguments.Count == 2)
				{
					// The stream argument is removed while the call still begins with
					// functionName, because RemoveStreamArgument matches functionName followed by
					// '('; renaming first would stop it from matching.
					RemoveStreamArgument(ref line, functionName);
					line = TextEdit.ReplaceRange(line, callIndex, functionName.Length, writeMethod);
					if (assigned)
					{
						line = LineText.Indentation(line) + line.Substring(callIndex);
					}
					return true;
				}
				if (arguments.Count < 3 && TextEdit.IndexOfText(arguments[1], "%%") == -1)
				{
					return false;
				}
				string format = arguments[1].Trim();
				if (!TextEdit.StartsWithCode(format, "\""))
				{
					return false;
				}
				string newFormat = format;
				newFormat = newFormat.Replace("{", "{{");
				newFormat = newFormat.Replace("}", "}}");
				int argumentIndex = 0;
				int percentIndex = -1;
				while ((percentIndex = newFormat.IndexOf('%', percentIndex + 1)) > -1)
				{
					if (AppCore.CancelRequested)
					{
						return false;
					}
					if (newFormat[percentIndex + 1] == '%')
					{
						newFormat = newFormat.Remove(percentIndex + 1, 1);
					}
					else
					{
						ConvertFormatSpecifier(ref newFormat, percentIndex, argumentIndex);
						argumentIndex++;
					}
				}
				line = LineText.ReplaceText(line, format, newFormat, false, true);
				RemoveStreamArgument(ref line, functionName);
				line = TextEdit.ReplaceRange(line, callIndex, functionName.Length, writeMethod);
				if (assigned)
				{
					line = LineText.Indentation(line) + line.Substring(callIndex);
				}
				return true;
			}
			return false;
		}
		return false;
	}
	/// <summary>
	/// Deletes the stream argument by matching four exact texts: functionName( followed by stdout
	/// or stderr and a comma, with or without one space after the comma. Any other spacing, such as
	/// a space after '(', is not matched.
	/// </summary>
	private static void RemoveStreamArgument(ref string line, string functionName)
	{
		line = LineText.ReplaceText(line, functionName + "(stdout, ", functionName + "(", true, true);
		line = LineText.ReplaceText(line, functionName + "(stdout,", functionName + "(", true, true);
		line = LineText.ReplaceText(line, functionName + "(stderr, ", functionName + "(", true, true);
		line = LineText.ReplaceText(line, functionName + "(stderr,", functionName + "(", true, true);
	}
	/// <summary>
	/// Runs the console converters over one line in a fixed order: printf, fprintf, sprintf, scanf,
	/// then puts, gets, cgets, getchar, getch, getche, putchar, and the clrscr, gotoxy, wherex and
	/// wherey calls. Unqualified names are tried only when UsingDeclarations.IsUsing("") is true,
	/// while std:: names always are. The return value reports whether a converter changed the line.
	/// A scanf conversion requires the ConsoleInput helper, sets usesConsoleInput and returns at
	/// once, so the later converters do not run on that line.
	/// </summary>
	public static bool ConvertConsoleFunctions(ref string line, System.Collections.Generic.List<string> lines, ref int lineIndex, bool allowAssignment, out bool usesConsoleInput)
	{
		usesConsoleInput = false;
		bool converted = false;
		bool usingStd = UsingDeclarations.IsUsing("");
		if (usingStd)
		{
			if (ConvertPrintf(ref line, "printf", allowAssignment))
			{
				converted = true;
			}
			if (ConvertPrintf(ref line, "printf_s", allowAssignment))
			{
				converted = true;
			}
			if (ConvertPrintf(ref line, "wprintf", allowAssignment))
			{
				converted = true;
			}
			if (ConvertPrintf(ref line, "wprintf_s", allowAssignment))
			{
				converted = true;
			}
		}
		if (ConvertPrintf(ref line, "std::printf", allowAssignment))
		{
			converted = true;
		}
		if (ConvertPrintf(ref line, "std::printf_s", allowAssignment))
		{
			converted = true;
		}
		if (ConvertPrintf(ref line, "std::wprintf", allowAssignment))
		{
			converted = true;
		}
		if (ConvertPrintf(ref line, "std::wprintf_s", allowAssignment))
		{
			converted = true;
		}
		if (usingStd)
		{
			if (ConvertFprintf(ref line, "fprintf", allowAssignment))
			{
				converted = true;
			}
			if (ConvertFprintf(ref line, "fprintf_s", allowAssignment))
			{
				converted = true;
			}
		}
		if (ConvertFprintf(ref line, "std::fprintf", allowAssignment))
		{
			converted = true;
		}
		if (ConvertFprintf(ref line, "std::fprintf_s", allowAssignment))
		{
			converted = true;
		}
		if (usingStd)
		{
			// The sprintf converters report through the ref converted flag instead of a return
			// value, and they may insert a line into lines and advance lineIndex.
			ConvertSprintf(ref line, "sprintf", lines, ref lineIndex, ref converted, allowAssignment);
			ConvertSprintf(ref line, "sprintf_s", lines, ref lineIndex, ref converted, allowAssignment);
			ConvertSprintf(ref line, "wsprintf", lines, ref lineIndex, ref converted, allowAssignment);
			ConvertSprintf(ref line, "wsprintf_s", lines, ref lineIndex, ref converted, allowAssignment);
		}
		ConvertSprintf(ref line, "std::sprintf", lines, ref lineIndex, ref converted, allowAssignment);
		ConvertSprintf(ref line, "std::sprintf_s", lines, ref lineIndex, ref converted, allowAssignment);
		ConvertSprintf(ref line, "std::wsprintf", lines, ref lineIndex, ref converted, allowAssignment);
		ConvertSprintf(ref line, "std::wsprintf_s", lines, ref lineIndex, ref converted, allowAssignment);
		if ((usingStd && CRuntimeConversion.ConvertScanf(ref line, "scanf", lines, ref lineIndex)) || CRuntimeConversion.ConvertScanf(ref line, "std::scanf", lines, ref lineIndex))
		{
			HelperClassUsage.Require(HelperClassKind.ConsoleInput);
			usesConsoleInput = true;
			return converted;
		}
		if (!UserDefinitions.IsFunctionDefined("puts", "std", 1))
		{
			if (usingStd && MethodReplacement.ReplaceFunction(ref line, "puts", "System.Console.WriteLine", 1))
			{
				converted = true;
			}
			if (MethodReplacement.ReplaceFunction(ref line, "std::puts", "System.Console.WriteLine", 1))
			{
				converted = true;
			}
		}
		if (!UserDefinitions.IsFunctionDefined("gets", "std", 1))
		{
			if (usingStd && CRuntimeConversion.ConvertGets(ref line, "gets"))
			{
				converted = true;
			}
			if (CRuntimeConversion.ConvertGets(ref line, "std::gets"))
			{
				converted = true;
			}
		}
		if (!UserDefinitions.IsFunctionDefined("cgets", "std", 1))
		{
			if (usingStd && CRuntimeConversion.ConvertCgets(ref line, "cgets"))
			{
				converted = true;
			}
			if (CRuntimeConversion.ConvertCgets(ref line, "std::cgets"))
			{
				converted = true;
			}
		}
		if (!UserDefinitions.IsFunctionDefined("getchar", "std", 0))
		{
			if (usingStd && MethodReplacement.ReplaceFunction(ref line, "getchar", "System.Console.Read", 0))
			{
				converted = true;
			}
			if (MethodReplacement.ReplaceFunction(ref line, "std::getchar", "System.Console.Read", 0))
			{
				converted = true;
			}
		}
		if (!UserDefinitions.IsFunctionDefined("getwchar", "std", 0))
		{
			if (usingStd && MethodReplacement.ReplaceFunction(ref line, "getwchar", "System.Console.Read", 0))
			{
				converted = true;
			}
			if (MethodReplacement.ReplaceFunction(ref line, "std::getwchar", "System.Console.Read", 0))
			{
				converted = true;
			}
		}
		// The _getwch, getwch and _getch aliases are folded into getch before the getch converter
		// runs, so that converter handles all of them; the getche aliases are folded the same way
		// just below.
		line = LineText.ReplaceWord(line, "_getwch", "getch", false, true);
		line = LineText.ReplaceWord(line, "getwch", "getch", false, true);
		line = LineText.ReplaceWord(line, "_getch", "getch", false, true);
		if (!UserDefinitions.IsFunctionDefined("getch", "std", 0))
		{
			if (usingStd && ConvertGetch(ref line, "getch"))
			{
				converted = true;
			}
			if (ConvertGetch(ref line, "std::getch"))
			{
				converted = true;
			}
		}
		line = LineText.ReplaceWord(line, "_getwche", "getche", false, true);
		line = LineText.ReplaceWord(line, "getwche", "getche", false, true);
		line = LineText.ReplaceWord(line, "_getche", "getche", false, true);
		if (!UserDefinitions.IsFunctionDefined("getche", "std", 0))
		{
			if (usingStd && ConvertGetch(ref line, "getche"))
			{
				converted = true;
			}
			if (ConvertGetch(ref line, "std::getche"))
			{
				converted = true;
			}
		}
		if (!UserDefinitions.IsFunctionDefined("putchar", "std", 1))
		{
			if (usingStd && MethodReplacement.ReplaceFunction(ref line, "putchar", "System.Console.Write", 1))
			{
				converted = true;
			}
			if (MethodReplacement.ReplaceFunction(ref line, "std::putchar", "System.Console.Write", 1))
			{
				converted = true;
			}
		}
		if (!UserDefinitions.IsFunctionDefined("putwchar", "std", 1))
		{
			if (usingStd && MethodReplacement.ReplaceFunction(ref line, "putwchar", "System.Console.Write", 1))
			{
				converted = true;
			}
			if (MethodReplacement.ReplaceFunction(ref line, "std::putwchar", "System.Console.Write", 1))
			{
				converted = true;
			}
		}
		if (!UserDefinitions.IsFunctionDefined("clrscr", 0) && MethodReplacement.ReplaceFunction(ref line, "clrscr", "System.Console.Clear", 0))
		{
			converted = true;
		}
		if (!UserDefinitions.IsFunctionDefined("gotoxy", 2) && MethodReplacement.ReplaceFunction(ref line, "gotoxy", "System.Console.SetCursorPosition", 2))
		{
			converted = true;
		}
		// wherex and wherey go through ReplaceFunctionWithProperty because their targets,
		// CursorLeft and CursorTop, are properties rather than methods.
		if (!UserDefinitions.IsFunctionDefined("wherex", 0) && MethodReplacement.ReplaceFunctionWithProperty(ref line, "wherex", "System.Console.CursorLeft"))
		{
			converted = true;
		}
		if (!UserDefinitions.IsFunctionDefined("wherey", 0) && MethodReplacement.ReplaceFunctionWithProperty(ref line, "wherey", "System.Console.CursorTop"))
		{
			converted = true;
		}
		return converted;
	}
	/// <summary>
	/// Builds a composite format item {index[,alignment][:format]} from parsed printf parts. The
	/// width becomes the alignment, made negative by leftAlign, except with zeroPad on a non-'f'
	/// type, where it follows the format letter as a digit count instead. Examples: %5d gives
	/// {0,5:D}, %05d gives {0:D5}, %-10s gives {0,-10}, and %8.3f gives {0,8:f3}. A zero-padded 'f'
	/// keeps the width as alignment and records a note. For strings and chars the precision is
	/// dropped with a note.
	/// </summary>
	public static string BuildFormatItem(int argumentIndex, string width, char formatType, string precision, bool isStringOrChar, bool leftAlign, bool zeroPad)
	{
		string item = "{" + argumentIndex.ToString();
		bool zeroPadFloat = zeroPad && formatType == 'f';
		if (zeroPadFloat)
		{
			ConversionNotes.Add(ConversionNote.FormatSpecifierZeroPaddingWithMinimumWidth);
		}
		// Operator precedence matters here. | binds tighter than &&, so this reads width.Length >
		// 0 && (!zeroPad | zeroPadFloat). In the later check, & binds tighter than &&, giving
		// (width.Length > 0 & zeroPad) && !zeroPadFloat. A non-empty width is therefore used by
		// exactly one of the two blocks.
		if (width.Length > 0 && !zeroPad | zeroPadFloat)
		{
			item += ",";
			if (leftAlign)
			{
				item += "-";
			}
			item += width;
		}
		if (formatType != 0)
		{
			item = item + ":" + formatType;
		}
		if (precision.Length > 0)
		{
			if (isStringOrChar)
			{
				ConversionNotes.Add(ConversionNote.CantSetMaximumStringWidthInFormatSpecifier);
			}
			else
			{
				// With no format letter, the precision still needs the ':' separator, so ".2" with
				// no type gives {0:2}.
				if (formatType == 0)
				{
					item += ":";
				}
				item += precision;
			}
		}
		if (width.Length > 0 & zeroPad && !zeroPadFloat)
		{
			if (leftAlign)
			{
				item += "-";
			}
			item += width;
		}
		return item + "}";
	}
	/// <summary>
	/// Rewrites the single printf specifier starting at percentIndex into a "{n...}" item in place.
	/// The caller keeps scanning from percentIndex, so the replaced text must not begin with '%'.
	/// Returns the printf type letter read, such as 'c'.
	/// </summary>
	private static char ConvertFormatSpecifier(ref string format, int percentIndex, int argumentIndex)
	{
		// The parser moves through three phases: flags and width, then precision after a '.', then
		// the type letter. A '-' anywhere in the width phase sets leftAlign. A '0' counts as the
		// zero flag only as the first character after '%'; later zeros are width digits.
		bool readingWidth = true;
		bool readingPrecision = false;
		bool readingType = false;
		bool leftAlign = false;
		bool zeroPad = false;
		string width = "";
		string precision = "";
		char formatType = '\0';
		bool isStringOrChar = false;
		int typeIndex = -1;
		string item;
		int index = percentIndex + 1;
		// The first character that is not a flag, a digit or '.' ends the width phase and is
		// examined as the type in the same iteration. The length modifiers l, L and h are passed
		// over, so %ld and %lld read as d. Example: "%6.2f" gives width "6", precision "2" and
		// type 'f', so the five characters from '%' to 'f' become {n,6:f2}.
		for (; percentIndex < format.Length; index++)
		{
			if (readingWidth)
			{
				if (format[index] == '-')
				{
					leftAlign = true;
					continue;
				}
				if (index == percentIndex + 1 && format[index] == '0')
				{
					zeroPad = true;
					continue;
				}
				if (format[index] == '.')
				{
					readingWidth = false;
					readingPrecision = true;
					continue;
				}
				if (char.IsDigit(format[index]))
				{
					width += format[index];
					continue;
				}
				readingWidth = false;
				readingType = true;
			}
			if (readingPrecision)
			{
				if (char.IsDigit(format[index]))
				{
					precision += format[index];
				}
				else
				{
					readingPrecision = false;
					readingType = true;
				}
			}
			if (readingType && format[index] != 'l' && format[index] != 'L' && format[index] != 'h')
			{
				typeIndex = index;
				switch (format[index])
				{
					case 'D':
					case 'd':
					case 'i':
					case 'u':
						formatType = 'D';
						break;
					case 'c':
					case 's':
						isStringOrChar = true;
						break;
					case 'e':
						formatType = 'e';
						break;
					case 'E':
						formatType = 'E';
						break;
					case 'f':
						formatType = 'f';
						break;
					case 'F':
						formatType = 'F';
						break;
					case 'g':
						formatType = 'g';
						break;
					case 'G':
						formatType = 'G';
						break;
					case 'x':
						formatType = 'x';
						break;
					case 'X':
						formatType = 'X';
						break;
					// An unsupported type letter adds a note and returns at once without editing
					// format, so the specifier stays in the text; the callers still advance their
					// argument count.
					default:
						ConversionNotes.Add(ConversionNote.FormatSpecifierCannotBeTranslated);
						return format[index];
				}
				break;
			}
		}
		item = BuildFormatItem(argumentIndex, width, formatType, precision, isStringOrChar, leftAlign, zeroPad);
		// The type letter is read before the replacement because typeIndex refers to the unedited
		// format. ConvertSprintf uses the returned letter to find %c items.
		char typeLetter = format[typeIndex];
		format = TextEdit.ReplaceRange(format, percentIndex, 1 + typeIndex - percentIndex, item);
		return typeLetter;
	}
	/// <summary>
	/// Converts line reads on standard input into assignments from Console.ReadLine. Free getline
	/// is converted only when its stream is cin or std::cin, with two arguments or with a third
	/// argument that is the '\n' character literal. "getline(cin, name)" becomes "name =
	/// Console.ReadLine()", and "cin.getline(buf, size)" becomes "buf = Console.ReadLine()",
	/// dropping the size. The method returns false on cancellation or when a call has no closing
	/// parenthesis.
	/// </summary>
	public static bool ConvertGetline(ref string line)
	{
		bool converted = false;
		line = LineText.ReplaceWord(line, "std::getline", "getline", true, true);
		int getlineIndex = -1;
		int memberIndex;
		while ((getlineIndex = LineText.IndexOfWord(line, "getline", getlineIndex + 1, true)) > -1)
		{
			if (AppCore.CancelRequested)
			{
				return false;
			}
			if (LineText.NextNonSpaceChar(line, getlineIndex + "getline".Length) == '(')
			{
				int openParen = line.IndexOf('(', getlineIndex);
				int closeParen = Brackets.FindClosing(line, openParen);
				if (closeParen == -1)
				{
					return false;
				}
				string argumentText = Brackets.Inner(line, openParen, closeParen);
				if (argumentText.Length != 0)
				{
					System.Collections.Generic.List<string> arguments = LineText.SplitOutsideBrackets(argumentText, ',', false);
					bool readsLine = false;
					if (arguments.Count == 2)
					{
						readsLine = true;
					}
					else if (arguments.Count == 3 && arguments[2].Trim() == "'\\n'")
					{
						readsLine = true;
					}
					if (readsLine)
					{
						if (arguments[0].Trim() == "std::cin" || arguments[0].Trim() == "cin")
						{
							line = TextEdit.ReplaceRange(line, getlineIndex, 1 + closeParen - getlineIndex, arguments[1].Trim() + " = Console.ReadLine()");
							converted = true;
						}
					}
				}
			}
		}
		line = LineText.ReplaceWord(line, "std::cin.getline", "cin.getline", true, true);
		memberIndex = -1;
		while ((memberIndex = LineText.IndexOfWord(line, "cin.getline", memberIndex + 1, true)) > -1)
		{
			if (AppCore.CancelRequested)
			{
				return false;
			}
			if (LineText.NextNonSpaceChar(line, memberIndex + "cin.getline".Length) == '(')
			{
				int openParen = line.IndexOf('(', memberIndex);
				int closeParen = Brackets.FindClosing(line, openParen);
				if (closeParen == -1)
				{
					return false;
				}
				string argumentText = Brackets.Inner(line, openParen, closeParen);
				if (argumentText.Length != 0)
				{
					System.Collections.Generic.List<string> arguments = LineText.SplitOutsideBrackets(argumentText, ',', false);
					bool readsLine = false;
					if (arguments.Count == 2)
					{
						readsLine = true;
					}
					else if (arguments.Count == 3 && arguments[2].Trim() == "'\\n'")
					{
						readsLine = true;
					}
					if (readsLine)
					{
						line = TextEdit.ReplaceRange(line, memberIndex, 1 + closeParen - memberIndex, arguments[0].Trim() + " = Console.ReadLine()");
						converted = true;
					}
				}
			}
		}
		return converted;
	}
	/// <summary>
	/// Converts run-time library loading into DllImport declarations. An assignment from a
	/// LoadLibrary-style call with a string-literal library records the variable and library in
	/// libraryVariables and becomes "new System.IntPtr()". A later "f = (T)GetProcAddress(h,
	/// "Name");" looks up a delegate signature in delegates, adds an extern declaration to
	/// declarations, and becomes "f = Name;". FreeLibrary at the start of a line is commented out
	/// with a note. The three collections belong to the caller and carry state between lines.
	/// </summary>
	public static void ConvertDynamicLibraryCalls(ref string line, System.Collections.Generic.Dictionary<string, string> libraryVariables, System.Collections.Generic.Dictionary<string, DelegateSignature> delegates, System.Collections.Generic.HashSet<string> declarations)
	{
		if (LineText.MatchesAt(line, 0, "FreeLibrary", true, true))
		{
			ConversionNotes.Add(ConversionNote.NoEquivalentToFreeLibrary);
			line = Comments.CommentOut(line);
			return;
		}
		int procIndex;
		foreach (string loadFunction in LibraryLoadFunctions)
		{
			// callIndex must be above 0 because the load has to be the right side of an
			// assignment; a call at the very start of the line is skipped.
			int callIndex = LineText.IndexOfWord(line, loadFunction, 0, true);
			if (callIndex > 0 && LineText.NextNonSpaceChar(line, callIndex + loadFunction.Length) == '(')
			{
				string library = GetLibraryArgument(line, callIndex, loadFunction);
				if (library.Length > 0 && LineText.PreviousNonSpaceChar(line, callIndex - 1) == '=')
				{
					int equalsIndex = line.LastIndexOf('=', callIndex);
					string variable = Expressions.ExpressionBefore(line, equalsIndex, ExpressionOptions.None).Trim();
					if (Identifiers.IsIdentifier(variable))
					{
						// Reassigning a variable replaces its earlier library, so the latest load
						// wins. Without the removal, Dictionary.Add would throw on the duplicate
						// key.
						if (libraryVariables.ContainsKey(variable))
						{
							libraryVariables.Remove(variable);
						}
						libraryVariables.Add(variable, library);
						ConversionNotes.Add(ConversionNote.LoadLibrary, variable);
						int openParen = line.IndexOf('(', callIndex);
						int closeParen = Brackets.FindClosing(line, openParen);
						if (closeParen > -1)
						{
							line = TextEdit.ReplaceRange(line, callIndex, 1 + closeParen - callIndex, "new System.IntPtr()");
						}
					}
				}
			}
		}
		procIndex = LineText.IndexOfWord(line, "GetProcAddress", 0, true);
		if (procIndex > 0 && LineText.NextNonSpaceChar(line, procIndex + "GetProcAddress".Length) == '(')
		{
			int openParen = line.IndexOf('(', procIndex);
			string argumentText = Brackets.Inner(line, openParen);
			if (argumentText.Length > 0)
			{
				System.Collections.Generic.List<string> arguments = LineText.SplitOutsideBrackets(argumentText, ',', false);
				if (arguments.Count == 2)
				{
					bool loadedInline = false;
					string inlineLibrary = "";
					// GetProcAddress may instead take the load call itself as its first argument,
					// as in GetProcAddress(LoadLibrary("x.dll"), "F"). The library literal is then
					// read from that argument rather than from libraryVariables.
					for (int index = 0; index < LibraryLoadFunctions.Count; index++)
					{
						if (LineText.MatchesAt(arguments[0], 0, LibraryLoadFunctions[index], true, true))
						{
							loadedInline = true;
							inlineLibrary = GetLibraryArgument(arguments[0].TrimStart(), 0, LibraryLoadFunctions[index]);
						}
					}
					// Conversion also needs a cast directly before GetProcAddress whose '('
					// follows '='. The delegate is looked up first as target + "Delegate" and then
					// as the cast type itself.
					if (libraryVariables.Count > 0 | loadedInline && LineText.PreviousNonSpaceChar(line, procIndex - 1) == ')')
					{
						int castClose = line.LastIndexOf(')', procIndex);
						if (castClose > -1)
						{
							int castOpen = Brackets.FindOpening(line, castClose);
							if (castOpen > -1 && LineText.PreviousNonSpaceChar(line, castOpen - 1) == '=')
							{
								int equalsIndex = line.LastIndexOf('=', castOpen);
								string delegateName = "";
								string target = line.Substring(0, equalsIndex).Trim();
								if (Identifiers.IsIdentifier(target))
								{
									string candidate = target + "Delegate";
									if (delegates.ContainsKey(candidate))
									{
										delegateName = candidate;
									}
								}
								if (delegateName.Length == 0)
								{
									string castType = Brackets.Inner(line, castOpen, castClose);
									if (delegates.ContainsKey(castType))
									{
										delegateName = castType;
									}
								}
								if (delegateName.Length > 0)
								{
									string libraryVariable = arguments[0].Trim();
									if (libraryVariables.ContainsKey(libraryVariable) | loadedInline)
									{
										string methodName = arguments[1].Trim();
										if (LineText.IsStringLiteral(methodName))
										{
											// A name that is not a valid identifier is imported
											// under the method name DLLMethod, with the original
											// text as EntryPoint.
											methodName = methodName.TrimEnd('"').TrimStart('"').Trim();
											bool needsEntryPoint;
											string entryPoint;
											if (Identifiers.IsIdentifier(methodName))
											{
												needsEntryPoint = false;
												entryPoint = "";
											}
											else
											{
												needsEntryPoint = true;
												entryPoint = "\"" + methodName + "\"";
												methodName = "DLLMethod";
											}
											string returnType = delegates[delegateName].ReturnType;
											string library;
											if (loadedInline)
											{
												library = inlineLibrary;
											}
											else
											{
												library = libraryVariables[libraryVariable];
											}
											// The declaration is an attribute line and a private
											// static extern method with the delegate's return type
											// and parameters. The two are separated by \r\n and
											// both are indented with Formatting.Indent. Identical
											// declarations from several GetProcAddress lines are
											// stored once.
											string declaration = Formatting.Indent + "[System.Runtime.InteropServices.DllImport(" + library + (needsEntryPoint ? ", EntryPoint=" + entryPoint : "") + ")]\r\n" + Formatting.Indent + CSharpKeywords.Private + " " + CSharpKeywords.Static + " " + CSharpKeywords.Extern + " " + returnType + " " + methodName + "(" + delegates[delegateName].Parameters + ");";
											line = line.Substring(0, line.LastIndexOf('=', castOpen)).TrimEnd() + " = " + methodName + ";";
											if (!declarations.Contains(declaration))
											{
												declarations.Add(declaration);
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Returns the library argument of a load call when it is a string literal, or "" otherwise. It
	/// expects one argument, or three for LoadLibraryEx. An argument that ends in a call is
	/// unwrapped one level, so a wrapper such as TEXT("x.dll") yields "x.dll" with its quotes.
	/// </summary>
	private static string GetLibraryArgument(string line, int callStart, string functionName)
	{
		int openParen = line.IndexOf('(', callStart);
		string argument = Brackets.Inner(line, openParen);
		if (argument.Length > 0)
		{
			int argumentCount = LineText.SplitOutsideBrackets(argument, ',', false).Count;
			if (argumentCount == 1 || (functionName == "LoadLibraryEx" && argumentCount == 3))
			{
				if (argument.EndsWith(')'))
				{
					int innerOpen = Brackets.FindOpening(argument, argument.Length - 1);
					if (innerOpen > -1)
					{
						argument = Brackets.InnerRaw(argument, innerOpen);
					}
				}
				if (LineText.IsStringLiteral(argument))
				{
					return argument;
				}
			}
		}
		return "";
	}
	/// <summary>
	/// Rewrites numeric_limits&lt;T&gt;::member() into a property of T: max gives MaxValue, lowest
	/// gives MinValue, and infinity gives PositiveInfinity. For Double and Float, as read by
	/// TypeInference.ParseTypeName, min() is the smallest positive normal value rather than
	/// MinValue, so it is left unconverted, as are all other members. The '::' must directly follow
	/// '&gt;', and "()" must directly follow the member name.
	/// </summary>
	public static void ConvertNumericLimits(ref string line)
	{
		line = LineText.ReplaceWord(line, "std::numeric_limits", "numeric_limits", true, true);
		int limitsIndex = -1;
		while ((limitsIndex = LineText.IndexOfWord(line, "numeric_limits", limitsIndex + 1, true)) > -1)
		{
			if (AppCore.CancelRequested)
			{
				return;
			}
			if (LineText.NextNonSpaceChar(line, limitsIndex + "numeric_limits".Length) == '<')
			{
				int openAngle = line.IndexOf('<', limitsIndex);
				int closeAngle = Brackets.FindClosingAngle(line, openAngle);
				if (closeAngle > -1 && closeAngle + 1 < line.Length && LineText.MatchesAt(line, closeAngle + 1, "::", false, true))
				{
					string typeName = Brackets.Inner(line, openAngle, closeAngle);
					// closeAngle + 3 skips the '>' and the '::'. Example: in "x =
					// numeric_limits<int>::max();" the '>' is at 22 and the member starts at 25,
					// so everything from 4 through ')' becomes "int.MaxValue".
					string memberName = Identifiers.WordAt(line, closeAngle + 3);
					int afterMember = closeAngle + 3 + memberName.Length;
					if (LineText.MatchesAt(line, afterMember, "()", false, true))
					{
						int closeParen = line.IndexOf(')', afterMember);
						string property = "";
						bool negate = false;
						switch (memberName)
						{
							case "max":
								property = "MaxValue";
								break;
							case "min":
								BasicType type = TypeInference.ParseTypeName(typeName);
								if (type == BasicType.Double || type == BasicType.Float)
								{
									break;
								}
								property = "MinValue";
								break;
							case "lowest":
								property = "MinValue";
								break;
							case "infinity":
								property = "PositiveInfinity";
								break;
						}
						if (property.Length > 0)
						{
							line = TextEdit.ReplaceRange(line, limitsIndex, 1 + closeParen - limitsIndex, (negate ? "-" : "") + typeName + "." + property);
						}
					}
				}
			}
		}
	}
	public static void ConvertStringConversions(ref string line)
	{
		bool usingStd = UsingDeclarations.IsUsing("");
		if (!UserDefinitions.IsFunctionDefined("to_string", 1))
		{
			if (usingStd)
			{
				line = LineText.ReplaceWord(line, "to_string", "std::to_string", true, true);
			}
			MethodReplacement.ReplaceFunction(ref line, "std::to_string", "System.Convert.ToString", 1);
		}
		if (!UserDefinitions.IsFunctionDefined("to_wstring", 1))
		{
			if (usingStd)
			{
				line = LineText.ReplaceWord(line, "to_wstring", "std::to_wstring", true, true);
			}
			MethodReplacement.ReplaceFunction(ref line, "std::to_wstring", "System.Convert.ToString", 1);
		}
		if (!UserDefinitions.IsFunctionDefined("stoi", 1))
		{
			if (usingStd)
			{
				line = LineText.ReplaceWord(line, "stoi", "std::stoi", true, true);
			}
			MethodReplacement.ReplaceFunction(ref line, "std::stoi", "System.Convert.ToInt32", 1);
		}
		if (!UserDefinitions.IsFunctionDefined("stol", 1))
		{
			if (usingStd)
			{
				line = LineText.ReplaceWord(line, "stol", "std::stol", true, true);
			}
			MethodReplacement.ReplaceFunction(ref line, "std::stol", "System.Convert.ToInt32", 1);
		}
		if (!UserDefinitions.IsFunctionDefined("stoll", 1))
		{
			if (usingStd)
			{
				line = LineText.ReplaceWord(line, "stoll", "std::stoll", true, true);
			}
			MethodReplacement.ReplaceFunction(ref line, "std::stoll", "System.Convert.ToInt64", 1);
		}
		if (!UserDefinitions.IsFunctionDefined("stoul", 1))
		{
			if (usingStd)
			{
				line = LineText.ReplaceWord(line, "stoul", "std::stoul", true, true);
			}
			MethodReplacement.ReplaceFunction(ref line, "std::stoul", "System.Convert.ToUInt32", 1);
		}
		if (!UserDefinitions.IsFunctionDefined("stoull", 1))
		{
			if (usingStd)
			{
				line = LineText.ReplaceWord(line, "stoull", "std::stoull", true, true);
			}
			MethodReplacement.ReplaceFunction(ref line, "std::stoull", "System.Convert.ToUInt64", 1);
		}
		if (!UserDefinitions.IsFunctionDefined("stof", 1))
		{
			if (usingStd)
			{
				line = LineText.ReplaceWord(line, "stof", "std::stof", true, true);
			}
			MethodReplacement.ReplaceFunction(ref line, "std::stof", "System.Convert.ToSingle", 1);
		}
		if (!UserDefinitions.IsFunctionDefined("stod", 1))
		{
			if (usingStd)
			{
				line = LineText.ReplaceWord(line, "stod", "std::stod", true, true);
			}
			MethodReplacement.ReplaceFunction(ref line, "std::stod", "System.Convert.ToDouble", 1);
		}
		if (!UserDefinitions.IsFunctionDefined("stold", 1))
		{
			if (usingStd)
			{
				line = LineText.ReplaceWord(line, "stold", "std::stold", true, true);
			}
			MethodReplacement.ReplaceFunction(ref line, "std::stold", "System.Convert.ToDouble", 1);
		}
	}
	/// <summary>
	/// Converts one member access on a vector variable that spans start to end in line into
	/// System.Collections.Generic.List form. The members are tried in a fixed order, and most
	/// branches return after the first match. swap and resize become helper methods and require
	/// VectorHelper. erase and insert each convert one pattern, and the other members map to Add,
	/// RemoveAt, the indexer, Count, Clear, Capacity or GetEnumerator. back() and front() do not
	/// return, so the later checks still run on the edited line.
	/// </summary>
	public static void ConvertVectorMember(ref string line, string variableName, string elementType, ref int start, ref int end)
	{
		if (end < line.Length && LineText.MatchesAt(line, end, ".swap(", false, true))
		{
			int openParen = line.IndexOf('(', end);
			int closeParen = Brackets.FindClosing(line, openParen);
			if (closeParen > -1)
			{
				string argument = Brackets.Inner(line, openParen, closeParen);
				if (argument.Length > 0 && LineText.SplitOutsideBrackets(argument, ',', false).Count == 1)
				{
					line = TextEdit.ReplaceRange(line, end + 1, "swap".Length, "Swap");
					HelperClassUsage.Require(HelperClassKind.VectorHelper);
				}
			}
			return;
		}
		if (end < line.Length && LineText.MatchesAt(line, end, ".resize(", false, true))
		{
			int openParen = line.IndexOf('(', end);
			int closeParen = Brackets.FindClosing(line, openParen);
			if (closeParen > -1)
			{
				string argumentText = Brackets.Inner(line, openParen, closeParen);
				if (argumentText.Length > 0)
				{
					System.Collections.Generic.List<string> arguments = LineText.SplitOutsideBrackets(argumentText, ',', false);
					if (arguments.Count == 1 || arguments.Count == 2)
					{
						line = TextEdit.ReplaceRange(line, end + 1, "resize".Length, "Resize");
						HelperClassUsage.Require(HelperClassKind.VectorHelper);
					}
				}
			}
			return;
		}
		if (end < line.Length && LineText.MatchesAt(line, end, ".erase", false, true))
		{
			int openParen = line.IndexOf('(', end);
			int closeParen = Brackets.FindClosing(line, openParen);
			if (closeParen > -1)
			{
				string argument = Brackets.Inner(line, openParen, closeParen);
				if (argument.Length > 0 && LineText.SplitOutsideBrackets(argument, ',', false).Count == 1)
				{
					string compact = TextEdit.RemoveWhitespace(argument);
					// erase is converted only for a single begin()+offset argument:
					// "v.erase(v.begin() + 2)" becomes "v.RemoveAt(2)". The offset is everything
					// after the first '+' past the variable name; other erase forms only add a
					// note.
					if (TextEdit.StartsWithCode(compact, TextEdit.RemoveWhitespace(variableName) + ".begin()+") || TextEdit.StartsWithCode(compact, TextEdit.RemoveWhitespace(variableName) + ".cbegin()+"))
					{
						int plusIndex = argument.IndexOf('+', variableName.Length);
						string offset = argument.Substring(plusIndex + 1).Trim();
						line = TextEdit.ReplaceRange(line, end, 1 + closeParen - end, ".RemoveAt(" + offset + ")");
					}
					else
					{
						ConversionNotes.Add(ConversionNote.NoEquivalentToSTLVectorEraseMethod);
					}
				}
				else
				{
					ConversionNotes.Add(ConversionNote.NoEquivalentToSTLVectorEraseMethod);
				}
				ConvertFollowingCall(ref line, "System.Collections.Generic.List", ref start, ref end);
			}
			return;
		}
		if (end < line.Length && LineText.MatchesAt(line, end, ".insert", false, true))
		{
			int openParen = line.IndexOf('(', end);
			int closeParen = Brackets.FindClosing(line, openParen);
			if (closeParen > -1)
			{
				string argumentText = Brackets.Inner(line, openParen, closeParen);
				if (argumentText.Length > 0)
				{
					System.Collections.Generic.List<string> arguments = LineText.SplitOutsideBrackets(argumentText, ',', false);
					if (arguments.Count == 3)
					{
						// insert converts only the appending of a whole other container at the
						// end: "v.insert(v.end(), w.begin(), w.end())" becomes "v.AddRange(w)".
						// Both range ends must name the same source, with begin and end or with
						// cbegin and cend.
						if (arguments[0].Trim() == variableName + ".end()")
						{
							string first = arguments[1].Trim();
							string last = arguments[2].Trim();
							if (TextEdit.EndsWithCode(first, ".begin()") && TextEdit.EndsWithCode(last, ".end()"))
							{
								string firstSource = first.Substring(0, first.Length - ".begin()".Length);
								string lastSource = last.Substring(0, last.Length - ".end()".Length);
								if (firstSource == lastSource)
								{
									line = TextEdit.ReplaceRange(line, end, 1 + closeParen - end, ".AddRange(" + firstSource + ")");
								}
								else
								{
									ConversionNotes.Add(ConversionNote.NoEquivalentToSTLVectorInsertMethod);
								}
							}
							else if (TextEdit.EndsWithCode(first, ".cbegin()") && TextEdit.EndsWithCode(last, ".cend()"))
							{
								string firstSource = first.Substring(0, first.Length - ".cbegin()".Length);
								string lastSource = last.Substring(0, last.Length - ".cend()".Length);
								if (firstSource == lastSource)
								{
									line = TextEdit.ReplaceRange(line, end, 1 + closeParen - end, ".AddRange(" + firstSource + ")");
								}
								else
								{
									ConversionNotes.Add(ConversionNote.NoEquivalentToSTLVectorInsertMethod);
								}
							}
							else
							{
								ConversionNotes.Add(ConversionNote.NoEquivalentToSTLVectorInsertMethod);
							}
						}
						else
						{
							ConversionNotes.Add(ConversionNote.NoEquivalentToSTLVectorInsertMethod);
						}
					}
					else
					{
						ConversionNotes.Add(ConversionNote.NoEquivalentToSTLVectorInsertMethod);
					}
					ConvertFollowingCall(ref line, "System.Collections.Generic.List", ref start, ref end);
				}
			}
			return;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "push_back", "Add"))
		{
			ConvertAddedElement(ref line, end, elementType);
			return;
		}
		// pop_back() becomes RemoveAt with the last index, so "v.pop_back()" becomes
		// "v.RemoveAt(v.Count - 1)".
		if (MethodReplacement.ReplaceMember(ref line, end, "pop_back()", "RemoveAt(" + variableName + ".Count - 1)"))
		{
			return;
		}
		if (MethodReplacement.ReplaceAtMethodWithIndexer(ref line, variableName, start, "at"))
		{
			return;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "size()", "Count"))
		{
			return;
		}
		// back() becomes an index expression on the variable, so "v.back()" becomes "v[v.Count -
		// 1]".
		if (end < line.Length && LineText.MatchesAt(line, end, ".back()", false, true))
		{
			line = TextEdit.ReplaceRange(line, end, ".back()".Length, "[" + variableName + ".Count - 1]");
		}
		if (end < line.Length && LineText.MatchesAt(line, end, ".front()", false, true))
		{
			line = TextEdit.ReplaceRange(line, end, ".front()".Length, "[0]");
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "empty()", "Count == 0"))
		{
			Negation.AdjustEmptyCheck(ref line, ref start, ref end);
			return;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "clear()", "Clear()"))
		{
			return;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "capacity()", "Capacity"))
		{
			return;
		}
		if (MethodReplacement.ReplaceMethodWithPropertyAssignment(ref line, variableName, "reserve", "Capacity"))
		{
			return;
		}
		// The iterator end and member converters run before the begin() checks. A begin() call is
		// first offered to ConvertAlgorithmCall, which may rewrite an enclosing algorithm call
		// such as sort; whatever remains is renamed to GetEnumerator().
		CRuntimeConversion.ConvertEndIterator(ref line, variableName, start, end);
		CRuntimeConversion.ConvertIteratorMembers(ref line, variableName, ref start, ref end);
		if (end < line.Length && LineText.MatchesAt(line, end, ".begin()", false, true))
		{
			ConvertAlgorithmCall(ref line, variableName, ref start, ref end);
			MethodReplacement.ReplaceMember(ref line, end, "begin()", "GetEnumerator()");
			ConvertFollowingCall(ref line, "System.Collections.Generic.List", ref start, ref end);
			return;
		}
		if (end < line.Length && LineText.MatchesAt(line, end, ".cbegin()", false, true))
		{
			ConvertAlgorithmCall(ref line, variableName, ref start, ref end);
			MethodReplacement.ReplaceMember(ref line, end, "cbegin()", "GetEnumerator()");
			ConvertFollowingCall(ref line, "System.Collections.Generic.List", ref start, ref end);
			return;
		}
	}
	/// <summary>
	/// Maps stack members: top() to Peek(), pop() to Pop(), size() to Count, and empty() to Count
	/// == 0 followed by the negation adjustment. push with one argument becomes Push, and its
	/// argument is then qualified for elementType. The first match returns.
	/// </summary>
	public static void ConvertStackMember(ref string line, string elementType, ref int start, ref int end)
	{
		if (MethodReplacement.ReplaceMember(ref line, end, "top()", "Peek()"))
		{
			return;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "pop()", "Pop()"))
		{
			return;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "size()", "Count"))
		{
			return;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "empty()", "Count == 0"))
		{
			Negation.AdjustEmptyCheck(ref line, ref start, ref end);
			return;
		}
		if (MethodReplacement.ReplaceMemberCall(ref line, end, "push", "Push", 1))
		{
			ConvertAddedElement(ref line, end, elementType);
			return;
		}
	}
	public static void ConvertExceptionMember(ref string line, int position)
	{
		MethodReplacement.ReplaceMember(ref line, position, "what()", "Message");
	}
	/// <summary>
	/// Maps queue members and reports whether one was recognised. back has no counterpart and only
	/// records a note, though it still returns true. push becomes Enqueue with its argument
	/// qualified, pop() becomes Dequeue(), and front() becomes Peek(); false means none of these
	/// members followed the variable.
	/// </summary>
	public static bool ConvertQueueMember(ref string line, string elementType, ref int start, ref int end)
	{
		if (end < line.Length && LineText.MatchesAt(line, end, ".back", false, true))
		{
			ConversionNotes.Add(ConversionNote.NoEquivalentToSTLQueueBackMethod);
			return true;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "push", "Enqueue"))
		{
			ConvertAddedElement(ref line, end, elementType);
			return true;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "pop()", "Dequeue()"))
		{
			return true;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "front()", "Peek()"))
		{
			return true;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "size()", "Count"))
		{
			return true;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "empty()", "Count == 0"))
		{
			Negation.AdjustEmptyCheck(ref line, ref start, ref end);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Maps list members onto linked-list form: push_back and push_front become AddLast and
	/// AddFirst, pop_back and pop_front become RemoveLast and RemoveFirst, and back() and front()
	/// become Last.Value and First.Value. erase and insert only record notes. A begin() or cbegin()
	/// call is offered to ConvertAlgorithmCall before being renamed to GetEnumerator().
	/// </summary>
	public static void ConvertListMember(ref string line, string variableName, string elementType, ref int start, ref int end)
	{
		if (end < line.Length && LineText.MatchesAt(line, end, ".erase", false, true))
		{
			ConversionNotes.Add(ConversionNote.NoEquivalentToSTLListEraseMethod);
			return;
		}
		if (end < line.Length && LineText.MatchesAt(line, end, ".insert", false, true))
		{
			ConversionNotes.Add(ConversionNote.NoEquivalentToSTLListInsertMethod);
			return;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "push_back", "AddLast"))
		{
			ConvertAddedElement(ref line, end, elementType);
			return;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "push_front", "AddFirst"))
		{
			ConvertAddedElement(ref line, end, elementType);
			return;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "pop_back()", "RemoveLast()"))
		{
			return;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "pop_front()", "RemoveFirst()"))
		{
			return;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "back()", "Last.Value"))
		{
			return;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "front()", "First.Value"))
		{
			return;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "remove", "Remove"))
		{
			return;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "size()", "Count"))
		{
			return;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "clear()", "Clear()"))
		{
			return;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "empty()", "Count == 0"))
		{
			Negation.AdjustEmptyCheck(ref line, ref start, ref end);
			return;
		}
		CRuntimeConversion.ConvertEndIterator(ref line, variableName, start, end);
		CRuntimeConversion.ConvertIteratorMembers(ref line, variableName, ref start, ref end);
		if (end < line.Length)
		{
			if (LineText.MatchesAt(line, end, ".begin()", false, true) || LineText.MatchesAt(line, end, ".cbegin()", false, true))
			{
				ConvertAlgorithmCall(ref line, variableName, ref start, ref end);
				if (MethodReplacement.ReplaceMember(ref line, end, "begin()", "GetEnumerator()"))
				{
					return;
				}
				MethodReplacement.ReplaceMember(ref line, end, "cbegin()", "GetEnumerator()");
				return;
			}
		}
	}
	/// <summary>
	/// Maps set members; a one-argument insert becomes Add. find( itself is not renamed here: only
	/// a call chained after it is converted, as a SortedSet member, through ConvertFollowingCall.
	/// </summary>
	public static void ConvertSetMember(ref string line, string variableName, ref int start, ref int end)
	{
		if (MethodReplacement.ReplaceMember(ref line, end, "empty()", "Count == 0"))
		{
			Negation.AdjustEmptyCheck(ref line, ref start, ref end);
			return;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "clear()", "Clear()"))
		{
			return;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "size()", "Count"))
		{
			return;
		}
		if (MethodReplacement.ReplaceMemberCall(ref line, end, "insert", "Add", 1))
		{
			return;
		}
		if (end < line.Length && LineText.MatchesAt(line, end, ".find(", false, true))
		{
			ConvertFollowingCall(ref line, "System.Collections.Generic.SortedSet", ref start, ref end);
			return;
		}
		CRuntimeConversion.ConvertEndIterator(ref line, variableName, start, end);
		CRuntimeConversion.ConvertIteratorMembers(ref line, variableName, ref start, ref end);
		if (end < line.Length && LineText.MatchesAt(line, end, ".begin()", false, true))
		{
			ConvertAlgorithmCall(ref line, variableName, ref start, ref end);
			MethodReplacement.ReplaceMember(ref line, end, "begin()", "GetEnumerator()");
			ConvertFollowingCall(ref line, "System.Collections.Generic.SortedSet", ref start, ref end);
			return;
		}
		if (end < line.Length && LineText.MatchesAt(line, end, ".cbegin()", false, true))
		{
			ConvertAlgorithmCall(ref line, variableName, ref start, ref end);
			MethodReplacement.ReplaceMember(ref line, end, "cbegin()", "GetEnumerator()");
			ConvertFollowingCall(ref line, "System.Collections.Generic.SortedSet", ref start, ref end);
			return;
		}
	}
	/// <summary>
	/// Maps map members onto Dictionary form. Besides renames, such as contains to ContainsKey,
	/// emplace to Add and at to the indexer, it rewrites whole patterns. A try_emplace statement
	/// becomes an if on ContainsKey followed by Add, and inserting a pair or make_pair becomes Add
	/// with the pair's two arguments. find compared with end() becomes ContainsKey, find(k).second
	/// becomes m[k], and erase(m.find(k)) becomes m.Remove(k).
	/// </summary>
	public static void ConvertMapMember(ref string line, string variableName, ref int start, ref int end)
	{
		if (MethodReplacement.ReplaceMemberCall(ref line, end, "contains", "ContainsKey", 1))
		{
			return;
		}
		if (end < line.Length && LineText.MatchesAt(line, end, ".try_emplace(", false, true))
		{
			// try_emplace is rewritten only as a whole statement with nothing but whitespace
			// before the variable: "m.try_emplace(k, v);" becomes "if (!m.ContainsKey(k)) m.Add(k,
			// v);". This branch does not return, so the later checks still run on the rebuilt
			// line.
			if (start == 0 || string.IsNullOrWhiteSpace(line.Substring(0, start)))
			{
				int openParen = line.IndexOf('(', end);
				int closeParen = Brackets.FindClosing(line, openParen);
				if (closeParen > -1)
				{
					string argumentText = Brackets.Inner(line, openParen, closeParen);
					if (argumentText.Length > 0)
					{
						System.Collections.Generic.List<string> arguments = LineText.SplitOutsideBrackets(argumentText, ',', false);
						if (arguments.Count == 2)
						{
							string key = arguments[0].Trim();
							string value = arguments[1].Trim();
							line = LineText.Indentation(line) + "if (!" + variableName + ".ContainsKey(" + key + ")) " + variableName + ".Add(" + key + ", " + value + ");";
						}
					}
				}
			}
		}
		if (MethodReplacement.ReplaceMethodWithIndexerAssignment(ref line, variableName, "insert_or_assign"))
		{
			return;
		}
		if (MethodReplacement.ReplaceMemberCall(ref line, end, "emplace", "Add", 2))
		{
			return;
		}
		if (MethodReplacement.ReplaceAtMethodWithIndexer(ref line, variableName, start, "at"))
		{
			return;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "empty()", "Count == 0"))
		{
			Negation.AdjustEmptyCheck(ref line, ref start, ref end);
			return;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "clear()", "Clear()"))
		{
			return;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "size()", "Count"))
		{
			return;
		}
		if (end < line.Length && LineText.MatchesAt(line, end, ".insert(", false, true))
		{
			int openParen = line.IndexOf('(', end);
			int closeParen = Brackets.FindClosing(line, openParen);
			if (closeParen == -1)
			{
				return;
			}
			string argument = Brackets.Inner(line, openParen, closeParen);
			bool isPair = TextEdit.StartsWithCode(argument, "pair<") || TextEdit.StartsWithCode(argument, "pair <") || TextEdit.StartsWithCode(argument, "std::pair<") || TextEdit.StartsWithCode(argument, "std::pair <");
			if (!isPair)
			{
				isPair = TextEdit.StartsWithCode(argument, "System.Tuple<") || TextEdit.StartsWithCode(argument, "System.Tuple <") || TextEdit.StartsWithCode(argument, "new System.Tuple<") || TextEdit.StartsWithCode(argument, "new System.Tuple <");
			}
			if (isPair)
			{
				// The angle brackets used are the first ones after the insert's '('. The arguments
				// of the pair's constructor call replace the whole insert argument, so
				// "m.insert(std::pair<int, int>(1, 2))" becomes "m.Add(1, 2)".
				int openAngle = line.IndexOf('<', openParen + 1);
				int closeAngle = Brackets.FindClosingAngle(line, openAngle);
				if (closeAngle > -1 && LineText.NextNonSpaceChar(line, closeAngle + 1) == '(')
				{
					int pairOpen = line.IndexOf('(', closeAngle);
					string pairArguments = Brackets.Inner(line, pairOpen);
					line = TextEdit.ReplaceRange(line, openParen + 1, closeParen - openParen - 1, pairArguments);
					MethodReplacement.ReplaceMember(ref line, end, "insert", "Add");
					return;
				}
			}
			else if (TextEdit.StartsWithCode(argument, "make_pair(") || TextEdit.StartsWithCode(argument, "std::make_pair(") || TextEdit.StartsWithCode(argument, "System.Tuple.Create("))
			{
				int pairOpen = line.IndexOf('(', openParen + 1);
				string pairArguments = Brackets.Inner(line, pairOpen);
				line = TextEdit.ReplaceRange(line, openParen + 1, closeParen - openParen - 1, pairArguments);
				MethodReplacement.ReplaceMember(ref line, end, "insert", "Add");
			}
			return;
		}
		if (end < line.Length && LineText.MatchesAt(line, end, ".find(", false, true))
		{
			int openParen = line.IndexOf('(', end);
			int closeParen = Brackets.FindClosing(line, openParen);
			if (closeParen == -1)
			{
				return;
			}
			// The find patterns depend on what directly follows the call. Example: "m.find(k) !=
			// m.end()" becomes "m.ContainsKey(k)", and "m.find(k) == m.end()" becomes " !
			// m.ContainsKey(k)". In the second case start and end move right by the three
			// characters of " ! " so they stay on the variable.
			if (closeParen + 1 < line.Length)
			{
				if (LineText.MatchesAt(line, closeParen + 1, ".Current.Value", false, true))
				{
					string key = Brackets.Inner(line, openParen, closeParen);
					int afterMember = closeParen + 1 + ".Current.Value".Length;
					line = TextEdit.ReplaceRange(line, start, afterMember - start, variableName + "[" + key + "]");
					return;
				}
				if (LineText.MatchesAt(line, closeParen + 1, ".MoveNext()", false, true))
				{
					string key = Brackets.Inner(line, openParen, closeParen);
					int afterMember = closeParen + 1 + ".MoveNext()".Length;
					line = TextEdit.ReplaceRange(line, start, afterMember - start, variableName + ".ContainsKey(" + key + ")");
					return;
				}
				if (LineText.MatchesAt(line, closeParen + 1, ".second", false, true))
				{
					string key = Brackets.Inner(line, openParen, closeParen);
					int afterMember = closeParen + 1 + ".second".Length;
					line = TextEdit.ReplaceRange(line, start, afterMember - start, variableName + "[" + key + "]");
					return;
				}
				if (LineText.MatchesAt(line, closeParen + 1, "== " + variableName + ".end()", true, true) || LineText.MatchesAt(line, closeParen + 1, "==" + variableName + ".end()", true, true))
				{
					string key = Brackets.Inner(line, openParen, closeParen);
					int afterEnd = TextEdit.IndexOfText(line, ".end()", closeParen) + ".end()".Length;
					line = TextEdit.ReplaceRange(line, start, afterEnd - start, " ! " + variableName + ".ContainsKey(" + key + ")");
					start = start + " ! ".Length;
					end = end + " ! ".Length;
					return;
				}
				if (LineText.MatchesAt(line, closeParen + 1, "!= " + variableName + ".end()", true, true) || LineText.MatchesAt(line, closeParen + 1, "!=" + variableName + ".end()", true, true))
				{
					string key = Brackets.Inner(line, openParen, closeParen);
					int afterEnd = TextEdit.IndexOfText(line, ".end()", closeParen) + ".end()".Length;
					line = TextEdit.ReplaceRange(line, start, afterEnd - start, variableName + ".ContainsKey(" + key + ")");
				}
			}
			return;
		}
		if (end < line.Length && LineText.MatchesAt(line, end, ".erase(", false, true))
		{
			int openParen = line.IndexOf('(', end);
			int closeParen = Brackets.FindClosing(line, openParen);
			if (closeParen == -1)
			{
				return;
			}
			if (TextEdit.StartsWithCode(Brackets.Inner(line, openParen, closeParen), variableName + ".find("))
			{
				int findOpen = line.IndexOf('(', openParen + variableName.Length);
				int findClose = Brackets.FindClosing(line, findOpen);
				// The erase argument must be exactly the find call: the first ')' after the find's
				// closing parenthesis has to be erase's own.
				if (findClose > -1 && line.IndexOf(')', findClose + 1) == closeParen)
				{
					string key = Brackets.Inner(line, findOpen, findClose);
					line = TextEdit.ReplaceRange(line, start, 1 + closeParen - start, variableName + ".Remove(" + key + ")");
					return;
				}
			}
			else
			{
				MethodReplacement.ReplaceMember(ref line, end, "erase", "Remove");
				return;
			}
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "begin()", "GetEnumerator()"))
		{
			ConvertFollowingCall(ref line, "System.Collections.Generic.Dictionary", ref start, ref end);
			return;
		}
		if (MethodReplacement.ReplaceMember(ref line, end, "cbegin()", "GetEnumerator()"))
		{
			ConvertFollowingCall(ref line, "System.Collections.Generic.Dictionary", ref start, ref end);
			return;
		}
	}
	/// <summary>
	/// Converts one use of a string variable that spans start to end in line. It first casts
	/// neighbouring operands that TypeInference types as SByte to char where they are concatenated
	/// with or assigned to the string. It then handles whole-line transform calls that lower- or
	/// upper-case the string, and finally maps the member after the '.' to its System.String form.
	/// Because .NET strings are immutable, erase, insert and replace are converted only where the
	/// result is stored back into the variable.
	/// </summary>
	public static void ConvertStringMember(ref string line, string variableName, ref int start, ref int end)
	{
		int memberStart;
		string memberName;
		// Example: in "t = c + s" with c inferred as SByte, c becomes "(char)c". start is then
		// found again from its old value, because the six-character cast inserted before the
		// variable moved it right.
		if (start > 0 && LineText.PreviousNonSpaceChar(line, start - 1) == '+')
		{
			int plusIndex = line.LastIndexOf('+', start - 1);
			string operand = Expressions.ExpressionBefore(line, plusIndex - 1, ExpressionOptions.None).Trim();
			if (operand.Length > 0 && TypeInference.InferVariableType(operand) == BasicType.SByte)
			{
				int operandIndex = TextEdit.LastIndexOfWord(line, operand, plusIndex);
				line = TextEdit.ReplaceRange(line, operandIndex, operand.Length, "(char)" + operand);
				start = LineText.IndexOfWord(line, variableName, start, true);
				end = start + variableName.Length;
			}
		}
		if (end < line.Length)
		{
			char next = LineText.NextNonSpaceChar(line, end);
			// A plain assignment whose whole right side is one SByte operand is wrapped, so "s =
			// c;" becomes "s = ((char)c).ToString();". Checking that the character after '=' is
			// not another '=' excludes the == comparison.
			if (next == '=')
			{
				int equalsIndex = line.IndexOf('=', end);
				if (equalsIndex + 1 < line.Length && line[equalsIndex + 1] != '=')
				{
					string assigned = line.Substring(equalsIndex + 1).TrimStart().TrimEnd(';').TrimEnd();
					string operand = Expressions.ExpressionAfter("*" + assigned, 0, ExpressionOptions.None).Trim();
					if (assigned.Length > 0 && assigned == operand && TypeInference.InferVariableType(operand) == BasicType.SByte)
					{
						int operandIndex = TextEdit.IndexOfText(line, operand, equalsIndex + 1);
						line = TextEdit.ReplaceRange(line, operandIndex, operand.Length, "((char)" + operand + ").ToString()");
					}
				}
			}
			else if (next == '+')
			{
				int plusIndex = line.IndexOf('+', end);
				string operand = Expressions.ExpressionAfter(line, plusIndex + 1, ExpressionOptions.None).Trim();
				if (operand.Length > 0 && TypeInference.InferVariableType(operand) == BasicType.SByte)
				{
					int operandIndex = TextEdit.IndexOfText(line, operand, plusIndex);
					line = TextEdit.ReplaceRange(line, operandIndex, operand.Length, "(char)" + operand);
				}
			}
		}
		if (end >= line.Length)
		{
			return;
		}
		if (line[end] != '.')
		{
			return;
		}
		memberStart = end + 1;
		memberName = Identifiers.WordAt(line, memberStart);
		if (memberName.Length == 0)
		{
			return;
		}
		if (line.Contains("transform"))
		{
			string compact = TextEdit.RemoveWhitespace(line).TrimEnd(';').Replace("std::transform", "transform").Replace("std::tolower", "tolower").Replace("std::toupper", "toupper");
			string compactName = TextEdit.RemoveWhitespace(variableName);
			// The transform match compares the whole line with whitespace removed and std::
			// prefixes dropped, so only the exact statement form converts. Example:
			// "transform(s.begin(), s.end(), s.begin(), tolower);" becomes "s = s.ToLower();".
			if (compact == "transform(" + compactName + ".begin()," + compactName + ".end()," + compactName + ".begin(),tolower)" || compact == "transform(" + compactName + ".cbegin()," + compactName + ".cend()," + compactName + ".cbegin(),tolower)")
			{
				line = LineText.Indentation(line) + variableName + " = " + variableName + ".ToLower()";
				line = line + ";";
				return;
			}
			if (compact == "transform(" + compactName + ".begin()," + compactName + ".end()," + compactName + ".begin(),toupper)" || compact == "transform(" + compactName + ".cbegin()," + compactName + ".cend()," + compactName + ".cbegin(),toupper)")
			{
				line = LineText.Indentation(line) + variableName + " = " + variableName + ".ToUpper()";
				line = line + ";";
				return;
			}
		}
		switch (memberName)
		{
			case "starts_with":
				MethodReplacement.ReplaceMemberCall(ref line, end, memberName, "StartsWith", 1);
				return;
			case "ends_with":
				MethodReplacement.ReplaceMemberCall(ref line, end, memberName, "EndsWith", 1);
				return;
			case "contains":
				MethodReplacement.ReplaceMemberCall(ref line, end, memberName, "Contains", 1);
				return;
			case "at":
				{
					if (LineText.NextNonSpaceChar(line, memberStart + "at".Length) != '(')
					{
						return;
					}
					int openParen = line.IndexOf('(', memberStart);
					int closeParen = Brackets.FindClosing(line, openParen);
					if (closeParen <= -1)
					{
						return;
					}
					string argument = Brackets.Inner(line, openParen, closeParen);
					if (argument.Length <= 0 || LineText.SplitOutsideBrackets(argument, ',', false).Count != 1)
					{
						return;
					}
					// The ')' and '(' are replaced before ".at" is removed, because the removal
					// shifts both; "s.at(i)" becomes "s[i]".
					line = TextEdit.ReplaceCharAt(line, closeParen, ']');
					line = TextEdit.ReplaceCharAt(line, openParen, '[');
					line = line.Remove(memberStart - 1, 1 + "at".Length);
					return;
				}
			case "begin":
				MethodReplacement.ReplaceMemberCall(ref line, end, memberName, "GetEnumerator", 0);
				return;
			case "c_str":
				{
					if (!LineText.MatchesAt(line, end, ".c_str()", false, true))
					{
						return;
					}
					// c_str() is removed outright, so "s.c_str()" becomes just "s". The ')' found
					// is the first one after end, the one closing c_str().
					int closeParen = line.IndexOf(')', end);
					line = line.Remove(end, 1 + closeParen - end);
					return;
				}
			case "clear":
				if (!LineText.MatchesAt(line, end, ".clear()", false, true))
				{
					return;
				}
				line = TextEdit.ReplaceRange(line, end, ".clear()".Length, " = \"\"");
				return;
			case "compare":
				ConvertStringCompare(ref line, memberStart, variableName, ref start, ref end);
				return;
			case "empty":
				ConvertStringEmpty(ref line, memberStart, variableName, ref start, ref end);
				return;
			case "erase":
				// erase, insert and replace need the call to be a statement of its own, or the
				// right side of an assignment to the same variable, compared both as written and
				// as the normalized qualified name. A statement form gets "variable = " prefixed,
				// so "s.erase(0, 3);" becomes "s = s.Remove(0, 3);". Any other use only adds a
				// note.
				if (start == 0 || string.IsNullOrWhiteSpace(line.Substring(0, start)) || line.Substring(0, start).Trim() == variableName + " =" || line.Substring(0, start).Trim() == Expressions.Normalize(Identifiers.QualifiedNameAt(variableName, 0)) + " =")
				{
					int openParen = line.IndexOf('(', end);
					int closeParen = Brackets.FindClosing(line, openParen);
					if (variableName.EndsWith(')'))
					{
						return;
					}
					if (Expressions.IsStatementEnd(line, closeParen + 1))
					{
						if (start == 0 || string.IsNullOrWhiteSpace(line.Substring(0, start)))
						{
							line = LineText.Indentation(line) + variableName + " = " + line.TrimStart();
							start = LineText.IndexOfWord(line, variableName, start + variableName.Length, true);
							end = start + variableName.Length;
						}
						MethodReplacement.ReplaceMemberCall(ref line, end, memberName, "Remove", 2);
						ConvertFollowingCall(ref line, "System.String", ref start, ref end);
						return;
					}
					ConversionNotes.Add(ConversionNote.NoEquivalentToStandardStringEraseIfUsedAsRValue);
					return;
				}
				ConversionNotes.Add(ConversionNote.NoEquivalentToStandardStringEraseIfUsedAsRValue);
				return;
			// find, rfind and substr pass both arities to ReplaceMemberCall in turn, one call with
			// one argument and one with two. substr also offers any chained member to
			// ConvertFollowingCall.
			case "find":
				MethodReplacement.ReplaceMemberCall(ref line, end, memberName, "IndexOf", 1);
				MethodReplacement.ReplaceMemberCall(ref line, end, memberName, "IndexOf", 2);
				return;
			case "find_first_of":
				ConvertFindAnyOf(ref line, memberStart, "find_first_of", "IndexOfAny");
				return;
			case "find_last_of":
				ConvertFindAnyOf(ref line, memberStart, "find_last_of", "LastIndexOfAny");
				return;
			case "insert":
				if (start == 0 || string.IsNullOrWhiteSpace(line.Substring(0, start)) || line.Substring(0, start).Trim() == variableName + " =" || line.Substring(0, start).Trim() == Expressions.Normalize(Identifiers.QualifiedNameAt(variableName, 0)) + " =")
				{
					int openParen = line.IndexOf('(', end);
					int closeParen = Brackets.FindClosing(line, openParen);
					if (Expressions.IsStatementEnd(line, closeParen + 1))
					{
						if (Identifiers.IsIdentifier(variableName))
						{
							if (start == 0 || string.IsNullOrWhiteSpace(line.Substring(0, start)))
							{
								line = LineText.Indentation(line) + variableName + " = " + line.TrimStart();
								start = LineText.IndexOfWord(line, variableName, start + variableName.Length, true);
								end = start + variableName.Length;
							}
						}
						MethodReplacement.ReplaceMemberCall(ref line, end, memberName, "Insert", 2);
						ConvertFollowingCall(ref line, "System.String", ref start, ref end);
						return;
					}
					ConversionNotes.Add(ConversionNote.NoEquivalentToStandardStringInsertIfUsedAsRValue);
					return;
				}
				ConversionNotes.Add(ConversionNote.NoEquivalentToStandardStringInsertIfUsedAsRValue);
				return;
			case "size":
			case "length":
				MethodReplacement.ReplaceMember(ref line, end, memberName + "()", "Length");
				return;
			case "replace":
				if (start == 0 || string.IsNullOrWhiteSpace(line.Substring(0, start)) || line.Substring(0, start).Trim() == variableName + " =" || line.Substring(0, start).Trim() == Expressions.Normalize(Identifiers.QualifiedNameAt(variableName, 0)) + " =")
				{
					int openParen = line.IndexOf('(', end);
					int closeParen = Brackets.FindClosing(line, openParen);
					if (Expressions.IsStatementEnd(line, closeParen + 1))
					{
						if (Identifiers.IsIdentifier(variableName))
						{
							if (start == 0 || string.IsNullOrWhiteSpace(line.Substring(0, start)))
							{
								line = LineText.Indentation(line) + variableName + " = " + line.TrimStart();
								start = LineText.IndexOfWord(line, variableName, start + variableName.Length, true);
								end = start + variableName.Length;
								openParen = line.IndexOf('(', end);
								closeParen = Brackets.FindClosing(line, openParen);
							}
						}
						string argumentText = Brackets.Inner(line, openParen, closeParen);
						if (argumentText.Length <= 0)
						{
							return;
						}
						System.Collections.Generic.List<string> arguments = LineText.SplitOutsideBrackets(argumentText, ',', false);
						if (arguments.Count != 3)
						{
							return;
						}
						ConvertFollowingCall(ref line, "System.String", ref start, ref end);
						openParen = line.IndexOf('(', end);
						closeParen = Brackets.FindClosing(line, openParen);
						string position = arguments[0].Trim();
						string count = arguments[1].Trim();
						string replacement = arguments[2].Trim();
						// "s.replace(p, n, r)" becomes "s.Remove(p, n).Insert(p, r)", with the
						// position text written twice. The parentheses are searched again just
						// before this, because ConvertFollowingCall may have changed the line.
						line = TextEdit.ReplaceRange(line, start, 1 + closeParen - start, variableName + ".Remove(" + position + ", " + count + ").Insert(" + position + ", " + replacement + ")");
						return;
					}
					ConversionNotes.Add(ConversionNote.NoEquivalentToStandardStringReplaceIfUsedAsRValue);
					return;
				}
				ConversionNotes.Add(ConversionNote.NoEquivalentToStandardStringReplaceIfUsedAsRValue);
				return;
			case "rfind":
				MethodReplacement.ReplaceMemberCall(ref line, end, memberName, "LastIndexOf", 1);
				MethodReplacement.ReplaceMemberCall(ref line, end, memberName, "LastIndexOf", 2);
				return;
			case "substr":
				MethodReplacement.ReplaceMemberCall(ref line, end, memberName, "Substring", 1);
				MethodReplacement.ReplaceMemberCall(ref line, end, memberName, "Substring", 2);
				ConvertFollowingCall(ref line, "System.String", ref start, ref end);
				return;
		}
	}
	/// <summary>
	/// Rewrites an argumentless empty() into "variable.Length == 0", replacing everything from the
	/// variable through ')'. It then finds the variable again and lets Negation.AdjustEmptyCheck
	/// work on the new text with the updated indexes.
	/// </summary>
	private static void ConvertStringEmpty(ref string line, int memberStart, string variableName, ref int start, ref int end)
	{
		if (LineText.NextNonSpaceChar(line, memberStart + "empty".Length) == '(')
		{
			int openParen = line.IndexOf('(', memberStart);
			int closeParen = Brackets.FindClosing(line, openParen);
			if (closeParen == -1)
			{
				return;
			}
			if (Brackets.Inner(line, openParen, closeParen).Length != 0)
			{
				return;
			}
			string replacement = variableName + ".Length == 0";
			line = TextEdit.ReplaceRange(line, start, 1 + closeParen - start, replacement);
			start = LineText.IndexOfWord(line, variableName, start, true);
			end = start + variableName.Length;
			Negation.AdjustEmptyCheck(ref line, ref start, ref end);
		}
	}
	/// <summary>
	/// When the call that starts after end is followed by more code, the remainder goes to
	/// MemberTypeObject.ConvertAccess as an access on an object of typeName, such as the .size() in
	/// s.substr(1).size() read as a System.String member. Nothing happens when the call ends the
	/// line or is followed by ';' or ')'. end is shifted by however far ConvertAccess moved start.
	/// </summary>
	private static void ConvertFollowingCall(ref string line, string typeName, ref int start, ref int end)
	{
		int openParen = line.IndexOf('(', end);
		if (openParen > -1)
		{
			int closeParen = Brackets.FindClosing(line, openParen);
			if (closeParen > -1)
			{
				int afterCall = closeParen + 1;
				if (afterCall == line.Length || line[afterCall] == ';' || line[afterCall] == ')')
				{
					return;
				}
				int originalStart = start;
				CPlusToCSharpLogic.MemberTypeObject.ConvertAccess(new CPlusToCSharpLogic.MemberTypeObject(typeName, false, false, TypeCategory.ClassicUserDefinedType, false, "", ""), ref line, ref start, ref afterCall, true, false);
				end = end + (start - originalStart);
			}
		}
	}
	/// <summary>
	/// Rewrites compare calls into ordinal comparisons on the C# name TypeInference gives for
	/// String. One argument gives CompareOrdinal(s, other). With three to five arguments, the first
	/// two are this string's position and length and the third is the other string. A fourth
	/// argument is the other length; with five, the fourth and fifth are the other position and
	/// length. Differing lengths are passed as System.Math.Min of the two, so s.compare(0, 3, t)
	/// becomes Compare(s, 0, t, 0, 3, System.StringComparison.Ordinal).
	/// </summary>
	private static void ConvertStringCompare(ref string line, int memberStart, string variableName, ref int start, ref int end)
	{
		if (LineText.NextNonSpaceChar(line, memberStart + "compare".Length) == '(')
		{
			int openParen = line.IndexOf('(', memberStart);
			int closeParen = Brackets.FindClosing(line, openParen);
			if (closeParen == -1)
			{
				return;
			}
			string argumentText = Brackets.Inner(line, openParen, closeParen);
			if (argumentText.Length == 0)
			{
				return;
			}
			System.Collections.Generic.List<string> arguments = LineText.SplitOutsideBrackets(argumentText, ',', false);
			string position = "";
			string length = "";
			string other = "";
			if (arguments.Count > 1)
			{
				position = arguments[0].Trim();
				length = arguments[1].Trim();
				other = arguments[2].Trim();
			}
			string otherPosition, replacement, otherLength;
			string stringType = TypeInference.ToCSharpName(BasicType.String);
			bool replaced = false;
			switch (arguments.Count)
			{
				case 1:
					replacement = stringType + ".CompareOrdinal(" + variableName + ", " + arguments[0].Trim() + ")";
					line = TextEdit.ReplaceRange(line, start, 1 + closeParen - start, replacement);
					break;
				case 3:
					otherPosition = "0";
					replacement = stringType + ".Compare(" + variableName + ", " + position + ", " + other + ", " + otherPosition + ", " + length + ", System.StringComparison.Ordinal)";
					line = TextEdit.ReplaceRange(line, start, 1 + closeParen - start, replacement);
					replaced = true;
					break;
				case 4:
					otherPosition = "0";
					otherLength = arguments[3].Trim();
					if (length == otherLength)
					{
						replacement = stringType + ".Compare(" + variableName + ", " + position + ", " + other + ", " + otherPosition + ", " + length + ", System.StringComparison.Ordinal)";
					}
					else
					{
						replacement = stringType + ".Compare(" + variableName + ", " + position + ", " + other + ", " + otherPosition + ", System.Math.Min(" + length + ", " + otherLength + "), System.StringComparison.Ordinal)";
					}
					line = TextEdit.ReplaceRange(line, start, 1 + closeParen - start, replacement);
					replaced = true;
					break;
				case 5:
					otherPosition = arguments[3].Trim();
					otherLength = arguments[4].Trim();
					if (length == otherLength)
					{
						replacement = stringType + ".Compare(" + variableName + ", " + position + ", " + other + ", " + otherPosition + ", " + length + ", System.StringComparison.Ordinal)";
					}
					else
					{
						replacement = stringType + ".Compare(" + variableName + ", " + position + ", " + other + ", " + otherPosition + ", System.Math.Min(" + length + ", " + otherLength + "), System.StringComparison.Ordinal)";
					}
					line = TextEdit.ReplaceRange(line, start, 1 + closeParen - start, replacement);
					replaced = true;
					break;
			}
			// Only the three- to five-argument forms find the variable again; in the one-argument
			// form start and end keep their old values.
			if (replaced)
			{
				start = LineText.IndexOfWord(line, variableName, start, true);
				end = start + variableName.Length;
			}
		}
	}
	/// <summary>
	/// Rewrites std::optional&lt;T&gt; types: value types, per TypeInference.IsValueType, become
	/// System.Nullable&lt;T&gt;, and other types become std.optional&lt;T&gt;. make_optional and
	/// nullopt get the dotted std. prefix, and bad_optional_access becomes
	/// System.ArgumentNullException. Neither replacement name contains "std::optional", so the
	/// search never meets the same occurrence twice.
	/// </summary>
	public static void ConvertOptionalType(ref string line)
	{
		line = LineText.ReplaceWord(line, "std::make_optional", "std.make_optional", true, true);
		line = LineText.ReplaceWord(line, "std::nullopt", "std.nullopt", true, true);
		if (UsingDeclarations.IsUsing(""))
		{
			line = LineText.ReplaceWord(line, "bad_optional_access", "std::bad_optional_access", true, true);
			line = LineText.ReplaceWord(line, "optional<", "std::optional<", true, true);
		}
		line = LineText.ReplaceWord(line, "std::bad_optional_access", "System.ArgumentNullException", true, true);
		int optionalIndex = -1;
		while ((optionalIndex = LineText.IndexOfWord(line, "std::optional", optionalIndex + 1, true)) > -1)
		{
			if (AppCore.CancelRequested)
			{
				return;
			}
			int openAngle = -1;
			int closeAngle = -1;
			int afterName = optionalIndex + "std::optional".Length;
			if (LineText.NextNonSpaceChar(line, afterName) == '<')
			{
				openAngle = line.IndexOf('<', afterName);
				closeAngle = Brackets.FindClosingAngle(line, openAngle);
			}
			if (closeAngle > -1)
			{
				if (TypeInference.IsValueType(TypeArguments.ExtractTypeArguments(line.Substring(openAngle, 1 + closeAngle - openAngle))))
				{
					line = TextEdit.ReplaceRange(line, optionalIndex, "std::optional".Length, "System.Nullable");
				}
				else
				{
					line = TextEdit.ReplaceRange(line, optionalIndex, "std::optional".Length, "std.optional");
				}
			}
		}
	}
	/// <summary>
	/// Expands "std::tie(a, b) = source;" into one assignment per target, such as "a =
	/// source.Item1;", appended to extraLines, and returns true. The assignment in line is not
	/// edited beyond folding ignore into std::ignore. Targets equal to std::ignore are skipped but
	/// still counted, so "std::tie(std::ignore, b) = t;" gives only "b = t.Item2;". The source must
	/// split as a System.Tuple generic with type arguments and nothing after it; otherwise false is
	/// returned.
	/// </summary>
	public static bool ConvertTie(ref string line, System.Text.StringBuilder extraLines)
	{
		if (UsingDeclarations.IsUsing("tie"))
		{
			line = LineText.ReplaceWord(line, "tie(", "std::tie(", true, true);
		}
		if (LineText.MatchesAt(line, 0, "std::tie(", true, true))
		{
			line = LineText.ReplaceWord(line, "ignore", "std::ignore", true, true);
			int openParen = line.IndexOf('(');
			int closeParen = Brackets.FindClosing(line, openParen);
			if (closeParen > -1 && closeParen < line.Length - 1 && LineText.NextNonSpaceChar(line, closeParen + 1) == '=')
			{
				int equalsIndex = line.IndexOf('=', closeParen + 1);
				string source = line.Substring(equalsIndex + 1).Trim().TrimEnd(new char[] { ';', ' ' });
				string genericType, typeArguments, remainder;
				if (TypeInference.TrySplitGenericType(source, out genericType, out typeArguments, out remainder, false, false) && typeArguments.Length > 0 && remainder.Length == 0)
				{
					if (genericType != "System.Tuple")
					{
						return false;
					}
					string targetText = Brackets.Inner(line, openParen, closeParen);
					if (targetText.Length > 0)
					{
						string indentation = LineText.Indentation(line);
						System.Collections.Generic.List<string> targets = LineText.SplitOutsideBrackets(targetText, ',', false);
						for (int index = 0; index < targets.Count; index++)
						{
							string target = targets[index].Trim();
							if (!(target == "std::ignore"))
							{
								// Each appended assignment starts with \r\n and the original
								// line's indentation, so extraLines holds complete lines that
								// follow the current one.
								extraLines.Append("\r\n" + indentation + target + " = " + source + ".Item" + (index + 1).ToString());
								extraLines.Append(';');
							}
						}
						return true;
					}
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Handles a container variable whose begin() or cbegin() is the first argument of an enclosing
	/// algorithm call. find compared with != to end() becomes Contains, find_if in the same form
	/// becomes Exists, and count_if == size() becomes TrueForAll. for_each becomes ForEach,
	/// min_element and max_element become Min() and Max(), and whole-statement sort and reverse
	/// become Sort and Reverse. After a rewrite, start is found again from the start of the line,
	/// or from the call site for Min and Max.
	/// </summary>
	private static void ConvertAlgorithmCall(ref string line, string variableName, ref int start, ref int end)
	{
		if (start - 1 > 0 && LineText.PreviousNonSpaceChar(line, start - 1) == '(')
		{
			int openParen = line.LastIndexOf('(', start);
			int closeParen = Brackets.FindClosing(line, openParen);
			if (closeParen > -1)
			{
				int afterBegin;
				if (LineText.MatchesAt(line, end, ".begin()", false, true))
				{
					afterBegin = end + ".begin()".Length;
				}
				else
				{
					afterBegin = end + ".cbegin()".Length;
				}
				if (LineText.NextNonSpaceChar(line, afterBegin) == ',')
				{
					int commaIndex = line.IndexOf(',', afterBegin);
					string callee = line.Substring(0, openParen).Trim();
					// callee is all the text before the '(', so MatchesBefore checks that it ends
					// with the algorithm name, as in "if (std::find". sort and reverse, by
					// contrast, must be the whole text before '(' and must open the line.
					if (LineText.MatchesBefore(callee, callee.Length - 1, "std::find", false, true) || LineText.MatchesBefore(callee, callee.Length - 1, "find", false, true))
					{
						if (LineText.MatchesAt(line, closeParen + 1, "!=", true, true))
						{
							int afterOperator = TextEdit.IndexOfText(line, "!=", closeParen + 1) + "!=".Length;
							if (LineText.MatchesAt(line, afterOperator, variableName + ".end()", true, true))
							{
								string argumentText = Brackets.Inner(line, openParen, closeParen);
								if (argumentText.Length > 0)
								{
									System.Collections.Generic.List<string> arguments = LineText.SplitOutsideBrackets(argumentText, ',', false);
									if (arguments.Count == 3 && arguments[1].Trim() == variableName + ".end()")
									{
										string value = arguments[2].Trim();
										int callIndex = TextEdit.LastIndexOfWord(line, "std::find", openParen);
										if (callIndex == -1)
										{
											callIndex = TextEdit.LastIndexOfWord(line, "find", openParen);
										}
										if (callIndex == -1)
										{
											return;
										}
										int afterEnd = TextEdit.IndexOfText(line, ".end()", afterOperator) + ".end()".Length;
										line = TextEdit.ReplaceRange(line, callIndex, afterEnd - callIndex, variableName + ".Contains(" + value + ")");
										start = LineText.IndexOfWord(line, variableName, 0, true);
										end = start + variableName.Length;
										return;
									}
								}
							}
						}
					}
					else
					{
						if (callee == "std::reverse" || callee == "reverse")
						{
							if (LineText.MatchesAt(line, 0, "std::reverse", true, true) || LineText.MatchesAt(line, 0, "reverse", true, true))
							{
								// The closing parenthesis must be the last character before any
								// trailing ';' and spaces, so "std::reverse(v.begin(), v.end());"
								// becomes "v.Reverse();". A reverse call followed by more code is
								// left alone.
								if (closeParen != line.TrimEnd(new char[] { ';', ' ' }).Length - 1 || !(line.Substring(commaIndex + 1, closeParen - commaIndex - 1).Trim() == variableName + ".end()"))
								{
									return;
								}
								line = LineText.Indentation(line) + variableName + ".Reverse();";
								start = LineText.IndexOfWord(line, variableName, 0, true);
								end = start + variableName.Length;
								return;
							}
						}
						if (callee == "std::sort" || callee == "sort")
						{
							if (LineText.MatchesAt(line, 0, "std::sort", true, true) || LineText.MatchesAt(line, 0, "sort", true, true))
							{
								if (closeParen != line.TrimEnd(new char[] { ';', ' ' }).Length - 1)
								{
									return;
								}
								string rest = line.Substring(commaIndex + 1, closeParen - commaIndex - 1).Trim();
								rest = LineText.ReplaceWord(rest, "std::less", "less", false, true);
								rest = LineText.ReplaceWord(rest, "std::greater", "greater", false, true);
								if (rest == variableName + ".end()" || TextEdit.StartsWithCode(rest, variableName + ".end(), less"))
								{
									line = LineText.Indentation(line) + variableName + ".Sort();";
									start = LineText.IndexOfWord(line, variableName, 0, true);
									end = start + variableName.Length;
									return;
								}
								if (TextEdit.StartsWithCode(rest, variableName + ".end(), greater"))
								{
									// A greater comparator becomes a descending sort by negating
									// CompareTo: "sort(v.begin(), v.end(), greater<int>())"
									// becomes "v.Sort((a, b) => -1 * a.CompareTo(b));". Any other
									// third argument is passed to Sort unchanged, with a note.
									line = LineText.Indentation(line) + variableName + ".Sort((a, b) => -1 * a.CompareTo(b));";
									start = LineText.IndexOfWord(line, variableName, 0, true);
									end = start + variableName.Length;
									return;
								}
								System.Collections.Generic.List<string> restArguments = LineText.SplitOutsideBrackets(rest, ',', false);
								if (restArguments.Count != 2)
								{
									return;
								}
								string comparer = restArguments[1].Trim();
								line = LineText.Indentation(line) + variableName + ".Sort(" + comparer + ");";
								ConversionNotes.Add(ConversionNote.NoEquivalentToCompareParameterOfStandardSort);
								start = LineText.IndexOfWord(line, variableName, 0, true);
								end = start + variableName.Length;
								return;
							}
						}
						if (LineText.MatchesBefore(callee, callee.Length - 1, "std::min_element", false, true) || LineText.MatchesBefore(callee, callee.Length - 1, "min_element", false, true))
						{
							if (line.Substring(commaIndex + 1, closeParen - commaIndex - 1).Trim() == variableName + ".end()")
							{
								int callIndex = TextEdit.LastIndexOfWord(line, "std::min_element", openParen);
								if (callIndex == -1)
								{
									callIndex = TextEdit.LastIndexOfWord(line, "min_element", openParen);
								}
								if (callIndex == -1)
								{
									return;
								}
								line = TextEdit.ReplaceRange(line, callIndex, 1 + closeParen - callIndex, variableName + ".Min()");
								// min_element returns an iterator that C++ code dereferences,
								// while Min() returns the value itself. A '*' directly before the
								// call is therefore removed, and callIndex moves back by one.
								if (callIndex > 0 && line[callIndex - 1] == '*')
								{
									line = line.Remove(callIndex - 1, 1);
									callIndex--;
								}
								start = LineText.IndexOfWord(line, variableName, callIndex, true);
								end = start + variableName.Length;
								return;
							}
						}
						else if (LineText.MatchesBefore(callee, callee.Length - 1, "std::max_element", false, true) || LineText.MatchesBefore(callee, callee.Length - 1, "max_element", false, true))
						{
							if (line.Substring(commaIndex + 1, closeParen - commaIndex - 1).Trim() == variableName + ".end()")
							{
								int callIndex = TextEdit.LastIndexOfWord(line, "std::max_element", openParen);
								if (callIndex == -1)
								{
									callIndex = TextEdit.LastIndexOfWord(line, "max_element", openParen);
								}
								if (callIndex == -1)
								{
									return;
								}
								line = TextEdit.ReplaceRange(line, callIndex, 1 + closeParen - callIndex, variableName + ".Max()");
								if (callIndex > 0 && line[callIndex - 1] == '*')
								{
									line = line.Remove(callIndex - 1, 1);
									callIndex--;
								}
								start = LineText.IndexOfWord(line, variableName, callIndex, true);
								end = start + variableName.Length;
								return;
							}
						}
						else if (LineText.MatchesBefore(callee, callee.Length - 1, "std::for_each", false, true) || LineText.MatchesBefore(callee, callee.Length - 1, "for_each", false, true))
						{
							string argumentText = Brackets.Inner(line, openParen, closeParen);
							if (argumentText.Length > 0)
							{
								System.Collections.Generic.List<string> arguments = LineText.SplitOutsideBrackets(argumentText, ',', false);
								if (arguments.Count == 3 && arguments[1].Trim() == variableName + ".end()")
								{
									string action = arguments[2].Trim();
									int callIndex = TextEdit.LastIndexOfWord(line, "std::for_each", openParen);
									if (callIndex == -1)
									{
										callIndex = TextEdit.LastIndexOfWord(line, "for_each", openParen);
									}
									if (callIndex == -1)
									{
										return;
									}
									line = TextEdit.ReplaceRange(line, callIndex, 1 + closeParen - callIndex, variableName + ".ForEach(" + action + ")");
									start = LineText.IndexOfWord(line, variableName, 0, true);
									end = start + variableName.Length;
									return;
								}
							}
						}
						else if (LineText.MatchesBefore(callee, callee.Length - 1, "std::find_if", false, true) || LineText.MatchesBefore(callee, callee.Length - 1, "find_if", false, true))
						{
							if (LineText.MatchesAt(line, closeParen + 1, "!=", true, true))
							{
								int afterOperator = TextEdit.IndexOfText(line, "!=", closeParen + 1) + "!=".Length;
								if (LineText.MatchesAt(line, afterOperator, variableName + ".end()", true, true))
								{
									string argumentText = Brackets.Inner(line, openParen, closeParen);
									if (argumentText.Length > 0)
									{
										System.Collections.Generic.List<string> arguments = LineText.SplitOutsideBrackets(argumentText, ',', false);
										if (arguments.Count == 3 && arguments[1].Trim() == variableName + ".end()")
										{
											string predicate = arguments[2].Trim();
											int callIndex = TextEdit.LastIndexOfWord(line, "std::find_if", openParen);
											if (callIndex == -1)
											{
												callIndex = TextEdit.LastIndexOfWord(line, "find_if", openParen);
											}
											if (callIndex == -1)
											{
												return;
											}
											int afterEnd = TextEdit.IndexOfText(line, ".end()", afterOperator) + ".end()".Length;
											line = TextEdit.ReplaceRange(line, callIndex, afterEnd - callIndex, variableName + ".Exists(" + predicate + ")");
											start = LineText.IndexOfWord(line, variableName, 0, true);
											end = start + variableName.Length;
											return;
										}
									}
								}
							}
						}
						else if (LineText.MatchesBefore(callee, callee.Length - 1, "std::count_if", false, true) || LineText.MatchesBefore(callee, callee.Length - 1, "count_if", false, true))
						{
							if (LineText.MatchesAt(line, closeParen + 1, "==", true, true))
							{
								int afterOperator = TextEdit.IndexOfText(line, "==", closeParen + 1) + "==".Length;
								if (LineText.MatchesAt(line, afterOperator, variableName + ".size()", true, true))
								{
									string argumentText = Brackets.Inner(line, openParen, closeParen);
									if (argumentText.Length > 0)
									{
										System.Collections.Generic.List<string> arguments = LineText.SplitOutsideBrackets(argumentText, ',', false);
										if (arguments.Count == 3 && arguments[1].Trim() == variableName + ".end()")
										{
											string predicate = arguments[2].Trim();
											int callIndex = TextEdit.LastIndexOfWord(line, "std::count_if", openParen);
											if (callIndex == -1)
											{
												callIndex = TextEdit.LastIndexOfWord(line, "count_if", openParen);
											}
											if (callIndex == -1)
											{
												return;
											}
											int afterSize = TextEdit.IndexOfText(line, ".size()", afterOperator) + ".size()".Length;
											line = TextEdit.ReplaceRange(line, callIndex, afterSize - callIndex, variableName + ".TrueForAll(" + predicate + ")");
											start = LineText.IndexOfWord(line, variableName, 0, true);
											end = start + variableName.Length;
											return;
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Converts array members and returns true when the member was handled: size() to Length,
	/// empty() to Length == 0, front() and back() to indexers, and at(i) to [i]. Otherwise it runs
	/// the iterator converters, and a begin() that is the first argument of a whole-statement sort
	/// or reverse becomes System.Array.Sort or System.Array.Reverse. start and end are passed by
	/// value, so index changes made here do not reach the caller.
	/// </summary>
	public static bool ConvertArrayMember(ref string line, string variableName, int start, int end)
	{
		if (end < line.Length && LineText.MatchesAt(line, end, ".size()", false, true))
		{
			line = TextEdit.ReplaceRange(line, end, ".size()".Length, ".Length");
			return true;
		}
		if (end < line.Length && LineText.MatchesAt(line, end, ".empty()", false, true))
		{
			line = TextEdit.ReplaceRange(line, end, ".empty()".Length, ".Length == 0");
			Negation.AdjustEmptyCheck(ref line, ref start, ref end);
			return true;
		}
		if (end < line.Length && LineText.MatchesAt(line, end, ".front()", false, true))
		{
			line = TextEdit.ReplaceRange(line, end, ".front()".Length, "[0]");
			return true;
		}
		if (end < line.Length && LineText.MatchesAt(line, end, ".back()", false, true))
		{
			line = TextEdit.ReplaceRange(line, end, ".back()".Length, "[" + variableName + ".Length - 1]");
			return true;
		}
		if (end < line.Length && LineText.MatchesAt(line, end, ".at(", false, true))
		{
			int openParen = line.IndexOf('(', end);
			int closeParen = Brackets.FindClosing(line, openParen);
			if (closeParen > -1)
			{
				line = TextEdit.ReplaceCharAt(line, closeParen, ']');
				line = TextEdit.ReplaceRange(line, end, ".at(".Length, "[");
			}
			return true;
		}
		CRuntimeConversion.ConvertEndIterator(ref line, variableName, start, end);
		CRuntimeConversion.ConvertIteratorMembers(ref line, variableName, ref start, ref end);
		if (end < line.Length)
		{
			if (LineText.MatchesAt(line, end, ".begin()", false, true) || LineText.MatchesAt(line, end, ".cbegin()", false, true))
			{
				if (start - 1 > 0 && LineText.PreviousNonSpaceChar(line, start - 1) == '(')
				{
					int openParen = line.LastIndexOf('(', start);
					int closeParen = Brackets.FindClosing(line, openParen);
					if (closeParen > -1)
					{
						int afterBegin;
						if (LineText.MatchesAt(line, end, ".begin()", false, true))
						{
							afterBegin = end + ".begin()".Length;
						}
						else
						{
							afterBegin = end + ".cbegin()".Length;
						}
						if (LineText.NextNonSpaceChar(line, afterBegin) == ',')
						{
							int commaIndex = line.IndexOf(',', afterBegin);
							string callee = line.Substring(0, openParen).Trim();
							bool isSort = (callee == "std::sort" || callee == "sort") && (LineText.MatchesAt(line, 0, "std::sort", true, true) || LineText.MatchesAt(line, 0, "sort", true, true));
							bool isReverse = (callee == "std::reverse" || callee == "reverse") && (LineText.MatchesAt(line, 0, "std::reverse", true, true) || LineText.MatchesAt(line, 0, "reverse", true, true));
							if ((isSort | isReverse) && closeParen == line.TrimEnd(new char[] { ';', ' ' }).Length - 1)
							{
								string rest = line.Substring(commaIndex + 1, closeParen - commaIndex - 1).Trim();
								if (isSort)
								{
									rest = LineText.ReplaceWord(rest, "std::less", "less", false, true);
									rest = LineText.ReplaceWord(rest, "std::greater", "greater", false, true);
									if (rest == variableName + ".end()" || TextEdit.StartsWithCode(rest, variableName + ".end(), less") || rest == variableName + ".cend()" || TextEdit.StartsWithCode(rest, variableName + ".cend(), less"))
									{
										line = LineText.Indentation(line) + "System.Array.Sort(" + variableName + ");";
										start = LineText.IndexOfWord(line, variableName, 0, true);
										end = start + variableName.Length;
										return true;
									}
									if (TextEdit.StartsWithCode(rest, variableName + ".end(), greater"))
									{
										line = LineText.Indentation(line) + "System.Array.Sort(" + variableName + ", (a, b) => -1 * a.CompareTo(b));";
										start = LineText.IndexOfWord(line, variableName, 0, true);
										end = start + variableName.Length;
										return true;
									}
									System.Collections.Generic.List<string> restArguments = LineText.SplitOutsideBrackets(rest, ',', false);
									if (restArguments.Count == 2)
									{
										ConversionNotes.Add(ConversionNote.NoEquivalentToCompareParameterOfStandardSort);
										string comparer = restArguments[1].Trim();
										line = LineText.Indentation(line) + "System.Array.Sort(" + variableName + ", " + comparer + ");";
										start = LineText.IndexOfWord(line, variableName, 0, true);
										end = start + variableName.Length;
										return true;
									}
								}
								else if (isReverse && rest == variableName + ".end()")
								{
									line = LineText.Indentation(line) + "System.Array.Reverse(" + variableName + ");";
									start = LineText.IndexOfWord(line, variableName, 0, true);
									end = start + variableName.Length;
									return true;
								}
							}
						}
					}
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Converts one use of an iterator variable into enumerator form. "*it" becomes "it.Current"
	/// when convertible; otherwise the star is still removed and a note is added. .first and
	/// .second on a pair iterator only add a note. A while or for condition comparing "it !=
	/// ...end()" becomes "it.MoveNext()", and a for loop with an empty initializer whose last part
	/// is the increment turns into a while loop.
	/// </summary>
	public static void ConvertIteratorUsage(ref string line, string variableName, bool convertible, bool isPairIterator, ref int start, ref int end)
	{
		string compact;
		if (start > 0 && LineText.PreviousNonSpaceChar(line, start - 1) == '*')
		{
			int starIndex = line.LastIndexOf('*', start - 1);
			line = line.Remove(starIndex, 1);
			start = start - 1;
			end = end - 1;
			if (convertible)
			{
				line = line.Insert(end, ".Current");
			}
			else
			{
				ConversionNotes.Add(ConversionNote.IteratorContext);
			}
		}
		if (isPairIterator && end < line.Length && LineText.NextNonSpaceChar(line, end) == '.')
		{
			string memberName = Identifiers.WordAt(line, end + 1);
			if (memberName == "first")
			{
				ConversionNotes.Add(ConversionNote.IteratorContext);
				return;
			}
			if (memberName == "second")
			{
				ConversionNotes.Add(ConversionNote.IteratorContext);
				return;
			}
		}
		compact = TextEdit.RemoveWhitespace(line);
		// compact is computed once, before the later edits, so the for-loop increment checks below
		// look at the original text. The recognised increments are it++;, ++it;, it+=1; and
		// it=it+1;. When convertible, such a statement is replaced by the single word ignore.
		if (compact == variableName + "++;" || compact == "++" + variableName + ";" || compact == variableName + "+=1;" || compact == variableName + "=" + variableName + "+1;")
		{
			if (convertible)
			{
				line = "ignore";
				return;
			}
			ConversionNotes.Add(ConversionNote.IteratorContext);
			return;
		}
		if (end < line.Length && LineText.MatchesAt(line, end, "!=", true, true))
		{
			int operatorIndex = TextEdit.IndexOfText(line, "!=", end);
			string comparand = Expressions.ExpressionAfter(line, operatorIndex + 1, ExpressionOptions.None);
			if (TextEdit.EndsWithCode(comparand, ".end()"))
			{
				if (convertible)
				{
					bool isWhile = LineText.MatchesAt(line, 0, CSharpKeywords.While, true, true);
					bool isFor = !isWhile && LineText.MatchesAt(line, 0, CSharpKeywords.For, true, true);
					if (isWhile | isFor)
					{
						int afterComparand = TextEdit.IndexOfText(line, comparand, operatorIndex + 1) + comparand.Length;
						line = TextEdit.ReplaceRange(line, end, afterComparand - end, ".MoveNext()");
						// Worked example: "for (; it != v.end(); it++)" first becomes "for (;
						// it.MoveNext(); it++)". Cutting at the last ';' gives "for (;
						// it.MoveNext();)", whose parts are empty, " it.MoveNext()" and empty, so
						// the line becomes a while loop on it.MoveNext(). A for loop with an
						// initializer keeps the for form, minus its increment.
						if (isFor && (TextEdit.EndsWithCode(compact, ";" + TextEdit.RemoveWhitespace(variableName) + "++)") || TextEdit.EndsWithCode(compact, ";" + TextEdit.RemoveWhitespace(variableName) + "+=1)") || TextEdit.EndsWithCode(compact, ";++" + TextEdit.RemoveWhitespace(variableName) + ")")))
						{
							int lastSemicolon = line.LastIndexOf(';');
							line = line.Substring(0, lastSemicolon) + ";)";
							int openParen = line.IndexOf('(');
							System.Collections.Generic.List<string> parts = LineText.SplitOutsideBrackets(Brackets.Inner(line, openParen), ';', false);
							if (string.IsNullOrWhiteSpace(parts[0]) && parts[2].Length == 0)
							{
								line = LineText.Indentation(line) + CSharpKeywords.While + " (" + parts[1].Trim() + ")";
								return;
							}
						}
					}
				}
				else
				{
					ConversionNotes.Add(ConversionNote.IteratorContext);
				}
			}
		}
	}
	/// <summary>
	/// Lets ValueQualifier rewrite the argument of the call found after position to suit the
	/// element type extracted from elementType. The argument text is replaced only when
	/// QualifyValue returns true, and an empty elementType skips the step.
	/// </summary>
	private static void ConvertAddedElement(ref string line, int position, string elementType)
	{
		if (elementType.Length > 0)
		{
			int openParen = line.IndexOf('(', position);
			if (openParen > -1)
			{
				int closeParen = Brackets.FindClosing(line, openParen);
				if (closeParen > -1)
				{
					string argument = Brackets.InnerRaw(line, openParen, closeParen).Trim();
					CPlusToCSharpLogic.Custom.ValueQualifier converter = new CPlusToCSharpLogic.Custom.ValueQualifier(TypeArguments.ExtractTypeArguments(elementType), "", "", false);
					if (converter.QualifyValue(ref argument, false))
					{
						line = TextEdit.ReplaceRange(line, openParen + 1, closeParen - openParen - 1, argument);
					}
				}
			}
		}
	}
	/// <summary>
	/// Turns a brace list for a vector of vectors into explicit constructions. depth counts how
	/// often the C# vector name occurs in the element type, and the initializer must contain that
	/// many consecutive '{' once whitespace is removed. Each top-level item that starts with '{'
	/// gets Keywords.New and the element type in front, recursing for items whose element type is
	/// itself a vector. Example, writing V for the vector's C# name: with element type
	/// V&lt;int&gt;, "{1, 2}, {3}" becomes "new V&lt;int&gt; {1, 2}, new V&lt;int&gt; {3}".
	/// </summary>
	private static bool ConvertNestedVectorInitializer(string typeArguments, ref string initializer)
	{
		string elementType = TypeArguments.ExtractTypeArguments(typeArguments);
		int depth = LineText.CountWord(elementType, CollectionTypes.CSharpName(StlContainerKind.STLVector));
		if (depth > 0 && TextEdit.RemoveWhitespace(initializer).Contains(LineText.Repeat(depth, "{")))
		{
			string converted = "";
			System.Collections.Generic.List<string> items = LineText.SplitOutsideBrackets(initializer, ',', false);
			for (int index = 0; index < items.Count; index++)
			{
				if (index > 0)
				{
					converted += ", ";
				}
				string item = items[index].Trim();
				if (item.StartsWith('{'))
				{
					int openAngle = elementType.IndexOf('<');
					if (openAngle > -1)
					{
						string innerType = Brackets.Inner(elementType, openAngle);
						if (TextEdit.StartsWithCode(innerType, CollectionTypes.CSharpName(StlContainerKind.STLVector)))
						{
							if (AppCore.CancelRequested)
							{
								return false;
							}
							string innerItems = Brackets.Inner(item, 0);
							// The recursive call's result is not needed: when the inner items need
							// no change it returns false and leaves innerItems as they were.
							ConvertNestedVectorInitializer("<" + innerType + ">", ref innerItems);
							item = "{" + innerItems + "}";
						}
					}
					// An item that begins with '{' becomes a new element list; any other item, such
					// as a named list, is kept as it is.
					converted = converted + Keywords.New + " " + elementType + " " + item;
				}
				else
				{
					converted += item;
				}
			}
			initializer = converted;
			return true;
		}
		return false;
	}
	/// <summary>
	/// Rewrites an initializer for a vector, map or unordered_map variable into a C# object
	/// creation with a collection initializer, and returns true when the initializer has a
	/// recognised form. A brace list becomes "new T&lt;args&gt;() { ... }", or "new
	/// T&lt;args&gt;()" when empty. A constructor call whose argument is a brace list,
	/// "T&lt;args&gt;({ ... })", has the list moved after the parentheses. A vector construction
	/// inside the braces is unwrapped to its own list, and nested vector lists go through
	/// ConvertNestedVectorInitializer.
	/// </summary>
	public static bool ConvertCollectionInitializer(ref string initializer, string typeArguments, string collectionType)
	{
		if (typeArguments.Length == 0)
		{
			return false;
		}
		if (collectionType != CollectionTypes.CSharpName(StlContainerKind.STLVector) && collectionType != CollectionTypes.CSharpName(StlContainerKind.STLMap) && collectionType != CollectionTypes.CSharpName(StlContainerKind.STLUnorderedMap))
		{
			return false;
		}
		if (!CollectionTypes.IsSupported(collectionType))
		{
			return false;
		}
		// An initializer such as "{V<int>(...)}", a single collection expression in one pair of
		// braces ending in ')', loses the outer braces so the expression inside is handled below.
		if (initializer.StartsWith('{') && initializer.EndsWith('}') && Brackets.FindClosing(initializer, 0) == initializer.Length - 1 && LineText.PreviousNonSpaceChar(initializer, initializer.Length - 2) == ')')
		{
			if (LineText.MatchesAt(initializer, 1, collectionType, false, true) || LineText.MatchesAt(initializer, 1, Keywords.New + " " + collectionType, false, true))
			{
				initializer = initializer.Substring(1, initializer.Length - 2).Trim();
			}
		}
		string typeName = collectionType;
		if (initializer.EndsWith('}'))
		{
			if (TextEdit.StartsWithCode(initializer, collectionType) || TextEdit.StartsWithCode(initializer, Keywords.New + " " + collectionType))
			{
				int braceIndex = initializer.IndexOf('{');
				// A leading type name before the brace list is dropped when '>' comes right before
				// the '{', so "V<int>{1, 2}" is reduced to "{1, 2}" and rebuilt from typeName and
				// typeArguments.
				if (typeArguments.Length > 0 && LineText.PreviousNonSpaceChar(initializer, braceIndex - 1) == '>')
				{
					initializer = initializer.Remove(0, braceIndex);
				}
			}
			if (initializer.StartsWith('{'))
			{
				int openBrace = 0;
				int closeBrace = Brackets.FindClosing(initializer, openBrace);
				string contents, vectorName;
				if (typeName == "System.Collections.Generic.List")
				{
					string elementType = TypeArguments.ExtractTypeArguments(typeArguments);
					ArrayInitializerConverter.Convert(ref initializer, elementType, InitializerKind.ListType, -1, false, openBrace, ref closeBrace);
				}
				contents = Brackets.Inner(initializer, openBrace, closeBrace);
				vectorName = CollectionTypes.CSharpName(StlContainerKind.STLVector);
				if (TextEdit.StartsWithCode(contents, Keywords.New + " " + vectorName) || TextEdit.StartsWithCode(contents, vectorName))
				{
					int afterName = TextEdit.IndexOfText(contents, vectorName) + CollectionTypes.CSharpName(StlContainerKind.STLVector).Length;
					if (afterName < contents.Length && LineText.NextNonSpaceChar(contents, afterName) == '<')
					{
						int openAngle = contents.IndexOf('<', afterName);
						int closeAngle = Brackets.FindClosingAngle(contents, openAngle);
						if (closeAngle > -1 && closeAngle + 1 < contents.Length && LineText.NextNonSpaceChar(contents, closeAngle + 1) == '(')
						{
							int openParen = contents.IndexOf('(', closeAngle + 1);
							int closeParen = Brackets.FindClosing(contents, openParen);
							if (closeParen > -1)
							{
								string argument = Brackets.Inner(contents, openParen, closeParen);
								if (argument.Length > 0 && argument.StartsWith('{') && argument.EndsWith('}') && Brackets.FindClosing(argument, 0) == argument.Length - 1)
								{
									string innerList = Brackets.InnerRaw(argument, 0, argument.Length - 1);
									initializer = LineText.ReplaceText(initializer, contents, innerList, false, true);
									contents = innerList;
									closeBrace = Brackets.FindClosing(initializer, openBrace);
								}
							}
						}
					}
				}
				if (contents.Length > 0 && collectionType == vectorName && ConvertNestedVectorInitializer(typeArguments, ref contents))
				{
					initializer = TextEdit.ReplaceRange(initializer, openBrace + 1, closeBrace - openBrace - 1, contents);
					closeBrace = Brackets.FindClosing(initializer, openBrace);
				}
				// typeArguments is joined to typeName with nothing between, so "<int>" yields "new
				// V<int>()".
				if (contents.Length == 0)
				{
					initializer = "new " + typeName + typeArguments + "()";
				}
				else
				{
					initializer = "new " + typeName + typeArguments + "() " + initializer;
				}
			}
			return true;
		}
		if (TextEdit.StartsWithCode(initializer, Keywords.New + " " + collectionType + "<") || TextEdit.StartsWithCode(initializer, collectionType + "<"))
		{
			int openAngle = initializer.IndexOf('<');
			int closeAngle = Brackets.FindClosingAngle(initializer, openAngle);
			if (closeAngle > -1 && closeAngle < initializer.Length - 1 && LineText.NextNonSpaceChar(initializer, closeAngle + 1) == '(')
			{
				int openParen = initializer.IndexOf('(', closeAngle + 1);
				string argument = Brackets.Inner(initializer, openParen);
				if (argument.StartsWith('{'))
				{
					int openBrace = initializer.IndexOf('{', openParen);
					int closeBrace = Brackets.FindClosing(initializer, openBrace);
					string contents = Brackets.Inner(initializer, openBrace, closeBrace);
					string vectorName = CollectionTypes.CSharpName(StlContainerKind.STLVector);
					if (TextEdit.StartsWithCode(contents, Keywords.New + " " + vectorName) || TextEdit.StartsWithCode(contents, vectorName))
					{
						int afterName = TextEdit.IndexOfText(contents, vectorName) + vectorName.Length;
						if (afterName < contents.Length && LineText.NextNonSpaceChar(contents, afterName) == '<')
						{
							int innerOpenAngle = contents.IndexOf('<', afterName);
							int innerCloseAngle = Brackets.FindClosingAngle(contents, innerOpenAngle);
							if (innerCloseAngle > -1 && innerCloseAngle + 1 < contents.Length && LineText.NextNonSpaceChar(contents, innerCloseAngle + 1) == '(')
							{
								int innerOpenParen = contents.IndexOf('(', innerCloseAngle + 1);
								int innerCloseParen = Brackets.FindClosing(contents, innerOpenParen);
								if (innerCloseParen > -1)
								{
									string innerArgument = Brackets.Inner(contents, innerOpenParen, innerCloseParen);
									if (innerArgument.Length > 0 && innerArgument.StartsWith('{') && innerArgument.EndsWith('}') && Brackets.FindClosing(innerArgument, 0) == innerArgument.Length - 1)
									{
										string innerList = Brackets.InnerRaw(innerArgument, 0, innerArgument.Length - 1);
										initializer = LineText.ReplaceText(initializer, contents, innerList, false, true);
										contents = innerList;
										argument = "{" + contents + "}";
										closeBrace = Brackets.FindClosing(initializer, openBrace);
									}
								}
							}
						}
					}
					if (contents.Length > 0 && collectionType == vectorName && ConvertNestedVectorInitializer(typeArguments, ref contents))
					{
						argument = "{" + contents + "}";
					}
					// Example: "new V<int>({1, 2})" loses the brace block from inside the
					// parentheses and gains it after them, giving "new V<int>() {1, 2}"; an empty
					// list leaves "new V<int>()".
					initializer = initializer.Remove(openBrace, 1 + closeBrace - openBrace);
					if (contents.Length != 0)
					{
						initializer = initializer + " " + argument;
					}
				}
			}
			return true;
		}
		return false;
	}
	/// <summary>
	/// Maps &lt;cctype&gt; and C string functions. The CharacterFunctions entries become methods of
	/// the C# char type. The chr, rchr, str, tok and xdigit functions go to the string helper
	/// class, which is required once, at the end, if any was replaced. strcmp becomes
	/// string.Compare, and stricmp and strncmp go to their converters. strlen, strlwr and strupr
	/// become Length, ToLower and ToUpper on the argument. Unlike most converters here, usingStd is
	/// supplied by the caller.
	/// </summary>
	public static void ConvertCharacterAndStringFunctions(ref string line, bool usingStd)
	{
		bool usesHelper = false;
		string helperClass, compareMethod;
		foreach (string functionName in CharacterFunctions.Keys)
		{
			if (!UserDefinitions.IsFunctionDefined(functionName, "std", 1))
			{
				if (usingStd)
				{
					MethodReplacement.ReplaceFunction(ref line, functionName, CharacterFunctions[functionName], 1);
				}
				MethodReplacement.ReplaceFunction(ref line, "std::" + functionName, CharacterFunctions[functionName], 1);
			}
		}
		helperClass = HelperClasses.StringFunctionsClassName;
		if (!UserDefinitions.IsFunctionDefined("isxdigit", "std", 1))
		{
			if (usingStd && MethodReplacement.ReplaceFunction(ref line, "isxdigit", helperClass + ".IsXDigit", 1))
			{
				usesHelper = true;
			}
			if (MethodReplacement.ReplaceFunction(ref line, "std::isxdigit", helperClass + ".IsXDigit", 1))
			{
				usesHelper = true;
			}
		}
		if (!UserDefinitions.IsFunctionDefined("iswxdigit", "std", 1))
		{
			if (usingStd && MethodReplacement.ReplaceFunction(ref line, "iswxdigit", helperClass + ".IsXDigit", 1))
			{
				usesHelper = true;
			}
			if (MethodReplacement.ReplaceFunction(ref line, "std::iswxdigit", helperClass + ".IsXDigit", 1))
			{
				usesHelper = true;
			}
		}
		if (!UserDefinitions.IsFunctionDefined("strchr", "std", 2))
		{
			if (usingStd && MethodReplacement.ReplaceFunction(ref line, "strchr", helperClass + ".StrChr", 2))
			{
				usesHelper = true;
			}
			if (MethodReplacement.ReplaceFunction(ref line, "std::strchr", helperClass + ".StrChr", 2))
			{
				usesHelper = true;
			}
		}
		if (!UserDefinitions.IsFunctionDefined("wcschr", "std", 2))
		{
			if (usingStd && MethodReplacement.ReplaceFunction(ref line, "wcschr", helperClass + ".StrChr", 2))
			{
				usesHelper = true;
			}
			if (MethodReplacement.ReplaceFunction(ref line, "std::wcschr", helperClass + ".StrChr", 2))
			{
				usesHelper = true;
			}
		}
		compareMethod = "string.Compare";
		if (!UserDefinitions.IsFunctionDefined("strcmp", "std", 2))
		{
			if (usingStd)
			{
				MethodReplacement.ReplaceFunction(ref line, "strcmp", compareMethod, 2);
			}
			MethodReplacement.ReplaceFunction(ref line, "std::strcmp", compareMethod, 2);
		}
		if (!UserDefinitions.IsFunctionDefined("wcscmp", "std", 2))
		{
			if (usingStd)
			{
				MethodReplacement.ReplaceFunction(ref line, "wcscmp", compareMethod, 2);
			}
			MethodReplacement.ReplaceFunction(ref line, "std::wcscmp", compareMethod, 2);
		}
		if (!UserDefinitions.IsFunctionDefined("stricmp", "std", 2))
		{
			if (usingStd)
			{
				ConvertCaseInsensitiveCompare(ref line, "stricmp");
			}
			ConvertCaseInsensitiveCompare(ref line, "std::stricmp");
		}
		if (!UserDefinitions.IsFunctionDefined("strncmp", "std", 3))
		{
			if (usingStd)
			{
				ConvertCompareWithLength(ref line, "strncmp");
			}
			ConvertCompareWithLength(ref line, "std::strncmp");
		}
		if (!UserDefinitions.IsFunctionDefined("strlen", "std", 1))
		{
			if (usingStd)
			{
				MethodReplacement.ReplaceFunctionWithArgumentProperty(ref line, "strlen", "Length", BasicType.String, "System.Convert.ToString");
			}
			MethodReplacement.ReplaceFunctionWithArgumentProperty(ref line, "std::strlen", "Length", BasicType.String, "System.Convert.ToString");
		}
		if (!UserDefinitions.IsFunctionDefined("wcslen", "std", 1))
		{
			if (usingStd)
			{
				MethodReplacement.ReplaceFunctionWithArgumentProperty(ref line, "wcslen", "Length", BasicType.String, "System.Convert.ToString");
			}
			MethodReplacement.ReplaceFunctionWithArgumentProperty(ref line, "std::wcslen", "Length", BasicType.String, "System.Convert.ToString");
		}
		if (!UserDefinitions.IsFunctionDefined("lstrlen", "std", 1))
		{
			if (usingStd)
			{
				MethodReplacement.ReplaceFunctionWithArgumentProperty(ref line, "lstrlen", "Length", BasicType.String, "System.Convert.ToString");
			}
			MethodReplacement.ReplaceFunctionWithArgumentProperty(ref line, "std::lstrlen", "Length", BasicType.String, "System.Convert.ToString");
		}
		if (!UserDefinitions.IsFunctionDefined("strlwr", "std", 1))
		{
			if (usingStd)
			{
				MethodReplacement.ReplaceFunctionWithArgumentMethod(ref line, "strlwr", "ToLower", BasicType.String, "System.Convert.ToString");
			}
			MethodReplacement.ReplaceFunctionWithArgumentMethod(ref line, "std::strlwr", "ToLower", BasicType.String, "System.Convert.ToString");
		}
		if (!UserDefinitions.IsFunctionDefined("strrchr", "std", 2))
		{
			if (usingStd && MethodReplacement.ReplaceFunction(ref line, "strrchr", helperClass + ".StrRChr", 2))
			{
				usesHelper = true;
			}
			if (MethodReplacement.ReplaceFunction(ref line, "std::strrchr", helperClass + ".StrRChr", 2))
			{
				usesHelper = true;
			}
		}
		if (!UserDefinitions.IsFunctionDefined("wcsrchr", "std", 2))
		{
			if (usingStd && MethodReplacement.ReplaceFunction(ref line, "wcsrchr", helperClass + ".StrRChr", 2))
			{
				usesHelper = true;
			}
			if (MethodReplacement.ReplaceFunction(ref line, "std::wcsrchr", helperClass + ".StrRChr", 2))
			{
				usesHelper = true;
			}
		}
		if (!UserDefinitions.IsFunctionDefined("strstr", "std", 2))
		{
			if (usingStd && MethodReplacement.ReplaceFunction(ref line, "strstr", helperClass + ".StrStr", 2))
			{
				usesHelper = true;
			}
			if (MethodReplacement.ReplaceFunction(ref line, "std::strstr", helperClass + ".StrStr", 2))
			{
				usesHelper = true;
			}
		}
		if (!UserDefinitions.IsFunctionDefined("wcsstr", "std", 2))
		{
			if (usingStd && MethodReplacement.ReplaceFunction(ref line, "wcsstr", helperClass + ".StrStr", 2))
			{
				usesHelper = true;
			}
			if (MethodReplacement.ReplaceFunction(ref line, "std::wcsstr", helperClass + ".StrStr", 2))
			{
				usesHelper = true;
			}
		}
		if (!UserDefinitions.IsFunctionDefined("strtok", "std", 2))
		{
			if (usingStd && MethodReplacement.ReplaceFunction(ref line, "strtok", helperClass + ".StrTok", 2))
			{
				usesHelper = true;
			}
			if (MethodReplacement.ReplaceFunction(ref line, "std::strtok", helperClass + ".StrTok", 2))
			{
				usesHelper = true;
			}
		}
		if (!UserDefinitions.IsFunctionDefined("wcstok", "std", 2))
		{
			if (usingStd && MethodReplacement.ReplaceFunction(ref line, "wcstok", helperClass + ".StrTok", 2))
			{
				usesHelper = true;
			}
			if (MethodReplacement.ReplaceFunction(ref line, "std::wcstok", helperClass + ".StrTok", 2))
			{
				usesHelper = true;
			}
		}
		if (!UserDefinitions.IsFunctionDefined("strtok_s", "std", 2))
		{
			if (usingStd)
			{
				// The _s tokenizers pass through CRuntimeConversion.RemoveContextArgument before
				// the replacement, which is asked for exactly two arguments, so the removal must
				// come first.
				CRuntimeConversion.RemoveContextArgument(ref line, "strtok_s");
				if (MethodReplacement.ReplaceFunction(ref line, "strtok_s", helperClass + ".StrTok", 2))
				{
					usesHelper = true;
				}
			}
			CRuntimeConversion.RemoveContextArgument(ref line, "std::strtok_s");
			if (MethodReplacement.ReplaceFunction(ref line, "std::strtok_s", helperClass + ".StrTok", 2))
			{
				usesHelper = true;
			}
		}
		if (!UserDefinitions.IsFunctionDefined("wcstok_s", "std", 2))
		{
			if (usingStd)
			{
				CRuntimeConversion.RemoveContextArgument(ref line, "wcstok_s");
				if (MethodReplacement.ReplaceFunction(ref line, "wcstok_s", helperClass + ".StrTok", 2))
				{
					usesHelper = true;
				}
			}
			CRuntimeConversion.RemoveContextArgument(ref line, "std::wcstok_s");
			if (MethodReplacement.ReplaceFunction(ref line, "std::wcstok_s", helperClass + ".StrTok", 2))
			{
				usesHelper = true;
			}
		}
		if (!UserDefinitions.IsFunctionDefined("strupr", "std", 1))
		{
			if (usingStd)
			{
				MethodReplacement.ReplaceFunctionWithArgumentMethod(ref line, "strupr", "ToUpper", BasicType.String, "System.Convert.ToString");
			}
			MethodReplacement.ReplaceFunctionWithArgumentMethod(ref line, "std::strupr", "ToUpper", BasicType.String, "System.Convert.ToString");
		}
		if (usesHelper)
		{
			HelperClassUsage.Require(HelperClassKind.StringFunctionsHelper);
		}
	}
	/// <summary>
	/// Static field initializers run in textual order, so CharTypeName must stay above
	/// CharacterFunctions. Declared below it, CharTypeName would still be null when the dictionary
	/// is built, and each entry would hold only ".IsLetter" and the like.
	/// </summary>
	private static readonly string CharTypeName = TypeInference.ToCSharpName(BasicType.Char);
	/// <summary>
	/// Each narrow function name and its w-prefixed wide form map to the same char method.
	/// </summary>
	private static readonly System.Collections.Generic.Dictionary<string, string> CharacterFunctions = new System.Collections.Generic.Dictionary<string, string>
	{
		{ "isalnum", CharTypeName + ".IsLetterOrDigit" },
		{ "iswalnum", CharTypeName + ".IsLetterOrDigit" },
		{ "isalpha", CharTypeName + ".IsLetter" },
		{ "iswalpha", CharTypeName + ".IsLetter" },
		{ "iscntrl", CharTypeName + ".IsControl" },
		{ "iswcntrl", CharTypeName + ".IsControl" },
		{ "isdigit", CharTypeName + ".IsDigit" },
		{ "iswdigit", CharTypeName + ".IsDigit" },
		{ "islower", CharTypeName + ".IsLower" },
		{ "iswlower", CharTypeName + ".IsLower" },
		{ "ispunct", CharTypeName + ".IsPunctuation" },
		{ "iswpunct", CharTypeName + ".IsPunctuation" },
		{ "isspace", CharTypeName + ".IsWhiteSpace" },
		{ "iswspace", CharTypeName + ".IsWhiteSpace" },
		{ "isupper", CharTypeName + ".IsUpper" },
		{ "iswupper", CharTypeName + ".IsUpper" },
		{ "tolower", CharTypeName + ".ToLower" },
		{ "towlower", CharTypeName + ".ToLower" },
		{ "toupper", CharTypeName + ".ToUpper" },
		{ "towupper", CharTypeName + ".ToUpper" }
	};
	/// <summary>
	/// These load functions are recognised on the right side of an assignment and as
	/// GetProcAddress's first argument; GetLibraryArgument accepts three arguments only for
	/// LoadLibraryEx.
	/// </summary>
	private static readonly System.Collections.Generic.IReadOnlyList<string> LibraryLoadFunctions = new System.Collections.Generic.List<string> { "LoadLibrary", "LoadLibraryEx", "AfxLoadLibrary", "GetModuleHandle" };
}
