// Does Unity's part and no more: builds the scene, shares the text typed on the command line, then
// destroys the managers as the engine does when the game quits.
using System;
using UnityEngine;

GameObject managers = new GameObject("Managers");
managers.AddComponent<LocalizationManager>();
managers.AddComponent<GameSettings>();
managers.AddComponent<Achievements>();
MenuManager menuManager = managers.AddComponent<MenuManager>();
managers.AddComponent<SocialManager>();

Camera.mainCamera = new GameObject("Main Camera").AddComponent<Camera>();
menuManager.guiCamera = new GameObject("GUI Camera");
menuManager.guiCamera.AddComponent<Camera>();
GameObject gameLayer = new GameObject("Game Layer Camera");
gameLayer.AddComponent<Camera>();
gameLayer.AddComponent<RenderLayers>();

string network = args.Length == 2 ? args[0] : null;
if (network == "twitter")
    SocialManager.singleton.LaunchTwitter(args[1]);
else if (network == "facebook")
    SocialManager.singleton.LaunchFacebook(args[1]);
else
    Console.WriteLine("usage: dotnet run --project example -- twitter|facebook \"text to share\"");

GameObject.Destroy(managers);
