/*
 * Shows a check-box tree of the files and folders under a source path so the user can choose what
 * a conversion keeps. Checking or unchecking a node gives every descendant the same selected and
 * enabled state. Continue refills the caller's omit list in place with unchecked paths and sets
 * ContinueConversion. Cancel leaves both untouched.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using AvaloniaMVVM.ViewModels;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;

namespace Dorbevo;

internal partial class winCPlusSourceFileSelection : Window
{
    private readonly FileAndFolderViewModel _files;
    /// <summary>
    /// This is the caller's own list instance, so the caller sees changes made here after the
    /// dialog closes.
    /// </summary>
    private readonly List<string> _itemsToOmit;
    private bool _continueConversion;

    public bool ContinueConversion => _continueConversion;

    public winCPlusSourceFileSelection()
    {
        InitializeComponent();
    }

    public winCPlusSourceFileSelection(string sourcePath, List<string> itemsToOmit) : this()
    {
        _itemsToOmit = itemsToOmit;

        _files = new FileAndFolderViewModel(sourcePath, itemsToOmit);
        trvFiles.DataContext = _files;
    }

    protected override void OnOpened(EventArgs e)
    {
        base.OnOpened(e);
        // Design previews skip loading saved window coordinates.
        if (Avalonia.Controls.Design.IsDesignMode)
        {
            return;
        }
        Settings.SetCoordinatesWithAvalonia(this);
    }

    protected override void OnClosing(WindowClosingEventArgs e)
    {
        base.OnClosing(e);
        Settings.SaveCoordinatesWithAvalonia(this);
    }

    public void trvFiles_Checked(object sender, RoutedEventArgs e)
    {
        // Check events raised before the window has loaded do not cascade to children.
        if (IsLoaded == false)
            return;

        CheckOrUncheckNodeChildren(e, true);
    }

    public void trvFiles_Unchecked(object sender, RoutedEventArgs e)
    {
        if (IsLoaded == false)
            return;

        CheckOrUncheckNodeChildren(e, false);
    }

    private void CheckOrUncheckNodeChildren(RoutedEventArgs e, bool selected)
    {
        var node = (Node)((CheckBox)e.Source).DataContext;
        if (node._subfoldersAndFiles != null)
            ResetSelectedValueOfDescendants(node._subfoldersAndFiles, selected);
    }

    private void ResetSelectedValueOfDescendants(ObservableCollection<Node> nodes, bool selected)
    {
        for (var i = 0; i < nodes.Count; i++)
        {
            if (nodes[i]._subfoldersAndFiles != null)
                ResetSelectedValueOfDescendants(nodes[i]._subfoldersAndFiles, selected);
            var node = nodes[i];
            // Removing and reinserting at the same index keeps the order while making the
            // collection report a change for this node. Children are reset first, so every depth
            // gets the value.
            nodes.RemoveAt(i);
            node._selected = selected;
            node._enabled = selected;
            nodes.Insert(i, node);
        }
    }

    public void cmdContinue_Click(object sender, RoutedEventArgs e)
    {
        _continueConversion = true;
        _itemsToOmit.Clear();
        GetItemsToOmit(_files._items);
        Close();
    }

    private void GetItemsToOmit(ObservableCollection<Node> nodes)
    {
        foreach (var node in nodes)
        {
            // An unchecked node adds only its own path, and its children are not visited. A
            // checked folder is searched for unchecked entries inside it.
            if (node._selected)
            {
                if (node._subfoldersAndFiles != null)
                    GetItemsToOmit(node._subfoldersAndFiles);
            }
            else
            {
                _itemsToOmit.Add(node._fullPath);
            }
        }
    }

    public void cmdCancel_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }
}
