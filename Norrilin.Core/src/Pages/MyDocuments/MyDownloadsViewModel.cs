/*
 * A paged list of locally stored documents, filtered by title and by document type. The
 * constructor builds the type options: an "all" entry with an empty key plus five stored document
 * types. It then selects the "all" entry, wires the search and filter-toggle commands, subscribes
 * to delete messages and starts initialization. OnInitializedAsync fills the autocomplete titles
 * and then triggers the first load. LoadListItems supplies each page for the base list class,
 * querying the documents service with the current Page, ItemsPerPage and filters. Dispose
 * unsubscribes the message and releases properties and subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Reactive.Bindings;
using Norrilin.Core.Model.Products;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Norrilin.Core.Model.Documents;
using Norrilin.Core.Extensions;
using Norrilin.Core.Pages.Bases;
using Norrilin.Core.Pages.Documents;
using System.Reactive.Linq;
using Norrilin.Core.Pages.Main;
using static Norrilin.Core.Utility.Enums;
using Norrilin.Core.Services.Documents;
using Norrilin.Core.Services;
using Acr.UserDialogs;
using Norrilin.Core.Model.Messages;
using Xamarin.Forms;

namespace Norrilin.Core.Pages.MyDocuments
{
    public class MyDownloadsViewModel : BaseListViewModel<DocumentsListItemViewModel>
    {
        private readonly IDisposable _toggleFiltersCommandSubscription;
        private readonly IDisposable _searchCommandSubscription;

        private readonly IDocumentsService _documentsService;
        private readonly INavigationService _navigationService;

        public ReactiveCollection<string> AutocompleteTitles { get; }
        #region Filters
        public ObservableCollection<KeyValueDtoModel> DocumentTypes { get; }

        public IReactiveProperty<string> SearchTitle { get; }

        public IReactiveProperty<KeyValueDtoModel> SelectedDocumentType { get; }

        public IReactiveProperty<bool> ShouldDisplayFiltersContainer { get; }
        #endregion

        public ReactiveCommand ToggleFiltersCommand { get; }
        public ReactiveCommand SearchCommand { get; }

        public MyDownloadsViewModel(IDocumentsService documentsService,
                                    INavigationService navigationService,
                                    IUserDialogs dialogsService)
            : base(20, dialogsService)
        {
            _documentsService = documentsService;
            _navigationService = navigationService;
            AutocompleteTitles = new ReactiveCollection<string>();

            DocumentTypes = new ObservableCollection<KeyValueDtoModel>();

            // When a local file is deleted, the matching list item is found by ID. It is removed
            // only when the sender reports no remaining files, so a document that still has other
            // local files stays listed.
            MessagingCenter.Subscribe<DeleteLocalFileMessage, DocumentItemModel>(this, AppConstant.DeleteMessageID, (sender, arg) =>
            {
                var itemToDelete = ListItems.Where(x => x.ID == arg.Id).FirstOrDefault();
                if (!sender.HasRemainingfiles)
                {
                    ListItems.Remove(itemToDelete);
                }
            });

            // The search title starts as an empty string rather than null.
            SearchTitle = new ReactiveProperty<string>(string.Empty);
            SelectedDocumentType = new ReactiveProperty<KeyValueDtoModel>();
            ShouldDisplayFiltersContainer = new ReactiveProperty<bool>();
            SearchCommand = new ReactiveCommand();
            _searchCommandSubscription = SearchCommand.Subscribe(SearchCommandApply);
            ToggleFiltersCommand = new ReactiveCommand();
            _toggleFiltersCommandSubscription = ToggleFiltersCommand.Subscribe(ToggleFiltersCommandApply);

            var documentTypes = new List<KeyValueDtoModel>
            {
                new KeyValueDtoModel
                {
                    // The empty key marks the "all types" option and is passed on unchanged as the
                    // DocumentType filter.
                    Key = "",
                    Title = "All document types"
                },
                new KeyValueDtoModel
                {
                    Key = StoredDocumentType.PublicDocument.ToString(),
                    Title = "Public document"
                },
                new KeyValueDtoModel
                {
                    Key = StoredDocumentType.SafetyDatasheet.ToString(),
                    Title = "Safety datasheet"
                },
                new KeyValueDtoModel
                {
                    Key = StoredDocumentType.TechnicalDatasheet.ToString(),
                    Title = "Technical datasheet"
                },
                new KeyValueDtoModel
                {
                    Key = StoredDocumentType.InstallationGuideline.ToString(),
                    Title = "Installation guideline"
                },
                new KeyValueDtoModel
                {
                    Key = StoredDocumentType.ThermalCalculation.ToString(),
                    Title = "Thermal calculation"
                },
            };

            DocumentTypes = documentTypes.ToObservableCollection();

            // The "all" entry is selected at once, so SelectedDocumentType is non-null from
            // construction onward; First cannot fail because that entry is added above.
            SelectedDocumentType.Value = DocumentTypes.Where(x => x.Key.Equals(string.Empty)).First();

            AnalyticsTitle.Value = "My Downloads";

            // This is called without await, since a constructor cannot await.
            InitializeAsync();
        }

        public override async Task OnInitializedAsync()
        {
            // A null result is skipped, leaving the autocomplete list empty.
            var autoCompleteTitles = await _documentsService.GetLocalDocumentsTitles();
            if (autoCompleteTitles != null)
            {
                AutocompleteTitles.AddRangeOnScheduler(autoCompleteTitles);
            }

            // The first page is requested only after the autocomplete titles have been fetched.
            LoadMoreCommand.Execute(true);
        }

        protected async override Task<List<DocumentsListItemViewModel>> LoadListItems()
        {
            IEnumerable<DocumentItemModel> items = null;
            // The selected type is non-null from construction onward, so this branch is the usual
            // one. For example, an empty title with the "all" entry selected sends SearchTitle ""
            // and DocumentType "". The null-filter branch runs only when the title is empty and
            // the selection has been cleared.
            if (!string.IsNullOrEmpty(SearchTitle.Value) || SelectedDocumentType.Value != null)
            {
                items = await _documentsService.GetLocalDocuments(Page,
                                                               ItemsPerPage,
                                                               new DocumentSearchDtoModel 
                                                               { 
                                                                   SearchTitle = SearchTitle.Value, 
                                                                   DocumentType = SelectedDocumentType.Value?.Key 
                                                               });
            }
            else
            {
                items = await _documentsService.GetLocalDocuments(Page,
                                                               ItemsPerPage, 
                                                              null);
            }
            // Each item is told to remove its own cell when its file is removed. A null service
            // result gives null instead of an empty list.
            if (items != null) return items.Select(x => new DocumentsListItemViewModel(x, _documentsService, _dialogsService, _navigationService, shouldRemoveCellOnFileRemove: true)).ToList();
            return null;
        }

        private void SearchCommandApply(object input)
        {
            // Running a search hides the filter panel and reloads with the current title and type.
            ShouldDisplayFiltersContainer.Value = false;
            LoadMoreCommand.Execute(true);
        }

        private void ToggleFiltersCommandApply()
        {
            ShouldDisplayFiltersContainer.Value = !ShouldDisplayFiltersContainer.Value;
        }

        public override void Dispose()
        {
            // The base list resources are released before the filters and subscriptions declared
            // here.
            base.Dispose();
            AutocompleteTitles?.Dispose();
            // Unsubscribing stops delete messages from reaching this view model after disposal.
            MessagingCenter.Unsubscribe<DeleteLocalFileMessage, DocumentItemModel>(this, AppConstant.DeleteMessageID);
            SearchTitle?.Dispose();
            SelectedDocumentType?.Dispose();
            ShouldDisplayFiltersContainer?.Dispose();
            _toggleFiltersCommandSubscription?.Dispose();
            _searchCommandSubscription?.Dispose();
        }
    }
}
