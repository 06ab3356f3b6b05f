using System;

namespace Battle_Royale
{
    public static class EventHandlerEx
    {
        public static void SafeRaise(this EventHandler handler, object sender, EventArgs e = null)
        {
            handler?.Invoke(sender, e ?? EventArgs.Empty);
        }
    }
}
