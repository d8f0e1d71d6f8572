/*
 * Pairs a material's Guid with its display title.
 */
using System;

namespace Norrilin.Core.Model.ThermalCalculator
{
    public class MaterialModel
    {
        public Guid Id { get; set; }
        public string Title { get; set; }
    }
}
