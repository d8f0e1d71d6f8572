/*
 * Contract for the product search configurations: a one-item list holding the types,
 * temperatures, percentages, grain sizes and product names to search by.
 */
using Norrilin.Core.Model.Products;
using Norrilin.Core.Services.Data;

namespace Norrilin.Core.Services.Products
{
    public interface IProductsSearchFiltersService : IBaseDataService<ProductSearchFilterDTOModel>
    {
    }
}
