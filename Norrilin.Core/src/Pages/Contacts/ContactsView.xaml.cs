/*
 * Code-behind for the contacts page. It resolves the contacts services, dialogs and user settings
 * from the IoC container and builds a ContactsViewModel from them as the BindingContext. It also
 * wires taps on the company phone and email labels to the view model's redirect commands. Dispose
 * calls DisposeBindingContext and, on Android, clears the labels' tap handlers.
 */
using System;
using Autofac;
using Norrilin.Core.Extensions;
using Norrilin.Core.Services;
using Norrilin.Core.Services.Contacts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norrilin.Core.Pages.Contacts
{
    public partial class ContactsView : ContentPage, IDisposable
    {
        public ContactsView()
        {
            InitializeComponent();

            Title = "Contacts";

            var contactsConfigurationService = IoC.Container.Resolve<IContactsConfigurationService>();
            var contactsService = IoC.Container.Resolve<IContactsService>();
            var dialogsService = IoC.Container.Resolve<Acr.UserDialogs.IUserDialogs>();
            var userSettings = IoC.Container.Resolve<IUserSettings>();

            var vm = new ContactsViewModel(contactsConfigurationService, contactsService, dialogsService, userSettings);
            BindingContext = vm;


            // The email label gets a tap handler only on Android; the phone label gets one on
            // every platform.
            if (Device.RuntimePlatform == Device.Android)
            {
                // Each lambda reads BindingContext when tapped, so it acts on whichever
                // ContactsViewModel is bound at that moment.
                CompanyEmailLabel.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(() => ((ContactsViewModel)BindingContext).RedirectEmailCommand.Execute())
                });
            }

            CompanyPhoneLabel.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => ((ContactsViewModel)BindingContext).RedirectPhoneCommand.Execute())
            });
        }

        public void Dispose()
        {
            this.DisposeBindingContext();

            if (Device.RuntimePlatform == Device.Android)
            {
                CompanyEmailLabel?.GestureRecognizers.Clear();
                CompanyPhoneLabel?.GestureRecognizers.Clear();
            }
        }
    }
}
