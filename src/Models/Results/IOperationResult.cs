/*
 * An operation's outcome, the reboot it needs and a message.
 */
using Installer.Core.Models.Enums;

namespace Installer.Core.Models.Results;

public interface IOperationResult
{
    OperationResult Result { get; }
    RebootType RebootType { get; }
    string Message { get; }
}
