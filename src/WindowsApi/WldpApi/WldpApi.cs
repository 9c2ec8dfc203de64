using System;
using System.Runtime.InteropServices;
using Installer.Core.Utilities.Logging;

namespace Installer.Core.WindowsApi.WldpApi
{
	public class WldpApi
	{
		#region Public methods

		[DllImport("Wldp.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		public static extern int WldpQueryPolicySettingEnabled2(
			string setting,                 // policy setting to verify if enabled
			out bool pEnabled               // returns true if policy setting is enabled
		);

		/// <summary>
		/// Gets SAC Status from SecureKernel
		/// </summary>
		/// <returns>SACStatus</returns>
		public static SACStatus? GetSACStatus()
		{
			try
			{
				bool evlPolicyEnabled = false;
				bool sacPolicyEnabled = false;

				// A failure code leaves the status unknown, so it goes to the handler below.
				Marshal.ThrowExceptionForHR(WldpQueryPolicySettingEnabled2("VerifiedAndReputablePerfMode", out evlPolicyEnabled));
				Marshal.ThrowExceptionForHR(WldpQueryPolicySettingEnabled2("VerifiedAndReputableTrustMode", out sacPolicyEnabled));
				// Trust mode decides first: when it is off, the result is Disabled whatever perf
				// mode reports. Trust on with perf off gives Evaluation, and both on gives
				// Enabled.
				if (sacPolicyEnabled == false)
				{
					return SACStatus.SACStatus_Disabled;
				}
				else if (evlPolicyEnabled == false)
				{
					return SACStatus.SACStatus_Evaluation;
				}
				else
				{
					return SACStatus.SACStatus_Enabled;
				}
			}
			catch (EntryPointNotFoundException)
			{
				// Thrown when Wldp.dll has no such export, for example on OS versions without this
				// API.
				Logger.Warning("Checking SAC status is not supported by the current OS version.");
			}
			catch (Exception ex)
			{
				Logger.Exception(ex, "Something went wrong while getting SAC status");
			}
			// Null means the status is unknown, which callers must keep apart from Disabled.
			return null;
		}
		#endregion 
	}
}
