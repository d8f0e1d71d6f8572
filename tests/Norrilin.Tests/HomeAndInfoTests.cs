/*
 * End-to-end tests that sign in through Phone.SignedIn, drive the app with text commands sent to
 * phone.Screen.Do, and check the screen text each command returns. They cover the home page, side
 * menu, offline mode, videos, the video player, legal texts and contacts. Two static helpers read
 * live app state directly, the navigation stack depth from the IoC container and the home page's
 * StackLayout. Many assertions match the exact render format, such as "== Title ==" headers,
 * "(disabled)" suffixes and "selected: X" picker endings, so a change to that format breaks them.
 * Tests that go offline switch back online in a finally block so the next test does not start
 * offline.
 */
using Autofac;
using Norrilin.Core;
using Norrilin.Core.Controls;
using Norrilin.Core.Pages.Videos;
using Norrilin.Core.Services;
using Norrilin.Stubs.Phone;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xamarin.Forms;
using Xunit;

namespace Norrilin.Tests
{
    public class HomeAndInfoTests
    {
        /// <summary>
        /// Resolved again on every read, so it reflects the stack after the last command; a depth
        /// of 1 means the page replaced the stack instead of being pushed onto it.
        /// </summary>
        private static int StackDepth => IoC.Container.Resolve<INavigationService>().NavigationStack.Count;

        /// <summary>
        /// The casts hold only while the home page is current; on any other page they throw
        /// InvalidCastException.
        /// </summary>
        private static StackLayout HomeContent => (StackLayout)((ContentPage)Screen.CurrentPage).Content;

        [Fact]
        public void HomeTilesAndEntriesResetTheStackToTheirPage()
        {
            var phone = Phone.SignedIn();
            // Each pair is the control to press and the title its page must render; the tiles and
            // the TappedCommand[n] list rows reach the same pages, e.g. TappedCommand[2] opens
            // Products just as the "Product search" tile does.
            var targets = new[]
            {
                ("My Downloads", "My Downloads"), ("Documents", "Documents"), ("Videos", "Videos"),
                ("Product search", "Products"), ("Thermal calculator", "Thermal Calculator"), ("Contacts", "Contacts"),
                ("TappedCommand[0]", "My Downloads"), ("TappedCommand[1]", "Documents"), ("TappedCommand[2]", "Products"),
                ("TappedCommand[3]", "Thermal Calculator"), ("TappedCommand[4]", "Contacts"),
            };
            foreach (var (button, title) in targets)
            {
                // Every target must reset the stack to one page; menu then GoHomeCommand return
                // home, recognised by its "label title: Videos" line, so each press starts from
                // the same state.
                Assert.StartsWith($"== {title} ==", phone.Screen.Do($"press {button}"));
                Assert.Equal(1, StackDepth);
                phone.Screen.Do("menu");
                Assert.Contains("label title: Videos", phone.Screen.Do("press GoHomeCommand"));
            }
        }

        [Fact]
        public void SideMenuItemsGoHomeAndLegalOpenTheirPages()
        {
            var phone = Phone.SignedIn();
            // Titles are in MenuItems index order, so item i must open titles[i]; for example item
            // 6 opens My Profile.
            var titles = new[] { "My Downloads", "Documents", "Videos", "Products", "Thermal Calculator", "Contacts", "My Profile" };
            for (var i = 0; i < titles.Length; i++)
            {
                phone.Screen.Do("menu");
                Assert.StartsWith($"== {titles[i]} ==", phone.Screen.Do($"item MenuItems {i}"));
                Assert.Equal(1, StackDepth);
            }
            phone.Screen.Do("menu");
            // Legal Information is reached through GoLegalCommand, not through a MenuItems index.
            Assert.StartsWith("== Legal Information ==", phone.Screen.Do("press GoLegalCommand"));
            phone.Screen.Do("menu");
            Assert.Contains("label title: Videos", phone.Screen.Do("press GoHomeCommand"));
        }

