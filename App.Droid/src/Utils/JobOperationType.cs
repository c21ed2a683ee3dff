/*
 * Whether a job screen creates, opens or modifies a job.
 */
namespace App.Droid.Utils
{
    public enum JobOperationType
    {
        New,
        Open,
        Modify,
    }
}
