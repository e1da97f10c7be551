/*
 * Drives the game end to end through Program: each test rebuilds the scene with Build, runs frames
 * by passing text lines to Step, and asserts on the scene that Program keeps in static fields.
 * Players, Local and Other search the scene anew on each use, so they follow joins and leaves;
 * Near compares vectors, and Hold repeats one line for several frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Program;

public class GameTests
{
    static PlayerScript[] Players => Object.FindObjectsOfType<PlayerScript>();
    static PlayerScript Local => Players.Single(p => p.isLocalPlayer);
    static PlayerScript Other => Players.Single(p => !p.isLocalPlayer);
    static Vector3 Velocity => Sub.CubeCenter.transform.position - Sub.CubeVelocityIndicator.transform.position;

    static void Near(Vector3 expected, Vector3 actual)
    {
        var d = expected - actual;
        // A squared distance under 1e-6 means the two vectors lie within 0.001 units of each
        // other.
        Assert.True(d.x * d.x + d.y * d.y + d.z * d.z < 1e-6, $"{expected} != {actual}");
    }

    static void Hold(string keys, int frames)
    {
        for (var i = 0; i < frames; i++)
        {
            Step(keys);
        }
    }

    [Fact]
    public void HostAGame()
    {
        Build();
        var host = Local;
        Near(Manager.start.position, host.transform.position);
        Step("join");
        // The joined copy's camera hangs under that copy's own transform, because Instantiate
        // points references inside a copy at the copy.
        Assert.Same(Other.transform, Other.CameraObject.transform.parent);
        Step("leave");
        Assert.Equal(new[] { host }, Players);
    }

    [Fact]
    public void WalkAndLook()
    {
        Build();
        Step("join");
        var other = Other.transform.position;
        Step("W");
        Near(Manager.start.position, Local.transform.position);
        Step("G");
        Step("W mx=10 my=5");
        Step("W");
        var turn = Quaternion.AngleAxis(20, Vector3.up);
        // Before the G frame, W leaves the player at the start; after it, each W frame moves one
        // unit. mx=10 turns the player 20° about up and my=5 tilts the camera -10° about right.
        // The first W after G moves along the old forward and the next along the turned one,
        // giving start + forward + turn * forward.
        Near(Manager.start.position + Vector3.forward + turn * Vector3.forward, Local.transform.position);
        Near(turn * Quaternion.AngleAxis(-10, Vector3.right) * Vector3.forward, Local.CameraObject.transform.forward);
        Near(other, Other.transform.position);
    }

    [Fact]
    public void EscapeLocksAndFreesTheCursor()
    {
        Build();
        Step("G");
        Step("Escape");
        // The empty frame releases Escape, so the next Escape counts as a new press; held straight
        // on from the previous frame, it would not count.
        Step("");
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Step("Escape");
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    [Fact]
    public void FlashlightSwitches()
    {
        Build();
        Step("G");
        Step("F");
        Step("");
        Assert.False(Local.FlashlightObject.activeSelf);
        Step("F");
        Step("join");
        Assert.True(Local.FlashlightObject.activeSelf);
        Other.CmdGiveServerTheAttributes(false);
        Step("");
        Assert.False(Other.FlashlightObject.activeSelf);
    }

    [Fact]
    public void OtherPlayersCameras()
    {
        Build();
        Step("join");
        var camera = Other.CameraObject;
        Assert.Equal("Untagged", camera.tag);
        Assert.False(camera.GetComponent<Camera>().enabled);
        Assert.False(camera.GetComponent<AudioListener>().enabled);
        var tilt = Quaternion.AngleAxis(30, Vector3.right);
        Other.RpcGiveClientCameraRotation(tilt);
        Local.RpcGiveClientCameraRotation(tilt);
        Assert.Equal(tilt, camera.transform.localRotation);
        Assert.Equal(Quaternion.identity, Local.CameraObject.transform.localRotation);
        Other.CmdGiveServerCameraRotation(Quaternion.identity);
        Assert.Equal(Quaternion.identity, camera.transform.localRotation);
    }

    [Fact]
    public void DriveTheSub()
    {
        Build();
        Step("W D");
        Step("");
        // After the "W D" frame and an empty one, the velocity is 0.1 along x and -0.1 along z,
        // and the world has moved 0.01 each way, which is one 0.1 s frame of that velocity.
        Near(new Vector3(0.1f, 0, -0.1f), Velocity);
        Near(new Vector3(0.01f, 0, -0.01f), World.transform.position);
        var particles = Sub.WaterParticlesObjects[0].GetComponent<ParticleSystem>().velocityOverLifetime;
        Near(new Vector3(0.1f, 0.1f, 1), new Vector3(particles.x, particles.y, particles.z));
        Hold("LeftShift", 10);
        Step("");
        Assert.Equal(18.75f, Velocity.y, 3);
        Near(Sub.LeakWaterEndPosObject.transform.position, Sub.LeakWaterObject.transform.position);
        Hold("Space", 13);
        Step("");
        Assert.Equal(-6.25f, Velocity.y, 3);
        Step("X");
        Hold("", 2);
        Near(new Vector3(0, 0, 0), Velocity);
        Assert.True(Sub.BallastWaterObject.activeSelf);
        // This is called directly, as a command runs in place on this host; after one frame the
        // given vector is the velocity, and leak water replaces ballast water.
        Sub.CmdGiveServerTheAttributes(0.75f, new Vector3(1, 0, 2));
        Step("");
        Near(new Vector3(1, 0, 2), Velocity);
        Assert.True(Sub.LeakWaterObject.activeSelf && !Sub.BallastWaterObject.activeSelf);
    }

    [Fact]
    public void DepthAndPressure()
    {
        Build();
        Hold("LeftShift", 3);
        Assert.True(World.transform.position.y > 0);
        // The ocean surface sits 50 above World, so 50 + World.y is its height over the
        // submarine's origin; with World.y = 1 the expected pressure would be 101.325 + 51 ×
        // 9.999997 ≈ 611.325 kPa.
        Assert.Equal(101.325f + (50 + World.transform.position.y) * 9.999997f, Sub.SubmarinePressureKpa, 3);
        Hold("Space", 120);
        Assert.Equal(101.325f, Sub.SubmarinePressureKpa);
    }

    [Fact]
    public void HologramMap()
    {
        Build();
        World.transform.position = new Vector3(3333.3333f, -6666.6666f, 0);
        Step("");
        var copy = Object.FindObjectsOfType<Terrain>().Single(t => t.transform.parent == Hologram.transform);
        // The hologram's copy is shrunk to 3 units while the original keeps 1000 by 100 by 1000,
        // so the copy does not share the original's TerrainData.
        Near(new Vector3(3, 3, 3), copy.terrainData.size);
        Near(new Vector3(1000, 100, 1000), Hologram.TheMainTerrain.GetComponent<Terrain>().terrainData.size);
        // The marker is the world offset negated and divided by 3333.3333: x of 3333.3333 gives
        // -1, and y of -6666.6666 gives 2.
        Near(new Vector3(-1, 2, 0), Hologram.TheSubmarinePositionHologram.transform.localPosition);
    }

    [Fact]
    public void ScreenEffect()
    {
        Build();
        Step("");
        var screen = Local.CameraObject.GetComponent<CameraScript>();
        Assert.Equal(Time.time, screen.material.GetFloat("_TimeFloat"));
        Assert.Equal("Underwater", PlayerLoop.screen.drawnBy);
        screen.IsCameraUnderwater = false;
        Step("");
        Assert.Equal("AboveWater", PlayerLoop.screen.drawnBy);
        screen.materialNotUnderwater = null;
        Step("");
        // With no above-water material, the screen is copied as is, which the stub's Blit records
        // as "copy".
        Assert.Equal("copy", PlayerLoop.screen.drawnBy);
    }
}
