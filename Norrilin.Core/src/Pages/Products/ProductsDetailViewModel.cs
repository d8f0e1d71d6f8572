/*
 * Shows one product's details and loads that product's downloadable documents. The constructor
 * copies the product fields into read-only reactive properties and then starts InitializeAsync
 * without awaiting it. OnInitializedAsync fetches the product's document entries for the current
 * user and gives each one a stored document type based on its title. It then passes those entries
 * through the documents service and publishes only the documents that have languages.
 * LoadingDownloadsVisible starts true and is cleared on both the success path and the failure
 * path.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Norrilin.Core.Model.Documents;
using Norrilin.Core.Model.Products;
using Norrilin.Core.Pages.Bases;
using Norrilin.Core.Pages.Documents;
using Norrilin.Core.Services;
using Norrilin.Core.Services.Documents;
using Norrilin.Core.Services.Products;
using Norrilin.Core.Utility;
using Reactive.Bindings;

namespace Norrilin.Core.Pages.Products
{
    public class ProductsDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// Product id reused as DocumentId on every document built in OnInitializedAsync, so all of
        /// this product's documents carry the same id.
        /// </summary>
        private int ID;
        /// <summary>
        /// Key sent with the user's NorrilinId to fetch this product's document list.
        /// </summary>
        private string ProductComercialCode { get; }
        private readonly IDocumentsService _documentsService;
        private readonly IProductsDocumentsDataService _productsDocumentsDataService;
        private readonly INavigationService _navigationService;
        private readonly IUserDialogs _dialogsService;
        private readonly IUserSettings _userSettings;

        public IReadOnlyReactiveProperty<string> Title { get; }
        public IReadOnlyReactiveProperty<string> MainComponent { get; }
        public IReadOnlyReactiveProperty<string> MaximumRecommendedTemperature { get; }
        public IReadOnlyReactiveProperty<bool> COResistant { get; }
        public IReadOnlyReactiveProperty<bool> AlkaliResistant { get; }
        public IReadOnlyReactiveProperty<bool> AbrasionResistant { get; }
        public IReadOnlyReactiveProperty<bool> ContactWithLiquidAluminium { get; }
        public IReadOnlyReactiveProperty<bool> QuickDry { get; }
        public ReactiveProperty<bool> LoadingDownloadsVisible { get; }
        public ReactiveCollection<DocumentBaseListItemViewModel> ProductDocuments { get; }

        public ProductsDetailViewModel(
            ProductItemModel item,
            IDocumentsService documentsService,
            IUserDialogs dialogsService,
            IUserSettings userSettings,
            IProductsDocumentsDataService productsDocumentsDataService,
            INavigationService navigationService)
        {
            _documentsService = documentsService;
            _dialogsService = dialogsService;
            _productsDocumentsDataService = productsDocumentsDataService;
            _navigationService = navigationService;
            _userSettings = userSettings;
            ID = item.Id;
            // Each property is a snapshot of the item taken at construction, so later changes to
            // the item do not reach the view.
            Title = new ReactiveProperty<string>(item.Title);
            MainComponent = new ReactiveProperty<string>(item.MainComponent);
            MaximumRecommendedTemperature = new ReactiveProperty<string>(item.MaximumRecommendedTemperature.ToString());
            COResistant = new ReactiveProperty<bool>(item.COResistant);
            AlkaliResistant = new ReactiveProperty<bool>(item.AlkaliResistant);
            AbrasionResistant = new ReactiveProperty<bool>(item.AbrasionResistant);
            ContactWithLiquidAluminium = new ReactiveProperty<bool>(item.ContactWithLiquidAluminium);
            QuickDry = new ReactiveProperty<bool>(item.QuickDry);
            // True until the document request finishes, whether it succeeds or fails.
            LoadingDownloadsVisible = new ReactiveProperty<bool>(true);

            ProductComercialCode = item.ComercialCode;
            ProductDocuments = new ReactiveCollection<DocumentBaseListItemViewModel>();

            AnalyticsTitle.Value = $"Product {item.Title} Detail";
            // Not awaited, so the constructor returns before the documents arrive and
            // ProductDocuments starts out empty.
            InitializeAsync();
        }

        public override async Task OnInitializedAsync()
        {
            var user = _userSettings.GetUser();

            var result = await _productsDocumentsDataService.GetItemListForProduct(ProductComercialCode, user.NorrilinId, CancellationToken);

            if (result.IsSuccess)
            {
                var documentViewModels = new System.Collections.Generic.List<DocumentBaseListItemViewModel>();

                var documents = new System.Collections.Generic.List<DocumentItemModel>();

                foreach (var d in result.Data)
                {
                    Core.Utility.Enums.StoredDocumentType storedDocumentType;
                    // Exact, case-sensitive comparison: a title of "Safety Data Sheet" matches
                    // neither branch and falls through to InstallationGuideline, as does a null or
                    // any other title.
                    if (d.ProductDocumentTitle == "SAFETY DATA SHEET")
                    {
                        storedDocumentType = Core.Utility.Enums.StoredDocumentType.SafetyDatasheet;
                    }
                    else if (d.ProductDocumentTitle == "TECHNICAL DATA SHEET")
                    {
                        storedDocumentType = Core.Utility.Enums.StoredDocumentType.TechnicalDatasheet;
                    }
                    else
                    {
                        storedDocumentType = Core.Utility.Enums.StoredDocumentType.InstallationGuideline;
                    }
                    // Every entry takes the product's Title and ID. The raw document title goes
                    // into Category, so entries are told apart by category and Pdfs.
                    documents.Add(new DocumentItemModel
                    {
                        DocumentId = ID,
                        Title = Title.Value,
                        Category = d.ProductDocumentTitle,
                        StoredDocumentType = storedDocumentType,
                        Pdfs = d.Pdfs
                    });
                }

                // The converted list goes through the documents service, and the documents it
                // returns are the ones turned into list items.
                var pdfList = await _documentsService.DocumentsWithCacheMatches(documents);


                foreach (var document in pdfList)
                {
                    var itemVM = new DocumentBaseListItemViewModel(document, _documentsService, _dialogsService, _navigationService, false);
                    // A document whose Languages is null or empty is dropped and never shown.
                    if (itemVM.Languages != null && itemVM.Languages.Count > 0)
                    {
                        documentViewModels.Add(itemVM);
                    }
                }
                // Filtered items are added in one batch on the collection's scheduler once all of
                // them are built.
                ProductDocuments.AddRangeOnScheduler(documentViewModels);
                LoadingDownloadsVisible.Value = false;
            }
            else
            {
                LoadingDownloadsVisible.Value = false;
                // On failure ProductDocuments stays empty and the service's error message is shown
                // in an alert.
                _dialogsService.Alert(result.ErrorMessage, "Error", "OK");
            }
        }

        /// <summary>
        /// Releases the reactive properties and the document collection that the constructor
        /// created.
        /// </summary>
        public override void Dispose()
        {
            Title?.Dispose();
            MainComponent?.Dispose();
            MaximumRecommendedTemperature?.Dispose();
            COResistant?.Dispose();
            AlkaliResistant?.Dispose();
            AbrasionResistant?.Dispose();
            ContactWithLiquidAluminium?.Dispose();
            QuickDry?.Dispose();
            LoadingDownloadsVisible?.Dispose();
            ProductDocuments?.Dispose();
        }
    }
}
