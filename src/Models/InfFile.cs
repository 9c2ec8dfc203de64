/*
 * Keeps an INF file's path and reads and parses every line in the constructor, so an unreadable
 * file throws there.
 */
using Installer.Core.Models.InfFileApiModels;

namespace Installer.Core.Models;

public class InfFile
{
    public InfFile(string infFilePath)
    {
        InfFilePath = infFilePath;
        InfFileInfoSet = new InfFileInfoSet(File.ReadLines(infFilePath));
    }

    public string InfFilePath { get; }

    public InfFileInfoSet InfFileInfoSet { get; }
}
