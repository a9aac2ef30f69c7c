/*
 * Builds a bindable list of conversion-history rows once, when the view model is constructed, with
 * one HistoryItem for each entry of ConversionHistory.Entries in the order they are listed.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.Platform;
using CPlusToCSharpLogic;

namespace AvaloniaMVVM.ViewModels
{
    public class MainWindowHistoryViewModel : ViewModelBase
    {
        public ObservableCollection<HistoryItem> _historyItemList { get; }
        [DynamicDependency(DynamicallyAccessedMemberTypes.All, typeof(HistoryItem))]
        public MainWindowHistoryViewModel()
        {
            _historyItemList = new ObservableCollection<HistoryItem>();
            foreach(string[] historyEntry in ConversionHistory.Entries)
            {
                // Each entry must hold at least four strings: elements 0 to 3 go to HistoryItem in
                // that order, and any further elements are ignored.
                _historyItemList.Add(new HistoryItem(historyEntry[0], historyEntry[1],
                     historyEntry[2], historyEntry[3]));
            }
        }
    }
}
