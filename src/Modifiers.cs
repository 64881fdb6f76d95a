namespace QuaneFen
{
    /// <summary>
    /// The modifier keys of a hotkey, valued as the Win32 MOD_ flags that RegisterHotKey takes.
    /// </summary>
    public enum Modifiers
    {
        None = 0,
        Alt = 0x1,
        Control = 0x2,
        Shift = 0x4,
        Windows = 0x8
    }
}
