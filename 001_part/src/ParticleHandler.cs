/*
 * Keeps one dust and one rock particle object, instantiated once from Resources in Start, and
 * replays them at a given position on request. Each call moves the single instance, so a new
 * request relocates an effect that is still playing. Dust gets a start colour picked at random
 * between two EarthSharedParticles colours.
 */
using UnityEngine;

public class ParticleHandler : Singleton<ParticleHandler>
{
    private GameObject dustSystem;
    private GameObject rockSystem;

    protected override void Start()
    {
        base.Start();

        dustSystem = (GameObject)Instantiate(Resources.Load ("Particles/DustParticles"));
        rockSystem = (GameObject)Instantiate(Resources.Load("Particles/RocksParticles"));
    }
	
	public void PlaceDustParticles(Vector3 pos)
	{
		if (dustSystem)
		{
			ParticleSystem ps = dustSystem.GetComponent<ParticleSystem>();
			EarthSharedParticles esp = EarthSharedParticles.instance;
            ps.startColor = Color.Lerp(esp.DiggingDustColorA, esp.DiggingDustColorB, Random.Range(0, 1f));
			
			dustSystem.transform.position = pos;
            dustSystem.SetActive(true);
			dustSystem.GetComponent<ParticleSystem>().Play();
		}
	}

    public void PlaceRocksParticles(Vector3 pos)
    {
        if (rockSystem)
        {
            rockSystem.transform.position = pos;
            rockSystem.SetActive(true);
            rockSystem.GetComponent<ParticleSystem>().Play();
        }
    }
}
