/*
 * Turns a JSON string into a MenuBarItemEnum value through Json.NET, applying the shared
 * Converter.Settings for it.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    public class MenuBarItem
    {
        public static MenuBarItemEnum FromJson(string json) => JsonConvert.DeserializeObject<MenuBarItemEnum>(json, Converter.Settings);
    }
}
