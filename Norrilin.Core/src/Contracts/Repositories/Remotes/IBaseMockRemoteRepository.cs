/*
 * A remote repository that answers from the bundled files instead of a server.
 */
namespace Norrilin.Core.Contracts.Repositories.Remotes
{
    public interface IBaseMockRemoteRepository : IBaseRemoteRepository
    {
    }
}
