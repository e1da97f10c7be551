/*
 * Post-processes the camera image every frame. OnRenderImage copies the source to the destination
 * through the underwater material when IsCameraUnderwater is set, and through
 * materialNotUnderwater otherwise. If the chosen material is unassigned, it does a plain copy
 * instead.
 */
using UnityEngine;
using Mirror;


[System.Serializable]

public class CameraScript : MonoBehaviour
{

    public bool IsCameraUnderwater;


    public Material material;
    public Material materialNotUnderwater;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (IsCameraUnderwater)
        {

            // While underwater, elapsed time is passed to the shader's _TimeFloat property so the
            // effect can animate from frame to frame.
            material.SetFloat("_TimeFloat", Time.time);

        }
    }
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (IsCameraUnderwater == true)
        {

            if (material == null)
            {
                Graphics.Blit(source, destination);
                return;
            }
            else
            {
                Graphics.Blit(source, destination, material);
            }
        }
        else
        {
            if (materialNotUnderwater == null)
            {
                Graphics.Blit(source, destination);
                return;
            }
            else
            {
                Graphics.Blit(source, destination, materialNotUnderwater);
            }
        }

    }
}
