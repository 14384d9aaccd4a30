/*
 * Gates messages to ezLogging behind a static on/off switch that starts off, so nothing is written
 * until Active(true) is called.
 */
using System;
using System.Runtime.InteropServices;
using Quarovan.WPFLib.Common;

namespace Quarovan.WPFLibCore
{
    public class CLILibLogger
    {
        private static bool m_Active = false;

        public static void Active([MarshalAs(UnmanagedType.I1)] bool b) 
        {
            m_Active = b;
        }

        /// <summary>
        /// The native string is converted before the flag is checked, so the conversion happens
        /// even when logging is off.
        /// </summary>
        public static unsafe void Logging(char* message)
        {
            String tempMessage = new String(message);
            if (m_Active)
            {
                ezLogging.Logging(tempMessage);
            }
        }

        public static void Logging(String message)
        {
            if (m_Active)
            {
                ezLogging.Logging(message);
            }
        }
    }
}
