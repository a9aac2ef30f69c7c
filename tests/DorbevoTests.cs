/*
 * Drives the converter's Avalonia dialogs without a display and checks the settings they save.
 * DorbevoTestApp starts the App on the headless platform with TestFolderPicker as its storage
 * provider, so a folder-pick button returns whatever folder a test puts in NextFolder. Each test
 * first calls UseTempSettings to get a fresh settings folder under one per-process temp root. It
 * then opens a dialog with Show, changes controls, presses buttons with Click, and reloads with
 * OptionsFile.LoadSettings to see what was written. Show and Click both run the dispatcher's
 * queued jobs, so the UI has handled each step before any assertion. Parallel runs are off because
 * the settings folder variable and the static options are shared by every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Platform;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using Avalonia.VisualTree;
using AvaloniaMVVM.ViewModels;
using CPlusToCSharpLogic;
using Dorbevo;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: AvaloniaTestApplication(typeof(CPlusToCSharp.Tests.DorbevoTestApp))]

namespace CPlusToCSharp.Tests;

/// <summary>
/// The Dorbevo application without a display. The folder picker, which headless Avalonia lacks,
/// hands back whatever folder a test puts in TestFolderPicker.NextFolder.
/// </summary>
public static class DorbevoTestApp
{
	/// <summary>
	/// Runs once to start the app for the whole test run; the settings are pointed at a temp folder
	/// before the App is configured.
	/// </summary>
	public static AppBuilder BuildAvaloniaApp()
	{
		DorbevoTests.UseTempSettings();
		return AppBuilder.Configure<App>()
			.UseHeadless(new AvaloniaHeadlessPlatformOptions())
			.With<IStorageProviderFactory>(new TestFolderPicker());
	}
}

/// <summary>
/// Each test makes its own settings folder and file tree under the shared root, so no test reads
/// what another wrote.
/// </summary>
public class DorbevoTests
{
	// Every folder the tests make lies under this one, which is removed when the run ends.
	private static readonly string _tempRoot = MakeTempRoot();

	/// <summary>
	/// The folder name is not created here; UseTempSettings and TempFolder create subfolders with
	/// Directory.CreateDirectory, which also makes every missing parent.
	/// </summary>
	private static string MakeTempRoot()
	{
		// For process 4242 the root is DorbevoTests.4242 under the temp path, which keeps runs in
		// separate processes apart.
		string root = Path.Combine(Path.GetTempPath(), "DorbevoTests." + Environment.ProcessId);
		AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
		{
			// A missing folder raises DirectoryNotFoundException, an IOException, and a locked
			// file raises IOException or UnauthorizedAccessException; both are swallowed so that
			// clean-up cannot fail the exit.
			try { Directory.Delete(root, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
		};
		return root;
	}

	/// <summary>
	/// Points the settings at a new empty folder and loads the built-in values, as a first start
	/// would.
	/// </summary>
	internal static void UseTempSettings()
	{
		// The N format gives 32 hex digits with no dashes, a unique folder name for each call.
		string folder = Path.Combine(_tempRoot, Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		// Set before LoadSettings so the load uses the new empty folder; this process-wide
		// variable is one reason the tests cannot run in parallel.
		Environment.SetEnvironmentVariable(OptionsFile.SettingsFolderVariable, folder);
		OptionsFile.LoadSettings();
	}

	/// <summary>
	/// Names may contain subfolders: sub/deep/c.h becomes root/sub/deep/c.h, with sub and deep
	/// created first; every file gets the same one-line body.
	/// </summary>
	private static string TempFolder(params string[] files)
	{
		string root = Path.Combine(_tempRoot, Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(root);
		foreach (string file in files)
		{
			string path = Path.Combine(root, file);
			// CreateDirectory makes every missing level, so nested names need no separate folder
			// entries.
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, "int x;\n");
		}
		return root;
	}

	/// <summary>
	/// Raises ClickEvent directly, with no pointer input; RunJobs then runs whatever the handler
	/// queued on the UI thread, such as opening an owned dialog, before the caller looks.
	/// </summary>
	private static void Click(Button button)
	{
		button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		Dispatcher.UIThread.RunJobs();
	}

	/// <summary>
	/// RunJobs after Show runs the queued UI work, so later lookups through the visual tree find
	/// the controls.
	/// </summary>
	private static T Show<T>(T window) where T : Window
	{
		window.Show();
		Dispatcher.UIThread.RunJobs();
		return window;
	}

	/// <summary>
	/// Reads the content text of each ListBoxItem in display order, so an assertion on the result
	/// also checks the sort order.
	/// </summary>
	private static List<string> Items(ListBox listBox) => listBox.Items.Cast<ListBoxItem>().Select(item => item.Content.ToString()).ToList();

	/// <summary>
	/// Single throws unless exactly one window of type T is owned, so an extra dialog, or none,
	/// fails the test here.
	/// </summary>
	private static T OwnedDialog<T>(Window owner) where T : Window => owner.OwnedWindows.OfType<T>().Single();

	// --- winCPlusSourceFileSelection --------------------------------------------------------

	[AvaloniaFact]
	public void FileSelection_UncheckingFolderClearsAndDisablesSubtree_ContinueHandsBackUncheckedPaths()
	{
		UseTempSettings();
		// Tree: a.cpp and notes.txt at the top, sub holding b.cpp and deep/c.h, sub2 holding
		// d.cpp; notes.txt is the file that must not be listed.
		string root = TempFolder("a.cpp", "notes.txt", "sub/b.cpp", "sub/deep/c.h", "sub2/d.cpp");
		// Starts with an entry the dialog must drop: after Continue the list holds only the
		// unchecked paths.
		List<string> itemsToOmit = new List<string> { "stale entry" };
		winCPlusSourceFileSelection dialog = Show(new winCPlusSourceFileSelection(root, itemsToOmit));

		// Folders first, then the C/C++ files; other files are not listed.
		FileAndFolderViewModel files = (FileAndFolderViewModel)dialog.trvFiles.DataContext;
		Assert.Equal(new[] { "sub", "sub2", "a.cpp" }, files._items.Select(node => node._shortName));
		Node sub = files._items[0];

		// The check box is found through its DataContext, so the test changes the control and lets
		// the binding carry the change to the node.
		CheckBox subBox = dialog.GetVisualDescendants().OfType<CheckBox>().Single(box => box.DataContext == sub);
		subBox.IsChecked = false;
		Dispatcher.UIThread.RunJobs();

		Assert.False(sub._selected);
		List<Node> subtree = new List<Node>();
		// Collects every node under sub, that is b.cpp, deep and c.h, which gives the count of 3
		// below.
		void Walk(IEnumerable<Node> nodes)
		{
			foreach (Node node in nodes)
			{
				subtree.Add(node);
				if (node._subfoldersAndFiles != null)
					Walk(node._subfoldersAndFiles);
			}
		}
		Walk(sub._subfoldersAndFiles);
		Assert.Equal(3, subtree.Count);
		// Unchecking a folder both deselects and disables everything beneath it.
		Assert.All(subtree, node => Assert.False(node._selected || node._enabled));
		// Only sub changed; sub2 and a.cpp stay selected and enabled.
		Assert.All(files._items.Skip(1), node => Assert.True(node._selected && node._enabled));


		// A file inside a checked folder is handed back on its own.
		Node d = files._items[1]._subfoldersAndFiles[0];
		// d is sub2's only entry, d.cpp; unchecking it leaves sub2 itself checked.
		dialog.GetVisualDescendants().OfType<CheckBox>().Single(box => box.DataContext == d).IsChecked = false;
		Dispatcher.UIThread.RunJobs();

		Click(dialog.cmdContinue);
		Assert.True(dialog.ContinueConversion);
		// The folder sub comes back as one path instead of its three entries, then d.cpp; stale
		// entry is gone, so the list is rewritten, not appended to.
		Assert.Equal(new[] { Path.Combine(root, "sub"), Path.Combine(root, "sub2", "d.cpp") }, itemsToOmit);

		// The next dialog for the same folder starts with that subtree unchecked and disabled.
		Node reopened = new FileAndFolderViewModel(root, itemsToOmit)._items[0];
		Assert.False(reopened._selected);
		// Every node under the reopened folder is unselected and disabled, as in the dialog before
		// Continue.
		Assert.All(reopened._subfoldersAndFiles, node => Assert.False(node._selected || node._enabled));
	}

	// --- winCPlusSourceSystemHeaders --------------------------------------------------------

	/// <summary>
	/// Clicks Add, types the name into the name dialog and clicks its OK; returns the message box
	/// the name earned, or null.
	/// </summary>
	private static winHelp AddSystemHeader(winCPlusSourceSystemHeaders dialog, string name)
	{
		Click(dialog.cmdAdd);
		winItemName nameDialog = OwnedDialog<winItemName>(dialog);
		nameDialog.txtName.Text = name;
		Click(nameDialog.cmdOK);
		// The name dialog accepts the name; any refusal comes afterwards from the headers dialog
		// as a winHelp message box.
		Assert.Equal(PromptResult.OK, nameDialog.DialogResult);
		// SingleOrDefault gives null when no message box was opened and throws if more than one is
		// owned.
		return dialog.OwnedWindows.OfType<winHelp>().SingleOrDefault();
	}

	[AvaloniaFact]
	public void SystemHeaders_AddRefuseDeleteAndSaveOnOK()
	{
		UseTempSettings();
		winCPlusSourceSystemHeaders dialog = Show(new winCPlusSourceSystemHeaders());
		DefaultSystemHeadersViewModel defaults = (DefaultSystemHeadersViewModel)dialog.grdDefaultHeaders.DataContext;
		// On a first start every default header is shown, in the order of
		// HeaderFileNames.DefaultSystemHeaders, and all are selected.
		Assert.Equal(HeaderFileNames.DefaultSystemHeaders, defaults._systemHeaders.Select(header => header._text));
		Assert.All(defaults._systemHeaders, header => Assert.True(header._selected));
		// Nothing is selected in the additional list yet, so Delete is off.
		Assert.False(dialog.cmdDelete.IsEnabled);

		Assert.Null(AddSystemHeader(dialog, "mylib.h"));
		Assert.Null(AddSystemHeader(dialog, "aaa*"));
		// The list shows mylib, so the .h ending was dropped, and a name with an asterisk is
		// accepted and listed before it.
		Assert.Equal(new[] { "aaa*", "mylib" }, Items(dialog.lsbAdditionalHeaders));

		// The name dialog refuses an empty name and one already listed, whatever its case.
		Click(dialog.cmdAdd);
		winItemName nameDialog = OwnedDialog<winItemName>(dialog);
		// With an empty name OK stays disabled.
		Assert.False(nameDialog.cmdOK.IsEnabled);
		nameDialog.txtName.Text = "MyLib";
		// MyLib differs from mylib only in case and still counts as already listed.
		Assert.False(nameDialog.cmdOK.IsEnabled);
		Click(nameDialog.cmdOK);
		// Clicking the disabled OK leaves the name dialog open.
		Assert.True(nameDialog.IsVisible);
		Click(nameDialog.cmdCancel);
		Assert.Equal(PromptResult.Cancel, nameDialog.DialogResult);

		// The dialog's two refusals: a default header, and a name no header can have.
		winHelp message = AddSystemHeader(dialog, "vector.h");
		// vector.h gets past the name dialog, but the headers dialog refuses it as a default
		// header.
		Assert.Contains("already in the 'Default system headers' list", message.txtHelp.Text);
		Click(message.cmdClose);
		// The space in my lib is what makes the name unacceptable.
		message = AddSystemHeader(dialog, "my lib");
		Assert.Contains("does not look like a header name", message.txtHelp.Text);
		Click(message.cmdClose);
		// Neither refused name was added.
		Assert.Equal(new[] { "aaa*", "mylib" }, Items(dialog.lsbAdditionalHeaders));

		// Selecting aaa* enables Delete; deleting it clears the selection, so Delete turns off
		// again.
		dialog.lsbAdditionalHeaders.SelectedIndex = 0;
		Assert.True(dialog.cmdDelete.IsEnabled);
		Click(dialog.cmdDelete);
		Assert.Equal(new[] { "mylib" }, Items(dialog.lsbAdditionalHeaders));
		Assert.False(dialog.cmdDelete.IsEnabled);

		// The second default is switched off on the view model directly before OK saves.
		defaults._systemHeaders[1]._selected = false;
		Click(dialog.cmdOK);
		Assert.Equal(PromptResult.OK, dialog.DialogResult);

		// Read back from the settings file, a new dialog shows what was saved.
		OptionsFile.LoadSettings();
		// The added header is saved, and the unchecked default is stored by name as an exclusion.
		Assert.Equal(new[] { "mylib" }, SystemHeaderSettings.AdditionalSystemHeaders);
		Assert.Equal(new[] { HeaderFileNames.DefaultSystemHeaders[1] }, SystemHeaderSettings.ExcludedDefaultHeaders);
		winCPlusSourceSystemHeaders reopened = Show(new winCPlusSourceSystemHeaders());
		Assert.Equal(new[] { "mylib" }, Items(reopened.lsbAdditionalHeaders));
		Assert.False(((DefaultSystemHeadersViewModel)reopened.grdDefaultHeaders.DataContext)._systemHeaders[1]._selected);
		Click(reopened.cmdCancel);
	}

	// --- winCPlusSourceHeaders ----------------------------------------------------------------

	[AvaloniaFact]
	public void HeaderOptions_ChoicesAndIncludeFoldersSavedOnOK()
	{
		UseTempSettings();
		// Folders are created as b, a, c; only b and a are set as include folders to begin with.
		string folders = TempFolder("b/x.h", "a/y.h", "c/z.h");
		IncludeFolderSettings.SetFolders(new List<string> { Path.Combine(folders, "b"), Path.Combine(folders, "a") });
		Options.Current.PromptForMissingHeaderFiles = false;
		Options.Current.IncludeAllNonSystemHeaderFiles = true;

		winCPlusSourceHeaders dialog = Show(new winCPlusSourceHeaders());
		// PromptForMissingHeaderFiles false shows as the omit option, and
		// IncludeAllNonSystemHeaderFiles true as embed-all.
		Assert.True(dialog.optOmitFromConversion.IsChecked);
		Assert.True(dialog.optEmbedAllNonSystemHeaderFiles.IsChecked);
		// The list is sorted, a before b, although the folders were set as b then a.
		Assert.Equal(new[] { Path.Combine(folders, "a"), Path.Combine(folders, "b") }, Items(dialog.lsbFolders));

		// A cancelled folder pick adds nothing; a picked folder is added in sorted place.
		TestFolderPicker.NextFolder = null;
		// With NextFolder null the picker returns an empty list, which the dialog treats as a
		// cancelled pick.
		Click(dialog.cmdAdd);
		Assert.Equal(2, dialog.lsbFolders.Items.Count);
		TestFolderPicker.NextFolder = Path.Combine(folders, "c");
		Click(dialog.cmdAdd);
		Assert.Equal(new[] { "a", "b", "c" }, Items(dialog.lsbFolders).Select(Path.GetFileName));
		// The picked folder is also remembered as the last include folder.
		Assert.Equal(Path.Combine(folders, "c"), RecentPaths.LastIncludeFolder);

		Assert.False(dialog.cmdDelete.IsEnabled);
		// Index 1 is b after sorting, so b is the one deleted.
		dialog.lsbFolders.SelectedIndex = 1;
		Assert.True(dialog.cmdDelete.IsEnabled);
		Click(dialog.cmdDelete);
		Assert.Equal(new[] { "a", "c" }, Items(dialog.lsbFolders).Select(Path.GetFileName));

		dialog.optPromptForLocation.IsChecked = true;
		dialog.optEmbedAllNonSystemHeaderFilesInQuotes.IsChecked = true;
		Click(dialog.cmdOK);
		Assert.Equal(PromptResult.OK, dialog.DialogResult);

		OptionsFile.LoadSettings();
		Assert.True(Options.Current.PromptForMissingHeaderFiles);
		Assert.True(Options.Current.IncludeAllNonSystemHeaderFilesInQuotes);
		// Choosing the in-quotes option saved the plain embed-all setting as false.
		Assert.False(Options.Current.IncludeAllNonSystemHeaderFiles);
		// The saved folders keep the sorted order, with b gone.
		Assert.Equal(new[] { Path.Combine(folders, "a"), Path.Combine(folders, "c") }, IncludeFolderSettings.Folders);
		winCPlusSourceHeaders reopened = Show(new winCPlusSourceHeaders());
		Assert.True(reopened.optPromptForLocation.IsChecked);
		Assert.True(reopened.optEmbedAllNonSystemHeaderFilesInQuotes.IsChecked);
		Assert.Equal(2, reopened.lsbFolders.Items.Count);
		// Cancel saves nothing.
		reopened.optOmitFromConversion.IsChecked = true;
		// Omit was checked but the dialog was cancelled, so the reload still has prompting on.
		Click(reopened.cmdCancel);
		OptionsFile.LoadSettings();
		Assert.True(Options.Current.PromptForMissingHeaderFiles);
	}

	// --- view models ------------------------------------------------------------------------

	[Fact]
	public void MessageActivation_ListsEveryKindWithItsSavedStateSortedByText()
	{
		UseTempSettings();
		// Any kind would do; the first key of the message table is the one switched off.
		ConversionIssue switchedOff = MessageSettings.Messages.Keys.First();
		MessageSettings.SetMessageActive(switchedOff, false);
		// Saved and reloaded, so the view model sees the state as read back from the file.
		OptionsFile.SaveSettings();
		OptionsFile.LoadSettings();

		List<SingleMessage> messages = new MessageActivationViewModel()._messages.ToList();
		Assert.Equal(MessageSettings.Messages.Count, messages.Count);
		foreach (SingleMessage message in messages)
		{
			// Each row's text is the message table's entry for its kind, turned into a string.
			Assert.Equal(MessageSettings.Messages[message._messageEnum].ToString(), message._text);
			Assert.Equal(message._messageEnum != switchedOff, message._selected);
		}
		// string.CompareTo compares by culture; every neighbouring pair in non-decreasing order
		// shows the whole list is sorted.
		for (int i = 1; i < messages.Count; i++)
			Assert.True(messages[i - 1]._text.CompareTo(messages[i]._text) <= 0);
	}

	[Fact]
	public void History_ListsPastConversionsNewestFirst()
	{
		UseTempSettings();
		// Added File first, then Folder; the list must show them in reverse.
		ConversionHistory.Add("File", "/src/a.cpp", "/out/a.cs");
		ConversionHistory.Add("Folder", "/src", "/out");
		// Reloaded so that the list comes from the saved file.
		OptionsFile.LoadSettings();

		List<HistoryItem> items = new MainWindowHistoryViewModel()._historyItemList.ToList();
		Assert.Equal(new[] { "Folder|/src|/out", "File|/src/a.cpp|/out/a.cs" }, items.Select(item => item._kind + "|" + item._source + "|" + item._target));
		// Only that each date parses with DateTime.TryParse in the current culture is checked, not
		// its value.
		Assert.All(items, item => Assert.True(DateTime.TryParse(item._date, out _)));
	}

	// --- Samples ------------------------------------------------------------------------------

	[Fact]
	public void Samples_EachTopicHasItsLabelAndASourceTargetPair()
	{
		// Labels are compared in the order Enum.GetValues returns, that of the enum's underlying
		// values.
		Assert.Equal(
			new[] { "Arrays", "Collections", "Default Parameter Values", "TypeDef", "Constructors and Destructors", "Indexers", "Inheritance", "Operator Overloading", "Declspec Properties", "Pure Virtual Methods", "Defines" },
			Enum.GetValues<Sample>().Select(Samples.DisplayedName));
		foreach (Sample sample in Enum.GetValues<Sample>())
		{
			Samples.GetSourceAndTarget(sample, out string source, out string target);
			Assert.False(string.IsNullOrWhiteSpace(source) || string.IsNullOrWhiteSpace(target), sample.ToString());
			// Source and target differ for every topic, so each sample shows some change.
			Assert.NotEqual(source, target);
		}
		// (Sample)999 is not among the values above; joining label, source and target checks all
		// three at once.
		Samples.GetSourceAndTarget((Sample)999, out string noSource, out string noTarget);
		Assert.Equal("", Samples.DisplayedName((Sample)999) + noSource + noTarget);
	}
}

/// <summary>
/// The folder picker the headless platform lacks: it picks NextFolder, or is cancelled when that
/// is null. Avalonia's storage interfaces cannot be implemented by user code, so the provider and
/// its folders are run-time proxies.
/// </summary>
public sealed class TestFolderPicker : IStorageProviderFactory
{
	/// <summary>
	/// Read on each pick, not when the provider is made, so a test can change it between clicks;
	/// static, so every test shares it.
	/// </summary>
	public static string NextFolder;

	/// <summary>
	/// A new proxy for each top level; Provider keeps no state of its own.
	/// </summary>
	public IStorageProvider CreateProvider(TopLevel topLevel) => DispatchProxy.Create<IStorageProvider, Provider>();

	/// <summary>
	/// Every call made on the interface arrives at Invoke with its MethodInfo; property reads come
	/// as get_ names.
	/// </summary>
	public class Provider : DispatchProxy
	{
		protected override object Invoke(MethodInfo method, object[] args)
		{
			switch (method.Name)
			{
				// Only folder picking is offered; the open and save pickers report as unavailable.
				case "get_CanPickFolder":
					return true;
				case "get_CanOpen":
				case "get_CanSave":
					return false;
				case "OpenFolderPickerAsync":
					// Returns an already completed task: an empty array for a cancelled pick,
					// otherwise one proxy folder for NextFolder.
					return Task.FromResult<IReadOnlyList<IStorageFolder>>(NextFolder == null ? Array.Empty<IStorageFolder>() : new[] { Folder.At(NextFolder) });
				case "TryGetFolderFromPathAsync":
					// Turns the Uri the caller passes back into a proxy folder through its
					// LocalPath.
					return Task.FromResult(Folder.At(((Uri)args[0]).LocalPath));
				default:
					// Any other member throws, so a dialog that starts using more of the storage
					// interface fails at once in these tests.
					throw new NotSupportedException(method.Name);
			}
		}
	}

	/// <summary>
	/// A proxy folder that answers only Path, Name and Dispose.
	/// </summary>
	public class Folder : DispatchProxy
	{
		private Uri _path;

		public static IStorageFolder At(string path)
		{
			// Create is typed to the interface, so the result is cast through object to Folder to
			// set its private path; GetFullPath makes the path absolute, as an absolute Uri needs.
			IStorageFolder folder = DispatchProxy.Create<IStorageFolder, Folder>();
			((Folder)(object)folder)._path = new Uri(Path.GetFullPath(path));
			return folder;
		}

		protected override object Invoke(MethodInfo method, object[] args)
		{
			switch (method.Name)
			{
				case "get_Path":
					return _path;
				case "get_Name":
					// The name is the last segment of the path, e.g. c for a folder ending in /c.
					return Path.GetFileName(_path.LocalPath);
				case "Dispose":
					// Dispose has nothing to release; null is the return Invoke gives for a void
					// method.
					return null;
				default:
					throw new NotSupportedException(method.Name);
			}
		}
	}
}
