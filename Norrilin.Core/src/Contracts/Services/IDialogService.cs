/*
 * Awaitable contract to show a busy message (default "Please Wait..."), show a toast, and close.
 */
using System.Threading.Tasks;

namespace Norrilin.Core.Contracts.Services
{
    public interface IDialogService
    {
        Task ShowWorking(string message = "Please Wait...");
        Task ShowToast(string message);
        Task Close();
    }
}
