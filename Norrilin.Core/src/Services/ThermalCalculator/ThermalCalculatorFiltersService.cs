/*
 * Gives BaseDataService the authenticated repository and the thermal calculator's configurations
 * action URL. That URL supplies the options offered when the user sets up a calculation.
 */
using Norrilin.Core.Contracts.Repositories.Remotes;
using Norrilin.Core.Model.ThermalCalculator;
using Norrilin.Core.Services.Data;

namespace Norrilin.Core.Services.ThermalCalculator
{
    public class ThermalCalculatorFiltersService : BaseDataService<TCConfugurationsDTOModel>, IThermalCalculatorFiltersService
    {
        #region Constructors
        public ThermalCalculatorFiltersService(IBaseAuthenticatedRemoteRepository remoteRepository)
            : base(remoteRepository, "https://portal.example?module=website&language=en&controller=api-thermal-calculator&action=configurations", Constants.AppService.ApiKey)
        {
        }
        #endregion
    }
}
