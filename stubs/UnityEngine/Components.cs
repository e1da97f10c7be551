// Stand-in for Unity's built-in components (no registry here serves Unity). Nothing is drawn, heard or collided with.
using System.Collections.Generic;

namespace UnityEngine;

public class Camera : Behaviour;

public class AudioListener : Behaviour;

public class CharacterController : Component
{
    public void Move(Vector3 motion) => transform.position += motion;
}

public class Terrain : Component
{
    public TerrainData terrainData;
}

public class TerrainData : Object
{
    public Vector3 size;
}

public class ParticleSystem : Component
{
    Vector3 velocity;

    public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule { system = this };

    // As in Unity, the module writes through to its system.
    public struct VelocityOverLifetimeModule
    {
        internal ParticleSystem system;

        public float x { get => system.velocity.x; set => system.velocity.x = value; }
        public float y { get => system.velocity.y; set => system.velocity.y = value; }
        public float z { get => system.velocity.z; set => system.velocity.z = value; }
    }
}

public class Material : Object
{
    Dictionary<string, float> floats = new();

    public void SetFloat(string name, float value) => floats[name] = value;

    public float GetFloat(string name) => floats[name];
}

public class RenderTexture : Object
{
    // The name of the material that Blit drew it with, or "copy".
    public string drawnBy;
}

public static class Graphics
{
    public static void Blit(RenderTexture source, RenderTexture destination, Material material = null) =>
        destination.drawnBy = material == null ? "copy" : material.name;
}
