using System.Collections.Generic;

/// <summary>
/// Names of the standard library that the converter recognises.
/// </summary>
internal static class StandardLibraryNames
{
	/// <summary>
	/// The standard exception types, written with "::".
	/// </summary>
	public static IReadOnlyList<string> ExceptionTypeNames { get; } = new List<string>
	{
		"std::exception", "std::bad_exception", "std::logic_error", "std::runtime_error", "std::invalid_argument",
		"std::domain_error", "std::length_error", "std::out_of_range", "std::future_error", "std::range_error",
		"std::overflow_error", "std::underflow_error", "std::regex_error", "std::system_error", "std::ios_base::failure",
		"std::filesystem::filesystem_error", "std::bad_alloc", "std::bad_array_new_length", "std::bad_cast", "std::bad_any_cast",
		"std::bad_typeid", "std::bad_function_call", "std::bad_weak_ptr", "std::bad_optional_access", "std::bad_variant_access",
		"std::nonexistent_local_time", "std::ambiguous_local_time", "std::format_error"
	}.AsReadOnly();
}
