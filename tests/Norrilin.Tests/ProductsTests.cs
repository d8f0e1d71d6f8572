/*
 * End-to-end tests of product search, the characteristics filter, product details and their data
 * sheets, driven through text commands on a signed-in app. The helpers chain: Products opens the
 * search page, Detail adds a name search and opens the first hit, Characteristics fills the first
 * three pickers, and MyDownloadsOfType filters My Downloads by document type. Each helper leaves
 * the app on the page it reached, so later commands continue from there. Picker and result indices
 * depend on the product data the server returns, so a change to that data shifts the expected
 * titles.
 */
using Norrilin.Stubs.Phone;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xunit;

namespace Norrilin.Tests
{
    public class ProductsTests
    {
        private static PhoneHost Products()
        {
            var phone = Phone.SignedIn();
            phone.Screen.Do("press Product search");
            return phone;
        }

        private static PhoneHost Detail(string name)
        {
            // Assumes the wanted product is the first hit of a partial name search.
            var phone = Products();
            phone.Screen.Do($"type SearchTitleText {name}");
            phone.Screen.Do("press SearchCommand");
            phone.Screen.Do("item Products 0");
            return phone;
        }

        /// <summary>
        /// Reads the button straight from the current page, so it only works while the search page
        /// is showing.
        /// </summary>
        private static Color Background(string button) =>
            ((ContentPage)Screen.CurrentPage).FindByName<Button>(button).BackgroundColor;

        private static string Characteristics(PhoneHost phone, string type, string installation, string temperature)
        {
            // The pickers are picked in this order because each one appears only after the
            // previous one is chosen; the render after the last pick is returned.
            phone.Screen.Do("press BtnFilterByCharacteristics");
            phone.Screen.Do($"pick SearchProductType {type}");
            phone.Screen.Do($"pick SearchProductInstallation {installation}");
            return phone.Screen.Do($"pick SearchProductTemperature {temperature}");
        }

        private static string MyDownloadsOfType(PhoneHost phone, int type)
        {
            // Menu item 0 opens My Downloads; its filter uses document type indices.
            phone.Screen.Do("menu");
            phone.Screen.Do("item MenuItems 0");
            phone.Screen.Do("press ToggleFiltersCommand");
            phone.Screen.Do($"pick SelectedDocumentType {type}");
            return phone.Screen.Do("press SearchCommand");
        }

        [Fact]
        public void ConfigurationsFillThePickersAndTheAutocompleteAndTheTabsSwitchWithTheirStyles()
        {
            var phone = Products();

            // Typing shows autocomplete suggestions listed by index, while the characteristics
            // pickers stay hidden on the title tab.
            var screen = phone.Screen.Do("type SearchTitleText gun");
            Assert.Contains("text: Demo Gun Mix DG-50\n  [1]\ntext: Demo Gun Mix DG-88 Mag", screen);
            Assert.DoesNotContain("SearchProductType", screen);

            // The characteristics tab hides the name entry and the search button; the active tab
            // is orange and the other white.
            screen = phone.Screen.Do("press BtnFilterByCharacteristics");
            Assert.Contains("picker SearchProductType: [0:Castables | 1:Gunning mixes | 2:Ramming mixes | 3:Bricks | 4:Insulating materials] selected: -", screen);
            Assert.DoesNotContain("_entry", screen);
            Assert.DoesNotContain("SearchCommand", screen);
            Assert.Equal(Color.FromHex("#ee7d0c"), Background("BtnFilterByCharacteristics"));
            Assert.Equal(Color.FromHex("#ffffff"), Background("BtnFilterByTitle"));

            // Going back to the name tab keeps the typed text and swaps the colours back.
            screen = phone.Screen.Do("press BtnFilterByTitle");
            Assert.Contains("entry _entry: gun", screen);
            Assert.Contains("button SearchCommand: Search", screen);
            Assert.Equal(Color.FromHex("#ee7d0c"), Background("BtnFilterByTitle"));
            Assert.Equal(Color.FromHex("#ffffff"), Background("BtnFilterByCharacteristics"));
        }

