using System;
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace Dorbevo
{
    /// <summary>
    /// Asks for the name of a new list item. OK is refused while the name is empty or, unless
    /// duplicates are allowed, already in the list (compared case-insensitively).
    /// </summary>
    internal partial class winItemName : Window, IResultProvider
    {
        private readonly List<string> _existingItems = new List<string>();
        private readonly bool _allowDuplicates;

        /// <summary>
        /// Starts as Cancel, because OK is the enum's default value; only the OK button sets OK.
        /// </summary>
        public DialogResult DialogResult { get; private set; } = DialogResult.Cancel;

        PromptResult IResultProvider.Result => DialogResult;

        /// <summary>
        /// The trimmed name typed; "" until OK is accepted.
        /// </summary>
        public string NewItem { get; private set; } = "";

        public winItemName()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The caller's list is only read, never changed.
        /// </summary>
        public winItemName(string title, string prompt, List<string> existingItems, bool allowDuplicates) : this()
        {
            Title = title;
            lblPrompt.Content = prompt;
            if (existingItems != null)
                _existingItems.AddRange(existingItems);
            _allowDuplicates = allowDuplicates;
            EnableButtons();
        }

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            txtName.Focus();
        }

        private bool IsAcceptable(string name)
        {
            if (name.Length == 0)
                return false;
            if (_allowDuplicates)
                return true;
            foreach (string item in _existingItems)
            {
                if (string.Equals(item, name, StringComparison.OrdinalIgnoreCase))
                    return false;
            }
            return true;
        }

        private void EnableButtons()
        {
            cmdOK.IsEnabled = IsAcceptable((txtName.Text ?? "").Trim());
        }

        public void txtName_TextChanged(object? sender, TextChangedEventArgs e)
        {
            EnableButtons();
        }

        public void cmdOK_Click(object? sender, RoutedEventArgs e)
        {
            string name = (txtName.Text ?? "").Trim();
            if (!IsAcceptable(name))
                return;
            NewItem = name;
            DialogResult = DialogResult.OK;
            Close();
        }

        public void cmdCancel_Click(object? sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
