/*
 * Builds a row view from its markup and, on Dispose, passes first its child views and then its
 * binding context to shared extension helpers.
 */
using Norrilin.Core.Extensions;
using Xamarin.Forms;

namespace Norrilin.Core.Pages.Products
{
    public partial class ProductsListItemView : StackLayout,
                                                    System.IDisposable
    {
        public ProductsListItemView()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
            this.DisposeChildren<View>();
            this.DisposeBindingContext();
        }
    }
}
