namespace QuaneFen
{
    /// <summary>
    /// Order gives the underlying values 0 to 5 that Settings.UploadOption and the tray menu use;
    /// ZipFiles is only handed to Task by the dialog for several files.
    /// </summary>
    public enum UploadOption
    {
        QuaneFen,
        FTP,
        SFTP,
        MobileMe,
        AmazonS3,
        RackspaceCloud,
        ZipFiles
    }
}
