/*
 * Gives BaseDataService the mock repository and the relative path "Api/calculation_list.json".
 * Under the IoC registrations, that repository is FileRemoteRepository.
 */
using Norrilin.Core.Contracts.Repositories.Remotes;
using Norrilin.Core.Model.ThermalCalculator;
using Norrilin.Core.Services.Data;
using Norrilin.Core.Utilities;

namespace Norrilin.Core.Services.ThermalCalculator
{
    public class CalculationService : BaseDataService<CalculationModel>, ICalculationService
    {
        #region Constructors

        public CalculationService(IBaseMockRemoteRepository remoteRepository)
			: base(remoteRepository, UrlConstant.CalculationList, Constants.AppService.ApiKey)
        {
        }

        #endregion
    }
}
