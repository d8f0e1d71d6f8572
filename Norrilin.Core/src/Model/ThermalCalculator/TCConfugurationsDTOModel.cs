/*
 * Holds the JSON shapes exchanged with the thermal calculator: option lists for the form, a
 * request describing a wall and its material layers, and a reply with an id and a path. Products
 * and installation methods extend the key and title pair and return Title from ToString. Anything
 * that renders them through ToString therefore shows the title.
 */
using System;
using System.Collections.Generic;
using Norrilin.Core.Model.Products;
using Newtonsoft.Json;

namespace Norrilin.Core.Model.ThermalCalculator
{
    public class TCConfugurationsDTOModel
    {
        [JsonProperty(PropertyName = "surface_type")]
        public List<KeyValueDtoModel> SurfaceTypes { get; set; }
        [JsonProperty(PropertyName = "outside_surface_type")]
        public List<KeyValueDtoModel> OutsideSurfaceTypes { get; set; }
        [JsonProperty(PropertyName = "inside_condition")]
        public List<KeyValueDtoModel> InsideConditions { get; set; }
        [JsonProperty(PropertyName = "installation_method")]
        public List<TCInstallationMethodConfigurationsDTOModel> InstallationMethods { get; set; }
        [JsonProperty(PropertyName = "products")]
        public List<TCProductConfigurationsDTOModel> Products { get; set; }
    }

    /// <summary>
    /// NbCol is a single string here, while installation methods carry a list under nbCols.
    /// </summary>
    public class TCProductConfigurationsDTOModel : KeyValueDtoModel
    {
        [JsonProperty(PropertyName = "nbCol")]
        public string NbCol { get; set; }
        public override string ToString()
        {
            return Title;
        }
    }

    public class TCInstallationMethodConfigurationsDTOModel : KeyValueDtoModel
    {
        [JsonProperty(PropertyName = "nbCols")]
        public List<string> NbColS { get; set; }
        public override string ToString()
        {
            return Title;
        }
    }


    /// <summary>
    /// Public fields that Json.NET fills from id and path.
    /// </summary>
    public class TCPdfResponseDTOModel
    {
        [JsonProperty(PropertyName = "id")]
        public int Id;
        [JsonProperty(PropertyName = "path")]
        public string Path;
    }

    /// <summary>
    /// Describes one calculation request: the wall type, the outside surface, the inside condition,
    /// both temperatures as strings, and the material layers in Materials.
    /// </summary>
    public class TCSearchDTOModel
    {
        [JsonProperty(PropertyName = "projectName")]
        public string ProjectName { get; set; }
        [JsonProperty(PropertyName = "wallsType")]
        public string WallsType { get; set; }
        [JsonProperty(PropertyName = "outsideSurface")]
        public string OutsideSurface { get; set; }
        [JsonProperty(PropertyName = "insideCondition")]
        public string InsideCondition { get; set; }
        [JsonProperty(PropertyName = "insideTemperature")]
        public string InsideTemperature { get; set; }
        [JsonProperty(PropertyName = "outsideTemperature")]
        public string OutsideTemperature { get; set; }
        [JsonProperty(PropertyName = "materials")]
        public List<TCMaterialSearchDTOModel> Materials { get; set; }

        /// <summary>
        /// Chart is a plain string and Version an integer; this class sends both unchanged with the
        /// request.
        /// </summary>
        [JsonProperty(PropertyName = "chart")]
        public string Chart { get; set; }

        [JsonProperty(PropertyName = "version")]
        public int Version { get; set; }
    }

    /// <summary>
    /// Each layer names a product by commercial code, together with its installation method and a
    /// thickness kept as text.
    /// </summary>
    public class TCMaterialSearchDTOModel
    {
        [JsonProperty(PropertyName = "commercialCode")]
        public string CommercialCode { get; set; }
        [JsonProperty(PropertyName = "installationMethod")]
        public string InstallationMethod { get; set; }
        [JsonProperty(PropertyName = "thickness")]
        public string Thickness { get; set; }
    }
}
