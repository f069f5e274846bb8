/*
 * What the host program calls on a plug-in: its name, the form to show, and the start, stop and
 * reset of the counters.
 */
using System.Threading.Tasks;

namespace Obsalin
{
    public interface IPlugin2
    {
        string Name();
        FrmTemplate PluginForm();
        Task Start();
        void Stop();
        void ResetCount();
    }
}
