/*
 * Keeps a skybox camera aligned with the main camera. While the main camera's pitch is above 40 or
 * still changing, it copies that rotation with 20° less pitch. Every frame it then adds
 * SkyBoxRotation to its local angles, so the sky turns continuously. ChangeSky cycles skyNo
 * through 1–3 and loads the matching material.
 */
using UnityEngine;

namespace MyCamera{
public class SkyboxCamera : MonoBehaviour
{
	private int skyNo = 2;
	private bool initRotation = true;
	private Skybox skybox;
	private float preAngleX;
	public Vector3 SkyBoxRotation;
	
	public void SetSkyBoxRotation(Vector3 rotation)
	{
		SkyBoxRotation = rotation;
	}
	
	void Awake()
	{
		// Skyboxへの参照
		skybox = GetComponent<Skybox>();
	}

	private void ChangeSky()
	{
		skyNo = skyNo+1;
		if (skyNo > 3)
			skyNo = 1;
		string sky_str = "sky5X/sky5X_skyboxes/sky5X"+skyNo;
		skybox.material = (Material)Resources.Load(sky_str);
	}


	void	Update ()
	{
		if (initRotation) {
			if (Camera.main.transform.eulerAngles.x > 40 || Camera.main.transform.eulerAngles.x != preAngleX) {
				preAngleX = Camera.main.transform.eulerAngles.x;
				transform.rotation = Quaternion.Euler(Camera.main.transform.eulerAngles.x-20,Camera.main.transform.eulerAngles.y,Camera.main.transform.eulerAngles.z);
			} else
				initRotation = false;
		}
		// Accumulates each frame, so SkyBoxRotation acts as degrees per frame, not a fixed offset.
		transform.localRotation = Quaternion.Euler(transform.localEulerAngles+SkyBoxRotation);
	}
}
}
