/*
 * Simulates submarine motion by moving the surrounding world instead of the submarine itself.
 * Update turns a ballast fill level between 0 and 1 into vertical speed and translates
 * AllThatsNotTheSubObject by the velocity. It also drives the ballast and leak water visuals, the
 * particle drift and the depth-based pressure. The helmsman (IsControllingSub) reads keys in
 * SubControls and sends fill and velocity every 0.05 seconds. A client-only helmsman sends them
 * through a Command that the server relays as a ClientRpc, while the host uses the ClientRpc
 * directly. G toggles control locally, and Start gives it to the host.
 */
using UnityEngine;
using Mirror;


[System.Serializable]
public class SubmarineScript : NetworkBehaviour
{

    [SerializeField] public bool IsControllingSub = true;

    public GameObject OceanSurfaceObject;
    public GameObject AllThatsNotTheSubObject;
    public float OceanStartPosY;

    [SerializeField] private float Depth;

    [SerializeField] private Vector3 Velocity;

    private float StartingAtmosphericPressureKpa = 101.325f;

    public float SubmarinePressureKpa;
    [SerializeField] private float SubmarinePressureAtm;


    [Header("SubmarineWaterParameters")]

    [Range(0, 1), SerializeField] private float SubmarineWaterFilled = 0.25f;
    public GameObject CubeCenter;
    public GameObject CubeVelocityIndicator;
    public GameObject BallastWaterObject;
    public GameObject BallastWaterStartPosObject;
    public GameObject BallastWaterEndPosObject;

    public GameObject LeakWaterObject;
    public GameObject LeakWaterStartPosObject;
    public GameObject LeakWaterEndPosObject;

    [Header("WaterParticles")]
    public GameObject[] WaterParticlesObjects;

    float NetworkUpdateTimer = 0.05f;

    [ClientRpc]
    public void RpcGiveClientsTheAttributes(float subwaterfilled, Vector3 Vel)
    {

        SubmarineWaterFilled = subwaterfilled;
        Velocity = Vel;

    }

    [Command(requiresAuthority = false)]
    public void CmdGiveServerTheAttributes(float subwaterfilled, Vector3 Vel)
    {

        SubmarineWaterFilled = subwaterfilled;
        Velocity = Vel;
        // The server stores the values first and then relays them, so the host and every client
        // end up with the sender's state.
        RpcGiveClientsTheAttributes(SubmarineWaterFilled, Velocity);

    }

    // Start is called before the first frame update
    void Start()
    {
        // Only the host starts at the helm.
        IsControllingSub = isServer;
    }

    private void SubControls()
    {

        if (Input.GetKey(KeyCode.W))
        {

            // W and S change x, and A and D change z, by one unit per second of holding. Velocity
            // therefore builds up over time instead of being set to a fixed value.
            Velocity = new Vector3(Velocity.x + Time.deltaTime, Velocity.y, Velocity.z);
        }
        if (Input.GetKey(KeyCode.S))
        {

            Velocity = new Vector3(Velocity.x - Time.deltaTime, Velocity.y, Velocity.z);
        }
        if (Input.GetKey(KeyCode.A))
        {

            Velocity = new Vector3(Velocity.x, Velocity.y, Velocity.z + Time.deltaTime);
        }
        if (Input.GetKey(KeyCode.D))
        {

            Velocity = new Vector3(Velocity.x, Velocity.y, Velocity.z - Time.deltaTime);
        }

        // X clears horizontal motion and returns fill to 0.25, the level at which the derived
        // vertical speed is zero.
        if (Input.GetKey(KeyCode.X))
        {

            Velocity = new Vector3(0, 0, 0);
            SubmarineWaterFilled = 0.25f;
        }

        if (Input.GetKey(KeyCode.LeftShift))
        {

            SubmarineWaterFilled += Time.deltaTime;
        }

        if (Input.GetKey(KeyCode.Space))
        {

            SubmarineWaterFilled -= Time.deltaTime;
        }

    }

