// The start: plays Unity's part for the globe scripts. It loads the scene, turns each command on standard input into
// frames, mouse input and EarthManager calls, prints what the screen shows after it, and unloads the scene at the end.
using System;
using UnityEngine;

namespace Earth.Example
{
    public static class Program
    {
        public static void Main()
        {
            var scene = new EarthScene();
            // The listener is added before any command, so a click's line prints ahead of that
            // command's description.
            EarthManager.OnClickLatLon += (lat, lon) => Console.WriteLine(FormattableString.Invariant($"click lat={lat:F2} lon={lon:F2}"));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine(scene.Run(line) ? scene.Describe() : "? " + line);
            }

            // Once input ends, OnDestroy runs on every behaviour.
            PlayerLoop.Unload();
        }
    }
}
