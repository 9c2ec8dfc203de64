using System;
using System.Collections.Generic;

namespace Installer.Core
{
	/// <summary>
    /// Applications-level constant variables
    /// </summary>
    public static class Constants
    {
		#region Constant Strings

		/// <summary>
		/// Registry subkey path with no hive prefix; the caller chooses the hive.
		/// </summary>
		public const string OSTypeSubPath = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";

		/// <summary>
		/// Relative to the installer's own directory, while the target below is a relative path
		/// that still needs a base directory.
		/// </summary>
		public const string InstallerSourceShaderBinariesSubDirectory = @"Resources\PrebuiltShaderBinaries";
		public const string InstallerTargetShaderBinariesSubDirectory = @"Intel\PrebuiltShaderBinaries";
		/// <summary>
		/// Name of the registry value that holds the shader binary directory path, not a path
		/// itself.
		/// </summary>
		public const string ShaderCacheBinariesKeyName = "PrebuiltShaderBinaryDirPath";

		/// <summary>
		/// Directory search depth used by default; MUP mode uses
		/// InstallerDirectoriesSearchDepthInMupMode, which is one level deeper.
		/// </summary>
		public const int InstallerDirectorySearchDepth = 4;
		public const int InstallerDirectoriesSearchDepthInMupMode = 5;

		public const string TempLogFileSubDirectoryName = @"Temp";
		public const string TempLogFileName = @"TempLog";
		public const string EventLogChannelName = "Application";
		/// <summary>
		/// The {0} placeholder must be filled with string.Format before use; the result has no hive
		/// prefix.
		/// </summary>
		public static string HkrControlSubPathTemplate => @"SYSTEM\CurrentControlSet\Control\Class\{0}";
		/// <summary>
		/// The {0} placeholder must be filled with string.Format; the result ends in the Device
		/// Parameters subkey.
		/// </summary>
		public static string HkrEnumSubPathTemplate => @"SYSTEM\CurrentControlSet\Enum\{0}\Device Parameters";

		public const string EventLogSourceAppName = "Installer";
		public const string SuccessfulOperationMsg = "Operation was successful.";
		/// <summary>
		/// Ends with a backslash so that file or folder names can be appended directly.
		/// </summary>
		public static string InstallerExtrasResourcesSourceSubDirectory =>  @"Resources\Extras\";
		/// <summary>
		/// Has no drive root and ends with a backslash, so callers prepend the root and append
		/// package folder names.
		/// </summary>
		public static string DriverStorePathWithoutSystemDirectory => @"Windows\System32\DriverStore\FileRepository\";

		#region Driver File Names

		/// <summary>
		/// Default igpu graphics driver name
		/// </summary>
		public const string GraphicsIntegratedDriverFileName = "iigd_dch_i.inf";
		/// <summary>
		/// Default dgpu graphics driver name
		/// </summary>
		public const string GraphicsDiscreteDriverFileName = "iigd_dch_d.inf";
		/// <summary>
		/// Default uni/gen12/all-platform graphics driver name
		/// </summary>
		public const string GraphicsUnifiedDriverFileName = "iigd_dch.inf";
		/// <summary>
		/// Default windows-7 graphics driver name
		/// </summary>
		public const string GraphicsOneCoreDriverFileName = "iigd_oc.inf";
		/// <summary>
		/// Default windows-7/windows-10 graphics driver name
		/// </summary>
		public const string GraphicsLegacyDriverFileName = "igdlh64.inf";
		/// <summary>
		/// Default igcc driver name
		/// </summary>
		public const string IgccClassicDriverFileName = "igcc_dch.inf";
		/// <summary>
		/// Default igs driver name
		/// </summary>
		public const string IgsDriverFileName = "igs.inf";

		/// <summary>
		/// .inf file name of Firmware Update Service driver
		/// </summary>
		public const string FwUpdateServiceInfFileName = "IntelGFXFwUpdate.inf";

