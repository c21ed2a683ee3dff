namespace Base.Droid.Utils
{
    /// <summary>
    /// Kinds of edit a screen can be opened for.
    /// </summary>
    public enum OperationType
    {
        New, NewFromExist, Edit, Delete, View,
        Create, Calibrate, UpdateParam, FromSingleRoadForElevationPoints, ROADS_TORA,
        ADD_NEW, ADD_NEW_RECOMMEND, EDIT_OLD, EDIT_OLD_IN_MANAGER,
        // Names the screens of other versions use for the same kinds: create, duplicate, edit, view.
        CREATE = Create, C = Create, Add = Create,
        Duplicate = NewFromExist, NEW_FROM_EXIST = NewFromExist,
        Update = Edit, UPDATE = Edit, MODIFY = Edit, E = Edit,
        VIEW = View, V = View
    }
}
