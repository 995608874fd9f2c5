/*
 * Drives a car's light effects from one brake flag. Start sorts the child LensFlare and Light
 * components into front and back lists by substrings in their object names. Each frame, Update
 * writes an emission level into the car material and switches the back lights and back flares to
 * match the flag. setBrakeLights only stores the flag, so a change shows on the next Update. With
 * no carDriveControl assigned, the lists stay empty and Update changes only the material.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarFlareControl : MonoBehaviour
{
    public Material carMaterial;
    public int numBackLights;
    public int numFlaresForw;
    public int numFlaresBack;
    public CarDriveControl carDriveControl;
    /// <summary>
    /// Set through setBrakeLights and read by Update every frame.
    /// </summary>
    public bool brake;

    public float angle;

    public float intensityFront;
    public float intensityBack;

    private List<LensFlare> flaresForw = new List<LensFlare>();
    private List<float> flaValForw = new List<float>();

    private List<LensFlare> flaresBack = new List<LensFlare>();
    private List<float> flaValBack = new List<float>();


    private List<Light> brakeLightBack = new List<Light>();


    public float flareBackFucktor = 1f;


    public void setBrakeLights(bool _doBrake)
    {

       brake = _doBrake;   

    }

    void Start()
    {

       Component[] flares;


       flares = GetComponentsInChildren(typeof(LensFlare) );


       // Returning here skips registration and all the collecting below, so numBackLights,
       // numFlaresForw and numFlaresBack keep their Inspector values.
       if (carDriveControl == null) return;



       carDriveControl.setFlareRef(this);
       
       

       for(int i = 0; i< flares.Length; i++)
       {
            LensFlare flr = flares[i] as LensFlare;

            // This is a substring test, so any child whose name contains the text counts, such as
            // "FlareObjBrakelite_L". A name holding both substrings lands in both lists.
            if (flr.transform.name.IndexOf("FlareObjBrakelite") != -1) 
            {
                flaresBack.Add(flr);

                flaValBack.Add(flr.brightness);
           }
            
           if (flr.transform.name.IndexOf("FlareObjDaylite") != -1) 
           {
                flaresForw.Add(flr);


               flaValForw.Add(flr.brightness);

           }
       }


        Component[] tLights;


        tLights = GetComponentsInChildren(typeof(Light));


        for (int i = 0; i < tLights.Length; i++)
        {
            Light tlight = tLights[i] as Light;


            // Lights on daylight objects are not collected and are never toggled here.
            if (tlight.transform.name.IndexOf("FlareObjBrakelite") != -1)
            {
                brakeLightBack.Add(tlight);
            }
        }


        numBackLights = brakeLightBack.Count;


        numFlaresForw = flaresForw.Count;
        numFlaresBack = flaresBack.Count;
    }

    // Update is called once per frame
    void Update()
    {

        float emissionAmount = Input.mousePosition.x / Screen.width;

        // The material gets 1 while braking and 0.5 otherwise.
        if (brake == true)
        {
            emissionAmount = 1f;
        }
        else
        {
            emissionAmount = 0.5f;
        }


        carMaterial.SetFloat("_emission_amount", emissionAmount);


        // Past this point, only components collected in Start are touched, and those lists are
        // empty when carDriveControl is null.
        if (carDriveControl == null) return;


		for(int i = 0; i< brakeLightBack.Count; i++)
		{
			Light lgt = brakeLightBack[i];


            if (brake == true)
			{
                lgt.enabled = brake;
            }
            else
            {
                lgt.enabled = brake;
            }

        }


        // Back flares follow the same flag as the back lights, while front flares keep whatever
        // state they already have.
        for (int i = 0; i < flaresBack.Count; i++)
        {
            LensFlare flr = flaresBack[i];


            if (brake == true)
            {
                flr.enabled = brake;
            }
            else
            {
                flr.enabled = brake;
            }

        }

    }

}
