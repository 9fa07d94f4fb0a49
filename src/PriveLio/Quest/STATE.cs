/*
 * Quest states in declared order: tracking, achieved, rewarded.
 */
namespace PriveLio.Quest
{
    public enum STATE
    {
        TRACKING,
        ACHIEVED,
        REWARDED,
    }
}
