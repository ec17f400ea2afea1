/*
 * A camera that follows the player's z at an orbit offset computed in MoveAngle from two angles.
 * Its height eases toward a target set through SetPlayerYpos. It also measures average fps every
 * updateInterval seconds and raises or lowers the far clip plane in steps of 20.
 */
using UnityEngine;

namespace MyCamera{
public class Main : MonoBehaviour {
	public	float			updateInterval = 0.5f;
	private float			zrate = 80;
	private float			yrate = 75;
	private float			xrate = 20;

	private float			xr = 1;
	private Vector3			lookatY = new Vector3(0,5,0);
	private float			player_y = 100;
	private Vector2			cameraAngle = new Vector2(60,30);
	public	Transform		player;
	private float			accum;
	private int				frames;
	private float			timeleft;
	public	bool			playing;
	private bool			changeForce;
	private float			to_y;
	private int				recoverFar;

	void Awake()
	{
		ZentaNia.Init();
		player = transform.Find("/Player");
	}

	void Playing(bool p)
	{
		playing = p;
	}

	void	Start ()
	{
		timeleft = updateInterval;
		int sky_no = 1;
		
		// The stage number modulo 3 picks a sky number: 0 gives 4, 2 gives 2, and 1 gives 1.
		switch (ZentaNia.Get<int>(ZentaNia.STAGE_CURRENT) % 3) {
		case 0:
			sky_no = 4;
			break;
		case 2:
			sky_no = 2;
			break;
		default:
			sky_no = 1;
			break;
		}
		
		Color col = Color.gray;
		string so = "sky5X/sky5X_skyboxes/sky5X" + sky_no;
		
		camera.farClipPlane = 100.0f;
		InitialPosition();
	}
	
	// シネマ
	void InitialPosition()
	{
		// With a zero input, MoveAngle clamps y up to 30. That gives xrate ≈ 13, zrate ≈ -22.5 and
		// yrate = 15, for a 30-unit orbit.
		cameraAngle = new Vector2(150,0);
		
		MoveAngle(Vector3.zero);
	}

	void	Update ()
	{
		// Only follows while unparented. Each frame the height moves a deltaTime fraction of the
		// remaining gap and snaps once within 0.05.
		if (transform.parent == null) {
			transform.position = new Vector3(xrate, player_y + yrate, player.position.z + zrate);
			if (player_y != to_y) {
		        player_y += (to_y - player_y) * Time.deltaTime;
				if (Mathf.Abs(to_y - player_y)< 0.05f)
					player_y = to_y;
				transform.LookAt(lookatY + new Vector3(0,0,player.position.z));
				if (changeForce) {
					changeForce = false;
				}
		    } else if (changeForce) {
				transform.LookAt(lookatY + new Vector3(0,0,player.position.z));
				changeForce = false;
			}
		}
		CheckFPS();
	}

	void SetLookAt(bool force)
	{
		if (force) {
			transform.position = new Vector3(player.position.x + xrate,player_y+yrate,player.position.z + zrate);
			transform.LookAt(player.transform.position+lookatY);
		}
	}
	
	void SetPlayerYpos(float y)
	{
		to_y = y;
	}

	public void MoveAngle(Vector3 angle)
	{
		// x is reset to 0 past ±360 and y is clamped to 30–85. Height gets an extra y/30 factor,
		// so it grows faster than the circular orbit alone.
		cameraAngle.x -= angle.x*4;
		cameraAngle.y += angle.y*2;
		
		if(cameraAngle.x > 360) {
			cameraAngle.x = 0;
		}
		if(cameraAngle.x < -360) {
			cameraAngle.x = 0;
		}
		if(cameraAngle.y > 85) {
			cameraAngle.y = 85;
		}
		if(cameraAngle.y <= 30) {
			cameraAngle.y = 30;
		}
		
		var rad_x = cameraAngle.x * Mathf.PI/180;
		var rad_y = cameraAngle.y * Mathf.PI/180;
		var rangle = 30;
		// カメラの位置はX,Zのsin cosが逆になった配置になっている。
		xrate = Mathf.Sin(rad_x) * rangle * Mathf.Cos(rad_y);
		zrate = Mathf.Cos(rad_x) * rangle * Mathf.Cos(rad_y);
		yrate = Mathf.Sin(rad_y) * rangle * cameraAngle.y/30;
		SetLookAt(true);
	}
	
	private void CheckFPS()
	{
		// Calculate fps from Time.timeScale and Time.deltaTime
		timeleft -= Time.deltaTime;
		// Time.timeScale/deltaTime per frame, averaged over the interval's frames.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		
		// Interval ended - start new interval
		if( timeleft <= 0.0 )
		{
			float fps = accum/frames;
			float farD = camera.farClipPlane;
			// Below 29.5 fps the far plane shrinks by 20, but not below about 200. recoverFar then
			// holds off growth for the next 5 intervals above 30 fps, and after that it grows by
			// 20 per interval up to about 500.
			if (fps < 29.5f) {
				if (farD > 200.0f) {
					farD -= 20.0f;
					camera.farClipPlane = farD;
				}
				recoverFar = 5;
			} else if (fps > 30f && camera.farClipPlane < 500f) {
				if (recoverFar == 0) {
					farD += 20.0f;
					camera.farClipPlane = farD;
				} else
					--recoverFar;
			}
			
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	
	}
}
}
