/*
 * Calls a method named by a string, with or without an argument array, and returns an untyped
 * object.
 */
namespace galrarix.Types.Scripting;

public interface IRemoteInterface
{
    object Invoke(string lcMethod, object[] Parameters);
    object Invoke(string lcMethod);
}
