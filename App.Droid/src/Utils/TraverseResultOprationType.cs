/*
 * Outcome of a traverse result screen: completed or cancelled.
 */
namespace App.Droid.Utils
{
    public enum TraverseResultOprationType
    {
        Completed,
        Cancle
    }
}
