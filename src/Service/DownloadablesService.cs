/*
 * Checks for and plays files saved under Application.persistentDataPath, the same folder
 * ContentUpdater writes downloads into, building each path as that folder, a slash and the file
 * name. Playing a present video full screen also marks it as played on the current profile.
 */
namespace Velterel.Service
{
  using Velterel.Model;
  using System.IO;
  using UnityEngine;

  public class DownloadablesService : IDownloadablesService
  {
    public DownloadablesService()
    {
    }

    public static bool IsFileDownloaded(string fileName)
    {
      string savePath = Application.persistentDataPath + "/" + fileName;
      return File.Exists(savePath);
    }

    public static void PlayVideoIfDownloaded(string fileName)
    {
      var savePath = Application.persistentDataPath + "/" + fileName;
      var fileUrl = "file://" + savePath;

      if (File.Exists(savePath))
      {
        var colorBehindVideo = Color.white;
        var mode = FullScreenMovieControlMode.Full;
        var scaleMode = FullScreenMovieScalingMode.AspectFill;
        Handheld.PlayFullScreenMovie(fileUrl, colorBehindVideo, mode, scaleMode);

        UsersModel.MarkVideoAsPlayed();
      }
    }
  }
}
