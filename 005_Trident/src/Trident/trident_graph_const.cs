/*
 * Graph service error codes, banded in steps of sixteen from -1024 down to -1088, and the graph
 * event kinds.
 */
namespace Trident
{
public enum GraphError
{
	GraphInvalidParameterError = -1024,
	GraphUnsupportedProviderError = -1025,
	GraphExpiredAccessTokenError = -1026,

	GraphInternalServerError = -1040,
	GraphNoDataError = -1041,

    GraphEventInvalidParameterError = -1056,
    GraphEventInvalidAccountError = -1057,
    GraphEventInternalServerError = -1072,
    GraphEventInvalidServiceError = -1073,
    GraphEventUnsupportedServiceProviderError = -1074,
    GraphEventUnsupportedEventProcedureError = -1075,
    GraphEventNotCompletedError = -1076,

	GraphInvalidResponseFormatError = -1088
}

public enum GraphEventType
{
	GraphEventInvitation = 1,
	GraphEventPresent = 2,
	GraphEventBrags = 3,
	/// <summary>
	/// No member is 0, so a default GraphEventType matches none of these names.
	/// </summary>
	GraphEventReservedMax = 99
}
}
