/*
 * Declares single-instance support: whether this process came first, publishing contact info, and
 * activating the first instance with arguments.
 */
using System.Threading.Tasks;

namespace Com.Lego.Flipper.Windows.Util
{
    public interface ISingleInstanceHelper
    {
        bool IsFirstInstance { get; }
        void PublishContactInfo(string info);
        Task ActivateFirstInstanceAsync(string[] argv);
    }
}
