namespace galrarix.Library
{
    /// <summary>
    /// Shared text constants for display strings.
    /// </summary>
    public static class Glob
    {
        public const string space = " ";
    }
}
