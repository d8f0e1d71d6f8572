// Stand-in for Xamarin.Forms.Platform.Android: PlatformEffect, and EffectHost, which does for one
// element what the Android platform does with its effects. Xamarin.Forms.Core 5.0.0.2662 shows its
// internals to no assembly named Xamarin.Forms.Platform.Android, so the internal members are
// reached through reflection.
using System;
using System.ComponentModel;
using System.Reflection;
using Android.Views;
using Android.Widget;
using AView = Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    public abstract class PlatformEffect : PlatformEffect<ViewGroup, AView> { }

    public static class EffectHost
    {
        const BindingFlags Internal = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>
        /// Gives the effect a native control (a TextView holding the text for a Label, else a
        /// View) inside a ViewGroup, attaches it to the element and passes the element's property
        /// changes on to it. Disposing the result stops that and detaches the effect.
        /// </summary>
        public static IDisposable Attach(PlatformEffect effect, Element element)
        {
            var label = element as Label;
            AView control = label != null ? new TextView { Text = label.Text } : new AView();

            typeof(Effect).GetProperty("Element").GetSetMethod(true).Invoke(effect, new object[] { element });
            effect.SetControl(control);
            effect.SetContainer(new ViewGroup());
            Call(effect, "SendAttached");

            PropertyChangedEventHandler changed = (sender, e) =>
            {
                if (label != null && e.PropertyName == Label.TextProperty.PropertyName)
                    ((TextView)control).Text = label.Text;
                Call(effect, "SendOnElementPropertyChanged", e);
            };
            element.PropertyChanged += changed;
            return new Detacher(() =>
            {
                element.PropertyChanged -= changed;
                Call(effect, "SendDetached");
            });
        }

        static void Call(Effect effect, string name, params object[] args)
        {
            typeof(Effect).GetMethod(name, Internal).Invoke(effect, args);
        }

        class Detacher : IDisposable
        {
            Action detach;

            public Detacher(Action detach) { this.detach = detach; }

            public void Dispose()
            {
                detach?.Invoke();
                detach = null;
            }
        }
    }
}
