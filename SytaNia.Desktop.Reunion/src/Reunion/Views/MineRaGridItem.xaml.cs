/*
 * A tile for one SettingsConfig, with its state kept in a MineRaGridItemModel that must be the
 * DataContext. A tap raises ItemClicked, and a right-tap raises MoreClicked with the pointer
 * position. MineRaFixedGrid sets SettingsConfig in an object initializer right after construction,
 * so the DataContext must already exist by then.
 */
using System;
using SytaNia.Desktop.Reunion.Pages;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Input;

namespace SytaNia.Desktop.Reunion.Views
{
    public partial class MineRaGridItem : Microsoft.UI.Xaml.Controls.UserControl
    {
        /// <summary>
        /// MineRaGridItem
        /// </summary>
        public MineRaGridItem()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// ItemClicked Event
        /// </summary>
        public event EventHandler<GridItemEventArgs> ItemClicked;
        /// <summary>
        /// MoreClicked Event
        /// </summary>
        public event EventHandler<GridItemEventArgs> MoreClicked;

        public class GridItemEventArgs : EventArgs
        {
            /// <summary>
            /// Settings Config
            /// </summary>
            public MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig SettingsConfig { get; set; }
            /// <summary>
            /// Position
            /// </summary>
            public Windows.Foundation.Point Position { get; set; }
        }

        /// <summary>
        /// Reads and writes through the DataContext. A null DataContext, or one of another type,
        /// makes the cast fail and throw.
        /// </summary>
        public MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig SettingsConfig
        {
            get => ((MineRaGridItemModel)this.DataContext).SettingsConfig;
            set => ((MineRaGridItemModel)this.DataContext).SettingsConfig = value;
        }

        private void Button_OnRightTapped(object sender, RightTappedRoutedEventArgs e)
        {
            // Position is relative to the sender when it is a UIElement; otherwise the `as` cast
            // gives null.
            MoreClicked?.Invoke(sender, new GridItemEventArgs
            {
                SettingsConfig = ((MineRaGridItemModel)this.DataContext).SettingsConfig,
                Position = e.GetPosition(sender as UIElement)
            });
        }

        private void Button_OnTapped(object sender, TappedRoutedEventArgs e)
        {
            // No Position is set here, so handlers get the default point (0,0).
            ItemClicked?.Invoke(sender, new GridItemEventArgs
            {
                SettingsConfig = ((MineRaGridItemModel)this.DataContext).SettingsConfig
            });
        }
    }

    public class MineRaGridItemModel : BaseViewModel
    {
        private MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig settingsConfig;
        public MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig SettingsConfig
        {
            get => settingsConfig;
            set
            {
                settingsConfig = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Read from settings on each get, defaulting to 20. No change notification is raised, so a
        /// new setting shows only when the binding is read again.
        /// </summary>
        public int FontSize => Plugin.Settings.CrossSettings.Current.GetValueOrDefault("FontSizeKey", 20);
    }
}
