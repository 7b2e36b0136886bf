namespace TalmeTec.GridSystem.Enum
{
    /// <summary>
    /// State of one grid cell. The numbers matter: a puzzle shape value of 1 is cast straight to
    /// Placed, and 0 to Empty.
    /// </summary>
    public enum GridState
    {
        Empty,
        Placed,
        Locked,
        Invalid
    }
}
