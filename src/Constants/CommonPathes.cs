/*
 * Resource names for localization, the splash movie and the file names looked up inside an
 * animation folder. TextureFileName and TextureAtlasFileName hold the same value.
 */
namespace Velterel.Constants
{
    public static class CommonPathes
    {
        public static string Localization = "Localization/Localization";
        public static string SplashVideo = "splashvideo.mp4";

        public static string SkeletonFileName = "skeleton";
        public static string TextureFileName = "texture";
        public static string TextureAtlasFileName = "texture";
    }
}
