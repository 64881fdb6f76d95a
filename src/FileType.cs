/*
 * Names the five upload kinds that Popup maps to an icon each.
 */
namespace QuaneFen
{
    public enum FileType
    {
        Audio,
        File,
        Image,
        Video,
        Zip
    }
}
