/*
 * A menu node with its title, key, visibility, command and child items; MainWindow binds a list of
 * these as its menu.
 */
using System.Collections.Generic;

namespace Com.Lego.Flipper.Windows.UI
{
    public interface IUIMenuItem
    {
        string Title { get; set; }
        string Key { get; }
        bool IsVisible { get; set; }
        IUIMenuItemCommand Command { get; }
        IList<IUIMenuItem> Children { get; }
    }

    public interface IUIMenuItemCommand
    {
        bool Enabled { get; set; }
    }
}
