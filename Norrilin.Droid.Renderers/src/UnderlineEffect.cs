/*
 * Toggles the underline paint flag on the native Android text view behind a Forms label: it is set
 * on attach, cleared on detach, and set again whenever the label's text or formatted text changes,
 * all through one guarded helper.
 */
using Android.Content;
using Android.Widget;
using Android.Graphics;
using Android.Util;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Norrilin.Droid.Renderers;
using Android.Graphics.Drawables;

namespace Norrilin.Droid.Renderers
{
    public class UnderlineEffect : PlatformEffect
    {

        protected override void OnAttached()
        {
            this.SetUnderline(true);
        }

        protected override void OnDetached()
        {
            this.SetUnderline(false);
        }

        protected override void OnElementPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(args);

            if (args.PropertyName == Label.TextProperty.PropertyName || args.PropertyName == Label.FormattedTextProperty.PropertyName)
            {
                // Setting the flag again after a text change keeps the new text underlined.
                this.SetUnderline(true);
            }
        }

        void SetUnderline(bool underlined)
        {
            try
            {
                // The cast throws if Control is not a TextView; the catch below logs this and
                // leaves the view unchanged.
                TextView label = (TextView)Control;
                if (underlined)
                {
                    label.PaintFlags |= PaintFlags.UnderlineText;
                }
                else
                {
                    // Clears only the underline bit and leaves the other paint flags as they were.
                    label.PaintFlags &= ~PaintFlags.UnderlineText;
                }
               
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Cannot underline Label. Error: {0}", ex.Message);
            }
        }
    }
}
