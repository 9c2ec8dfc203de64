/*
 * Runs InfFileRegistryKeyReader with CompatibilityValidationManager on an INF written to a
 * temporary file. The INF covers a decorated models section, a trailing comment, quoted
 * separators, [Strings] tokens, two AddReg sections on one line and a .HW section. One test checks
 * the entries and their order for a device whose first hardware id is absent from the INF. The
 * other checks that an unmatched device and a null bundle yield nothing.
 */
using Installer.Core.Models;
using Installer.Core.Models.Enums;
using Installer.Core.Services.DeviceInfFileMatcher.CompatibilityValidator;
using Installer.Core.Services.RegistryKeysServices;

namespace Installer.Core.Tests;

public class InfFileRegistryKeyReaderTests
{
    /// <summary>
    /// The models line ends in a comment holding a comma, which must vanish with the comment rather
    /// than add a field.
    /// </summary>
    private const string Inf = """
        [Manufacturer]
        %Mfg% = Contoso, NTamd64.10.0

        [Contoso.NTamd64.10.0]
        %DeviceDesc% = Device_Install, PCI\VEN_1234&DEV_0001 ; a comment, with a comma

        [Device_Install]
        AddReg = Device_AddReg, Extra_AddReg

        [Device_Install.HW]
        AddReg = Hw_AddReg

        [Device_AddReg]
        HKR, "%SubKey%", Name, %REG_DWORD%, 1
        HKR,, "Quoted;Name", 0, "a,b"

        [Extra_AddReg]
        HKR, , Multi, 0x10000, "one", two

        [Hw_AddReg]
        HKR, Interrupt, MSISupported, 0x10001, 1

        [Strings]
        Mfg = "Contoso"
        DeviceDesc = "Contoso Display"
        SubKey = "Sub Key\Path"
        REG_DWORD = 0x00010001
        """;

    private static InfFile WriteInf()
    {
        // Each call writes the INF into a fresh temporary directory.
        string path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "device.inf");
        File.WriteAllText(path, Inf);
        return new InfFile(path);
    }

    private static IEnumerable<RegistryKeyBundle> Read(Device? device)
    {
        return new InfFileRegistryKeyReader(new CompatibilityValidationManager()).ReadAddRegistryKeysForDevice(new DriverDataBundle(WriteInf(), device));
    }

    [Fact]
    public void ReadsMainThenHwEntriesOfTheSectionMatchedByTheFirstListedHardwareId()
    {
        // The first id, with SUBSYS_1, is not in the INF; the second matches the models line only
        // because ids compare case-insensitively.
        var device = new Device("Display", new[] { @"PCI\VEN_1234&DEV_0001&SUBSYS_1", @"pci\ven_1234&dev_0001" });

        var entries = Read(device).Select(bundle => (bundle.SectionType, bundle.AddRegistryEntry.RegistryRoot, bundle.AddRegistryEntry.SubKey,
                                                     bundle.AddRegistryEntry.ValueName, bundle.AddRegistryEntry.Flags, string.Join("|", bundle.AddRegistryEntry.Value)));

        // Device_AddReg lines come first, then Extra_AddReg, then Hw_AddReg. SubKey and the
        // REG_DWORD flags come from [Strings], "a,b" stays one value field, and "one", two gives
        // two value fields joined with '|'. "HKR,," and "HKR, ," both give an empty subkey.
        Assert.Equal(new[]
        {
            (DDInstallSectionType.Main, "HKR", @"Sub Key\Path", "Name", "0x00010001", "1"),
            (DDInstallSectionType.Main, "HKR", "", "Quoted;Name", "0", "a,b"),
            (DDInstallSectionType.Main, "HKR", "", "Multi", "0x10000", "one|two"),
            (DDInstallSectionType.HW, "HKR", "Interrupt", "MSISupported", "0x10001", "1"),
        }, entries);
    }

    [Fact]
    public void UnmatchedDeviceAndNullBundleGiveEmptyLists()
    {
        Assert.Empty(Read(new Device("Other", new[] { @"PCI\VEN_9999&DEV_0001" })));
        // A null bundle gives an empty sequence rather than throwing.
        Assert.Empty(new InfFileRegistryKeyReader(new CompatibilityValidationManager()).ReadAddRegistryKeysForDevice(null!));
    }
}
