/*
 * Contract for the thermal calculator's configurations: a one-item list holding the surfaces,
 * conditions, installation methods and products to choose from.
 */
using Norrilin.Core.Model.ThermalCalculator;
using Norrilin.Core.Services.Data;

namespace Norrilin.Core.Services.ThermalCalculator
{
    public interface IThermalCalculatorFiltersService : IBaseDataService<TCConfugurationsDTOModel>
    {
    }
}
