/*
 * Extends Editor with bindable Font, XAlign and HasBorder properties, all two-way by default, and
 * with two swipe callbacks. OnLeftSwipe and OnRightSwipe are internal, so only code in this
 * assembly can raise them, and each re-raises with the editor itself as sender in place of the
 * incoming one.
 */
using System;
using Xamarin.Forms;

namespace Norrilin.Core.Controls
{
    public class ExtendedEditor : Editor
    {
        /// <summary>
        /// These are plain public delegate fields, not events, so any holder can overwrite, clear
        /// or invoke them directly.
        /// </summary>
        public EventHandler LeftSwipe;
        public EventHandler RightSwipe;
        
        public static readonly BindableProperty FontProperty = BindableProperty.Create(nameof(Font), typeof(Font), typeof(ExtendedEditor), default(Font), BindingMode.TwoWay);
        public Font Font
        {
            get => (Font)GetValue(FontProperty);
            set => SetValue(FontProperty, value);
        }

        public static readonly BindableProperty XAlignProperty = BindableProperty.Create(nameof(XAlign), typeof(TextAlignment), typeof(ExtendedEditor), TextAlignment.Start, BindingMode.TwoWay);
        public TextAlignment XAlign
        {
            get => (TextAlignment)GetValue( XAlignProperty );
            set => SetValue( XAlignProperty, value );
        }

        /// <summary>
        /// HasBorder defaults to true until it is set or bound.
        /// </summary>
        public static readonly BindableProperty HasBorderProperty = BindableProperty.Create(nameof(HasBorder), typeof(bool), typeof(ExtendedEditor), true, BindingMode.TwoWay);
        public bool HasBorder {
            get => (bool)GetValue(HasBorderProperty);
            set => SetValue(HasBorderProperty, value);
        }

        internal void OnLeftSwipe(object sender, EventArgs e) {
            LeftSwipe?.Invoke(this, e);
        }

        internal void OnRightSwipe(object sender, EventArgs e) {
            RightSwipe?.Invoke(this, e);
        }

        public ExtendedEditor()
        {
        }
    }
}
