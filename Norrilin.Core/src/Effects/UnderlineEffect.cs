/*
 * Underlines a label's text, through the platform's effect of the same name.
 */
using Xamarin.Forms;

namespace Norrilin.Core.Effects
{
    public class UnderlineEffect : RoutingEffect
    {
        public UnderlineEffect() : base("Norrilin.UnderlineEffect")
        {
        }
    }
}
