namespace Com.Lego.Flipper.Windows.Content.Providers
{
    // The prepacked content (web app, host texts, bundled content), built into the app as one zip
    class EmbeddedResourcesPrepackedContentProvider : EmbeddedZipWebContentProvider, IPrepackedContentProvider
    {
        /// <summary>
        /// Reads the same embedded zip that DefaultContentService extracts bundled content from.
        /// </summary>
        public EmbeddedResourcesPrepackedContentProvider() : base(DefaultContentService.PrepackedResourceName)
        {
        }
    }
}
