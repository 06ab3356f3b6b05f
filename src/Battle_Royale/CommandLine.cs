/*
 * Reads optional -port and -rate integers from the process arguments once, on first request, and
 * returns them with a caller-supplied default when they are absent.
 */
using System;

namespace Battle_Royale
{
    public class CommandLine : BaseObj
    {
        /// <summary>
        /// -1 marks a value that was not given; a negative number passed on the command line also
        /// falls back to the default in the getters.
        /// </summary>
        private int port = -1;
        private int rate = -1;
        private bool init;

        public override int PreSpawn => 4;

        private void Init()
        {
            if (init)
                return;

            var args = Environment.GetCommandLineArgs();

            // Starts at 1 to skip the executable path in element 0. A flag with a missing or
            // non-numeric next argument is ignored, and a repeated flag keeps its last valid
            // value.
            for (int i = 1; i < args.Length; i++) {
                if (args[i] == "-port") {
                    int _port;
                    if (i + 1 < args.Length && int.TryParse(args[i + 1], out _port)) {
                        port = _port;
                    }
                } else if (args[i] == "-rate") {
                    int _rate;
                    if (i + 1 < args.Length && int.TryParse(args[i + 1], out _rate)) {
                        rate = _rate;
                    }
                }
            }
            init = true;
        }

        public int GetPort(int def)
        {
            Init();
            // With "-port 7777" this returns 7777; with no flag, GetPort(5055) returns 5055.
            return port < 0 ? def : port;
        }

        public int GetRate(int def)
        {
            Init();
            return rate < 0 ? def : rate;
        }
    }
}
