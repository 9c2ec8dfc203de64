/*
 * Collects each AddReg directive of a DDInstall section in file order, matching the key
 * case-insensitively. Other directives are ignored, and a section missing from the INF gives none.
 */
using Installer.Core.Models.InfFileApiModels.Sections.AddReg;

namespace Installer.Core.Models.InfFileApiModels.Sections.DDInstall;

public class DDInstallSection
{
    private const string AddRegDirectiveName = "AddReg";

    public DDInstallSection(InfFileInfoSet infFileInfoSet, string sectionName)
    {
        AddRegDirectives = infFileInfoSet.GetSectionLines(sectionName)
                                         .Where(line => string.Equals(line.Key, AddRegDirectiveName, StringComparison.OrdinalIgnoreCase))
                                         .Select(line => new AddRegDirective(infFileInfoSet, line.Fields))
                                         .ToList();
    }

    public IReadOnlyList<AddRegDirective> AddRegDirectives { get; }
}
