namespace galrarix.Debug
{
    /// <summary>
    /// How Log.ShowError reports an error: a message window, the console, the event log, or not at
    /// all. The hosts name the same modes in several spellings; each spelling is an alias of one
    /// of the four.
    /// </summary>
    public enum Mode
    {
        Window = 0,
        Console = 1,
        Silent = 2,
        none = 3,

        popUp = Window,
        errorDisplay = Window,
        ErrorAndAllSQLToFileAndConsole = Console,
        SilentLog = Silent,
        AlwaysLog = Silent,
    }
}
