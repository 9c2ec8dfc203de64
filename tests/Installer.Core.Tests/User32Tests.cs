/*
 * Tests the User32 wrappers against a user32.dll that also exports SetStandInSystemMetric, used
 * here to set the clean-boot metric. Display changes are expected to succeed for 1280x720, report
 * FailureButContinue for 1280x1024, throw User32Exception on a negative width and ask for a final
 * reboot on a depth change. The foreground window must belong to this process and hide. The boot
 * mode must follow the metric.
 */
using System.Runtime.InteropServices;
using Installer.Core.Models.Enums;
using Installer.Core.Models.Exceptions;
using Installer.Core.Resources.Languages;
using Installer.Core.Utilities;
using Installer.Core.WindowsApi.User32Api;

namespace Installer.Core.Tests;

// One class for all user32.dll calls, since they share the stand-in's display and window.
public class User32Tests
{
    /// <summary>
    /// SM_CLEANBOOT's index for GetSystemMetrics.
    /// </summary>
    private const int SmCleanBoot = 0x43;

    [DllImport("user32.dll")]
    private static extern void SetStandInSystemMetric(int index, int value);

    [Fact]
    public void ChangeDisplaySettingsAppliesListedModesAndReportsOthers()
    {
        // A successful change returns the shared DriverSuccessfulResult instance itself.
        Assert.Same(ResultHelpers.DriverSuccessfulResult, User32.SafeChangeDisplaySettings(1280, 720, 0, 0));
        var currentMode = new User32.DEVMODE1();
        Assert.True(User32.SafeEnumDisplaySettings(null!, User32.EnumCurrentSettings, ref currentMode));
        Assert.Equal((1280, 720, (short)32, 60), (currentMode.dmPelsWidth, currentMode.dmPelsHeight, currentMode.dmBitsPerPel, currentMode.dmDisplayFrequency));

        var unlistedMode = User32.SafeChangeDisplaySettings(1280, 1024, 0, 0);
        Assert.Equal((OperationResult.FailureButContinue, RebootType.NoReboot), (unlistedMode.Result, unlistedMode.RebootType));
        var exception = Assert.Throws<User32Exception>(() => User32.SafeChangeDisplaySettings(-1280, 0, 0, 0));
        Assert.Equal(Lang.User32Exception_UnableToProcessRequestMsg, exception.Message);
        // Asking for 16 bits at 1920x1080 succeeds but needs a final reboot.
        var depthChange = User32.SafeChangeDisplaySettings(1920, 1080, 16, 0);
        Assert.Equal((OperationResult.Success, RebootType.FinalReboot), (depthChange.Result, depthChange.RebootType));
    }

    [Fact]
    public void ForegroundWindowBelongsToThisProcessAndCanBeHiddenThenShown()
    {
        IntPtr window = User32.SafeGetForegroundWindow();

        // A zero result would mean no thread was found for the window.
        Assert.NotEqual(0u, User32.SafeGetWindowThreadProcessId(window, out int processId));
        Assert.Equal(Environment.ProcessId, processId);
        Assert.True(User32.SafeShowWindow(window, User32.SwHide));
        // ShowWindow reports whether the window was visible before the call, so the first call
        // gives true and the second, on the now hidden window, false.
        Assert.False(User32.SafeShowWindow(window, User32.SwShow));
    }

    [Fact]
    public void BootModeComesFromCleanBootMetric()
    {
        SetStandInSystemMetric(SmCleanBoot, 1);
        Assert.Equal(BootMode.FailSafe, User32.GetSystemBootMode());
        SetStandInSystemMetric(SmCleanBoot, 4);
        // Clean-boot values outside 0 to 2, such as 4, map to BootMode.Unknown.
        Assert.Equal(BootMode.Unknown, User32.GetSystemBootMode());
    }
}
