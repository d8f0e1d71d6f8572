/*
 * Walks the thermal calculator on a signed-in simulated phone. It covers the conditions step, the
 * materials step with five layer boxes filled through an autocomplete search, and the result step
 * with its heat flow. It also checks the saved PDF, which then shows among the user's documents.
 * The helpers each build on the one before, so every test starts on the screen it needs, and one
 * test resolves the calculation service from the container directly.
 */
using Autofac;
using Norrilin.Core;
using Norrilin.Core.Pages.ThermalCalculator;
using Norrilin.Core.Services.ThermalCalculator;
using Norrilin.Stubs.Phone;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xunit;

namespace Norrilin.Tests
{
    public class ThermalCalculatorTests
    {
        /// <summary>
        /// Opens the calculator from home tile 3 and returns the phone on the conditions step.
        /// </summary>
        private static PhoneHost Conditions()
        {
            var phone = Phone.SignedIn();
            phone.Screen.Do("press TappedCommand[3]");
            return phone;
        }

        /// <summary>
        /// Fills every required condition, including both temperatures, then presses Next, leaving
        /// the phone on the materials step.
        /// </summary>
        private static PhoneHost Materials()
        {
            var phone = Conditions();
            phone.Screen.Do("type ProjectInput Kiln");
            phone.Screen.Do("pick SelectedSurfaceType 0");
            phone.Screen.Do("pick SelectedOutsideCondition 0");
            phone.Screen.Do("pick SelectedInsideCondition 1");
            phone.Screen.Do("type TemperatureInsideInput 1200");
            phone.Screen.Do("type TemperatureOutsideInput 20");
            phone.Screen.Do("press NextCommand");
            return phone;
        }

        /// <summary>
        /// Opens the search for the given box, types the search text and picks the first hit. It
        /// returns the screen after the pick so callers can check what the box now shows.
        /// </summary>
        private static string Material(PhoneHost phone, int box, string search)
        {
            phone.Screen.Do($"press ShowAutocompleteCommand[{box}]");
            phone.Screen.Do($"type AutocompleteView {search}");
            return phone.Screen.Do("item AutocompleteView 0");
        }

        /// <summary>Step 3 for a brick layer of the given thickness on 100 mm of board.</summary>
        private static string Graph(PhoneHost phone, string brickThickness)
        {
            // Box 0 gets the brick at the thickness passed in, and box 1 gets the board at 100 mm.
            // Pressing Next then returns the result step's screen.
            Material(phone, 0, "DB-42");
            phone.Screen.Do($"type Size[0] {brickThickness}");
            Material(phone, 1, "DIB-10");
            phone.Screen.Do("type Size[1] 100");
            return phone.Screen.Do("press NextCommand");
        }

        [Fact]
        public void ConditionsLoadAlertWhenMissingAndOpenMaterialsModally()
        {
            var phone = Conditions();
            var screen = phone.Screen.Render();
            Assert.Contains("picker SelectedSurfaceType: [0:Wall | 1:Roof | 2:Floor]", screen);
            Assert.Contains("picker SelectedOutsideCondition: [0:Crude steel | 1:Painted steel | 2:Stainless steel]", screen);
            Assert.Contains("picker SelectedInsideCondition: [0:Liquid metal | 1:Air / gas]", screen);

            phone.Screen.Do("type ProjectInput Kiln");
            phone.Screen.Do("pick SelectedSurfaceType 0");
            phone.Screen.Do("pick SelectedOutsideCondition 0");
            phone.Screen.Do("pick SelectedInsideCondition 1");
            phone.Screen.Do("type TemperatureInsideInput 1200");
            // The outside temperature is still empty, so Next only raises an alert and no
            // materials page is pushed.
            Assert.Contains("[alert] Missing data: Please fill all required fields", phone.Screen.Do("press NextCommand"));
            Assert.Empty(Application.Current.MainPage.Navigation.ModalStack);

            phone.Screen.Do("type TemperatureOutsideInput 20");
            screen = phone.Screen.Do("press NextCommand");
            // With all fields filled, Next shows five layer boxes, the last one labelled Layer 5.
            // They appear on a single modal navigation page whose current page is the material
            // view.
            Assert.Contains("label Index[4]: Layer 5", screen);
            var modal = Assert.Single(Application.Current.MainPage.Navigation.ModalStack);
            Assert.IsType<ThermalCalculatorMaterialView>(((NavigationPage)modal).CurrentPage);
        }

        [Fact]
        public void PickedProductFillsTheBoxWithOnlyItsInstallationMethodsAndResetEmptiesIt()
        {
            var phone = Materials();
            // DC-45 offers three installation methods, and the first is selected as soon as the
            // product is picked.
            Assert.Contains("picker SelectedInstallationMode[0]: [0:Cast / vibrated | 1:Gunned | 2:Rammed] selected: Cast / vibrated",
                Material(phone, 0, "DC-45"));
            var screen = Material(phone, 1, "DI-11");
            Assert.Contains("button ShowAutocompleteCommand[1]: Demo Insulating Castable DI-11", screen);
            // DI-11 offers only two methods, so the picker holds just that product's methods.
            Assert.Contains("picker SelectedInstallationMode[1]: [0:Cast / vibrated | 1:Gunned] selected: Cast / vibrated", screen);
            Assert.Contains("picker SelectedInstallationMode[2]: [0:Fixed boards] selected: Fixed boards", Material(phone, 2, "DIB-10"));

            phone.Screen.Do("type Size[1] 80");
            // Refresh clears box 1 entirely. The button falls back to its prompt, the picker
            // empties and is disabled, and the typed 80 is removed so the entry shows its
            // placeholder.
            screen = phone.Screen.Do("press RefreshCommand[1]");
            Assert.Contains("button ShowAutocompleteCommand[1]: Select material", screen);
            Assert.Contains("selected: - (disabled)\nentry Size[1]: (Thickness)", screen);
        }

