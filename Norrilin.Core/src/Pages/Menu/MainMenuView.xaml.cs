/*
 * Menu layout that runs a tapped item's action and, on disposal, disposes its children and then
 * its binding context.
 */
using System;
using Norrilin.Core.Extensions;
using Xamarin.Forms;

namespace Norrilin.Core.Pages.Menu
{
    public partial class MainMenuView : StackLayout, IDisposable
    {
        public MainMenuView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Items that are not MainMenuItemViewModel, or have a null Tapped, are silently ignored.
        /// </summary>
        void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            (e.Item as MainMenuItemViewModel)?.Tapped?.Execute();
        }

        public void Dispose()
        {
            this.DisposeChildren();
            this.DisposeBindingContext();
        }
    }
}
