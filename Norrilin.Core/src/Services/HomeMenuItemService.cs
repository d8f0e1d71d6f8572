/*
 * Defines the fixed list of home screen entries once, in the constructor. Each entry pairs an
 * upper-cased title, an icon resource name, a description, a short label, a flag and a factory
 * that builds the entry's page. Because the service is registered as a single instance, the list
 * is shared. The factories still create a new page on every call, so no page object is reused
 * between navigations.
 */
using Norrilin.Core.Model.Home;
using Norrilin.Core.Pages.Contacts;
using Norrilin.Core.Pages.Documents;
using Norrilin.Core.Pages.MyDownloads;
using Norrilin.Core.Pages.Products;
using Norrilin.Core.Pages.ThermalCalculator;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Norrilin.Core.Services
{
    public class HomeMenuItemService : IHomeMenuItemService
    {
        public IEnumerable<HomeMenuItemDTOModel> MenuItems { get; }

        public HomeMenuItemService()
        {
            // MenuItems yields the entries in this array order. ToUpper uses the current culture
            // for the titles, while the fourth argument keeps the original casing. The flag is
            // true only for My Downloads and Contacts.
            MenuItems = new[]
            {
                new HomeMenuItemDTOModel("My Downloads".ToUpper(),
                                   "icon_my_documents",
                                   "Your locally saved documents. You can acces them even when you are offline.",
                                   "My Downloads", true, () => new MyDownloadsView()),
                 new HomeMenuItemDTOModel("Documents".ToUpper(),
                                   "icon_documents",
                                   "Not only do you have easy access to all Norrilin technical brochures and ISO certificates available on our website, but your Customer Net account also gives you access to private technical papers and presentations from our team.",
                                   "Documents", false, () => new DocumentsView()),
                new HomeMenuItemDTOModel("Product search".ToUpper(),
                                   "icon_products",
                                   "Search through our Norrilin product catalogue (either by name or product characteristics), with the option to directly access PDF versions of the latest Technical Data Sheets (TDS), Safety Data Sheets (SDS), and Installation Guidelines for your selected products.",
                                   "Product search", false, () => new ProductsView()),
                new HomeMenuItemDTOModel("Thermal calculator".ToUpper(),
                                   "icon_calculator",
                                   "A specially developed heat transfer calculation tool available only to Norrilin Customer Net users, you specify the internal and external conditions around your equipment, choose your layers of Norrilin products, and receive the heat flow calculation and graph with option to extract as a PDF.",
                                   "Thermal calculator", false, () => new ThermalCalculatorConditionView()),
                new HomeMenuItemDTOModel("Contacts".ToUpper(),
                                   "icon_contacts",
                                   "Get in touch with us.", "Contacts", true, () => new ContactsView())
            };
        }
    }
}
