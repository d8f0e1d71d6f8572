/*
 * Signs a user in with email and password and links to the password reset and registration pages.
 * A successful login records an analytics event, stores the returned user in settings, refreshes
 * the SQLite connection resolved from the IoC container, and replaces the application's main page.
 * A failed login shows the error message instead. The three commands are wired in the constructor,
 * and their subscriptions are kept so Dispose can release them with the input properties.
 */
using System;
using Autofac;
using Xamarin.Forms;
using Reactive.Bindings;
using Acr.UserDialogs;
using System.Reactive.Linq;
using Norrilin.Core.Services;
using Norrilin.Core.Contracts;
using Norrilin.Core.Pages.Menu;
using Norrilin.Core.Pages.Bases;
using Norrilin.Core.Pages.Register;
using Norrilin.Core.Services.Data;
using Norrilin.Core.Pages.ForgotPassword;
using Norrilin.Core.Model.Authentications;
using Norrilin.Core.Contracts.Repositories.Locals;

namespace Norrilin.Core.Pages.Login
{
    public class LoginViewModel : BaseViewModel
    {
        private readonly IAnalyticsDataService _analyticsDataService;
        private readonly IDisposable _loginCommandSubscription;
        private readonly IDisposable _forgotPasswordCommandSubscription;
        private readonly IDisposable _signupCommandSubscription;
        private readonly INavigationService _navigationService;
        private readonly IUserDataService _userDataService;
        private readonly IUserDialogs _dialogsService;
        private readonly IUserSettings _userSettings;

        public IReactiveProperty<string> EmailInput { get; }
        public IReactiveProperty<string> PasswordInput { get; }
        public ReactiveCommand LoginCommand { get; }
        public ReactiveCommand ForgotPasswordCommand { get; }
        public ReactiveCommand SignupCommand { get; }

        public LoginViewModel(INavigationService navigationService,
                              IUserDataService userDataService,
                              IUserDialogs dialogsService,
                              IUserSettings userSettings,
                              IAnalyticsDataService analyticsDataService)
        {
            _dialogsService = dialogsService;
            _navigationService = navigationService;
            _userDataService = userDataService;
            _userSettings = userSettings;
            _analyticsDataService = analyticsDataService;

            EmailInput = new ReactiveProperty<string>();
            PasswordInput = new ReactiveProperty<string>();
            LoginCommand = new ReactiveCommand();
            _loginCommandSubscription = LoginCommand.Subscribe(Login);
            ForgotPasswordCommand = new ReactiveCommand();
            _forgotPasswordCommandSubscription = ForgotPasswordCommand.Subscribe(ForgotPasswordCommandApply);
            SignupCommand = new ReactiveCommand();
            _signupCommandSubscription = SignupCommand.Subscribe(Signup);

            AnalyticsTitle.Value = "Login";
            InitializeAsync();
        }

        /// <summary>
        /// This pushes rather than resets the stack, so ForgotPasswordView can come back here by
        /// popping.
        /// </summary>
        private void ForgotPasswordCommandApply()
        {
            _navigationService.Push(new ForgotPasswordView());
        }

        /// <summary>
        /// This is async void because it is the command handler; the inputs are read when the
        /// command fires, not at construction.
        /// </summary>
        private async void Login(object input)
        {
            _dialogsService.ShowLoading("Authenticating!");

            var userLogin = new UserLoginDTOModel
            {
                Email = EmailInput.Value,
                Password = PasswordInput.Value
            };

            var response = await _userDataService.Authenticate(userLogin, CancellationToken);

            // The loading dialog is hidden before the result is checked, so it closes on success
            // and failure alike.
            _dialogsService.HideLoading();

            // A null response is handled as a failure, and the alert then gets a null message.
            if (response != null && response.IsSuccess)
            {
                _analyticsDataService.TrackEvent(EventName.Login);
                // The user is stored before the connection is refreshed and before MainPage is
                // replaced; replacing MainPage discards the current navigation stack, so back
                // navigation no longer reaches this page.
                _userSettings.SetUser(response.Data);
                IoC.Container.Resolve<IAppSQLiteConnection>().RefreshConnection();
                Application.Current.MainPage = new MasterDetailWrapper();
            }
            else
            {
                _dialogsService.Alert(response?.ErrorMessage, "Login");
            }
        }

        /// <summary>
        /// The command parameter is ignored, and registration is pushed onto the stack like the
        /// reset page.
        /// </summary>
        private void Signup(object input)
        {
            _navigationService.Push(new RegisterView());
        }

        public override void Dispose()
        {
            EmailInput?.Dispose();
            PasswordInput?.Dispose();
            LoginCommand?.Dispose();
            _loginCommandSubscription?.Dispose();
            ForgotPasswordCommand?.Dispose();
            _forgotPasswordCommandSubscription?.Dispose();
            SignupCommand?.Dispose();
            _signupCommandSubscription?.Dispose();
        }
    }
}
