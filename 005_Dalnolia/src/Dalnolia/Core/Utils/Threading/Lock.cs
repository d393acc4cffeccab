/*
 * Waits and pulses on the instance's own monitor, so callers must hold lock on this same instance
 * first.
 */
using System.Threading;

namespace Dalnolia.Core.Utils.Threading
{
    public class Lock
    {
        public void Wait()
        {
            // -1 makes Monitor.Wait block until pulsed.
            Wait(-1);
        }

        public void Wait(int timeout)
        {
            Monitor.Wait(this, timeout);
        }

        public void Notify()
        {
            Monitor.Pulse(this);
        }

        public void NotifyAll()
        {
            Monitor.PulseAll(this);
        }
    }
}
