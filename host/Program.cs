// The start. Unity would load the main scene and run its player loop; this program does that part
// only: it creates the scene's root objects that no code of the project creates, sets their
// inspector fields as Unity's deserializer would, runs the engine stand-in's frame loop for the
// simulated seconds given on the command line (default 5) and quits. The log goes to standard output.
// PlayerPrefs and Application.persistentDataPath live in the folder named by VELTEREL_DATA_FOLDER
// (default .run in the working directory); VELTEREL_WEB_FOLDER names the folder that stands in for the
// web and for Remote Config (unset: offline).
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Velterel;
using Velterel.CrossPromo;

public static class Program
{
    public static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
        Engine.DataFolder = Environment.GetEnvironmentVariable("VELTEREL_DATA_FOLDER")
            ?? Path.Combine(Environment.CurrentDirectory, ".run");
        Engine.WebFolder = Environment.GetEnvironmentVariable("VELTEREL_WEB_FOLDER");
        Engine.Reset();

        GameObject promo = new GameObject("CrossPromoManager");
        promo.SetActive(false);
        promo.AddComponent<CanvasGroup>();
        CrossPromoManager manager = promo.AddComponent<CrossPromoManager>();
        Serialize(manager, "m_CloseBtn", Child(promo, "CloseBtn").AddComponent<Button>());
        Serialize(manager, "m_DownloadBtn", Child(promo, "DownloadBtn").AddComponent<Button>());
        Serialize(manager, "m_Background", Child(promo, "Background"));
        Serialize(manager, "m_DebugText", Child(promo, "DebugText").AddComponent<Text>());
        Child(promo, "Image").AddComponent<RawImage>();
        promo.SetActive(true);

        GameObject app = new GameObject("AppContextView");
        app.SetActive(false);
        AppContextView contextView = app.AddComponent<AppContextView>();
        Serialize(contextView, "_transformRoot", Child(app, "Root").transform);
        app.SetActive(true);

        Engine.Run(seconds);
        Application.Quit();
    }

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    private static void Serialize(object component, string field, object value)
    {
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
    }
}
