namespace Installer.Core.Models.InfFileApiModels.Sections.AddReg;

/// <summary>
/// One line of an AddReg section: root, subkey, value name, flags, then the value as the fifth
/// field and all after it, kept as the INF gives them.
/// </summary>
public record AddRegistryEntry(string RegistryRoot, string SubKey, string ValueName, string Flags, IReadOnlyList<string> Value);
