/*
 * Shows a dialog for how C++ header files are handled and which extra include folders are
 * searched. The constructor loads the current choices from Options.Current and the folder list
 * from IncludeFolderSettings into radio buttons and a list box. Add and Delete change only the
 * list box until OK is pressed. OK writes the radio choices and the listed folders back, then sets
 * DialogResult to OK. Cancel, or closing the window any other way, leaves the settings untouched
 * and the result at Cancel.
 */
#nullable disable

#pragma warning disable AvaloniaGenerator101

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;

namespace Dorbevo {
	partial class winCPlusSourceHeaders : Window, IResultProvider {

		/// <summary>
		/// Starts as Cancel and becomes OK only in cmdOK_Click, so callers can tell whether the
		/// settings were saved.
		/// </summary>
		public PromptResult DialogResult {
			get; private set;
		} = PromptResult.Cancel;

		PromptResult IResultProvider.Result => DialogResult;

		public winCPlusSourceHeaders() {
			InitializeComponent();
			// In the designer the constructor stops here, so no settings are read or applied.
			if (Avalonia.Controls.Design.IsDesignMode) {
				return;
			}
			Title = "Header File Options";

			if (Options.Current.PromptForMissingHeaderFiles) {
				optPromptForLocation.IsChecked = true;
			} else {
				optOmitFromConversion.IsChecked = true;
			}
			// The quotes flag wins: if both flags are true, only the quotes option is checked. If
			// both are false, the same-name option is checked.
			if (Options.Current.IncludeAllNonSystemHeaderFilesInQuotes) {
				optEmbedAllNonSystemHeaderFilesInQuotes.IsChecked = true;
			} else if (Options.Current.IncludeAllNonSystemHeaderFiles) {
				optEmbedAllNonSystemHeaderFiles.IsChecked = true;
			} else {
				optEmbedOnlyHeaderFilesWithSameName.IsChecked = true;
			}

			PopulateFromList(IncludeFolderSettings.Folders.ToList());

			EnableButtons();
		}

		private void PopulateFromList(List<string> folders) {
			lsbFolders.Items.Clear();
			// Sorts the given list itself, so the list box always shows folders in sorted order.
			folders.Sort();
			foreach (string f in folders) {
				// convert each string back into a list box item
				lsbFolders.Items.Add(new ListBoxItem() { Content = f });
			}
		}

		private void EnableButtons() {
			// Delete is enabled only when exactly one folder is selected. With zero or two
			// selected, it is disabled.
			cmdDelete.IsEnabled = lsbFolders.SelectedItems.Count == 1;
		}

		private void cmdCancel_Click(object sender, RoutedEventArgs e) {
			Close();
		}

		private void cmdOK_Click(object sender, RoutedEventArgs e) {
			// Omit-from-conversion and same-name-only have no flags of their own. They are saved
			// as the matching flags being false.
			Options.Current.PromptForMissingHeaderFiles = optPromptForLocation.IsChecked.Value;
			Options.Current.IncludeAllNonSystemHeaderFilesInQuotes = optEmbedAllNonSystemHeaderFilesInQuotes.IsChecked.Value;
			Options.Current.IncludeAllNonSystemHeaderFiles = optEmbedAllNonSystemHeaderFiles.IsChecked.Value;

			List<string> folders = new List<string>(); // convert into a more bindable object

			// The folders are saved in list box order, which is sorted from the last refresh, with
			// any deletions removed.
			for (int x = 0; x < lsbFolders.Items.Count; x++) {
				folders.Add(((ListBoxItem)lsbFolders.Items[x]).Content.ToString());
			}

			IncludeFolderSettings.SetFolders(folders);
			DialogResult = PromptResult.OK;

			Close();
		}

		private async void cmdAdd_Click(object sender, RoutedEventArgs e) {
			List<string> folders = new List<string>();
			// The list is rebuilt from the list box, not from saved settings, so unsaved deletions
			// are kept when a folder is added.
			foreach (ListBoxItem lbi in lsbFolders.Items) {
				folders.Add(lbi.Content.ToString());
			}

			string folderName = await FolderDialogs.SelectFolderAsync("Select the Include Folder", RecentPaths.LastIncludeFolder, this);
			// An empty name means no folder was chosen, and the list is left as it was.
			if (folderName.Length > 0) {
				RecentPaths.LastIncludeFolder = folderName;
				folders.Add(folderName);
				PopulateFromList(folders);
			}

			EnableButtons();
		}

		private void cmdDelete_Click(object sender, RoutedEventArgs e) {
			if (lsbFolders.SelectedItems.Count == 1) {
				// With a single selection, SelectedIndex is the position of that item.
				lsbFolders.Items.RemoveAt(lsbFolders.SelectedIndex);
				EnableButtons();
			}
		}

		public async void cmdHelp_Click(object sender, RoutedEventArgs e) {
			// The help window is modal and owned by this dialog, and it uses the same title.
			await new winHelp(Title, "• Missing header files: By default, " + AppCore.CurrentProductName + " will prompt for the location of header files referenced in #include statements. If you would prefer to have the converter ignore references to header files not found in the current source code folder or in the 'Additional C++ include folders', you can check the 'Omit from conversion' option.\n\n• Embedding of header files: By default, " + AppCore.CurrentProductName + " will embed header file code for header files with the same name as the .c or .cpp file being converted. You can choose to embed all non-system header files if you prefer or just all non-system header files specified with quotes. Regardless of which option you select, all non-system header files are parsed for #define macros and typedef's so that the appropriate replacements can be made. Also, for code pasted into the C++ code pane, all non-system header files are embedded.\n\n• Additional C++ #include folders: " + AppCore.CurrentProductName + " will begin searching for #include files in the last selected source code folder, but you can also specify additional include base paths to search.").ShowDialog(this);
		}

		private void lsbFolders_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			EnableButtons();
		}
	}
}
