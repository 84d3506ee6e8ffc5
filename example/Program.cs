// The start. This console program does the Unity player's part and no more: it builds what the
// init scene holds, runs the frame loop, and as the code loads each scene of the start chain it
// adds what that scene holds (the video player, the licence check, the main menu). It prints the
// log and each scene change, and ends once the main menu has started.
using System;
using System.Collections.Generic;
using System.IO;
using ActivationServerStub;
using SelbeRio.Data;
using SelbeRio.Interface;
using SelbeRio.Interface.DRM;
using SelbeRio.Interface.InterfacePlayList;
using SelbeRio.Interface.Navigation;
using SelbeRio.Interface.UI;
using SelbeRio.Interface.Video;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Example
{
    static MainInterface menu;

    public static int Main()
    {
        // Saves go under a home folder of their own, kept between runs; the licence code's requests
        // go through the proxy setting to the activation server stand-in, and wmic's stand-in is on
        // the PATH.
        string home = Environment.GetEnvironmentVariable("PROGRAM_HOME") ?? Path.Combine(Path.GetTempPath(), "program-example-home");
        Environment.SetEnvironmentVariable("HOME", home);
        Application.root = Path.Combine(home, "unity");
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ActivationServer.Start());
        string root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "stubs"))) root = Path.GetDirectoryName(root);
        Environment.SetEnvironmentVariable("PATH", Path.Combine(root, "stubs", "wmic") + ":" + Environment.GetEnvironmentVariable("PATH"));

        Player.Reset("Init");
        SceneManager.sceneLoaded += (scene, mode) => BuildScene(scene.name);
        BuildInitScene();

        bool started = Player.RunUntil(() => SceneManager.GetActiveScene().name == "Interface" && menu != null
            && Navigator.getInstance().sceneToLoad == string.Empty, 120f);
        Player.RunFor(0.5f);
        if (!started)
        {
            Console.WriteLine("The main menu did not start.");
            return 1;
        }
        Console.WriteLine("Main menu started after " + Time.time.ToString("0.0") + " s; owned: " + SettingsFactory.Settings.OwnsFullVersion
            + "; buy button shown: " + menu.buyButton.activeSelf + "; intro played: " + SettingsFactory.Settings.playedIntro);
        return Player.Exceptions.Count == 0 ? 0 : 1;
    }

    /// <summary>The init scene: the product's config with two chapters' play lists, and GlobalInit with its loading screen.</summary>
    static void BuildInitScene()
    {
        Camera();
        var config = new GameObject("CONFIG");
        config.SetActive(false);
        ProductConfig product = config.AddComponent<ProductConfig>();
        product.PRODUCT_NAME = "Example";
        product.PACKAGE_NAME = "ro.example.learning";
        product.PRODUCT_ID = "1";
        product.VERSION_STRING = "1.0.0.0";
        product.UPDATE_URL = "http://www.softpublisher.example/update";
        product.SAVEFILE_FOLDER_NAME = "ProgramExample";
        product.SETTINGS_FILE_NAME = "settings";
        product.chapters = new List<CapitolList> { Chapter(1), Chapter(2) };
        config.SetActive(true);

        GameObject loadingScreen = Player.NewPrefab("LoadingScreen");
        loadingScreen.AddComponent<LoadingScreen>();
        var init = new GameObject("INIT");
        init.SetActive(false);
        init.AddComponent<GlobalInit>().loadingScreenPrefab = loadingScreen;
        init.SetActive(true);
    }

    /// <summary>A chapter's play list: its lesson, its first game, and the placeholder after the game.</summary>
    static CapitolList Chapter(int n)
    {
        var list = new CapitolList(3);
        list.elements[0] = new InterfaceAction(ActionType.MOVIE, "cap" + n + "part1", ActionSubType.PART);
        list.elements[1] = new InterfaceAction(ActionType.PLAYLIST, "cap" + n + "game1");
        list.elements[2] = new InterfaceAction(ActionType.NONE, "");
        return list;
    }

    static void BuildScene(string name)
    {
        Camera();
        switch (name)
        {
            case "VideoPlayer":
                new GameObject("PLAYER").AddComponent<FullscreenPlayer>();
                break;
            case "DRM":
                new GameObject("DRM").AddComponent<DRM>();
                break;
            case "Interface":
                BuildMenu();
                break;
        }
    }

    /// <summary>The main menu with what its MainInterface requires: the buy button and buy box, the message box.</summary>
    static void BuildMenu()
    {
        var go = new GameObject("INTERFACE");
        go.SetActive(false);
        menu = go.AddComponent<MainInterface>();
        menu.interfaceSounds = new AudioClip[0];
        menu.buyButton = Sprite("buyButton", new Vector3(4, -3, 0));
        menu.buyBox = BuyBox();
        menu.messageBox = Panel<MessageBox>("MessageBox");
        menu.messageBox.yesButton = Button("yes", menu.messageBox.transform);
        menu.messageBox.noButton = Button("no", menu.messageBox.transform);
        menu.messageBox.okButton = Button("ok", menu.messageBox.transform);
        menu.messageBox.textField = new GameObject("text").AddComponent<Text>();
        go.SetActive(true);
    }

    static BuyBox BuyBox()
    {
        BuyBox box = Panel<BuyBox>("BuyBox");
        box.questionPanel = new GameObject("question");
        box.codePanel = new GameObject("code");
        box.closeButton = Button("close", box.transform);
        box.buyButton = Button("buy", box.transform);
        box.showActivateButton = Button("showActivate", box.transform);
        box.activateButton = Button("activate", box.transform);
        box.codeInputField = new GameObject("codeField").AddComponent<InputField>();
        box.activateErrorText = new GameObject("error").AddComponent<Text>();
        box.gameObject.SetActive(true);
        box.gameObject.SetActive(false);
        return box;
    }

    static T Panel<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.AddComponent<Canvas>();
        return go.AddComponent<T>();
    }

    static Button Button(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<Button>();
    }

    static GameObject Sprite(string name, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<SpriteRenderer>().sprite = new Sprite();
        go.AddComponent<BoxCollider2D>();
        return go;
    }

    static void Camera()
    {
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>();
    }
}
