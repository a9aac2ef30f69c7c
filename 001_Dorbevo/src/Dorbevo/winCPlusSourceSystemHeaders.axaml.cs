/*
 * Edits which header names count as system headers: a grid bound to DefaultSystemHeadersViewModel
 * lets the user unselect default headers, and a list box holds extra headers loaded from
 * SystemHeaderSettings. Add and Delete change only the list box, and nothing is written back until
 * OK. OK saves the unselected defaults as excluded headers and the list box contents as additional
 * headers, then sets DialogResult to OK. Cancel or any other close leaves the settings as they
 * were and reports Cancel through IResultProvider.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using AvaloniaMVVM.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dorbevo
{
    internal partial class winCPlusSourceSystemHeaders : Window, IResultProvider
    {
        private readonly DefaultSystemHeadersViewModel _viewModel;

        /// <summary>
        /// Starts as Cancel so that any close other than through OK reports Cancel to the caller.
        /// </summary>
        public DialogResult DialogResult { get; private set; } = DialogResult.Cancel;

        PromptResult IResultProvider.Result => DialogResult;

        public winCPlusSourceSystemHeaders()
        {
            InitializeComponent();

            // In the designer the constructor returns here, so _viewModel stays unset and neither
            // list is filled.
            if (Avalonia.Controls.Design.IsDesignMode)
                return;

            Title = "System Headers";

            // Populate default list
            _viewModel = new DefaultSystemHeadersViewModel();
            grdDefaultHeaders.DataContext = _viewModel;

            // Populate additional list
            PopulateAdditionalHeadersFromList(SystemHeaderSettings.AdditionalSystemHeaders.ToList());

            // Disable the delete button - only enable it when an item is selected
            cmdDelete.IsEnabled = false;
        }

        /// <summary>
        /// Clears and rebuilds the list box from the given list, sorting that list in place, so the
        /// caller's list is reordered as well.
        /// </summary>
        private void PopulateAdditionalHeadersFromList(List<string> headers)
        {
            lsbAdditionalHeaders.Items.Clear();
            headers.Sort();
            foreach (string _item in headers)
            {
                lsbAdditionalHeaders.Items.Add(new ListBoxItem { Content = _item });
            }
        }

        private async void cmdAdd_Click(object? sender, RoutedEventArgs e)
        {
            // Build the current item list.
            var _currentItems = new List<string>();
            // Snapshots the current entries; the list is handed to winItemName and later reused,
            // with the new entry appended, to rebuild the list box.
            foreach (ListBoxItem _li in lsbAdditionalHeaders.Items)
                _currentItems.Add(_li.Content!.ToString()!);

            var _itemNameForm = new winItemName("Add System Header", "System header", _currentItems, false);
            await _itemNameForm.ShowDialog(this);
            if (_itemNameForm.DialogResult == DialogResult.OK)
            {
                string _newItem = _itemNameForm.NewItem;

                // Already present in the default list.
                if (HeaderFileNames.IsDefaultSystemHeader(_newItem))
                {
                    await MessageBoxes.ShowMessage(this, "The item '" + _newItem + "' is already in the 'Default system headers' list.");
                }
                else if (HeaderNameRules.IsHeaderName(_newItem) || (_newItem.EndsWith('*') && _newItem.Length > 1 && HeaderNameRules.IsHeaderName(_newItem.Substring(0, _newItem.Length - 1))))
                {
                    // Header name, or a header-name stem followed by '*'.
                    string _fileName;
                    // Accepts a header name or a stem followed by '*', for example "foo*" is
                    // checked as "foo", while a lone "*" fails the Length > 1 test. When the text
                    // has a dot, only the file-name part from SplitFileName is stored and the
                    // extension output is discarded.
                    if (_newItem.IndexOf('.') > -1)
                    {
                        string _ext;
                        HeaderFileNames.SplitFileName(_newItem, out _fileName, out _ext);
                    }
                    else
                    {
                        _fileName = _newItem;
                    }

                    // Rebuilding re-sorts the list, so the new entry appears in alphabetical
                    // position rather than at the end.
                    _currentItems.Add(_fileName);
                    PopulateAdditionalHeadersFromList(_currentItems);
                }
                else
                {
                    await MessageBoxes.ShowMessage(this, "The item '" + _newItem + "' does not look like a header name.");
                }
            }
        }

        private void cmdDelete_Click(object? sender, RoutedEventArgs e)
        {
            // Acts only when exactly one item is selected and removes it by SelectedIndex. The
            // button is then disabled until SelectionChanged enables it again.
            if (lsbAdditionalHeaders.SelectedItems.Count == 1)
            {
                lsbAdditionalHeaders.Items.RemoveAt(lsbAdditionalHeaders.SelectedIndex);
                cmdDelete.IsEnabled = false;
            }
        }

        private void lsbAdditionalHeaders_SelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            // Keeps Delete enabled only while a single item is selected.
            cmdDelete.IsEnabled = lsbAdditionalHeaders.SelectedItems.Count == 1;
        }

        /// <summary>
        ///     1) Saves the default system headers that are not selected and
        ///     2) Saves the AdditionalHeaders list
        /// </summary>
        public void cmdOK_Click(object? sender, RoutedEventArgs e)
        {
            // Existing regular items
            List<string> systemHeaders = new List<string>();
            // Defaults whose _selected flag is false are the ones the user unticked, and only
            // these are saved, as the excluded set.
            foreach (var systemHeader in _viewModel._systemHeaders)
            {
                if (systemHeader._selected == false)
                {
                    systemHeaders.Add(systemHeader._text);
                }
            }

            SystemHeaderSettings.SetExcludedDefaultHeaders(systemHeaders);

            // Existing additional items
            List<string> additionalHeaders = new List<string>();
            for (int i = 0; i < lsbAdditionalHeaders.Items.Count; i++)
            {
                // Empty entries are skipped, so they are never stored as additional headers.
                string itemText = ((ListBoxItem)lsbAdditionalHeaders.Items[i]!).Content!.ToString()!;
                if (itemText.Length > 0)
                {
                    additionalHeaders.Add(itemText);
                }
            }

            SystemHeaderSettings.SetAdditionalSystemHeaders(additionalHeaders);

            // Set before Close so that the caller awaiting ShowDialog sees OK.
            DialogResult = DialogResult.OK;
            this.Close();
        }

        public void cmdCancel_Click(object? sender, RoutedEventArgs e)
        {
            // DialogResult keeps its initial Cancel value and nothing is saved.
            Close();
        }

        public async void cmdHelp_Click(object? sender, RoutedEventArgs e)
        {
            // The help window is titled with this window's title and shown modally over this
            // dialog.
            winHelp _help = new winHelp(Title,
            // 0         1         2         3         4         5         6         7         8         9
            // 123456789|123456789|123456789|123456789|123456789|123456789|123456789|123456789|123456789|
            "• Default system headers: These are system headers recognized by the converter. " +
            "System headers are never included in the conversion output. You can unselect them so that they are not treated as system headers " +
            "(useful if you have created header files with the same name and don't want them ignored by the converter). " +
            "An asterisk at the end indicates all file names starting with these characters.\n\n" +
            "• Additional system headers: You can add headers so that they are also recognized by the converter as system headers and" +
            " never included in the conversion output. " +
            "An asterisk at the end indicates all file names starting with these characters.");

            await _help.ShowDialog(this);
        }
    }
}
