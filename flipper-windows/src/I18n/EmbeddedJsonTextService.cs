/*
 * Supplies translated text from JSON files in the prepacked content, flattening nested objects
 * into dot-separated lowercase keys with underscores removed. SetLanguage loads the en-US file and
 * then the requested language into a fresh dictionary, so missing translations fall back to
 * English. GetKeys returns a DispatchProxy for an interface type. Calling a method on it yields a
 * key built from the interface's nesting under IAppText plus the method name, and a method
 * returning an interface yields a nested proxy. GetTranslation turns such a key into text, or
 * returns the key itself when it is unknown.
 */
using Com.Lego.Flipper.Windows.Content.Providers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using Newtonsoft.Json.Linq;

namespace Com.Lego.Flipper.Windows.I18n
{
    public class EmbeddedJsonTextService : ITextService
    {
        readonly IPrepackedContentProvider _resourceProvider;
        private Dictionary<string, string> _texts = new Dictionary<string, string>();

        public EmbeddedJsonTextService(IPrepackedContentProvider resourceProvider)
        {
            _resourceProvider = resourceProvider;

            SetLanguage("en-US");
        }

        public T GetKeys<T>()
        {
            return Proxy.Create<T>(this);
        }

        public string GetTranslation(string key)
        {
            // Unknown keys echo back, so missing text shows its key instead of null.
            return _texts.GetValueOrDefault(key) ?? key;
        }

        private string NormalizeJsonName(string name)
        {
            // For example, "Main_Menu" becomes "mainmenu".
            return name.Replace("_", "").ToLower();
        }

        private void RecurseJsonFile(Dictionary<string, string> dest, string[] paths, JObject jobj)
        {

            foreach (var p in jobj.Properties())
            {
                // Each nesting level appends its normalised name. For example,
                // {"Home":{"Title_Text":"Hi"}} yields key "home.titletext" with value "Hi". Any
                // value that is not an object is stored as its ToString text.
                var path = paths.Append(NormalizeJsonName(p.Name)).ToArray();

                if (p.Value.Type == JTokenType.Object)
                {
                    RecurseJsonFile(dest, path, p.Value as JObject);
                }
                else
                {
                    // Plain assignment lets the second file loaded overwrite keys from the first,
                    // which is how a language overlays English.
                    dest[String.Join(".", path)] = p.Value.ToString();
                }
            }
        }

        private void LoadLanguage(Dictionary<string,string> dest, string lang)
        {
            // The file name comes from the language code, e.g. "de-DE" gives
            // "variant/hosts/translations/hostapp.de-DE.json". A missing file is skipped, leaving
            // only what was already loaded.
            var file = _resourceProvider.GetFileInfo("variant/hosts/translations/hostapp." + lang + ".json");

            if (file != null && file.Exists)
            {
                using var reader = new StreamReader(file.CreateReadStream());
                var data = reader.ReadToEnd();

                RecurseJsonFile(dest, new string[0], JObject.Parse(data));
            }
        }

        public void SetLanguage(string lang)
        {
            var texts = new Dictionary<string, string>();

            LoadLanguage(texts, "en-US");
            LoadLanguage(texts, lang);

            // Swapped in with a single assignment, so readers see either the old dictionary or the
            // complete new one.
            _texts = texts;
        }

        public class Proxy : DispatchProxy
        {
            string _basename;
            EmbeddedJsonTextService _owner;

            static public T Create<T>(EmbeddedJsonTextService owner)
            {
                object targetInstance = DispatchProxy.Create<T, Proxy>();

                var p = targetInstance as Proxy;

                p._owner = owner;
                p._basename = GetBaseName(typeof(T));

                return (T)targetInstance;

            }

            static public object Create(Type t, EmbeddedJsonTextService owner)
            {
                // Non-generic entry point used by Invoke when the interface type is known only at
                // run time. It selects the generic Create overload with one type parameter and
                // closes it over t.
                return typeof(Proxy).GetMethod("Create", 1, new[] { typeof(EmbeddedJsonTextService) }).MakeGenericMethod(t).Invoke(typeof(Proxy), new object[] { owner });
            }

            /// <summary>
            /// Trace for an interface nested as X.IAppText+IHome+IMenu: the text after "IAppText"
            /// is "+IHome+IMenu", and dropping its first two characters gives "Home+IMenu".
            /// Replacing "+I" with "." gives "Home.Menu", which is then lowercased to "home.menu".
            /// </summary>
            static private string GetBaseName(Type t)
            {
                var fullName = t.FullName;

                var containerName = "IAppText";
                var pos = fullName.IndexOf(containerName);

                fullName = fullName.Substring(pos + containerName.Length);

                if (fullName.Length > 1)
                {
                    // remove leading backtick or plus
                    fullName = fullName.Substring(2);
                }

                fullName = fullName.Replace("+I", ".");

                return fullName.ToLower();
            }

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                // A member returning an interface gives a proxy for that nested interface, so
                // calls can chain down the key path.
                if (targetMethod.ReturnType.IsInterface)
                {
                    return Create(targetMethod.ReturnType, _owner);
                }

                // Drops the four-character accessor prefix such as "get_", so "get_Title" under
                // base "home" yields "home.title". Only the key is returned; translation happens
                // in GetTranslation.
                var path = targetMethod.Name.Substring(4);

                return _basename + "." + path.ToLower();

            }
        }
    }
}
