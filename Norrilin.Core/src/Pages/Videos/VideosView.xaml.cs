/*
 * Builds the videos list page and wires it to a VideosViewModel. The view model gets the video,
 * search-filter, navigation and dialog services from the container. Taps on list rows are
 * forwarded to the tapped row's own command.
 */
using Acr.UserDialogs;
using Autofac;
using Norrilin.Core.Services;
using Norrilin.Core.Services.Documents;
using Norrilin.Core.Services.Videos;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norrilin.Core.Pages.Videos
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class VideosView : ContentPage
    {
        public VideosView()
        {
            InitializeComponent();
            
            Title = "Videos";

            var videosService = IoC.Container.Resolve<IVideosService>();
            var searchFilters = IoC.Container.Resolve<IDocumentsSearchFiltersService>();
            var navigationService = IoC.Container.Resolve<INavigationService>();
            var userDialogs = IoC.Container.Resolve<IUserDialogs>();

            var viewModel = new VideosViewModel(
                videosService,
                searchFilters,
                navigationService,
                userDialogs);

            // The binding context is set after InitializeComponent, so the XAML bindings resolve
            // against this view model.
            BindingContext = viewModel;
        }
        
        void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // If the tapped item is not a VideosListItemViewModel, the cast gives null and the tap
            // is ignored.
            var videoModel = e.Item as VideosListItemViewModel;
            videoModel?.ItemTapped.Execute();
        }
    }
}
