/*
 * Pairs a parsed INF file with the device to match; Device may be null.
 */
namespace Installer.Core.Models;

public record DriverDataBundle(InfFile InfFile, Device? Device);
