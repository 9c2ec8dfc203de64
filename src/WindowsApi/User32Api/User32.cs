/*
 * Wraps user32.dll calls for changing the display mode, querying windows and reading the boot
 * mode, and turns native results into booleans, handles, IOperationResult values or BootMode.
 * SafeChangeDisplaySettings first reads the current mode into a DEVMODE1, overwrites only the
 * requested fields, then asks the system to test the mode before applying it with a registry
 * update. The other public wrappers pass their arguments straight to the native call.
 */
using System;
using Installer.Core.Models.Enums;
using Installer.Core.Models.Exceptions;
using Installer.Core.Models.Results;
using Installer.Core.Resources.Languages;
using Installer.Core.Utilities;
using Installer.Core.Utilities.Logging;
using System.Runtime.InteropServices;

namespace Installer.Core.WindowsApi.User32Api;

public static class User32
{
	/// <summary>
	/// Constants
	/// </summary>
	public const int EnumCurrentSettings = -1;
	/// <summary>
	/// Flags for ChangeDisplaySettings: CdsTest only checks that the mode could be set, while
	/// CdsUpdateregistry applies it and stores it in the registry.
	/// </summary>
	public const int CdsUpdateregistry = 0x00000001;
	public const int CdsTest = 0x00000002;
	public const int DispChangeSuccessful = 0;
	public const int DispChangeRestart = 1;
	public const int DispChangeFailed = -1;
	public const int SwShow = 5;
	public const int SwHide = 0;
	public const uint WmLbuttondown = 0x0201;
	public const uint WmLbuttonup = 0x0202;
	/// <summary>
	/// Index passed to GetSystemMetrics; its result is cast to BootMode in GetSystemBootMode.
	/// </summary>
	private const int SM_CLEANBOOT = 0x43;

	#region Public methods
	/// <summary>
	/// A zero argument keeps the current value. For example, width 1920 with the other arguments 0
	/// changes only the width, and the height, colour depth and refresh rate stay as read from the
	/// current mode.
	/// </summary>
	public static IOperationResult SafeChangeDisplaySettings(int width, int height, short bitsPerPx, int frameRate)
	{
		// The two strings are given 32 characters to match the ByValTStr SizeConst on those
		// fields.
		DEVMODE1 devMode = new DEVMODE1
		{
			dmDeviceName = new string(new char[32]),
			dmFormName = new string(new char[32])
		};

		// dmSize must hold the struct size before EnumDisplaySettings reads into it; checked
		// throws OverflowException if the size does not fit in a short.
		devMode.dmSize = checked((short)Marshal.SizeOf(devMode));

		//validate devmode values
		if (EnumDisplaySettings(null, EnumCurrentSettings, ref devMode) == 0)
		{
			return ResultHelpers.GetGeneralResult(OperationResult.FailureButContinue, RebootType.NoReboot, "Something went wrong while changing display resolution.");
		}

		// Fields not overwritten here keep the values EnumDisplaySettings filled in, so the
		// applied mode differs from the current one only where an argument was non-zero.
		if (width != 0) devMode.dmPelsWidth = width;
		if (height != 0) devMode.dmPelsHeight = height;
		if (bitsPerPx != 0) devMode.dmBitsPerPel = bitsPerPx;
		if (frameRate != 0) devMode.dmDisplayFrequency = frameRate;

		//test screen resolution
		int result = ChangeDisplaySettings(ref devMode, CdsTest);
		// Only DispChangeFailed stops the method with an exception; any other test code goes on to
		// the apply call.
		if (result == DispChangeFailed)
		{
			throw new User32Exception(Lang.User32Exception_UnableToProcessRequestMsg);
		}

		//apply new screen resolution
		result = ChangeDisplaySettings(ref devMode, CdsUpdateregistry);
		// DispChangeSuccessful maps to the shared success result, DispChangeRestart to success
		// with a final reboot, and every other code to a continuable failure without a reboot.
		switch (result)
		{
			case DispChangeSuccessful:
				{
					return ResultHelpers.DriverSuccessfulResult;
				}
			case DispChangeRestart:
				{
					return ResultHelpers.GetGeneralResult(OperationResult.Success, RebootType.FinalReboot, "");
				}
			default:
				{
					return ResultHelpers.GetGeneralResult(OperationResult.FailureButContinue, RebootType.NoReboot, "Something went wrong while changing display resolution.");
				}
		}
	}

