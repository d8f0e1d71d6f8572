/*
 * Marks the bodies a product search can post: by keyword or by characteristics.
 */
namespace Norrilin.Core.Model.Products.Search
{
    public interface IProductSearchModel
    {
    }
}
