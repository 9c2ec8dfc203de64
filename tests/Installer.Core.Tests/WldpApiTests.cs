/*
 * Checks how GetSACStatus derives Smart App Control state from two policy settings set through
 * extra Wldp.dll exports. With perf mode on, it expects Disabled; with only trust mode on,
 * Evaluation; with both on, Enabled. A failing policy query gives null.
 */
using System.Runtime.InteropServices;
using Installer.Core.WindowsApi.WldpApi;

namespace Installer.Core.Tests;

public class WldpApiTests
{
    private const string PerfMode = "VerifiedAndReputablePerfMode";
    private const string TrustMode = "VerifiedAndReputableTrustMode";

    [DllImport("Wldp.dll", CharSet = CharSet.Unicode)]
    private static extern int SetStandInPolicySetting(string setting, bool enabled);

    [DllImport("Wldp.dll")]
    private static extern void SetStandInQueryResult(int result);

    [Fact]
    public void SacStatusIsDecidedByTrustModeThenPerfMode()
    {
        SetStandInPolicySetting(PerfMode, true);
        Assert.Equal(SACStatus.SACStatus_Disabled, WldpApi.GetSACStatus());

        SetStandInPolicySetting(PerfMode, false);
        SetStandInPolicySetting(TrustMode, true);
        Assert.Equal(SACStatus.SACStatus_Evaluation, WldpApi.GetSACStatus());

        SetStandInPolicySetting(PerfMode, true);
        Assert.Equal(SACStatus.SACStatus_Enabled, WldpApi.GetSACStatus());
    }

    [Fact]
    public void SacStatusIsUnknownWhenThePolicyQueryFails()
    {
        SetStandInQueryResult(unchecked((int)0x80070032)); // ERROR_NOT_SUPPORTED as an HRESULT
        try {
            Assert.Null(WldpApi.GetSACStatus());
        } finally {
            // The query result is reset in finally, so later calls see a succeeding query even
            // when the assertion fails.
            SetStandInQueryResult(0);
        }
    }
}
