/*
 * An entry with a list of suggestions under it. The suggestions are the ItemsSource items whose
 * text contains the typed text, ignoring case. Tapping one puts its text in the entry, hides the
 * list, raises SelectedItemChanged and runs SelectedItemCommand with the item.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Norrilin.Core.Controls
{
    /// <summary>
    /// Filters ItemsSource against Text and shows the matches in a list under an Entry that is
    /// bound to Text. A change to either Text or ItemsSource runs the one static callback, which
    /// runs Filter on the instance. Typing reaches Text through the Entry's two-way binding. A tap
    /// writes the item's text back through Text, which runs the filter again, and only after that
    /// hides the list.
    /// </summary>
    public class AutocompleteView : StackLayout
    {
        /// <summary>
        /// Raised after Text is set and the list is hidden, and before SelectedItemCommand runs.
        /// The index is the row in the filtered list, not the position in ItemsSource.
        /// </summary>
        public event EventHandler<SelectedItemChangedEventArgs> SelectedItemChanged;

        /// <summary>
        /// Two-way, so a tapped suggestion also reaches whatever is bound to Text. Every change
        /// refilters, whether it was typed or set in code.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(AutocompleteView), default(string), BindingMode.TwoWay, propertyChanged: OnFilterChanged);
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(AutocompleteView), default(string));
        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(AutocompleteView), default(IEnumerable), propertyChanged: OnFilterChanged);
        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public static readonly BindableProperty SelectedItemCommandProperty = BindableProperty.Create(nameof(SelectedItemCommand), typeof(ICommand), typeof(AutocompleteView), default(ICommand));
        public ICommand SelectedItemCommand
        {
            get => (ICommand)GetValue(SelectedItemCommandProperty);
            set => SetValue(SelectedItemCommandProperty, value);
        }

        private readonly Entry _entry;
        private readonly ListView _suggestions;

        public AutocompleteView()
        {
            _entry = new Entry();
            // Typing updates Text through this binding, and that is what fires OnFilterChanged.
            _entry.SetBinding(Entry.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
            _entry.SetBinding(Entry.PlaceholderProperty, new Binding(nameof(Placeholder), source: this));

            // With no item template the list shows each item's ToString().
            _suggestions = new ListView { IsVisible = false };
            _suggestions.ItemTapped += OnSuggestionTapped;

            Children.Add(_entry);
            Children.Add(_suggestions);
        }

        private void OnSuggestionTapped(object sender, ItemTappedEventArgs e)
        {
            // Clears the row's selection so the tapped suggestion does not stay highlighted.
            _suggestions.SelectedItem = null;

            // Setting Text refilters, and the tapped item matches its own text, so the list would
            // show again; that is why HideSuggestions must come after this line. A null item gives
            // null Text, which Filter treats as empty.
            Text = e.Item?.ToString();
            HideSuggestions();

            SelectedItemChanged?.Invoke(this, new SelectedItemChangedEventArgs(e.Item, e.ItemIndex));

            if (SelectedItemCommand != null && SelectedItemCommand.CanExecute(e.Item))
                SelectedItemCommand.Execute(e.Item);
        }

        private void Filter()
        {
            if (string.IsNullOrEmpty(Text) || ItemsSource == null)
            {
                HideSuggestions();
                return;
            }

            // Case-insensitive substring match. With the items Oslo and Boston, typing os matches
            // both, at index 0 and 2. Items that are null, or whose ToString() is null, give a
            // null comparison, which is false, so they are left out.
            var matches = ItemsSource.Cast<object>()
                                     .Where(x => x?.ToString()?.IndexOf(Text, StringComparison.OrdinalIgnoreCase) >= 0)
                                     .ToList();

            _suggestions.ItemsSource = matches;
            _suggestions.IsVisible = matches.Count > 0;
        }

        private void HideSuggestions()
        {
            _suggestions.IsVisible = false;
            _suggestions.ItemsSource = null;
        }

        static void OnFilterChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as AutocompleteView)?.Filter();
        }
    }
}
