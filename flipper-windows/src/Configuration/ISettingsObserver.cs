namespace Com.Lego.Flipper.Windows.Configuration
{
    /// <summary>
    /// Registered through ISettingsService.AddObserver to hear about settings changes.
    /// </summary>
    interface ISettingsObserver
    {
        /// <summary>
        /// Called when the settings have changed
        /// </summary>
        void SettingsChanged();
    }
}
