using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// the engine stand-in and GameParameters are static: tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    static class TestRun
    {
        // Frames wait for the wall clock only while the game waits on a web reply (its timeouts count game time);
        // the title's logos and other waits in game time pass at once. Tests on a socket of their own turn it off.
        [ModuleInitializer]
        internal static void FastForward() => FrameDriver.PaceOnlyWhileTransferring = true;
    }
}
