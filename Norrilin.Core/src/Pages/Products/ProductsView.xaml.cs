/*
 * Code-behind for the products page. The constructor resolves the data, filter, navigation and
 * dialog services from the IoC container and builds a ProductsViewModel as the binding context. It
 * hooks the two filter buttons so that pressing one shows it as active and the other as inactive.
 * A tapped list row is forwarded to that row's ViewDetailsCommand. Dispose releases the binding
 * context and detaches the Pressed handlers.
 */
using System;
using Autofac;
using Norrilin.Core.Controls;
using Norrilin.Core.Extensions;
using Norrilin.Core.Services;
using Norrilin.Core.Services.Products;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norrilin.Core.Pages.Products
{
    public partial class ProductsView : ContentPage, IDisposable
    {
        public ProductsView()
        {
            InitializeComponent();
            Title = "Products";
            var productsDataService = IoC.Container.Resolve<IProductsDataService>();
            var searchFilterService = IoC.Container.Resolve<IProductsSearchFiltersService>();
            var navigationService = IoC.Container.Resolve<INavigationService>();
            var dialogService = IoC.Container.Resolve<Acr.UserDialogs.IUserDialogs>();
            var vm = new ProductsViewModel(searchFilterService, productsDataService, navigationService, dialogService);

            // These handlers only recolor the buttons. No filtering is done here.
            BtnFilterByTitle.Pressed += this.FilterByTitleCommand;
            BtnFilterByCharacteristics.Pressed += this.FilterByCharacteristicsCommand;

            BindingContext = vm;
        }

        /// <summary>
        /// Each handler sets one button active and the other inactive, so the two buttons stay a
        /// matching pair.
        /// </summary>
        void FilterByCharacteristicsCommand(object sender, EventArgs e)
        {
            setActiveButtonStyle(BtnFilterByCharacteristics);
            setInActiveButtonStyle(BtnFilterByTitle);
        }
        
        void FilterByTitleCommand(object sender, EventArgs e)
        {
            setInActiveButtonStyle(BtnFilterByCharacteristics);
            setActiveButtonStyle(BtnFilterByTitle);
        }

        void setActiveButtonStyle(Button btn)
        {
            btn.BackgroundColor = Color.FromHex("#ee7d0c");
            btn.TextColor = Color.FromHex("#ffffff");
        }
        
        void setInActiveButtonStyle(Button btn)
        {
            btn.BackgroundColor = Color.FromHex("#ffffff");
            btn.TextColor = Color.FromHex("#000000");
        }

        /// <summary>
        /// A tapped item that is not a ProductsListItemViewModel is ignored by the as-cast and null
        /// check.
        /// </summary>
        void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            (e.Item as ProductsListItemViewModel)?.ViewDetailsCommand.Execute();
        }

        /// <summary>
        /// Undoes the constructor's Pressed subscriptions so the buttons no longer hold this page
        /// through its handlers.
        /// </summary>
        public void Dispose()
        {
            this.DisposeBindingContext();
            BtnFilterByTitle.Pressed -= this.FilterByTitleCommand;
            BtnFilterByCharacteristics.Pressed -= this.FilterByCharacteristicsCommand;
        }
    }
}
