/*
 * Drives a paged list of videos that can be narrowed to one category taken from the document
 * filter data. The constructor wires the search and filter-toggle commands and starts
 * initialization. Start-up loads the category list under a loading dialog and then runs the base
 * class's LoadMoreCommand for the first page. Each page request goes through LoadListItems, which
 * adds the selected category as a query parameter unless the empty-key "All videos" entry is
 * chosen, and wraps each returned model in a VideosListItemViewModel. Searching hides the filter
 * panel and runs LoadMoreCommand again with true.
 */
namespace Norrilin.Core.Pages.Videos
{
    using Acr.UserDialogs;
    using Norrilin.Core.Pages.Bases;
    using Norrilin.Core.Repositories.Locals;
    using Norrilin.Core.Services;
    using Norrilin.Core.Services.Documents;
    using Norrilin.Core.Services.Videos;
    using Reactive.Bindings;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ComponentModel.Design;
    using Norrilin.Core.Model.Products;
    using System.Threading.Tasks;
    using Norrilin.Core.Model.Videos;
    using Norrilin.Core.Model.Documents;

    public class VideosViewModel : BaseListViewModel<VideosListItemViewModel>
    {
        /// <summary>
        /// Both subscriptions are kept so Dispose can detach the handlers from their commands.
        /// </summary>
        private readonly IDisposable _searchCommandSubscription;
        private readonly IDisposable _toggleFiltersCommandSubscription;

        readonly IVideosService _videosService;
        readonly IDocumentsSearchFiltersService _documentsSearchFiltersService;
        readonly INavigationService _navigationService;

        public ReactiveCollection<KeyValueDtoModel> Categories { get; }
        public IReactiveProperty<KeyValueDtoModel> SelectedCategory { get; }

        public IReactiveProperty<bool> ShouldDisplayFiltersContainer { get; }
        public ReactiveCommand SearchCommand { get; }
        public ReactiveCommand ToggleFiltersCommand { get; }

        public VideosViewModel(
                    IVideosService videosService,
                    IDocumentsSearchFiltersService documentsSearchFiltersService,
                    INavigationService navigationService,
                    IUserDialogs dialogsService) : base(20, dialogsService)
        {
            this._videosService = videosService;
            this._navigationService = navigationService;
            this._documentsSearchFiltersService = documentsSearchFiltersService;

            this.Categories = new ReactiveCollection<KeyValueDtoModel>();
            this.SelectedCategory = new ReactiveProperty<KeyValueDtoModel>();

            this.ShouldDisplayFiltersContainer = new ReactiveProperty<bool>(false);

            this.SearchCommand = new ReactiveCommand();
            this._searchCommandSubscription = this.SearchCommand.Subscribe(SearchCommandApply);

            this.ToggleFiltersCommand = new ReactiveCommand();
            this._toggleFiltersCommandSubscription = this.ToggleFiltersCommand.Subscribe(ToggleFiltersCommandApply);

            this.AnalyticsTitle.Value = "Videos";
            this.InitializeAsync();
        }

        /// <summary>
        /// Each execution flips the panel, so two taps in a row leave it as it was.
        /// </summary>
        private void ToggleFiltersCommandApply()
        {
            this.ShouldDisplayFiltersContainer.Value = !this.ShouldDisplayFiltersContainer.Value;
        }

        /// <summary>
        /// The command parameter is ignored. The panel is closed before the reload so the new
        /// results are not hidden behind the filters.
        /// </summary>
        private void SearchCommandApply(object input)
        {
            this.ShouldDisplayFiltersContainer.Value = false;
            this.LoadMoreCommand.Execute(true);
        }

        #region Overrides of BaseViewModel
        /// <summary>
        /// The filters are awaited before the first page is requested, so Categories and
        /// SelectedCategory are already filled when LoadListItems first reads the selection.
        /// </summary>
        public override async Task OnInitializedAsync()
        {
            await this.LoadFiltersServices();

            this.LoadMoreCommand.Execute();
        }
        #endregion

        private async Task LoadFiltersServices()
        {
            this._dialogsService.ShowLoading("Loading documents filters...");

            // Asks for up to 100 filter sets starting at index 0, although only the first one is
            // used below.
            var response = await this._documentsSearchFiltersService.GetItemList(0, 100, cancellationToken: CancellationToken);

            if (response.IsSuccess)
            {
                // Only the first filter set is read; its Categories list supplies every entry in
                // the picker.
                var filter = response.Data.ElementAt(0);

                // Puts a synthetic entry with an empty Key at the front. LoadListItems treats an
                // empty Key as "no category filter", so picking it lists all videos.
                filter.Categories.Insert(0, new KeyValueDtoModel { Key = "", Title = "All videos" } );

                // AddRangeOnScheduler adds the items through the collection's scheduler, so views
                // bound to Categories get the change notifications there rather than on the
                // awaiting thread.
                this.Categories.AddRangeOnScheduler(filter.Categories);
                // This selects the "All videos" entry inserted above.
                this.SelectedCategory.Value = filter.Categories.FirstOrDefault();
            }

            // Runs on both success and failure; on failure Categories stays empty and
            // SelectedCategory stays null, which LoadListItems handles as "no filter".
            this._dialogsService.HideLoading();
        }

        #region Overrides of BaseListViewModel<VideosListItemViewModel>
        /// <summary>
        /// Builds the optional category query from the selection, then fetches the current Page of
        /// ItemsPerPage items. For example, a selected Key of "news" sends queryParams {"category":
        /// "news"}, while null or "All videos" sends an empty dictionary.
        /// </summary>
        protected override async Task<List<VideosListItemViewModel>> LoadListItems()
        {
            var extraFields = new Dictionary<string, string>();
            if (this.SelectedCategory.Value != null && !string.IsNullOrEmpty(this.SelectedCategory.Value.Key))
            {
                extraFields.Add("category", SelectedCategory.Value.Key);
            }

            var result = await this._videosService.GetItemList(this.Page, this.ItemsPerPage, cancellationToken: CancellationToken, queryParams: extraFields);
            // A successful response with zero items is handled the same as a failure.
            if (result.IsSuccess && result.Data.Count() > 0)
            {
                return result.Data?.Select(x => new VideosListItemViewModel(x, this._navigationService)).ToList();
            }

            //Default error message
            if (!string.IsNullOrWhiteSpace(result.ErrorMessage))
                this.NoResultsViewMessage.Value = result.ErrorMessage;
            else
                this.NoResultsViewMessage.Value = DEFAULT_NO_RESULTS_MESSAGE;

            // Null rather than an empty list signals that there are no items. NoResultsViewMessage
            // now holds either the service's error text or DEFAULT_NO_RESULTS_MESSAGE.
            return null;
        }
        #endregion

        #region IDisposable Support
        /// <summary>
        /// The base class is disposed first, then the category, filter and command objects this
        /// class created.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            this.Categories?.Dispose();
            this.SelectedCategory?.Dispose();

            this.ShouldDisplayFiltersContainer?.Dispose();
            this.SearchCommand?.Dispose();
            this._searchCommandSubscription?.Dispose();
            this.ToggleFiltersCommand?.Dispose();
            this._toggleFiltersCommandSubscription?.Dispose();
        }
        #endregion
    }
}
