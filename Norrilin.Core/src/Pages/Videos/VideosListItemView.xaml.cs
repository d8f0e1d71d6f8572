/*
 * A list row view whose Dispose hands cleanup of its child views and its binding context to shared
 * extension methods.
 */
using System;
using Norrilin.Core.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norrilin.Core.Pages.Videos
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class VideosListItemView : StackLayout, IDisposable
    {
        public VideosListItemView()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
            this.DisposeChildren();
            this.DisposeBindingContext();
        }
    }
}
