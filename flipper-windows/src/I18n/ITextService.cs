namespace Com.Lego.Flipper.Windows.I18n
{
    public interface ITextService
    {
        // Returns the keys of a text group (an IAppText interface); each key is the dotted path of the text
        T GetKeys<T>();
        /// <summary>
        /// Takes a dotted key as returned by GetKeys.
        /// </summary>
        string GetTranslation(string key);
        void SetLanguage(string lang);
    }
}
