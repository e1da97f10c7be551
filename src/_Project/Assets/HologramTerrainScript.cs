/*
 * Builds a small hologram copy of the main terrain under this object and moves a marker across it
 * to show where the submarine is. Start clones the terrain object, clones its TerrainData and
 * shrinks that clone to 3 units per side. Update divides world positions by 3333.3333 and places
 * the marker in the hologram's local space.
 */
using UnityEngine;
using Mirror;


[System.Serializable]

public class HologramTerrainScript : MonoBehaviour
{
    public GameObject TheMainTerrain;
    private GameObject TheHologramTerrain;

    public GameObject TheSubmarine;
    public GameObject TheSubmarinePositionHologram;
    public GameObject AllThatsNotTheSub;

    [SerializeField] private Vector3 SubmarinePositionRelativeToMap;

    [SerializeField] public float TestMultiplier;

    // Start is called before the first frame update
    void Start()
    {
        TheHologramTerrain = Instantiate(TheMainTerrain, this.transform);
        // The TerrainData is instantiated separately because the cloned GameObject still
        // references the original asset, and resizing that would shrink the main terrain too.
        TerrainData HologramTerrainData = Instantiate(TheMainTerrain.GetComponent<Terrain>().terrainData);

        HologramTerrainData.size = new Vector3(3, 3, 3);

        TheHologramTerrain.GetComponent<Terrain>().terrainData = HologramTerrainData;


        TheHologramTerrain.transform.position = this.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        float realsize = 3333.3333f;

        Vector3 SubmarinePositionRelativeToOrigin = TheSubmarine.transform.position/realsize;
        Vector3 ObjectsPositionRelativeToOrigin = -AllThatsNotTheSub.transform.position/realsize;

        // The surrounding world is translated around the submarine, so the map offset is the
        // negated world position plus the submarine's own position. For example, a world at
        // (-3333.33, 0, 0) with the sub at the origin puts the marker at (1, 0, 0).
        SubmarinePositionRelativeToMap = ObjectsPositionRelativeToOrigin + SubmarinePositionRelativeToOrigin;


        TheSubmarinePositionHologram.transform.localPosition = SubmarinePositionRelativeToMap;


    }
}
