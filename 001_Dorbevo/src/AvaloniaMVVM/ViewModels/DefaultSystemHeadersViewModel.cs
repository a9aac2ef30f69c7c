/*
 * Builds the grid's list of built-in system headers once, at construction, in their list order,
 * each ticked unless the saved exclusions name it.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace AvaloniaMVVM.ViewModels
{
    /// <summary>
    /// The built-in system headers in their list order, each ticked unless the user excluded it.
    /// </summary>
    public class DefaultSystemHeadersViewModel
    {
        public ObservableCollection<SystemHeader> _systemHeaders { get; }

        /// <summary>
        /// Keeps every member of SystemHeader from being trimmed away.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.All, typeof(SystemHeader))]
        public DefaultSystemHeadersViewModel()
        {
            _systemHeaders = new ObservableCollection<SystemHeader>();
            foreach (string header in HeaderFileNames.DefaultSystemHeaders)
            {
                // The match ignores case, so an exclusion saved as "STDIO.H" unticks "stdio.h".
                bool excluded = SystemHeaderSettings.ExcludedDefaultHeaders.Contains(header, StringComparer.OrdinalIgnoreCase);
                _systemHeaders.Add(new SystemHeader(header, !excluded));
            }
        }
    }
}
