/*
 * Drives a product search screen with two modes: a keyword search and a step-by-step search by
 * product characteristics. On creation it builds every bindable property and collection, hooks
 * change handlers onto the cascading selectors, wires four commands, works out the first
 * visibility state and starts initialization. RefreshData fills the option lists from one
 * search-filter record returned by the filters service. SearchCommand hides the filter panel and
 * calls LoadProducts, which builds a keyword or characteristics request from the current tab and
 * selections, then replaces Products and sets the no-results and too-many-results flags. Dispose
 * detaches the handlers and releases the properties, collections and command subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Norrilin.Core.Model.Bases;
using Norrilin.Core.Model.Products;
using Norrilin.Core.Model.Products.Search;
using Norrilin.Core.Model.ThermalCalculator;
using Norrilin.Core.Pages.Bases;
using Norrilin.Core.Pages.Documents;
using Norrilin.Core.Pages.Videos;
using Norrilin.Core.Services;
using Norrilin.Core.Services.Data;
using Norrilin.Core.Services.Products;
using Reactive.Bindings;

namespace Norrilin.Core.Pages.Products
{
    public class ProductsViewModel : BaseViewModel
    {
        /// <summary>
        /// Subscription handles returned when each command is bound to its handler in the
        /// constructor; Dispose releases them so the handlers stop receiving executions.
        /// </summary>
        private readonly IDisposable _searchCommandSubscription;
        private readonly IDisposable _switchSearchPannelCommandSubscription;
        private readonly IDisposable _autocompleteItemSelectCommandSubscription;
        private readonly IDisposable _toggleFiltersCommandSubscription;

        /// <summary>
        /// Services injected through the constructor: the filters service supplies the option
        /// lists, the data service runs searches, and the navigation service is handed to each
        /// result row.
        /// </summary>
        private readonly IProductsSearchFiltersService _productsSearchFiltersService;
        private readonly IProductsDataService _productsDataService;
        private readonly INavigationService _navigationService;

        private readonly IUserDialogs _dialogsService;

        #region Binded Values

        /// <summary>
        /// Result rows shown to the user; LoadProducts clears it on every search that has a request
        /// to send and refills it from the response.
        /// </summary>
        public ReactiveCollection<ProductsListItemViewModel> Products { get; }
        public ReactiveCollection<ProductTypeDTOModel> SearchProductTypes { get; }
        public ReactiveCollection<KeyValueDtoModel> SearchProductInstallations { get; }
        public ReactiveCollection<KeyValueDtoModel> SearchProductTemperatures { get; }
        public ReactiveCollection<KeyValueDtoModel> SearchProductComponentPercentages { get; }
        public ReactiveCollection<KeyValueDtoModel> SearchProductGrainSizes { get; }
        public ReactiveCollection<KeyValueDtoModel> SearchProductSiCPercentages { get; }
        /// <summary>
        /// Autocomplete source for the keyword box, filled from the Products list of the
        /// search-filter record in RefreshData.
        /// </summary>
        public ReactiveCollection<TCProductConfigurationsDTOModel> AutocompleteProducts { get; }

        /// <summary>
        /// Selected search tab: 1 means keyword search, and any other value means search by
        /// characteristics, as LoadProducts and SetVisibility test only for 1.
        /// </summary>
        public IReactiveProperty<int> SearchTabIndex { get; }
        public IReactiveProperty<bool> ShouldDisplayFiltersContainer { get; }
        /// <summary>
        /// Set when a search returns more than 20 items, so the view can ask for a narrower search.
        /// </summary>
        public IReactiveProperty<bool> TooMuchResultsReturned { get; }
        public IReactiveProperty<string> SearchTitleText { get; }
        /// <summary>
        /// Title of the last autocomplete item picked; LoadProducts marks a keyword search as exact
        /// only when the typed text equals it.
        /// </summary>
        private string SelectedAutocompleteItem { get; set; }

        /// <summary>
        /// Characteristic selectors form a cascade: each section's Visible flag turns on only once
        /// the section before it has a value, as computed in SetVisibility.
        /// </summary>
        public IReactiveProperty<ProductTypeDTOModel> SearchProductType { get; }
        public IReactiveProperty<bool> SearchProductInstallationVisible { get; }
        public IReactiveProperty<KeyValueDtoModel> SearchProductInstallation { get; }
        public IReactiveProperty<bool> SearchProductTemperatureVisible { get; }
        public IReactiveProperty<KeyValueDtoModel> SearchProductTemperature { get; }
        public IReactiveProperty<bool> SearchProductMainComponentsVisible { get; }
        public IReactiveProperty<KeyValueDtoModel> SearchProductComponentPercentageAlO { get; }
        public IReactiveProperty<KeyValueDtoModel> SearchProductComponentPercentageSiO { get; }
        public IReactiveProperty<KeyValueDtoModel> SearchProductComponentPercentageCaO { get; }
        public IReactiveProperty<KeyValueDtoModel> SearchProductComponentPercentageFeO { get; }
        public IReactiveProperty<KeyValueDtoModel> SearchProductComponentPercentageMgO { get; }
        public IReactiveProperty<bool> SearchProductDontKnowMainComponents { get; }
        public IReactiveProperty<bool> SearchProductCharacteristicsVisible { get; }
        public IReactiveProperty<bool> SearchProductSpecialCharacteristicsCoResistant { get; }
        public IReactiveProperty<bool> SearchProductSpecialCharacteristicsAlkaliResistant { get; }
        public IReactiveProperty<bool> SearchProductSpecialCharacteristicsAbrasionResistant { get; }
        public IReactiveProperty<bool> SearchProductSpecialCharacteristicsContactWithLiquidAluminium { get; }
        public IReactiveProperty<bool> SearchProductSpecialCharacteristicsQuickDry { get; }
        public IReactiveProperty<KeyValueDtoModel> SearchProductSpecialCharacteristicsGrainSize { get; }
        public IReactiveProperty<bool> SearchProductElementsVisible { get; }
        public IReactiveProperty<bool> SearchProductElementsSiC { get; }
        public IReactiveProperty<KeyValueDtoModel> SearchProductElementsSiCPercentage { get; }
        public IReactiveProperty<bool> SearchProductElementsCrO { get; }
        public IReactiveProperty<bool> SearchProductElementsZrO { get; }
        public IReactiveProperty<bool> SearchProductElementsC { get; }
        /// <summary>
        /// True on the keyword tab, and on the characteristics tab only after the whole cascade
        /// down to the elements section is visible.
        /// </summary>
        public IReactiveProperty<bool> SearchButtonVisible { get; }

        /// <summary>
        /// Commands bound by the view; SearchCommand is asynchronous because it awaits the search
        /// request.
        /// </summary>
        public AsyncReactiveCommand SearchCommand { get; }
        public ReactiveCommand SwitchSearchPannelCommand { get; }
        public ReactiveCommand AutocompleteItemSelectCommand { get; }
        public ReactiveCommand ToggleFiltersCommand { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// Builds all bindable state before any handler can run, since SetVisibility at the end
        /// reads nearly every property and would fail on one still null.
        /// </summary>
        public ProductsViewModel(IProductsSearchFiltersService productsSearchFiltersService,
            IProductsDataService productsDataService,
            INavigationService navigationService,
            IUserDialogs dialogsService)
        {
            _dialogsService = dialogsService;
            _productsSearchFiltersService = productsSearchFiltersService;
            _productsDataService = productsDataService;
            _navigationService = navigationService;

            SearchTabIndex = new ReactiveProperty<int>();
            // Starts on the keyword tab, so the search button is visible before any characteristic
            // is chosen.
            SearchTabIndex.Value = 1;

            // DistinctUntilChanged means assigning the value it already holds raises no change
            // notification.
            ShouldDisplayFiltersContainer =
                new ReactiveProperty<bool>(true, ReactivePropertyMode.DistinctUntilChanged);

            TooMuchResultsReturned =
                new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged);

            Products = new ReactiveCollection<ProductsListItemViewModel>();
            SearchProductTypes = new ReactiveCollection<ProductTypeDTOModel>();
            SearchProductInstallations = new ReactiveCollection<KeyValueDtoModel>();
            SearchProductTemperatures = new ReactiveCollection<KeyValueDtoModel>();
            SearchProductComponentPercentages = new ReactiveCollection<KeyValueDtoModel>();
            SearchProductGrainSizes = new ReactiveCollection<KeyValueDtoModel>();
            SearchProductSiCPercentages = new ReactiveCollection<KeyValueDtoModel>();
            AutocompleteProducts = new ReactiveCollection<TCProductConfigurationsDTOModel>();

            // Starts empty, so a keyword search with no text builds no request and LoadProducts
            // leaves the results untouched.
            SearchTitleText = new ReactiveProperty<string>("", ReactivePropertyMode.DistinctUntilChanged);

            SearchProductType = new ReactiveProperty<ProductTypeDTOModel>();
            // Choosing a product type reloads the installation options from that type and
            // recomputes visibility.
            SearchProductType.PropertyChanged += SearchProductType_PropertyChanged;
            SearchProductInstallation = new ReactiveProperty<KeyValueDtoModel>();
            // Each cascade selector re-runs SetVisibility on change so later sections appear or
            // hide as earlier ones are set or cleared.
            SearchProductInstallation.PropertyChanged += ShouldChangeVisibility;
            SearchProductTemperature = new ReactiveProperty<KeyValueDtoModel>();
            SearchProductTemperature.PropertyChanged += ShouldChangeVisibility;

            SearchProductComponentPercentageAlO = new ReactiveProperty<KeyValueDtoModel>();
            SearchProductComponentPercentageAlO.PropertyChanged += ShouldChangeVisibility;
            SearchProductComponentPercentageSiO = new ReactiveProperty<KeyValueDtoModel>();
            SearchProductComponentPercentageSiO.PropertyChanged += ShouldChangeVisibility;
            SearchProductComponentPercentageCaO = new ReactiveProperty<KeyValueDtoModel>();
            SearchProductComponentPercentageCaO.PropertyChanged += ShouldChangeVisibility;
            SearchProductComponentPercentageFeO = new ReactiveProperty<KeyValueDtoModel>();
            SearchProductComponentPercentageFeO.PropertyChanged += ShouldChangeVisibility;
            SearchProductComponentPercentageMgO = new ReactiveProperty<KeyValueDtoModel>();
            SearchProductComponentPercentageMgO.PropertyChanged += ShouldChangeVisibility;
            SearchProductDontKnowMainComponents =
                new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged);
            SearchProductDontKnowMainComponents.PropertyChanged += ShouldChangeVisibility;

            // These special-characteristic toggles attach no handler; among the characteristics
            // only grain size affects visibility.
            SearchProductSpecialCharacteristicsCoResistant =
                new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged);
            SearchProductSpecialCharacteristicsAlkaliResistant =
                new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged);
            SearchProductSpecialCharacteristicsAbrasionResistant =
                new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged);
            SearchProductSpecialCharacteristicsContactWithLiquidAluminium =
                new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged);
            SearchProductSpecialCharacteristicsQuickDry =
                new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged);
            SearchProductSpecialCharacteristicsGrainSize = new ReactiveProperty<KeyValueDtoModel>();
            SearchProductSpecialCharacteristicsGrainSize.PropertyChanged += ShouldChangeVisibility;

            // Element toggles also attach no handler; they are read only when LoadProducts builds
            // the request.
            SearchProductElementsSiC = new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged);
            SearchProductElementsSiCPercentage = new ReactiveProperty<KeyValueDtoModel>();
            SearchProductElementsCrO = new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged);
            SearchProductElementsZrO = new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged);
            SearchProductElementsC = new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged);

            SearchProductInstallationVisible = new ReactiveProperty<bool>();
            SearchProductTemperatureVisible = new ReactiveProperty<bool>();
            SearchProductMainComponentsVisible = new ReactiveProperty<bool>();
            SearchProductCharacteristicsVisible =
                new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged);
            SearchProductElementsVisible =
                new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged);
            SearchButtonVisible =
                new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged);
            // Each command is subscribed to its private handler, and the subscription is kept for
            // Dispose.
            SearchCommand = new AsyncReactiveCommand();
            _searchCommandSubscription = SearchCommand.Subscribe(SearchCommandApply);

            SwitchSearchPannelCommand = new ReactiveCommand();
            _switchSearchPannelCommandSubscription = SwitchSearchPannelCommand.Subscribe(SwitchSearchPannelCommandApply);

            ToggleFiltersCommand = new ReactiveCommand();
            _toggleFiltersCommandSubscription = ToggleFiltersCommand.Subscribe(ToggleFiltersCommandApply);

            AutocompleteItemSelectCommand = new ReactiveCommand();
            _autocompleteItemSelectCommandSubscription =
                AutocompleteItemSelectCommand.Subscribe(AutocompleteItemSelectCommandApply);

            // Computes the starting visibility: with no type chosen every characteristic section
            // is hidden, while the search button shows because the tab is 1.
            SetVisibility();

            AnalyticsTitle.Value = "Products";

            // Called without awaiting its result, so the constructor returns before initialization
            // finishes.
            InitializeAsync();
        }

        /// <summary>
        /// Stores the title of the chosen autocomplete entry so a later search with identical text
        /// is sent as an exact match.
        /// </summary>
        private void AutocompleteItemSelectCommandApply(object input)
        {
            KeyValueDtoModel selectedItem = input as KeyValueDtoModel;
            this.SelectedAutocompleteItem = selectedItem.Title;
        }

        #endregion

        #region Command

        /// <summary>
        /// Collapses the filter panel first so the results area is shown while the request runs.
        /// </summary>
        private async Task SearchCommandApply(object input)
        {
            ShouldDisplayFiltersContainer.Value = false;
            await LoadProducts();
        }

        /// <summary>
        /// Switches tabs and recomputes visibility, since the search button's rule depends on the
        /// tab.
        /// </summary>
        private void SwitchSearchPannelCommandApply(object input)
        {
            // Convert.ToInt32 accepts a boxed number or a numeric string from the view, e.g. "2"
            // gives 2 and selects the characteristics tab; a null input gives 0.
            SearchTabIndex.Value = Convert.ToInt32(input);
            SetVisibility();
        }

        /// <summary>
        /// Flips the filter panel open or closed on each execution.
        /// </summary>
        private void ToggleFiltersCommandApply()
        {
            ShouldDisplayFiltersContainer.Value = !ShouldDisplayFiltersContainer.Value;
        }

        #endregion

        #region Initialize datas

        /// <summary>
        /// Loads the search option lists when the page is initialized.
        /// </summary>
        public override async Task OnInitializedAsync()
        {
            await RefreshData();
        }

        /// <summary>
        /// Loads the option lists behind a loading dialog, shown before the request and hidden
        /// after it whether or not it succeeded.
        /// </summary>
        public async Task RefreshData()
        {
            _dialogsService.ShowLoading("Loading product search configurations...");
            // Asks for items 0 to 100 with a flag that ignores products outside the user's zone;
            // only the first record is used.
            BaseResponseModel<IEnumerable<ProductSearchFilterDTOModel>> searchFiltersResult =
                await _productsSearchFiltersService.GetItemList(0, 100, CancellationToken,
                    new Dictionary<string, string> { { "ignoreNotUserZoneProducts", "true" } });

            if (searchFiltersResult.IsSuccess)
            {
                // A single filter record carries every option list the page needs.
                ProductSearchFilterDTOModel searchData = searchFiltersResult.Data.ElementAt(0);

                // Appends through the collection's scheduler so the bound view is updated on its
                // own thread. Installation options are not filled here; they come from the chosen
                // product type.
                SearchProductTypes.AddRangeOnScheduler(searchData.ProductTypes);
                SearchProductTemperatures.AddRangeOnScheduler(searchData.ProductTemperatures);
                SearchProductComponentPercentages.AddRangeOnScheduler(searchData.ProductComponentsPercentages);
                SearchProductGrainSizes.AddRangeOnScheduler(searchData.ProductGrainSizes);
                SearchProductSiCPercentages.AddRangeOnScheduler(searchData.ProductSicPercentages);
                AutocompleteProducts.AddRangeOnScheduler(searchData.Products);
            }

            _dialogsService.HideLoading();
        }

        /// <summary>
        /// Builds a search request from the current tab and selections, runs it and fills Products.
        /// The returned value is null; results reach the view through Products and the flags.
        /// </summary>
        public async Task<IEnumerable<ProductsListItemViewModel>> LoadProducts()
        {
            IProductSearchModel searchModel = null;

            // Keyword tab: a request is built only when text has been typed; otherwise searchModel
            // stays null and nothing is sent.
            if (SearchTabIndex.Value == 1)
            {
                if (!string.IsNullOrEmpty(SearchTitleText.Value))
                {
                    // The name is URL-encoded, so for example a space becomes "+". The search is
                    // exact only when the text equals the last picked autocomplete title; with
                    // none picked it is never exact.
                    searchModel = new ProductsSearchByKeywordDTOModel()
                    {
                        SearchMode = "productName",
                        ProductName = System.Web.HttpUtility.UrlEncode(SearchTitleText.Value),
                        Page = 1,
                        ItemsPerPage = 21,
                        IsExactSearch = SearchTitleText.Value.Equals(SelectedAutocompleteItem),
                    };
                }
            }
            else
            {
                // Characteristics tab: always builds a request. Unselected dropdowns send null
                // keys, toggles send their booleans, and SiC sends the chosen percentage key only
                // when its toggle is on, otherwise an empty string.
                searchModel = new ProductsSearchByCharacteristicsDTOModel()
                {
                    Page = 1,
                    ItemsPerPage = 21,
                    SearchMode = "productCharacteristics",
                    ProductType = SearchProductType.Value?.Key,
                    InstallMethod = SearchProductInstallation.Value?.Key,
                    MaxTemperature = SearchProductTemperature.Value?.Key,
                    MainComponents = new ProductsSearchMainComponentsDTOModel()
                    {
                        Al2O3 = SearchProductComponentPercentageAlO.Value?.Key,
                        SiO2 = SearchProductComponentPercentageSiO.Value?.Key,
                        CaO = SearchProductComponentPercentageCaO.Value?.Key,
                        Fe2O3 = SearchProductComponentPercentageFeO.Value?.Key,
                        MgO = SearchProductComponentPercentageMgO.Value?.Key,
                    },
                    DontKnowMainComponents = SearchProductDontKnowMainComponents.Value,
                    SpecialCharacteristics = new ProductsSearchSpecialCharacteristicsDTOModel()
                    {
                        CoResistant = SearchProductSpecialCharacteristicsCoResistant.Value,
                        AlkaliResistant = SearchProductSpecialCharacteristicsAlkaliResistant.Value,
                        AbrasionResistant = SearchProductSpecialCharacteristicsAbrasionResistant.Value,
                        LiquidAluminiumContact = SearchProductSpecialCharacteristicsContactWithLiquidAluminium.Value,
                        QuickDry = SearchProductSpecialCharacteristicsQuickDry.Value,
                        GrainSize = SearchProductSpecialCharacteristicsGrainSize.Value?.Key,
                    },
                    ProductElements = new ProductsSearchProductElementsDTOModel()
                    {
                        SiC = SearchProductElementsSiC.Value ? SearchProductElementsSiCPercentage.Value?.Key : "",
                        Cr2O3 = SearchProductElementsCrO.Value,
                        ZrO2 = SearchProductElementsZrO.Value,
                        C = SearchProductElementsC.Value,
                    }
                };
            }

            // Only a built request clears and refills the results; a keyword search with empty
            // text leaves the previous results and flags as they were.
            if (searchModel != null)
            {
                // Asks the data service for the first page with offset 0 and count 10, alongside
                // the page size of 21 set in the model.
                var searchResponse =
                    await _productsDataService.GetItemListByCriterias(searchModel, 0, 10, CancellationToken);
                // Cleared before the response is checked, so a failed search shows an empty list
                // instead of stale rows.
                Products.Clear();
                // A result needs a non-null, successful response with at least one item; anything
                // else shows the no-results view and clears the too-many flag.
                if (searchResponse != null && searchResponse.IsSuccess && searchResponse.Data.Count() > 0)
                {
                    // Each item is wrapped in a row view model that receives the navigation
                    // service.
                    Products.AddRangeOnScheduler(searchResponse.Data?.Select(x =>
                        new ProductsListItemViewModel(x, _navigationService)));

                    NoResultsVisible.Value = false;
                    // More than 20 items counts as too many: 21 returned sets the flag, 20 clears
                    // it.
                    if (searchResponse.Data.Count() > 20)
                    {
                        TooMuchResultsReturned.Value = true;
                    }
                    else
                    {
                        TooMuchResultsReturned.Value = false;
                    }
                }
                else
                {
                    NoResultsVisible.Value = true;
                    TooMuchResultsReturned.Value = false;
                }

                // A server error message, when present, replaces the default no-results text;
                // otherwise the default text is restored so an old error does not linger.
                if (!String.IsNullOrWhiteSpace(searchResponse?.ErrorMessage))
                {
                    NoResultsViewMessage.Value = searchResponse.ErrorMessage;
                }
                else
                {
                    NoResultsViewMessage.Value = DEFAULT_NO_RESULTS_MESSAGE;
                }
            }

            return null;
        }

        /// <summary>
        /// Runs when a product type is chosen: swaps the installation options for those of the new
        /// type, then recomputes visibility.
        /// </summary>
        void SearchProductType_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SearchProductInstallations.Clear();
            SearchProductInstallations.AddRangeOnScheduler(SearchProductType.Value.ProductInstallations);
            SetVisibility();
        }

        /// <summary>
        /// Shared handler for every cascade selector, since each change needs the same full
        /// recomputation.
        /// </summary>
        void ShouldChangeVisibility(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SetVisibility();
        }

        /// <summary>
        /// Recomputes every visibility flag from top to bottom, each step reading the flag just set
        /// above it, so clearing an early choice hides all later sections. For example, with a type
        /// and installation chosen but no temperature, installation and temperature show while main
        /// components, characteristics and elements stay hidden.
        /// </summary>
        void SetVisibility()
        {
            // Running in this order matters: each following line reads the flag set on the line
            // before it.
            SearchProductInstallationVisible.Value = (SearchProductType.Value != null);
            SearchProductTemperatureVisible.Value =
                (SearchProductInstallationVisible.Value && SearchProductInstallation.Value != null);
            SearchProductMainComponentsVisible.Value =
                (SearchProductTemperatureVisible.Value && SearchProductTemperature.Value != null);
            // Characteristics need at least one oxide percentage or the don't-know box ticked,
            // besides the main components section being visible.
            SearchProductCharacteristicsVisible.Value = (SearchProductMainComponentsVisible.Value &&
                                                         (SearchProductComponentPercentageAlO.Value != null ||
                                                          SearchProductComponentPercentageCaO.Value != null ||
                                                          SearchProductComponentPercentageFeO.Value != null ||
                                                          SearchProductComponentPercentageMgO.Value != null ||
                                                          SearchProductComponentPercentageSiO.Value != null ||
                                                          SearchProductDontKnowMainComponents.Value));
            SearchProductElementsVisible.Value = (SearchProductCharacteristicsVisible.Value &&
                                                  SearchProductSpecialCharacteristicsGrainSize.Value != null);
            // On the characteristics tab the button appears only once a grain size is chosen,
            // which is what makes the elements section visible.
            SearchButtonVisible.Value = SearchProductElementsVisible.Value || SearchTabIndex.Value == 1;
        }

        #endregion

        #region IDisposable Support

        /// <summary>
        /// Detaches the change handlers from the cascade selectors and disposes each property,
        /// collection and command subscription, then the base view model.
        /// </summary>
        public override void Dispose()
        {
            Products?.Dispose();

            SearchProductTypes?.Dispose();
            SearchProductInstallations?.Dispose();
            SearchProductTemperatures?.Dispose();
            SearchProductComponentPercentages?.Dispose();

            SearchTabIndex?.Dispose();
            ShouldDisplayFiltersContainer?.Dispose();
            TooMuchResultsReturned?.Dispose();
            SearchTitleText?.Dispose();
            // Handlers are removed along with their properties so this view model stops receiving
            // their change events.
            SearchProductType.PropertyChanged -= SearchProductType_PropertyChanged;
            SearchProductType?.Dispose();
            SearchProductInstallation.PropertyChanged -= ShouldChangeVisibility;
            SearchProductInstallation?.Dispose();
            SearchProductTemperature.PropertyChanged -= ShouldChangeVisibility;
            SearchProductTemperature?.Dispose();
            SearchProductComponentPercentageAlO.PropertyChanged -= ShouldChangeVisibility;
            SearchProductComponentPercentageAlO?.Dispose();
            SearchProductComponentPercentageCaO.PropertyChanged -= ShouldChangeVisibility;
            SearchProductComponentPercentageCaO?.Dispose();
            SearchProductComponentPercentageFeO.PropertyChanged -= ShouldChangeVisibility;
            SearchProductComponentPercentageFeO?.Dispose();
            SearchProductComponentPercentageMgO.PropertyChanged -= ShouldChangeVisibility;
            SearchProductComponentPercentageMgO?.Dispose();
            SearchProductComponentPercentageSiO.PropertyChanged -= ShouldChangeVisibility;
            SearchProductComponentPercentageSiO?.Dispose();
            SearchProductDontKnowMainComponents.PropertyChanged -= ShouldChangeVisibility;
            SearchProductDontKnowMainComponents?.Dispose();
            SearchProductSpecialCharacteristicsCoResistant?.Dispose();
            SearchProductSpecialCharacteristicsAlkaliResistant?.Dispose();
            SearchProductSpecialCharacteristicsAbrasionResistant?.Dispose();
            SearchProductSpecialCharacteristicsContactWithLiquidAluminium?.Dispose();
            SearchProductSpecialCharacteristicsQuickDry?.Dispose();
            SearchProductSpecialCharacteristicsGrainSize?.Dispose();
            SearchProductSpecialCharacteristicsGrainSize.PropertyChanged -= ShouldChangeVisibility;
            SearchProductElementsSiC?.Dispose();
            SearchProductElementsSiCPercentage?.Dispose();
            SearchProductElementsCrO?.Dispose();
            SearchProductElementsZrO?.Dispose();
            SearchProductElementsC?.Dispose();

            SearchProductInstallationVisible?.Dispose();
            SearchProductTemperatureVisible?.Dispose();
            SearchProductMainComponentsVisible?.Dispose();
            SearchProductCharacteristicsVisible?.Dispose();
            SearchProductElementsVisible?.Dispose();
            SearchButtonVisible?.Dispose();

            // Disposing the subscriptions stops the command handlers from running on later
            // executions.
            _searchCommandSubscription?.Dispose();
            _switchSearchPannelCommandSubscription?.Dispose();
            _toggleFiltersCommandSubscription?.Dispose();
            _autocompleteItemSelectCommandSubscription?.Dispose();
            SearchProductGrainSizes?.Dispose();
            SearchProductSiCPercentages?.Dispose();
            AutocompleteProducts?.Dispose();
            // Base disposal runs last, after this class has released its own state.
            base.Dispose();
        }

        #endregion
    }
}
