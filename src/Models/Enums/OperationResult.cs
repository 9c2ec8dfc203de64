/*
 * Outcome kinds for IOperationResult; an unlisted display mode, for one, gives FailureButContinue.
 */
namespace Installer.Core.Models.Enums;

public enum OperationResult
{
    Success,
    FailureButContinue
}
