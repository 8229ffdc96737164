// Stand-in for the ad SDK's GameClock (Dordetro_Sketch.ADFunction.Scripts): the game's clock,
// here the machine's local time.
using System;

namespace Dordetro_Sketch.ADFunction.Scripts
{
    public static class GameClock
    {
        public static DateTime GetGameTime => DateTime.Now;
    }
}
