using UnityEngine;

/// <summary>
/// Raises the global shader float _DirtAmount over play time for all dirt materials at once.
/// </summary>
public class VehicleDirtContoller : MonoBehaviour
{
    private float dirtAmount = 0.0f;
    private float timer = 0;
    private float timeWhenMax = 5;

    // Use this for initialization
    void Start()
    {
        Shader.SetGlobalFloat("_DirtAmount", dirtAmount);
    }

    // Update is called once per frame
    void Update()
    {
        // Only update dirt of main camera rendering the world
        if (Camera.main.name.Contains("Main"))
        {
            timer += Time.deltaTime;

            float fMinutes = timer / 60;
            // Reaches 1 after timeWhenMax minutes. Example: 150 s is 2.5 min, 2.5 / 5 = 0.5. At
            // 1.3 (6.5 min) it stops rising.
            dirtAmount = fMinutes / timeWhenMax;

            if (dirtAmount < 1.3f)
            {
                Shader.SetGlobalFloat("_DirtAmount", dirtAmount);
            }
        }
    }
}
