namespace Base.Droid.Utils
{
    /// <summary>
    /// Kinds of edit a screen can be opened for.
    /// </summary>
    public enum OperationType
    {
        New, NewFromExist, Edit, Delete, View
    }
}
