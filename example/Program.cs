// The start: builds the scene, starts Mirror as host, then runs one 0.1 s frame a line read (see README.md).
using System;
using System.Collections.Generic;
using System.Linq;
using Mirror;
using UnityEngine;

public static class Program
{
    public static GameObject World;
    public static SubmarineScript Sub;
    public static HologramTerrainScript Hologram;
    public static NetworkManagerScript Manager;
    /// <summary>
    /// Connections opened by "join" words, newest on top; the host's own connection is never
    /// pushed, so "leave" removes only joined clients and does nothing once none remain.
    /// </summary>
    static Stack<NetworkConnectionToClient> joined = new();

    public static void Main()
    {
        Build();
        // Reads until standard input ends, and prints each line's one-frame report as soon as that
        // frame has run.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Console.WriteLine(Step(line));
        }
    }

    static GameObject Make(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        var made = new GameObject(name);
        // A null parent gives a root object; the local position is set after parenting, so it is
        // always relative to the given parent.
        made.transform.parent = parent?.transform;
        made.transform.localPosition = new Vector3(x, y, z);
        return made;
    }

    public static void Build()
    {
        // Clearing the objects, held keys and stored connections lets Build run again on an empty
        // scene, as each test does.
        PlayerLoop.Clear();
        joined.Clear();
        World = Make("AllThatsNotTheSub", null);
        var terrain = Make("Terrain", World, 0, -500);
        terrain.AddComponent<Terrain>().terrainData = new TerrainData { size = new Vector3(1000, 100, 1000) };
        var sub = Make("Submarine", null);
        sub.tag = "Submarine";
        Sub = sub.AddComponent<SubmarineScript>();
        Sub.AllThatsNotTheSubObject = World;
        Sub.OceanSurfaceObject = Make("OceanSurface", World, 0, 50);
        Sub.CubeCenter = Make("CubeCenter", sub, 0, 1, 2);
        Sub.CubeVelocityIndicator = Make("CubeVelocityIndicator", sub, 0, 1, 2);
        Sub.BallastWaterObject = Make("BallastWater", sub);
        Sub.BallastWaterStartPosObject = Make("BallastWaterStart", sub, 0, -2);
        Sub.BallastWaterEndPosObject = Make("BallastWaterEnd", sub, 0, -1);
        Sub.LeakWaterObject = Make("LeakWater", sub);
        Sub.LeakWaterStartPosObject = Make("LeakWaterStart", sub, 0, -1);
        Sub.LeakWaterEndPosObject = Make("LeakWaterEnd", sub, 0, 1);
        Sub.WaterParticlesObjects = new[] { Make("WaterParticles", sub, 0, 0, 3) };
        Sub.WaterParticlesObjects[0].AddComponent<ParticleSystem>();
        Hologram = Make("Hologram", sub, 2, 1).AddComponent<HologramTerrainScript>();
        Hologram.TheMainTerrain = terrain;
        Hologram.TheSubmarine = sub;
        Hologram.AllThatsNotTheSub = World;
        Hologram.TheSubmarinePositionHologram = Make("SubMarker", Hologram.gameObject);
        Manager = Make("NetworkManager", null).AddComponent<NetworkManagerScript>();
        Manager.start = Make("Start", sub, 0, 1).transform;
        // The player prefab is an asset, not a scene object.
        var assets = Make("Assets", null);
        // The inactive holder keeps the prefab and its scripts out of FindObjectsOfType, and so
        // out of every frame; copies are made without a parent, so they are active roots.
        assets.SetActive(false);
        var player = Make("Player", assets);
        player.AddComponent<CharacterController>();
        var playerScript = player.AddComponent<PlayerScript>();
        var camera = playerScript.CameraObject = Make("Camera", player, 0, 1.6f);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();
        var screen = camera.AddComponent<CameraScript>();
        screen.material = new Material { name = "Underwater" };
        screen.materialNotUnderwater = new Material { name = "AboveWater" };
        screen.IsCameraUnderwater = true;
        playerScript.FlashlightObject = Make("Flashlight", camera);
        // The prefab must be complete before StartHost, which copies it at once for connection 0,
        // the local host player.
        Manager.playerPrefab = player;
        Manager.StartHost();
    }

    // One frame a line; returns its report.
    public static string Step(string line)
    {
        var keys = new List<KeyCode>();
        float mouseX = 0, mouseY = 0;
        foreach (var word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            // IsDefined rejects numbers that TryParse accepts but no key has, such as "42"; a
            // number that a key does have, like "3", still reads as D.
            if (Enum.TryParse(word, out KeyCode key) && Enum.IsDefined(key))
            {
                keys.Add(key);
            }
            else if (word.StartsWith("mx=") && float.TryParse(word[3..], out var x))
            {
                mouseX = x;
            }
            else if (word.StartsWith("my=") && float.TryParse(word[3..], out var y))
            {
                mouseY = y;
            }
            else if (word == "join")
            {
                // Joining happens before the frame, so the new player's scripts get Start and
                // Update in this same frame.
                joined.Push(Manager.Join());
            }
            else if (word == "leave")
            {
                if (joined.TryPop(out var conn))
                {
                    Manager.Leave(conn);
                }
            }
            else
            {
                Console.WriteLine($"unknown: {word}");
            }
        }
        // Every word is read first, so keys and mouse values apply together in one 0.1 s frame,
        // whatever their order on the line.
        PlayerLoop.Run(keys, mouseX, mouseY, 0.1f);
        var players = UnityEngine.Object.FindObjectsOfType<PlayerScript>();
        // First throws if there is no local player; only the host's player, from connection 0, is
        // local, and "leave" never removes it.
        var me = players.First(p => p.isLocalPlayer);
        // Ballast water is reported while it is active; otherwise leak water is.
        var water = Sub.BallastWaterObject.activeSelf ? Sub.BallastWaterObject : Sub.LeakWaterObject;
        // vel is the cube center's offset from the velocity indicator, the same measure the tests
        // use.
        return $"pos={me.transform.position} facing={me.CameraObject.transform.forward} light={me.FlashlightObject.activeSelf}"
            + $" cursor={Cursor.lockState} driving={Sub.IsControllingSub} vel={Sub.CubeCenter.transform.position - Sub.CubeVelocityIndicator.transform.position}"
            + $" water={water.name}{water.transform.position} kPa={Sub.SubmarinePressureKpa:0.00} world={World.transform.position}"
            + $" marker={Hologram.TheSubmarinePositionHologram.transform.localPosition.ToString("0.00000")} screen={PlayerLoop.screen.drawnBy} players={players.Length}";
    }
}
