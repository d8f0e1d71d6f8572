/*
 * Opens an account from the inherited profile form. RegisterCommand runs Register, which checks
 * the e-mail, country and company, the e-mail's shape and the terms flag, in that order. It then
 * sends the chosen keys as a UserRegisterDTOModel, and on success tracks a sign-up event and pops
 * back. BackToLoginCommand pops without registering, and GoLegalCommand pushes the legal page.
 * Each command's subscription is kept so that Dispose can end it after the base is released.
 */
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Norrilin.Core.Model.Authentications;
using Norrilin.Core.Pages.Bases;
using Norrilin.Core.Services;
using Norrilin.Core.Services.Data;
using Reactive.Bindings;
using System;
using Norrilin.Core.Pages.Legal;

namespace Norrilin.Core.Pages.Register
{
    public class RegisterViewModel : BaseProfileViewModel
    {
        /// <summary>
        /// Used only to record a sign-up after a successful registration.
        /// </summary>
        private readonly IAnalyticsDataService _analyticsDataService;

        private readonly IDisposable _backToLoginCommandSubscription;

        private readonly IDisposable _registerCommandSubscription;

        private readonly IDisposable _goLegalCommandSubscription;

        public ReactiveCommand BackToLoginCommand { get; }

        public ReactiveCommand RegisterCommand { get; }

        public ReactiveCommand GoLegalCommand { get; }

        /// <summary>
        /// Starts false, and Validate refuses to register until it is true.
        /// </summary>
        public ReactiveProperty<bool> TermsAccepted { get; set; }


        public RegisterViewModel(INavigationService navigationService, IUserDataService userDataService, IUserDialogs dialogsService, IAnalyticsDataService analyticsDataService)
            : base(navigationService, userDataService, dialogsService)
        {
            _analyticsDataService = analyticsDataService;

            BackToLoginCommand = new ReactiveCommand();
            _backToLoginCommandSubscription = BackToLoginCommand.Subscribe(BackToLogin);

            RegisterCommand = new ReactiveCommand();
            _registerCommandSubscription = RegisterCommand.Subscribe(Register);

            GoLegalCommand = new ReactiveCommand();
            _goLegalCommandSubscription = GoLegalCommand.Subscribe(GoLegal);

            TermsAccepted = new ReactiveProperty<bool>();

            AnalyticsTitle.Value = "Register";

            InitializeAsync();
        }

        private void GoLegal()
        {
            // A new LegalView is built on every tap.
            _navigationService.Push(new LegalView(), true);
        }

        public override async Task RefreshData()
        {
            await base.RefreshData();
        }

        /// <summary>
        /// The command argument is ignored; this only pops the current page.
        /// </summary>
        private void BackToLogin(object input)
        {
            _navigationService.Pop(true);
        }

        private async void Register(object input)
        {
            // Shown before validation, so each outcome below hides it.
            _dialogsService.ShowLoading("Registering...");

            if (Validate() == true)
            {
                // Unlike the profile update, no password is sent. The keys are null where nothing
                // is chosen.
                var inUser = new UserRegisterDTOModel
                {
                    Civility = GenderInput.Value?.Key,
                    FirstName = FirstNameInput.Value,
                    LastName = LastNameInput.Value,
                    RegisterEmail = EmailInput.Value,
                    Title = JobTypeInput.Value?.Key,
                    Company = CompanyInput.Value,
                    Country = CountryInput.Value?.Key,
                    Main = MainIndustryInput.Value?.Key
                };

                var result = await _userDataService.Register(inUser, CancellationToken);

                _dialogsService.HideLoading();

                if (result != null && result.IsSuccess == true)
                {
                    // Recorded before the page is popped and the alert is shown.
                    _analyticsDataService.TrackEvent(EventName.SignUp);
                    var user = result.Data;

                    await _navigationService.Pop(true);
                    _dialogsService.Alert("Successful registration! An e-mail with more information has been sent to your e-mail address!", "Registration", "OK");
                }
                else
                {
                    _dialogsService.Alert(result.ErrorMessage, "Registration", "OK");
                }
            }
            else
            {
                _dialogsService.HideLoading();
            }
        }

        private bool Validate()
        {
            // The company is required here, unlike on the profile page.
            if (string.IsNullOrEmpty(EmailInput.Value) || CountryInput.Value == null || string.IsNullOrEmpty(CompanyInput.Value))
            {
                _dialogsService.Alert("Please fill all required fields", "Registration", "OK");
                return false;
            }

            if (!Regex.IsMatch(EmailInput.Value, @"^(?(\"")(\""[^\""]+?\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9]{2,17}))$", RegexOptions.IgnoreCase))
            {
                _dialogsService.Alert("Please fill in a valid e-mail address!", "Registration", "OK");
                return false;
            }

            // Checked last, so a bad e-mail is reported before missing consent.
            if (!TermsAccepted.Value)
            {
                _dialogsService.Alert("Please accept the Legal Notice and Privacy Policy.", "Registration", "OK");
                return false;
            }

            return true;
        }

        public override void Dispose()
        {
            base.Dispose();

            // Each command is disposed together with its subscription, after the base.
            BackToLoginCommand?.Dispose();
            _backToLoginCommandSubscription?.Dispose();

            RegisterCommand?.Dispose();
            _registerCommandSubscription?.Dispose();

            GoLegalCommand?.Dispose();
            _goLegalCommandSubscription?.Dispose();
            TermsAccepted?.Dispose();
        }
    }
}
