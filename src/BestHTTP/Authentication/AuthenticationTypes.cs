/*
 * The authentication schemes a request can use: Basic, Digest, or Unknown.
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
