/*
 * The thermal calculator: the configurations the app chooses from, and the steady heat flow
 * through a plane lining of up to ten layers. The layers, the inside film and the outside film
 * are thermal resistances in series:
 *   R_layer = thickness / (conductivity x installation factor), R_inside from the inside
 *   condition, R_outside = 1 / (convection of the surface type + radiation of the outside
 *   surface), q = (T_inside - T_outside) / (R_inside + sum R_layer + R_outside),
 * and each interface temperature drops by q x R from the one before it. The result goes back as
 * an HTML page (tables, an inline SVG temperature profile and an app: link carrying the inputs the
 * way ThermalCalculatorGraphViewModel.SavePdf reads them) or as a one-page PDF.
 */
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace Norrilin.Stubs.Server
{
    public class CalculationLayer
    {
        public int Number { get; set; }
        public string Code { get; set; } = "";
        public string Name { get; set; } = "";
        public string Method { get; set; } = "";
        public double Thickness { get; set; }
        public double Conductivity { get; set; }
        public double Resistance { get; set; }
        public double MaxTemperature { get; set; }
        public double HotFace { get; set; }
        public double ColdFace { get; set; }
    }

    public class CalculationResult
    {
        public CalculationBody Input { get; set; } = new();
        public string Surface { get; set; } = "";
        public string OutsideSurface { get; set; } = "";
        public string InsideCondition { get; set; } = "";
        public double Inside { get; set; }
        public double Outside { get; set; }
        public double InsideResistance { get; set; }
        public double OutsideResistance { get; set; }
        public double TotalResistance { get; set; }
        public double HeatFlow { get; set; }
        public double HotFace { get; set; }
        public double ColdFace { get; set; }
        public List<CalculationLayer> Layers { get; } = new();
        public List<string> Warnings { get; } = new();
    }

    public static class ThermalCalculation
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static JsonObject Configurations(Store store)
        {
            var t = store.Thermal;
            JsonArray Pairs(string name) => new(t[name]!.AsArray().Select(i => (JsonNode)new JsonObject
            {
                ["key"] = (string?)i!["key"],
                ["title"] = (string?)i["title"]
            }).ToArray());

            return new JsonObject
            {
                ["surface_type"] = Pairs("surface_type"),
                ["outside_surface_type"] = Pairs("outside_surface_type"),
                ["inside_condition"] = Pairs("inside_condition"),
                ["installation_method"] = new JsonArray(t["installation_method"]!.AsArray().Select(i => (JsonNode)new JsonObject
                {
                    ["key"] = (string?)i!["key"],
                    ["title"] = (string?)i["title"],
                    ["nbCols"] = i["nbCols"]!.DeepClone()
                }).ToArray()),
                ["products"] = new JsonArray(store.Products.OrderBy(p => (string?)p["name"]).Select(p => (JsonNode)new JsonObject
                {
                    ["key"] = (string?)p["code"],
                    ["title"] = (string?)p["name"],
                    ["nbCol"] = (string?)p["nbCol"],
                    ["conductivity"] = (double)p["conductivity"]!
                }).ToArray())
            };
        }

        static double? Number(string? text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return null;
            return double.TryParse(text.Trim().Replace(',', '.'), NumberStyles.Float, Inv, out var value) && double.IsFinite(value) ? value : null;
        }

        static JsonNode? Find(JsonNode? list, string? key) =>
            (list as JsonArray)?.FirstOrDefault(i => (string?)i?["key"] == key);

        public static CalculationResult? Compute(Store store, CalculationBody body, out string? error)
        {
            error = null;
            var t = store.Thermal;
            var surface = Find(t["surface_type"], body.WallsType);
            var outside = Find(t["outside_surface_type"], body.OutsideSurface);
            var inside = Find(t["inside_condition"], body.InsideCondition);
            var ti = Number(body.InsideTemperature);
            var to = Number(body.OutsideTemperature);

            if (string.IsNullOrWhiteSpace(body.ProjectName)) error = "Please enter a project name.";
            else if (surface == null) error = "Unknown surface type.";
            else if (outside == null) error = "Unknown outside surface.";
            else if (inside == null) error = "Unknown inside condition.";
            else if (ti == null || to == null) error = "Please enter the inside and outside temperatures as numbers.";
            else if (ti < -50 || ti > 2500 || to < -50 || to > 2500) error = "Temperatures must lie between -50 and 2500 \u00b0C.";
            else if (ti <= to) error = "The inside temperature must be higher than the outside temperature.";
            else if (body.Materials == null || body.Materials.Count == 0) error = "Please choose at least one material.";
            else if (body.Materials.Count > 10) error = "At most ten layers can be calculated.";
            if (error != null)
                return null;

            var result = new CalculationResult
            {
                Input = body,
                Surface = (string)surface!["title"]!,
                OutsideSurface = (string)outside!["title"]!,
                InsideCondition = (string)inside!["title"]!,
                Inside = ti!.Value,
                Outside = to!.Value,
                InsideResistance = (double)inside["resistance"]!,
                OutsideResistance = 1.0 / ((double)surface["convection"]! + (double)outside["radiation"]!)
            };

            var number = 1;
            foreach (var material in body.Materials!)
            {
                var product = store.Product(material.CommercialCode);
                var method = Find(t["installation_method"], material.InstallationMethod);
                var thickness = Number(material.Thickness);
                if (product == null) error = $"Layer {number}: unknown product \"{material.CommercialCode}\".";
                else if (method == null) error = $"Layer {number}: unknown installation method \"{material.InstallationMethod}\".";
                else if (!method["nbCols"]!.AsArray().Any(c => (string?)c == (string?)product["nbCol"]))
                    error = $"Layer {number}: {(string?)product["name"]} cannot be installed as \"{(string?)method["title"]}\".";
                else if (thickness == null || thickness <= 0 || thickness > 2000) error = $"Layer {number}: the thickness must be a number of millimetres between 0 and 2000.";
                if (error != null)
                    return null;

                var conductivity = (double)product!["conductivity"]! * (double)method!["factor"]!;
                result.Layers.Add(new CalculationLayer
                {
                    Number = number++,
                    Code = (string)product["code"]!,
                    Name = (string)product["name"]!,
                    Method = (string)method["title"]!,
                    Thickness = thickness!.Value,
                    Conductivity = conductivity,
                    Resistance = thickness.Value / 1000.0 / conductivity,
                    MaxTemperature = (double)product["maxTemperature"]!
                });
            }

            result.TotalResistance = result.InsideResistance + result.Layers.Sum(l => l.Resistance) + result.OutsideResistance;
            result.HeatFlow = (result.Inside - result.Outside) / result.TotalResistance;
            var temperature = result.Inside - result.HeatFlow * result.InsideResistance;
            result.HotFace = temperature;
            foreach (var layer in result.Layers)
            {
                layer.HotFace = temperature;
                temperature -= result.HeatFlow * layer.Resistance;
                layer.ColdFace = temperature;
                if (layer.HotFace > layer.MaxTemperature)
                    result.Warnings.Add($"Layer {layer.Number} ({layer.Name}) reaches {F(layer.HotFace, "0")} \u00b0C, above its maximum service temperature of {F(layer.MaxTemperature, "0")} \u00b0C.");
            }
            result.ColdFace = temperature;
            return result;
        }

        static string F(double value, string format) => value.ToString(format, Inv);

        static string H(string? text) => WebUtility.HtmlEncode(text ?? "");

        /// <summary>
        /// The link the graph page's "Save as PDF" opens: the app reads these parameters back, the
        /// per-layer ones repeated in layer order.
        /// </summary>
        public static string SaveLink(CalculationResult r)
        {
            var b = r.Input;
            var query = new List<string>
            {
                "project_name=" + Uri.EscapeDataString(b.ProjectName ?? ""),
                "walls_type=" + Uri.EscapeDataString(b.WallsType ?? ""),
                "outside_surface=" + Uri.EscapeDataString(b.OutsideSurface ?? ""),
                "inside_condition=" + Uri.EscapeDataString(b.InsideCondition ?? ""),
                "inside_temp=" + Uri.EscapeDataString(b.InsideTemperature ?? ""),
                "outside_temp=" + Uri.EscapeDataString(b.OutsideTemperature ?? ""),
                "chart=" + Uri.EscapeDataString(string.IsNullOrEmpty(b.Chart) ? "profile" : b.Chart)
            };
            for (var i = 0; i < r.Layers.Count; i++)
            {
                query.Add("commercialcode%5B%5D=" + Uri.EscapeDataString(b.Materials![i].CommercialCode ?? ""));
                query.Add("installationMethod%5B%5D=" + Uri.EscapeDataString(b.Materials[i].InstallationMethod ?? ""));
                query.Add("thickness%5B%5D=" + Uri.EscapeDataString(r.Layers[i].Thickness.ToString("R", Inv)));
            }
            return "app://savepdf?" + string.Join("&", query);
        }

        public static string Html(CalculationResult r)
        {
            var sb = new StringBuilder();
            sb.Append("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><meta name=\"viewport\" content=\"width=device-width, initial-scale=1\">");
            sb.Append("<title>").Append(H(r.Input.ProjectName)).Append("</title>");
            sb.Append("<style>body{font-family:sans-serif;font-size:14px;margin:12px}table{border-collapse:collapse;width:100%;margin:8px 0}")
              .Append("td,th{border:1px solid #bbb;padding:3px 5px;text-align:left}.result{font-size:18px}.warning{color:#b00}</style></head><body>");
            sb.Append("<h1>").Append(H(r.Input.ProjectName)).Append("</h1>");
            sb.Append("<p>Surface: ").Append(H(r.Surface)).Append(", outside surface: ").Append(H(r.OutsideSurface))
              .Append(", inside: ").Append(H(r.InsideCondition)).Append(".</p>");
            sb.Append("<p>Inside temperature: ").Append(F(r.Inside, "0.#")).Append(" \u00b0C, outside temperature: ").Append(F(r.Outside, "0.#")).Append(" \u00b0C.</p>");
            sb.Append("<p class=\"result\" id=\"heat-flow\">Heat flow: <strong>").Append(F(r.HeatFlow, "0.0")).Append(" W/m\u00b2</strong></p>");

            sb.Append("<table id=\"layers\"><tr><th>#</th><th>Product</th><th>Installation</th><th>Thickness (mm)</th><th>\u03bb (W/m\u00b7K)</th><th>R (m\u00b2\u00b7K/W)</th><th>Hot face (\u00b0C)</th><th>Cold face (\u00b0C)</th></tr>");
            foreach (var l in r.Layers)
            {
                sb.Append("<tr><td>").Append(l.Number).Append("</td><td>").Append(H(l.Name)).Append("</td><td>").Append(H(l.Method))
                  .Append("</td><td>").Append(F(l.Thickness, "0.#")).Append("</td><td>").Append(F(l.Conductivity, "0.000"))
                  .Append("</td><td>").Append(F(l.Resistance, "0.0000")).Append("</td><td>").Append(F(l.HotFace, "0.0"))
                  .Append("</td><td>").Append(F(l.ColdFace, "0.0")).Append("</td></tr>");
            }
            sb.Append("</table>");

            sb.Append("<table id=\"temperatures\">");
            sb.Append("<tr><td>Inside surface resistance</td><td>").Append(F(r.InsideResistance, "0.0000")).Append(" m\u00b2\u00b7K/W</td></tr>");
            sb.Append("<tr><td>Outside surface resistance</td><td>").Append(F(r.OutsideResistance, "0.0000")).Append(" m\u00b2\u00b7K/W</td></tr>");
            sb.Append("<tr><td>Total resistance</td><td>").Append(F(r.TotalResistance, "0.0000")).Append(" m\u00b2\u00b7K/W</td></tr>");
            sb.Append("<tr><td>Hot face temperature</td><td>").Append(F(r.HotFace, "0.0")).Append(" \u00b0C</td></tr>");
            for (var i = 0; i < r.Layers.Count - 1; i++)
                sb.Append("<tr><td>Interface ").Append(i + 1).Append('/').Append(i + 2).Append("</td><td>").Append(F(r.Layers[i].ColdFace, "0.0")).Append(" \u00b0C</td></tr>");
            sb.Append("<tr><td>Outer surface temperature</td><td>").Append(F(r.ColdFace, "0.0")).Append(" \u00b0C</td></tr>");
            sb.Append("</table>");

            foreach (var warning in r.Warnings)
                sb.Append("<p class=\"warning\">").Append(H(warning)).Append("</p>");

            sb.Append(Svg(r));
            sb.Append("<p><a id=\"save-pdf\" href=\"").Append(H(SaveLink(r))).Append("\">Save as PDF</a></p>");
            sb.Append("</body></html>");
            return sb.ToString();
        }

        /// <summary>
        /// The temperature through the lining, from the hot face (left) to the outer surface.
        /// </summary>
        static string Svg(CalculationResult r)
        {
            const double width = 340, height = 220, left = 50, right = 15, top = 15, bottom = 35;
            var total = r.Layers.Sum(l => l.Thickness);
            var max = r.HotFace;
            var min = Math.Min(r.ColdFace, r.Outside);
            var span = Math.Max(max - min, 1);
            double X(double mm) => left + mm / total * (width - left - right);
            double Y(double temperature) => top + (max - temperature) / span * (height - top - bottom);

            var sb = new StringBuilder();
            sb.Append("<svg id=\"profile\" xmlns=\"http://www.w3.org/2000/svg\" width=\"").Append(F(width, "0")).Append("\" height=\"").Append(F(height, "0"))
              .Append("\" viewBox=\"0 0 ").Append(F(width, "0")).Append(' ').Append(F(height, "0")).Append("\" font-size=\"10\">");
            sb.Append("<line x1=\"").Append(F(left, "0.#")).Append("\" y1=\"").Append(F(height - bottom, "0.#")).Append("\" x2=\"").Append(F(width - right, "0.#"))
              .Append("\" y2=\"").Append(F(height - bottom, "0.#")).Append("\" stroke=\"#000\"/>");
            sb.Append("<line x1=\"").Append(F(left, "0.#")).Append("\" y1=\"").Append(F(top, "0.#")).Append("\" x2=\"").Append(F(left, "0.#"))
              .Append("\" y2=\"").Append(F(height - bottom, "0.#")).Append("\" stroke=\"#000\"/>");

            var points = new List<(double x, double y, double t)> { (X(0), Y(r.HotFace), r.HotFace) };
            var position = 0.0;
            foreach (var layer in r.Layers)
            {
                position += layer.Thickness;
                points.Add((X(position), Y(layer.ColdFace), layer.ColdFace));
                sb.Append("<line x1=\"").Append(F(X(position), "0.#")).Append("\" y1=\"").Append(F(top, "0.#")).Append("\" x2=\"").Append(F(X(position), "0.#"))
                  .Append("\" y2=\"").Append(F(height - bottom, "0.#")).Append("\" stroke=\"#999\" stroke-dasharray=\"3,3\"/>");
            }
            sb.Append("<polyline fill=\"none\" stroke=\"#c0392b\" stroke-width=\"2\" points=\"")
              .Append(string.Join(" ", points.Select(p => F(p.x, "0.#") + "," + F(p.y, "0.#")))).Append("\"/>");
            foreach (var p in points)
                sb.Append("<text x=\"").Append(F(p.x + 3, "0.#")).Append("\" y=\"").Append(F(p.y - 3, "0.#")).Append("\">").Append(F(p.t, "0")).Append("</text>");
            sb.Append("<text x=\"").Append(F(left, "0.#")).Append("\" y=\"").Append(F(height - 8, "0.#")).Append("\">0 mm</text>");
            sb.Append("<text x=\"").Append(F(width - right, "0.#")).Append("\" y=\"").Append(F(height - 8, "0.#")).Append("\" text-anchor=\"end\">")
              .Append(F(total, "0.#")).Append(" mm</text>");
            sb.Append("<text x=\"2\" y=\"").Append(F(top + 8, "0.#")).Append("\">\u00b0C</text>");
            sb.Append("</svg>");
            return sb.ToString();
        }

        public static byte[] Pdf(CalculationResult r, int id)
        {
            var lines = new List<string>
            {
                "Calculation " + id + (r.Input.Version > 0 ? " (version " + r.Input.Version + ")" : ""),
                "Surface: " + r.Surface + ", outside surface: " + r.OutsideSurface + ", inside: " + r.InsideCondition,
                "Inside temperature: " + F(r.Inside, "0.#") + " \u00b0C, outside temperature: " + F(r.Outside, "0.#") + " \u00b0C",
                "",
                "Layers, hot face first:"
            };
            foreach (var l in r.Layers)
            {
                lines.Add($"{l.Number}. {l.Name} ({l.Code}), {l.Method}, {F(l.Thickness, "0.#")} mm, k = {F(l.Conductivity, "0.000")} W/m.K, " +
                          $"R = {F(l.Resistance, "0.0000")} m\u00b2K/W, {F(l.HotFace, "0.0")} -> {F(l.ColdFace, "0.0")} \u00b0C");
            }
            lines.Add("");
            lines.Add("Inside surface resistance: " + F(r.InsideResistance, "0.0000") + " m\u00b2K/W");
            lines.Add("Outside surface resistance: " + F(r.OutsideResistance, "0.0000") + " m\u00b2K/W");
            lines.Add("Total resistance: " + F(r.TotalResistance, "0.0000") + " m\u00b2K/W");
            lines.Add("Heat flow: " + F(r.HeatFlow, "0.0") + " W/m\u00b2");
            lines.Add("Hot face temperature: " + F(r.HotFace, "0.0") + " \u00b0C");
            lines.Add("Outer surface temperature: " + F(r.ColdFace, "0.0") + " \u00b0C");
            lines.AddRange(r.Warnings);

            return PdfWriter.Create(r.Input.ProjectName ?? "Thermal calculation", lines,
                string.IsNullOrEmpty(r.Input.Chart) ? "" : PdfChart(r), string.IsNullOrEmpty(r.Input.Chart) ? 0 : 250);
        }

        /// <summary>
        /// The temperature profile drawn in the lower part of the page, under the text.
        /// </summary>
        static string PdfChart(CalculationResult r)
        {
            const double left = 90, right = 545, bottom = 70, top = 280;
            var total = r.Layers.Sum(l => l.Thickness);
            var max = r.HotFace;
            var min = Math.Min(r.ColdFace, r.Outside);
            var span = Math.Max(max - min, 1);
            double X(double mm) => left + mm / total * (right - left);
            double Y(double temperature) => bottom + (temperature - min) / span * (top - bottom);

            var sb = new StringBuilder();
            sb.Append("0 0 0 RG 0.8 w ").Append(F(left, "0.##")).Append(' ').Append(F(bottom, "0.##")).Append(" m ")
              .Append(F(right, "0.##")).Append(' ').Append(F(bottom, "0.##")).Append(" l S\n");
            sb.Append(F(left, "0.##")).Append(' ').Append(F(bottom, "0.##")).Append(" m ")
              .Append(F(left, "0.##")).Append(' ').Append(F(top, "0.##")).Append(" l S\n");

            var points = new List<(double x, double y, double t)> { (X(0), Y(r.HotFace), r.HotFace) };
            var position = 0.0;
            foreach (var layer in r.Layers)
            {
                position += layer.Thickness;
                points.Add((X(position), Y(layer.ColdFace), layer.ColdFace));
                sb.Append("0.6 0.6 0.6 RG 0.5 w ").Append(F(X(position), "0.##")).Append(' ').Append(F(bottom, "0.##")).Append(" m ")
                  .Append(F(X(position), "0.##")).Append(' ').Append(F(top, "0.##")).Append(" l S\n");
            }
            sb.Append("0.75 0.22 0.17 RG 1.5 w ");
            for (var i = 0; i < points.Count; i++)
                sb.Append(F(points[i].x, "0.##")).Append(' ').Append(F(points[i].y, "0.##")).Append(i == 0 ? " m " : " l ");
            sb.Append("S\n0 0 0 RG\n");
            foreach (var p in points)
                sb.Append("BT /F1 8 Tf ").Append(F(p.x + 3, "0.##")).Append(' ').Append(F(p.y + 3, "0.##")).Append(" Td (").Append(F(p.t, "0")).Append(") Tj ET\n");
            sb.Append("BT /F1 8 Tf ").Append(F(left, "0.##")).Append(' ').Append(F(bottom - 12, "0.##")).Append(" Td (0 mm) Tj ET\n");
            sb.Append("BT /F1 8 Tf ").Append(F(right - 30, "0.##")).Append(' ').Append(F(bottom - 12, "0.##")).Append(" Td (").Append(F(total, "0.#")).Append(" mm) Tj ET\n");
            sb.Append("BT /F1 8 Tf ").Append(F(left - 30, "0.##")).Append(' ').Append(F(top - 4, "0.##")).Append(" Td (\u00b0C) Tj ET\n");
            return sb.ToString();
        }
    }
}