		/// <summary>
		/// .inf file name of GSC Aux (Proxy Driver)
		/// </summary>
		public const string GscAuxDriverInfFileName = "GSCAuxDriver.inf";

		/// <summary>
		/// .inf file name of GSC HECI (GSC Proxy Driver)
		/// </summary>
		public const string GscheciInfFileName = "gscheci.inf";
		
		/// <summary>
		/// .inf file name of MemoryController Driver
		/// </summary>
		public const string MemCntrlInfFileName = "memcntrl.inf";

		/// <summary>
		/// .inf file name of ISST Child Driver Extension
		/// </summary>
		public const string ISSTDriverExtensionInfFileName = "HdBusExt.inf";

		#endregion

		#region File Names

		public const string FirmwareUpdateToolFileName = "IntelGFXFwUpdateTool.exe";

		#endregion

		#region Section Names

		public const string FirmwareUpdateServiceSectionName = "IntelGFXFWupdateTool";

		#endregion

		/// <summary>
		/// Minimal supported version of the firmware update tool.
		/// </summary>
		public const string FirmwareUpdateToolMinimalVersion = "5.0.0.0";

		/// <summary>
		/// Separator used between the parts of a target OS version.
		/// </summary>
		public static string TargetOsVersionSeparator => ".";
		public static string NTBasedSystem => "NT";
		public static string MupFileName => "mup.xml";
		public static string InfFileExtension => ".inf";
		public static string MsiExtension => ".msi";
		public static string DefaultLogFileDirectorySubPath => @"Intel\GFXInstaller";
		/// <summary>
		/// Follows EventLogSourceAppName, so renaming the event source also moves the log
		/// directory.
		/// </summary>
		public static string DefaultInstallerLogFileSpecificDirectoryName => EventLogSourceAppName;
		public static string DefaultInstallerLogFilePrefix => "IntelGFX";
		/// <summary>
		/// Two placeholders, {0} and {1}, must both be supplied to string.Format.
		/// </summary>
		public static string DefaultDumpFileNameTemplate => "IntelGFX_MemoryDump_{0}_{1}.dmp";
		public static int DefaultLogExpirationTimeInDays => 2;

		/// <summary>
		/// Registry location of entries describing installed applications
		/// </summary>
		public static string UninstallAppRegKey => @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

		/// <summary>
		/// Registry location of entries describing installed 32 bit applications in 64 bit architecture
		/// </summary>
		public static string Win64UninstallAppRegKey => @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

		/// <summary>
		/// Possible company names
		/// </summary>
		public static string[] IntelManufacturerNames => new[] { "Intel Corporation", "Intel", "Intel(R) Corporation" };

		/// <summary>
		/// Company id
		/// </summary>
		public static string IntelManufacturerId => "VEN_8086";

		/// <summary>
		/// Supported audio driver names
		/// </summary>
		public static string[] AudioDriverInfFileNames
		{
			// A new array is built on every read, so callers can change it without affecting
			// others; SupportedInfFileNames repeats these names as literals.
			get
			{
				return new string[]
				{
					"IntcDAud.inf", "MSHdaDac.inf"
				};
			}
		}

		/// <summary>
		/// Supported graphics driver names
		/// </summary>
		public static string[] GraphicsDriverInfFileNames
		{
			get
			{
				// Lists the five graphics inf constants above in order; a new graphics inf name
				// also needs an entry here and in SupportedInfFileNames.
				return new string[]
				{
					GraphicsIntegratedDriverFileName, GraphicsDiscreteDriverFileName, GraphicsUnifiedDriverFileName, GraphicsOneCoreDriverFileName, GraphicsLegacyDriverFileName
				};
			}
		}
		
