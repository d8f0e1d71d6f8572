// Stand-in for Mono.Android: only the types UnderlineEffect uses (View, ViewGroup, TextView with
// PaintFlags, PaintFlags), plus one type in each namespace it names in a using.
using System;

namespace Android.Content
{
    public class Context { }
}

namespace Android.Util
{
    // Only here so that the namespace exists for `using Android.Util;`.
    internal static class Namespace { }
}

namespace Android.Graphics.Drawables
{
    // Only here so that the namespace exists for `using Android.Graphics.Drawables;`.
    internal static class Namespace { }
}

namespace Android.Graphics
{
    /// <summary>Android's Paint flags, with their real values.</summary>
    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        FilterBitmap = 2,
        Dither = 4,
        UnderlineText = 8,
        StrikeThruText = 16,
        FakeBoldText = 32,
        LinearText = 64,
        SubpixelText = 128,
        DevKernText = 256,
        LcdRenderText = 512,
        EmbeddedBitmapText = 1024,
        AutoHintingText = 2048,
        VerticalText = 4096
    }
}

namespace Android.Views
{
    public class View
    {
        public View() { }
    }

    public class ViewGroup : View { }
}

namespace Android.Widget
{
    public class TextView : Android.Views.View
    {
        public string Text { get; set; }

        public Android.Graphics.PaintFlags PaintFlags { get; set; }
    }
}
