/*
 * Declares a callback that receives a typed response together with state supplied by the caller.
 */
namespace FenbeTec.HttpRequest
{
    internal delegate void ResponseDelegate<T>(T response, object userData);
}
