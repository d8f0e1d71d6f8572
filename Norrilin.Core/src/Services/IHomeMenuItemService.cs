using System.Collections.Generic;
using Norrilin.Core.Model.Home;

namespace Norrilin.Core.Services
{
    /// <summary>
    /// Home menu item.
    /// </summary>
    public interface IHomeMenuItemService
    {
        /// <summary>
        /// Get MenuItems.
        /// </summary>
        /// <value>The menu items.</value>
        IEnumerable<HomeMenuItemDTOModel> MenuItems { get; }
    }
}
