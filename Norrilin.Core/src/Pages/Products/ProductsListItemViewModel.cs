/*
 * Wraps one product model as a list row. It exposes read-only reactive snapshots of the product's
 * fields and a command that opens the product's detail page. The constructor subscribes
 * ViewDetails to ViewDetailsCommand and keeps that subscription so Dispose can release it along
 * with the properties and the command.
 */
using System;
using Norrilin.Core.Model.Products;
using Norrilin.Core.Services;
using Reactive.Bindings;

namespace Norrilin.Core.Pages.Products
{
    public class ProductsListItemViewModel : IDisposable
    {
        /// <summary>
        /// Kept only so Dispose can detach ViewDetails from the command.
        /// </summary>
        private readonly IDisposable _viewDetailsCommandSubscription;
        /// <summary>
        /// The original model, kept so the detail page is built from the full item and not from the
        /// string and bool snapshots.
        /// </summary>
        protected readonly ProductItemModel Item;

        protected INavigationService NavigationService;

        public IReadOnlyReactiveProperty<string> Title { get; }
        public IReadOnlyReactiveProperty<string> MainComponent { get; }
        public IReadOnlyReactiveProperty<string> MaximumRecommendedTemperature { get; }
        public IReadOnlyReactiveProperty<bool> COResistant { get; }
        public IReadOnlyReactiveProperty<bool> AlkaliResistant { get; }
        public IReadOnlyReactiveProperty<bool> AbrasionResistant { get; }
        public IReadOnlyReactiveProperty<bool> ContactWithLiquidAluminium { get; }
        public IReadOnlyReactiveProperty<bool> QuickDry { get; }

        public ReactiveCommand ViewDetailsCommand { get; }

        public ProductsListItemViewModel(ProductItemModel source, INavigationService navigationService)
        {
            NavigationService = navigationService;
            Title = new ReactiveProperty<string>(source.Title);
            MainComponent = new ReactiveProperty<string>(source.MainComponent);
            // The temperature is turned into a string once here, so the view binds to text rather
            // than the model's value.
            MaximumRecommendedTemperature = new ReactiveProperty<string>(source.MaximumRecommendedTemperature.ToString());
            COResistant = new ReactiveProperty<bool>(source.COResistant);
            AlkaliResistant = new ReactiveProperty<bool>(source.AlkaliResistant);
            AbrasionResistant = new ReactiveProperty<bool>(source.AbrasionResistant);
            ContactWithLiquidAluminium = new ReactiveProperty<bool>(source.ContactWithLiquidAluminium);
            QuickDry = new ReactiveProperty<bool>(source.QuickDry);
            Item = source;
            ViewDetailsCommand = new ReactiveCommand();
            // Every Execute on the command, such as a list tap forwarded by the page, runs
            // ViewDetails.
            _viewDetailsCommandSubscription = ViewDetailsCommand.Subscribe(ViewDetails);
        }

        private void ViewDetails(object param)
        {
            // Each execution builds a new ProductsDetailView from the same stored model.
            NavigationService.Push(new ProductsDetailView(Item), true);
        }

        /// <summary>
        /// Virtual so derived rows can release their own resources; releases the properties, the
        /// command and the command subscription.
        /// </summary>
        public virtual void Dispose()
        {
            Title?.Dispose();
            MainComponent?.Dispose();
            MaximumRecommendedTemperature?.Dispose();
            COResistant?.Dispose();
            AlkaliResistant?.Dispose();
            AbrasionResistant?.Dispose();
            ContactWithLiquidAluminium?.Dispose();
            QuickDry?.Dispose();
            ViewDetailsCommand?.Dispose();
            _viewDetailsCommandSubscription?.Dispose();
        }
    }
}
