namespace Installer.Core.Models.InfFileApiModels;

/// <summary>
/// One "key = field, field" line; Key is null when the line has no "=". Empty fields keep their
/// place, since directives such as AddReg read fields by position.
/// </summary>
public record InfLine(string? Key, IReadOnlyList<string> Fields);