	public static bool SafeEnumDisplaySettings(string deviceName, int modeNum, ref DEVMODE1 devMode)
	{
		// A non-zero native return means the mode was read into devMode.
		return EnumDisplaySettings(deviceName, modeNum, ref devMode) > 0;
	}

	public static bool SafeShowWindow(IntPtr handle, int nCmdShow)
	{
		// return true if the window was previously visible
		return ShowWindow(handle, nCmdShow);
	}

	public static IntPtr SafeGetForegroundWindow()
	{
		// return a handle to the foreground window
		return GetForegroundWindow();
	}

	/// <summary>
	/// Returns the id of the thread that created the window; the process id comes back through the
	/// out parameter.
	/// </summary>
	public static uint SafeGetWindowThreadProcessId(IntPtr handle, out int lpdwProcessId)
	{
		return GetWindowThreadProcessId(handle, out lpdwProcessId);
	}

	public static IntPtr SafeGetActiveWindows()
	{
		try
		{
			return GetActiveWindow();
		}
		catch (Exception ex)
		{
			// The error is logged rather than rethrown, so callers get IntPtr.Zero in this case.
			Logger.Exception(ex, "Something went wrong while getting handle of active window");
		}

		return IntPtr.Zero;
	}

	public static BootMode GetSystemBootMode()
	{
		var bootMode = GetSystemMetrics(SM_CLEANBOOT);

		// Values 0 to 3 are cast directly to BootMode; 4 or above becomes BootMode.Unknown.
		return bootMode < 4 ? (BootMode)bootMode : BootMode.Unknown;
	}
	#endregion

	#region Structures
	/// <summary>
	/// Field order and types are marshalled as a sequential native block, so reordering or retyping
	/// a field changes both the layout and the size written to dmSize.
	/// </summary>
	public struct DEVMODE1
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string dmDeviceName;
		public short dmSpecVersion;
		public short dmDriverVersion;
		public short dmSize;
		public short dmDriverExtra;
		public int dmFields;
		public short dmOrientation;
		public short dmPaperSize;
		public short dmPaperLength;
		public short dmPaperWidth;
		public short dmScale;
		public short dmCopies;
		public short dmDefaultSource;
		public short dmPrintQuality;
		public short dmColor;
		public short dmDuplex;
		public short dmYResolution;
		public short dmTTOption;
		public short dmCollate;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string dmFormName;
		public short dmLogPixels;
		public short dmBitsPerPel;
		public int dmPelsWidth;
		public int dmPelsHeight;
		public int dmDisplayFlags;
		public int dmDisplayFrequency;
		public int dmICMMethod;
		public int dmICMIntent;
		public int dmMediaType;
		public int dmDitherType;
		public int dmReserved1;
		public int dmReserved2;
		public int dmPanningWidth;
		public int dmPanningHeight;
	};
	#endregion

	#region Private methods

	[DllImport("user32.dll")]
	static extern int EnumDisplaySettings(string deviceName, int modeNum, ref DEVMODE1 devMode);

	[DllImport("user32.dll")]
	static extern int ChangeDisplaySettings(ref DEVMODE1 devMode, int flags);

	[DllImport("user32.dll")]
	private static extern bool ShowWindow(
		IntPtr hWnd,
		int nCmdShow
	);

	[DllImport("user32.dll")]
	private static extern IntPtr GetForegroundWindow();

	[DllImport("user32.dll", SetLastError = true)]
	private static extern uint GetWindowThreadProcessId(
		IntPtr hWnd,
		out int lpdwProcessId);


	[DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
	private static extern IntPtr FindWindowA(
		string lpClassName,
		string lpWindowName
	);

	[DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
	private static extern IntPtr FindWindowExA(
		IntPtr parentHandle,
		IntPtr childAfter,
		string className,
		string windowTitle
	);


	[DllImport("user32.dll", SetLastError = true)]
	private static extern bool PostMessageA(
		IntPtr hWnd,
		uint msg,
		int wParam,
		int lParam
	);

	[DllImport("user32.dll")]
	private static extern IntPtr GetActiveWindow();

	[DllImport("user32.dll")]
	private static extern int GetSystemMetrics(
		int nIndex
	);
	#endregion
}