        [Fact]
        public void BoxesMoveWithTheirContentsButNotPastTheEnds()
        {
            var phone = Materials();
            Material(phone, 0, "DB-42");
            phone.Screen.Do("type Size[0] 230");
            Material(phone, 4, "DIB-10");

            // Moving the first box up or the last box down changes nothing, and both boxes keep
            // their materials.
            var screen = phone.Screen.Do("press SortUpCommand[0]");
            Assert.Contains("button ShowAutocompleteCommand[0]: Demo Brick DB-42 Fireclay", screen);
            screen = phone.Screen.Do("press SortDownCommand[4]");
            Assert.Contains("button ShowAutocompleteCommand[4]: Demo Insulating Board DIB-10", screen);

            // Moving box 0 down swaps it with the empty box 1. The brick, its installation mode
            // and its size of 230 move together, and box 0 is left empty with a disabled picker.
            screen = phone.Screen.Do("press SortDownCommand[0]");
            Assert.Contains("button ShowAutocompleteCommand[0]: Select material\npicker SelectedInstallationMode[0]: [] selected: - (disabled)", screen);
            Assert.Contains("button ShowAutocompleteCommand[1]: Demo Brick DB-42 Fireclay\npicker SelectedInstallationMode[1]: [0:Laid bricks] selected: Laid bricks\nentry Size[1]: 230", screen);

            // Moving box 4 up puts the board in box 3 and leaves box 4 empty.
            screen = phone.Screen.Do("press SortUpCommand[4]");
            Assert.Contains("button ShowAutocompleteCommand[3]: Demo Insulating Board DIB-10\npicker SelectedInstallationMode[3]: [0:Fixed boards] selected: Fixed boards", screen);
            Assert.Contains("button ShowAutocompleteCommand[4]: Select material", screen);
        }

        [Fact]
        public void NextTakesTheCompleteBoxesAndShowsTheHeatFlowOfTheirThicknesses()
        {
            var phone = Materials();
            // A size without a material does not make a complete box, so Next stays on the
            // materials step, which still shows Layer 1.
            phone.Screen.Do("type Size[2] 50");
            Assert.Contains("label Index[0]: Layer 1", phone.Screen.Do("press NextCommand"));

            var screen = Graph(phone, "230");
            // Only boxes with both a material and a thickness are used. Box 2 still holds its
            // stray size of 50 but gets no third row.
            Assert.Contains("Heat flow: 1029.2 W/m²", screen);
            Assert.Contains("1 Demo Brick DB-42 Fireclay Laid bricks 230", screen);
            Assert.Contains("2 Demo Insulating Board DIB-10 Fixed boards 100", screen);
            Assert.DoesNotContain("3 Demo", screen);

            phone.Screen.Do("back");
            // Halving the brick from 230 mm to 115 mm raises the heat flow from 1029.2 to 1132.5
            // W/m².
            phone.Screen.Do("type Size[0] 115");
            Assert.Contains("Heat flow: 1132.5 W/m²", phone.Screen.Do("press NextCommand"));
        }

        [Fact]
        public void SavePdfLinkStoresTheCalculationOpensItAndListsItInMyDownloads()
        {
            var phone = Materials();
            // The result screen carries an app: link. Following it in the browser stores the
            // calculation and opens the PDF in the document viewer.
            var link = Regex.Match(Graph(phone, "230"), @"link: (app:\S+)").Groups[1].Value;

            var screen = phone.Screen.Do($"link Browser {link}");
            // The path shown by the viewer points at a real file that starts with the PDF header
            // and contains the computed heat flow.
            var path = Regex.Match(screen, @"document DocumentViewer: (\S+\.pdf)").Groups[1].Value;
            Assert.Contains("== Kiln ==", screen);
            Assert.StartsWith("%PDF", File.ReadAllText(path));
            Assert.Contains("Heat flow: 1029.2", File.ReadAllText(path));

            phone.Screen.Do("back");
            Assert.Contains($"document DocumentViewer: {path}", phone.Screen.Do("press OpenPdfCommand"));
            phone.Screen.Do("back");
            // GoHome returns to the home screen, where the calculator tile is visible again, and
            // closes the modal stack.
            Assert.Contains("button TappedCommand[3]: Thermal calculator", phone.Screen.Do("press GoHomeCommand"));
            Assert.Empty(Application.Current.MainPage.Navigation.ModalStack);

            // In Documents, filtering on document-type entry 5 lists the saved calculation under
            // its project name, with the category Thermal Calculation.
            phone.Screen.Do("press TappedCommand[0]");
            phone.Screen.Do("press ToggleFiltersCommand");
            phone.Screen.Do("pick SelectedDocumentType 5");
            screen = phone.Screen.Do("press SearchCommand");
            Assert.Contains("label Title[0]: Kiln\nlabel Category[0]: Thermal Calculation", screen);
        }

        [Fact]
        public void CalculationServiceListsTheBundledCalculations()
        {
            Phone.Start();
            var service = IoC.Container.Resolve<ICalculationService>();
            // The service call runs on the thread pool, and the test blocks on Result for its
            // response.
            var response = Task.Run(() => service.GetItemList(0, 100, CancellationToken.None)).Result;
            Assert.True(response.IsSuccess);
            // Page 0, with room for up to 100 items, holds the three bundled calculations in
            // exactly this order.
            Assert.Equal(new[] { "Ladle lining", "Tunnel kiln roof", "Reheating furnace wall" }, response.Data.Select(x => x.Project));
            Assert.Equal(2024, response.Data.First().CreatedDate.Year);
        }
    }
}