        [Fact]
        public void APickedNameSearchesExactlyATypedPartPartiallyAndAnEmptyNameNothing()
        {
            var phone = Products();

            // An empty name runs no search, so neither results nor the no-results message appear.
            var screen = phone.Screen.Do("press SearchCommand");
            Assert.DoesNotContain("Title[0]", screen);
            Assert.DoesNotContain("NoResultsViewMessage", screen);

            phone.Screen.Do("press ToggleFiltersCommand");
            phone.Screen.Do("type SearchTitleText Gun");
            screen = phone.Screen.Do("press SearchCommand");
            Assert.Contains("label Title[0]: Demo Gun Mix DG-50", screen);
            Assert.Contains("label Title[1]: Demo Gun Mix DG-88 Mag", screen);
            Assert.Contains("label MainComponent[1]: Main component: Magnesia", screen);
            Assert.Contains("label MaximumRecommendedTemperature[1]: Maximum recommended temperature: 1700 °C", screen);

            phone.Screen.Do("press ToggleFiltersCommand");
            // Picking suggestion 0 fills the entry with the full name, and a picked name is
            // searched exactly, so DT-10 and others are not listed.
            phone.Screen.Do("type SearchTitleText DT-1");
            screen = phone.Screen.Do("item SearchTitleText 0");
            Assert.Contains("entry _entry: Demo Trial Block DT-1", screen);
            screen = phone.Screen.Do("press SearchCommand");
            Assert.Contains("label Title[0]: Demo Trial Block DT-1", screen);
            Assert.DoesNotContain("Title[1]", screen);
        }

        [Fact]
        public void TheSameNameTypedOrPickedThenChangedSearchesPartially()
        {
            var phone = Products();

            // The same full name typed by hand is searched partially, so DT-10 is found too.
            phone.Screen.Do("type SearchTitleText Demo Trial Block DT-1");
            var screen = phone.Screen.Do("press SearchCommand");
            Assert.Contains("label Title[1]: Demo Trial Block DT-10", screen);

            phone.Screen.Do("press ToggleFiltersCommand");
            // Editing the text after picking a suggestion turns the search partial again, so ten
            // results come back and Title[9] is DT-9.
            phone.Screen.Do("item SearchTitleText 0");
            phone.Screen.Do("type SearchTitleText Demo Trial Block DT-");
            screen = phone.Screen.Do("press SearchCommand");
            Assert.Contains("label Title[9]: Demo Trial Block DT-9", screen);
        }

        [Fact]
        public void ACharacteristicsSearchSendsEveryChosenValue()
        {
            var phone = Products();
            // Type, installation, temperature, alumina share, grain size and two switches together
            // narrow the results to one product.
            Characteristics(phone, "0", "1", "2");
            phone.Screen.Do("pick SearchProductComponentPercentageAlO 3");
            phone.Screen.Do("pick SearchProductSpecialCharacteristicsGrainSize 1");
            phone.Screen.Do("toggle SearchProductSpecialCharacteristicsAbrasionResistant");
            phone.Screen.Do("toggle SearchProductSpecialCharacteristicsQuickDry");

            var screen = phone.Screen.Do("press SearchCommand");
            Assert.Contains("label Title[0]: Demo Castable DC-60 LC", screen);
            Assert.DoesNotContain("Title[1]", screen);

            phone.Screen.Do("press ToggleFiltersCommand");
            // Adding the SiC element with a share also reaches the search and leaves no match,
            // proving every chosen value is sent.
            phone.Screen.Do("toggle SearchProductElementsSiC");
            phone.Screen.Do("pick SearchProductElementsSiCPercentage 1");
            screen = phone.Screen.Do("press SearchCommand");
            Assert.DoesNotContain("Title[0]", screen);
            Assert.Contains("label NoResultsViewMessage: No product matches your search.", screen);
        }

