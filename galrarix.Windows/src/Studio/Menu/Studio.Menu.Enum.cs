/*
 * Menu status with two values: None, the default zero value, and Exit.
 */
namespace galrarix.Windows.Studio.Menu
{
    public enum Status
    {
        None,
        Exit
    }
}
