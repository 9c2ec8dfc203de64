namespace Installer.Core.Models;

/// <summary>
/// Hardware ids are listed most specific first, the order in which INF models are matched.
/// </summary>
public record Device(string DisplayName, IReadOnlyList<string> HardwareIds);
