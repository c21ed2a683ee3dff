namespace Services.Pcl.Utility.DataFile
{
    /// <summary>
    /// Data file helpers; the coordinate system export screen names this class through a using
    /// alias and calls none of it.
    /// </summary>
    public static class ManageFiles
    {
    }
}
