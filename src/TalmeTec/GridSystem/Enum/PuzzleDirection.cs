namespace TalmeTec.GridSystem.Enum
{
    /// <summary>
    /// Facing of a puzzle piece. Up is the shape as authored; each following value is one more
    /// quarter turn clockwise.
    /// </summary>
    public enum PuzzleDirection
    {
        Up,
        Right,
        Down,
        Left
    }
}
