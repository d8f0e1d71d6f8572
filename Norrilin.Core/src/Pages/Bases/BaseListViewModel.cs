/*
 * Loads a list page by page and appends each page to ListItems for binding. LoadMoreCommand drives
 * it. Executing the command with a true argument first clears the list and resets the page
 * counter. LoadItems then asks the overridable LoadListItems for the next batch, appends it,
 * advances Page and uses the batch size to decide whether more can be loaded. Subclasses supply
 * the data by overriding LoadListItems, and they can read Page and ItemsPerPage to do so.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Reactive.Bindings;
using Acr.UserDialogs;
using System.Linq;

namespace Norrilin.Core.Pages.Bases
{
    public class BaseListViewModel<ListItemType> : BaseViewModel where ListItemType : class
    {
        public IReactiveProperty<bool> CanLoadMoreRecords { get; private set; }
        public ReactiveCollection<ListItemType> ListItems { get; }


        /// <summary>
        /// One-based number of the next page to request. It goes up after every load attempt,
        /// including failed or empty ones.
        /// </summary>
        private int _page = 1;
        public int Page => _page;

        private int _itemsPerPage = 0;
        public int ItemsPerPage => _itemsPerPage;


        public ReactiveCommand LoadMoreCommand { get; }
        private readonly IDisposable _loadMoreCommandSubscription;
        protected readonly IUserDialogs _dialogsService;

        /// <summary>
        /// Constructor of BaseListViewModel
        /// </summary>
        /// <param name="itemsPerPage">number of items per page</param>
        public BaseListViewModel(int itemsPerPage, IUserDialogs dialogsService) : base()
        {
            _itemsPerPage = itemsPerPage;
            _dialogsService = dialogsService;

            ListItems = new ReactiveCollection<ListItemType>();

            // DistinctUntilChanged stops repeat notifications when a load leaves the flag
            // unchanged. RaiseLatestValueOnSubscribe hands the current value to each new binding
            // at once.
            CanLoadMoreRecords = new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            LoadMoreCommand = new ReactiveCommand();
            _loadMoreCommandSubscription = LoadMoreCommand.Subscribe(LoadMoreCommandApply);
        }


        protected async void LoadMoreCommandApply(object input)
        {
            // Convert.ToBoolean returns false for null, so a plain Execute() appends the next page
            // while Execute(true) starts over from page 1.
            if (Convert.ToBoolean(input))
            {
                ResetResultsList();
            }
            await LoadItems();
        }

        private async Task LoadItems()
        {
            _dialogsService.ShowLoading("Loading data...");

            List<ListItemType> items = null;
            try
            {
                items = await LoadListItems();
            }
            catch (Exception ex)
            {
                // After a failed load, items stays null, so the steps below treat it like an empty
                // batch: loading more is disabled, and the no-results view shows if nothing was
                // loaded earlier.
                NoResultsViewMessage.Value = ex.Message;
            }

            if (items != null && items.Count > 0)
            {
                NoResultsVisible.Value = false;
            }
            else if (ListItems.Count == 0)
            {
                NoResultsVisible.Value = true;
            }

            _page++;

            // A full batch is taken to mean another page may exist. With ItemsPerPage 10, a batch
            // of 10 enables loading more and a batch of 7 disables it. With ItemsPerPage 0, any
            // non-null batch, even an empty one, keeps it enabled.
            if (items == null || items.Count < ItemsPerPage)
            {
                CanLoadMoreRecords.Value = false;
            }
            else
            {
                CanLoadMoreRecords.Value = true;
            }

            if (items != null)
            {
                foreach (var item in items)
                {
                    ListItems.Add(item);
                }
            }

            _dialogsService.HideLoading();
        }

        /// <summary>
        /// By default this yields null, which LoadItems treats as no data.
        /// </summary>
        protected virtual Task<List<ListItemType>> LoadListItems()
        {
            return Task.FromResult<List<ListItemType>>(null);
        }

        private void ResetResultsList()
        {
            _page = 1;
            CanLoadMoreRecords.Value = false;
            ListItems.Clear();
        }


        public override void Dispose()
        {
            base.Dispose();
            CanLoadMoreRecords?.Dispose();
            NoResultsViewMessage?.Dispose();

            _loadMoreCommandSubscription?.Dispose();
        }
    }
}
