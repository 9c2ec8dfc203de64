/*
 * Reads each line of the named AddReg section as an AddRegistryEntry, in file order. The first
 * four fields fill root, subkey, value name and flags, and everything from the fifth field on is
 * the value. A section missing from the INF gives no entries.
 */
namespace Installer.Core.Models.InfFileApiModels.Sections.AddReg;

public class AddRegistrySection
{
    public AddRegistrySection(InfFileInfoSet infFileInfoSet, string sectionName)
    {
        AddRegistryEntries = infFileInfoSet.GetSectionLines(sectionName)
                                           .Select(line => new AddRegistryEntry(FieldAt(line, 0), FieldAt(line, 1), FieldAt(line, 2), FieldAt(line, 3), line.Fields.Skip(4).ToList()))
                                           .ToList();
    }

    public IReadOnlyList<AddRegistryEntry> AddRegistryEntries { get; }

    // Trailing optional fields may be left out of a line altogether.
    private static string FieldAt(InfLine line, int index)
    {
        return index < line.Fields.Count ? line.Fields[index] : string.Empty;
    }
}