        [Fact]
        public void ProductsWithoutAGrainSizeAreFoundWhicheverGrainSizeIsChosen()
        {
            var phone = Products();
            // With main components left unknown, grain size 2 still returns three bricks,
            // including ones that have no grain size.
            Characteristics(phone, "3", "0", "0");
            phone.Screen.Do("toggle SearchProductDontKnowMainComponents");
            phone.Screen.Do("pick SearchProductSpecialCharacteristicsGrainSize 2");

            var screen = phone.Screen.Do("press SearchCommand");
            Assert.Contains("label Title[0]: Demo Brick DB-42 Fireclay", screen);
            Assert.Contains("label Title[2]: Demo Brick DB-66 Cr", screen);
            Assert.DoesNotContain("Title[3]", screen);
        }

        [Fact]
        public void TheCharacteristicsAppearInOrderAndTheSearchButtonOnlyWhenComplete()
        {
            var phone = Products();
            phone.Screen.Do("press BtnFilterByCharacteristics");

            // Choosing a type fills the installation picker with that type's options and keeps the
            // temperature picker hidden.
            var screen = phone.Screen.Do("pick SearchProductType 1");
            Assert.Contains("picker SearchProductInstallation: [0:Gunning | 1:Shotcreting] selected: -", screen);
            Assert.DoesNotContain("SearchProductTemperature", screen);

            screen = phone.Screen.Do("pick SearchProductInstallation 0");
            Assert.Contains("picker SearchProductTemperature:", screen);
            Assert.DoesNotContain("SearchProductComponentPercentageAlO", screen);

            // After the temperature, the main-component switch appears; toggling it shows the
            // grain size picker but not yet the elements or search button.
            screen = phone.Screen.Do("pick SearchProductTemperature 0");
            Assert.Contains("switch SearchProductDontKnowMainComponents: off", screen);
            Assert.DoesNotContain("SearchProductSpecialCharacteristicsGrainSize", screen);

            screen = phone.Screen.Do("toggle SearchProductDontKnowMainComponents");
            Assert.Contains("picker SearchProductSpecialCharacteristicsGrainSize:", screen);
            Assert.DoesNotContain("SearchProductElementsSiC", screen);
            Assert.DoesNotContain("SearchCommand", screen);

            // Picking the grain size completes the form: the element switches and the search
            // button appear.
            screen = phone.Screen.Do("pick SearchProductSpecialCharacteristicsGrainSize 0");
            Assert.Contains("switch SearchProductElementsC: off", screen);
            Assert.Contains("button SearchCommand: Search", screen);

            // Changing the type resets the chain: installation shows only the new type's option at
            // "-" and everything after it is hidden again.
            screen = phone.Screen.Do("pick SearchProductType 3");
            Assert.Contains("picker SearchProductInstallation: [0:Laying] selected: -", screen);
            Assert.DoesNotContain("SearchProductTemperature", screen);
            Assert.DoesNotContain("SearchCommand", screen);
        }

        [Fact]
        public void MoreThan20ResultsSetTheTooManyFlagAndFewerOrNoneClearIt()
        {
            var phone = Products();

            phone.Screen.Do("type SearchTitleText Demo");
            var screen = phone.Screen.Do("press SearchCommand");
            // Title[20] is the 21st result, and more than 20 results set the too-many message.
            Assert.Contains("label Title[20]: Demo Trial Block DT-9", screen);
            Assert.Contains("label: Too many results returned. Please refine your search!", screen);

            phone.Screen.Do("press ToggleFiltersCommand");
            phone.Screen.Do("type SearchTitleText Demo Trial");
            // Ten results clear the flag, and a search with no results clears it as well after it
            // was set again.
            screen = phone.Screen.Do("press SearchCommand");
            Assert.Contains("label Title[9]: Demo Trial Block DT-9", screen);
            Assert.DoesNotContain("Too many results", screen);

            phone.Screen.Do("press ToggleFiltersCommand");
            phone.Screen.Do("type SearchTitleText Demo");
            Assert.Contains("Too many results", phone.Screen.Do("press SearchCommand"));
            phone.Screen.Do("press ToggleFiltersCommand");
            phone.Screen.Do("type SearchTitleText zirconium");
            screen = phone.Screen.Do("press SearchCommand");
            Assert.Contains("No product matches your search.", screen);
            Assert.DoesNotContain("Too many results", screen);
        }

