/*
 * Status codes in HTTP-style hundreds, with AuthenticationError at 501 inside the 5xx range.
 */
namespace service.nebim.britevan
{
    public enum StateCode
    {
        Informational = 100,

        Success = 200,

        Redirection = 300,

        ClientError = 400,

        ServerError = 500,
        AuthenticationError = 501

    }
}