        [Fact]
        public void OfflineDisablesAndDimsAllButMyDownloadsUntilBackOnline()
        {
            var phone = Phone.SignedIn();
            try
            {
                // The "offline" command returns the home render. Enabled controls carry no suffix,
                // which the trailing "\n" proves; the Contacts row stays enabled even though the
                // Contacts tile is disabled.
                var home = phone.Screen.Do("offline");
                Assert.Contains("button TappedCommand[0]: My Downloads\n", home);
                Assert.Contains("button TappedCommand[1]: Documents (disabled)", home);
                Assert.Contains("button TappedCommand[3]: Thermal calculator (disabled)", home);
                Assert.Contains("button TappedCommand[4]: Contacts\n", home);
                // Opacity is rounded to one decimal before comparing, so dimmed tiles compare as
                // 0.3; only the first tile keeps full opacity.
                var tiles = HomeContent.Children.OfType<HomeButton>().Select(t => System.Math.Round(t.Opacity, 1));
                Assert.Equal(new[] { 1, 0.3, 0.3, 0.3, 0.3, 0.3 }, tiles);
                // The five list rows are read from their ViewCells; the first and last rows stay
                // at 1 while the middle three are dimmed.
                var rows = HomeContent.Children.OfType<ListView>().Single().TemplatedItems.Select(c => ((ViewCell)c).View.Opacity);
                Assert.Equal(new[] { 1, 0.3, 0.3, 0.3, 1 }, rows);
                Assert.Contains("! Videos is disabled", phone.Screen.Do("press Videos"));
                Assert.Contains("! Contacts is disabled", phone.Screen.Do("press Contacts"));

                // The menu render lists items by index; item 0 must have no suffix, and pressing a
                // disabled item yields a "! ... is disabled" line instead of navigating.
                var menu = phone.Screen.Do("menu");
                Assert.Contains("  [0]\n", menu);
                Assert.Contains("  [2] (disabled)", menu);
                Assert.Contains("  [5] (disabled)", menu);
                Assert.Contains("  [7] (disabled)", menu);
                Assert.Contains("! MenuItems 2 is disabled", phone.Screen.Do("item MenuItems 2"));
                Assert.Contains("! MenuItems 5 is disabled", phone.Screen.Do("item MenuItems 5"));
                Assert.StartsWith("== My Downloads ==", phone.Screen.Do("item MenuItems 0"));

                phone.Screen.Do("menu");
                // Going online while the menu is open must also refresh that open menu, so item 2
                // opens Videos straight away.
                Assert.DoesNotContain("(disabled)", phone.Screen.Do("online"));
                Assert.StartsWith("== Videos ==", phone.Screen.Do("item MenuItems 2"));
                // Goes offline again and returns home, so the next "online" is checked on the home
                // page, where every tile must get back opacity 1.
                phone.Screen.Do("offline");
                phone.Screen.Do("menu");
                phone.Screen.Do("press GoHomeCommand");
                Assert.DoesNotContain("(disabled)", phone.Screen.Do("online"));
                Assert.All(HomeContent.Children.OfType<HomeButton>(), t => Assert.Equal(1, t.Opacity));
                Assert.StartsWith("== Videos ==", phone.Screen.Do("press Videos"));
            }
            finally
            {
                // Restores the connection even when an assertion fails, because the next test runs
                // in the same process.
                phone.Screen.Do("online");
            }
        }

