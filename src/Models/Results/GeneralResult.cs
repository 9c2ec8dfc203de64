/*
 * Record form of IOperationResult, built by ResultHelpers.GetGeneralResult.
 */
using Installer.Core.Models.Enums;

namespace Installer.Core.Models.Results;

public record GeneralResult(OperationResult Result, RebootType RebootType, string Message) : IOperationResult;
