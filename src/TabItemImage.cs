namespace QuaneFen
{
    using System.Windows.Controls;

    /// <summary>
    /// The tab of one upload service in the Uploading tab's inner strip. Its Header, set in
    /// Preferences.xaml, names the service as the tray menu does.
    /// </summary>
    public class TabItemImage : TabItem
    {
    }
}
