// Stand-in for the Google Play OBB downloader plug-in: this is not Android, so there is nothing to fetch. Not its maker's code.
namespace GooglePlayDownloadUtil
{
    public static class GooglePlayDownloader
    {
        public static bool RunningOnAndroid() { return false; }

        public static string GetExpansionFilePath() { return null; }

        public static string GetMainOBBPath(string expansionFilePath) { return null; }

        public static void FetchOBB() { }
    }
}
