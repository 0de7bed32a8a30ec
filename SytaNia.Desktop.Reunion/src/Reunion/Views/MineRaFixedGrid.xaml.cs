/*
 * Builds a fixed rows-by-columns layout of MineRaGridItem tiles, one for each SettingsConfig in
 * the Items dependency property. Assigning Items triggers OnItemsChanged, which calls UpdateView.
 * UpdateView clears the grid, reads the row and column counts from CrossSettings, adds equal-sized
 * rows and columns, and places each item at its own GridRow and GridColumn. Tap and right-tap
 * events from each tile are re-raised as ItemTapped and MoreTapped, so a consumer only subscribes
 * to this control. The grid is rebuilt when the Items value is replaced, not when entries inside
 * the collection change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SytaNia.Desktop.Reunion.Pages;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace SytaNia.Desktop.Reunion.Views
{
    public partial class MineRaFixedGrid : Microsoft.UI.Xaml.Controls.UserControl
    {
        /// <summary>
        /// MineRaFixedGrid
        /// </summary>
        public MineRaFixedGrid()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// ItemTapped Event
        /// </summary>
        public event EventHandler<MineRaGridItem.GridItemEventArgs> ItemTapped;
        /// <summary>
        /// MoreTapped Event
        /// </summary>
        public event EventHandler<MineRaGridItem.GridItemEventArgs> MoreTapped;

        public class FixedGridEventArgs : EventArgs
        {
            public MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig Config { get; set; }
        }

        /// <summary>
        /// Wraps ItemsProperty, so XAML bindings and code share one value; each new value runs
        /// OnItemsChanged.
        /// </summary>
        public ObservableCollection<MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig> Items
        {
            get => (ObservableCollection<MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig>)this.GetValue(ItemsProperty);
            set => this.SetValue(ItemsProperty, value);
        }

        /// <summary>
        /// ItemDependencyProperty
        /// </summary>
        public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register("Items", typeof(ObservableCollection<MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig>), typeof(MineRaFixedGrid),
            new PropertyMetadata(null, OnItemsChanged));

        /// <summary>
        /// Items changed handler
        /// </summary>
        /// <param name="dependency"></param>
        /// <param name="eventArgs"></param>
        private static void OnItemsChanged(DependencyObject dependency, DependencyPropertyChangedEventArgs eventArgs)
        {
            // The static callback gets the owning object, so it casts back to reach the instance
            // and rebuild it.
            if (dependency is MineRaFixedGrid control)
            {
                control.UpdateView();
            }
        }

        /// <summary>
        /// Rebuilds from scratch on every call; clearing children and definitions first keeps
        /// earlier tiles and rows from stacking up with the new ones.
        /// </summary>
        private void UpdateView()
        {
            this.ContentGrid.Children.Clear();
            this.ContentGrid.ColumnDefinitions.Clear();
            this.ContentGrid.RowDefinitions.Clear();

            // Counts come from stored settings and default to 1 each; for example, rows 2 and
            // columns 3 give six cells, each half the height and a third of the width. A count of
            // 0 or less adds no definitions, and the Grid then acts as one cell.
            int rows = Plugin.Settings.CrossSettings.Current.GetValueOrDefault("FixedSizeGridRowsKey", 1);
            int columns = Plugin.Settings.CrossSettings.Current.GetValueOrDefault("FixedSizeGridColumnsKey", 1);

            for (int row = 0; row < rows; row++)
            {
                // Every row gets a star weight of 1, so the rows share the height equally; the
                // columns below share the width the same way.
                this.ContentGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                });
            }

            for (int column = 0; column < columns; column++)
            {
                this.ContentGrid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                });
            }

            // Items set to null leaves the empty grid.
            foreach (var item in Items ?? [])
            {
                var startGridItem = new MineRaGridItem
                {
                    SettingsConfig = item
                };
                // Positions come from the item itself. Grid puts an index past the defined count
                // in the last row or column, and items with the same position overlap.
                Grid.SetColumn(startGridItem, item.GridColumn);
                Grid.SetRow(startGridItem, item.GridRow);

                // Forwards the sender that MineRaGridItem passed, which is the tapped inner
                // element, not the tile.
                startGridItem.MoreClicked += (sender, args) => MoreTapped?.Invoke(sender, args);
                startGridItem.ItemClicked += (sender, args) => ItemTapped?.Invoke(sender, args);

                this.ContentGrid.Children.Add(startGridItem);
            }
        }
    }
    /// <summary>
    /// View model that holds a List of SettingsConfig and raises a notification only when the whole
    /// list is replaced.
    /// </summary>
    public class MineRaFixedGridModel : BaseViewModel
    {
        private List<MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig> items;
        public List<MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig> Items
        {
            get => items;
            set
            {
                items = value;
                // The property name is a literal string, so renaming Items means updating it here
                // too.
                NotifyPropertyChanged("Items");
            }
        }
    }
}
