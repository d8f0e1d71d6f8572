/*
 * Shared delay constant whose value, being const, compiles into every caller.
 */
namespace Norrilin.Core.Mock
{
    public static class MockConstant
    {
        public const int TaskDelay = 2000;
    }
}
