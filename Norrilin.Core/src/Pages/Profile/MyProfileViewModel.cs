/*
 * Edits the signed-in user's profile on top of the inherited profile form, whose inputs and
 * gender, job type, country and industry choices come from BaseProfileViewModel. RefreshData
 * awaits the base refresh and one pass of the main thread, then fetches the profile and maps each
 * stored key to the matching choice. A failed fetch disables submitting. UpdateProfileCommand runs
 * UpdateProfile, which validates, sends the inputs as a UserUpdateDTOModel with the chosen keys
 * and the passwords, and pops the page on success. Dispose releases the base first, then this
 * class's command, subscription and properties.
 */
using Acr.UserDialogs;
using Norrilin.Core.Model.Authentications;
using Norrilin.Core.Pages.Bases;
using Norrilin.Core.Services;
using Norrilin.Core.Services.Data;
using Reactive.Bindings;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Norrilin.Core.Pages.Profile
{
    public class MyProfileViewModel : BaseProfileViewModel
    {
        /// <summary>
        /// Kept so that Dispose can end the command's subscription to UpdateProfile.
        /// </summary>
        private readonly IDisposable _updateProfileCommandSubscription;

        private IProfileDataService _profileDataService;

        public ReactiveCommand UpdateProfileCommand { get; }

        public IReactiveProperty<string> PasswordInput { get; }

        public IReactiveProperty<string> ConfirmPasswordInput { get; }

        public IReactiveProperty<bool> SubmitEnabled { get; }

        public MyProfileViewModel(INavigationService navigationService, IUserDataService userDataService, IUserDialogs dialogsService, IProfileDataService profileDataService)
            : base(navigationService, userDataService, dialogsService)
        {
            _profileDataService = profileDataService;
            UpdateProfileCommand = new ReactiveCommand();
            _updateProfileCommandSubscription = UpdateProfileCommand.Subscribe(UpdateProfile);

            PasswordInput = new ReactiveProperty<string>();
            ConfirmPasswordInput = new ReactiveProperty<string>();
            // Starts true. This class only ever sets it to false, after a failed profile load, and
            // nothing here turns it back on.
            SubmitEnabled = new ReactiveProperty<bool>(true);

            AnalyticsTitle.Value = "My Profile";
            InitializeAsync();
        }

        public override async Task RefreshData()
        {
            await base.RefreshData();
            // The choices are added on the UI scheduler; let them land before the profile's keys are looked up in them.
            await Xamarin.Forms.Device.InvokeOnMainThreadAsync(() => { });
            // Shown after the base refresh, and hidden once at the end whatever the fetch returns.
            _dialogsService.ShowLoading("Loading profile data...");

            var result = await _profileDataService.GetProfile(CancellationToken);
            if (result.IsSuccess)
            {
                var user = result.Data;
                // The plain text fields are copied straight from the fetched user.
                FirstNameInput.Value = user.FirstName;
                LastNameInput.Value = user.LastName;
                CompanyInput.Value = user.Company;
                EmailInput.Value = user.Email;

                if (!string.IsNullOrEmpty(user.Gender))
                {
                    // Matches by key. A key that is not in the list, for example gender mr when
                    // Genders has no mr, leaves the input null. An empty key leaves the input as
                    // it was.
                    GenderInput.Value = Genders.Where(x => x.Key == user.Gender).FirstOrDefault();
                }

                if (!string.IsNullOrEmpty(user.JobType))
                {
                    JobTypeInput.Value = JobTypes.Where(x => x.Key == user.JobType).FirstOrDefault();
                }

                if (!string.IsNullOrEmpty(user.Country))
                {
                    CountryInput.Value = Countries.Where(x => x.Key == user.Country).FirstOrDefault();
                }

                if (!string.IsNullOrEmpty(user.MainIndustry))
                {
                    MainIndustryInput.Value = Industries.Where(x => x.Key == user.MainIndustry).FirstOrDefault();
                }
            }
            else
            {
                SubmitEnabled.Value = false;
                _dialogsService.Alert("A problem with loading your profile occured and editing option is temporarily disabled. Please check your network connection and try loading this screen again from the side menu!", "Profile", "OK");
            }

            _dialogsService.HideLoading();
        }

        private async void UpdateProfile(object input)
        {
            // Shown before validation, so the failing branch below must hide it too.
            _dialogsService.ShowLoading("Updating profile...");

            if (Validate() == true)
            {
                // The keys come from the chosen items and are null where nothing is chosen. The
                // passwords are sent as typed.
                var inUser = new UserUpdateDTOModel
                {
                    Civility = GenderInput.Value?.Key,
                    FirstName = FirstNameInput.Value,
                    LastName = LastNameInput.Value,
                    RegisterEmail = EmailInput.Value,
                    Title = JobTypeInput.Value?.Key,
                    Company = CompanyInput.Value,
                    Country = CountryInput.Value?.Key,
                    Main = MainIndustryInput.Value?.Key,
                    Password = PasswordInput.Value,
                    ConfirmPassword = ConfirmPasswordInput.Value
                };

                var result = await _profileDataService.UpdateProfile(inUser, CancellationToken);

                _dialogsService.HideLoading();

                // On success the page is popped first, then the alert is shown.
                if (result != null && result.IsSuccess == true)
                {
                    var user = result.Data;

                    await _navigationService.Pop(true);
                    _dialogsService.Alert("Successful profile update!", "Profile update", "OK");
                }
                else
                {
                    _dialogsService.Alert(result.ErrorMessage, "Profile update", "OK");
                }
            }
            else
            {
                _dialogsService.HideLoading();
            }
        }

        private bool Validate()
        {
            // Only the e-mail and the country are required here.
            if (string.IsNullOrEmpty(EmailInput.Value) || CountryInput.Value == null)
            {
                _dialogsService.Alert("Please fill all required fields", "Profile update", "OK");
                return false;
            }

            return true;
        }

        public override void Dispose()
        {
            // Base resources are released first, then the command with its subscription and the
            // properties.
            base.Dispose();

            UpdateProfileCommand?.Dispose();
            _updateProfileCommandSubscription?.Dispose();

            PasswordInput?.Dispose();
            ConfirmPasswordInput?.Dispose();
            SubmitEnabled?.Dispose();
        }
    }
}
