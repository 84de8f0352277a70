using System;
using System.Linq;
using Informer.Online.Core.Classes;
using Informer.Online.Core.IPC;
using Informer.Online.Forms;
using Informer.Online.Forms.Classes;
using Xunit;

namespace Informer.Online.Tests
{
    /// <summary>
    /// The window registry is shared by the whole program, so each test names its own windows.
    /// </summary>
    public class HostWindowsTests
    {
        [Fact]
        public void WindowsAreFoundByNameByProcessAndByPrefix()
        {
            // Process-linked names are name/processId, so Find with process 501 becomes Find/501.
            var process = new GameProcessInfo { ProcessId = 501 };
            var name = HostWindowsController.LinkedToProcessWindowName("Find", process);
            var window = new TestHostWindow(name);
            var other = new TestHostWindow("FindOther/501");
            HostWindowsController.AddWindow(name, window);
            HostWindowsController.AddWindow("FindOther/501", other);

            Assert.Equal("Find/501", name);
            Assert.Same(window, HostWindowsController.SearchWindow(name));
            Assert.Same(window, HostWindowsController.SearchWindow("Find", process));
            // Process 50 gives Find/50, and the search needs the whole name, so Find/501 is not
            // found.
            Assert.Null(HostWindowsController.SearchWindow("Find", new GameProcessInfo { ProcessId = 50 }));
            // EnumerateWindows matches by prefix: Find/ leaves out FindOther/501, while Find takes
            // both.
            Assert.Equal(new[] { window }, HostWindowsController.EnumerateWindows("Find/").ToArray());
            Assert.Equal(2, HostWindowsController.EnumerateWindows("Find").Count());
        }

        [Fact]
        public void RemoveAndCloseHidesClosesAndForgetsTheWindow()
        {
            var window = new TestHostWindow("Closing/1");
            HostWindowsController.AddWindow(window.HostName, window);

            // Closing also hides the window in every mode and removes it from the registry.
            HostWindowsController.RemoveAndCloseWindow(window.HostName);

            Assert.Null(HostWindowsController.SearchWindow(window.HostName));
            // Close is the only method called; the hiding is done by changing Parameters.
            Assert.Equal(new[] { "Close" }, window.Calls);
            Assert.True(window.Parameters.HideAllElements);
            Assert.True(window.Parameters.HideOnDirect3D);
            Assert.False(window.Parameters.VisibleAsNormal);
        }

        [Fact]
        public void ClosingAProcessClosesOnlyItsWindows()
        {
            // Map/177 also ends in 77, so only the whole id after the slash may decide which
            // windows close.
            var first = new TestHostWindow("Map/77");
            var second = new TestHostWindow("Stats/77");
            var otherProcess = new TestHostWindow("Map/177");
            foreach (var w in new[] { first, second, otherProcess })
                HostWindowsController.AddWindow(w.HostName, w);

            HostWindowsController.RemoveAndCloseWindowsForProcess(77);

            Assert.Equal(new[] { "Close" }, first.Calls);
            Assert.Equal(new[] { "Close" }, second.Calls);
            Assert.Empty(otherProcess.Calls);
            Assert.Same(otherProcess, HostWindowsController.SearchWindow("Map/177"));
            Assert.Null(HostWindowsController.SearchWindow("Map/77"));
        }

        [Fact]
        public void OnlyIndependentWindowsOfTheProcessAreAdjusted()
        {
            var process = new GameProcessInfo { ProcessId = 88 };
            // Only windows with IndependentWindow set and named for process 88 are repositioned.
            var independent = new TestHostWindow("Free/88", new HostShowParameters { IndependentWindow = true });
            var bound = new TestHostWindow("Bound/88");
            var otherProcess = new TestHostWindow("Free/188", new HostShowParameters { IndependentWindow = true });
            foreach (var w in new[] { independent, bound, otherProcess })
                HostWindowsController.AddWindow(w.HostName, w);

            HostWindowsController.AdjustIndependentWindows(process);

            Assert.Equal(new[] { "SetRelativePositionWindow" }, independent.Calls);
            Assert.Empty(bound.Calls);
            Assert.Empty(otherProcess.Calls);
        }

        [Fact]
        public void DueUpdateReachesItsWindowAndALaterOneWaits()
        {
            var window = new TestHostWindow("Updated/1");
            HostWindowsController.AddWindow(window.HostName, window);
            var data = new object();

            // The update due in a minute must not fire yet; the overdue one carries data and fires
            // on this ProcessUpdates call.
            HostWindowForm.RegisterUpdate(window.HostName, DateTime.Now.AddMinutes(1));
            HostWindowForm.RegisterUpdate(window.HostName, DateTime.Now.AddSeconds(-1), data);
            HostWindowForm.ProcessUpdates();

            // A due update first sends its data to the hosted control, then calls UpdateSettings.
            Assert.Equal(new[] { "SendToHostedControl", "UpdateSettings" }, window.Calls);
            // Received holds only data, so the later update delivered nothing.
            Assert.Same(data, window.Received.Single());
        }

        [Fact]
        public void KeyboardListenerHandsTheKeyToItsWindow()
        {
            var window = new TestHostWindow("Keys/1");
            var key = new IPC_KeyboardHook_Event();

            // The listener passes the key unchanged as the object sent to the hosted control.
            new HostedControlKeyboardListener(window).ProcessKeyboardEvent(key);

            Assert.Equal(key, window.Received.Single());
        }
    }
}
