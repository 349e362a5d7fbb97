/*
 * Names the authentication schemes Basic and Digest, plus Unknown.
 */
namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes
    {
        Unknown,
        Basic,
        Digest
    }
}