        [Fact]
        public void VideosAreFilteredByCategoryAndPlayTheirYouTubeOrVimeoVideo()
        {
            var phone = Phone.SignedIn();
            // With no filter, the list holds at least six videos and shows no "Load more" entry.
            var videos = phone.Screen.Do("press Videos");
            Assert.Contains("label Title[5]: Reading a thermal calculation", videos);
            Assert.DoesNotContain("Load more", videos);

            // The category picker lists five options; index 4 is Installation.
            Assert.Contains("picker SelectedCategory: [0:All videos | 1:Brochures | 2:Technical articles | 3:Certificates | 4:Installation] selected: All videos",
                phone.Screen.Do("press ToggleFiltersCommand"));
            phone.Screen.Do("pick SelectedCategory 4");
            // The Installation filter leaves exactly three videos (indices 0 to 2), and the search
            // closes the filter panel, so SearchCommand is no longer rendered.
            var installation = phone.Screen.Do("press SearchCommand");
            Assert.Contains("label Title[2]: Laying bricks in a ladle", installation);
            Assert.DoesNotContain("[3]", installation);
            Assert.DoesNotContain("SearchCommand", installation);

            // Opening a video pushes the player, so the stack holds the list and the player (depth
            // 2); its link is the embed form of that video's URL.
            var player = phone.Screen.Do("item ListItems 0");
            Assert.StartsWith("== Casting a demo castable ==", player);
            Assert.Contains("link: https://www.youtube.com/embed/Dem0Cast1ng\n", player);
            Assert.Equal(2, StackDepth);
            // Back returns to the same filtered list, so ListItems 1 is still the second
            // Installation video.
            phone.Screen.Do("back");
            player = phone.Screen.Do("item ListItems 1");
            Assert.StartsWith("== Gunning in a rotary kiln ==", player);
            Assert.Contains("link: https://www.youtube.com/embed/DemoGunn1ng\n", player);

            phone.Screen.Do("back");
            phone.Screen.Do("press ToggleFiltersCommand");
            phone.Screen.Do("pick SelectedCategory 3");
            // Certificates has no videos and shows the empty message; the first Brochures video
            // plays through the Vimeo player URL.
            Assert.Contains("No videos found.", phone.Screen.Do("press SearchCommand"));
            phone.Screen.Do("press ToggleFiltersCommand");
            phone.Screen.Do("pick SelectedCategory 1");
            phone.Screen.Do("press SearchCommand");
            Assert.Contains("link: https://player.vimeo.com/video/100200300", phone.Screen.Do("item ListItems 0"));
        }

        /// <summary>
        /// Watch URLs keep only the v value, short youtu.be links and http embeds become https
        /// embeds, vimeo.com/ID becomes the player URL, and any other host renders the web view
        /// with no link line.
        /// </summary>
        [Theory]
        [InlineData("https://www.youtube.com/watch?v=Ab-1_x&list=PL9", "https://www.youtube.com/embed/Ab-1_x")]
        [InlineData("https://youtu.be/Xy9", "https://www.youtube.com/embed/Xy9")]
        [InlineData("http://www.youtube.com/embed/Em7", "https://www.youtube.com/embed/Em7")]
        [InlineData("https://player.vimeo.com/video/4711", "https://player.vimeo.com/video/4711")]
        [InlineData("https://vimeo.com/815", "https://player.vimeo.com/video/815")]
        [InlineData("https://www.site.example/videos/clip.mp4", null)]
        public void VideoPlayerEmbedsOnlyYouTubeAndVimeoUrls(string url, string embedded)
        {
            var phone = Phone.SignedIn();
            // The push has to run on the app's loop through Loop.Invoke, and RunUntilIdle lets
            // navigation finish before the screen is rendered.
            phone.Loop.Invoke(() => IoC.Container.Resolve<INavigationService>().Push(new MediaPlayerWebView(url, "Clip")));
            phone.RunUntilIdle();
            var screen = phone.Screen.Render();
            Assert.StartsWith("== Clip ==", screen);
            Assert.Contains(embedded == null ? "web webView: \n" : $"web webView: \n  link: {embedded}\n", screen);
        }

