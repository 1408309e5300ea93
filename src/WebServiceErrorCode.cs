/// <summary>
/// Three members; NONE comes first, so it is the zero default value.
/// </summary>
public enum WebServiceErrorCode
{
    NONE,
    ERROR_CONNECTION,
    ERROR_REQUEST
}
