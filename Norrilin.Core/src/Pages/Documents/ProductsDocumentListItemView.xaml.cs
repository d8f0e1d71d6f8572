/*
 * A list-row layout built from its XAML that, on Dispose, releases its child views and then its
 * bound data.
 */
using System;
using System.Runtime.CompilerServices;
using Norrilin.Core.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norrilin.Core.Pages.Documents
{
	public partial class ProductsDocumentListItemView : StackLayout, IDisposable
    {
        public ProductsDocumentListItemView()
        {
            // Creates the XAML-declared child views that Dispose later releases.
            InitializeComponent();
        }

        public void Dispose()
        {
            this.DisposeChildren<View>();
            this.DisposeBindingContext();
        }
    }
}
