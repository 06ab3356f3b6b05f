/*
 * Raises an EventHandler only if it has subscribers, and passes EventArgs.Empty in place of null
 * args.
 */
using System;

namespace Extensions
{
    public static class EventHandlerEx
    {
        public static void SafeRaise(this EventHandler handler, object sender, EventArgs e = null)
        {
            handler?.Invoke(sender, e ?? EventArgs.Empty);
        }
    }
}
