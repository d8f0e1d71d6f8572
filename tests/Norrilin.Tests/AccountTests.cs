/*
 * Drives the phone app's account flows by sending text commands to a PhoneHost screen and checking
 * the text each command renders. The flows are sign-in, failed sign-in, registration, forgotten
 * password, the profile page, logout, restarts of the servers and the local account store. Stored
 * state is read back through the static IoC.Container, so each such check comes after the screen
 * command that caused it. New accounts get their passwords from the registration mails the stub
 * servers append to mails.jsonl. RegisterThroughThePortal creates an account over HTTP without
 * using the app's form.
 */
using Autofac;
using Norrilin.Core;
using Norrilin.Core.Contracts.Repositories.Locals;
using Norrilin.Core.Models.api.requests;
using Norrilin.Core.Models.database;
using Norrilin.Core.Services;
using Norrilin.Core.Services.Authentication;
using Norrilin.Stubs.Phone;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace Norrilin.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// The controller parameter is left open for callers to fill, e.g. Portal +
        /// "api-profile&amp;action=profile" ends in "controller=api-profile&amp;action=profile".
        /// </summary>
        private const string Portal = "https://customernet.example/?module=website&language=en&controller=";

        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each call yields an address with
        /// no account yet; a reused one would meet the duplicate-account refusal.
        /// </summary>
        private static string NewEmail() => $"new.{Guid.NewGuid():N}@customer.example";

        /// <summary>
        /// Parses each line of mails.jsonl as its own JSON object and keeps the last registration
        /// mail to the address; Last throws when there is none. A test running its own servers
        /// passes their outbox instead of Phone.Outbox.
        /// </summary>
        private static string MailedPassword(string email, string outbox = null) =>
            File.ReadAllLines(Path.Combine(outbox ?? Phone.Outbox, "mails.jsonl")).Select(l => JsonDocument.Parse(l).RootElement)
                .Last(m => m.GetProperty("kind").GetString() == "registration" && m.GetProperty("to").GetString() == email)
                .GetProperty("password").GetString();

        /// <summary>
        /// Returns the screen after the login press, which callers search for the home menu or an
        /// alert.
        /// </summary>
        private static string SignIn(PhoneHost phone, string email, string password)
        {
            phone.Screen.Do($"type EmailInput {email}");
            phone.Screen.Do($"type PasswordInput {password}");
            return phone.Screen.Do("press LoginCommand");
        }

        private static void RegisterThroughThePortal(PhoneHost phone, string email)
        {
            // With disposeHandler false, disposing the client leaves phone.Http usable by the app;
            // Wait blocks until the POST completes, and the doubled braces produce literal JSON
            // braces.
            using (var client = new HttpClient(phone.Http, false))
                Task.Run(() => client.PostAsync(Portal + "api-user&action=register", new StringContent(
                    $"{{\"firstName\":\"Neil\",\"email\":\"{email}\",\"company\":\"Kilns Inc\",\"country\":\"GB\",\"mainIndustry\":\"glass\"}}"))).Wait();
        }

        private static HttpStatusCode ProfileStatus(PhoneHost phone, string token)
        {
            // Sends a chosen bearer token straight to the portal and returns only the status code,
            // so a test can see whether the server still accepts a token the app has dropped.
            using (var client = new HttpClient(phone.Http, false))
            {
                var request = new HttpRequestMessage(HttpMethod.Get, Portal + "api-profile&action=profile");
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                return Task.Run(() => client.SendAsync(request)).Result.StatusCode;
            }
        }

        /// <summary>
        /// After sign-in the connection resolved from the container must be a different object from
        /// the one resolved before, and the stored user must carry the email and a non-empty token.
        /// </summary>
        [Fact]
        public void SignInStoresTheUserAndOpensHome()
        {
            var phone = Phone.Start();
            var connection = IoC.Container.Resolve<IAppSQLiteConnection>().Connection;

            Assert.Contains("list HomeMenuItems:", SignIn(phone, Phone.Email, Phone.Password));
            Assert.NotSame(connection, IoC.Container.Resolve<IAppSQLiteConnection>().Connection);
            var user = IoC.Container.Resolve<IUserSettings>().GetUser();
            Assert.Equal(Phone.Email, user.Email);
            Assert.False(string.IsNullOrEmpty(user.Token));
        }

        /// <summary>
        /// Each case pairs a password with its exact alert; in both the login button stays and the
        /// stored user has no email.
        /// </summary>
        [Theory]
        [InlineData("wrong-password", "[alert] Login: Wrong e-mail or password.")]
        [InlineData("", "[alert] Login: Please enter your e-mail and password.")]
        public void AFailedSignInAlertsTheServersMessageAndStays(string password, string alert)
        {
            var screen = SignIn(Phone.Start(), Phone.Email, password);

            Assert.Contains(alert, screen);
            Assert.Contains("button LoginCommand", screen);
            Assert.Null(IoC.Container.Resolve<IUserSettings>().GetUser().Email);
        }

        /// <summary>
        /// Registering through the form returns to login with a success alert, and the password
        /// mailed to the new address then signs in.
        /// </summary>
        [Fact]
        public void RegisterGoesBackToLoginAndTheNewUserCanSignIn()
        {
            var phone = Phone.Start();
            var email = NewEmail();
            var form = phone.Screen.Do("press SignupCommand");
            Assert.Contains("picker CountryInput: [0:Belgium | 1:France", form);
            Assert.Contains("picker GenderInput: [0:Mr. | 1:Ms. | 2:Mx.]", form);
            foreach (var command in new[] { "pick GenderInput 0", "type FirstNameInput Neil", "type EmailInput " + email,
                                            "pick JobTypeInput 1", "type CompanyInput Kilns Inc", "pick CountryInput 2",
                                            "pick MainIndustryInput 3", "toggle TermsAccepted" })
                phone.Screen.Do(command);

            var screen = phone.Screen.Do("press RegisterCommand");

            Assert.Contains("[alert] Registration: Successful registration!", screen);
            Assert.Contains("button LoginCommand", screen);
            Assert.Contains("list HomeMenuItems:", SignIn(phone, email, MailedPassword(email)));
            var user = IoC.Container.Resolve<IUserSettings>().GetUser();
            // Picker indexes become stored codes: GenderInput 0 (Mr.) is "mr", JobTypeInput 1 is
            // "buyer", CountryInput 2, the entry after Belgium and France, is "DE", and
            // MainIndustryInput 3 is "glass".
            Assert.Equal(("Neil", "mr", "buyer", "DE", "glass"), (user.FirstName, user.Gender, user.JobType, user.Country, user.MainIndustry));
        }

        /// <summary>
        /// Each press reports the next unmet rule: required fields, e-mail format, terms, then the
        /// server's refusal of Phone.Email as an existing account. The form stays open after the
        /// refusal, and the terms link, back and BackToLoginCommand are checked in turn.
        /// </summary>
        [Fact]
        public void RegisterKeepsItsRulesAndShowsTheServersRefusal()
        {
            var phone = Phone.Start();
            phone.Screen.Do("press SignupCommand");
            string Register() => phone.Screen.Do("press RegisterCommand");

            Assert.Contains("[alert] Registration: Please fill all required fields", Register());
            phone.Screen.Do("type EmailInput not-an-email");
            phone.Screen.Do("type CompanyInput Kilns Inc");
            phone.Screen.Do("pick CountryInput 2");
            // With email, company and country filled, the required-field alert no longer appears
            // and the malformed address is reported instead.
            Assert.Contains("[alert] Registration: Please fill in a valid e-mail address!", Register());
            phone.Screen.Do("type EmailInput " + Phone.Email);
            Assert.Contains("[alert] Registration: Please accept the Legal Notice and Privacy Policy.", Register());
            phone.Screen.Do("toggle TermsAccepted");
            var refused = Register();

            Assert.Contains("[alert] Registration: An account with this e-mail address already exists.", refused);
            Assert.Contains("button RegisterCommand", refused);
            Assert.Contains("== Legal Information ==", phone.Screen.Do("tap I accept the Legal Notice and Privacy Policy"));
            Assert.Contains("button RegisterCommand", phone.Screen.Do("back"));
            Assert.Contains("button LoginCommand", phone.Screen.Do("press BackToLoginCommand"));
        }

        /// <summary>
        /// An unknown address keeps the reset page open with the server's message, while a known
        /// one returns to login with a confirmation naming it.
        /// </summary>
        [Fact]
        public void ForgotPasswordReturnsToLoginWithTheServersMessageForAKnownEmail()
        {
            var phone = Phone.Start();
            phone.Screen.Do("press ForgotPasswordCommand");
            phone.Screen.Do("type EmailInput nobody@customer.example");

            var unknown = phone.Screen.Do("press ResetPasswordCommand");
            Assert.Contains("[alert] Forget password: No account uses this e-mail address.", unknown);
            Assert.Contains("button ResetPasswordCommand", unknown);

            phone.Screen.Do("type EmailInput " + Phone.Email);
            var known = phone.Screen.Do("press ResetPasswordCommand");
            Assert.Contains($"[alert] Forget password: An e-mail with instructions to reset your password has been sent to {Phone.Email}.", known);
            Assert.Contains("button LoginCommand", known);

            phone.Screen.Do("press ForgotPasswordCommand");
            Assert.Contains("button LoginCommand", phone.Screen.Do("back"));
        }

        /// <summary>
        /// The portal sends "GB" and "glass", which the profile shows as United Kingdom and Glass;
        /// reopening the page after the update must show the new first name.
        /// </summary>
        [Fact]
        public void MyProfileFillsFromTheServerAndKeepsAChangedName()
        {
            var phone = Phone.Start();
            var email = NewEmail();
            RegisterThroughThePortal(phone, email);
            SignIn(phone, email, MailedPassword(email));
            phone.Screen.Do("menu");

            var profile = phone.Screen.Do("item MenuItems 6");
            Assert.Contains("entry FirstNameInput: Neil", profile);
            Assert.Contains($"entry EmailInput: {email}", profile);
            Assert.Contains("selected: United Kingdom", profile);
            Assert.Contains("selected: Glass", profile);

            phone.Screen.Do("type FirstNameInput Cornelius");
            Assert.Contains("[alert] Profile update: Successful profile update!", phone.Screen.Do("press UpdateProfileCommand"));
            phone.Screen.Do("menu");
            Assert.Contains("entry FirstNameInput: Cornelius", phone.Screen.Do("item MenuItems 6"));
        }

        /// <summary>
        /// Each PhoneHost gets a fresh server on the same outbox and the same phone data folder, so
        /// registering, signing in and opening the profile happen on three server starts. The third
        /// still shows the profile, so both the account and the stored sign-in carried over.
        /// </summary>
        [Fact]
        public void ARegisteredUserAndTheirSessionOutliveRestartsOfTheServers()
        {
            var outbox = Path.Combine(Path.GetTempPath(), "norrilin-restart-" + Guid.NewGuid().ToString("N"));
            var data = Path.Combine(outbox, "phone");
            var email = NewEmail();
            RegisterThroughThePortal(new PhoneHost(Norrilin.Stubs.Phone.Program.StartServer(outbox), data), email);

            var phone = new PhoneHost(Norrilin.Stubs.Phone.Program.StartServer(outbox), data);
            Assert.Contains("list HomeMenuItems:", SignIn(phone, email, MailedPassword(email, outbox)));
            phone = new PhoneHost(Norrilin.Stubs.Phone.Program.StartServer(outbox), data);
            phone.Screen.Do("menu");

            var profile = phone.Screen.Do("item MenuItems 6");
            Assert.Contains($"entry EmailInput: {email}", profile);
            Assert.Contains("entry FirstNameInput: Neil", profile);
        }

        [Fact]
        public void MyProfileUpdateAlertsItsRuleAndTheServersRefusal()
        {
            var phone = Phone.SignedIn();
            phone.Screen.Do("menu");
            phone.Screen.Do("item MenuItems 6");

            phone.Screen.Do("type EmailInput ");
            Assert.Contains("[alert] Profile update: Please fill all required fields", phone.Screen.Do("press UpdateProfileCommand"));
            phone.Screen.Do("type EmailInput " + Phone.Email);
            phone.Screen.Do("type PasswordInput Furnace-2025");
            phone.Screen.Do("type ConfirmPasswordInput Furnace-2026");
            Assert.Contains("[alert] Profile update: The passwords do not match.", phone.Screen.Do("press UpdateProfileCommand"));
        }

        /// <summary>
        /// Overwriting the stored token with "ended" makes the profile load fail, so the page shows
        /// its alert and renders the update button disabled.
        /// </summary>
        [Fact]
        public void AFailedProfileLoadDisablesSubmitWithItsAlert()
        {
            var phone = Phone.SignedIn();
            var settings = IoC.Container.Resolve<IUserSettings>();
            var user = settings.GetUser();
            user.Token = "ended";
            settings.SetUser(user);
            phone.Screen.Do("menu");

            var screen = phone.Screen.Do("item MenuItems 6");

            Assert.Contains("[alert] Profile: A problem with loading your profile occured", screen);
            Assert.Contains("button UpdateProfileCommand: Update profile (disabled)", screen);
        }

        /// <summary>
        /// Each Phone.Start on the same folder reuses its stored state, so a fresh start after
        /// sign-in opens on the home menu. The token is read before menu item 7 logs out, so the
        /// server's 401 for it can be checked afterwards.
        /// </summary>
        [Fact]
        public void LogoutEndsTheSessionAndALaterStartShowsLogin()
        {
            var folder = Path.Combine(Path.GetTempPath(), "norrilin-acct-" + Guid.NewGuid().ToString("N"));
            SignIn(Phone.Start(folder), Phone.Email, Phone.Password);
            Assert.Contains("list HomeMenuItems:", Phone.Start(folder).Screen.Render());
            var token = IoC.Container.Resolve<IUserSettings>().GetUser().Token;
            var phone = Phone.Start(folder);
            phone.Screen.Do("menu");

            Assert.Contains("button LoginCommand", phone.Screen.Do("item MenuItems 7"));
            Assert.Null(IoC.Container.Resolve<IUserSettings>().GetUser().Email);
            Assert.Equal(HttpStatusCode.Unauthorized, ProfileStatus(phone, token));
            Assert.Contains("button LoginCommand", Phone.Start(folder).Screen.Render());
        }

        /// <summary>
        /// Tests the account service from a newly built container rather than through the phone;
        /// XDG_DATA_HOME, which is process-wide, is set first, and Account.db3 appears in that
        /// folder once the services are resolved.
        /// </summary>
        [Fact]
        public async Task TheAccountStoreKeepsSignsOutAndDeletesTheUserRow()
        {
            var folder = Path.Combine(Path.GetTempPath(), "norrilin-acct-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            var builder = new ContainerBuilder();
            builder.RegisterCoreDependencies();
            var container = builder.Build();
            var sqlite = container.Resolve<ISQLiteService>();
            var account = container.Resolve<IAuthenticationService>();
            // Table names come from sqlite_master sorted by name; the check below skips SQLite's
            // own sqlite_ tables.
            async Task<string[]> Tables() => (await sqlite.AsyncConnection.QueryScalarsAsync<string>("SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY name")).ToArray();

            Assert.True(File.Exists(Path.Combine(folder, "Account.db3")));
            Assert.Equal(new[] { "JobList", "SyncConfigurations", "SyncHistory", "UserDetails" }, (await Tables()).Where(t => !t.StartsWith("sqlite_")));
            Assert.False(await account.DeleteAccountAsync());

            // Two sign-ins with the same UserUUID leave one row holding the second FirstName.
            Assert.True(await account.SignInAsync(new SignInLocalRequest { UserDetails = new UserDetails { UserUUID = "NR-1", Email = "a@x.example", FirstName = "Ann" } }));
            Assert.True(await account.SignInAsync(new SignInLocalRequest { UserDetails = new UserDetails { UserUUID = "NR-1", Email = "a@x.example", FirstName = "Anna" } }));
            Assert.Equal("Anna", (await account.GetAccountAsync()).FirstName);
            Assert.Equal(1, await sqlite.AsyncConnection.Table<UserDetails>().CountAsync());

            // Sign-out hides the account but keeps the UserDetails table, whereas
            // DeleteAccountAsync after a new sign-in drops the table.
            await account.SignOutAsync();
            Assert.Null(await account.GetAccountAsync());
            Assert.Contains("UserDetails", await Tables());

            await account.SignInAsync(new SignInLocalRequest { UserDetails = new UserDetails { UserUUID = "NR-2", Email = "b@x.example" } });
            Assert.True(await account.DeleteAccountAsync());
            Assert.DoesNotContain("UserDetails", await Tables());
        }
    }
}
