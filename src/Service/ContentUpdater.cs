/*
 * Keeps downloadable content current. After an internet check it fetches a versions file and
 * compares the remote versions with those stored in PlayerPrefs (1 when none). It then downloads
 * the localization file, the notifications config and its images, and the current language's video
 * when that is missing. Downloads run as coroutines on a GameObject created by InitGO, and
 * received files are written under Application.persistentDataPath. DownloadFileByShortCode needs
 * that GameObject, which only the UpdateContentIfRequired path creates, so DownloadVideoIfRequired
 * depends on that path having run first.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using Velterel.Model;
using DG.Tweening;

namespace Velterel.Service
{
  public class ContentUpdater : IContentUpdater
  {    
    [Inject] public IInternetConnection InternetConnection { get; set; }

    GameObject _contentUpdater;

    public ContentUpdater()
    {
    }

    void IContentUpdater.UpdateContentIfRequired()
    {
      InternetConnection.CheckInternetConnection(ContinueUpdateIfHasInternet);
    }

    void IContentUpdater.DownloadVideoIfRequired()
    {
      if (!DownloadablesService.IsFileDownloaded(string.Format("{0}_video.mp4", LocalizationModel.CurrentLanguageCode)))
      {
        InternetConnection.CheckInternetConnection(DownloadVideo);
      }
    }

    void ContinueUpdateIfHasInternet()
    {
      InitGO();
      ContinueUpdateAfterGOCreated();
    }

    void InitGO()
    {
      _contentUpdater = new GameObject("ContentUpdater");
      _contentUpdater.AddComponent<CoroutineHelper>();
    }

    void ContinueUpdateAfterGOCreated()
    {
      float currentLocalisationVersion = PlayerPrefs.GetFloat("localization_version", 1);
      float currentLocalNotificationsVersion = PlayerPrefs.GetFloat("notifications_version", 1);

      DownloadFileByShortCode("versions_data.json", (responce, byteResponce) => {
        var responceDict = MiniJsonExtensions.HashtableFromJson(responce);
        float localizationVersion = float.Parse(responceDict["localization_version"].ToString());
        float notificationsVersion = float.Parse(responceDict["notifications_version"].ToString());
                
        // A stored version is raised only inside the download callback, so a failed download
        // leaves the old number and the update is tried again on the next run.
        if (localizationVersion > currentLocalisationVersion)
        {
          UpdateLocalizations(localizationVersion);
        }
        if (notificationsVersion > currentLocalNotificationsVersion)
        {
          UpdateLocalNotificationsData(notificationsVersion);
        }

        if (!DownloadablesService.IsFileDownloaded(string.Format("{0}_video.mp4", LocalizationModel.CurrentLanguageCode)))
        {
          DownloadVideo();
        }
      });
    }

    void DownloadVideo()
    {
      DownloadFileByShortCode(string.Format("{0}_video.mp4", LocalizationModel.CurrentLanguageCode), (stringResponce, responce) => {
        SaveLoadedFile(string.Format("{0}_video.mp4", LocalizationModel.CurrentLanguageCode), responce);
      });
    }

    void UpdateLocalizations(float newVersion)
    {
      DownloadFileByShortCode("localization.json", (stringResponce, responce) => {
        SaveLoadedFile("localization.json", responce);
        PlayerPrefs.SetFloat("localization_version", newVersion);
      });
    }

    void UpdateLocalNotificationsData(float newVersion)
    {
      DownloadFileByShortCode("notifications.json", (stringResponce, responce) => {
        // Only this file's arrival stores the new notifications version; the image downloads below
        // are not tied to it.
        PlayerPrefs.SetString("notifications_dates_config", stringResponce);
        PlayerPrefs.SetFloat("notifications_version", newVersion);
      });

      DownloadFileByShortCode("crossofferimage.png", (stringResponce, responce) => {
        SaveLoadedFile("crossofferimage.png", responce);
      });

      // filename is declared inside the loop so each callback captures its own name,
      // featured_image_0 to featured_image_2.
      for (int i = 0; i < 3; ++i)
      {
        string filename = "featured_image_" + i + ".png";
        DownloadFileByShortCode(filename, (stringResponce, responce) => {
          SaveLoadedFile(filename, responce);
        });
      }
    }

    void SaveLoadedFile(string filename, byte[] data)
    {
      var savePath = Application.persistentDataPath + "/" + filename;
      Debug.Log(savePath);

      // The path is built before the thread starts; the thread only writes the bytes, replacing
      // any existing file of that name.
      System.Threading.Thread t = new System.Threading.Thread(delegate ()
      {
        System.Threading.Thread.Sleep(100);
        System.IO.FileStream _FileStream = new System.IO.FileStream(savePath, System.IO.FileMode.Create);
        _FileStream.Write(data, 0, data.Length);
        _FileStream.Close();
      });
      t.Start();
    }

    void DownloadFileByShortCode(string shortCode, System.Action<string, byte[]> onDownloaded)
    {
      // Builds the file URL by appending the short code to a fixed base address.
      var fileUrl = "https://cdn.example/ABCToylandIOS/" + shortCode;

      _contentUpdater.GetComponent<CoroutineHelper>().StartCoroutine(DownloadFileByUrl(fileUrl, onDownloaded));
    }

    System.Collections.IEnumerator DownloadFileByUrl(string url, System.Action<string, byte[]> onDownloaded)
    {
      Debug.Log("DownloadFileByUrl - " + url);
      WWW www = new WWW(url);

      yield return www;
      // On error the callback never runs, so nothing is saved and no version is stored.
      if (www.error != null)
      {
        Debug.Log("Error while loading file: " + www.error);
        yield break;
      }
      else
      {
        onDownloaded(www.text, www.bytes);
      }
    }
  }
}
