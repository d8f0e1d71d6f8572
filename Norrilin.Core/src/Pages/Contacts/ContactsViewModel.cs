/*
 * Backs the contacts page. It loads the configuration lists of countries, sectors, offices,
 * industries, question types and titles. From the chosen country and sector it derives the company
 * phone and email to show, and it submits a contact form through the contacts service. The phone
 * pipeline reacts to SelectedCountry and resets SelectedSector, which in turn drives the email
 * pipeline, so a country change updates both. OnInitializedAsync loads the lists and then prefills
 * country, sector, title and names from the stored user. Reactive members and command
 * subscriptions are released in Dispose.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Acr.UserDialogs;
using Norrilin.Core.Pages.Bases;
using Norrilin.Core.Model.Contacts;
using Norrilin.Core.Model.Products;
using Reactive.Bindings;
using Xamarin.Forms;
using Norrilin.Core.Services.Contacts;
using Norrilin.Core.Services;

namespace Norrilin.Core.Pages.Contacts
{
    public class ContactsViewModel : BaseViewModel
    {
        readonly IDisposable _submitCommandSubscription;
        readonly IDisposable _redirectEmailCommandSubscription;
        readonly IDisposable _redirectPhoneCommandSubscription;

        readonly IContactsConfigurationService _contactsConfigurationService;
        readonly IContactsService _contactsService;
        readonly IUserDialogs _dialogsService;
        readonly IUserSettings _userSettingsService;

        public ReactiveCollection<ContactsConfigurationsOfficeDTOModel> Offices { get; }
        public ReactiveCollection<KeyValueDtoModel> Countries { get; }
        public ReactiveCollection<KeyValueDtoModel> Sectors { get; }
        public ReactiveCollection<KeyValueDtoModel> Industries { get; }
        public ReactiveCollection<KeyValueDtoModel> QuestionTypes { get; }
        public ReactiveCollection<KeyValueDtoModel> Titles { get; }
        public ReactiveProperty<KeyValueDtoModel> SelectedCountry { get; }
        public ReactiveProperty<KeyValueDtoModel> SelectedSector { get; }
        public ReactiveProperty<KeyValueDtoModel> SelectedIndustry { get; }
        public ReactiveProperty<KeyValueDtoModel> SelectedQuestionType { get; }
        public ReactiveProperty<KeyValueDtoModel> SelectedTitle { get; }
        public ReadOnlyReactiveProperty<string> CompanyPhone { get; }
        public ReadOnlyReactiveProperty<string> CompanyEmail { get; }
        public ReactiveProperty<string> FirstName { get; }
        public ReactiveProperty<string> LastName { get; }
        public ReactiveProperty<string> Subject { get; }
        public ReactiveProperty<KeyValueDtoModel> ContactFormCountry { get; }
        public ReactiveProperty<string> Message { get; }
        public ReactiveCommand SubmitCommand { get; }
        public ReactiveCommand RedirectEmailCommand { get; }
        public ReactiveCommand RedirectPhoneCommand { get; }

        public ContactsViewModel(
            IContactsConfigurationService contactsConfigurationService,
            IContactsService contactsService,
            IUserDialogs dialogsService,
            IUserSettings userSettingsService) 
        {
            _contactsConfigurationService = contactsConfigurationService;
            _contactsService = contactsService;
            _dialogsService = dialogsService;
            _userSettingsService = userSettingsService;


            // The collections are created before the CompanyPhone and CompanyEmail pipelines
            // because those pipelines run once as soon as they are built and read Offices and
            // Sectors. They run then because SelectedCountry and SelectedSector raise their
            // current null value on subscribe.
            Offices = new ReactiveCollection<ContactsConfigurationsOfficeDTOModel>();
            Countries = new ReactiveCollection<KeyValueDtoModel>();
            Sectors = new ReactiveCollection<KeyValueDtoModel>();
            Industries = new ReactiveCollection<KeyValueDtoModel>();
            QuestionTypes = new ReactiveCollection<KeyValueDtoModel>();
            Titles = new ReactiveCollection<KeyValueDtoModel>();


            SelectedCountry = new ReactiveProperty<KeyValueDtoModel>();
            SelectedSector = new ReactiveProperty<KeyValueDtoModel>();
            SelectedIndustry = new ReactiveProperty<KeyValueDtoModel>();
            SelectedQuestionType = new ReactiveProperty<KeyValueDtoModel>();
            SelectedTitle = new ReactiveProperty<KeyValueDtoModel>();

            // On each country change this finds the first office whose Countries list holds the
            // country's key and shows that office's phone. A null country or no matching office
            // gives an empty string, since interpolating null yields "".
            CompanyPhone = SelectedCountry
                .Select(x =>
                {
                    var oficina = Offices.Where(y => x != null && y.Countries.Contains(x.Key)).FirstOrDefault();
                    if (oficina != null && Sectors != null)
                    {
                        // Setting null before the first sector forces a change notification.
                        // ReactiveProperty skips equal values by default, so without this step
                        // CompanyEmail would not be recomputed when the sector object stays the
                        // same. This branch needs Sectors to be non-empty, because First throws
                        // otherwise.
                        SelectedSector.Value = null;
                        SelectedSector.Value = Sectors.First();                        
                    }
                    else
                    {
                        // When no office serves the country, the sector is cleared, which empties
                        // CompanyEmail too.
                        SelectedSector.Value = null;
                    }

                    if (x == null)
                    {
                        return "";
                    }

                    return $"{oficina?.Phone}";
                })
                .ToReadOnlyReactiveProperty();

            // The email shown is the Title of the sector entry, within the matching office, whose
            // Key equals the selected sector's key. It is empty when no sector or country is
            // selected, no office serves the country, or the office has no such sector.
            CompanyEmail = SelectedSector
                .Select(x =>
                {
                    if(x != null && SelectedCountry.Value != null)
                    {
                        var oficina = Offices.Where(y => y.Countries.Contains(SelectedCountry.Value.Key)).FirstOrDefault();
                        if(oficina != null)
                        {
                            return $"{oficina.Sectors.Where(y => y.Key == x.Key).FirstOrDefault()?.Title}";
                        }                        
                    }

                    return "";
                })
                .ToReadOnlyReactiveProperty();

            SubmitCommand = new ReactiveCommand();
            _submitCommandSubscription = SubmitCommand.Subscribe(Submit);

            RedirectPhoneCommand = new ReactiveCommand();
            _redirectPhoneCommandSubscription = RedirectPhoneCommand.Subscribe(RedirectPhone);

            RedirectEmailCommand = new ReactiveCommand();
            _redirectEmailCommandSubscription = RedirectEmailCommand.Subscribe(RedirectEmail);


            ContactFormCountry = new ReactiveProperty<KeyValueDtoModel>();
            FirstName = new ReactiveProperty<string>();
            LastName = new ReactiveProperty<string>();
            Subject = new ReactiveProperty<string>();
            Message = new ReactiveProperty<string>();

            AnalyticsTitle.Value = "Contacts";

            InitializeAsync();
        }

        /// <summary>
        /// Strips all whitespace from the displayed email and opens it as a mailto URI. Any
        /// exception, such as one from building the URI, is swallowed, so a tap never surfaces an
        /// error.
        /// </summary>
        void RedirectEmail()
        {
            try
            {
                if (!string.IsNullOrEmpty(CompanyEmail.Value))
                {
                    var email = Regex.Replace(CompanyEmail.Value, @"\s", "");
                    Device.OpenUri(new Uri($"mailto:{email}"));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Works like RedirectEmail for the phone: for example "1 23 45" becomes tel:12345.
        /// </summary>
        void RedirectPhone()
        {
            try
            {
                if (!string.IsNullOrEmpty(CompanyPhone.Value))
                {
                    var phone = Regex.Replace(CompanyPhone.Value, @"\s", "");
                    Device.OpenUri(new Uri($"tel:{phone}"));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clears only the per-message fields after a successful send; title, names and country
        /// stay filled for the next message.
        /// </summary>
        void CleanForm()
        {
            Subject.Value = "";
            Message.Value = "";
            SelectedIndustry.Value = null;
            SelectedQuestionType.Value = null;
        }

        /// <summary>
        /// All eight required inputs are checked first. Only then is the stored user required,
        /// because its Email becomes the sender address. A missing user gets a generic error alert
        /// instead of a submit.
        /// </summary>
        async void Submit()
        {
            var user = _userSettingsService.GetUser();

            if (
                string.IsNullOrWhiteSpace(SelectedTitle.Value?.Key) ||
                string.IsNullOrWhiteSpace(FirstName.Value) || 
                string.IsNullOrWhiteSpace(LastName.Value) ||
                string.IsNullOrWhiteSpace(Subject.Value) || 
                string.IsNullOrWhiteSpace(Message.Value) ||
                string.IsNullOrWhiteSpace(ContactFormCountry.Value?.Key) || 
                string.IsNullOrWhiteSpace(SelectedIndustry.Value?.Key) ||
                string.IsNullOrWhiteSpace(SelectedQuestionType.Value?.Key))
            {
                _dialogsService.Alert("Please fill all required fields", "Message error", "OK");
            }
            else if (user != null)
            {
                var dto = new ContactsSubmitDTOModel
                {
                    FirstName = FirstName.Value,
                    LastName = LastName.Value,
                    Title = SelectedTitle.Value.Key,
                    Mail = user.Email,
                    Subject = Subject.Value,
                    Message = Message.Value,
                    Country = ContactFormCountry.Value.Key,
                    Industry = SelectedIndustry.Value.Key,
                    TypeOfQuestion = SelectedQuestionType.Value.Key
                };

                // On failure the service's ErrorMessage is shown and the form keeps its contents.
                var response = await _contactsService.Submit(dto, CancellationToken);

                if (response.IsSuccess)
                {
                    _dialogsService.Alert("Successful message submission!", "Message sent", "OK");
                    CleanForm();
                }
                else
                {
                    _dialogsService.Alert(response.ErrorMessage, "Message error", "OK");
                }
            }
            else
            {
                _dialogsService.Alert("An error occured while trying to send your e-mail!", "Messages submit", "OK");
            }
        }

        public override async Task OnInitializedAsync()
        {
            await LoadData();
            await Device.InvokeOnMainThreadAsync(() => { }); // LoadData's lists are filled on the UI thread

            // Prefilling runs only after the lists are loaded, because the user's country and
            // gender are looked up by key in Countries and Titles. A key with no match leaves the
            // selection null.
            var user = _userSettingsService.GetUser();
            if (user != null && !string.IsNullOrEmpty(user.Country))
            {
                var country = Countries.Where(x => x.Key == user.Country).FirstOrDefault();
                // Setting SelectedCountry runs the CompanyPhone pipeline, which sets
                // SelectedSector itself. The lines after it then set the sector to the first one
                // again, whether or not an office matched.
                SelectedCountry.Value = country;
                ContactFormCountry.Value = country;
                SelectedSector.Value = Sectors.FirstOrDefault();
            }

            if (user != null && !string.IsNullOrWhiteSpace(user.Gender))
            {
                // Titles keys are compared with the lowercased gender, so a key containing
                // capitals never matches.
                var gender = Titles.Where(x => x.Key == user.Gender.ToLower()).FirstOrDefault();
                SelectedTitle.Value = gender;
            }

            // Names are assigned even without a user, in which case they become null.
            FirstName.Value = user?.FirstName;
            LastName.Value = user?.LastName;
        }

        public async Task LoadData()
        {
            _dialogsService.ShowLoading("Loading configurations...");            
            // Requests page 1 with 10 items and reads only the first configuration element, so
            // Data must hold at least one.
            var response = await _contactsConfigurationService.GetItemList(1, 10, CancellationToken);
            // On a failed response every list stays empty and no message is shown; only the
            // loading indicator is hidden.
            if (response.IsSuccess)
            {
                Countries.AddRangeOnScheduler(response.Data.ElementAt(0).Countries);
                Sectors.AddRangeOnScheduler(response.Data.ElementAt(0).Sectors);
                Offices.AddRangeOnScheduler(response.Data.ElementAt(0).Offices);
                Industries.AddRangeOnScheduler(response.Data.ElementAt(0).Industries);
                QuestionTypes.AddRangeOnScheduler(response.Data.ElementAt(0).QuestionTypes);
                Titles.AddRangeOnScheduler(response.Data.ElementAt(0).Titles);
            }
            _dialogsService.HideLoading();
        }

        /// <summary>
        /// Disposes the base first, then each collection, reactive property and command
        /// subscription created in the constructor.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            Offices?.Dispose();
            Countries?.Dispose();
            Sectors?.Dispose();
            Industries?.Dispose();
            QuestionTypes?.Dispose();
            Titles?.Dispose();
            SelectedCountry?.Dispose();
            SelectedSector?.Dispose();
            SelectedIndustry?.Dispose();
            SelectedQuestionType?.Dispose();
            SelectedTitle?.Dispose();
            CompanyPhone?.Dispose();
            CompanyEmail?.Dispose();
            FirstName?.Dispose();
            LastName?.Dispose();
            Subject?.Dispose();
            ContactFormCountry?.Dispose();
            Message?.Dispose();
            
            _submitCommandSubscription?.Dispose();
            _redirectEmailCommandSubscription?.Dispose();
            _redirectPhoneCommandSubscription?.Dispose();
        }
    }
}
