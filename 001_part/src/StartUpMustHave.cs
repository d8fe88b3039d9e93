/*
 * Sets up a level at startup. Awake places the first-person player facing a chosen or tagged
 * vehicle, spawns the camera, adds camera, dirt and grass-removal components, deletes vehicles the
 * current job does not allow, and passes the sand flag to GameHandler. Start then switches the
 * scene to night or day from DayLightType. It toggles "Night"-tagged objects, sets CarSystem night
 * flags, and swaps specular shaders to or from their lightmask forms, while setting neon and
 * hero-shader parameters on shared materials. In debug builds, Update adds a key that completes
 * tasks.
 */
using System;
using AudioToolkit;
using UnityEngine;

public class StartUpMustHave : MonoBehaviour
{
    public GameObject FirstPersonPlayer;
    public GameObject MainCamera;
    public String DayLightType;

    public Color SunShaftColor;
    public float SunShaftIntencity;
    /// <summary>
    /// Channels are written as 0–255 values divided by 255, since Color takes the range 0–1.
    /// </summary>
    public Color VehicleDirtColor = new Color(114.0f / 255.0f, 81.0f / 255.0f, 50.0f / 255.0f);

    public Transform firstPersonLookAt;

    public bool sand;

    void Awake()
    {
        // Ensure player is positioned above the ground when instantiated
        if (transform.position.y < 1.5f)
        {
            // The height is only ever raised: y 0.2 becomes 1.5, y 3 stays as it is, and x and z
            // are kept.
            transform.position = new Vector3(transform.position.x, 1.50f, transform.position.z);
        }

        Quaternion rotation = Quaternion.identity;
        if (firstPersonLookAt == null)
        {
            // Falls back to one active object tagged Vehicle; if none is found, the player keeps
            // the identity rotation.
            GameObject vehicle = GameObject.FindGameObjectWithTag("Vehicle");

            if (vehicle)
            {
                firstPersonLookAt = vehicle.transform;
            }
        }

        if (firstPersonLookAt)
        {
            // The target takes the player's own height, so the rotation only turns about the
            // vertical axis, with no pitch.
            Vector3 lookAt = new Vector3(firstPersonLookAt.position.x, transform.position.y, firstPersonLookAt.position.z);
            rotation = Quaternion.LookRotation(lookAt - transform.position, Vector3.up);
        }

        Instantiate(FirstPersonPlayer, transform.position, rotation);
        Instantiate(MainCamera);
        gameObject.AddComponent<CameraHandler>();
        gameObject.AddComponent<VehicleDirtContoller>();
        RemoveGrass removeGrass = gameObject.AddComponent<RemoveGrass>();
        // Bit mask with only the Terrain layer's bit set; for example, layer 8 gives 256.
        removeGrass.layerMask = 1 << LayerMask.NameToLayer("Terrain");

        // Runs in Awake, so removed vehicles are already gone when Start's scene-wide loops run.
        RemoveUnwantedVehicles();

		Singleton<GameHandler>.Instance.sand = sand;

    }

