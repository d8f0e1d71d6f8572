/*
 * A remote repository whose calls carry the signed-in user's session.
 */
namespace Norrilin.Core.Contracts.Repositories.Remotes
{
    public interface IBaseAuthenticatedRemoteRepository : IBaseRemoteRepository
    {
    }
}
