/*
 * Follow modes None, Simple and Lerp; None is the zero default.
 */
namespace MiniGameTools
{
    public enum FollowType
    {
        None,
        Simple,
        Lerp
    }
}
