/*
 * The product catalogue's answers: the search configurations (types with their installations,
 * temperatures, component and SiC percentage ranges, grain sizes, product names) and the search,
 * either by name (exact or partial, the name arriving URL-encoded) or by characteristics, each
 * filter applying only when it is set (the grain size only to products that have one). Range
 * keys read "min-max" in percent.
 */
using System.Globalization;
using System.Net;
using System.Text.Json.Nodes;

namespace Norrilin.Stubs.Server
{
    public static class ProductSearch
    {
        public static JsonObject Configurations(Store store)
        {
            var data = store.ProductsData;
            return new JsonObject
            {
                ["product_types"] = data["product_types"]!.DeepClone(),
                ["product_temperatures"] = data["product_temperatures"]!.DeepClone(),
                ["product_components_percentages"] = data["product_components_percentages"]!.DeepClone(),
                ["product_grain_sizes"] = data["product_grain_sizes"]!.DeepClone(),
                ["product_sic_percentages"] = data["product_sic_percentages"]!.DeepClone(),
                ["products"] = new JsonArray(store.Products.OrderBy(p => (string?)p["name"]).Select(p => (JsonNode)new JsonObject
                {
                    ["key"] = (string?)p["code"],
                    ["title"] = (string?)p["name"],
                    ["nbCol"] = (string?)p["nbCol"]
                }).ToArray())
            };
        }

        /// <summary>
        /// The matching products of the asked page, sorted by name; error is set when the search
        /// itself is wrong.
        /// </summary>
        public static List<object> Search(Store store, ProductSearchBody search, out string? error)
        {
            error = null;
            IEnumerable<JsonObject> found;
            switch (search.SearchMode)
            {
                case "productName":
                    var name = WebUtility.UrlDecode(search.ProductName ?? "").Trim();
                    if (name.Length == 0)
                    {
                        error = "Please enter a product name.";
                        return new List<object>();
                    }
                    found = store.Products.Where(p => search.IsExactSearch
                        ? string.Equals((string?)p["name"], name, StringComparison.OrdinalIgnoreCase) || string.Equals((string?)p["code"], name, StringComparison.OrdinalIgnoreCase)
                        : ((string?)p["name"] ?? "").Contains(name, StringComparison.OrdinalIgnoreCase) || ((string?)p["code"] ?? "").Contains(name, StringComparison.OrdinalIgnoreCase));
                    break;
                case "productCharacteristics":
                    found = store.Products.Where(p => Matches(p, search));
                    break;
                default:
                    error = "Unknown search mode.";
                    return new List<object>();
            }

            var limit = search.ItemsPerPage <= 0 ? 20 : Math.Min(search.ItemsPerPage, 100);
            var page = Math.Max(search.Page, 1);
            return found.OrderBy(p => (string?)p["name"])
                        .Skip((page - 1) * limit)
                        .Take(limit)
                        .Select(ToAnswer)
                        .ToList();
        }

        static bool Matches(JsonObject p, ProductSearchBody s)
        {
            if (!string.IsNullOrEmpty(s.ProductType) && (string?)p["type"] != s.ProductType)
                return false;
            if (!string.IsNullOrEmpty(s.InstallMethod) && !p["installations"]!.AsArray().Any(i => (string?)i == s.InstallMethod))
                return false;
            if (!string.IsNullOrEmpty(s.MaxTemperature) && double.TryParse(s.MaxTemperature, NumberStyles.Float, CultureInfo.InvariantCulture, out var needed)
                && (double)p["maxTemperature"]! < needed)
                return false;

            if (!s.DontKnowMainComponents && s.MainComponents != null)
            {
                var c = s.MainComponents;
                foreach (var (component, range) in new[] { ("Al2O3", c.Al2O3), ("SiO2", c.SiO2), ("CaO", c.CaO), ("Fe2O3", c.Fe2O3), ("MgO", c.MgO) })
                {
                    if (!string.IsNullOrEmpty(range) && !InRange((double?)p["composition"]?[component] ?? 0, range))
                        return false;
                }
            }

            var special = s.SpecialCharacteristics;
            if (special != null)
            {
                if (special.CoResistant && !(bool)p["coResistant"]!) return false;
                if (special.AlkaliResistant && !(bool)p["alkaliResistant"]!) return false;
                if (special.AbrasionResistant && !(bool)p["abrasionResistant"]!) return false;
                if (special.LiquidAluminiumContact && !(bool)p["liquidAluminium"]!) return false;
                if (special.QuickDry && !(bool)p["quickDry"]!) return false;
                // Shaped products (bricks, boards, blocks) have no grain size: the choice leaves them in.
                if (!string.IsNullOrEmpty(special.GrainSize) && p["grainSize"] != null && (string?)p["grainSize"] != special.GrainSize) return false;
            }

            var elements = s.ProductElements;
            if (elements != null)
            {
                if (!string.IsNullOrEmpty(elements.SiC) && !InRange((double?)p["SiC"] ?? 0, elements.SiC)) return false;
                if (elements.Cr2O3 && !(bool)p["Cr2O3"]!) return false;
                if (elements.ZrO2 && !(bool)p["ZrO2"]!) return false;
                if (elements.C && !(bool)p["C"]!) return false;
            }
            return true;
        }

        /// <summary>
        /// "20-40" holds 20 up to, not including, 40; a range ending at 100 includes 100. A key
        /// that is no range matches nothing.
        /// </summary>
        static bool InRange(double value, string range)
        {
            var parts = range.Split('-');
            if (parts.Length != 2
                || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var min)
                || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var max))
                return false;
            return value >= min && (value < max || (max >= 100 && value <= max));
        }

        /// <summary>
        /// A product as the app reads it (ProductItemModel).
        /// </summary>
        static object ToAnswer(JsonObject p) => new Dictionary<string, object?>
        {
            ["id"] = (int)p["id"]!,
            ["title"] = (string?)p["name"],
            ["comercialCode"] = (string?)p["code"],
            ["mainComponent"] = (string?)p["mainComponent"],
            ["maximumRecommendedTemperatureAsString"] = ((double)p["maxTemperature"]!).ToString(CultureInfo.InvariantCulture) + " \u00b0C",
            ["COResistant"] = (bool)p["coResistant"]!,
            ["AlkaliResistant"] = (bool)p["alkaliResistant"]!,
            ["AbrasionResistant"] = (bool)p["abrasionResistant"]!,
            ["ContactWithLiquidAluminium"] = (bool)p["liquidAluminium"]!,
            ["QuickDry"] = (bool)p["quickDry"]!
        };
    }
}
