/*
 * Drives a first-person crew member aboard a networked submarine. The local player walks with
 * WASD, turns with the mouse and toggles the flashlight and cursor lock, but only while the
 * submarine's IsControllingSub is false. Flashlight state and camera pitch are shared through
 * Mirror: the host broadcasts with ClientRpc calls, and a client-only player sends a Command that
 * the server applies and then rebroadcasts. Update throttles camera messages to roughly ten per
 * second and copies IsFlashlightOn onto the flashlight object every frame, on every copy of the
 * player.
 */
using UnityEngine;
using Mirror;


[System.Serializable]

public class PlayerScript : NetworkBehaviour
{
    public GameObject CurrentSubmarine;

    public float Speed = 10;
    public float MouseSensitivity = 2;

    public bool IsFlashlightOn = true;
    public bool IsMouseLocked;


    float PreviousMouseX;
    float PreviousMouseY;

    float MouseX;
    float MouseY;

    public GameObject CameraObject;
    public GameObject FlashlightObject;

    float NetworkUpdateTimer = 0.1f;

    // Start is called before the first frame update
    void Start()
    {
        CurrentSubmarine = GameObject.FindGameObjectWithTag("Submarine");

        // Remote copies of players lose their MainCamera tag, camera and audio listener. This
        // keeps them from rendering or hearing in place of the local player's camera.
        if (isLocalPlayer == false)
        {
            if (CameraObject.CompareTag("MainCamera"))
            {
                CameraObject.tag = "Untagged";

                CameraObject.GetComponent<Camera>().enabled = false;
                CameraObject.GetComponent<AudioListener>().enabled = false;
            }
        }

    }




    /// <summary>
    /// Runs on every client, including the one that sent the Command, where it rewrites the same
    /// value it already holds.
    /// </summary>
    [ClientRpc]
    public void RpcGiveClientsTheAttributes(bool FlashlightOn)
    {

        IsFlashlightOn = FlashlightOn;

    }

    /// <summary>
    /// Because requiresAuthority is false, Mirror accepts this call from a client that has no
    /// authority over the object.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void CmdGiveServerTheAttributes(bool FlashlightOn)
    {

        IsFlashlightOn = FlashlightOn;

        RpcGiveClientsTheAttributes(IsFlashlightOn);

    }

    [ClientRpc]
    public void RpcGiveClientCameraRotation(Quaternion Rotation)
    {

        // The owning client ignores the echo, so its current rotation is not overwritten by a
        // value up to 0.1 seconds old.
        if (isLocalPlayer == false)
        {
            CameraObject.transform.localRotation = Rotation;
        }
    }

    [Command(requiresAuthority = false)]
    public void CmdGiveServerCameraRotation(Quaternion Rotation)
    {

        CameraObject.transform.localRotation = Rotation;

        RpcGiveClientCameraRotation(Rotation);

    }

    private void PlayerControls()
    {

        if (Input.GetKey(KeyCode.W))
        {

            // Each key adds its own Move, so holding W and D together moves diagonally at about
            // 1.41 times Speed.
            this.GetComponent<CharacterController>().Move(this.transform.forward * Time.deltaTime * Speed);
        }
        if (Input.GetKey(KeyCode.S))
        {

            this.GetComponent<CharacterController>().Move(-this.transform.forward * Time.deltaTime * Speed);
        }
        if (Input.GetKey(KeyCode.A))
        {

            this.GetComponent<CharacterController>().Move(-this.transform.right * Time.deltaTime * Speed);
        }
        if (Input.GetKey(KeyCode.D))
        {

            this.GetComponent<CharacterController>().Move(this.transform.right * Time.deltaTime * Speed);
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {

            IsMouseLocked = !IsMouseLocked;
        }

        if (Input.GetKeyDown(KeyCode.F))
        {

            IsFlashlightOn = !IsFlashlightOn;


            if (isLocalPlayer == true)
            {
                if (isServer)
                {
                    RpcGiveClientsTheAttributes(IsFlashlightOn);

                }
                if (isClientOnly)
                {
                    CmdGiveServerTheAttributes(IsFlashlightOn);
                }
            }
        }

        MouseX = Input.GetAxis("Mouse X");
        MouseY = Input.GetAxis("Mouse Y");


        this.GetComponent<Transform>().Rotate(Vector3.up, MouseX * MouseSensitivity);
        // Yaw rotates the whole player body while pitch rotates only the camera. That is why the
        // camera's localRotation is what gets sent over the network.
        CameraObject.GetComponent<Transform>().Rotate(Vector3.right, -MouseY * MouseSensitivity);

        PreviousMouseX = MouseX;
        PreviousMouseY = MouseY;

    }


    // Update is called once per frame
    void Update()
    {
        NetworkUpdateTimer -= Time.deltaTime;

        if (NetworkUpdateTimer <= 0)
        {
            // The timer is reset to 0.1 rather than having 0.1 added back. At low frame rates this
            // means fewer than ten messages per second.
            NetworkUpdateTimer = 0.1f;

            if (isLocalPlayer == true)
            {
                if (isServer)
                {
                    RpcGiveClientCameraRotation(CameraObject.transform.localRotation);

                }
                if (isClientOnly)
                {
                    CmdGiveServerCameraRotation(CameraObject.transform.localRotation);
                }
            }
        }

        if (IsFlashlightOn == true)
        {
            FlashlightObject.SetActive(true);
        }
        else
        {
            FlashlightObject.SetActive(false);
        }

        if (isLocalPlayer == true)
        {
            // While someone steers the submarine, walking and looking are suspended, although the
            // cursor lock state still updates.
            if (CurrentSubmarine.GetComponent<SubmarineScript>().IsControllingSub == false)
            {

                PlayerControls();
            }


            if (IsMouseLocked == true)
            {
                Cursor.lockState = CursorLockMode.Locked;
            }
            else
            {
                Cursor.lockState = CursorLockMode.None;
            }

        }
    }
}
