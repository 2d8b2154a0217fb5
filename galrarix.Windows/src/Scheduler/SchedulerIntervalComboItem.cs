/*
 * Pairs an interval in seconds with its display text; ToString returns the text, so a combo box
 * shows it.
 */
namespace galrarix.Windows.Scheduler
{
    public class SchedulerIntervalComboItem
    {
        public int seconds;
        public string description = "";
        public SchedulerIntervalComboItem(string desc, int sec)
        {
            description = desc;
            seconds = sec;
        }
        public override string ToString()
        {
            return description;
        }
    }
}
