/*
 * Hosts the material step page. It builds the material view model from the configuration set and
 * search model handed over by the condition step and binds it. Each autocomplete selection is
 * forwarded to the view model's selection command.
 */
using System;
using Autofac;
using Norrilin.Core.Extensions;
using Norrilin.Core.Services;
using Norrilin.Core.Model.ThermalCalculator;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norrilin.Core.Pages.ThermalCalculator
{
    public partial class ThermalCalculatorMaterialView : ContentPage, IDisposable
    {

        /// <summary>
        /// Getter-only, so it is assigned once, in the constructor.
        /// </summary>
        ThermalCalculatorMaterialViewModel ViewModel
        {
            get;
        }
        public ThermalCalculatorMaterialView(TCConfugurationsDTOModel configurationModel,TCSearchDTOModel searchDTOModel)
        {
            InitializeComponent();
            Title = "Thermal Calculator";
            var navigationService = IoC.Container.Resolve<INavigationService>();
            ViewModel = new ThermalCalculatorMaterialViewModel(configurationModel, searchDTOModel,navigationService);

            BindingContext = ViewModel;
            AutocompleteView.SelectedItemChanged += AutocompleteView_ItemSelected;
        }

        private void AutocompleteView_ItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            // The selected item is passed on unchanged as the command parameter.
            ViewModel.SelectItemFromAutocompleteViewCommand.Execute(args.SelectedItem);
        }

        public void Dispose()
        {
            ViewModel?.Dispose();
            this.DisposeContent();
            this.DisposeBindingContext();
        }
    }
}
