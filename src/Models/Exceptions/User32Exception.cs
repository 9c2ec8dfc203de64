/*
 * Carries only a message; User32 wrappers throw it on a request they cannot process, such as a
 * negative width.
 */
namespace Installer.Core.Models.Exceptions;

public class User32Exception : Exception
{
    public User32Exception(string message) : base(message)
    {
    }
}
