/*
 * Pairs a key value with the title shown for it.
 */
namespace Norrilin.Core.Model.Products
{
    public class KeyValueDtoModel
    {
        public string Key { get; set; }
        public string Title { get; set; }
    }
}
