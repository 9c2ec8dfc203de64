/*
 * Builds operation results. DriverSuccessfulResult is built once, so every caller gets the same
 * instance, which the User32 tests check with Assert.Same.
 */
using Installer.Core.Models.Enums;
using Installer.Core.Models.Results;

namespace Installer.Core.Utilities;

public static class ResultHelpers
{
    public static IOperationResult DriverSuccessfulResult { get; } = GetGeneralResult(OperationResult.Success, RebootType.NoReboot, Constants.SuccessfulOperationMsg);

    public static IOperationResult GetGeneralResult(OperationResult result, RebootType rebootType, string message)
    {
        return new GeneralResult(result, rebootType, message);
    }
}
