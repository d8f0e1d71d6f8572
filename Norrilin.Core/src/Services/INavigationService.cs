/*
 * Wraps a page stack. Push, Pop and PopToRoot are awaitable and animated by default, while
 * ResetStack is synchronous.
 */
using Xamarin.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Norrilin.Core.Services
{
    public interface INavigationService
    {
        IReadOnlyList<Page> NavigationStack { get; }
        Task Push(Page page, bool animated = true, bool isModal = false);
        Task<Page> Pop(bool animated = true);
        Task PopToRoot(bool animated = true);
        void ResetStack(Page page);
    }
}