        /// <summary>
        /// The first page is laid out under de-DE, where the decimal separator is a comma, yet its
        /// HTML must hold "411.5", so sizes are written without the current culture; the second
        /// page is never laid out and falls back to 100%.
        /// </summary>
        [Fact]
        public void VideoPlayerSizesTheVideoToTheLaidOutPageInAnyLocaleAndElseToTheView()
        {
            var phone = Phone.SignedIn();
            var pages = new MediaPlayerWebView[2];
            var culture = CultureInfo.CurrentCulture;
            phone.Loop.Invoke(() =>
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                pages[0] = new MediaPlayerWebView("https://youtu.be/Xy9", "Clip");
                pages[0].Layout(new Rectangle(0, 0, 411.5, 683.5));
                IoC.Container.Resolve<INavigationService>().Push(pages[0]);
            });
            phone.RunUntilIdle();
            phone.Loop.Invoke(() =>
            {
                // Restores the culture captured before the first Invoke, on the same loop thread
                // where it was changed.
                CultureInfo.CurrentCulture = culture;
                IoC.Container.Resolve<INavigationService>().Push(pages[1] = new MediaPlayerWebView("https://youtu.be/Xy9", "Clip"));
            });
            phone.RunUntilIdle();
            // Reads the HTML of the WebView named "webView"; the cast assumes the page set an
            // HtmlWebViewSource.
            string Html(ContentPage page) => ((HtmlWebViewSource)page.FindByName<WebView>("webView").Source).Html;
            Assert.Contains("width=\"411.5\" height=\"683.5\"", Html(pages[0]));
            Assert.Contains("width=\"100%\" height=\"100%\"", Html(pages[1]));
        }

        [Fact]
        public void LegalShowsTheFirstBundledTextAndTheChosenOne()
        {
            var phone = Phone.SignedIn();
            phone.Screen.Do("menu");
            var legal = phone.Screen.Do("press GoLegalCommand");
            // Legal opens on the first of three documents, and its text is already in the web
            // source.
            Assert.Contains("picker SelectedDocument: [0:Legal notice | 1:Privacy policy | 2:Terms of use] selected: Legal notice", legal);
            Assert.Contains("web SelectedLegalDocumentHtmlSource: Legal notice This app is published", legal);

            // Picking another document replaces the whole HTML rather than appending to it.
            var privacy = phone.Screen.Do("pick SelectedDocument 1");
            Assert.Contains("web SelectedLegalDocumentHtmlSource: Privacy policy The app keeps", privacy);
            Assert.DoesNotContain("This app is published", privacy);
        }

        [Fact]
        public void ContactsPreselectsTheUserOpensTheOfficeAndSendsAMessage()
        {
            var phone = Phone.SignedIn();
            var contacts = phone.Screen.Do("press Contacts");
            // Two country pickers exist, one for the office and one for the contact form, so each
            // is located by the prefix of its own line; both are preselected from the signed-in
            // user's profile.
            Assert.Contains("selected: United Kingdom", contacts.Split('\n').First(l => l.StartsWith("picker SelectedCountry")));
            Assert.Contains("picker SelectedSector: [0:Sales | 1:Technical support] selected: Sales", contacts);
            Assert.Contains("label CompanyPhoneLabel (underlined): +00 1 555 0100", contacts);
            Assert.Contains("label CompanyEmailLabel (underlined): sales.west@office.example", contacts);
            Assert.Contains("picker SelectedTitle: [0:Mr. | 1:Ms. | 2:Mx.] selected: Ms.", contacts);
            Assert.Contains("entry FirstName: Ada", contacts);
            Assert.Contains("selected: United Kingdom", contacts.Split('\n').First(l => l.StartsWith("picker ContactFormCountry")));

            // Tapping the labels opens a tel: link with spaces removed and a mailto: link to the
            // office address shown.
            Assert.Contains("[opened] tel:+0015550100", phone.Screen.Do("tap CompanyPhoneLabel"));
            Assert.Contains("[opened] mailto:sales.west@office.example", phone.Screen.Do("tap CompanyEmailLabel"));

            phone.Screen.Do("type Subject Lining quote");
            phone.Screen.Do("type Message Please call me back.");
            phone.Screen.Do("pick SelectedIndustry 1");
            // Subject, message and industry are not enough; with the question type still unset the
            // submit shows the error alert.
            Assert.Contains("[alert] Message error: Please fill all required fields (OK)", phone.Screen.Do("press SubmitCommand"));

            phone.Screen.Do("pick SelectedQuestionType 2");
            // After a successful send, subject and message return to their placeholders and the
            // industry and question pickers to "-", while the name fields keep the user's data.
            var sent = phone.Screen.Do("press SubmitCommand");
            Assert.Contains("[alert] Message sent: Successful message submission! (OK)", sent);
            Assert.Contains("entry Subject: (Subject)", sent);
            Assert.Contains("editor Message: ()", sent);
            Assert.EndsWith("selected: -", sent.Split('\n').First(l => l.StartsWith("picker SelectedIndustry")));
            Assert.EndsWith("selected: -", sent.Split('\n').First(l => l.StartsWith("picker SelectedQuestionType")));
            Assert.Contains("entry FirstName: Ada", sent);

            // The server appends each received message to contacts.jsonl, one JSON object per
            // line; the outbox is shared by the whole run, so the last matching message is taken.
            var kept = File.ReadAllLines(Path.Combine(Phone.Outbox, "contacts.jsonl")).Select(l => JsonDocument.Parse(l).RootElement)
                .Last(m => m.GetProperty("message").GetString() == "Please call me back.");
            Assert.Equal("Lining quote", kept.GetProperty("subject").GetString());
            // Picker choices are sent as codes, e.g. Ms. becomes "ms", United Kingdom "GB",
            // industry 1 "aluminium" and question type 2 "technical".
            Assert.Equal("ms", kept.GetProperty("title").GetString());
            Assert.Equal(Phone.Email, kept.GetProperty("mail").GetString());
            Assert.Equal("GB", kept.GetProperty("country").GetString());
            Assert.Equal("aluminium", kept.GetProperty("industry").GetString());
            Assert.Equal("technical", kept.GetProperty("type_of_question").GetString());
        }

