/*
 * Yields the AddReg registry entries an INF file applies to the bundle's device, tagged by section
 * type.
 */
using Installer.Core.Models;

namespace Installer.Core.Services.RegistryKeysServices;

public interface IInfFileRegistryKeyReader
{
    IEnumerable<RegistryKeyBundle> ReadAddRegistryKeysForDevice(DriverDataBundle driverDataBundle);
}
