/*
 * Asks the thermal calculator's material list to move the box at EventIndex up or down.
 */
using System;
using static Norrilin.Core.Utility.Enums;

namespace Norrilin.Core.Events
{
    public class TCBoxReorderEventArgs : EventArgs
    {
        public int EventIndex { get; set; }

        public Direction EventDirection { get; set; }
    }
}
