/*
 * The documents list screen. It loads category filters, then pages documents from the documents
 * service with an optional category filter and wraps each document in a row view model. On
 * initialization the filters are awaited before the first page, so the first request already uses
 * the default "All documents" selection. The search command hides the filter panel and reloads
 * through LoadMoreCommand. Paging state, the cancellation token and the no-results message come
 * from BaseListViewModel.
 */
using Acr.UserDialogs;
using Autofac;
using Norrilin.Core.Extensions;
using Norrilin.Core.Model;
using Norrilin.Core.Model.Documents;
using Norrilin.Core.Model.Products;
using Norrilin.Core.Pages.Bases;
using Norrilin.Core.Services;
using Norrilin.Core.Services.Data;
using Norrilin.Core.Services.Documents;
using static Norrilin.Core.Utility.Enums;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Norrilin.Core.Pages.Documents
{
    public class DocumentsViewModel : BaseListViewModel<DocumentsListItemViewModel>
    {
        private readonly IDisposable _searchCommandSubscription;
        private readonly IDisposable _toggleFiltersCommandSubscription;

        private readonly IDocumentsService _documentsService;
        private readonly IDocumentsSearchFiltersService _documentsSearchFiltersService;
        private readonly INavigationService _navigationService;

        public ReactiveCollection<KeyValueDtoModel> Categories { get; }
        public IReactiveProperty<KeyValueDtoModel> SelectedCategory { get; }

        public IReactiveProperty<bool> ShouldDisplayFiltersContainer { get; }
        public ReactiveCommand SearchCommand { get; }
        public ReactiveCommand ToggleFiltersCommand { get; }

        public DocumentsViewModel(IDocumentsService documentsService, IDocumentsSearchFiltersService documentsSearchFiltersService,
            INavigationService navigationService, IUserDialogs dialogsService) : base(20, dialogsService)
        {
            _documentsService = documentsService;
            _documentsSearchFiltersService = documentsSearchFiltersService;
            _navigationService = navigationService;

            Categories = new ReactiveCollection<KeyValueDtoModel>();
            SelectedCategory = new ReactiveProperty<KeyValueDtoModel>();
            ShouldDisplayFiltersContainer = new ReactiveProperty<bool>();
            SearchCommand = new ReactiveCommand();
            _searchCommandSubscription = SearchCommand.Subscribe(SearchCommandApply);

            ToggleFiltersCommand = new ReactiveCommand();
            _toggleFiltersCommandSubscription = ToggleFiltersCommand.Subscribe(ToggleFiltersCommandApply);

            AnalyticsTitle.Value = "Documents";

            InitializeAsync();
        }

        private void ToggleFiltersCommandApply()
        {
            // Flips the filter panel's visibility each time the command runs.
            ShouldDisplayFiltersContainer.Value = !ShouldDisplayFiltersContainer.Value;
        }

        private void SearchCommandApply(object input)
        {
            // Hides the filter panel, then reloads through LoadMoreCommand with true.
            ShouldDisplayFiltersContainer.Value = false;
            LoadMoreCommand.Execute(true);
        }

        public override async Task OnInitializedAsync()
        {
            // Awaited first so that SelectedCategory is set before LoadListItems builds its
            // filter.
            await LoadFiltersServices();
            LoadMoreCommand.Execute();
        }

        private async Task LoadFiltersServices()
        {
            _dialogsService.ShowLoading($"Loading documents filters...");

            // Asks for up to 100 categories on the first page, following the same page and count
            // order as the document request below.
            var categoriesResult = await
                _documentsSearchFiltersService.GetItemList(0, 100, CancellationToken);

            if (categoriesResult.IsSuccess)
            {
                // Only the first returned element's Categories list is used. Data must contain at
                // least one element, because ElementAt(0) throws on an empty sequence.
                var categoriesItem = categoriesResult.Data.ElementAt(0);

                // The synthetic entry has an empty key. LoadListItems skips empty keys, so
                // choosing it sends no category filter. Being first, it also becomes the default
                // selection.
                categoriesItem.Categories.Insert(0, new KeyValueDtoModel{ Key = "", Title = "All documents" });

                Categories.AddRangeOnScheduler(categoriesItem.Categories);

                SelectedCategory.Value = categoriesItem.Categories.FirstOrDefault();
            }

            // The loading indicator is hidden whether or not the request succeeded.
            _dialogsService.HideLoading();
        }

        protected override async Task<List<DocumentsListItemViewModel>> LoadListItems()
        {
            var filters = new Dictionary<string, string>();

            if(SelectedCategory.Value != null && !string.IsNullOrEmpty(SelectedCategory.Value.Key))
            {
                filters.Add("category", SelectedCategory.Value.Key);
            }

            // Reset before each request so that an earlier error message does not linger.
            NoResultsViewMessage.Value = DEFAULT_NO_RESULTS_MESSAGE;

            var response = await _documentsService.GetItemList(Page, ItemsPerPage, CancellationToken, filters);

            // A successful response with no data falls through to the no-results handling and
            // returns null.
            if (response.IsSuccess && response.Data.Count() > 0)
            {
                foreach (var item in response.Data)
                {
                    // Each item is tagged as a public document before cache matching.
                    item.StoredDocumentType = StoredDocumentType.PublicDocument;
                }

                var items = new List<DocumentsListItemViewModel>();
                // The service matches the fetched items against cached documents, and the rows are
                // built from what it returns. A null result falls through to the no-results
                // handling.
                var data = await _documentsService.DocumentsWithCacheMatches(response.Data);
                if (data != null)
                {
                    foreach (var item in data)
                    {
                        var viewModel = new DocumentsListItemViewModel(item, _documentsService, _dialogsService, _navigationService);
                        items.Add(viewModel);
                    }

                    return items;
                }
            }

            // A non-blank service error replaces the default no-results message.
            if (!string.IsNullOrWhiteSpace(response.ErrorMessage))
            {
                NoResultsViewMessage.Value = response.ErrorMessage;
            }
            else
            {
                NoResultsViewMessage.Value = DEFAULT_NO_RESULTS_MESSAGE;
            }

            // Returns null for a failure, an empty page or a null cache-match result.
            return null;
        }

        public override void Dispose()
        {
            // The base class is disposed first, then this screen's own properties, commands and
            // subscriptions.
            base.Dispose();

            Categories?.Dispose();
            SelectedCategory?.Dispose();
            ShouldDisplayFiltersContainer?.Dispose();
            SearchCommand?.Dispose();
            _searchCommandSubscription?.Dispose();
            ToggleFiltersCommand?.Dispose();
            _toggleFiltersCommandSubscription?.Dispose();
        }
    }
}
