/*
 * Extends WebView with a bindable string Uri that binds two-way by default and starts null, with
 * reads and writes going through the BindableProperty store.
 */
using System;
using Xamarin.Forms;

namespace Norrilin.Core.Controls
{
    public class DocumentViewer: WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(DocumentViewer), default(string), BindingMode.TwoWay);


        public string Uri
        {
            get => (string)GetValue( UriProperty );
            set => SetValue( UriProperty, value );
        }

        public DocumentViewer()
        {

        }
    }
}
