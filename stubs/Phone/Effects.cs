/*
 * Part of the phone stand-in: attaches the exported effects of the labels on view to native
 * controls, as the Android platform does when it shows a label, through the Android stand-in.
 */
using Android.Graphics;
using Android.Widget;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Norrilin.Stubs.Phone
{
    public static class Effects
    {
        private static readonly FieldInfo Inner = typeof(RoutingEffect).GetField("Inner", BindingFlags.Instance | BindingFlags.NonPublic);

        public static void Register(Assembly assembly)
        {
            var group = assembly.GetCustomAttribute<ResolutionGroupNameAttribute>();
            var name = (string)typeof(ResolutionGroupNameAttribute).GetProperty("ShortName", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(group);
            Registrar.RegisterEffects(name, assembly.GetCustomAttributes<ExportEffectAttribute>().ToArray());
        }

        public static bool IsUnderlined(Label label)
        {
            var underlined = false;
            foreach (var effect in label.Effects)
            {
                if (!((effect is RoutingEffect routing ? Inner.GetValue(routing) : effect) is PlatformEffect platform))
                    continue;
                if (platform.Control == null)
                    EffectHost.Attach(platform, label);
                underlined |= platform.Control is TextView text && (text.PaintFlags & PaintFlags.UnderlineText) != 0;
            }
            return underlined;
        }
    }
}
