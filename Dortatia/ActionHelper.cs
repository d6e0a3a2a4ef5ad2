/*
 * Runs an action once after a delay, using a one-shot System.Timers.Timer that passes the given
 * state to the action.
 */
using System;
using System.Timers;


namespace Dortatia
{
    public static class ActionHelper
    {
        public static void DelayInvoke(int interval, Action<object> action, object state = null)
        {
            Timer delayTimer = new Timer(interval);
            // AutoReset false makes the timer fire only once, and the action then runs on a
            // thread-pool thread rather than the caller's thread.
            delayTimer.AutoReset = false;
            delayTimer.Elapsed += (s, e) =>
            {
                delayTimer.Stop();
                action(state);
            };
            delayTimer.Start();
        }
    }
}
