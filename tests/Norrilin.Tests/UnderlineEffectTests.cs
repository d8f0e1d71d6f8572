/*
 * Tests the Android underline effect. It shows on the link label of the sign-up screen. On a bare
 * label it sets the text view's underline flag, keeps it when the text changes, and on detach
 * clears only that flag.
 */
using Android.Graphics;
using Android.Widget;
using Norrilin.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Norrilin.Tests
{
    public class UnderlineEffectTests
    {
        [Fact]
        public void LinkLabelsShowUnderlined()
        {
            var phone = Phone.Start();
            Assert.Contains("label (underlined): I accept the Legal Notice", phone.Screen.Do("press SignupCommand"));
        }

        [Fact]
        public void TheUnderlineIsSetKeptOnTextChangesAndClearedAloneOnDetach()
        {
            Phone.Start();
            var label = new Label { Text = "+44 20 0000 0000" };
            var effect = new UnderlineEffect();

            // EffectHost attaches the effect to the label's native view, and disposing the
            // returned object detaches it.
            var attached = EffectHost.Attach(effect, label);
            var text = (TextView)effect.Control;
            Assert.True(text.PaintFlags.HasFlag(PaintFlags.UnderlineText));

            // A bold flag set by other code is added so the test can show that the effect touches
            // only the underline bit.
            text.PaintFlags |= PaintFlags.FakeBoldText;
            label.Text = "+44 20 1111 1111";
            Assert.True(text.PaintFlags.HasFlag(PaintFlags.UnderlineText));

            attached.Dispose();
            // After detaching, the underline is gone while the bold flag set by other code
            // remains.
            Assert.False(text.PaintFlags.HasFlag(PaintFlags.UnderlineText));
            Assert.True(text.PaintFlags.HasFlag(PaintFlags.FakeBoldText));
        }
    }
}