    // Update is called once per frame
    void Update()
    {
        NetworkUpdateTimer -= Time.deltaTime;

        if (NetworkUpdateTimer <= 0)
        {
            NetworkUpdateTimer = 0.05f;

            if (IsControllingSub == true)
            {

                if (isClientOnly)
                {
                    CmdGiveServerTheAttributes(SubmarineWaterFilled, Velocity);

                }
                if (isServer)
                {
                    RpcGiveClientsTheAttributes(SubmarineWaterFilled, Velocity);
                }

            }
        }
        // Clamping here covers both key input from the previous frame's SubControls and values
        // received over the network, so the lerps below stay in range.
        if (SubmarineWaterFilled <= 0f)
        {
            SubmarineWaterFilled = 0f;
        }
        if (SubmarineWaterFilled >= 1)
        {
            SubmarineWaterFilled = 1;
        }
        CubeVelocityIndicator.transform.position = CubeCenter.transform.position - Velocity;



        // Ballast water moves over fill 0 to 0.5 (t = fill × 2), and leak water moves over fill
        // 0.5 to 1 (t = fill × 2 − 1). For example, fill 0.75 gives the ballast a t of 1.5, which
        // Lerp clamps to the end, and gives the leak water a t of 0.5; the leak water is the one
        // shown.
        BallastWaterObject.transform.position = Vector3.Lerp(BallastWaterStartPosObject.transform.position, BallastWaterEndPosObject.transform.position, SubmarineWaterFilled * 2);
        LeakWaterObject.transform.position = Vector3.Lerp(LeakWaterStartPosObject.transform.position, LeakWaterEndPosObject.transform.position, (SubmarineWaterFilled * 2) - 1);

        if (SubmarineWaterFilled < 0.5f)
        {
            LeakWaterObject.SetActive(false);
            BallastWaterObject.SetActive(true);
        }
        else
        {
            LeakWaterObject.SetActive(true);
            BallastWaterObject.SetActive(false);
        }

        // Vertical speed is derived from fill rather than steered: fill 0.25 gives 0, fill 1 gives
        // 18.75 and fill 0 gives −6.25.
        Velocity.y = (SubmarineWaterFilled - 0.25f) * 25f;

        Vector3 UpdatedPositionVelocity = new Vector3(Velocity.x * Time.deltaTime, Velocity.y * Time.deltaTime, Velocity.z * Time.deltaTime);

        AllThatsNotTheSubObject.transform.Translate(UpdatedPositionVelocity, Space.Self);

        for (int i = 0; i < WaterParticlesObjects.Length; i++)
        {
            // The module is a handle, so setting its fields writes straight to the particle
            // system. The axes are remapped: particle y follows −z and particle z follows 1 + y.
            ParticleSystem.VelocityOverLifetimeModule TheVelocity = WaterParticlesObjects[i].GetComponent<ParticleSystem>().velocityOverLifetime;
            TheVelocity.x = Velocity.x;
            TheVelocity.y = -Velocity.z;
            TheVelocity.z = 1 + Velocity.y;
        }


        OceanStartPosY = OceanSurfaceObject.GetComponent<Transform>().position.y;
        // Depth is measured from the ocean surface object's current height and is floored at 0
        // above the surface.
        Depth = OceanStartPosY - this.transform.position.y;

        if (Depth < 0f) { Depth = 0f; }

        // Pressure rises by about 10 kPa per unit of depth on top of 101.325 kPa. For example,
        // depth 10 gives 201.325 kPa, which is about 1.99 atm.
        SubmarinePressureKpa = StartingAtmosphericPressureKpa + Depth * 9.999997f;
        SubmarinePressureAtm = SubmarinePressureKpa / StartingAtmosphericPressureKpa;


        // The toggle runs before the control check, so control takes effect on the same frame G is
        // pressed.
        if (Input.GetKeyDown(KeyCode.G))
        {

            IsControllingSub = !IsControllingSub;
        }

        if (IsControllingSub == true)
        {
            SubControls();

        }


    }
}
