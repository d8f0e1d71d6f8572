/*
 * Contract for the list of saved thermal calculations, read through the inherited calls.
 */
using Norrilin.Core.Model.ThermalCalculator;
using Norrilin.Core.Services.Data;

namespace Norrilin.Core.Services.ThermalCalculator
{
    public interface ICalculationService : IBaseDataService<CalculationModel>
    {
    }
}
