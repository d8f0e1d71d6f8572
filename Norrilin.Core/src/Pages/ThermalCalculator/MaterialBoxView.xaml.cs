/*
 * A material entry box whose bindable Index property is copied into its view model's Index value
 * whenever the property changes.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norrilin.Core.Pages.ThermalCalculator
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class MaterialBoxView : StackLayout
    {
        /// <summary>
        /// The change callback fires only when the stored value changes, so setting the same string
        /// again does not call UpdateIndex.
        /// </summary>
        public static readonly BindableProperty IndexProperty = BindableProperty.Create(
            nameof(Index), 
            typeof(string), 
            typeof(MaterialBoxView), 
            defaultBindingMode: BindingMode.OneWay, 
            propertyChanged: OnIndexChanged);

        public MaterialBoxViewModel ViewModel => BindingContext as MaterialBoxViewModel;

        public string Index
        {
            get => (string)GetValue(IndexProperty);
            set => SetValue(IndexProperty, value);
        }

        public MaterialBoxView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only called from the change callback, so the view model is updated from the property and
        /// never the other way round.
        /// </summary>
        public void UpdateIndex()
        {
            ViewModel.Index.Value = Index;
        }

        static void OnIndexChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var layerView = bindable as MaterialBoxView;
            // The static callback is shared by every instance, so it checks that the bindable is a
            // MaterialBoxView before using it.
            if (layerView == null) return;

            layerView.UpdateIndex();
        }
    }
}
