/*
 * Backs one material row of the thermal calculator: a chosen product, its installation method, a
 * size and the row's position. Choosing a product, through the SelectedMaterial projection, sets
 * the display text, picks the first installation method and enables the method selector. Clearing
 * the product shows a placeholder and disables the selector. The sort and autocomplete commands do
 * no work themselves; they only raise ShouldSort or ShouldShowAutocompleteModal for the owner to
 * handle. Swap moves content between two rows, so a reorder leaves each row's Index in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Reactive.Bindings;
using Norrilin.Core.Pages.Bases;
using Norrilin.Core.Model.ThermalCalculator;
using Norrilin.Core.Events;
using static Norrilin.Core.Utility.Enums;

namespace Norrilin.Core.Pages.ThermalCalculator
{
    public class MaterialBoxViewModel : BaseViewModel
    {

        private readonly IDisposable _showAutocompleteCommandSubscription;
        private readonly IDisposable _refreshCommandSubscription;
        private readonly IDisposable _sortUpCommandSubscription;
        private readonly IDisposable _sortDownCommandSubscription;
        
         /// <summary>
         /// Raised with no data when the row asks its owner to open the product picker. A handler
         /// must be attached before ShowAutocompleteCommand runs, because the event is invoked
         /// without a null check.
         /// </summary>
         public event EventHandler<EventArgs> ShouldShowAutocompleteModal;
        public event EventHandler<TCBoxReorderEventArgs> ShouldSort;

        public ReactiveCollection<TCInstallationMethodConfigurationsDTOModel> InstallationMethods { get; }
        public ReactiveProperty<TCProductConfigurationsDTOModel> SelectedMaterial { get; }
        public ReactiveProperty<TCInstallationMethodConfigurationsDTOModel> SelectedInstallationMode { get; }
        public ReactiveProperty<string> SelectedMaterialText { get; }
        public ReadOnlyReactiveProperty<bool> InstallationModeSlectorEnabled { get; }
        public ReactiveProperty<string> Size { get; }
        /// <summary>
        /// Row position as text. The sort handlers parse it, so it must hold an integer such as "2"
        /// before SortUp or SortDown runs.
        /// </summary>
        public ReactiveProperty<string> Index { get; }

        public ReactiveCommand ShowAutocompleteCommand { get; }
        public ReactiveCommand RefreshCommand { get; }

        public ReactiveCommand SortUpCommand { get; }
        public ReactiveCommand SortDownCommand { get; }

        public MaterialBoxViewModel()
        {
            InstallationMethods = new ReactiveCollection<TCInstallationMethodConfigurationsDTOModel>();
            SelectedMaterial = new ReactiveProperty<TCProductConfigurationsDTOModel>();
            SelectedMaterialText = new ReactiveProperty<string>();
            // The projection runs at once for the initial null value and takes the placeholder
            // branch. It can refer to SelectedInstallationMode, which is only created below,
            // because the branch that touches it is reached only on a later non-null material.
            InstallationModeSlectorEnabled = SelectedMaterial.Select(x =>
            {
                if (x != null)
                {
                    SelectedMaterialText.Value = SelectedMaterial.Value.Title;
                    if (InstallationMethods.Count() > 0)
                    {
                        SelectedInstallationMode.Value = InstallationMethods.First();
                    }
                    return true;
                }
                SelectedMaterialText.Value = "Select material";
                return false;


            }).ToReadOnlyReactiveProperty();

            SelectedInstallationMode = new ReactiveProperty<TCInstallationMethodConfigurationsDTOModel>();
            Size = new ReactiveProperty<string>();
            Index = new ReactiveProperty<string>();

            ShowAutocompleteCommand = new ReactiveCommand();
            _showAutocompleteCommandSubscription = ShowAutocompleteCommand.Subscribe(CallShow);

            RefreshCommand = new ReactiveCommand();
            _refreshCommandSubscription = RefreshCommand.Subscribe(CallRefresh);

            SortUpCommand = new ReactiveCommand();
            _sortUpCommandSubscription = SortUpCommand.Subscribe(CallSortUp);

            SortDownCommand = new ReactiveCommand();
            _sortDownCommandSubscription = SortDownCommand.Subscribe(CallSortDown);

        }

        void CallSortDown()
        {
              // Int32.Parse throws on a null or non-numeric Index. With Index "3", the owner
              // receives EventIndex 3 and Direction.Down.
              ShouldSort.Invoke(this, new TCBoxReorderEventArgs { EventIndex = Int32.Parse(Index.Value), EventDirection = Direction.Down });
        }

        void CallSortUp()
        {
            ShouldSort.Invoke(this, new TCBoxReorderEventArgs { EventIndex = Int32.Parse(Index.Value), EventDirection = Direction.Up });
        }

        void CallRefresh()
        {
            // Setting null re-runs the projection, which restores the placeholder text and
            // disables the method selector. InstallationMethods and Index are left unchanged.
            SelectedMaterial.Value = null;
            SelectedInstallationMode.Value = null;
            Size.Value = "";
        }

        void CallShow()
        {
            ShouldShowAutocompleteModal.Invoke(this, new EventArgs());
        }


        /// <summary>
        /// Refills the existing collection rather than replacing it, so bindings keep the same
        /// instance. SelectedInstallationMode is not changed.
        /// </summary>
        public void SetInstallationMethods(List<TCInstallationMethodConfigurationsDTOModel> list)
        {
            InstallationMethods.Clear();
            foreach(var item in list){
                InstallationMethods.Add(item);
            }
        }

        /// <summary>
        /// Exchanges the method list, material, mode and size through a temporary copy of m2,
        /// leaving each row's Index untouched. In each block the list is set before the material,
        /// because setting a non-null material selects the first method from that list. The mode is
        /// then assigned explicitly, overwriting that automatic choice with the copied one.
        /// </summary>
        public static void Swap(MaterialBoxViewModel m1, MaterialBoxViewModel m2)
        {
            var temp = new MaterialBoxViewModel();
            temp.SetInstallationMethods(m2.InstallationMethods.ToList());
            temp.SelectedMaterial.Value = m2.SelectedMaterial.Value;
            temp.SelectedInstallationMode.Value = m2.SelectedInstallationMode.Value;
            temp.Size.Value = m2.Size.Value;

            m2.SetInstallationMethods(m1.InstallationMethods.ToList());
            m2.SelectedMaterial.Value = m1.SelectedMaterial.Value;
            m2.SelectedInstallationMode.Value = m1.SelectedInstallationMode.Value;
            m2.Size.Value = m1.Size.Value;


            m1.SetInstallationMethods(temp.InstallationMethods.ToList());
            m1.SelectedMaterial.Value = temp.SelectedMaterial.Value;
            m1.SelectedInstallationMode.Value = temp.SelectedInstallationMode.Value;
            m1.Size.Value = temp.Size.Value;

        }



        /// <summary>
        /// Ends the four command subscriptions, then disposes every reactive member this row
        /// created.
        /// </summary>
        public override void Dispose()
        {
            _showAutocompleteCommandSubscription?.Dispose();
            _refreshCommandSubscription?.Dispose();
            _sortUpCommandSubscription?.Dispose();
            _sortDownCommandSubscription?.Dispose();
            InstallationMethods?.Dispose();
            Index?.Dispose();
            InstallationModeSlectorEnabled?.Dispose();
            SelectedMaterial?.Dispose();
            SelectedMaterialText?.Dispose();
            SelectedInstallationMode?.Dispose();
            Size?.Dispose();
        }

    }
}
