// Stand-in for the NativeShare plugin: there is no device share sheet here, so a share is accepted and
// dropped; the last file handed over is kept for the host to read.
public static class NativeShare
{
    public static string LastSharedFile { get; private set; }

    public static void ShareFile(string filePath, string text)
    {
        LastSharedFile = filePath;
    }
}
