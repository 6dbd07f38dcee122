/*
 * Contract for a component that forwards notifications elsewhere: Init hands it the settings plus
 * a queue and an AutoResetEvent that the caller also holds.
 */
using TORDABEX.SPC.Common.Entities;
using System.Collections.Concurrent;
using TORDABEX.SPC.Common.Config.Settings;
using System.Threading;

namespace TORDABEX.SPC.Common.Communications
{
    public interface IToOtherSystemSender
    {
        void Init(SPCSettings settings, ConcurrentQueue<ISPCNotification> sharedQueue, AutoResetEvent sharedARE);
        void Start();
        void Stop();
    }
}
