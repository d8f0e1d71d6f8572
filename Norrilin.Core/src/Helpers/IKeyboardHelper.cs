/*
 * Single-method contract whose implementations hide the keyboard, returning nothing.
 */
namespace Norrilin.Core.Helpers
{
    public interface IKeyboardHelper
    {
        void HideKeyboard();
    }
}
