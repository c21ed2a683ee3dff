/*
 * Outcome of a measure-rounds result: add a round, completed or cancelled.
 */
namespace App.Droid.Utils
{
    public enum MRResultOprationType
    {
        AddRound,
        RoundsCompleted,
        Cancle
    }
}
