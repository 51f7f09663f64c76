/*
 * Build and server constants, an interface exposing an integer response code, and a completion
 * callback taking an error code.
 */
namespace drop
{
    public interface IResponseCode
    {
        int Code { get; }
    }

    public static class Define
    {
        public const int productionBuild = 1;

        public const string applicationVersion_iOS = "1.0.3";

        public const string requestConfigVersion_iOS = "1000000";

        public const int loginServerId = 9;
    }

    public delegate void onComplete(int error_code);
}
