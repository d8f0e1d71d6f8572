/*
 * Holds one product as returned in JSON: its identifiers, main component, temperature limit and
 * five resistance or handling flags. Id and Title bind by name.
 */
using Newtonsoft.Json;

namespace Norrilin.Core.Model.Products
{
    public class ProductItemModel
    {
        public int Id { get; set; }

        public string Title { get; set; }

        [JsonProperty(PropertyName = "comercialCode")]
        public string ComercialCode { get; set; }

        [JsonProperty(PropertyName = "mainComponent")]
        public string MainComponent { get; set; }

        /// <summary>
        /// The temperature arrives as text from the field maximumRecommendedTemperatureAsString, so
        /// no numeric parsing happens here.
        /// </summary>
        [JsonProperty(PropertyName = "maximumRecommendedTemperatureAsString")]
        public string MaximumRecommendedTemperature { get; set; }

        [JsonProperty(PropertyName = "COResistant")]
        public bool COResistant { get; set; }

        [JsonProperty(PropertyName = "AlkaliResistant")]
        public bool AlkaliResistant { get; set; }

        [JsonProperty(PropertyName = "AbrasionResistant")]
        public bool AbrasionResistant { get; set; }

        [JsonProperty(PropertyName = "ContactWithLiquidAluminium")]
        public bool ContactWithLiquidAluminium { get; set; }

        [JsonProperty(PropertyName = "QuickDry")]
        public bool QuickDry { get; set; }
    }
}
