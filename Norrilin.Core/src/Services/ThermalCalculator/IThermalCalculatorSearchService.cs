/*
 * Thermal-calculation contract in which both calls take the same TCSearchDTOModel with page and
 * limit. GetCalculation yields a wrapped sequence of strings, and GetPdf yields
 * TCPdfResponseDTOModel items.
 */
using Norrilin.Core.Model.Bases;
using System.Threading;
using System.Threading.Tasks;
using Norrilin.Core.Model.ThermalCalculator;
using System.Collections.Generic;
using Norrilin.Core.Services.Data;

namespace Norrilin.Core.Services.ThermalCalculator
{
    public interface IThermalCalculatorSearchService : IBaseDataService<string>
    {
        Task<BaseResponseModel<IEnumerable<string>>> GetCalculation(TCSearchDTOModel searchObject, int page, int limit, CancellationToken cancellationToken);
        Task<BaseResponseModel<IEnumerable<TCPdfResponseDTOModel>>> GetPdf(TCSearchDTOModel searchObject, int page, int limit, CancellationToken cancellationToken);
    }
}