        [Fact]
        public void ADetailListsTheProductsDataSheetsToDownloadOpenAndFindInMyDownloads()
        {
            // The detail lists three data sheets, each with its own language picker left at "-".
            var phone = Detail("DG-50");

            var screen = phone.Screen.Render();
            Assert.Contains("== Demo Gun Mix DG-50 ==", screen);
            Assert.Contains("label MainComponent: Main component: Alumina-silica", screen);
            Assert.Contains("label: Alkali resistant", screen);
            Assert.Contains("label Category[0]: SAFETY DATA SHEET", screen);
            Assert.Contains("label Category[1]: TECHNICAL DATA SHEET\npicker SelectedLanguage[1]: [0:English | 1:French] selected: -", screen);
            Assert.Contains("label Category[2]: INSTALLATION GUIDELINE", screen);

            // French for sheet 1 enables the download, which then shows Open; opening renders the
            // stored file's path ending in _fr.pdf, and the file must start with %PDF.
            phone.Screen.Do("pick SelectedLanguage[1] 1");
            Assert.Contains("button OpenCommand[1]: Open", phone.Screen.Do("press DownloadCommand[1]"));
            screen = phone.Screen.Do("press OpenCommand[1]");
            var file = Regex.Match(screen, @"document DocumentViewer: (\S+_fr\.pdf)").Groups[1].Value;
            Assert.StartsWith("%PDF", File.ReadAllText(file));

            // The downloaded sheet is then listed in My Downloads under document type 3.
            screen = MyDownloadsOfType(phone, 3);
            Assert.Contains("label Title[0]: Demo Gun Mix DG-50\nlabel Category[0]: TECHNICAL DATA SHEET", screen);
        }

        [Fact]
        public void ADetailWhoseDataSheetsCannotBeLoadedStopsItsIndicatorAndSaysWhy()
        {
            var phone = Products();
            phone.Screen.Do("type SearchTitleText DG-50");
            phone.Screen.Do("press SearchCommand");
            try
            {
                // Going offline after the search makes opening the detail fail; the error alert
                // must appear and the page's indicator must stop.
                phone.Screen.Do("offline");
                Assert.Contains("[alert] Error: ", phone.Screen.Do("item Products 0"));
                var content = (StackLayout)((ContentPage)Screen.CurrentPage).Content;
                Assert.False(content.Children.OfType<ActivityIndicator>().Single().IsRunning);
            }
            finally
            {
                // Restores the connection even when an assertion fails, so the next test does not
                // start offline.
                phone.Screen.Do("online");
            }
        }

        [Fact]
        public void DataSheetsAreStoredUnderTheirType()
        {
            // Each phone starts with a new data folder, so only the two sheets downloaded here are
            // in My Downloads.
            var phone = Detail("DG-50");
            phone.Screen.Do("pick SelectedLanguage[0] 0");
            phone.Screen.Do("press DownloadCommand[0]");
            phone.Screen.Do("pick SelectedLanguage[2] 0");
            phone.Screen.Do("press DownloadCommand[2]");

            // Type 2 lists only the safety data sheet and type 4 only the installation guideline,
            // so each download is stored under its own type.
            var screen = MyDownloadsOfType(phone, 2);
            Assert.Contains("label Category[0]: SAFETY DATA SHEET", screen);
            Assert.DoesNotContain("Category[1]", screen);

            phone.Screen.Do("press ToggleFiltersCommand");
            phone.Screen.Do("pick SelectedDocumentType 4");
            screen = phone.Screen.Do("press SearchCommand");
            Assert.Contains("label Category[0]: INSTALLATION GUIDELINE", screen);
            Assert.DoesNotContain("Category[1]", screen);
        }
    }
}
