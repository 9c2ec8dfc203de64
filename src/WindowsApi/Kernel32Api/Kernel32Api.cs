/*
 * Wraps kernel32 file calls used to detect and remove links. A reparse point is detected from the
 * file attributes, and a hard link from the link count read through an open handle. A reparse
 * point is removed with RemoveDirectoryW or DeleteFileW, depending on the directory attribute. The
 * hard link check and the removal throw Win32Exception with the last Win32 error on failure, while
 * the reparse point check returns false.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.Win32.SafeHandles;

namespace Installer.Core.WindowsApi.Kernel32Api;

public static class Kernel32Api
{
	private const uint FILE_ATTRIBUTE_DIRECTORY = 0x10;
	private const uint FILE_ATTRIBUTE_REPARSE_POINT = 0x400;
	private const uint INVALID_FILE_ATTRIBUTES = 0xFFFFFFFF;

	#region Public methods
	public static bool IsReparsePoint(string? path)
	{
		uint attributes = GetFileAttributesW(path);
		// A missing or unreadable path gives INVALID_FILE_ATTRIBUTES and counts as not a reparse
		// point, not as an error.
		if (attributes == INVALID_FILE_ATTRIBUTES)
		{
			return false;
		}

		return (attributes & FILE_ATTRIBUTE_REPARSE_POINT) != 0;
	}

	public static bool IsFileHardlink(string filePath)
	{
		using SafeFileHandle handle = File.OpenHandle(filePath);
		if (!GetFileInformationByHandle(handle, out BY_HANDLE_FILE_INFORMATION fileInformation))
		{
			throw new Win32Exception(Marshal.GetLastWin32Error());
		}

		// Every name of a file counts as a link, so more than one means another path shares it.
		return fileInformation.nNumberOfLinks > 1;
	}

	/// <summary>
	/// Removes the link itself; its target is never touched.
	/// </summary>
	public static void DeleteReparsePoint(string? path)
	{
		// If the attribute call fails, its all-ones result has the directory bit set, so
		// RemoveDirectoryW is tried and its failure is thrown.
		bool isDirectory = (GetFileAttributesW(path) & FILE_ATTRIBUTE_DIRECTORY) != 0;
		bool deleted = isDirectory ? RemoveDirectoryW(path) : DeleteFileW(path);
		if (!deleted)
		{
			throw new Win32Exception(Marshal.GetLastWin32Error());
		}
	}
	#endregion

	#region Structures
	/// <summary>
	/// Sequential layout keeps the field order of the native BY_HANDLE_FILE_INFORMATION that
	/// GetFileInformationByHandle fills; reordering fields would misplace values such as
	/// nNumberOfLinks.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	private struct BY_HANDLE_FILE_INFORMATION
	{
		public uint dwFileAttributes;
		public FILETIME ftCreationTime;
		public FILETIME ftLastAccessTime;
		public FILETIME ftLastWriteTime;
		public uint dwVolumeSerialNumber;
		public uint nFileSizeHigh;
		public uint nFileSizeLow;
		public uint nNumberOfLinks;
		public uint nFileIndexHigh;
		public uint nFileIndexLow;
	}
	#endregion

	#region Private methods
	/// <summary>
	/// SetLastError = true lets Marshal.GetLastWin32Error read these calls' errors, and the Unicode
	/// charset matches the W entry points.
	/// </summary>
	[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
	private static extern uint GetFileAttributesW(string? lpFileName);

	[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
	private static extern bool GetFileInformationByHandle(SafeFileHandle hFile, out BY_HANDLE_FILE_INFORMATION lpFileInformation);

	[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
	private static extern bool DeleteFileW(string? lpFileName);

	[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
	private static extern bool RemoveDirectoryW(string? lpPathName);
	#endregion
}
