/*
 * Builds a tile from the XAML image, label and button, copies bindable properties into those
 * children and forwards button clicks to a bound command. Title and ImageSource changes reach the
 * label and image through OnPropertyChanged, and IsEnabled changes dim the whole layout. A click
 * runs Command with the integer CommandParameter, and nothing happens when no command is bound.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Norrilin.Core.Controls
{
    public partial class HomeButton : RelativeLayout
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(Button), default(ICommand), BindingMode.TwoWay, propertyChanged: null);
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// CommandParameter is an int that defaults to 0, so a tile with no parameter set passes 0
        /// to the command.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(int), typeof(int), default(int), BindingMode.TwoWay, propertyChanged: null);
        public int CommandParameter
        {
            get => (int)GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }
        
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(HomeButton), default(string), BindingMode.TwoWay);
        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(string), typeof(HomeButton), default(string), BindingMode.TwoWay);
        public string ImageSource
        {
            get => (string)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(HomeButton), default(string));
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public HomeButton()
        {
            InitializeComponent();

            button.Clicked += OnButtonClicked;
        }

        private void OnButtonClicked(object sender, EventArgs e)
        {
            Command?.Execute(CommandParameter);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Matching on property names catches both bound and directly set values. The string
            // assigned to image.Source is converted implicitly to an ImageSource.
            if (propertyName == TitleProperty.PropertyName)
                title.Text = Title;

            if (propertyName == ImageSourceProperty.PropertyName)
                image.Source = ImageSource;

            // IsEnabledProperty is defined on VisualElement and shared by all elements, so
            // checking it through Button still matches this layout's own IsEnabled. For example,
            // false gives 0.3 opacity and true restores 1.
            if (propertyName == Button.IsEnabledProperty.PropertyName)
                Opacity = IsEnabled ? 1f : 0.3f;
        }
    }
}