        /// <summary>
        /// The stored user is changed before Contacts opens: an unlisted country leaves the country
        /// picker at "-" while the title is still chosen, and an unlisted title leaves the title at
        /// "-" while the country is still chosen; the names are filled either way.
        /// </summary>
        [Theory]
        [InlineData("NO", "ms", "selected: -", "Ms.")]
        [InlineData("GB", "dr", "selected: United Kingdom", "-")]
        public void ContactsFillTheNameWhenTheUsersCountryOrTitleIsNotListed(string country, string gender, string countryShown, string titleShown)
        {
            var phone = Phone.SignedIn();
            var settings = IoC.Container.Resolve<IUserSettings>();
            var user = settings.GetUser();
            user.Country = country;
            user.Gender = gender;
            settings.SetUser(user);

            var contacts = phone.Screen.Do("press Contacts");
            Assert.Contains("entry FirstName: Ada", contacts);
            Assert.Contains("entry LastName: Tester", contacts);
            Assert.EndsWith(countryShown, contacts.Split('\n').First(l => l.StartsWith("picker SelectedCountry")));
            Assert.EndsWith($"selected: {titleShown}", contacts.Split('\n').First(l => l.StartsWith("picker SelectedTitle")));
        }

        [Fact]
        public void ContactsTakeThePhoneFromTheCountrysOfficeAndTheMailFromItsSector()
        {
            var phone = Phone.SignedIn();
            phone.Screen.Do("press Contacts");

            // Country index 3 switches both the phone and the mail to that office; sector 1 then
            // changes only the mail to the support address.
            var italy = phone.Screen.Do("pick SelectedCountry 3");
            Assert.Contains("label CompanyPhoneLabel (underlined): +00 2 555 0200", italy);
            Assert.Contains("label CompanyEmailLabel (underlined): sales.south@office.example", italy);

            Assert.Contains("label CompanyEmailLabel (underlined): support.south@office.example", phone.Screen.Do("pick SelectedSector 1"));

            // Changing the country resets the sector to Sales, so the mail shows the new office's
            // sales address, and the tel: link follows the new phone number.
            var germany = phone.Screen.Do("pick SelectedCountry 2");
            Assert.Contains("label CompanyPhoneLabel (underlined): +00 3 555 0300", germany);
            Assert.Contains("picker SelectedSector: [0:Sales | 1:Technical support] selected: Sales", germany);
            Assert.Contains("label CompanyEmailLabel (underlined): sales.central@office.example", germany);
            Assert.Contains("[opened] tel:+0035550300", phone.Screen.Do("tap CompanyPhoneLabel"));
        }
    }
}