    // Use this for initialization
    void Start ()
    {
        // Exact, case-sensitive match; any other value, null included, takes the day branch.
        if (DayLightType == "Night")
        {
            //Turn on all the night gameobject.
            Transform[] allTransforms = FindObjectsOfType(typeof(Transform)) as Transform[];
            foreach (Transform sceneTransform in allTransforms)
            {
                if (sceneTransform.gameObject.tag == "Night")
                {
                    sceneTransform.gameObject.SetActive(true);
                }
                if (sceneTransform.gameObject.GetComponent<CarSystem>())
                {
                    sceneTransform.gameObject.GetComponent<CarSystem>().Night = true;
                    // Doubled on every night Start, for each object that carries a CarSystem.
                    sceneTransform.gameObject.GetComponent<CarSystem>().Business *= 2;
                }
            }
            
            //Go through all the mats and lights up the ones with LightMask textures

            Renderer[] allRenderer = FindObjectsOfType(typeof(Renderer)) as Renderer[];

            foreach (Renderer renderer in allRenderer)
            {
                // These are shared materials, so each change applies to every renderer that uses
                // the material.
                Material[] allMats = renderer.sharedMaterials;
                foreach (Material material in allMats)
                {
                    if (material)
                    {
                        if (material.shader == Shader.Find("Specular"))
                        {
                            // The shader is switched first so _AlphaMask is read under the
                            // lightmask shader; without that texture, the material goes back to
                            // its plain shader.
                            material.shader = Shader.Find("DEVSHADER/Specular - Lightmask");
                            if (material.GetTexture("_AlphaMask") == null)
                            {
                                material.shader = Shader.Find("Specular");
                            }
                        }

                        else if (material.shader == Shader.Find("Bumped Specular"))
                        {
                            material.shader = Shader.Find("DEVSHADER/Bumped Specular - Lightmask");
                            if (material.GetTexture("_AlphaMask") == null)
                            {
                                material.shader = Shader.Find("Bumped Specular");
                            }
                        }

                        // A separate if, so every material is also checked for the neon and hero
                        // shaders after any swap.
                        if (material.shader == Shader.Find("Custom/NeonSign"))
                        {
                            material.SetFloat("_Switch", 0);
                        }
                        else if (material.shader == Shader.Find("Custom/HeroShaderDirty"))
                        {
                            // For these two shaders, only the _Switch value differs between the
                            // night and day branches.
                            material.SetTexture("_SpecularIBL", FindCurrentCubemap());

                            material.SetColor("_ExcavatorColor", Singleton<GameState>.Instance.companyColor);
                            material.SetColor("_DirtColorLayer", VehicleDirtColor);
                        }
                    }
                }
            }
        }
        else {
            //Turn off all intended night assets
            Transform[] allTransforms = FindObjectsOfType(typeof(Transform)) as Transform[];
            foreach (Transform sceneTransform in allTransforms)
            {
                if (sceneTransform.gameObject.tag == "Night")
                {
                    sceneTransform.gameObject.SetActive(false);
                }
                if (sceneTransform.gameObject.GetComponent<CarSystem>())
                {
                    sceneTransform.gameObject.GetComponent<CarSystem>().Night = false;
                }
            }

            //Cut off all the lightmaps
            Renderer[] allRenderer = FindObjectsOfType(typeof(Renderer)) as Renderer[];
            foreach (Renderer renderer in allRenderer)
            {
                Material[] allMats = renderer.sharedMaterials;
                foreach (Material material in allMats)
                {
                    if (material)
                    {
                        // Undoes the night swap, returning lightmask materials to their plain
                        // shaders.
                        if (material.shader == Shader.Find("DEVSHADER/Specular - Lightmask"))
                        {
                            material.shader = Shader.Find("Specular");
                            
                        }
                        else if (material.shader == Shader.Find("DEVSHADER/Bumped Specular - Lightmask"))
                        {
                            material.shader = Shader.Find("Bumped Specular");
                        }

                        if (material.shader == Shader.Find("Custom/NeonSign"))
                        {
                            material.SetFloat("_Switch", 1);
                        }
                        else if (material.shader == Shader.Find("Custom/HeroShaderDirty"))
                        {
                            material.SetTexture("_SpecularIBL", FindCurrentCubemap());

                            material.SetColor("_ExcavatorColor", Singleton<GameState>.Instance.companyColor);
                            material.SetColor("_DirtColorLayer", VehicleDirtColor);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the skybox material's _Tex as a cubemap, or null when there is no skybox or that
    /// texture is not a cubemap.
    /// </summary>
    private Cubemap FindCurrentCubemap()
    {
        if (RenderSettings.skybox)
        {
            return RenderSettings.skybox.GetTexture("_Tex") as Cubemap;
        }

        return null;
    }

    void RemoveUnwantedVehicles()
    {

        // With no job or no vehicle list, every vehicle stays; with an empty list, every vehicle
        // is removed.
        if (Singleton<GameState>.Instance.current_job != null && Singleton<GameState>.Instance.current_job.UsableVehicles != null)
        {
            foreach (Vehicle v in FindObjectsOfType<Vehicle>())
            {
                bool remove = true;
                string vehicleType = v.VehicleType.ToString();
                
                foreach (string allowedEntry in Singleton<GameState>.Instance.current_job.UsableVehicles)
                {
                    int spaceIndex = allowedEntry.IndexOf(' ');
                    // Only the text before the first space is compared, so an entry "A B" allows
                    // vehicles whose type name is A.
                    string allowedType = spaceIndex < 0 ? allowedEntry : allowedEntry.Substring(0, spaceIndex);
                    if (allowedType == vehicleType)
                    {
                        remove = false;
                        break;
                    }
                }
                if (remove)
                {
                    // Destroying a whole hierarchy can remove vehicles further on in the array,
                    // and this check then skips them.
                    if (v && v.gameObject)
                    {
                        GameObject top = GetTopGameObject(v.gameObject);
                        // The whole root hierarchy is removed at once, so later lookups in this
                        // frame no longer see it.
                        DestroyImmediate(top);
                    }
                }
            }

        }
    }

    /// <summary>
    /// Walks up the parents to the root and returns its object; a root object returns itself.
    /// </summary>
    GameObject GetTopGameObject(GameObject _go)
    {
        Transform topGO = _go.transform;
        while (topGO.parent != null)
        {
            topGO = topGO.parent;
        }

        return topGO.gameObject;
    }

    void Update()
    {
        bool cheatsEnabled = false;
        // Debug builds include the editor and development builds.
        if (Debug.isDebugBuild)
        {
            // Enable cheats
            cheatsEnabled = true;
        }

        if (cheatsEnabled)
        {
            if (Input.GetKeyDown(KeyCode.N))
            {
                // Each N press completes only the first unfinished task and sets its progress to
                // 100; when all tasks are done, nothing changes.
                for (int i = 0; i < Singleton<GameState>.Instance.is_task_complete.Length; i++)
                {
                    if (!Singleton<GameState>.Instance.is_task_complete[i])
                    {
                        Singleton<GameState>.Instance.is_task_complete[i] = true;
                        Singleton<GameState>.Instance.task_progress[i] = 100;
                        break;
                    }
                }
            }
        }
    }
}
