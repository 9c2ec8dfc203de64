/*
 * The Smart App Control states that WldpApi.GetSACStatus reports.
 */
namespace Installer.Core.WindowsApi.WldpApi
{
	public enum SACStatus
	{
		SACStatus_Disabled,
		SACStatus_Evaluation,
		SACStatus_Enabled
	}
}
