/*
 * Builds a product's detail page from the given ProductItemModel: it titles the page with the
 * item, resolves five services from the IoC container, and binds a new ProductsDetailViewModel
 * built from the item and those services.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Autofac;

using Acr.UserDialogs;

using Norrilin.Core.Model.Products;

using Norrilin.Core.Services;
using Norrilin.Core.Services.Products;
using Norrilin.Core.Services.Documents;

using Norrilin.Core.Extensions;

namespace Norrilin.Core.Pages.Products
{
	public partial class ProductsDetailView : ContentPage, IDisposable
	{
        public ProductsDetailView(ProductItemModel item)
        {
            InitializeComponent();

            // A null item throws NullReferenceException here, before any service is resolved.
            Title = item.Title;

            var productsDocsService = IoC.Container.Resolve<IProductsDocumentsDataService>();
            var documentsService = IoC.Container.Resolve<IDocumentsService>();
            var navService = IoC.Container.Resolve<INavigationService>();
            var userDialogs = IoC.Container.Resolve<IUserDialogs>();
            var userSettings = IoC.Container.Resolve<IUserSettings>();
           
            // Argument order must match the view model's constructor, which differs from the order
            // the services were resolved in.
            var vm = new ProductsDetailViewModel(item, documentsService, userDialogs, userSettings, productsDocsService, navService);

            BindingContext = vm;
        }

        /************************************************************************
         * 
         * Cleanup
         * 
         ************************************************************************/

        /// <summary>
        /// Handles cleanup
        /// </summary>
        public void Dispose()
        {
            this.DisposeContent();

            this.DisposeBindingContext();
        }
	}
}
