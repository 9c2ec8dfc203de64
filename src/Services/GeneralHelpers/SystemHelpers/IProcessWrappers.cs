/*
 * Empty interface; LoggerSecurityService takes one as its fourth constructor argument.
 */
namespace Installer.Core.Services.GeneralHelpers.SystemHelpers;

public interface IProcessWrappers
{
}
