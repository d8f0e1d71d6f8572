/*
 * Collects the endpoints as compile-time string constants, each built by joining a server root
 * with a route. The CustomerNetServerUrl routes select an endpoint through module, controller and
 * action query parameters. The DrupalServerUrl routes use REST-style paths.
 */
namespace Norrilin.Core.Utilities
{
    public static class UrlConstant
    {
        public const string CustomerNetServerUrl = "https://customernet.example";
        public const string DrupalServerUrl = "https://www.example";
        /// <summary>
        /// Every CustomerNetServerUrl route fixes language=en, so another language means editing
        /// each such constant.
        /// </summary>
        public const string Authentication = CustomerNetServerUrl + "?module=website&language=en&controller=api-user&action=login";
        public const string Registration = CustomerNetServerUrl + "?module=website&language=en&controller=api-user&action=register";
        public const string Profile = CustomerNetServerUrl + "?module=website&language=en&controller=api-profile&action=profile";
        public const string UpdateProfile = CustomerNetServerUrl + "?module=website&language=en&controller=api-profile&action=update-profile";
        public const string ProfileFormConfigurations = CustomerNetServerUrl + "?module=website&language=en&controller=api-user&action=configurations";
        public const string LogoutProfile = CustomerNetServerUrl + "?module=website&language=en&controller=api-profile&action=logout";
        public const string ResetPassword = CustomerNetServerUrl + "?module=website&language=en&controller=api-user&action=forgot-password";
        /// <summary>
        /// DrupalServerUrl routes are paths under /api/v1 that ask for JSON through the _format
        /// query parameter.
        /// </summary>
        public const string DocumentList = DrupalServerUrl + "/api/v1/documents?_format=json";
        public const string DocumentsSearchFiltersList = DrupalServerUrl + "/api/v1/documents/config?_format=json";
        public const string SendDocument = CustomerNetServerUrl + "?module=website&language=en&controller=api-mail-documents&action=mail";

        public const string ProductsList = CustomerNetServerUrl + "?module=website&language=en&controller=api-products&action=search";
        /// <summary>
        /// Unlike its neighbours, this appends a path rather than a query string to the CustomerNet
        /// root. The root has no trailing slash, so the path supplies its own leading one.
        /// </summary>
        public const string ProductsDocumentsDataServiceList = CustomerNetServerUrl + "/quickfds_proxy_service/index.php";
        public const string ProductsSearchFiltersList = CustomerNetServerUrl + "?module=website&language=en&controller=api-products&action=configurations";

        public const string ThermalCalculatorFiltersList = CustomerNetServerUrl + "?module=website&language=en&controller=api-thermal-calculator&action=configurations";
        public const string ThermalCalculatorSearchList = CustomerNetServerUrl + "?module=website&language=en&controller=api-thermal-calculator&action=calculate";
        /// <summary>
        /// The three thermal-calculator routes share the api-thermal-calculator controller and
        /// differ only in action.
        /// </summary>
        public const string ThermalCalculatorPdfList = CustomerNetServerUrl + "?module=website&language=en&controller=api-thermal-calculator&action=pdf";
        public const string VideosList = DrupalServerUrl + "/api/v1/videos?_format=json";
        /// <summary>
        /// These two carry no server root and are relative paths ending in .json.
        /// </summary>
        public const string LegalsList = "Api/legals_list.json";
        public const string CalculationList = "Api/calculation_list.json";


        public const string ContactsConfigurationsList = DrupalServerUrl + "/api/v1/contact/config?_format=json";
        /// <summary>
        /// ContactsSubmit differs from ContactsConfigurationsList only in its final path segment.
        /// </summary>
        public const string ContactsSubmit = DrupalServerUrl + "/api/v1/contact/submit?_format=json";
    }
}
