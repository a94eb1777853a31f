using System;
using UnityEngine;

// Plays the engine's part: builds the lobby scene that a scene file would hold, with blank placeholder
// art, then runs one frame of the player loop a typed line.
static class Program
{
    // The prefab stays out of the scene until Lobby instantiates it.
    static readonly GameObject userData = new GameObject("UserData", prefab: true) { tag = "Player" };

    static void Main()
    {
        userData.AddComponent<UserData>();
        Player.scenes["lobby"] = BuildLobby;
        BuildLobby();
        var mouse = new Vector3();
        // The first frames run past the 0.1 s wait in Lobby.Start.
        for (int i = 0; i < 3; i++) Player.Frame(0.1f, mouse);

        string line;
        while (Application.isPlaying && (line = Console.ReadLine()) != null)
        {
            string[] word = (line + " ").Split(' ');
            if (word[0] == "click" || word[0] == "move") mouse = new Vector3(float.Parse(word[1]), float.Parse(word[2]), 0);
            if (word[0] == "pause") Player.Pause();
            if (word[0] == "load") Application.LoadLevel(word[1]);
            Player.Frame(word[0] == "wait" ? float.Parse(word[1]) : 0.1f, mouse, word[0] == "click", word[0] == "key" ? Enum.Parse<KeyCode>(word[1]) : KeyCode.None);
        }
    }

    static void BuildLobby()
    {
        var camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        var lobby = camera.AddComponent<Lobby>();
        lobby.userData = userData;
        lobby.buttonSize = new Vector2(100, 100);
        lobby.lockTexture = new Texture2D(40, 40) { name = "Lock" };
        lobby.lockSize = new Vector2(40, 40);
        lobby.lockOffset = new Vector2(55, 55);
        lobby.CollectButticon = new Texture2D(120, 60) { name = "Collect" };
        lobby.slotData = new LevelInfo[6];
        for (int i = 0; i < 6; i++)
            lobby.slotData[i] = new LevelInfo { Icon = new Texture2D(100, 100) { name = i < 5 ? "Slot " + (i + 1) : "ComingSoon Logo" }, sceneName = "slot" + (i + 1) };

        lobby.buttonInfoLobby = new ButtonInfo[3];
        for (int i = 0; i < 3; i++)
        {
            var sprite = new GameObject(((ButtonFunction)i).ToString());
            sprite.transform.position = new Vector3(150 + 200 * i, 540, 10);
            sprite.AddComponent<SpriteRenderer>();
            sprite.AddComponent<BoxCollider>().size = new Vector3(160, 60, 1);
            lobby.buttonInfoLobby[i] = new ButtonInfo { sprite = sprite, functionType = (ButtonFunction)i };
        }

        var coin = new GameObject("Coin");
        coin.transform.position = new Vector3(480, 80, 10);
        coin.AddComponent<Renderer>();
        coin.AddComponent<AnimatedTextureUV>();
    }
}
