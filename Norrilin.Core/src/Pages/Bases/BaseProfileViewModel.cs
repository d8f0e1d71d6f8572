/*
 * Backs profile forms. It holds the option lists for the gender, job type, country and main
 * industry pickers, plus the bindable values the user enters. On initialization it asks the user
 * data service for the form configuration while a loading dialog is shown, and on success adds
 * each list's options to its collection. Subclasses use the injected navigation, user data and
 * dialog services and may override RefreshData. Dispose releases every collection and input
 * property.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Norrilin.Core.Model.Authentications;
using Norrilin.Core.Model.Bases;
using Norrilin.Core.Model.Products;
using Norrilin.Core.Services;
using Norrilin.Core.Services.Data;
using Reactive.Bindings;

namespace Norrilin.Core.Pages.Bases
{
    public class BaseProfileViewModel : BaseViewModel
    {
        protected readonly INavigationService _navigationService;
        protected readonly IUserDataService _userDataService;
        protected readonly IUserDialogs _dialogsService;

        /// <summary>
        /// All four lists are created once in the constructor and then filled in place; only
        /// Genders has a private setter.
        /// </summary>
        public ReactiveCollection<KeyValueDtoModel> Genders { get; private set; }
        public ReactiveCollection<KeyValueDtoModel> JobTypes { get; }
        public ReactiveCollection<KeyValueDtoModel> Countries { get; }
        public ReactiveCollection<KeyValueDtoModel> Industries { get; }

        public IReactiveProperty<string> FirstNameInput { get; }
        public IReactiveProperty<string> LastNameInput { get; }
        public IReactiveProperty<string> CompanyInput { get; }
        public IReactiveProperty<KeyValueDtoModel> GenderInput { get; }
        public IReactiveProperty<KeyValueDtoModel> JobTypeInput { get; }
        public IReactiveProperty<KeyValueDtoModel> CountryInput { get; }
        public IReactiveProperty<KeyValueDtoModel> MainIndustryInput { get; }
        public IReactiveProperty<string> EmailInput { get; }

        public BaseProfileViewModel(INavigationService navigationService,
                                    IUserDataService userDataService,
                                    IUserDialogs dialogsService)
        {
            _navigationService = navigationService;
            _userDataService = userDataService;
            _dialogsService = dialogsService;

            Genders = new ReactiveCollection<KeyValueDtoModel>();
            Countries = new ReactiveCollection<KeyValueDtoModel>();
            JobTypes = new ReactiveCollection<KeyValueDtoModel>();
            Industries = new ReactiveCollection<KeyValueDtoModel>();

            FirstNameInput = new ReactiveProperty<string>();
            LastNameInput = new ReactiveProperty<string>();
            CompanyInput = new ReactiveProperty<string>();
            GenderInput = new ReactiveProperty<KeyValueDtoModel>();
            CountryInput = new ReactiveProperty<KeyValueDtoModel>();
            JobTypeInput = new ReactiveProperty<KeyValueDtoModel>();
            MainIndustryInput = new ReactiveProperty<KeyValueDtoModel>();
            EmailInput = new ReactiveProperty<string>();
        }

        /// <summary>
        /// Runs from the base InitializeAsync on a thread-pool task, which is why the collection
        /// updates go through AddRangeOnScheduler.
        /// </summary>
        public async override Task OnInitializedAsync()
        {
            await RefreshData();
        }

        public virtual async Task RefreshData()
        {
            // The loading dialog is hidden in the finally block, so it also closes when the
            // service call throws; the exception then propagates to the caller.
            _dialogsService.ShowLoading("Loading field configurations...");

            try
            {
                // Passes the token from BaseViewModel, which Dispose cancels.
                BaseResponseModel<UserProfileFormConfigurationsModel> userConfigurationsDTO = await _userDataService.GetProfileFormConfigurations(CancellationToken);

                // On a failed response nothing is added and no message is shown, so the
                // collections keep what they already had.
                if (userConfigurationsDTO.IsSuccess)
                {
                    UserProfileFormConfigurationsModel userConfigurations = userConfigurationsDTO.Data;

                    // The lists are appended without being cleared, so a second call to
                    // RefreshData adds the options again. AddRangeOnScheduler posts the additions
                    // to the collection's scheduler instead of changing the collection on the
                    // current thread.
                    Genders.AddRangeOnScheduler(userConfigurations.Genders);
                    Countries.AddRangeOnScheduler(userConfigurations.Countries);
                    Industries.AddRangeOnScheduler(userConfigurations.MainIndustries);
                    JobTypes.AddRangeOnScheduler(userConfigurations.JobTypes);
                }
            }
            finally
            {
                _dialogsService.HideLoading();
            }
        }

        public override void Dispose()
        {
            Genders?.Dispose();
            Countries?.Dispose();
            Industries?.Dispose();
            JobTypes?.Dispose();

            GenderInput?.Dispose();
            FirstNameInput?.Dispose();
            LastNameInput?.Dispose();
            JobTypeInput?.Dispose();
            CompanyInput?.Dispose();
            CountryInput?.Dispose();
            MainIndustryInput?.Dispose();
            EmailInput?.Dispose();
        }
    }
}
