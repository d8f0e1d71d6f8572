/*
 * Drives the first thermal calculator step. It loads the configuration sets and exposes their
 * surface types, outside surfaces and inside conditions as pick lists. It also collects the
 * project name and both temperatures. NextCommand checks that every field is filled and packs the
 * chosen keys and the raw temperature text into a TCSearchDTOModel. It then opens the material
 * step modally, passing along the loaded configuration set.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Reactive.Bindings;
using Norrilin.Core.Pages.Bases;
using Norrilin.Core.Pages.Products;
using Norrilin.Core.Model.Products;
using Norrilin.Core.Model.ThermalCalculator;
using Acr.UserDialogs;
using Norrilin.Core.Services;
using static Norrilin.Core.Utility.Enums;
using Norrilin.Core.Services.ThermalCalculator;

namespace Norrilin.Core.Pages.ThermalCalculator
{
    public class ThermalCalculatorConditionViewModel : BaseViewModel
    {

        private readonly IDisposable _nextCommandSubscription;
        private readonly IThermalCalculatorFiltersService _thermalCalculatorFiltersService;
        private readonly INavigationService _navigationService;
        private readonly IUserDialogs _dialogsService;
        /// <summary>
        /// First configuration set from the last successful load. It stays null until then and is
        /// handed to the material step by Next.
        /// </summary>
        private TCConfugurationsDTOModel _thermalCalculatorDTOModel;

        public ReactiveCollection<KeyValueDtoModel> SurfaceTypes { get; }
        public ReactiveCollection<KeyValueDtoModel> OutsideSurfaceTypes { get; }
        public ReactiveCollection<KeyValueDtoModel> InsideConditions { get; }
        public IReactiveProperty<string> ProjectInput { get; }
        public IReactiveProperty<KeyValueDtoModel> SelectedSurfaceType { get; }
        public IReactiveProperty<KeyValueDtoModel> SelectedOutsideCondition { get; }
        public IReactiveProperty<KeyValueDtoModel> SelectedInsideCondition { get; }
        public IReactiveProperty<string> TemperatureInsideInput { get; }
        public IReactiveProperty<string> TemperatureOutsideInput { get; }
        public ReactiveCommand NextCommand { get; }



        public ThermalCalculatorConditionViewModel(IThermalCalculatorFiltersService thermalCalculatorFiltersService, INavigationService navigationService, IUserDialogs dialogsService)
        {
            _thermalCalculatorFiltersService = thermalCalculatorFiltersService;
            _navigationService = navigationService;
            _dialogsService = dialogsService;

            SurfaceTypes = new ReactiveCollection<KeyValueDtoModel>();
            OutsideSurfaceTypes = new ReactiveCollection<KeyValueDtoModel>();
            InsideConditions = new ReactiveCollection<KeyValueDtoModel>();
            ProjectInput = new ReactiveProperty<string>();
            SelectedSurfaceType = new ReactiveProperty<KeyValueDtoModel>();
            SelectedOutsideCondition = new ReactiveProperty<KeyValueDtoModel>();
            SelectedInsideCondition = new ReactiveProperty<KeyValueDtoModel>();
            TemperatureInsideInput = new ReactiveProperty<string>();
            TemperatureOutsideInput = new ReactiveProperty<string>();
            NextCommand = new ReactiveCommand();
            _nextCommandSubscription = NextCommand.Subscribe(Next);

            AnalyticsTitle.Value = "Thermal Calculator Step 1";
            // Runs after every collection and property it may fill has been created.
            InitializeAsync();
        }

        public override async Task OnInitializedAsync()
        {
            await RefreshData();

        }

        public async Task RefreshData()
        {
           
            // The loading dialog is hidden after the request whether it succeeded or not. On
            // failure the pick lists stay as they were.
            _dialogsService.ShowLoading("Loading thermal calculator configurations...");
            var response = await _thermalCalculatorFiltersService.GetItemList(0, 100, CancellationToken);
            if (response.IsSuccess)
            {
                // Only the first configuration set in the response is used, and all three pick
                // lists come from it.
                _thermalCalculatorDTOModel = response.Data.ElementAt(0);
                // AddRangeOnScheduler appends on the collection's scheduler without clearing, so
                // each successful refresh adds to the items already there.
                SurfaceTypes.AddRangeOnScheduler(_thermalCalculatorDTOModel.SurfaceTypes);
                OutsideSurfaceTypes.AddRangeOnScheduler(_thermalCalculatorDTOModel.OutsideSurfaceTypes);
                InsideConditions.AddRangeOnScheduler(_thermalCalculatorDTOModel.InsideConditions);
            }
            _dialogsService.HideLoading();
        }

        void Next(object input)
        {
           
            // If any field is missing, the alert is shown and no navigation happens.
            if (!isValid())
            {
				_dialogsService.Alert("Please fill all required fields", "Missing data", "OK");
                return;
            }
            // Temperatures are passed as entered text, without parsing. Each of the three
            // selections contributes only its Key.
            var searchModel = new TCSearchDTOModel 
            { 
                ProjectName = ProjectInput.Value,
                WallsType = SelectedSurfaceType.Value.Key,
                InsideCondition = SelectedInsideCondition.Value.Key,
                OutsideSurface = SelectedOutsideCondition.Value.Key,
                InsideTemperature = TemperatureInsideInput.Value, 
                OutsideTemperature = TemperatureOutsideInput.Value
            };
			
            // The configuration set goes with the search model, so the next step receives the same
            // loaded data.
            var materialPage = new ThermalCalculatorMaterialView(_thermalCalculatorDTOModel, searchModel);
            _navigationService.Push(materialPage, isModal: true);
        }

        /// <summary>
        /// Only null and empty strings are rejected, so whitespace-only text passes. For example, a
        /// project name of a single space is accepted.
        /// </summary>
        bool isValid()
        {
            return !string.IsNullOrEmpty(ProjectInput.Value) && SelectedSurfaceType.Value != null
                && SelectedInsideCondition.Value != null && SelectedOutsideCondition.Value != null
                && !string.IsNullOrEmpty(TemperatureInsideInput.Value) && !string.IsNullOrEmpty(TemperatureOutsideInput.Value);
        }

        /// <summary>
        /// Disposes the collections, properties and command subscription created in the
        /// constructor.
        /// </summary>
        public override void Dispose()
        {
            SurfaceTypes?.Dispose();
            OutsideSurfaceTypes?.Dispose();
            InsideConditions?.Dispose();
            ProjectInput?.Dispose();
            SelectedSurfaceType?.Dispose();
            SelectedOutsideCondition?.Dispose();
            SelectedInsideCondition?.Dispose();
            TemperatureInsideInput?.Dispose();
            TemperatureOutsideInput?.Dispose();
            _nextCommandSubscription?.Dispose();
        }

    }
}
