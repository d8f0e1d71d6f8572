/*
 * A list cell bound to a DocumentsListItemViewModel. When the binding context changes, it caches
 * the view model and shows its current language in the picker. Picker index changes write the
 * matching Languages entry back to SelectedLanguage. Dispose disposes the view model and then the
 * binding context.
 */
using Norrilin.Core.Extensions;
using System;
using Xamarin.Forms;

namespace Norrilin.Core.Pages.Documents
{
    public partial class DocumentsListItemView : ViewCell, IDisposable
    {
        private DocumentsListItemViewModel ViewModel { get; set; }

        public DocumentsListItemView()
        {
            InitializeComponent();

            LanguagePicker.SelectedIndexChanged += (sender, e) =>
            {
                // An index of -1 means no selection. Other indexes are taken to line up with
                // Languages.
                if (LanguagePicker.SelectedIndex > -1)
                {
                    ViewModel.SelectedLanguage.Value = ViewModel.Languages[LanguagePicker.SelectedIndex];
                }
            };
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ViewModel = BindingContext as DocumentsListItemViewModel;

            LanguagePicker.SelectedItem = ViewModel?.SelectedLanguage.Value;
        }

        public void Dispose()
        {
            ViewModel?.Dispose();
            this.DisposeBindingContext();
        }
    }
}
