/*
 * Turns the fields of one AddReg line into the AddReg sections they name, in order. Empty names,
 * such as one left by a trailing comma, are skipped.
 */
namespace Installer.Core.Models.InfFileApiModels.Sections.AddReg;

/// <summary>
/// One "AddReg = section, section" line of a DDInstall section.
/// </summary>
public class AddRegDirective
{
    public AddRegDirective(InfFileInfoSet infFileInfoSet, IEnumerable<string> addRegistrySectionNames)
    {
        AddRegistrySections = addRegistrySectionNames.Where(sectionName => sectionName.Length > 0)
                                                     .Select(sectionName => new AddRegistrySection(infFileInfoSet, sectionName))
                                                     .ToList();
    }

    public IReadOnlyList<AddRegistrySection> AddRegistrySections { get; }
}
