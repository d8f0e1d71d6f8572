/*
 * Lists a saved thermal calculation by Guid, project name and a creation time read from
 * created_date.
 */
using System;
using Newtonsoft.Json;

namespace Norrilin.Core.Model.ThermalCalculator
{
    public class CalculationModel
    {
        public Guid Id { get; set; }

        [JsonProperty("project")]
        public string Project { get; set; }

        [JsonProperty("created_date")]
        public DateTime CreatedDate { get; set; }
    }
}
