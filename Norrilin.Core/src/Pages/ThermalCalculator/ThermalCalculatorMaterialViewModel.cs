/*
 * Drives the second step of the thermal calculator: five material rows, each given a product
 * picked in a shared autocomplete modal, an installation method and a thickness, and each movable
 * up or down. Box events open the modal and ask for reordering. The view model remembers which box
 * opened the modal until a product is picked or the modal is closed. Picking a product narrows
 * that box's installation methods to those matching the product. Next turns the completed rows
 * into the search model's Materials and pushes the graph page with that model, and Dispose
 * detaches the box handlers and releases what the constructor created.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Norrilin.Core.Events;
using Norrilin.Core.Model.ThermalCalculator;
using Norrilin.Core.Pages.Bases;
using Norrilin.Core.Services;
using Reactive.Bindings;
using Xamarin.Forms;

namespace Norrilin.Core.Pages.ThermalCalculator
{
    public class ThermalCalculatorMaterialViewModel : BaseViewModel
    {
        /// <summary>
        /// Source of InstallationMethods whenever a product is picked from the modal.
        /// </summary>
        private TCConfugurationsDTOModel _configurationDTOModel;

        /// <summary>
        /// Handed in by the caller; Next fills its Materials and passes this same object on to the
        /// graph page.
        /// </summary>
        private TCSearchDTOModel _searchDTOModel;

        private readonly IDisposable _closeCommandSubscription;

        private readonly IDisposable _selectItemFromAutocompleteViewCommandSubscription;

        private readonly IDisposable _nextCommandSubscription;

        private readonly INavigationService _navigationService;

        public ReactiveCollection<MaterialBoxViewModel> MaterialBoxes { get; }

        public ReactiveCollection<TCProductConfigurationsDTOModel> AutocompleteMaterials { get; }

        public IReactiveProperty<bool> AutocompleteModalVisibility { get; }

        public IReactiveProperty<string> AutocompleteSearchText { get; }

        /// <summary>
        /// The box that raised the show-autocomplete event; null while the modal is closed, and
        /// cleared again by both selecting and closing.
        /// </summary>
        private MaterialBoxViewModel AutocompleteMaterialboxModel { get; set; }

        public ReactiveCommand CloseAutocompleteModalCommand { get; }

        public ReactiveCommand SelectItemFromAutocompleteViewCommand { get; }

        public ReactiveCommand NextCommand { get; }

        public ThermalCalculatorMaterialViewModel(TCConfugurationsDTOModel configurationDTOModel, TCSearchDTOModel searchDTOModel, INavigationService navigationService)
        {
            _navigationService = navigationService;

            // Always five rows; the loop below labels them "1" to "5" in this order.
            MaterialBoxes = new ReactiveCollection<MaterialBoxViewModel>
            {
                new MaterialBoxViewModel(),
                new MaterialBoxViewModel(),
                new MaterialBoxViewModel(),
                new MaterialBoxViewModel(),
                new MaterialBoxViewModel()
            };

            AutocompleteMaterials = new ReactiveCollection<TCProductConfigurationsDTOModel>();
            // Products are added through the collection's scheduler rather than directly.
            AutocompleteMaterials.AddRangeOnScheduler(configurationDTOModel.Products);

            _configurationDTOModel = configurationDTOModel;
            _searchDTOModel = searchDTOModel;

            AutocompleteModalVisibility = new ReactiveProperty<bool>(false);
            AutocompleteSearchText = new ReactiveProperty<string>("");

            int index = 1;
            foreach (var item in MaterialBoxes)
            {
                item.ShouldShowAutocompleteModal += Handle_ShowAutocompleteModal;
                item.ShouldSort += Item_ShouldSort;
                item.Index.Value = index.ToString();
                index += 1;
            }

            NextCommand = new ReactiveCommand();
            _nextCommandSubscription = NextCommand.Subscribe(Next);

            CloseAutocompleteModalCommand = new ReactiveCommand();
            _closeCommandSubscription = CloseAutocompleteModalCommand.Subscribe(CloseAutocomplete);

            SelectItemFromAutocompleteViewCommand = new ReactiveCommand();
            _selectItemFromAutocompleteViewCommandSubscription = SelectItemFromAutocompleteViewCommand.Subscribe(SelectItemFromAutocomplete);

            AnalyticsTitle.Value = "Thermal Calculator Step 2";
            InitializeAsync();
        }

        /// <summary>
        /// Only rows with a material, an installation mode and a non-empty thickness count, so a
        /// partly filled row is dropped silently. With no complete row nothing happens: no page
        /// opens and Materials keeps its earlier value.
        /// </summary>
        private void Next(object input)
        {
            var materials = MaterialBoxes.Where(x => x.SelectedMaterial.Value != null && x.SelectedInstallationMode.Value != null && !string.IsNullOrEmpty(x.Size.Value)).Select(x => new TCMaterialSearchDTOModel
            {
                CommercialCode = x.SelectedMaterial.Value.Key,
                InstallationMethod = x.SelectedInstallationMode.Value.Key,
                Thickness = x.Size.Value
            }).ToList();

            if (materials != null && materials.Count > 0)
            {
                _searchDTOModel.Materials = materials;
                _navigationService.Push(new ThermalCalculatorGraphView(_searchDTOModel), true);
            }
        }

        private void SelectItemFromAutocomplete(object input)
        {
            // Picks the box in MaterialBoxes whose Index matches that of the box that opened the
            // modal.
            var materialBox = MaterialBoxes.Where(x => x.Index == AutocompleteMaterialboxModel.Index).First();
            if (materialBox != null)
            {
                var selectedProduct = input as TCProductConfigurationsDTOModel;
                // Only installation methods whose NbColS contain the picked product's NbCol are
                // offered to that box.
                var installationMethodsChosen = _configurationDTOModel.InstallationMethods.Where(x => x.NbColS.Contains(selectedProduct.NbCol)).ToList();
                materialBox.SetInstallationMethods(installationMethodsChosen);
                materialBox.SelectedMaterial.Value = selectedProduct;
            }

            // The search text is left as it was here, unlike in CloseAutocomplete.
            AutocompleteModalVisibility.Value = false;
            AutocompleteMaterialboxModel = null;
        }

        private void Handle_ShowAutocompleteModal(object sender, EventArgs e)
        {
            // Cleared before the modal shows, so each opening starts with an empty search.
            AutocompleteSearchText.Value = "";
            AutocompleteModalVisibility.Value = true;
            AutocompleteMaterialboxModel = sender as MaterialBoxViewModel;
        }

        private void CloseAutocomplete(object input)
        {
            AutocompleteSearchText.Value = "";
            AutocompleteModalVisibility.Value = false;
            AutocompleteMaterialboxModel = null;
        }

        /// <summary>
        /// EventIndex is used as a 1-based position, like the labels set in the constructor. Up
        /// with EventIndex 3 hands the boxes at zero-based positions 1 and 2 to Swap; up from 1
        /// does nothing. The collection's own order is not changed here.
        /// </summary>
        private void Item_ShouldSort(object sender, TCBoxReorderEventArgs e)
        {
            if (e.EventDirection == Utility.Enums.Direction.Up)
            {
                if (e.EventIndex - 1 > 0)
                {
                    var upper = MaterialBoxes.ElementAt(e.EventIndex - 2);
                    var lower = MaterialBoxes.ElementAt(e.EventIndex - 1);

                    MaterialBoxViewModel.Swap(upper, lower);
                }
            }
            else
            {
                // Down with EventIndex 2 pairs positions 1 and 2; down from 5 does nothing, since
                // Count is five.
                if (e.EventIndex < MaterialBoxes.Count())
                {
                    var lower = MaterialBoxes.ElementAt(e.EventIndex);
                    var upper = MaterialBoxes.ElementAt(e.EventIndex - 1);

                    MaterialBoxViewModel.Swap(upper, lower);
                }
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            // Handlers are detached first, so the boxes keep no event references back to this view
            // model.
            foreach (var item in MaterialBoxes)
            {
                item.ShouldShowAutocompleteModal -= Handle_ShowAutocompleteModal;
                item.ShouldSort -= Item_ShouldSort;
            }

            MaterialBoxes?.Dispose();
            AutocompleteMaterials?.Dispose();
            AutocompleteModalVisibility?.Dispose();
            AutocompleteSearchText?.Dispose();

            _closeCommandSubscription?.Dispose();
            _selectItemFromAutocompleteViewCommandSubscription?.Dispose();
            _nextCommandSubscription?.Dispose();
        }
    }
}
