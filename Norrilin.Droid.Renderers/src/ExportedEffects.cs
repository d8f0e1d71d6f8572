/*
 * Exports the Android effects under the "Norrilin" resolution group, so the core's routing
 * effects ("Norrilin.UnderlineEffect") resolve to them.
 */
using Xamarin.Forms;

[assembly: ResolutionGroupName("Norrilin")]
[assembly: ExportEffect(typeof(Norrilin.Droid.Renderers.UnderlineEffect), nameof(Norrilin.Droid.Renderers.UnderlineEffect))]
