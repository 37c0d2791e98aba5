/*
 * Runs a callback on a value and returns that same value, so setup steps can be chained inline
 * after construction.
 */
# nullable enable

using System;

namespace Com.Lego.Flipper.Windows.Util
{
    public static class ObjectExtensions
    {
        public static T With<T>(this T self, Action<T> callback)
        {
            callback(self);
            return self;
        }
    }
}
# nullable restore