		/// <summary>
		/// A new list is built on every read. These folders are listed as unsafe together with
		/// their subfolders, unlike UnsafeSpecialFolders.
		/// </summary>
		public static ICollection<Environment.SpecialFolder> UnsafeSpecialFoldersWithSubFolders => new List<Environment.SpecialFolder>
																									{
																										Environment.SpecialFolder.System,
																										Environment.SpecialFolder.SystemX86,
																										Environment.SpecialFolder.Windows,
																										Environment.SpecialFolder.ProgramFiles,
																										Environment.SpecialFolder.ProgramFilesX86
																									};
		
		/// <summary>
		/// Covers only the folder itself, and a new list is built on every read.
		/// </summary>
		public static ICollection<Environment.SpecialFolder> UnsafeSpecialFolders => new List<Environment.SpecialFolder>
																					  {
																						  Environment.SpecialFolder.UserProfile
																					  };

		#region Remote_Included_Hwids

		/// <summary>
		/// INF File names to be included in search full path queries for each platform's matching inf file names.
		/// </summary>
		public static HashSet<string> UninstallerAdditionalSupportedDriverFileNames = new HashSet<string>()
																						{
																							"Intel_NF_I2C_Child.inf", 
																							"MiniCtaDriver.inf",
																							"CtaChildDriver.inf", 
																							"cui_dch.inf", 
																							"HdBusExt.inf", 
																							"memcntrl.inf",
																							"iigd_ext.inf",
																							"iigd_ext_internal.inf",
																							"iigd_ext_d.inf",
																							"iigd_ext_d_internal.inf",
																							"PmtChildDriver.inf", 
																							"IntelGFXFwUpdate.inf", 
																							"GSCAuxDriver.inf", 
																							"gscheci.inf", 
																							"igcc_dch.inf", 
																							"igs.inf"
																						};

		/// <summary>
		/// Full list of inf names which Installer can use to resolve driver packages by name.
		/// </summary>
		public static HashSet<string> SupportedInfFileNames = new HashSet<string>()
																{
																	"Intel_NF_I2C_Child.inf", 
																	"MiniCtaDriver.inf", 
																	"CtaChildDriver.inf", 
																	"cui_dch.inf", 
																	"HdBusExt.inf", 
																	"memcntrl.inf", 
																	"iigd_ext.inf", 
																	"iigd_ext_internal.inf",
																	"iigd_ext_d.inf",
																	"iigd_ext_d_internal.inf",
																	"PmtChildDriver.inf", 
																	"IntelGFXFwUpdate.inf", 
																	"GSCAuxDriver.inf", 
																	"gscheci.inf", 
																	"igcc_dch.inf", 
																	"igs.inf", 
																	"IntcDAud.inf", 
																	"MSHdaDac.inf",
																	"iigd_dch_i.inf", 
																	"iigd_dch_d.inf", 
																	"iigd_dch.inf", 
																	"iigd_oc.inf", 
																	"igdlh64.inf"
																};

		/// <summary>
		/// Basic Display inf file name.
		/// </summary>
		public static HashSet<string> BasicDisplayAdapterInfFileNames = new HashSet<string>()
																		{
																			"BasicDisplay.inf", 
																			"vga.inf"
																		};

		/// <summary>
		/// A new set is built on every read. It uses the default comparer, so matches are
		/// case-sensitive: "tgl" does not match "TGL".
		/// </summary>
		public static HashSet<string> Gen12PlusInstallSectionNames => new HashSet<string>()
																{
																	"TGL",
																	"RYF","RKL","ADLS","RPLS",
																	"ADLP","RPLP","ADLN","MTL",
																	"ARL","LNL","PTL","DG1",
																	"BMG",DG2InstallSectionNamePrefix,"WCL","NVL","CLS"
																};

		/// <summary>
		/// Igs component id for classic
		/// </summary>
		public static string IgccClassicInfComponentSubId = "_VEN8086_IGCC";
		/// <summary>
		/// Also an element of Gen12PlusInstallSectionNames, so changing it changes that set.
		/// </summary>
		public const string DG2InstallSectionNamePrefix = "DG2";

		#endregion

		#endregion
		}
}
