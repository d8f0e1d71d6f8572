/*
 * An empty Entry subclass, giving a distinct type that styles can target.
 */
using Xamarin.Forms;

namespace Norrilin.Core.Controls
{
    public class NoHelperEntry : Entry
    {
        public NoHelperEntry()
        {
        }
    }
}
