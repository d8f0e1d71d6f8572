/*
 * Receives the option lists for the product search form from JSON. Each list holds key and title
 * pairs, with two exceptions: product types also carry their own installation choices, and
 * products use the thermal calculator product shape.
 */
using System.Collections.Generic;
using Norrilin.Core.Model.ThermalCalculator;
using Newtonsoft.Json;

namespace Norrilin.Core.Model.Products
{
    public class ProductSearchFilterDTOModel
    {
        [JsonProperty(PropertyName = "product_types")]
        public List<ProductTypeDTOModel> ProductTypes { get; set; }

        [JsonProperty(PropertyName = "product_temperatures")]
        public List<KeyValueDtoModel> ProductTemperatures { get; set; }

        [JsonProperty(PropertyName = "product_components_percentages")]
        public List<KeyValueDtoModel> ProductComponentsPercentages { get; set; }

        [JsonProperty(PropertyName = "product_grain_sizes")]
        public List<KeyValueDtoModel> ProductGrainSizes { get; set; }

        [JsonProperty(PropertyName = "product_sic_percentages")]
        public List<KeyValueDtoModel> ProductSicPercentages { get; set; }

        [JsonProperty(PropertyName = "products")]
        public List<TCProductConfigurationsDTOModel> Products { get; set; }
    }

    /// <summary>
    /// Each product type brings the installation methods valid for it, so a form can narrow the
    /// installation choices by the chosen type.
    /// </summary>
    public class ProductTypeDTOModel : KeyValueDtoModel
    {
        [JsonProperty(PropertyName = "product_installations")]
        public List<KeyValueDtoModel> ProductInstallations { get; set; }
    }
}
