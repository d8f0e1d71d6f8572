/*
 * Base of the models stored in SQLite: Id is their primary key.
 */
using SQLite;

namespace Norrilin.Core.Model.Bases
{
    public class BaseDataModel<TKey>
    {
        [PrimaryKey]
        public TKey Id { get; set; }
    }
}
