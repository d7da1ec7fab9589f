/*
 * Entry kind passed when posting or saving; Regular is the only value.
 */
namespace Common
{
    public enum EntryEnum
    {
        Regular
    }
}
