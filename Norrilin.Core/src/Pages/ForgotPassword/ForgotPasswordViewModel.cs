/*
 * Collects an email address and asks the user data service to start a password reset, then reports
 * the outcome in an alert. The constructor wires each command to a private handler and keeps the
 * returned subscriptions so Dispose can release them together with the reactive properties. The
 * reset handler reads EmailInput at the moment the command fires, not when the page is built.
 */
using System;
using Reactive.Bindings;
using Acr.UserDialogs;
using Norrilin.Core.Services;
using Norrilin.Core.Pages.Bases;
using Norrilin.Core.Pages.Login;
using Norrilin.Core.Services.Data;
using Norrilin.Core.Model.Authentications;

namespace Norrilin.Core.Pages.ForgotPassword
{
    public class ForgotPasswordViewModel : BaseViewModel
    {
        private readonly IDisposable _resetPasswordCommandSubscription;
        private readonly IDisposable _backToLoginCommandSubscription;
        private readonly INavigationService _navigationService;
        private readonly IUserDataService _userDataService;
        private readonly IUserDialogs _dialogsService;

        public IReactiveProperty<string> EmailInput { get; }
        public ReactiveCommand ResetPasswordCommand { get; }
        public ReactiveCommand BackToLoginCommand { get; }

        public ForgotPasswordViewModel(INavigationService navigationService,
                                       IUserDataService userDataService,
                                       IUserDialogs dialogsService)
        {
            _navigationService = navigationService;
            _userDataService = userDataService;
            _dialogsService = dialogsService;

            EmailInput = new ReactiveProperty<string>();
            ResetPasswordCommand = new ReactiveCommand();
            // The subscription is kept so Dispose can detach the handler; the handler ignores the
            // command parameter and uses EmailInput instead.
            _resetPasswordCommandSubscription = ResetPasswordCommand.Subscribe(ResetPasswordCommandApply);
            BackToLoginCommand = new ReactiveCommand();
            _backToLoginCommandSubscription = BackToLoginCommand.Subscribe(BackToLoginCommandApply);

            AnalyticsTitle.Value = "Forgot password";
            InitializeAsync();
        }

        private void BackToLoginCommandApply()
        {
            _navigationService.Pop();
        }

        /// <summary>
        /// This is async void because it is the command's handler, so nothing awaits it; the base
        /// class's CancellationToken is passed to the request.
        /// </summary>
        private async void ResetPasswordCommandApply(object input)
        {
            var userForgotPassword = new UserForgotPasswordDTOModel
            {
                Email = EmailInput.Value,
            };

            var result = await _userDataService.ResetPassword(userForgotPassword, CancellationToken);

            // A null result counts as failure, and the else branch then alerts with a null message
            // through the null-conditional access.
            if (result != null && result.IsSuccess)
            {
                // On success the page is popped and awaited first, so the alert appears over the
                // page underneath, which is the login page when reached from its forgot-password
                // command.
                await _navigationService.Pop();
                _dialogsService.Alert(result.ErrorMessage, "Forget password");
            }
            else
            {
                _dialogsService.Alert(result?.ErrorMessage, "Forget password");
            }
        }

        public override void Dispose()
        {
            // The properties, commands and subscriptions are all disposed before the base class
            // cleanup runs.
            EmailInput?.Dispose();
            ResetPasswordCommand?.Dispose();
            _resetPasswordCommandSubscription?.Dispose();
            BackToLoginCommand?.Dispose();
            _backToLoginCommandSubscription?.Dispose();
            base.Dispose();
        }
    }
}
