/*
 * Code-behind for the thermal calculator's conditions page. It builds its view model from the
 * filters, navigation and dialog services taken from the app container, and binds the page to that
 * view model. Disposing the page releases its content and then its binding context.
 */
using Autofac;
using Norrilin.Core.Events;
using Norrilin.Core.Extensions;
using Norrilin.Core.Services;
using Norrilin.Core.Services.ThermalCalculator;
using System;
using System.ComponentModel;
using System.Reactive.Linq;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norrilin.Core.Pages.ThermalCalculator
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThermalCalculatorConditionView : ContentPage, IDisposable
    {
        public ThermalCalculatorConditionView()
        {
            InitializeComponent();
            this.Title = "Thermal Calculator";

            // Services come from the static container, so the page can be created with no
            // constructor arguments.
            var thermalCalculatorFiltersService = IoC.Container.Resolve<IThermalCalculatorFiltersService>();
            var navigationService = IoC.Container.Resolve<INavigationService>();
            var userDialogs = IoC.Container.Resolve<IUserDialogs>();

            var viewModel = new ThermalCalculatorConditionViewModel(
                thermalCalculatorFiltersService,
                navigationService,
                userDialogs
            );

            this.BindingContext = viewModel;
        }

        public void Dispose()
        {
            this.DisposeContent();
            // The binding context is disposed only after the content.
            this.DisposeBindingContext();
        }



    }
}
