/*
 * Builds the request body for a product search by characteristics, serialized to JSON under the
 * property names below. Nested objects group three kinds of input: main component values, special
 * characteristic flags with a grain size, and product element options. Paging comes from Page and
 * ItemsPerPage.
 */
using Newtonsoft.Json;

namespace Norrilin.Core.Model.Products.Search
{
    public class ProductsSearchByCharacteristicsDTOModel : IProductSearchModel
    {
        /// <summary>
        /// Carries the search mode as a plain string; this class sets no value for it.
        /// </summary>
        [JsonProperty(PropertyName = "searchMode")]
        public string SearchMode { get; set; }

        [JsonProperty(PropertyName = "productType")]
        public string ProductType { get; set; }

        [JsonProperty(PropertyName = "installMethod")]
        public string InstallMethod { get; set; }

        [JsonProperty(PropertyName = "maxTemperature")]
        public string MaxTemperature { get; set; }

        [JsonProperty(PropertyName = "mainComponents")]
        public ProductsSearchMainComponentsDTOModel MainComponents { get; set; }

        [JsonProperty(PropertyName = "dontKnowMainComponents")]
        public bool DontKnowMainComponents { get; set; }

        [JsonProperty(PropertyName = "specialCharacteristics")]
        public ProductsSearchSpecialCharacteristicsDTOModel SpecialCharacteristics { get; set; }

        [JsonProperty(PropertyName = "productElements")]
        public ProductsSearchProductElementsDTOModel ProductElements { get; set; }

        [JsonProperty(PropertyName = "page")]
        public int Page { get; set; }

        /// <summary>
        /// This is a public field rather than a property. Json.NET serializes public fields as
        /// well, so itemsPerPage is sent as 20 unless the caller changes it.
        /// </summary>
        [JsonProperty(PropertyName = "itemsPerPage")]
        public int ItemsPerPage = 20;
    }

    /// <summary>
    /// Main component values are strings keyed by oxide formula, such as Al2O3 or SiO2.
    /// </summary>
    public class ProductsSearchMainComponentsDTOModel
    {
        [JsonProperty(PropertyName = "Al2O3")]
        public string Al2O3 { get; set; }

        [JsonProperty(PropertyName = "SiO2")]
        public string SiO2 { get; set; }

        [JsonProperty(PropertyName = "CaO")]
        public string CaO { get; set; }

        [JsonProperty(PropertyName = "Fe2O3")]
        public string Fe2O3 { get; set; }

        [JsonProperty(PropertyName = "MgO")]
        public string MgO { get; set; }
    }

    /// <summary>
    /// Holds five boolean characteristic flags plus a grain size string, mapped to camel-case JSON
    /// names.
    /// </summary>
    public class ProductsSearchSpecialCharacteristicsDTOModel
    {
        [JsonProperty(PropertyName = "coResistant")]
        public bool CoResistant { get; set; }

        [JsonProperty(PropertyName = "alkaliResistant")]
        public bool AlkaliResistant { get; set; }

        [JsonProperty(PropertyName = "abrasionResistant")]
        public bool AbrasionResistant { get; set; }

        [JsonProperty(PropertyName = "liquidAluminiumContact")]
        public bool LiquidAluminiumContact { get; set; }

        [JsonProperty(PropertyName = "quickDry")]
        public bool QuickDry { get; set; }

        [JsonProperty(PropertyName = "grainSize")]
        public string GrainSize { get; set; }
    }

    /// <summary>
    /// SiC is a string, while Cr2O3, ZrO2 and C are booleans, so only SiC can carry a value other
    /// than yes or no.
    /// </summary>
    public class ProductsSearchProductElementsDTOModel
    {
        [JsonProperty(PropertyName = "SiC")]
        public string SiC { get; set; }

        [JsonProperty(PropertyName = "Cr2O3")]
        public bool Cr2O3 { get; set; }

        [JsonProperty(PropertyName = "ZrO2")]
        public bool ZrO2 { get; set; }

        [JsonProperty(PropertyName = "C")]
        public bool C { get; set; }
    }
}
