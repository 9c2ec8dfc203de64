/*
 * Secures the given log file paths; the tests expect linked paths to become plain empty files.
 */
namespace Installer.Core.Services.Security.LoggerSecurityService;

public interface ILoggerSecurityService
{
    void SecureFiles(IEnumerable<string> loggerFilePathsToSecure);
}
