/*
 * Supplies the empty ViewModelBase and a view model that lists every configured message as one
 * row. Each row holds the message's kind, its text and whether it was active when the list was
 * built, and the rows are sorted by text.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.Platform;

namespace AvaloniaMVVM.ViewModels
{
    public class ViewModelBase
        {
        public ViewModelBase() { }
        }
    public class MessageActivationViewModel : ViewModelBase
    {
        public ObservableCollection<SingleMessage> _messages { get; }
        [DynamicDependency(DynamicallyAccessedMemberTypes.All, typeof(SingleMessage))]
        public MessageActivationViewModel()
        {
            List<SingleMessage> tempList = new List<SingleMessage>();
            // The whole MessageSettings.Messages map is read once. IsMessageActive is asked per
            // key, so later changes are not reflected in this list.
            foreach(KeyValuePair<MessageKind, MessageText> messageEntry in MessageSettings.Messages)
                tempList.Add(new SingleMessage(messageEntry.Key, messageEntry.Value.ToString(), MessageSettings.IsMessageActive(messageEntry.Key)));
            tempList.Sort(
            (SingleMessage x, SingleMessage y) =>
            {
                // string.CompareTo compares using the current culture, so the row order can differ
                // between locales.
                return x._text.CompareTo(y._text);
            });
            _messages = new ObservableCollection<SingleMessage>(tempList);
        }
    }
    public class SingleMessage
    {
        public MessageKind _messageEnum {get;}
        public string _text {get;}
        public bool _selected {get; set; }
        public SingleMessage(MessageKind messageEnum, string text, bool selected)
        {
            _messageEnum = messageEnum;
            _text = text;
            _selected = selected;
        }
    }
}
